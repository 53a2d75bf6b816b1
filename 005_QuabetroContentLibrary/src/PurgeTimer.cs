/*
 * Runs as a startup command that starts a thread-pool timer. Its callback purges content whose
 * GaltetecLicenseEnd is more than 60 days past and that has no outstanding schedules from today. It
 * does real work at most once every two days, tracked by the LastPurge config value.
 */
namespace Quabetro.ContentLibrary
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Threading;

    using Quabetro.Infrastructure;
    using Quabetro.Infrastructure.Events;
    using Quabetro.Model.Contracts;
    using Quabetro.Shared;

    internal class PurgeTimer : StartupExecutionCommand
    {
        [Import]
        private IAppConfiguration _appConfig;

        [Import]
        private IAppConfigController _configController;

        [Import]
        private IContentController _contentController;

        private const string LastPurge = "LastPurge";

        private readonly Timer _timer;

        public PurgeTimer()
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
            // Seeds LastPurge with the current time on first run, so the first purge waits two
            // days.
            if (!this._configController.Contains(LastPurge))
            {
                this._configController.Add(LastPurge, DateTime.Now.ToString());
            }

            // First tick after 5 seconds, then repeats every MaxWait milliseconds; most ticks end
            // at the two-day check.
            this._timer.Change((long)TimeSpan.FromSeconds(5).TotalMilliseconds, this._appConfig.MaxWait);
            return true;
        }

        private void Callback(object state)
        {
            try
            {
                DateTime parsed;
                bool isOldEnough = true;

                // An unparsable LastPurge counts as old enough, so a purge runs.
                if (DateTime.TryParse(this._configController[LastPurge], out parsed))
                {
                    isOldEnough = DateTime.Now.Subtract(parsed).TotalDays >= 2;
                }

                if (isOldEnough)
                {
                    // LastPurge is stamped before the work starts, so an exception further down
                    // still waits out the next two days.
                    this._configController[LastPurge] = DateTime.Now.ToString();
                    var expired = this._contentController.GetExpired().ToArray();
                    if (expired.IsNullOrEmpty())
                    {
                        return;
                    }
                    var oldEnough = expired.Where(p => DateTime.Now.Subtract(p.GaltetecLicenseEnd.Value).TotalDays > 60).ToArray();
                    if (oldEnough.IsNullOrEmpty())
                    {
                        return;
                    }
                    // Of the long-expired items, only those the controller reports as having no
                    // schedules from today onward are deleted.
                    var ids = this._contentController.ContentWithNoOustandingSchedulesFrom(oldEnough.Select(x => x.ContentId), DateTime.Now.Date);
                    if (ids.IsNullOrEmpty())
                    {
                        return;
                    }
                    var purgeContent = expired.Where(x => ids.Contains(x.ContentId)).ToArray();
                    purgeContent.ForEach(x => this.Logger.TraceInformation("(PurgeTimer) - Going to purge {0}", x.GaltetecFilmId));
                    this._contentController.Delete(purgeContent);
                    purgeContent.ForEach(x => this.RaiseSystemMessage(SystemMessageSource.PurgeContent, Severity.Info, "Deleted expired content ", x.Name));
                    this._configController[LastPurge] = DateTime.Now.ToString();
                }
            }
            catch (Exception exception)
            {
                // Errors are only logged, which keeps the timer thread alive for later ticks.
                this.Logger.TraceError("Exception in Purge {0}", exception);
            }
        }
    }
}
