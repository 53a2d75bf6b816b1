/*
 * Holds playback details in one flat class that does not derive from PlayInfo. It has read-only
 * fields behind getters, a few settable members, and a private next-up image builder matching the
 * one in NextUpPlayInfo.
 */
namespace Quabetro.Core.Contracts
{
	using System;
	using System.Linq;

	using Quabetro.Model.Contracts;
	using Quabetro.Player.Contracts;

	using Microsoft.Practices.ServiceLocation;

	public class PlayInfo1
	{
		private readonly IContent _content;
		private readonly TimeSpan _duration;
		private readonly string _filename;
		private readonly IIntermission _intermission;
		private readonly ILineup _lineupItem;
		private readonly ILineup _nextLineupItem;
		private readonly bool _nextShowing;
		private readonly IContent _onDemand;
		private readonly PlayerState _playerStatus;
		private readonly ISchedule _schedule;
		private readonly bool _showingNothingScheduled;

		public bool ShowingNothingScheduled
		{
			get { return _showingNothingScheduled; }
		}

		/// <summary>
		/// True when Exception holds any non-empty text.
		/// </summary>
		public bool IsError
		{
			get { return !string.IsNullOrEmpty(Exception); }
		}

		public string Exception { get; set; }

		public ILineup NextLineupItem
		{
			get { return _nextLineupItem; }
		}

		public ILineup CurrentLineupItem
		{
			get { return _lineupItem; }
		}

		public bool IsNextShowing
		{
			get { return _nextShowing; }
		}

		/// <summary>
		/// LineupTotalCount and LineupIndex are plain settable values with no range checks.
		/// </summary>
		public int LineupTotalCount { get; set; }

		public int LineupIndex { get; set; }

		public TimeSpan Duration
		{
			get { return _duration; }
		}

		public string Filename
		{
			get { return _filename; }
		}

		public IContent Content
		{
			get { return _content; }
		}

		public IContent OnDemand
		{
			get { return _onDemand; }
		}

		public IIntermission Intermission
		{
			get { return _intermission; }
		}

		public ISchedule Schedule
		{
			get { return _schedule; }
		}

		public PlayerState PlayerStatus
		{
			get { return _playerStatus; }
		}

		private static string MakeImage(ISchedule schedule, bool showSynopsisOnNextUp)
		{
			// A null schedule yields the template's default image.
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

			// Films look up metadata by GaltetecFilmId and use the first entry whose LCID is 9.
			if (schedule.Content.ContentType == ContentType.Film)
			{
				var filmMetadataController = (IFilmMetadataController)ServiceLocator.Current.GetInstance(typeof(IFilmMetadataController));
				// Throws when a film has no GaltetecFilmId.
				var metalist = filmMetadataController.Get(schedule.Content.GaltetecFilmId.Value);
				var meta = metalist.FirstOrDefault(x => x.LCID == 9);

				if (meta != null)
				{
					// When such an entry exists, all six fields come from it.
					title = meta.Title;
					synopsis = meta.Synopsis;
					mpaaRating = meta.MpaaRating;
					posterPath = meta.ImagePath;
					releaseDate = meta.ReleaseDate;
					tagLine = meta.Tagline;
				}
				else
				{
					// Otherwise the name, synopsis and film art come from the content, while the
					// rating and tag line stay empty and releaseDate stays null.
					title = schedule.Content.Name;
					synopsis = schedule.Content.Synopsis;
					posterPath = schedule.Content.FilmArtPath;
				}
			}
			else
			{
				// Other content types supply only a title; the remaining values keep their empty
				// defaults.
				title = schedule.Content.Name;
			}

			// Running time is the slot length; for example, 18:30 to 20:45 gives 2:15, and an
			// EndAt before StartOn gives a negative span.
			var runningTime = schedule.EndAt.Subtract(schedule.StartOn);
			var imageMaker = ServiceLocator.Current.GetInstance<IMakeNextUpTemplate>();
			// The synopsis flag reaches the template as includeSmallerContent.
			return imageMaker.GenerateImage(title, schedule.StartOn, runningTime, synopsis, mpaaRating, releaseDate, tagLine, posterPath, showSynopsisOnNextUp);
		}
	}
}
