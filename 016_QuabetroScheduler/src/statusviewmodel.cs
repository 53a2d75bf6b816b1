/*
 * Feeds the status area with what the media governor is playing and what comes next. Play events
 * set PlayInfo, whose setter derives Playing and picks an image path. NextChanged and the
 * disable-schedule event set Next, which stays null while on-demand mode or a disabled schedule is
 * in effect. A rename of the file being played is copied into the displayed content name.
 * DesignStatusViewModel fills Playing and PlayInfo with fixed values from a nested IContent
 * implementation.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Quabetro.Core.Contracts;
using Quabetro.Infrastructure;
using Quabetro.Model.Contracts;
using Quabetro.Scheduler.Contracts;

namespace Quabetro.Scheduler
{
	[ViewExport(RegionName = "SummaryRegion")]
	internal class StatusViewModel : ViewModel
	{
		[Import]
		private IMediaGovernor _mediaGovernor;

		[Import]
		private DisableScheduleEvent _disableScheduleEvent;

		[Import]
		private IContentController _contentController;

		[Import(typeof(StatusView))]
		public override System.Windows.FrameworkElement View
		{
			get; set;
		}

		/// <summary>
		/// True while PlayInfo is null; Playing is set to its negation on every PlayInfo
		/// assignment.
		/// </summary>
		private bool _disablePreview;

		private PlayInfo _playInfo;
		public PlayInfo PlayInfo
		{
			get { return _playInfo; }
			set
			{
				_playInfo = value;

				_disablePreview = value == null;

			    Playing = !_disablePreview;

                RaisePropertyChanged("PlayInfo");

				var contentPlayBack = value as IContentPlayBack;
				if (contentPlayBack != null)
				{
                    // Takes the first metadata entry whose LCID is 9, and the null-conditional
                    // covers a null list. Without that entry or with an empty ImagePath, the
                    // content's FilmArtPath is used.
                    var metadata = contentPlayBack.Content.FilmMetadata.Value?.FirstOrDefault(x => x.LCID == 9);
                    if (metadata != null && !string.IsNullOrEmpty(metadata.ImagePath))
                    {
                        PathToImageFile = metadata.ImagePath;
                    }
                    else
                    {
                        PathToImageFile = contentPlayBack.Content.FilmArtPath;
                    }
				}
				else
					if ((value == null) || (value.GetType() == typeof(IntermissionNextUpPlayInfo))) 
					{
						PathToImageFile = null;
					}
			}
		}

		private ISchedule _next;
		public ISchedule Next
		{
			get { return _next; }
			set
			{
				_next = value;
				RaisePropertyChanged("Next");
			}
		}

		private string _pathToImageFile;

		public string PathToImageFile
		{
			get { return _pathToImageFile; }
			private set { _pathToImageFile = value; RaisePropertyChanged("PathToImageFile");  }
		}

        private bool _playing;

        public bool Playing
        {
	        get { return _playing; }
	        protected set
	        {
		        _playing = value;
                RaisePropertyChanged("Playing");
	        }
        }

	    protected override void OnImportsDone()
		{
			_mediaGovernor.NextChanged += (x, y) => DispatcherHelper.CheckBeginInvokeOnUI(() =>
			{
				// Next is null while on-demand mode is enabled and the governor's upcoming item
				// otherwise.
				Next = _disableScheduleEvent.IsOnDemandEnabled ? null : _mediaGovernor.Next;
			});

			// Done, started and stopped all copy the governor's Current, so what is shown after
			// each depends on what Current holds at that moment.
			_mediaGovernor.DonePlaying += (x,y) => PlayInfo = _mediaGovernor.Current;
			_mediaGovernor.StartedPlaying += (x,y) => PlayInfo = _mediaGovernor.Current;
			_mediaGovernor.StoppedPlaying += (x,y) => PlayInfo = _mediaGovernor.Current;
			
			if (_disableScheduleEvent != null)
			{
				// Subscribed with ThreadOption.UIThread, so ScheduleChanged runs on the UI thread.
				_disableScheduleEvent.Subscribe(ScheduleChanged, Microsoft.Practices.Prism.Events.ThreadOption.UIThread);
			}

			_contentController.ContentEdited += HandleContentEdited;

			base.OnImportsDone();
		}

		private void HandleContentEdited(object sender, ContentEditedEventArgs e)
		{
			// These guards limit the update to a rename, while playing, of the very file being
			// played. Playing being true means PlayInfo was last set to a non-null value.
			if (!Playing)
			{
				return;
			}

			if (e.EditType != EditType.Rename)
			{
				return;
			}

			if (e.Content.FilePath != PlayInfo.PlayFilename)
			{
				return;
			}

			var play = PlayInfo as IContentPlayBack;
			if (play != null)
			{
				// The PlayInfo reference stays the same, so the change is raised explicitly for
				// bindings to pick up the new name.
				play.Content.Name = e.Content.Name;
				((IContentPlayBack)PlayInfo).Content.Name = e.Content.Name;
				RaisePropertyChanged("PlayInfo");
			}
			else if (e.Content != null)
			{
				// A matching rename on playback that is not content cannot be shown, so it is only
				// traced.
				Logger.TraceWarning("StatusViewModel -- Notified that the playing content (id={0}) was edited, but we could not rename displayed content name!", e.Content.ContentId);
			}
		}

		private void ScheduleChanged(bool isScheduleDisabled)
		{
			// A disabled schedule hides Next, the same way on-demand mode does.
			Next = isScheduleDisabled ? null : _mediaGovernor.Next;	
		}
	}

	internal class DesignStatusViewModel : StatusViewModel
	{
		public DesignStatusViewModel()
		{
			Playing = true;
			// The PlayInfo setter sets Playing again, to true since the value is not null. If this
			// play info counts as IContentPlayBack, the empty FilmMetadata makes the image fall
			// back to FilmArtPath.
			PlayInfo = new OnDemandPlayInfo(new SomeFakeContent());
		}

		private class SomeFakeContent : IContent
		{
			public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
			public string this[string columnName] { get { return null; } }
			public string Error { get { return null; } }
			public string GenerateStringForClipboard()
			{
				return null;
			}

			public int ContentId { get { return 0; } }
			public int? GaltetecFilmId { get { return null; } }
			public string GaltetecFilmVersion { get { return null; } }
			public string GaltetecFilmFormat { get { return null; } }
			public string Name { get { return "some movie"; } set { } }
			public string Rating { get { return null; } }
			public int DurationInSeconds { get { return (int)Duration.TotalSeconds; } set { } }
			/// <summary>
			/// 6517 seconds is 1:48:37, and DurationInSeconds reads the same 6517 back through
			/// Duration.
			/// </summary>
			public TimeSpan Duration { get { return TimeSpan.FromSeconds(6517); } }
			public string FilePath { get { return @"c:\somefile"; } }
			public DateTime? GaltetecLicenseStart { get { return null; } }
			public DateTime? GaltetecLicenseEnd { get { return null; } }
			public int CountOfScheduleItems { get { return 0; } }
			public Lazy<System.Collections.Generic.IEnumerable<ISchedule>> Schedules
			{
				get { return new Lazy<System.Collections.Generic.IEnumerable<ISchedule>>(() => new ISchedule[0]); }
			}
			public string FilmArtPath { get { return @"c:\somefile"; } }
			public string Synopsis { get { return null; } }
			public bool CanPlay(DateTime toPlay)
			{
				return false;
			}

			public bool CanQa(DateTime toPlay)
			{
				return false;
			}

			public void Refresh(IContent newContent)
			{
			}

			public ContentType ContentType { get { return default(ContentType); } }
			public Lazy<System.Collections.Generic.IEnumerable<IFilmMetadata>> FilmMetadata
			{
				get { return new Lazy<System.Collections.Generic.IEnumerable<IFilmMetadata>>(() => new IFilmMetadata[0]); }
			}

			public string FileDetails { get { return null; } }
			public string HashCode { get { return null; } }

			public bool IsWithinLicense
			{
				get { return false; }
			}
		}
	}
}
