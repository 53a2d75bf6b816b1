/*
 * Wraps the Windows Media Player ActiveX control as an MEF-exported IMediaPlayer that plays one
 * video or timed image at a time and raises DonePlaying when the item ends. Public calls move onto
 * the UI thread through BeginInvoke, set File, Duration and IsImage, and load the URL; the
 * player's PlayStateChange event then reports completion. Images can also end through a one-shot
 * timer and a play count that drops on each stop. Two watchdogs cover stalls: a five-second task
 * after each Play reloads media that never started, and a thread-pool loop polls the player every
 * five seconds to restart or finish items stuck near their end. State shared with those threads
 * sits in Interlocked and volatile fields.
 */
namespace Quabetro.Video
{
    #region

    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using AxWMPLib;
    using Quabetro.Player.Contracts;
    using Quabetro.Video.Contracts;
    using Quabetro.Infrastructure;
    using Timer = System.Threading.Timer;

    #endregion

    [Export(typeof (IMediaPlayer))]
    public class WmpAxControl : UserControl, IMediaPlayer
    {
        public WmpAxControl()
        {
            // Created with no due time, so the timer never fires until Play arms it for an image;
            // Play disarms it again at the start of every call.
            _stopPlaying = new Timer(Callback);

            this.InitializeComponent();
            // Disabled after the designer code, which enables it, so the embedded player stays
            // inert while the screen plays content; uiMode "none" also hides its controls.
            axWindowsMediaPlayer1.Enabled = false;

            this.axWindowsMediaPlayer1.stretchToFit = true;
            axWindowsMediaPlayer1.uiMode = "none";
            axWindowsMediaPlayer1.settings.volume = 100;

            axWindowsMediaPlayer1.PlayStateChange += AxWindowsMediaPlayer1PlayStateChange;

            // Starts the watchdog Loop on a pool thread; it runs until this control is disposed
            // and uses Invoke, so it samples only while this control's handle exists.
            ThreadPool.QueueUserWorkItem(Loop);
        }

        private void Callback(object state)
        {
            // File and IsImage are captured before Stop, because Stop clears File and the event
            // must name the item that was showing. The report is made here, so the stopped state
            // that Stop brings must not make it again.
            DonePlayingEventArgs args = new DonePlayingEventArgs(File, IsImage);
            NeedsReportDone = false;
            this.Stop();
            this.OnDonePlaying(args);
        }

        /// <summary>
        /// Raises DonePlaying asynchronously on a pool thread, so the timer thread calling it is not
        /// held up by the handlers.
        /// </summary>
        private void OnDonePlaying(DonePlayingEventArgs args)
        {
            EventHandler<DonePlayingEventArgs> handler = DonePlaying;
            if (handler != null)
            {
                ThreadPool.QueueUserWorkItem(x => handler(this, args));
            }
        }

        public event EventHandler<DonePlayingEventArgs> DonePlaying;

        /// <summary>
        /// Whole seconds only, because the player's position is cast to int; 12.9 seconds becomes
        /// 12 seconds.
        /// </summary>
        public TimeSpan Position
        {
            get { return new TimeSpan(0, 0, 0, (int) axWindowsMediaPlayer1.Ctlcontrols.currentPosition); }
        }

        [Import]
        private ILogger _logger;

        public string File
        {
            get { return this._file; }
            private set { this._file = value; }
        }

        /// <summary>
        /// Features this player lacks throw NotSupportedException here and in the logo overlay
        /// members below, and IsAuxInputSupported reports false.
        /// </summary>
        public void SetResolution(CResInfo selectedItem)
        {
            throw new NotSupportedException("SetResolution() method not supported in this video mode.");
        }

        public void Publish(int bitRate, Uri url, bool publish)
        {
            throw new NotSupportedException("Publish() method not supported in this video mode.");
        }

        public void SetAudioLevel(int leftChannel, int rightChannel)
        {
            throw new NotSupportedException("SetAudioLevel() method not supported in this video mode.");
        }

