/*
 * Plays a next-up image outside an intermission, in the Intermission player state, with a fixed
 * one-hour duration. The constructor renders the image immediately.
 */
namespace Quabetro.Core.Contracts
{
	using System;
	using System.Linq;

	using Quabetro.Model.Contracts;
	using Quabetro.Player.Contracts;

	using Microsoft.Practices.ServiceLocation;

	public class NextUpPlayInfo : PlayInfo, INextShowing, IDynamicContent
	{
		private readonly ISchedule _next;
		private readonly string _playFilename;
		private readonly TimeSpan _duration;

		public NextUpPlayInfo(bool showSynopsisOnNext, ISchedule next)
		{
			this._next = next;
			// Fixed at 60 minutes, whatever the length of the showing.
			_duration = TimeSpan.FromMinutes(60);
			_playFilename = MakeImage(next, showSynopsisOnNext);
		}

		public override PlayerState PlayerState
		{
			get { return PlayerState.Intermission; }
		}

		public override string PlayFilename
		{
			get { return this._playFilename; }
		}

		public override TimeSpan Duration
		{
			get { return this._duration; }
		}

		private static string MakeImage(ISchedule schedule, bool showSynopsisOnNextUp)
		{
			// With no upcoming showing, the template's default image is used.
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

			// For films, metadata is fetched by GaltetecFilmId, which must have a value. The first
			// entry with LCID 9 supplies the title, synopsis, rating, poster, release date and tag
			// line.
			if (schedule.Content.ContentType == ContentType.Film)
			{
				var filmMetadataController = (IFilmMetadataController)ServiceLocator.Current.GetInstance(typeof(IFilmMetadataController));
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
					// Without such an entry, the content's own name, synopsis and film art are
					// used, and the rating and tag line stay empty.
					title = schedule.Content.Name;
					synopsis = schedule.Content.Synopsis;
					posterPath = schedule.Content.FilmArtPath;
				}
			}
			else
			{
				// Non-film content supplies only a title.
				title = schedule.Content.Name;
			}

			// For example, StartOn 20:00 and EndAt 21:30 give 1:30.
			var runningTime = schedule.EndAt.Subtract(schedule.StartOn);
			var imageMaker = ServiceLocator.Current.GetInstance<IMakeNextUpTemplate>();
			return imageMaker.GenerateImage(title, schedule.StartOn, runningTime, synopsis, mpaaRating, releaseDate, tagLine, posterPath, showSynopsisOnNextUp);
		}
	}
}
