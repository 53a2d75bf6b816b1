/*
 * Writes a system archive to a named file and clears the log directory.
 */
namespace Quabetro.Core.Contracts
{
	public interface IMakeSystemArchive
	{
		void MakeArchive(string archiveFileName);

		void CleanLogDirectory();
	}
}
