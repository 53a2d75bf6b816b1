/*
 * Plays a next-up image for an upcoming showing during an intermission. The constructor fixes the
 * duration and renders the image at once, so building one costs a render.
 */
namespace Quabetro.Core.Contracts
{
	using System;
	using System.Linq;

	using Quabetro.Model.Contracts;
	using Quabetro.Player.Contracts;

	using Microsoft.Practices.ServiceLocation;

	public class IntermissionNextUpPlayInfo : IntermissionPlayInfo, INextShowing, IDynamicContent
	{
		private readonly string _playFilename; 
		private readonly TimeSpan _duration; 

		public IntermissionNextUpPlayInfo(IIntermission intermission, bool showSynopsisOnNextUp, ISchedule next)
			: base(intermission)
		{
			// Value throws if NextUpDurationInSeconds is null, unlike the bulletin case, which
			// falls back to zero.
			_duration = TimeSpan.FromSeconds(intermission.NextUpDurationInSeconds.Value);
			_playFilename = MakeImage(next, showSynopsisOnNextUp);
		}

		public override string PlayFilename
		{
			get { return _playFilename; }
		}

		public override TimeSpan Duration
		{
			get { return _duration; }
		}

		private static string MakeImage(ISchedule schedule, bool showSynopsisOnNextUp)
		{
			// With nothing scheduled, the template's default image is used.
			if (schedule == null)
			{
				return ServiceLocator.Current.GetInstance<IMakeNextUpTemplate>().GenerateImage();
			}

			string title;
			var synopsis = string.Empty;
			var mpaaRating = string.Empty;
			var posterPath = string.Empty;
			var tagLine = string.Empty;
			DateTime? releaseDate = null;

			// Films take their fields from the first metadata entry whose LCID is 9, or from the
			// content record if there is none. Other content gets only a title, leaving the other
			// fields empty and releaseDate null.
			if (schedule.Content.ContentType == ContentType.Film)
			{
				var filmMetadataController = (IFilmMetadataController)ServiceLocator.Current.GetInstance(typeof(IFilmMetadataController));
				// A film must carry GaltetecFilmId; Value throws when it is null.
				var metalist = filmMetadataController.Get(schedule.Content.GaltetecFilmId.Value);
				var meta = metalist.FirstOrDefault(x => x.LCID == 9);

				if (meta != null)
				{
					title = meta.Title;
					synopsis = meta.Synopsis;
					mpaaRating = meta.MpaaRating;
					posterPath = meta.ImagePath;
					releaseDate = meta.ReleaseDate;
					tagLine = meta.Tagline;
				}
				else
				{
					title = schedule.Content.Name;
					synopsis = schedule.Content.Synopsis;
					posterPath = schedule.Content.FilmArtPath;
				}
			}
			else
			{
				title = schedule.Content.Name;
			}

			// Running time spans the slot; for example, 19:00 to 21:15 gives 2:15.
			var runningTime = schedule.EndAt.Subtract(schedule.StartOn);
			var makeNextUp = ServiceLocator.Current.GetInstance<IMakeNextUpTemplate>();
			// The synopsis flag is passed on as includeSmallerContent.
			return makeNextUp.GenerateImage(title, schedule.StartOn, runningTime, synopsis, mpaaRating, releaseDate, tagLine, posterPath, showSynopsisOnNextUp);
		}
	}
}
