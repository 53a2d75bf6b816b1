/*
 * Shows a running play clock for the current media. A DispatcherTimer refreshes the text from a
 * stopwatch, and the imported media governor's events start, pause, resume, stop and move that
 * stopwatch. Started playing resets the clock to zero, resumed continues it, and paused freezes
 * the last shown value. Stopped or done halt it and clear the text. Handlers are attached only
 * once the imports are satisfied.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Threading;
using Quabetro.Core.Contracts;
using Quabetro.Infrastructure;

namespace Quabetro.Scheduler
{
	[Export]
	public partial class StatusView : IPartImportsSatisfiedNotification
	{
		private readonly DispatcherTimer _timer = new DispatcherTimer();
		private readonly AdvanceableStopwatch _stopWatch = new AdvanceableStopwatch();
		
		[Import]
		private IMediaGovernor MediaGovernor { get; set; }

		public StatusView()
		{
			InitializeComponent();
			// A one millisecond interval makes the text refresh as often as the dispatcher gets to
			// it, while the display itself only resolves hundredths of a second.
			_timer.Interval = new TimeSpan(0, 0, 0, 0, 1);
			_timer.Tick += TimerTick;
		}

		private void TimerTick(object sender, EventArgs e)
		{
			TimeSpan ts = _stopWatch.Elapsed;
		    // Example: 1 hour, 2 minutes and 3.456 seconds elapsed gives Milliseconds 456,
		    // integer-divided to 45, shown as 01:02:03.45.
		    txtRunning.Text = string.Format("{0:00}:{1:00}:{2:00}.{3:00}",
		        ts.Hours,
		        ts.Minutes,
		        ts.Seconds,
		        ts.Milliseconds/10);
		}

		public void OnImportsSatisfied()
		{
			MediaGovernor.StartedPlaying += MediaGovernorOnStartedPlaying;
			MediaGovernor.StoppedPlaying += MediaGovernorOnStoppedPlaying;
			MediaGovernor.DonePlaying += MediaGovernorDonePlaying;
			MediaGovernor.PausedPlaying += MediaGovernorPausedPlaying;
			MediaGovernor.ResumedPlaying += MediaGovernorResumedPlaying;
			MediaGovernor.Seeked += MediaGovernorSeeked;
		}

		private void MediaGovernorSeeked(object sender, SeekedEventArgs e)
		{
			// Moves the stopwatch to the seek position so the clock follows the media after a
			// jump.
			_stopWatch.SetCurrent(e.Position);
		}

		private void MediaGovernorResumedPlaying(object sender, PlayInfoEventArgs e)
		{
			_timer.Start();
			_stopWatch.Start();
		}

		private void MediaGovernorPausedPlaying(object sender, PlayInfoEventArgs e)
		{
			_timer.Stop();
			_stopWatch.Stop();
		}

		private void MediaGovernorDonePlaying(object sender, PlayInfoEventArgs e)
		{
			_timer.Stop();
			_stopWatch.Stop();
			DispatcherHelper.CheckBeginInvokeOnUI(() =>
			{
				txtRunning.Text = string.Empty;
			});
		}

		private void MediaGovernorOnStoppedPlaying(object sender, PlayInfoEventArgs playInfoEventArgs)
		{
			_timer.Stop();
			_stopWatch.Stop();
			DispatcherHelper.CheckBeginInvokeOnUI(() =>
			{
				txtRunning.Text = string.Empty;
			});
		}

		private void MediaGovernorOnStartedPlaying(object sender, PlayInfoEventArgs playInfoEventArgs)
		{
			_timer.Start();
			_stopWatch.Restart();
		}
	}
}
