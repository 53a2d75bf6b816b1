/*
 * Drives MPlatform playout for a shared IMediaPlayer: a playlist object plays local files, while
 * the live-input path builds a live source and a renderer instead. CurrentSource records which set
 * of objects exists, and each switch first tears down the current set through
 * CleanupComplexObjects. Completion reaches DonePlaying by two routes: the playlist's EOL event
 * for clips, filtered against quick repeats, and a one-shot timer that ends images after their
 * given duration. MEF fills the imports before calling OnImportsSatisfied, which builds local
 * playback and selects the target video format.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
using Quabetro.Infrastructure;
using Quabetro.Player.Contracts;
using Quabetro.Video.Contracts;
using Microsoft.Practices.Prism.Events;
using Microsoft.Win32;
using MPLATFORMLib;

namespace Quabetro.Video.MediaLooks.Mplatform
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IMediaPlayer))]
    public partial class MediaPlayer : IMediaPlayer, IPartImportsSatisfiedNotification
    {
        #region Imports
        [Import]
        private ILogger _logger;

        [Import]
        private CriticalErrorEvent _criticalErrorEvent;
        #endregion

        /// <summary>
        /// One-shot image timer; it is created without a due time, so it stays idle until Play arms
        /// it, and when it fires Callback stops playback and reports done.
        /// </summary>
        private readonly Timer _stopPlaying;
        /// <summary>
        /// Volatile because the health-check loop reads it on its own thread while Play writes it.
        /// </summary>
        private volatile string _fileToPlay;
        /// <summary>
        /// Set from the system time-change event and cleared by the EOL handler, which then skips
        /// its three-second repeat check once, since a clock jump would skew the elapsed time it
        /// measures.
        /// </summary>
        private volatile bool _timeChanged;
        private MPlaylistClass _mObjPlaylist;
        private MRendererClass _mObjRenderer;
        private MLiveClass _mObjMLive;
        /// <summary>
        /// Ticks of the last reported EOL, read and written through Interlocked so the 64-bit value
        /// is never torn; starting at DateTime.MinValue makes the first EOL always pass the
        /// three-second check.
        /// </summary>
        private long _lastDoneTicks;

        public MediaPlayer()
        {
            _fileToPlay = String.Empty;
            _lastDoneTicks = DateTime.MinValue.Ticks;

            _videoFormats = new List<string>();
            _audioFormats = new List<string>();

            CurrentSource = ContentSource.Undefined;
            SystemEvents.TimeChanged += (x, y) => _timeChanged = true;

            _stopPlaying = new Timer(Callback);
        }

        private ContentSource CurrentSource { get; set; }

        /// <summary>
        /// Tears down whatever objects exist in the order playlist, live source, renderer, nulling
        /// each so a later init recreates it. Each close has its own try, so one failing call does
        /// not stop the rest. Ends with CurrentSource at Undefined, which makes the next Play or
        /// input switch rebuild.
        /// </summary>
        private void CleanupComplexObjects()
        {
            if (_mObjPlaylist != null)
            {
                eMState state = default(eMState);
                _mObjPlaylist.ObjectStateGet(ref state);
                // A playlist that is not yet closed is stopped first; it is closed either way.
                if (state != eMState.eMS_Closed)
                {
                    try
                    {
                        _mObjPlaylist.FilePlayStop(0);
                    }
                    catch
                    {
                    }
                }

                try
                {
                    _mObjPlaylist.ObjectClose();
                }
                catch
                {
                }

                _mObjPlaylist = null;
            }

            if (_mObjMLive != null)
            {
                eMState state = default(eMState);
                _mObjMLive.ObjectStateGet(ref state);

                if (state != eMState.eMS_Closed)
                {
                    try
                    {
                        _mObjMLive.ObjectClose();
                    }
                    catch
                    {
                    }
                }

                _mObjMLive = null;
            }

            if (_mObjRenderer != null)
            {
                try
                {
                    _mObjRenderer.ObjectClose();
                }
                catch
                {
                }

                _mObjRenderer = null;
            }

            CurrentSource = ContentSource.Undefined;
        }

        /// <summary>
        /// Switches to live input: returns at once if already there, otherwise drops the current
        /// objects and builds a live source and a renderer through MplatformHelper.
        /// </summary>
        private void InitForExternalInputPlayback()
        {
            if (CurrentSource == ContentSource.ExternalInput)
                return;
            CleanupComplexObjects();

            try
            {
                _mObjMLive = MplatformHelper.MakeLiveSource();
            }
            catch (Exception ex)
            {
                if (_logger != null)
                    _logger.TraceError("Can't create MLive object -- Reason: " + ex);
                // Creation failures are always published as critical errors; a missing live source
                // lets the switch go on, a missing renderer ends it below.
                ConsiderException(ex, true);
            }

            var rendererDeviceName = string.Empty;

            try
            {
                _mObjRenderer = MplatformHelper.MakeRenderer(out rendererDeviceName);
            }
            catch (Exception ex)
            {
                if (_logger != null)
                    _logger.TraceError("Can't create MRenderer object -- Reason: " + ex);
                ConsiderException(ex, true);
                // CurrentSource stays Undefined, as the cleanup left it, so the next call attempts
                // the whole switch again.
                return;
            }

            // The renderer gets its device only here, bound to the name MakeRenderer chose, such
            // as the first name containing DECKLINK or INTENSITY.
            _mObjRenderer.PropsSet("rate-control", "true");
            _mObjRenderer.DeviceSet("renderer", rendererDeviceName, string.Empty);

            CurrentSource = ContentSource.ExternalInput;
        }

        public List<string> VideoFormats { get { return _videoFormats; } }

        public string SelectedVideoFormat { get; private set; }
        public int SelectedVideoFormatIndex { get; private set; }
        /// <summary>
        /// Reads the entry's properties back by index, applies them as the playlist's convert
        /// format and records its description; for example, index 3 selects and names the fourth
        /// listed format.
        /// </summary>
        private void SetVideoFormat(int videoFormatIndex)
        {
            // Index counts into the list from FormatVideoGetByIndex for eMFT_Convert, the same
            // list FillVideoFormats builds.
            SelectedVideoFormatIndex = videoFormatIndex;
            var mVidProps = new M_VID_PROPS();
            string formatDescription = null;
            _mObjPlaylist.FormatVideoGetByIndex(eMFormatType.eMFT_Convert, SelectedVideoFormatIndex, out mVidProps, out formatDescription);
            _mObjPlaylist.FormatVideoSet(eMFormatType.eMFT_Convert, ref mVidProps);
            SelectedVideoFormat = formatDescription;
            if (_logger != null)
                _logger.TraceInformation("Video Format currently set to: " + formatDescription);
        }

        private List<string> _videoFormats; 
        private List<string> _audioFormats;

        private string SelectedAudioFormat { get; set; }

        public int SelectedAudioFormatIndex { get; private set; }
        /// <summary>
        /// Audio counterpart of SetVideoFormat: fetches the convert format at the index, applies it
        /// and keeps its description.
        /// </summary>
        private void SetAudioFormat(int audioFormatIndex)
        {
            SelectedAudioFormatIndex = audioFormatIndex;
            var mAudProps = new M_AUD_PROPS();
            string formatDescription = null;
            _mObjPlaylist.FormatAudioGetByIndex(eMFormatType.eMFT_Convert, SelectedAudioFormatIndex, out mAudProps, out formatDescription);
            _mObjPlaylist.FormatAudioSet(eMFormatType.eMFT_Convert, ref mAudProps);
            SelectedAudioFormat = formatDescription;
            if (_logger != null)
                _logger.TraceInformation("Audio Format currently set to: " + formatDescription);
        }

        /// <summary>
        /// Rebuilds VideoFormats from the playlist's convert formats so that list position equals
        /// library index; with a count of zero the list stays empty and no format is selected.
        /// </summary>
        private void FillVideoFormats()
        {
            _videoFormats.Clear();

            int count;

            _mObjPlaylist.FormatVideoGetCount(eMFormatType.eMFT_Convert, out count);
            if (count > 0)
            {
                string formatDescription = null;
                M_VID_PROPS mFormat = default(M_VID_PROPS);
                for (var i = 0; i < count; i++)
                {
                    _mObjPlaylist.FormatVideoGetByIndex(eMFormatType.eMFT_Convert, i, out mFormat, out formatDescription);
                    _videoFormats.Add(formatDescription);
                }
                // Selects the first entry; OnImportsSatisfied then looks for the target format.
                SetVideoFormat(0);
            }
        }

        /// <summary>
        /// Audio counterpart of FillVideoFormats; a count of zero leaves the list empty and the
        /// selection untouched.
        /// </summary>
        private void FillAudioFormats()
        {
            _audioFormats.Clear();

            int count;

            _mObjPlaylist.FormatAudioGetCount(eMFormatType.eMFT_Convert, out count);
            if (count > 0)
            {
                string formatDescription = null;
                M_AUD_PROPS mFormat = default(M_AUD_PROPS);
                for (var i = 0; i < count; i++)
                {
                    _mObjPlaylist.FormatAudioGetByIndex(eMFormatType.eMFT_Convert, i, out mFormat, out formatDescription);
                    _audioFormats.Add(formatDescription);
                }
                // Selects the first entry, as for video.
                SetAudioFormat(0);
            }
        }

        /// <summary>
        /// Playlist event handler; only "EOL" is acted on and every other event name is ignored. An
        /// EOL within three seconds of the last reported one is dropped, unless a system time
        /// change happened since, in which case the check is skipped once and the flag cleared.
        /// </summary>
        private void m_objPlaylist_OnEvent(string bsChannelID, string bsEventName, string bsEventParam, object pEventObject)
        {
            if (bsEventName == "EOL")
            {
                _logger.TraceInformation("Playback ended of {0} for duration of {1}", File, ((IMediaPlayer)this).Duration.TotalSeconds);

                if (_timeChanged)
                {
                    _logger.TraceWarning("We had a timechange, so we are not being too careful on the report done");
                    _timeChanged = false;
                }
                else
                {
                    // check to see if we we get a bogus completed event
                    var lastDoneTicks = Interlocked.Read(ref _lastDoneTicks);
                    var lastDone = new DateTime(lastDoneTicks);

                    var elapsed = DateTime.Now.Subtract(lastDone);
                    // For example, an EOL at 10:00:01.5 after one reported at 10:00:00 gives 1.5
                    // seconds and is dropped without updating the stored time; one at 10:00:04
                    // gives 4 seconds and is reported.
                    if (elapsed.TotalSeconds < 3)
                    {
                        _logger.TraceWarning("We think this is an erroneous completed event");
                        return;
                    }
                }

                // The time is stored before DonePlaying is raised, so a repeat EOL arriving while
                // handlers run is already measured against it.
                Interlocked.Exchange(ref _lastDoneTicks, DateTime.Now.Ticks);
                OnDonePlaying(new DonePlayingEventArgs(File, IsImage));
                _logger.TraceInformation(@"MediaLooks -- Sent a playback stop message for file {0}", _fileToPlay);
            }
        }
        

        /// <summary>
        /// Image timer callback: the event args capture File and IsImage first, then playback is
        /// stopped and DonePlaying raised; this route does not read or update _lastDoneTicks.
        /// </summary>
        private void Callback(object state)
        {
            var args = new DonePlayingEventArgs(File, IsImage);

            Stop();
            OnDonePlaying(args);
        }

        private void OnDonePlaying(DonePlayingEventArgs args)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot lead to a null invocation.
            var handler = DonePlaying;
            // The handlers run on a thread-pool thread, so the MPlatform event thread and the
            // timer are not blocked.
            if (handler != null) ThreadPool.QueueUserWorkItem(x => handler(this, args));
        }

        /// <summary>
        /// Publishes to CriticalErrorEvent when raiseCriticalError is set or when the exception
        /// text contains "E_ABORT"; any other exception stops here. For example, with the flag
        /// false, an error whose text includes E_ABORT is published while an ordinary timeout is
        /// not.
        /// </summary>
        private void ConsiderException(Exception ex, bool raiseCriticalError = false)
        {
            if (!raiseCriticalError && !ex.ToString().Contains("E_ABORT")) return;
            _criticalErrorEvent.Publish(ex);
        }

        #region IMediaPlayer Members

        #region Basic Playback Controls

        /// <summary>
        /// Toggles: restarts a paused playlist, otherwise pauses it.
        /// </summary>
        public void Pause()
        {
            eMState state = default(eMState);
            _mObjPlaylist.ObjectStateGet(ref state);

            if (state == eMState.eMS_Paused)
                _mObjPlaylist.FilePlayStart();
            else
                _mObjPlaylist.FilePlayPause(0);
        }

        /// <summary>
        /// Rebuilds local playback first when another source is active, then records the metadata
        /// and adds the file to the playlist. Duration is kept in whole seconds, so 90.7 s is
        /// stored as 90.
        /// </summary>
        public void Play(string file, TimeSpan duration, bool isImage)
        {
            if (CurrentSource != ContentSource.LocalFile)
                InitForLocalContentPlayback();

            Duration = (long)duration.TotalSeconds;
            IsImage = isImage;
            File = file;
            _fileToPlay = file;

            int itemIdx = -1;
            MItem item = null;
            _mObjPlaylist.PlaylistAdd(null, file, " in=0 out=0", ref itemIdx, ref item);

            // Any pending image timer is cancelled before rearming, so an earlier image cannot end
            // this item; an image then gets a one-shot timer, e.g. a 5-second duration fires
            // Callback after 5000 ms.
            _stopPlaying.Change(Timeout.Infinite, Timeout.Infinite);
            if (isImage)
                _stopPlaying.Change((int)duration.TotalMilliseconds, Timeout.Infinite);

            // Starting the new item directly and then removing index 0 when the playlist holds
            // more than one entry keeps the playlist at a single item: the previous clip is
            // dropped only after the new one has started.
            item.FilePlayStart();

            int count;
            double length;
            _mObjPlaylist.PlaylistGetCount(out count, out length);

            if (count > 1)
                _mObjPlaylist.PlaylistRemoveByIndex(0, 0);
        }

        public void ResumePlay()
        {
            _mObjPlaylist.FilePlayStart();
        }

        public void Seek(TimeSpan timeSpan)
        {
            //You can't do nothin with this, if we are connected to external source
            if (CurrentSource != ContentSource.LocalFile)
                return;

            //You can't seek an image
            if (IsImage) return;

            // An empty playlist has nothing to seek; otherwise the position is set in fractional
            // seconds, e.g. 1:30.5 becomes 90.5.
            int count;
            double length;
            _mObjPlaylist.PlaylistGetCount(out count, out length);
            if (count <= 0) return;

            _mObjPlaylist.FilePosSet(timeSpan.TotalSeconds, 0);
        }

        /// <summary>
        /// Stops the current playlist item; called directly and by the image timer's Callback.
        /// </summary>
        public void Stop()
        {
            _mObjPlaylist.FilePlayStop(0);
        }

        #endregion

        #region salvos and MPlatform stuff

        /// <summary>
        /// MEF calls this once the imports are set, so _logger and _criticalErrorEvent are usable
        /// from here on. Starts the health-check loop as a background task, builds local playback,
        /// then picks the target format out of VideoFormats.
        /// </summary>
        public void OnImportsSatisfied()
        {
            Task.Factory.StartNew(LogHealthCheck);
            InitForLocalContentPlayback();

            //indicates if we found the target format within the available formats
            var found = false;

            //locate the target format
            //Note:  This was changed to hardcoded due to issues with source material containing different video formats, which caused artifacts in live signal output.
            var targetFormat = UtilityConsts.Playout.VideoInfo.StandardDefVideoSettings;

            //Notes to reviewers:
            //  * This hardcoded value is not ideal,  
            //      the reason for hardcoding is to avoid video artifacts when source material and user settings different.
            //  * If we choose to do this with a bindable option in the future,  
            //      consider using a collection of videoformat objects instead of using a string->int lookup.
            //  * Another option would be to check each clip before playback to ensure the format is the same as the renderer.  
            //      If it is different then issue a Seek() command beforewards to refresh the format on the renderer.

            var index = 0;
            // Exact, case-sensitive comparison against the descriptions the playlist returned; the
            // first match wins, e.g. a target at position 3 leads to SetVideoFormat(3).
            var idxFound = -1;
            foreach (var format in VideoFormats)
            {
                if (format == targetFormat)
                {
                    idxFound = index;
                    break; 
                }
                index++;
            }

            if (idxFound >= 0)
            {
                SetVideoFormat(idxFound);
            }
            else
            {
                // When the target is missing, the previously selected format stays in place.
                _logger.TraceError("The target video settings of '{0}' could not be found!", targetFormat);
            }
        }

        /// <summary>
        /// Runs forever on the task started in OnImportsSatisfied, logging every five minutes and
        /// adding the most recently given file once Play has set one.
        /// </summary>
        void LogHealthCheck()
        {
            _logger.TraceInformation("Started LogHealthCheck() method.  Beginning while-loop...");

            long loop = 0;
            var waitTimeInMs = (int)TimeSpan.FromMinutes(5).TotalMilliseconds;

            while (true)
            {
                Thread.Sleep(waitTimeInMs);
                // loop counts the earlier sleeps, so the first message, after five minutes, reads
                // 0.00 hours and the thirteenth, after 65 minutes, reads 1.00.
                var messageToLog = string.Format(@"Still alive after {0:0.00} hours", (loop++) * (5.0/60.0));
                if (!string.IsNullOrEmpty(_fileToPlay))
                {
                    messageToLog += string.Format(@", and currently playing file '{0}'", _fileToPlay);
                }
                _logger.TraceInformation(messageToLog);
            }
        }

        #endregion

        public object UIControl { get; private set; }

        public event EventHandler<DonePlayingEventArgs> DonePlaying;

        /// <summary>
        /// Whole seconds only: a position of 12.9 s reads as 00:00:12. Images and a missing
        /// playlist report zero; library errors are logged and rethrown.
        /// </summary>
        public TimeSpan Position
        {
            get
            {
                try
                {
                    if (IsImage || _mObjPlaylist == null)
                        return TimeSpan.Zero;
                    
                    double seconds;
                    _mObjPlaylist.FilePosGet(out seconds);
                    return new TimeSpan(0, 0, 0, (int)seconds);
                }
                catch (Exception ex)
                {
                    _logger.TraceError(@"MediaLooks -- Exception thrown on returning position for file {0} -- Reason: {1}", File, ex);
                    throw;
                }
            }
        }

        public long Duration { get; private set; }

        public string File { get; private set; }

        public bool IsImage { get; private set; }

        /// <summary>
        /// False when no playlist exists; otherwise read from the playlist's state.
        /// </summary>
        public bool IsPaused
        {
            get
            {
                if (_mObjPlaylist == null)
                    return false;
                
                eMState state = default(eMState);
                _mObjPlaylist.ObjectStateGet(ref state);
                return state == eMState.eMS_Paused;
            }
        }

        public bool IsAuxInputSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Any exception from the teardown is swallowed, so Close does not throw.
        /// </summary>
        public void Close()
        {
            try
            {
                CleanupComplexObjects();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Both values must lie in -60 to 30 inclusive and are checked before the playlist is
        /// touched; for example 30 passes, while 31 logs a warning and throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void SetAudioLevel(int leftChannel, int rightChannel)
        {
            //EasyUI will accept 30 to -60. 
            //Sending values of -60 to 30 doesn't breakup sound like higher digital gain values of the opposite direction. 
            if (leftChannel < -60 || leftChannel > 30)
            {
                var message = $"LeftChannel value must be equal to or between {-60} and {30}.";
                _logger?.TraceWarning(message);
                throw new ArgumentOutOfRangeException(nameof(leftChannel), leftChannel, message);
            }

            if (rightChannel < -60 || rightChannel > 30)
            {
                var message = $"RightChannel value must be equal to or between {-60} and {30}.";
                _logger?.TraceWarning(message);
                throw new ArgumentOutOfRangeException(nameof(rightChannel), rightChannel, message);
            }

            _logger.TraceInformation("Received audio change request: left={0}, right={1}.", leftChannel, rightChannel);

            int count;
            // Gain is applied to the first audio track; only leftChannel is passed on as gain.
            _mObjPlaylist.AudioTracksGetCount(out count);
            // A clip with no audio track has no gain to set.
            if (count == 0)
            {
                return;
            }

            string trackDescription;
            IMAudioTrack track;
            _mObjPlaylist.AudioTrackGetByIndex(0, out trackDescription, out track);

            var trackLeft = -1; //-1 means all tracks
            track.TrackGainSet(trackLeft, leftChannel/*gainLeft*/, 0/*gainMiddle*/);
        }

        /// <summary>
        /// Callers through the interface get the whole-second Duration as a TimeSpan, so a clip
        /// given as 90.7 s reports 00:01:30.
        /// </summary>
        TimeSpan IMediaPlayer.Duration
        {
            get { return TimeSpan.FromSeconds(Duration); }
        }

        /// <summary>
        /// Only logs a warning; no input is started and no state changes.
        /// </summary>
        public void PlayAuxiliaryInput()
        {
            _logger?.TraceWarning("Method not supported: {0}", nameof(PlayAuxiliaryInput));
        }

        public bool ShowLogoOverlay { get; set; }
        
        public bool ApplyLogoOverlayOnImage { get; set; }
        
        /// <summary>
        /// SaveLogoOverlay, SetResolution and Publish likewise only log a warning.
        /// </summary>
        public void SaveLogoOverlay(string imagePath)
        {
            _logger?.TraceWarning("Method not supported: {0}", nameof(SaveLogoOverlay));
        }
        
        public void SetResolution(CResInfo selectedItem)
        {
            _logger?.TraceWarning("Method not supported: {0}", nameof(SetResolution));
        }

        public void Publish(int bitRate, Uri url, bool publish)
        {
            _logger?.TraceWarning("Method not supported: {0}", nameof(Publish));
        }
        #endregion
    }
}
