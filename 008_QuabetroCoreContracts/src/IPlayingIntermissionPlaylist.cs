/*
 * Exposes the intermission id of a play info built from an intermission.
 */
namespace Quabetro.Core.Contracts
{
	public interface IPlayingIntermissionPlaylist
	{
		int IntermissionId { get; }
	}
}
