/*
 * Snap behaviour that drops seconds and fractions from a start time before default snapping, e.g.
 * 10:14:37.5 becomes 10:14:00; the rebuilt value has DateTimeKind Unspecified.
 */
using System;
using Telerik.Windows.Controls.ScheduleView;

namespace Quabetro.Scheduler
{
    internal class RoundToMinuteSnapBehavior : DefaultSnapBehavior
    {
        public override DateTime SnapStart(SnapData snapData, DateTime timeToSnap)
        {
            var initialSnap = new DateTime(timeToSnap.Year, timeToSnap.Month, timeToSnap.Day, timeToSnap.Hour,
                                           timeToSnap.Minute, 0);
            return base.SnapStart(snapData, initialSnap);
        }
    }
}
