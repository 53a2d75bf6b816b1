/*
 * Plays a scheduled showing in the Scheduled state, reading file, duration, id and name from the
 * schedule's content on every access.
 */
namespace Quabetro.Core.Contracts
{
	using System;

	using Quabetro.Model.Contracts;
	using Quabetro.Player.Contracts;

	/// <summary>
	/// PlayInfoExtensionMethods.IsScheduled returns true for instances of this type.
	/// </summary>
	public class ScheduledPlayInfo : PlayInfo, IContentPlayBack
	{
		private readonly ISchedule _schedulePlayback;

		public ScheduledPlayInfo(ISchedule schedulePlayback)
		{
			_schedulePlayback = schedulePlayback;
		}

		public ISchedule SchedulePlayback
		{
			get { return _schedulePlayback; }
		}

		public override PlayerState PlayerState
		{
			get { return PlayerState.Scheduled; }
		}

		public override string PlayFilename
		{
			// Content is re-read each time, so these values follow the schedule's current content.
			get { return SchedulePlayback.Content.FilePath; }
		}

		public override TimeSpan Duration
		{
			get { return SchedulePlayback.Content.Duration; }
		}

		public int ContentId
		{
			get { return SchedulePlayback.Content.ContentId; }
		}

		public string Name
		{
			get { return SchedulePlayback.Content.Name; }
		}

		public IContent Content
		{
			get { return SchedulePlayback.Content; }
		}
	}
}
