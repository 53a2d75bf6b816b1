namespace Quabetro.Core.Contracts
{
	/// <summary>
	/// Marks a playback that shows what plays next (a next-up slide).
	/// </summary>
	public interface INextShowing
	{
	}
}
