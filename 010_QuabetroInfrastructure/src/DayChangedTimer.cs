/*
 * Runs as a startup command that starts a thread-pool timer. Once a minute its callback compares
 * today's date with the date it last saw and, when the calendar day has changed, publishes
 * DayChangedEvent with the new date, so the screens that list the day's items reload them.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;
using Quabetro.Infrastructure.Events;

namespace Quabetro.Infrastructure
{
    internal class DayChangedTimer : StartupExecutionCommand
    {
        [Import]
        private DayChangedEvent _dayChangedEvent;

        private readonly Timer _timer;

        private DateTime _today = DateTime.Today;

        public DayChangedTimer()
        {
            _timer = new Timer(Callback);
        }

        public override Func<bool> Function
        {
            get { return StartTimer; }
        }

        private bool StartTimer()
        {
            _timer.Change(TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
            return true;
        }

        private void Callback(object state)
        {
            var today = DateTime.Today;
            if (today == _today)
            {
                return;
            }

            _today = today;
            Logger.TraceInformation("DayChangedTimer: the day changed to {0:d}", today);
            _dayChangedEvent.Publish(today);
        }
    }
}
