/*
 * Runs as a startup command that starts a thread-pool timer. Once a minute its callback asks
 * ITimeChangeController for the next outstanding change and, once that change's time has come,
 * processes it (the controller records it as processed and raises TimeChange).
 */
namespace Quabetro.TimeChange
{
    using System;
    using System.ComponentModel.Composition;
    using System.Threading;

    using Quabetro.Infrastructure;
    using Quabetro.Model.Contracts;

    internal class TimeChangeTimer : StartupExecutionCommand
    {
        [Import]
        private ITimeChangeController _timeChangeController;

        private readonly Timer _timer;

        public TimeChangeTimer()
        {
            this._timer = new Timer(this.Callback);
        }

        public override Func<bool> Function
        {
            get
            {
                return this.StartTimer;
            }
        }

        private bool StartTimer()
        {
            this._timer.Change(TimeSpan.Zero, TimeSpan.FromMinutes(1));
            return true;
        }

        private void Callback(object state)
        {
            try
            {
                var next = this._timeChangeController.GetNextTimeChange();
                if (next != null && next.ChangeOn <= DateTime.Now)
                {
                    this.Logger.TraceInformation("(TimeChangeTimer) - Processing time change {0} due {1}", next.TimeChangeId, next.ChangeOn);
                    this._timeChangeController.ProcessTimeChange((int)next.TimeChangeId);
                }
            }
            catch (Exception exception)
            {
                // Errors are only logged, which keeps the timer running for later ticks.
                this.Logger.TraceError("Exception in TimeChangeTimer {0}", exception);
            }
        }
    }
}
