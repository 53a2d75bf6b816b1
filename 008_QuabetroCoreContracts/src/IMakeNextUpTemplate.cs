/*
 * Builds a next-up image and returns its file name; the parameterless overload is used when no
 * showing is scheduled.
 */
namespace Quabetro.Core.Contracts
{
	using System;

	public interface IMakeNextUpTemplate
	{
		string GenerateImage(
			string title,
			DateTime startsAt, 
			TimeSpan? runningTime,
			string summary,
			string mpaaRating,
			DateTime? releaseDate,
			string tagLine, 
			string pathToFile,
			bool includeSmallerContent);

		string GenerateImage();
	}
}
