/*
 * Prism event with a bool payload; Publish stores the payload in IsOnDemandEnabled before
 * notifying subscribers, so handlers and later readers of the shared exported instance see the new
 * value.
 */
using Microsoft.Practices.Prism.Events;
using System.ComponentModel.Composition;

namespace Quabetro.Scheduler.Contracts
{
    [Export]
    public class DisableScheduleEvent : CompositePresentationEvent<bool>
    {
        public override void Publish(bool payload)
        {
            IsOnDemandEnabled = payload;

            base.Publish(payload);
        }

        public bool IsOnDemandEnabled
        {
            get;
            private set;
        }
    }
}
