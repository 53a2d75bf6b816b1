/*
 * Hosts a preview surface that follows the media governor's current playback, with play/pause,
 * stop and a seek slider. After MEF fills the imports, OnImportsSatisfied picks one
 * IPreviewPlayer, puts it in the placeholder panel and subscribes to governor events. Start then
 * copies the governor's status into the slider and starts the preview at the same file and
 * position. A one-second DispatcherTimer advances the slider, and user actions go to both the
 * governor and the preview player so the two stay in step. When the governor stops or finishes,
 * Teardown halts everything and closes the modal.
 */
namespace Quabetro.Core
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;

    using Core.Contracts;

    using Infrastructure;

    using Microsoft.Practices.Prism.Commands;

    using Shared;

    [Export, PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class PreviewPlayer : IPartImportsSatisfiedNotification
    {
        #region Fields

        [Import]
        private ILogger _logger;

        [Import]
        private IModal _modal;

        [Import]
        private IMediaGovernor _mediaGovernor;

        /// <summary>
        /// Every exported preview implementation: OnImportsSatisfied chooses one into
        /// _previewPlayer, and unloading closes all of them.
        /// </summary>
        [ImportMany]
        private IPreviewPlayer[] _previewPlayers;

        private readonly DispatcherTimer _timer;
        private readonly DelegateCommand _playPauseCommand;
        private readonly DelegateCommand _stopCommand;

        private bool _isPlaying;
        private bool _isPaused;
        private IPreviewPlayer _previewPlayer;
        private bool _isNextUp;

        #endregion

        public PreviewPlayer()
        {
            InitializeComponent();
            DataContext = this;

            // Each tick adds one to the slider, so with a one-second interval the thumb counts
            // playback seconds; starting at 30, it reads 35 after five ticks.
            _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _timer.Tick += (x, y) => ++sld.Value;

            // Play/pause is disabled for next-up items and auxiliary input, and stop also needs
            // IsPlaying; WPF re-queries these only when RaiseCanExecuteChanged is called, which is
            // why the state setters raise it.
            _playPauseCommand = new DelegateCommand(PlayPause, () => !IsNextUp && !IsAuxInput);
            _stopCommand = new DelegateCommand(Stop, () => IsPlaying && !IsNextUp && !IsAuxInput);

            Unloaded += PreviewPlayerUnloaded;
        }

        public bool IsNextUp
        {
            get { return _isNextUp; }
            set
            {
                _isNextUp = value;
                // Entering next-up mode freezes the position display: timer stopped, slider zeroed
                // and disabled, time panel hidden. Setting false does not undo any of this.
                if (value)
                {
                    _timer.Stop();
                    sld.Value = 0;
                    stkTime.Visibility = Visibility.Hidden;
                    sld.IsEnabled = false;
                }
                _stopCommand.RaiseCanExecuteChanged();
            }
        }

        #region Exposed Commands

        public DelegateCommand PlayPauseCommand
        {
            get { return _playPauseCommand; }
        }

        public DelegateCommand StopCommand
        {
            get { return _stopCommand; }
        }

        #endregion

        #region Exposed Functionality (Preview, Pause, & Stop)

        public bool IsPlaying
        {
            get { return _isPlaying; }
            set
            {
                _isPlaying = value;
                RaiseCanExecuteChangedEvents();
            }
        }

        public bool IsPaused
        {
            get { return _isPaused; }
            set
            {
                _isPaused = value;
                RaiseCanExecuteChangedEvents();
            }
        }

        public bool IsAuxInput
        {
            get
            {
                // The null check makes this return false, rather than throw, when queried before
                // MEF has set the import.
                return _mediaGovernor != null && _mediaGovernor.Current is AuxiliaryInputPlayInfo;
            }
        }

        /// <summary>
        /// Needs OnImportsSatisfied to have run first, since it uses _mediaGovernor and
        /// _previewPlayer.
        /// </summary>
        public void Start()
        {
            DataContext = this;

            var status = _mediaGovernor.ReportStatus();

            /* set up the UI */
            sld.Maximum = status.Duration.TotalSeconds;
            // With duration 600 s and position 125 s, the slider spans 0–600 and sits at 125;
            // next-up items always start at 0.
            sld.Value = IsNextUp ? 0 : status.Position.TotalSeconds;

            IsPlaying = true;
            IsPaused = status.IsPaused;

            _previewPlayer.Start(status.File, status.Position);

            // The timer runs only while the preview is actively advancing, so a paused, next-up or
            // auxiliary source shows a still position.
            if (!IsPaused && !IsNextUp && !IsAuxInput)
            {
                _timer.Start();
            }
        }

        #endregion

        #region MEF Import Callback

        /// <summary>
        /// If Shared.Utility.IsMediaLooks() is true, the implementation whose type name contains
        /// Configure.MediaElementPreviewPlayer is preferred; otherwise, or if none matches, the
        /// first import is used. An empty import array makes the fallback index throw.
        /// </summary>
        public void OnImportsSatisfied()
        {
            if (Shared.Utility.IsMediaLooks())
            {
                _previewPlayer = _previewPlayers.FirstOrDefault(x => x.GetType().FullName.Contains("Configure.MediaElementPreviewPlayer"));
            }

            if (_previewPlayer == null)
            {
                _previewPlayer = _previewPlayers[0];
            }

            // Implementations must derive from UIElement, or this cast throws.
            placeholder.Children.Add((UIElement) _previewPlayer);
            _previewPlayer.PreviewLoaded += PreviewPlayerPreviewLoaded;
            _mediaGovernor.StoppedPlaying += OnMediaGovernorNotPlaying;
            _mediaGovernor.DonePlaying += OnMediaGovernorNotPlaying;

            // Next-up mode is decided once, from what the governor holds at composition time.
            var current = _mediaGovernor.Current as INextShowing;
            IsNextUp = current != null;
        }


        /// <summary>
        /// Detaches the governor handlers so a discarded control is not torn down later, stops the
        /// slider's timer, and closes every preview implementation, not just the one shown.
        /// </summary>
        private void PreviewPlayerUnloaded(object sender, RoutedEventArgs e)
        {
            _timer.Stop();
            _mediaGovernor.StoppedPlaying -= OnMediaGovernorNotPlaying;
            _mediaGovernor.DonePlaying -= OnMediaGovernorNotPlaying;

            Infrastructure.Utility.ForEach(_previewPlayers, x => x.Close());
        }

        #endregion

        #region Private Teardown Methods

        /// <summary>
        /// Shared shutdown for both governor stop events: stops the preview and timer, clears
        /// IsPlaying (which refreshes command state) and closes the hosting modal.
        /// </summary>
        private void Teardown()
        {
            if (_logger != null)
            {
                _logger.TraceInformation("Preview window closing");
            }

            try
            {
                _previewPlayer.Stop();
                _timer.Stop();
                IsPlaying = false;
                _modal.RaiseClose();
            }
            catch (Exception e)
            {
                _logger.TraceError("Error teardown of previewplayer {0}", e);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Toggles on IsPaused, sending the change to the preview first and then the governor;
        /// pausing also forces IsPlaying true.
        /// </summary>
        private void PlayPause()
        {
            if (!IsPaused)
            {
                _logger.TraceInformation("Preview Player -- user clicked pause");
                _previewPlayer.Pause();
                _mediaGovernor.PauseCurrentPlayback();
                IsPlaying = IsPaused = true;
                _timer.Stop();
            }
            else
            {
                _logger.TraceInformation("Preview Player -- user clicked play (unpause)");
                _previewPlayer.Play();
                _mediaGovernor.ResumePlayback();
                IsPaused = false;
                _timer.Start();
            }

            RaiseCanExecuteChangedEvents();
        }

        private void Stop()
        {
            // Only asks the governor to stop; the actual teardown follows from its StoppedPlaying
            // event.
            if (IsPlaying || !IsPaused)
            {
                _logger.TraceInformation("Preview Player -- user clicked stop");
                _mediaGovernor.StopCurrentPlayback();
            }
        }

        private void RaiseCanExecuteChangedEvents()
        {
            _playPauseCommand.RaiseCanExecuteChanged();
            _stopCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Seeks both governor and preview to the slider value when the mouse is released.
        /// </summary>
        private void SldPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Returning here leaves the timer stopped by the mouse-down handler, so the slider
            // stays still while idle or on auxiliary input.
            if (!IsPlaying || IsAuxInput)
            {
                return;
            }

            _timer.Stop();

            var time = TimeSpan.FromSeconds(sld.Value);
            _logger.TraceInformation("Preview Player -- user clicked seek bar to " + time);
            _mediaGovernor.Seek(time);
            _previewPlayer.Seek(time);
            if (IsPaused)
            {
                _timer.Stop();
            }
            else
            {
                _timer.Start();
            }
        }

        private void PreviewPlayerPreviewLoaded(object sender, EventArgs e)
        {
            // Aligns a freshly loaded preview with the slider's current position.
            _previewPlayer.Seek(TimeSpan.FromSeconds(sld.Value));
            if (IsPaused)
            {
                // seek before we pause since pause seeks, but pause seek is before we're actually opened
                _previewPlayer.Pause();
            }
        }

        private void OnMediaGovernorNotPlaying(object sender, PlayInfoEventArgs args)
        {
            // Teardown touches controls and the timer, so it is marshalled to the UI dispatcher.
            DispatcherHelper.CheckBeginInvokeOnUI(Teardown);
        }

        private void UserControlPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stops ticks while the user drags the slider, so the timer does not move the thumb
            // from under them; mouse-up restarts it.
            _timer.Stop();
        }

        #endregion
    }
}
