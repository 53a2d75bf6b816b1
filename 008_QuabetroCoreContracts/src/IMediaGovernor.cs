/*
 * Controls media playback. Callers start on-demand, quality-assurance, lineup or test playback,
 * then pause, resume, seek or stop it. They subscribe to events that carry the affected PlayInfo.
 * Current is the PlayInfo now playing and Next is the upcoming schedule.
 */
namespace Quabetro.Core.Contracts
{
	using System;

	using Quabetro.Model.Contracts;
	using Quabetro.Player.Contracts;

	public interface IMediaGovernor
	{
		event EventHandler IsScheduleEnabledChanged;
		event EventHandler NextChanged;

		PlayInfo Current { get; }
		ISchedule Next { get; }

		event EventHandler<PlayInfoEventArgs> DonePlaying;
		event EventHandler<PlayInfoEventArgs> StoppedPlaying;
		event EventHandler<PlayInfoEventArgs> StartedPlaying;
		event EventHandler<PlayInfoEventArgs> PausedPlaying;
		event EventHandler<PlayInfoEventArgs> ResumedPlaying;
		event EventHandler<SeekedEventArgs> Seeked;

		Status ReportStatus();
		void Seek(TimeSpan position);
		void PauseCurrentPlayback();
		void ResumePlayback();
		void StopCurrentPlayback();
		/// <summary>
		/// Takes the same file name and image flag as ICoreService.ReportDone.
		/// </summary>
		void SetCompleted(string file, bool isImage);

		void PlayTestVideo();

		void PlayOnDemand(IContent content);

		void PlayQualityAssurance(IContent content);

		void PlayLineupItem(ILineup content, int totalCount, ILineup nextLineupItem);
		
		bool IsPlaying { get; }
	}
}