        public void PlayAuxiliaryInput()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the control itself so the host can place it in its window.
        /// </summary>
        public object UIControl
        {
            get { return this; }
        }

        /// <summary>
        /// Runs only on the UI thread; other callers are re-posted with the same arguments, which
        /// also makes FromCurrentSynchronizationContext below pick up the UI context.
        /// </summary>
        public void Play(string file, TimeSpan duration, bool isImage)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker) (() => Play(file, duration, isImage)));
                return;
            }

            // Disarming first keeps a pending image timeout from the previous item from ending
            // this one.
            _stopPlaying.Change(Timeout.Infinite, Timeout.Infinite);
            this.IsPaused = false;
            axWindowsMediaPlayer1.settings.playCount = 1;
            // Set before the URL loads, so the next stopped state raises DonePlaying exactly once.
            NeedsReportDone = true;

            _logger.TraceInformation("wmpocx receiving message to play {0} for {1}", file, duration);

            this.File = file;
            this.Duration = duration;

            this.IsImage = isImage;
            if (isImage)
            {
                // Integer division over six-second passes: a 30-second image gets a play count of
                // 5, a 4-second image gets 0; the timer still ends it at the full duration.
                axWindowsMediaPlayer1.settings.playCount = (int) duration.TotalSeconds/6;
                _stopPlaying.Change((int)duration.TotalMilliseconds, Timeout.Infinite);
            }

            // Setting URL starts loading and playing; the stopwatch is restarted so Loop can later
            // resume a stuck video from its elapsed time.
            this.axWindowsMediaPlayer1.URL = File;
            this.Stopwatch.Reset();
            this.Stopwatch.Start();

            // The task only waits five seconds; CheckAgain then runs on the UI thread to see
            // whether playback actually began.
            Task task = new Task(() =>
                    {
                        Thread.Sleep(5000);
                    });
            task.ContinueWith(CheckAgain, TaskScheduler.FromCurrentSynchronizationContext());
            task.Start();
        }

        public void ResumePlay()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker) ResumePlay);
                return;
            }
            // Restarts the stopwatch with playback so its elapsed time leaves out the paused span.
            this.axWindowsMediaPlayer1.Ctlcontrols.play();
            this.IsPaused = false;
            this.Stopwatch.Start();
        }

        public void Pause()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker) Pause);
                return;
            }

            this.IsPaused = true;
            this.axWindowsMediaPlayer1.Ctlcontrols.pause();
            this.Stopwatch.Stop();
        }

        public void Stop()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker) Stop);
                return;
            }

            // Clearing File lets Loop see that the item changed while it was waiting.
            this.File = null;

            this.IsPaused = false;
            this.Duration = TimeSpan.Zero;

            axWindowsMediaPlayer1.settings.playCount = 1;
            this.axWindowsMediaPlayer1.Ctlcontrols.stop();
        }

        public bool IsPaused { get; private set; }

        public bool IsAuxInputSupported
        {
            get { return false; }
        }

        public void Close()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker) Close);
                return;
            }
            this.Stop();
            this.axWindowsMediaPlayer1.close();
        }

        public void Seek(TimeSpan timeSpan)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker) (() => Seek(timeSpan)));
                return;
            }

            // The player takes positions in seconds, so TotalSeconds is assigned; the same offset
            // goes to Stopwatch.Advance so the elapsed time Loop uses for recovery follows the
            // seek.
            _logger.TraceInformation("seeking from the ocx " + timeSpan);


            axWindowsMediaPlayer1.Ctlcontrols.currentPosition = timeSpan.TotalSeconds;

            _logger.TraceInformation("sought from the ocx " + timeSpan);

            _logger.TraceInformation(String.Format("the time now in the ocx is {0}",
                                     axWindowsMediaPlayer1.Ctlcontrols.currentPosition));
            this.Stopwatch.Advance(timeSpan - this.Stopwatch.Elapsed);
        }

        public bool IsImage
        {
            // Kept as a long behind Interlocked so the timer and Loop threads read the flag
            // without a lock.
            get { return (Interlocked.Read(ref _isImage) == 1); }
            private set { Interlocked.Exchange(ref _isImage, value ? 1 : 0); }
        }

        /// <summary>
        /// Raised on the UI thread. Only the playing and stopped states matter; any other state is
        /// only logged.
        /// </summary>
        private void AxWindowsMediaPlayer1PlayStateChange(object sender, _WMPOCXEvents_PlayStateChangeEvent e)
        {
            _logger.TraceInformation(
                "wmpocx play state changed : isImage = {4} newstate = {0}, axWindowsMediaPlayer1.playState = {1} for {2} {3}",
                e.newState, axWindowsMediaPlayer1.playState, this.File, _duration, IsImage);

            if (axWindowsMediaPlayer1.playState == WMPLib.WMPPlayState.wmppsPlaying)
            {
                this.axWindowsMediaPlayer1.Enabled = false;
            }
            else if (axWindowsMediaPlayer1.playState == WMPLib.WMPPlayState.wmppsStopped)
            {
                // if we need to report done, don't do it if we are counting down the image play count?
                if (IsImage)
                {
                    // this should result in one more set of 6 sec each for n images 
                    axWindowsMediaPlayer1.settings.playCount -= 1;
                    // Each stop counts down one pass: a count of 5 drops to 4 and returns, and
                    // only when it reaches 1 does the code fall through and report the image done.
                    if (axWindowsMediaPlayer1.settings.playCount > 1)
                    {
                        return;
                    }
                }
                // The flag makes completion report once: Play and CheckAgain set it, and this
                // handler or Loop clears it.
                if (NeedsReportDone)
                {
                    NeedsReportDone = false;
                    _logger.TraceInformation("Going to indicate done playing {0} from state WMPPlayState.wmppsMediaEnded",
                                             File);

                    if (DonePlaying != null)
                    {
                        // raised synchronously within the wmpocx message loop
                        DonePlaying(this, new DonePlayingEventArgs(this.File, IsImage));
                    }
                }
                else
                {
                    _logger.TraceInformation(
                        "No need to indicate done playing {0} from state WMPPlayState.wmppsMediaEnded since _needsReportDone == false",
                        File);
                    NeedsReportDone = false;
                }

                // Resets the item so Loop's file comparison and duration checks no longer match
                // it, and puts playCount back to 1 for the next item.
                this.File = null;
                this.Duration = TimeSpan.Zero;
                IsImage = false;
                axWindowsMediaPlayer1.settings.playCount = 1;
                _stopwatch.Stop();
            }
        }

        /// <summary>
        /// Reloads only items longer than five seconds that are neither playing nor past position
        /// zero after the five-second wait; shorter items are left alone.
        /// </summary>
        void CheckAgain(Task task)
        {
            try
            {
                // we have not yet gotten the message that the video has started
                if (this.Duration.TotalSeconds > 5 &&
                    axWindowsMediaPlayer1.playState != WMPLib.WMPPlayState.wmppsPlaying &&
                    axWindowsMediaPlayer1.Ctlcontrols.currentPosition == 0)
                {
                    _logger.TraceWarning(
                        "We have recieved a message to play {0} but it doesn't appear to have started, going to try to start again",
                        this.File);

                    axWindowsMediaPlayer1.Ctlcontrols.stop();
                    // This runs on the UI thread, so the one-second pause between stop and reload
                    // blocks the interface for that time.
                    Thread.Sleep(1000);

                    NeedsReportDone = true;
                    this.axWindowsMediaPlayer1.URL = File;
                    this.Stopwatch.Reset();
                    this.Stopwatch.Start();
                }
            }
            catch (Exception exc)
            {
                // Errors are only logged, because an exception in this continuation would
                // otherwise be lost with the task.
                _logger.TraceError("Error in CheckAgain() {0}", exc);
            }
        }

        private void Loop(object state)
        {
            // Time of the last health-check log line; it is reset whenever a line is written, so
            // one appears about every 60 seconds.
            DateTime lastHealthLog = DateTime.Now;
            while (!this.IsDisposed)
            {
                Thread.Sleep(5000);
                if (!this.IsHandleCreated)
                {
                    continue;
                }

                DateTime now = DateTime.Now;

                WMPLib.WMPPlayState initialState = WMPLib.WMPPlayState.wmppsUndefined;
                double initialPosition = 0;

                // Invoke is synchronous, so the sampled state and position are set before the
                // checks below run.
                this.Invoke((MethodInvoker) (() =>
                                                 {
                                                     initialState = axWindowsMediaPlayer1.playState;
                                                     initialPosition = axWindowsMediaPlayer1.Ctlcontrols.currentPosition;
                                                 }));

                if (now.Subtract(lastHealthLog).TotalSeconds > 60)
                {
                    _logger.TraceInformation("healthcheck: wmpocx.playState = {0}, Position = {1}, Duration = {3}, File = {2} ", initialState, initialPosition, this.File, this.Duration);
                    lastHealthLog = now;
                }

                TimeSpan duration = this.Duration;
                string file = this.File;

                // Seeks a video stuck near its end: same state as the sample, longer than five
                // seconds, and the position within three seconds of the duration.
                if (axWindowsMediaPlayer1.playState == initialState
                    && initialState != WMPLib.WMPPlayState.wmppsUndefined
                    && duration.TotalSeconds > 5
                    && AboutEquals(duration.TotalSeconds, initialPosition))
                {
                    // Samples again five seconds later and acts only if the position is still
                    // close to the duration.
                    Thread.Sleep(5000);
                    if (!this.IsHandleCreated)
                    {
                        continue;
                    }
                    double position = 0;
                    WMPLib.WMPPlayState newState = WMPLib.WMPPlayState.wmppsUndefined;
                    this.Invoke((MethodInvoker) (() =>
                                                     {
                                                         newState = axWindowsMediaPlayer1.playState;
                                                         position = axWindowsMediaPlayer1.Ctlcontrols.currentPosition;
                                                     }));
                    if (AboutEquals(duration.TotalSeconds, position))
                    {
                        // hasn't changed since last time, so lets see if we are close to duration, for some reason, ignore 5 seconds from now
                        if (file == this.File)
                        {
                            _logger.TraceWarning("Player position {0} is off for film {1},Duration{2}",
                                                 position, file, duration);
                            TimeSpan elapsed = this.Stopwatch.Elapsed;

                            // Cleared before restarting; the Play inside Advance sets it again for
                            // the reloaded video.
                            NeedsReportDone = false;

                            if (!IsImage)
                            {
                                // Images are only logged here; their timer and play count end
                                // them.
                                Advance(file, duration, elapsed);
                            }
                        }
                    }
                }
                else if (NeedsReportDone)
                {
                    // A player that sits ready at position zero while a report is still owed is
                    // taken as finished without an event, so Loop raises DonePlaying itself,
                    // synchronously on this pool thread.
                    if (initialState == WMPLib.WMPPlayState.wmppsReady)
                    {
                        if (initialPosition == 0)
                        {
                            // ready state, going to play (not stopped)            
                            NeedsReportDone = false;
                            _logger.TraceWarning(
                                "Going to indicate done playing since it doesn't appear wmp raised the event {0} ",
                                File);
                            if (DonePlaying != null)
                            {
                                DonePlaying(this, new DonePlayingEventArgs(this.File, this.IsImage));
                            }

                            this.File = null;
                            this.Duration = TimeSpan.Zero;

                            this.Invoke((MethodInvoker) (() => { axWindowsMediaPlayer1.settings.playCount = 1; }));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reloads a stuck video: Stop, then Play with the same file and duration, then seek to the
        /// stopwatch time it had reached; the call is moved to the UI thread first.
        /// </summary>
        private void Advance(string file, TimeSpan duration, TimeSpan position)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker) (() => Advance(file, duration, position)));
                return;
            }
            // wmpocx has gotten oftened locked, lets just try closing and reopening
            this.Stop();
            this.Play(file, duration, false);

            this.Seek(position);
        }

        /// <summary>
        /// Stored as ticks in a long so the pool threads can read it atomically; a 90-second
        /// duration holds 900,000,000 ticks.
        /// </summary>
        public TimeSpan Duration
        {
            get { return TimeSpan.FromTicks(Interlocked.Read(ref _duration)); }
            set { Interlocked.Exchange(ref _duration, value.Ticks); }
        }

        private bool NeedsReportDone
        {
            get { return (Interlocked.Read(ref _needsReportDone) == 1); }
            set { Interlocked.Exchange(ref _needsReportDone, value ? 1 : 0); }
        }

        private AdvanceableStopwatch Stopwatch
        {
            get { return _stopwatch; }
        }

        /// <summary>
        /// True when the two values differ by less than three seconds: a duration of 120 and a
        /// position of 118.5 differ by 1.5 and count as equal.
        /// </summary>
        private static bool AboutEquals(double totalSeconds, double position)
        {
            return Math.Abs(totalSeconds - position) < 3;
        }

        public void SaveLogoOverlay(string imagePath)
        {
            throw new NotSupportedException();
        }

        public void ShowLogoOverlay()
        {
            throw new NotSupportedException();
        }

        bool IMediaPlayer.ShowLogoOverlay
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        bool IMediaPlayer.ApplyLogoOverlayOnImage
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }


        /// <summary>
        /// Volatile so Loop and the timer callback see the latest File written on the UI thread.
        /// </summary>
        private volatile string _file;

        private volatile AdvanceableStopwatch _stopwatch = new AdvanceableStopwatch();

        private long _duration;

        /// <summary>
        /// One-shot timer that ends image items by calling Callback after the image's duration.
        /// </summary>
        private readonly Timer _stopPlaying;

        /// <summary>
        /// Both flags hold 1 for true and 0 for false and are only accessed through Interlocked.
        /// </summary>
        private long _needsReportDone;
        private long _isImage;

        #region - IDisposable Support

        ///<summary>
        ///Releases unmanaged and - optionally - managed resources
        ///</summary>
        ///<param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The ActiveX player is a child control, so base.Dispose releases it along with this
            // control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                _stopPlaying.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer generated code

        ///<summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        ///</summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters",
            MessageId = "System.Windows.Forms.AxHost.State.set", Justification = "Designer editted")]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof (WmpAxControl));
            this.axWindowsMediaPlayer1 = new AxWMPLib.AxWindowsMediaPlayer();
            ((System.ComponentModel.ISupportInitialize) (this.axWindowsMediaPlayer1)).BeginInit();
            this.SuspendLayout();
            // 
            // axWindowsMediaPlayer1
            // 
            this.axWindowsMediaPlayer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axWindowsMediaPlayer1.Enabled = true;
            this.axWindowsMediaPlayer1.Location = new System.Drawing.Point(0, 0);
            this.axWindowsMediaPlayer1.Name = "axWindowsMediaPlayer1";
            this.axWindowsMediaPlayer1.OcxState =
                ((System.Windows.Forms.AxHost.State) (resources.GetObject("axWindowsMediaPlayer1.OcxState")));
            this.axWindowsMediaPlayer1.Size = new System.Drawing.Size(150, 150);
            this.axWindowsMediaPlayer1.TabIndex = 0;
            // 
            // WmpAxControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axWindowsMediaPlayer1);
            this.Name = "WmpAxControl";
            ((System.ComponentModel.ISupportInitialize) (this.axWindowsMediaPlayer1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The hosted player; every access is made on the UI thread except the one state read in
        /// Loop's check.
        /// </summary>
        private AxWindowsMediaPlayer axWindowsMediaPlayer1;
    }
}
