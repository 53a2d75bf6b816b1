/*
 * Marks play infos whose play file is generated when the object is built.
 */
namespace Quabetro.Core.Contracts
{
	public interface IDynamicContent
	{
		string PlayFilename { get; }
	}
}
