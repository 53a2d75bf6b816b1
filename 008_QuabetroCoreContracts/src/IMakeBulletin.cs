/*
 * Renders an RTF file over a background colour at a given size and returns the file name to play.
 */
namespace Quabetro.Core.Contracts
{
	public interface IMakeBulletin
	{
		string GenerateBulletinFromRtf(
			string rtfFile,
			int width,
			int height, 
			string backgroundColor);
	}
}
