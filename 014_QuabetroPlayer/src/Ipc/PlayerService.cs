/*
 * Receives playback commands over a WCF service and forwards them to an IMediaPlayer obtained from
 * the service locator. Play, Pause, ResumePlay and Seek return a Status snapshot of the player's
 * file, position and image flag. Play stores the latest PlayMetaData, which TracePlayback reads
 * for logging. Play also shows or hides the QA view on the window through the UI dispatcher,
 * depending on whether the state is ProofOfPlay. When the player raises DonePlaying, the event is
 * relayed to the core through ICoreServiceClient.ReportDone. Exceptions thrown inside Play are
 * returned in the Status, while the other commands let them propagate.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using Quabetro.Infrastructure;
using Quabetro.Player.Contracts;
using Quabetro.Shared.Ipc;
using Quabetro.Video.Contracts;
using Microsoft.Practices.ServiceLocation;
using Quabetro.Core.Contracts;
using System.ServiceModel;

namespace Quabetro.Player.Ipc
{
    /// <summary>
    /// One instance serves every caller, calls may run concurrently, and they bypass the
    /// synchronization context, so they execute on worker threads. Any UI work is therefore
    /// marshalled through DispatcherHelper.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
                     ConcurrencyMode = ConcurrencyMode.Multiple,
                     UseSynchronizationContext = false)]
    class PlayerService : IPlayerService
    {
        readonly ILogger _logger;
        readonly IMediaPlayer _player;
        private readonly PlayerVideoWindow _window;
        /// <summary>
        /// Marked volatile so that the value stored by Play is visible to TracePlayback running in
        /// another concurrent call.
        /// </summary>
        private volatile PlayMetaData _playMetaData;
        private readonly ICoreServiceClient _coreServiceClient;

        public PlayerService()
        {
            _logger = ServiceLocator.Current.GetInstance<ILogger>();
            _coreServiceClient = ServiceLocator.Current.GetInstance<ICoreServiceClient>();
            _player = ServiceLocator.Current.GetInstance<IMediaPlayer>();
            // The handler calls ReportDone synchronously, and ReportDone rethrows its errors, so a
            // failed report surfaces in whatever raised DonePlaying.
            _player.DonePlaying += (x, y) => _coreServiceClient.ReportDone(y.File, y.IsImage);
            _window = ServiceLocator.Current.GetInstance<PlayerVideoWindow>();
        }

        public Status Play(PlayMetaData playMetaData)
	    {
            // The QA view is hidden only when a UI control exists and the request is not
            // ProofOfPlay. A ProofOfPlay request instead shows the QA view once playback has
            // started.
            if (_player.UIControl != null && playMetaData.PlayerState != PlayerState.ProofOfPlay)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(()=>_window.HideQa());
            }
            _playMetaData = playMetaData;
            try
            {
                if (playMetaData.IsAuxiliaryInput)
                {
                    _player.PlayAuxiliaryInput();
                }
                else
                {
                    // The third argument is true only for a Ready state with a filename ending in
                    // ".png". For example, "logo.png" in Ready gives true, but "logo.PNG" gives
                    // false because EndsWith here is case-sensitive. A null Filename in Ready
                    // throws, and that error is caught below.
                    _player.Play(playMetaData.Filename, playMetaData.Duration,
                        playMetaData.PlayerState == PlayerState.Ready && playMetaData.Filename.EndsWith(".png"));
                }
                if (playMetaData.PlayerState == PlayerState.ProofOfPlay)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(()=> _window.ShowQa());
                }
            }
            catch (Exception e)
            {
                // The exception text is returned in Status.Exception, and the snapshot still reads
                // the player's current file and position.
                return MakeStatus(e);
            }            
            return MakeStatus();
	    }

        public Status QaFilm(PlayMetaData playMetaData)
        {
            return Play(playMetaData);
        }

        public Status Pause()
		{
            TracePlayback(string.Format("PlayerService Pause() "));
            _player.Pause();
            return MakeStatus();
		}

        public Status Stop()
		{
            TracePlayback(string.Format("PlayerService Stop() "));
            _player.Stop();
            // Unlike Pause and ResumePlay, Stop returns no snapshot.
            return null;
		}

        public Status ResumePlay()
		{
            TracePlayback(string.Format("PlayerService ResumePlay() "));
            _player.ResumePlay();
            return MakeStatus();
		}

        public Status Seek(TimeSpan position)
		{
            TracePlayback(string.Format("Seek({0})", position));
            _player.Seek(position);
            return MakeStatus();
        }

        public Status ReportStatus()
		{
            TracePlayback(string.Format("PlayerService ReportStatus() "));
            var file = _player.File;
            var position = TimeSpan.Zero;
            // Position is read on the UI dispatcher with a blocking Invoke. File, duration and
            // pause state are read on the calling thread.
            var action = new Action(() => position = _player.Position);
            DispatcherHelper.UIDispatcher.Invoke(action);

            return new Status
                {
                    File = file,
                    Position = position,
                    Duration = _player.Duration,
                    IsPaused = _player.IsPaused
                };
		}

        public DateTime ReportStatusLite()
        {
            // This touches no player state; the reply carries only the local clock time.
            return DateTime.Now;
        }

        public void Kill()
        {
            _logger.TraceWarning("We recieved a Kill() ");
            _player.Close();
            // Shutdown is queued on the UI thread after the player has already been closed on the
            // calling thread.
            DispatcherHelper.CheckBeginInvokeOnUI(() => Application.Current.Shutdown());
        }

        public void SetResolution(CResInfo cResInfo)
        {
            _player.SetResolution(cResInfo);
        }

        public void SaveLogoOverlay(string imagePath)
        {
            _player.SaveLogoOverlay(imagePath);
        }

        public void LogoOverlay(bool show)
        {
            _player.ShowLogoOverlay = show;
        }

        public void ApplyLogoOverlayOnImage(bool show)
        {
            _player.ApplyLogoOverlayOnImage = show;
        }

        public void Publish(int bitRate, Uri url, bool publish)
        {       
            _player.Publish(bitRate, url, publish);
        }

        public void SetAudioLevel(int leftChannel, int rightChannel)
        {
            _player.SetAudioLevel(leftChannel, rightChannel);
        }

        public bool IsAuxInputSupported()
        {
            return _player.IsAuxInputSupported;
        }

        private void TracePlayback(string message)
        {
            // The format string puts Metadata at placeholder {4}, so it appears second in the
            // output even though it is the last argument.
            if (_playMetaData != null)
                _logger.TraceInformation("{0} Name = {4}   --- Filename = {1} with Duration {2} of state {3}",
                    message, _playMetaData.Filename,
                    _playMetaData.Duration, _playMetaData.PlayerState, _playMetaData.Metadata);
            else
                _logger.TraceInformation("{0} - no current playmetadata", message);
        }

        private Status MakeStatus(Exception ex = null)
        {
            var status = new Status
                {
                    File = _player.File,
                    Position = _player.Position,
                    IsImage = _player.IsImage
                };
            // When an exception is given, its full ToString text, including the stack trace, is
            // stored.
            if (ex != null)
                status.Exception = ex.ToString();
            return status;
        }
    }
}
