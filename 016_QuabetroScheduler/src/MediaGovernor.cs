/*
 * Decides what a remote player shows: a scheduled item that is due, content the user picked on
 * demand, or an intermission, which is rotating content, an auxiliary input or a next-up screen.
 * Most changes end in ReconsiderPlayback, called from a one-shot timer, player endpoint
 * initialization, system clock changes, schedule, content and intermission edits, finished
 * playback, user stops and enabling the schedule. ReconsiderPlayback refreshes Next from the
 * schedule controller, then either starts the due item or arms the timer and falls back to
 * PlayIntermission. Play turns the shared _current PlayInfo into player metadata, and Stop clears
 * it. Nothing is started until the player endpoint reports it is initialized, and the class also
 * answers whether shutdown should warn the user.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using Quabetro.Infrastructure;
using Quabetro.Infrastructure.Events;
using Quabetro.Model.Contracts;
using Quabetro.Scheduler.Contracts;
using Microsoft.Win32;
using Microsoft.Practices.Prism.Events;
using Quabetro.Core.Contracts;
using Quabetro.Intermission.Contracts;
using Quabetro.Shared;
using Quabetro.Player.Contracts;
using Quabetro.Infrastructure.Localization;

namespace Quabetro.Scheduler
{
    /// <summary>
    /// Exported under two contracts. MEF fills the Import fields after the constructor has run, so
    /// event wiring that needs them is done in OnImportsSatisfied rather than in the constructor.
    /// </summary>
    [Export(typeof(IMediaGovernor))]
    [Export(typeof(IRequestShutdownPrompt))]
    internal class MediaGovernor : IMediaGovernor, IRequestShutdownPrompt, IPartImportsSatisfiedNotification
    {
        #region Import Declarations

        /// <summary>
        /// AllowDefault lets composition succeed without this event, leaving the field null. That
        /// is why OnImportsSatisfied subscribes with a null-conditional call.
        /// </summary>
        [Import(AllowDefault = true)]
        private DisableScheduleEvent _disableScheduleEvent;

        [Import]
        private IScheduleController _scheduleController;

        [Import]
        private IContentController _contentController;

        [Import]
        private IIntermissionManager _intermissionManager;

        [Import]
        private IIntermissionController _intermissionController;

        [Import]
        private IAppConfiguration _appConfig;

        [Import]
        private IPlayerServiceClient _playerServiceClient;

        [Import]
        private ILogger _logger;

        [Import]
        private AddSystemMessageEvent _addSystemMessage;

        [Import]
        private ITranslationManager _translationManager;

        #endregion

        #region Local Variables

        /// <summary>
        /// The schedule entry that was current when the next-up screen was last played. Stop,
        /// Play's declined path and SetCompleted clear it, and PlayIntermission records it after
        /// drawing.
        /// </summary>
        private ISchedule _lastNextUpImage;

        // So, those lovely case users can someday emulate a bug we
        // have.  If the player crashes or this app crashes when
        // a scheduled item is playing, on reload, we do not re-show
        // it by setting this flag and skipping its time.
        private volatile bool _isFirstCheck = true;
        /// <summary>
        /// Handed to the schedule controller together with the start cutoff when Next is looked up.
        /// It is -1 when nothing is recorded, and it is reset on endpoint initialization and when
        /// the schedule is disabled.
        /// </summary>
        private volatile int _lastScheduleIdPlayed = -1;

        /// <summary>
        /// The intermission type in force the last time PlayIntermission got past its early return.
        /// A difference from the manager's current type forces the intermission to restart.
        /// </summary>
        private IntermissionType _currentIntermissionType;

        private ISchedule _next;

        /// <summary>
        /// One-shot timer, created with no due time. ReconsiderPlayback disarms it first and
        /// re-arms it only when a wake-up is needed, so at most one wake-up is ever pending.
        /// </summary>
        private readonly Timer _timer;

        private bool _isScheduleEnabled = true;

        /// <summary>
        /// Stays false until the player endpoint initializes. Until then ReconsiderPlayback returns
        /// at once, so nothing can be sent to the player.
        /// </summary>
        private bool _playerReady;

        /// <summary>
        /// What the player was last told to show. Null means nothing, and IsPlaying, the shutdown
        /// prompt and the event arguments all derive from it.
        /// </summary>
        private volatile PlayInfo _current = null;

        /// <summary>
        /// Tracks elapsed time of the scheduled item. It is reset and started when one begins,
        /// stopped and started with pause and resume, and advanced on seek.
        /// </summary>
        private readonly AdvanceableStopwatch _stopwatch = new AdvanceableStopwatch();

        // Add a sort of debounce to give bigger impact to skip
        // (didn't want hundreds of messages error message and logged).
        private const int LastLoggedIgnoreDurationInMinutes = 5;
        /// <summary>
        /// Starts ten minutes in the past, so the first license skip is reported at once: ten
        /// minutes is at least the five-minute quiet period.
        /// </summary>
        private long _lastLoggedContentSkippedTicks = DateTime.Now.AddMinutes(-10).Ticks;

        #endregion

        #region Constructor + IMediaGovernor Events

        /// <summary>
        /// Imports are still null here. The timer starts disarmed, and a clock change before the
        /// endpoint is ready ends in ReconsiderPlayback's ready check.
        /// </summary>
        public MediaGovernor()
        {
            _current = null;
            _timer = new Timer(TimerCallback);
            SystemEvents.TimeChanged += OnSystemEventsOnTimeChanged;
        }

        /// <summary>
        /// Start times are compared with DateTime.Now, so a clock change can make an item due or
        /// not due. Only a scheduled item in the Playing state is left alone; paused items,
        /// intermissions and an idle player are re-evaluated.
        /// </summary>
        private void OnSystemEventsOnTimeChanged(object sender, EventArgs e)
        {
            if (Current != null && Current.PlayerState == PlayerState.Playing)
            {
                _logger.TraceInformation(
                    "we have a time change but we are not interfering with scheduled playback of {0}",
                    Current.PlayFilename);
                return;
            }

            ReconsiderPlayback();
        }

        public event EventHandler NextChanged;
        public event EventHandler IsScheduleEnabledChanged;
        public event EventHandler<PlayInfoEventArgs> DonePlaying;
        public event EventHandler<PlayInfoEventArgs> StoppedPlaying;
        public event EventHandler<PlayInfoEventArgs> StartedPlaying;
        public event EventHandler<PlayInfoEventArgs> PausedPlaying;
        public event EventHandler<PlayInfoEventArgs> ResumedPlaying;
        public event EventHandler<SeekedEventArgs> Seeked;

        #endregion

        #region IMediaGovernor Methods and Properties

        public Status ReportStatus()
        {
            return _playerServiceClient.ReportStatus();
        }

        /// <summary>
        /// The stopwatch is moved by the difference so that Elapsed equals the new position. With
        /// Elapsed at 30s, seeking to 90s advances it by 60s, and seeking to 10s passes -20s.
        /// </summary>
        public void Seek(TimeSpan position)
        {
            _playerServiceClient.Seek(position);
            _stopwatch.Advance(position - _stopwatch.Elapsed);
            Seeked?.Invoke(this, new SeekedEventArgs(position));
        }

        /// <summary>
        /// Reconsidering right after the stop puts the due item or an intermission back on screen
        /// instead of leaving the player idle.
        /// </summary>
        public void StopCurrentPlayback()
        {
            Stop();
            ReconsiderPlayback();
        }

        public PlayInfo Current => _current;

        /// <summary>
        /// True for any held PlayInfo, including intermissions and the next-up screen, not only
        /// scheduled content.
        /// </summary>
        public bool IsPlaying => Current != null;

        public ISchedule Next
        {
            get { return _next; }
            // Every assignment logs and raises NextChanged, even when the same entry is assigned
            // again. SetNextScheduledItem assigns on each call, so listeners hear about every
            // lookup.
            private set
            {
                if (value != null)
                {
                    var mesg =
                        $"Next Setter Schedule Item: ({value.ScheduleId}), {value.StartOn}-{value.EndAt}, ({value.ContentId})-{value.Content.Name}";
                    
                    // A null license start is logged as custom content. The end date is printed
                    // only when a start exists.
                    if(value.Content.GaltetecLicenseStart != null)
                    {
                        mesg += $" with license range {value.Content.GaltetecLicenseStart} - {value.Content.GaltetecLicenseEnd}";
                    }
                    else // For record keep purposes let it be known this item has no license range.
                    {
                        mesg += " (note: custom content)";
                    }
                    _logger.TraceInformation(mesg);
                }
                else
                {
                    _logger.TraceInformation("Next Setter: null");
                }
                _next = value;
                NextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when the player reports the end of a file. _current is cleared before DonePlaying
        /// is raised with the finished PlayInfo, so handlers see IsPlaying as false. A failed image
        /// delete is only logged, so ReconsiderPlayback still runs and chooses what comes next.
        /// </summary>
        public void SetCompleted(string file, bool isImage)
        {
            _lastNextUpImage = null;
            var args = new PlayInfoEventArgs(_current);
            _current = null;
            DonePlaying?.Invoke(this, args);

            if (isImage && File.Exists(file))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception ex)
                {
                    _logger.TraceError("Could not delete image file {0}, {1}", file, ex);
                }
            }
            ReconsiderPlayback();
        }

        public void PlayTestVideo()
        {
        }

        /// <summary>
        /// Only the stopwatch and the player are paused. _current stays set, so IsPlaying stays
        /// true and schedule edits take the non-Playing branch.
        /// </summary>
        public void PauseCurrentPlayback()
        {
            _playerServiceClient.Pause();
            _stopwatch.Stop();
            PausedPlaying?.Invoke(this, new PlayInfoEventArgs(Current));
        }

        public void ResumePlayback()
        {
            _playerServiceClient.ResumePlay();
            _stopwatch.Start();
            ResumedPlaying?.Invoke(this, new PlayInfoEventArgs(Current));
        }

        /// <summary>
        /// When IsScheduleEnabled is true, the schedule is running. On-demand playback is allowed
        /// only after the schedule has been disabled.
        /// </summary>
        public void PlayOnDemand(IContent content)
        {
            if (IsScheduleEnabled)
            {
                throw new BusinessException("Disable schedule first");
            }
            // Replaces _current without calling Stop, so StoppedPlaying is not raised for what was
            // showing. Play may clear _current again if the content is outside its license window.
            _current = new OnDemandPlayInfo(content);
            Play();
        }

        public void PlayQualityAssurance(IContent content)
        {
            // Always throws; this mode has no quality-assurance playback.
            throw new NotSupportedException();
        }

        public void PlayLineupItem(ILineup content, int totalCount, ILineup nextLineupItem)
        {
            throw new NotSupportedException("PlayLineupItem not supported when not in cinema player mode.");
        }

        #endregion

        #region Methods

        private bool IsScheduleEnabled
        {
            get
            {
                return _isScheduleEnabled;
            }

            // Logs and raises IsScheduleEnabledChanged even when the value does not change.
            // Enabling reconsiders at once. Disabling leaves whatever is playing on screen and
            // only forgets the last played id.
            set
            {
                _isScheduleEnabled = value;
                var schedStatusStr = (_isScheduleEnabled) ? "User re-enabled the schedule." : "User stopped the schedule.";
                _logger.TraceInformation(schedStatusStr);
                IsScheduleEnabledChanged?.Invoke(this, EventArgs.Empty);

                if (_isScheduleEnabled)
                {
                    ReconsiderPlayback();
                }
                else
                {
                    _lastScheduleIdPlayed = -1; // Allows replay of most recently played item when user restarts schedule.
                }
            }
        }

        #endregion

        #region IPartImportsSatisfiedNotification Members

        /// <summary>
        /// Hooks up every trigger that can change what should play. The schedule-disable event
        /// carries true to disable, so its payload is negated.
        /// </summary>
        public void OnImportsSatisfied()
        {
            this._playerServiceClient.EndpointInitialized += this.OnPlayerServiceClientOnEndpointInitialized;

            this._intermissionController.IntermissionEdited += (x, y) =>
            {
                this.ReconsiderPlayback();
            };
            this._scheduleController.ScheduleEdited += this.ScheduleControllerScheduleEdited;
            this._intermissionManager.IntermissionTypeChanged += this.IntermissionManagerIntermissionTypeChanged;
            this._intermissionManager.ShowSynopsisOnNextUpChanged += this.IntermissionManagerShowSynopsisOnNextUpChanged;

            this._disableScheduleEvent?.Subscribe(x =>
                   {
                       this.IsScheduleEnabled = !x;
                   });

            this._contentController.ContentEdited += this.ContentControllerContentEdited;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// A forced redraw lets a next-up screen that is already showing pick up the new synopsis
        /// setting even though the intermission type is unchanged.
        /// </summary>
        private void IntermissionManagerShowSynopsisOnNextUpChanged(object sender, EventArgs e)
        {
            this.PlayIntermission(true);
        }

        /// <summary>
        /// A freshly initialized endpoint has nothing showing, so the local play state is forgotten
        /// before the first decision. _isFirstCheck is not reset here; it is set once per instance.
        /// </summary>
        private void OnPlayerServiceClientOnEndpointInitialized(object sender, EventArgs args)
        {
            _playerReady = true;
            _current = null;
            _lastNextUpImage = null;
            _lastScheduleIdPlayed = -1;
            ReconsiderPlayback();
        }

        /// <summary>
        /// Refresh happens in place on the Next object, so the setter and its NextChanged are
        /// bypassed; the event is raised by hand. The redraw flag makes PlayIntermission skip its
        /// early return for a next-up screen.
        /// </summary>
        private void ContentControllerContentEdited(object sender, ContentEditedEventArgs e)
        {
            if (e.EditType == EditType.Edit && this.Next != null && this.Next.ContentId == e.Content.ContentId)
            {
                this.Next.Content.Refresh(e.Content);

                if (this.NextChanged != null)
                {
                    this.NextChanged(this, EventArgs.Empty);
                }

                if (this.Current != null && this.Current.PlayerState == PlayerState.Playlist
                    && this._intermissionManager.IntermissionType == IntermissionType.NextUp)
                {
                    this.PlayIntermission(true);
                }
            }
        }

        /// <summary>
        /// Scheduled content that is playing or paused is never interrupted by a type change.
        /// Otherwise PlayIntermission sees the changed type and restarts.
        /// </summary>
        private void IntermissionManagerIntermissionTypeChanged(object sender, EventArgs e)
        {
            if (this.Current != null)
            {
                if (this.Current.PlayerState == PlayerState.Playing || this.Current.PlayerState == PlayerState.Paused)
                {
                    return;
                }
            }

            this.PlayIntermission();
        }

        /// <summary>
        /// Nothing playing or an intermission (Playlist state) leads to a full reconsider. Playing
        /// content only has Next refreshed, which keeps it on screen. Any other state, such as
        /// Paused, is reconsidered only while the schedule is enabled.
        /// </summary>
        private void ScheduleControllerScheduleEdited(object sender, ScheduleEditedEventArgs e)
        {
            if (this.Current == null
                || this.Current.PlayerState == PlayerState.Playlist)
            {
                _logger.TraceInformation("User has edited schedule - Going to consider Playback()");
                this.ReconsiderPlayback();
                return;
            }

            if (this.Current.PlayerState == PlayerState.Playing)
            {
                this.SetNextScheduledItem();
                return;
            }

            if (this.IsScheduleEnabled)
            {
                this.ReconsiderPlayback();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// System.Threading.Timer runs this on a thread-pool thread, not on the thread that raises
        /// the controller events.
        /// </summary>
        private void TimerCallback(object state)
        {
            this.ReconsiderPlayback();
        }

        /// <summary>
        /// Trace: if Next starts 30s from now and MaxWait is 60000, the timer is armed for 30000 ms
        /// and an intermission shows. If Next starts in two hours, the wait is capped at MaxWait
        /// and the check repeats then. With no Next at all, no timer is armed and an event must
        /// trigger the next check.
        /// </summary>
        private void ReconsiderPlayback()
        {
            if (!this._playerReady)
            {
                return;
            }

            this._timer.Change(Timeout.Infinite, Timeout.Infinite);
            this.SetNextScheduledItem();

            if (this.Next != null)
            {
                var timeToNext = this.Next.StartOn.Subtract(DateTime.Now);
                //Check if Time in Threshold Range to Play..
                if (timeToNext.TotalSeconds <= 0)
                {
                    if (this.IsScheduleEnabled)
                    {
                        // Captured before SetNextScheduledItem replaces Next, because it bounds
                        // the overlap test below.
                        var nextEndAt = this.Next.EndAt;
                        this._current = new ScheduledPlayInfo(this.Next);

                        this.Play();
                        // The stopwatch is restarted after Play so that Elapsed measures the newly
                        // started item.
                        this._stopwatch.Reset();
                        this._stopwatch.Start();

                        this._lastScheduleIdPlayed = (this.Next != null) ? this.Next.ScheduleId : -1;

                        // Looks up the item after the one just started. It needs its own wake-up
                        // only when it begins before the current one ends. For example, with a
                        // current item running 20:00-22:00 and the following one at 21:30, the
                        // timer fires at 21:30 or at MaxWait, whichever is sooner. An item
                        // starting after 22:00 waits for SetCompleted.
                        this.SetNextScheduledItem();
                        if(this.Next != null && this.Next.StartOn < nextEndAt && this.Next.StartOn > DateTime.Now)
                        {
                            long waitMilliseconds = Math.Min((long)(this.Next.StartOn - DateTime.Now).TotalMilliseconds, this._appConfig.MaxWait);
                            this._timer.Change(waitMilliseconds, Timeout.Infinite);
                        }
                        
                    }
                    else
                    {
                        // Placeholder {1} prints the schedule entry; the timestamp argument at
                        // index 0 is not shown in the text.
                        _logger.TraceInformation("Schedule is disabled, so skipping scheduled content.  Details: {1}",
                           DateTime.Now, this.Next);
                        this.PlayIntermission();
                    }
                }
                else
                {
                    // Not yet due: wake at its start time or at MaxWait, whichever is sooner, and
                    // show an intermission meanwhile.
                    long waitMilliseconds = Math.Min((long)timeToNext.TotalMilliseconds, this._appConfig.MaxWait);
                    this._timer.Change(waitMilliseconds, Timeout.Infinite);
                    this.PlayIntermission();
                }
            }
            else
            {
                this.PlayIntermission();
            }
        }

        private void PlayIntermission(bool tryToRedrawNextUp = false)
        {
            // Keep the intermission on screen when the type has not changed and something is
            // already playing, instead of restarting it; a forced redraw of a showing next-up
            // screen goes on.
            if (this._currentIntermissionType == this._intermissionManager.IntermissionType && this.IsPlaying
                && !(tryToRedrawNextUp && this.Current is NextUpPlayInfo))
            {
                return;
            }

            // Recorded before Stop and before any branch, so an early return below still counts
            // this type as handled.
            this._currentIntermissionType = this._intermissionManager.IntermissionType;
            this.Stop();
            if (this._intermissionManager.IntermissionType == IntermissionType.None)
            {
                return;
            }

            if (this._intermissionManager.IntermissionType == IntermissionType.Content)
            {
                // Next() advances the manager's rotation. A null means there is nothing to rotate
                // through, and the player stays stopped.
                var intermission = this._intermissionManager.Next();
                if (intermission == null)
                {
                    return;
                }

                // With the schedule running, entries are taken as they come. Without it, entries
                // lacking both a content id and a bulletin id are skipped, and the search stops
                // once the starting id comes round again.
                if (!this.IsScheduleEnabled)
                {
                    // Ensure that we have actual Content/Bulletin to play, else user will see a black screen.
                    var startId = intermission.IntermissionId;

                    while (!intermission.ContentId.HasValue && !intermission.BulletinId.HasValue)
                    {
                        intermission = _intermissionManager.Next();
                        if (intermission == null || startId == intermission.IntermissionId)
                        {
                            // We've come full circle with no Content/Bulletin (e.g., the only Content/Bulletin we have
                            //   is for a show with an end date in the past) - return without starting playback.
                            intermission = null;
                            break;
                        }
                    }

                    if (intermission == null)
                    {
                        return;
                    }
                }

                this._current = IntermissionPlayInfo.Make(intermission, this._intermissionManager.ShowSynopsisOnNextUp, this.Next);
                // Each entry Play declines, because its license window is closed, is replaced by
                // the next one. With Count 3, attempts are made at count 0, 1 and 2, and the third
                // failure returns with nothing playing. That caps the tries at Count.
                var numIntermissions = this._intermissionManager.Count;
                var count = 0;
                bool playResult;
                while (!(playResult = Play()))
                {
                    if (count == numIntermissions - 1)
                    {
                        if (!playResult)
                        {
                            _current = null;
                        }
                        return;
                    }

                    intermission = this._intermissionManager.Next();
                    if (intermission == null)
                    {
                        if (!playResult)
                        {
                            _current = null;
                        }
                        return;
                    }

                    count++;
                    this._current = IntermissionPlayInfo.Make(intermission, this._intermissionManager.ShowSynopsisOnNextUp, this.Next);
                }
                return;
            }

            if (this._intermissionManager.IntermissionType == IntermissionType.AuxInput)
            {
                // Auxiliary input needs no file; Play sends only the IsAuxiliaryInput flag.
                this._current = new AuxiliaryInputPlayInfo();
                this.Play();
                return;
            }

            // The next-up screen describes scheduled items, so with the schedule disabled the
            // player stays stopped.
            if (!this.IsScheduleEnabled)
            {
                return;
            }

            // The PlayInfo carries the synopsis setting and the upcoming entry that the screen
            // renders.
            this._current = new NextUpPlayInfo(this._intermissionManager.ShowSynopsisOnNextUp, this.Next);
            if (tryToRedrawNextUp || !Compare(this._lastNextUpImage, this.Next))
            {
                this.Play();
                if (this.IsScheduleEnabled)
                {
                    // If false it means the next up doesn't get drawn because we are 
                    // in the middle of switching to an ad or trailer / feature.
                    this._lastNextUpImage = this.Next;
                }
            }
            else if (this.Next == null)
            {
                // With no upcoming entry the next-up screen is still played, carrying a null Next.
                this.Play();
            }
        }

        /// <summary>
        /// Equal when both are null, unequal when only one is. Otherwise schedule id, start time
        /// and content name must all match; two entries with the same id but different start times
        /// are not equal.
        /// </summary>
        private static bool Compare(ISchedule last, ISchedule next)
        {
            if (last == null && next != null)
            {
                return false;
            }
            if (last != null && next == null)
            {
                return false;
            }
            if (last == null)
            {
                return true;
            }
            if (last.ScheduleId != next.ScheduleId)
            {
                return false;
            }
            if (last.StartOn != next.StartOn)
            {
                return false;
            }
            if (last.Content.Name != next.Content.Name)
            {
                return false;
            }
            return true;
        }

        private void SetNextScheduledItem()
        {
            // Return first enabled scheduled item that starts after enough time for buffering has elapsed.
            // Note: *Don't* take end time into account, so scheduled non-feature content that has started (but
            // the license-end time has passed) can still appear in Next.
            int numSecondsUsedForBuffer;

            // The first call uses the configured buffer; later calls use five seconds. For
            // example, at 20:00:00 with ScheduleBufferSeconds 120, the first cutoff is 19:58:00
            // and later ones are 19:59:55.
            if (this._isFirstCheck)
            {
                // Subtract configurable number of seconds from current time if this is the first check.
                numSecondsUsedForBuffer = this._appConfig.ScheduleBufferSeconds * -1;

                this._isFirstCheck = false;
            }
            else
            {
                // Subtract five seconds from current time if this isn't the first check (allows five seconds to buffer).
                numSecondsUsedForBuffer = -5;
            }

            var startOn = DateTime.Now.AddSeconds(numSecondsUsedForBuffer);
            this.Next = this._scheduleController.GetFirstScheduledItem(this._lastScheduleIdPlayed, startOn);
        }

        /// <summary>
        /// The arguments are built before _current is cleared, so StoppedPlaying reports what was
        /// stopped, or a null PlayInfo if nothing was. The player is told to stop even when nothing
        /// was held.
        /// </summary>
        private void Stop()
        {
            PlayInfoEventArgs eventArgs = new PlayInfoEventArgs(_current);
            _playerServiceClient.Stop();
            _current = null;
            _lastNextUpImage = null;
            StoppedPlaying?.Invoke(this, eventArgs);
        }

        // Returns whether Play had the intent of playing
        private bool Play()
        {
            var metadata = string.Empty;
            // Only content-backed PlayInfos carry a name; for all others the metadata stays empty.
            var cbinfo = _current as IContentPlayBack;
            if (cbinfo != null)
            {
                metadata = cbinfo.Content.Name;
            }

            PlayMetaData playMetaData;
            if(_current.GetType() == typeof(Core.Contracts.AuxiliaryInputPlayInfo))
            {
                playMetaData = new PlayMetaData()
                {
                    IsAuxiliaryInput = true
                };
            }
            else
            {
                playMetaData = new PlayMetaData()
                {
                    Filename = _current.PlayFilename,
                    Duration = _current.Duration,
                    PlayerState = _current.PlayerState,
                    Metadata = metadata
                };
            }

            // We still want to keep previous ad from playing until curtain closed when license start
            // is in the future. However, we return in case license is expired to not compound with
            // subsequent Player.Play fail because of the null file name.
            if (cbinfo != null
                && cbinfo.Content.ContentType == ContentType.Normal
                && !cbinfo.Content.CanPlay(DateTime.Now))
            {
                // Errors are published only for intermission content in the rotation, and at most
                // once per five minutes. With the last report at 20:00, a skip at 20:03 is silent
                // and one at 20:06 is reported.
                if (_current.PlayerState == PlayerState.Playlist
                    && _intermissionManager.IntermissionType == IntermissionType.Content)
                {
                    if (DateTime.Now.Subtract(new DateTime(_lastLoggedContentSkippedTicks)).TotalMinutes >= LastLoggedIgnoreDurationInMinutes)
                    {
                        var message = string.Format((string)_translationManager.Translate("MediaGovenor.LicenseRangeError"),
                            cbinfo.Content.Name);
                        _addSystemMessage.Publish(new AddSystemMessageEventArgs(
                            SystemMessageSource.Scheduler, Severity.Error, message));

                        var log = $"Skipping playback of intermission content '{cbinfo.Content.Name}' (ID = {cbinfo.Content.ContentId}) because we are outside its current license range. ({cbinfo.Content.GaltetecLicenseStart?.ToString("MM/dd/yyyy") ?? "NULL"} - {cbinfo.Content.GaltetecLicenseEnd?.ToString("MM/dd/yyyy") ?? "NULL"})";
                        _logger.TraceWarning(log);

                        // Interlocked keeps the 64-bit tick write atomic, since this runs from
                        // both the timer and event threads.
                        Interlocked.Exchange(ref _lastLoggedContentSkippedTicks, DateTime.Now.Ticks);

                    }
                }
                // Clearing _current here means a caller that ignores the false result still sees
                // nothing playing.
                this._current = null;
                _lastNextUpImage = null;
                return false;
            }

            try
            {
                var status = this._playerServiceClient.Play(playMetaData);
                // A failure the player reports in its status is attached to the PlayInfo, so
                // StartedPlaying listeners receive it.
                this._current.Exception = status.Exception;
                this.StartedPlaying?.Invoke(this, new PlayInfoEventArgs(this._current));
            }
            catch (Exception ex)
            {
                _logger.TraceError("Error calling play on {0} - {1}, {2}", playMetaData.Filename, playMetaData.PlayerState, ex);
            }

            return true;
        }

        #endregion

        #region IRequestShutdownPrompt Members

        /// <summary>
        /// Any held PlayInfo counts, so an intermission or the next-up screen also triggers the
        /// shutdown warning.
        /// </summary>
        public bool ShouldNotifyShutdown
        {
            get
            {
                return this.IsPlaying;
            }
        }

        /// <summary>
        /// Current is read once so that every type check sees the same object while _current may
        /// change. The first matching kind wins, and null is returned when nothing is held or no
        /// kind matches.
        /// </summary>
        public string LocalizedWarningMessage
        {
            get
            {
                if (this.IsPlaying)
                {
                    var current = this.Current;
                    if (current != null)
                    {
                        var playContentInfo = current as IContentPlayBack;
                        if (playContentInfo != null)
                        {
                            return string.Format((string)_translationManager.Translate("MediaGovenor.LocalizedWarningMessage"),
                                playContentInfo.Content.Name);
                        }

                        var nextUpPlayInfo = current as NextUpPlayInfo;
                        if (nextUpPlayInfo != null)
                        {
                            return string.Format((string)_translationManager.Translate("MediaGovenor.LocalizedWarningMessage.NextUp"));
                        }

                        var intermissionBulletinPlayInfo = current as IntermissionBulletinPlayInfo;
                        if (intermissionBulletinPlayInfo != null)
                        {
                            return string.Format((string)_translationManager.Translate("MediaGovenor.LocalizedWarningMessageBulletin"), intermissionBulletinPlayInfo.Name);
                        }

                        var auxInputPlayInfo = current as AuxiliaryInputPlayInfo;
                        if(auxInputPlayInfo != null)
                        {
                            return _translationManager.TranslateString("MediaGovenor.LocalizedWarningMessageAuxInput");
                        }
                    }
                }

                return null;
            }
        }

        #endregion
    }
}
