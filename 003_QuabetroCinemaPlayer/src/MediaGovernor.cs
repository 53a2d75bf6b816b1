/*
 * Coordinates all playback through the player service client. Each play request stores a play-info
 * record in _current, and Play then checks eligibility (QA rules or licence rules), logs the
 * licence window and sends the file metadata to the service; a refused request clears _current
 * again. Stop clears _current after asking the service to stop, and SetCompleted clears it when
 * playback finishes. Both raise events that carry the previous play info, which the lineup view
 * model uses to reset or advance. A non-null _current is what IsPlaying and the shutdown warning
 * rely on.
 */
using System;
using System.ComponentModel.Composition;
using Quabetro.Core.Contracts;
using Quabetro.Infrastructure;
using Quabetro.Infrastructure.Events;
using Quabetro.Infrastructure.Localization;
using Quabetro.Model.Contracts;
using Quabetro.Player.Contracts;

namespace Quabetro.CinemaPlayer
{
   [Export(typeof(IMediaGovernor))]
   [Export(typeof(IRequestShutdownPrompt))]
   class MediaGovernor : IMediaGovernor, IRequestShutdownPrompt
   {
      #region Imports and member classes

      [Import] private IPlayerServiceClient _playerServiceClient;
      [Import] private ITranslationManager _translationManager;
      [Import] private AddSystemMessageEvent _addSystemMessage;
      [Import] private ILogger _logger;

      /// <summary>
      /// Volatile so that a thread reading Current sees the most recently written reference.
      /// </summary>
      private volatile PlayInfo _current;

      #endregion

      #region IMediaGovernor implementation

      public event EventHandler IsScheduleEnabledChanged;

      public event EventHandler NextChanged;

      public event EventHandler<PlayInfoEventArgs> DonePlaying;

      public event EventHandler<PlayInfoEventArgs> StoppedPlaying;

      public event EventHandler<PlayInfoEventArgs> StartedPlaying;

      public event EventHandler<PlayInfoEventArgs> PausedPlaying;

      public event EventHandler<PlayInfoEventArgs> ResumedPlaying;

      public event EventHandler<SeekedEventArgs> Seeked;

      public void PauseCurrentPlayback()
      {
         _playerServiceClient.Pause();
      }

      public void ResumePlayback()
      {
         _playerServiceClient.ResumePlay();
      }
      
      public void PlayOnDemand(IContent content)
      {
         _current = new OnDemandPlayInfo(content);
         
         this.Play();
      }

      public void PlayQualityAssurance(IContent content)
      {
         _current = new QaPlayInfo(content);

         Play(true);
      }

      /// <summary>
      /// The total count and the following entry travel inside the play info, so event handlers can
      /// read them back from PlayInfoEventArgs.
      /// </summary>
      public void PlayLineupItem(ILineup item, int totalCount, ILineup nextLineupItem)
      {
         _current = new LineupPlayInfo(item, totalCount, nextLineupItem);

         Play();
      }

      /// <summary>
      /// QA requests are checked with CanQa, and all other requests with CanPlay. Exceptions are
      /// logged and not rethrown, so StartedPlaying is not raised when the service call fails.
      /// </summary>
      void Play(bool isQa = false)
      {
         var metadata = string.Empty;
         var content = ((IContentPlayBack)_current).Content;

         if (null != _current && null != content)
         {
            metadata = content.Name;
         }

         PlayMetaData data = new PlayMetaData
         {
            Filename = content.FilePath,
            Duration = content.Duration,
            PlayerState = _current.PlayerState,
            Metadata = metadata
         };

         try
         {
            bool canPlay = isQa ? content.CanQa(DateTime.Now) : content.CanPlay(DateTime.Now);

            string message = string.Format("Received request to play '{0}'{1}on {2}", content.Name, isQa ? " in 'quality assurance' mode " : " ", DateTime.Now);
            // A licence range is logged only when a licence start is present; content without one
            // is labelled as custom content.
            if (content.GaltetecLicenseStart.HasValue)
            {
               message += string.Format(" with license range {0} - {1}", content.GaltetecLicenseStart, content.GaltetecLicenseEnd);
            }
            else
            {
               message += " (note: custom content)";
            }
            _logger.TraceInformation(message);

            if (canPlay)
            {
               _playerServiceClient.Play(data);

               if (null != StartedPlaying)
                  StartedPlaying(this, new PlayInfoEventArgs(_current));
            }
            else
            {
               _logger.TraceWarning("\tWe could not play the requested content ({0}, {1}).  Reason: 'canPlay' evaluated to 'false'.", content.Name, content.ContentId);
               _current = null;
            }
         }
         catch (Exception e)
         {
            _logger.TraceError("Error calling play on {0} - {1}, Reason: {2}", data.Filename, data.PlayerState, e);
         }
      }

      public PlayInfo Current
      {
         get { return _current; }
      }

      public ISchedule Next
      {
         get
         {
            throw new NotSupportedException("NextScheduleItem is not supported in cinema player");
         }
      }

      public Status ReportStatus()
      {
         return _playerServiceClient.ReportStatus();
      }

      public void Seek(TimeSpan position)
      {
         _playerServiceClient.Seek(position);
      }

      public void StopCurrentPlayback()
      {
         Stop();
      }

      /// <summary>
      /// The event args are captured before _current is cleared, so StoppedPlaying handlers still
      /// receive the stopped item's info.
      /// </summary>
      private void Stop()
      {
         var e = new PlayInfoEventArgs(_current);

         _playerServiceClient.Stop();
         _current = null;

         if (null != StoppedPlaying)
            StoppedPlaying(this, e);
      }

      /// <summary>
      /// Called when playback completes. It clears _current and raises DonePlaying with the
      /// finished item's info, which drives the lineup's advance to its next item.
      /// </summary>
      public void SetCompleted(string file, bool isImage)
      {
         var e = new PlayInfoEventArgs(_current);

         _current = null;

         if (null != DonePlaying)
            DonePlaying(this, e);
      }

      public void PlayTestVideo()
      {
         throw new NotImplementedException("PlayTestVideo");
      }

      #endregion

      #region IRequestShutdownPrompt Members

      /// <summary>
      /// True whenever a play info is stored, from the play request until a refusal, Stop or
      /// SetCompleted clears it.
      /// </summary>
      public bool IsPlaying
      {
         get
         {
             return null != this.Current;
         }
      }

      public bool ShouldNotifyShutdown
      {
         get
         {
            return IsPlaying;
         }
      }

      /// <summary>
      /// Returns the translated warning with the playing content's name filled in, or null when
      /// nothing is playing. The second null check covers _current being cleared between the
      /// IsPlaying read and this one.
      /// </summary>
      public string LocalizedWarningMessage
      {
          get
          {
              if (IsPlaying)
              {
                  var playInfo = Current;
                  if (null == playInfo)
                      return null;

                  var contentPlayback = (IContentPlayBack)playInfo;

                  if (null != contentPlayback.Content)
                  {
                      return string.Format((string)this._translationManager.Translate("MediaGovenor.LocalizedWarningMessage"),
                          contentPlayback.Content.Name);
                  }
              }

              return null;
          }
      }

      #endregion
   }
}
