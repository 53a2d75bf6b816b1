/*
 * Marks play infos that are backed by one content item, exposed through Content.
 */
namespace Quabetro.Core.Contracts
{
	using Quabetro.Model.Contracts;

	public interface IContentPlayBack
	{
		IContent Content { get; }
	}
}
