/*
 * Reads and writes Schedule rows through a new SyvoRiaEntities1 context, which each data-access
 * method opens and disposes itself, so every query is run to an array, list or single row before
 * the context closes. Methods that change data save first and only then raise ScheduleEdited with
 * the affected rows; some also publish an AddSystemMessageEvent. ImportScheduleItems and
 * CopyForward load ranges from the GetScheduledData stored procedure through GetIntervals and
 * MakeIntervals into an IntervalTree and test proposed tick ranges against it. Explode produces
 * the day-shifted copies that CopyForward saves and that CopyRangeCouldNotCreateConflict checks
 * against each other. The class is also an IEqualityComparer<ISchedule> keyed on ScheduleId.
 */
namespace Quabetro.Model.Data
{
    using Microsoft.Practices.Prism.Events;
    using MySql.Data.MySqlClient;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Data;
    using System.Data.Entity.Core.Objects;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    using Quabetro.Infrastructure;
    using Quabetro.Infrastructure.Events;
    using Quabetro.Model.Contracts;
    using Quabetro.Shared.Advanced;

    /// <summary>
    /// Exported to MEF as IScheduleController; equality for ISchedule is by ScheduleId alone, see
    /// Equals and GetHashCode at the end.
    /// </summary>
    [Export(typeof(IScheduleController))]
    internal class ScheduleController : Controller, IScheduleController, IEqualityComparer<ISchedule>
    {
        #region Events

        /// <summary>
        /// Raised only after SaveChanges returns. The callers below put edited rows in the first
        /// ScheduleEditedEventArgs slot, added rows in the second and removed rows in the third,
        /// with null in unused slots; each raise copies the handler to a local before the null
        /// check.
        /// </summary>
        public event EventHandler<ScheduleEditedEventArgs> ScheduleEdited;

        #endregion

        #region Implementation of IScheduleController

        public IEnumerable<ISchedule> GetByContentId(int contentId)
        {
            using (SyvoRiaEntities1 context = this.GetNewContext())
            {
                // ToArray runs the query while the context is still open; returning the bare query
                // would leave it bound to a context that the using block has already disposed.
                return context.Schedule.Where(p => p.ContentId == contentId).ToArray();
            }
        }

        public ISchedule GetSchedule(int scheduleId)
        {
            using (SyvoRiaEntities1 context = this.GetNewContext())
            {
                // First throws InvalidOperationException when no row has this id, rather than
                // returning null.
                return context.Schedule.First(x => x.ScheduleId == scheduleId);
            }
        }

        public ISchedule AddScheduledItem(int contentId, DateTime startTime)
        {
            using (SyvoRiaEntities1 context = this.GetNewContext())
            {
                // Only ContentId and StartOn are set; EndAt is not assigned here.
                Schedule si = new Schedule { ContentId = contentId, StartOn = startTime };

                context.Schedule.AddObject(si);
                context.SaveChanges();

                EventHandler<ScheduleEditedEventArgs> handler = this.ScheduleEdited;
                if (handler != null)
                {
                    handler(
                        this, 
                        new ScheduleEditedEventArgs(null, new[] { si }, null));
                }

                // si.Content.Name is read inside the using block, before the context is disposed.
                AddSystemMessageEvent.Publish(
                    new AddSystemMessageEventArgs(
                        SystemMessageSource.Scheduler, 
                        Severity.Information,
                        "Adding schedule ", si.Content.Name, " at ", startTime.ToString(CultureInfo.InvariantCulture)));

                return si;
            }
        }

        public ISchedule AddScheduledItem(IContent content, DateTime startTime)
        {
            // Only the ContentId of content is used.
            return this.AddScheduledItem(content.ContentId, startTime);
        }

        public void ImportScheduleItems(IEnumerable<ScheduleImportItem> proposedItems)
        {
            // A null input becomes a null array instead of being enumerated, and both null and
            // empty exit before any database work.
            ScheduleImportItem[] items = proposedItems != null ? proposedItems.ToArray() : null;
            if (items.IsNullOrEmpty())
            {
                return;
            }

            // The import span runs from the earliest StartAt to the latest EndAt over all items,
            // even when the items leave gaps between them.
            DateTime start = items.Min(x => x.ScheduleImport.StartAt);
            DateTime end = items.Max(x => x.ScheduleImport.EndAt);

            using (SyvoRiaEntities1 context = this.GetNewContext())
            {
                // The extra second widens the delete window: a stored row starting one second
                // after the latest EndAt is removed too, as is one whose EndAt equals start
                // exactly.
                DateTime paddedEnd = end.AddSeconds(1);

                // Every stored row overlapping the padded span is deleted and saved in its own
                // context before the tree is filled, so GetIntervals below reads the table after
                // that removal.
                context.Schedule.Where(x => x.EndAt >= start && x.StartOn <= paddedEnd).ToList().ForEach(context.DeleteObject);
                context.SaveChanges();
            }

            // The tree holds intervals from two sources, told apart by Tag type: stored rows come
            // from MakeIntervals with a string Tag, and items accepted by this import are added
            // with their int ContentId as Tag.
            IntervalTree tree = new IntervalTree();

            foreach (Interval interval in GetIntervals(start, end))
            {
                if (DebugMode.Debug)
                {
                    tree.HasOverlap(interval);
                }

                tree.Add(interval);
            }

            List<ScheduleImportItem> savedItems = new List<ScheduleImportItem>();

            // compare proposed to existing
            foreach (ScheduleImportItem item in items)
            {
                // Ticks are used for Low and High so that new DateTime(conflict.Low) rebuilds the
                // exact DateTime that is compared below.
                Interval proposedInterval = new Interval(
                    item.ScheduleImport.StartAt.Ticks, item.ScheduleImport.EndAt.Ticks, item.Content.ContentId);

                // An item with no overlap is accepted as it is; an overlapping item is checked
                // only against the first overlap the tree returns.
                if (tree.HasOverlap(proposedInterval))
                {
                    Interval conflict = tree.GetOverlaps(proposedInterval).First();

                    // Both tag kinds go through ToString before parsing, so an int tag and a
                    // numeric string tag compare the same way.
                    if (item.Content.ContentId != int.Parse(conflict.Tag.ToString()))
                    {
                        // An overlapping item is kept only when its content differs from the
                        // conflict's and neither its StartAt nor its EndAt equals the conflict's.
                        // Example: a 10:15-10:45 item for content 5 over a stored 10:00-11:00 row
                        // for content 7 is kept, marked FromDb, with StartTimeConflict 10:00; the
                        // same item at 10:00-10:30 shares the start and is dropped without being
                        // marked.
                        if (item.ScheduleImport.StartAt != new DateTime(conflict.Low))
                        {
                            if (item.ScheduleImport.EndAt != new DateTime(conflict.High))
                            {
                                item.ScheduleImport.StartTimeConflict = new DateTime(conflict.Low);

                                // The Tag type tells where the conflict came from: an int Tag was
                                // added by this loop, anything else came from MakeIntervals.
                                item.ScheduleImport.ScheduleConflictType = conflict.Tag is int
                                                                               ? ScheduleConflictType.FromSelf
                                                                               : ScheduleConflictType.FromDb;

                                // A kept conflicting item still goes into the tree and is saved,
                                // so later items can collide with it as FromSelf.
                                tree.Add(proposedInterval);
                                savedItems.Add(item);
                            }
                        }
                    }
                }
                else
                {
                    tree.Add(proposedInterval);
                    savedItems.Add(item); // no conflict, so we save this one off
                }
            }

            // Dropped items are never marked by the loop above, so they count here only if they
            // arrived already marked.
            var conflicts = items.Where(x => x.ScheduleImport.ScheduleConflictType != ScheduleConflictType.None).ToList();
            if (conflicts.Any())
            {
                StringBuilder message = new StringBuilder();

                int totalConflictCount = conflicts.Count;
                message.Append(string.Format("A total of {0} collision(s) were detected in the schedule import, but we will import the schedule regardless.", totalConflictCount));
                // The message gives the full conflict count but lists at most the first 20
                // conflicts.
                if (totalConflictCount > 20)
                {
                    message.Append(string.Format(" (Limiting the log entries to {0} conflicts.)", 20));
                }
                message.AppendLine(":");

                foreach (ScheduleImportItem scheduleImportItem in conflicts.Take(20))
                {
                    message.AppendLine(
                        string.Format(
                            "\t- ContentID {0}, schedule range of {1} to {2}",
                            scheduleImportItem.Content.ContentId,
                            scheduleImportItem.ScheduleImport.StartAt,
                            scheduleImportItem.ScheduleImport.EndAt));
                }

                Logger.TraceWarning(message.ToString());
                message.Clear();
            }

            // FromDb conflicts are logged a second time as an error, separately from the warning
            // above.
            var fromDb = items.Count(x => x.ScheduleImport.ScheduleConflictType == ScheduleConflictType.FromDb);
            if (fromDb > 0)
            {
                string error = string.Format(
                    "We found {0} conflict(s) of type {1} in the schedule import.  This should not have happened!", 
                    fromDb, 
                    ScheduleConflictType.FromDb);
                Logger.TraceError(error);
            }

            // total is the number of proposed items, and both log lines below report it rather
            // than the count of savedItems.
            int total = items.Length;

            Logger.TraceInformation(
                string.Format(
                    "Loading scheduled items: {0}", total));
            // A second context is used for the inserts; all accepted items are added and then
            // stored by one SaveChanges call, and the event fires only after it.
            using (SyvoRiaEntities1 context = this.GetNewContext())
            {
                List<Schedule> addedSchedules = new List<Schedule>();

                foreach (ScheduleImportItem scheduleImportItem in savedItems)
                {
                    // As in AddScheduledItem, only ContentId and StartOn are set; the import's
                    // EndAt is not copied onto the row.
                    Schedule schedule = new Schedule
                    {
                        ContentId = scheduleImportItem.Content.ContentId, StartOn = scheduleImportItem.ScheduleImport.StartAt
                    };

                    addedSchedules.Add(schedule);

                    context.Schedule.AddObject(schedule);
                }

                context.SaveChanges();

                Logger.TraceInformation(
                    string.Format(
                        "Saved {0} scheduled items", total));

                EventHandler<ScheduleEditedEventArgs> handler = this.ScheduleEdited;
                if (handler != null)
                {
                    handler(this, new ScheduleEditedEventArgs(null, addedSchedules.ToArray(), null));
                }
            }
        }

        /// <summary>
        /// Returns per-day row counts keyed by StartOn for three windows: the last days of the
        /// previous month, the whole month of anyDateInMonth, and about a week into the next month.
        /// Days with no rows are absent from the result rather than given a zero count.
        /// </summary>
        public IEnumerable<MonthlyGrouping> PartitionDayByCount(DateTime anyDateInMonth)
        {
            // The first of the month minus 7 days always lands in the previous month, so
            // prevMonthEnd is that month's last day; for a 30-day previous month the window starts
            // on day 24.
            DateTime prevMonthBegin = new DateTime(anyDateInMonth.Year, anyDateInMonth.Month, 1).AddDays(-7);
            DateTime prevMonthEnd = new DateTime(prevMonthBegin.Year, prevMonthBegin.Month, DateTime.DaysInMonth(prevMonthBegin.Year, prevMonthBegin.Month)).EndOfDay();
            DateTime thisMonthBegin = new DateTime(anyDateInMonth.Year, anyDateInMonth.Month, 1);
            DateTime thisMonthEnd = new DateTime(thisMonthBegin.Year, thisMonthBegin.Month, DateTime.DaysInMonth(thisMonthBegin.Year, thisMonthBegin.Month)).EndOfDay();
            // nextMonthBegin is one second after thisMonthEnd, and the window runs seven days from
            // there with an inclusive upper bound.
            DateTime nextMonthBegin = thisMonthEnd.AddSeconds(1);
            DateTime nextMonthEnd = nextMonthBegin.AddDays(7);

            using (SyvoRiaEntities1 context = this.GetNewContext())
            {
                List<MonthlyGrouping> groupings = new List<MonthlyGrouping>();

                // The rows are grouped by day of month only. That works because each window lies
                // inside a single month, and the full date is rebuilt from that window's year and
                // month. The rows are grouped in memory: the MySQL provider's SQL for the grouping
                // leaves out the day key.
                var prevMonthDays = context.Schedule.Where(p => p.StartOn >= prevMonthBegin && p.StartOn <= prevMonthEnd).AsEnumerable().Select(p => new { p, dt = p.StartOn }).GroupBy(x => new { theDay = x.dt.Day }, x => x.p).Select(g => new { TheDay = g.Key.theDay, Count = g.Count() });
                // ForEach runs the grouped query at once, so all three windows are read before the
                // context is disposed.
                prevMonthDays.ForEach(y => groupings.Add(new MonthlyGrouping(new DateTime(prevMonthBegin.Year, prevMonthBegin.Month, y.TheDay), y.Count)));

                var thisMonthDays = context.Schedule.Where(p => p.StartOn >= thisMonthBegin && p.StartOn <= thisMonthEnd).AsEnumerable().Select(p => new { p, dt = p.StartOn }).GroupBy(x => new { theDay = x.dt.Day }, x => x.p).Select(g => new { TheDay = g.Key.theDay, Count = g.Count() });
                thisMonthDays.ForEach(y => groupings.Add(new MonthlyGrouping(new DateTime(thisMonthBegin.Year, thisMonthBegin.Month, y.TheDay), y.Count)));

                var nextMonthDays = context.Schedule.Where(p => p.StartOn >= nextMonthBegin && p.StartOn <= nextMonthEnd).AsEnumerable().Select(p => new { p, dt = p.StartOn }).GroupBy(x => new { theDay = x.dt.Day }, x => x.p).Select(g => new { TheDay = g.Key.theDay, Count = g.Count() });
                nextMonthDays.ForEach(y => groupings.Add(new MonthlyGrouping(new DateTime(nextMonthBegin.Year, nextMonthBegin.Month, y.TheDay), y.Count)));

                return groupings;
            }
        }

        /// <summary>
        /// Collects rows that start or end on the calendar day of date, plus at most one row
        /// starting the day before and at most one starting the day after, then attaches Content to
        /// each. The time of day in date is ignored.
        /// </summary>
        public IEnumerable<ISchedule> GetSchedulesForView(DateTime date)
        {
            using (SyvoRiaEntities1 context = GetNewContext())
            {
                // begin is reused for three days in turn: the day itself, then the day before,
                // then the day after.
                var begin= date.Date;

                // first, we want all items that START, END, or are IN PROGRESS on date
                var beginnersAndEnders = context.Schedule.Where(
                    p => (
                        (p.StartOn.Month == begin.Month && p.StartOn.Day == begin.Day && p.StartOn.Year == begin.Year) ||
                        (p.EndAt.Value.Month == begin.Month && p.EndAt.Value.Day == begin.Day && p.EndAt.Value.Year == begin.Year))).ToList();

                // find the prior, running item (if a background at midnight, for example)
                begin = begin.AddDays(-1);

                // These ids are excluded from the previous-day query, so a row already found by
                // its start or end day is not picked a second time.
                List<int> inProgressScheduleIds = beginnersAndEnders.Select(x => x.ScheduleId).ToList();
                
                // Of the rows starting on the previous day, only the latest-starting one is taken,
                // standing for the item still running when the day begins.
                Schedule inProgress = context.Schedule.Where(
                    p => p.StartOn.Month == begin.Month && p.StartOn.Day == begin.Day && p.StartOn.Year == begin.Year && 
                         !inProgressScheduleIds.Contains(p.ScheduleId)).OrderByDescending(x => x.StartOn).Take(1).FirstOrDefault();

                if (inProgress != null)
                {
                    if (beginnersAndEnders.FirstOrDefault(x => x.ScheduleId == inProgress.ScheduleId) == null)
                    {
                        beginnersAndEnders.Add(inProgress);
                        inProgressScheduleIds.Add(inProgress.ScheduleId);
                    }
                    else
                    {
                        if (Debugger.IsAttached) throw new Exception("we have a duplicate!");
                    }
                }

                // begin becomes the calendar day reached one minute after date.EndOfDay(), and the
                // query below takes the earliest row starting on that day.
                date = date.EndOfDay();
                date = date.AddMinutes(1);
                begin = date.Date;
                // Ordered ascending this time, so the earliest row of that following day is taken,
                // again skipping ids already collected.
                inProgress = context.Schedule.Where(
                    p => p.StartOn.Month == begin.Month && p.StartOn.Day == begin.Day && p.StartOn.Year == begin.Year &&
                        !inProgressScheduleIds.Contains(p.ScheduleId)).OrderBy(x => x.StartOn).Take(1).FirstOrDefault();

                if (inProgress != null)
                {
                    if (beginnersAndEnders.FirstOrDefault(x => x.ScheduleId == inProgress.ScheduleId) == null)
                    { 
                        beginnersAndEnders.Add(inProgress);
                    }
                    else
                    {
                        if (Debugger.IsAttached) throw new Exception("we have a duplicate");
                    }
                }

                // to minimize trips to SQL, now get the content
                // Note: not using relationship queries here on purpose due to performance
                //          using relationship queries against 30+ rows has caused a query
                //          time increase from 90 to 3,000 ms!
                IEnumerable<int> contentIds = beginnersAndEnders.Select(x => x.ContentId).Distinct();
                // content is a query over Content limited to the collected ContentIds; it is read
                // below through First with each group's key.
                var content = context.Content.Where(p => contentIds.Contains(p.ContentId));
                // All schedules in one group share the same Content object; First throws if no
                // Content row has that ContentId.
                foreach (var grouping in beginnersAndEnders.GroupBy(x => x.ContentId))
                {
                    // on one contentId
                    var cont = content.First(x => x.ContentId == grouping.Key);
                    foreach (var schedule in grouping)
                    {
                         schedule.Content = cont;
                    }
                }

                // now that we have it cached, now aggregate them and re-return
                return beginnersAndEnders;
            }
        }
        
        public IEnumerable<ISchedule> GetSchedules()
        {
            using (SyvoRiaEntities1 context = this.GetNewContext())
            {
                return context.Schedule.Select(p => p).ToArray();
            }
        }

        public IEnumerable<ISchedule> GetSchedulesByDayRange(DateTime dayStart, DateTime dayEnd)
        {
            // Both ends are snapped to whole days, dayStart to midnight and dayEnd to 23:59:59,
            // and then each is widened by two days for the first filter.
            DateTime wideRangeStart = new DateTime(
                dayStart.Year, dayStart.Month, dayStart.Day, 0, 0, 0).AddDays(-2);

            DateTime wideRangeEnd = new DateTime(
                dayEnd.Year, dayEnd.Month, dayEnd.Day, 23, 59, 59).AddDays(2);

            dayStart = new DateTime(
                dayStart.Year, dayStart.Month, dayStart.Day, 0, 0, 0);

            dayEnd = new DateTime(
                dayEnd.Year, dayEnd.Month, dayEnd.Day, 23, 59, 59);

            using (SyvoRiaEntities1 context = GetNewContext())
            {
                // This filter is translated to SQL and keeps only rows lying wholly inside the
                // widened window.
                IEnumerable<ISchedule> allWithin = context.Schedule.Where(
                    s => 
                        s.StartOn >= wideRangeStart && 
                        s.EndAt <= wideRangeEnd);

                // Applied in memory because allWithin is typed IEnumerable<ISchedule>; it keeps
                // rows overlapping the day range. A row starting three days before dayStart and
                // ending inside the range fails the first filter, so it is not returned.
                return allWithin.Where(
                        s => 
                            s.StartOn <= dayEnd &&
                            s.EndAt >= dayStart).ToArray();
            }
        }

        public IEnumerable<ISchedule> GetSchedulesForToday()
        {
            DateTime begin = DateTime.Today;
            // end is one second before tomorrow's midnight, although GetSchedulesByDayRange resets
            // it to 23:59:59 of its day anyway.
            DateTime end = (DateTime.Today.AddDays(1)).Subtract(TimeSpan.FromSeconds(1));
            return this.GetSchedulesByDayRange(begin, end);
        }

        public ISchedule GetFirstScheduledItem(int scheduleIdLastPlayed, DateTime earliest)
        {
            using (SyvoRiaEntities1 context = this.GetNewContext())
            {
                // Returns the earliest row starting at or after earliest, other than the row with
                // scheduleIdLastPlayed, or null if there is none.
                return context.Schedule
                    .Where(p => p.StartOn >= earliest && p.ScheduleId != scheduleIdLastPlayed)
                    .OrderBy(p => p.StartOn).FirstOrDefault();
            }
        }

        public void Delete(int scheduleId)
        {
            using (SyvoRiaEntities1 context = this.GetNewContext())
            {
                // First throws when the id is missing, before anything is deleted or raised.
                Schedule schedule = context.Schedule.First(x => x.ScheduleId == scheduleId);

                context.DeleteObject(schedule);
                context.SaveChanges();

                EventHandler<ScheduleEditedEventArgs> handler = this.ScheduleEdited;
                if (handler != null)
                {
                    handler(this, new ScheduleEditedEventArgs(null, null, new[] { schedule }));
                }

                AddSystemMessageEvent.Publish(
                    new AddSystemMessageEventArgs(
                        SystemMessageSource.Scheduler, 
                        Severity.Information,
                        "Deleting ", schedule.StartOn.ToString(CultureInfo.InvariantCulture)));
            }
        }

        public void Update(int scheduleId, DateTime startTime)
        {
            using (SyvoRiaEntities1 context = this.GetNewContext())
            {
                Schedule schedule = context.Schedule.First(x => x.ScheduleId == scheduleId);
                // Only StartOn is changed; EndAt is left as stored.
                schedule.StartOn = startTime;
                context.SaveChanges();

                EventHandler<ScheduleEditedEventArgs> handler = this.ScheduleEdited;
                if (handler != null)
                {
                    handler(this, new ScheduleEditedEventArgs(new[] { schedule }, null, null));
                }

                AddSystemMessageEvent.Publish(
                    new AddSystemMessageEventArgs(
                        SystemMessageSource.Scheduler,
                        Severity.Information,
                        "Updating  ",  schedule.StartOn.ToString(CultureInfo.InvariantCulture)));
            }
        }

        public IEnumerable<ISchedule> TryToDeleteAnyScheduledItem(IContent content)
        {
            using (SyvoRiaEntities1 context = this.GetNewContext())
            {
                // All rows for this content are deleted in one save; the event fires even when
                // nothing matched, with an empty array.
                Schedule[] items = context.Schedule.Where(p => p.ContentId == content.ContentId).ToArray();
                foreach (Schedule schedule in items)
                {
                    context.DeleteObject(schedule);
                }

                context.SaveChanges();

                EventHandler<ScheduleEditedEventArgs> handler = this.ScheduleEdited;
                if (handler != null)
                {
                    handler(this, new ScheduleEditedEventArgs(null, null, items));
                }

                return items;
            }
        }

        public IEnumerable<ISchedule> Delete(DateTime start, DateTime end)
        {
            using (SyvoRiaEntities1 context = this.GetNewContext())
            {
                // Whole days from start's date through end's date are covered, matched by StartOn
                // alone against an exclusive upper bound: start at 15:00 on one day and end at
                // 09:00 two days later remove every row starting in those three days.
                DateTime begin = start.Date;
                DateTime through = end.Date.AddDays(1);
                Schedule[] items =
                    context.Schedule.Where(p => p.StartOn >= begin && p.StartOn < through).ToArray();

                // With no matches it returns null, not an empty sequence, and raises no event and
                // publishes no message.
                if (items.Length == 0)
                {
                    return null;
                }

                foreach (Schedule si in items)
                {
                    context.DeleteObject(si);
                }

                context.SaveChanges();

                var handler = this.ScheduleEdited;
                if (handler != null)
                {
                    handler(this, new ScheduleEditedEventArgs(null, null, items));
                }

                AddSystemMessageEvent.Publish(
                    new AddSystemMessageEventArgs(
                        SystemMessageSource.Scheduler,
                        Severity.Information,
                        "Deleting range  ", start.ToString(CultureInfo.InvariantCulture), end.ToString(CultureInfo.InvariantCulture)));

                return items;
            }
        }

        /// <summary>
        /// Tests whether or not the provided action (iterations, gap) would result in a conflict.
        /// This will not save any changes
        /// </summary>
        /// <param name="startDate">The start date of the period to test</param>
        /// <param name="endDate">The end date of the period to test</param>
        /// <param name="iterations">The iterations.</param>
        /// <param name="gap">The gap.</param>
        /// <param name="emptyTemplate">out value to indicate the copy template was empty</param>
        /// <returns>
        /// true if no conflict was found (or the template was empty), otherwise false; even on true the caller
        /// will still need to call CopyForward to do the copy
        /// </returns>
        public bool CopyRangeCouldNotCreateConflict(DateTime startDate, DateTime endDate, int iterations, int gap, out bool emptyTemplate)
        {
            emptyTemplate = false;
            using (SyvoRiaEntities1 context = GetNewContext())
            {
                // mandate 1: gather up the copy items
                Schedule[] copyTemplate = context.Schedule.Where(i => i.StartOn >= startDate.Date && i.StartOn < endDate).ToArray();
                // An empty template short-circuits to true with emptyTemplate set, so callers can
                // tell "nothing to copy" apart from "no conflict".
                if (copyTemplate.IsNullOrEmpty())
                {
                    emptyTemplate = true;
                    return true;
                }

                // mandate 2:  Duplicate the copy items, x-1 days, * iteration times
                IEnumerable<Tuple<ISchedule, ISchedule>> templates = Explode(copyTemplate, startDate, endDate, iterations, gap);

                // mandate 3:  Compare template span against itself; if any overlap each other, abort
                // (i.e. copy source has conflicts)
                // this is just paranoia; we can't put stuff into
                // the calendar that is incompatible
                IntervalTree tree = new IntervalTree();
                // Only the generated copies are compared with each other; stored rows in the
                // target range are not read here, which CopyForward does through GetIntervals.
                foreach (Tuple<ISchedule, ISchedule> item in templates)
                {
                    Interval interval = new Interval(item.Item1.StartOn.Ticks, item.Item1.EndAt.Ticks);
                    if (tree.HasOverlap(interval))
                    {
                        // Returns on the first overlap found; nothing is saved on either outcome.
                        return false;
                    }

                    tree.Add(interval);
                }

                return true;
            }
        }

        public IEnumerable<ISchedule> CopyForward(DateTime startDate, DateTime endDate, int iterations, int gap, out IEnumerable<ScheduleConflict> collision)
        {
            // becareful if you change the following mandate checks, we actually change them in the controller, and 
            // if those change, you need to update the controller as well!!

            // mandate 1: Valid dates
            if (endDate < startDate)
            {
                throw new ArgumentException("end should be > start");
            }

            // mandate 2 : iterations must be at least 1
            if (iterations < 1)
            {
                throw new ArgumentException("you must have at least 1 iteration");
            }

            // mandate 3 : gap must be > -1
            if (gap < 0)
            {
                throw new ArgumentException("gap must be >= 0");
            }

            using (SyvoRiaEntities1 context = GetNewContext())
            {
                // collision is assigned only here and in the conflict branch below, so a
                // successful copy returns it as null.
                collision = null;

                // mandate 4:  Calculate the end template endpoint
                DateTime targetRangeStart = endDate.AddSeconds(1).AddDays(gap - 1);

                // mandate 5: Calculate the end copy input endpoint
                TimeSpan span = endDate.Date.Subtract(startDate);
                // targetRangeStart is endDate plus one second plus gap-1 days, so with endDate at
                // 23:59:59 and gap 1 it is the next midnight. With startDate at midnight and
                // endDate two days later, span is 2 days, and with 2 iterations the interval query
                // covers 6 days from targetRangeStart.
                double totalDays = (span.TotalDays + 1 /* add one so that +/-0 still copies one period */) * iterations; 
                DateTime intervalRange = targetRangeStart.AddDays(totalDays);

                // mandate 6:  Duplicate the copy items, x-1 days, * iteration times
                Tuple<ISchedule, ISchedule>[] templates = 
                    Explode(
                        context.Schedule.Where(i => i.StartOn >= startDate.Date && i.StartOn < targetRangeStart).ToArray(),
                        startDate, 
                        endDate, 
                        iterations,
                        gap).ToArray();

                // mandate 7:  Get the existing intervals for this span from the stored proc
                IEnumerable<Interval> results = GetIntervals(targetRangeStart, intervalRange);

                // mandate 8: Mark any collisions
                var conflictList = CheckForCollision(templates, results);
                // Any conflict aborts the whole copy: nothing is added or saved, and null is
                // returned with collision filled in.
                if (!conflictList.IsNullOrEmpty())
                {
                    // Each conflict is mapped back to a stored Schedule by matching StartOn to the
                    // interval's Low; First throws if no row starts at exactly that time, and
                    // ToList runs this while the context is still open.
                    collision =
                        conflictList.Select(tuple => new { tuple, start = new DateTime(tuple.Item3.Low) })
                            .Select(x => new { x, offender = context.Schedule.First(s => s.StartOn == x.start) })
                            .Select(
                                g =>
                                    new LocalizedScheduleConflict(
                                        g.x.tuple.Item1, g.offender, g.x.tuple.Item2))
                            .ToList();

                    return null; // abort; there are collisions that need resolving first
                }

                // mandate 9: Create the spanned items
                foreach (Tuple<ISchedule, ISchedule> tuple in templates)
                {
                    // The cast holds because Explode builds every copy as a new Schedule.
                    context.Schedule.AddObject((Schedule)tuple.Item1);
                }

                // mandate 10: Save the items
                context.SaveChanges();

                // Only the copies are returned and announced; the source rows in Item2 are left
                // unchanged.
                var toReturn = templates.Select(x => x.Item1).ToArray();

                EventHandler<ScheduleEditedEventArgs> handler = this.ScheduleEdited;
                if (handler != null)
                {
                    handler(this, new ScheduleEditedEventArgs(null, toReturn, null));
                }

                // mandate 11: return it
                return toReturn;
            }
        }

        #endregion

        private static IEnumerable<Interval> GetIntervals(DateTime targetRangeStart, DateTime targetRangeEnd)
        {
            const string Sql = "GetScheduledData";

            using (SyvoRiaDbDataHelper helper = new SyvoRiaDbDataHelper(Sql, CommandType.StoredProcedure))
            {
                helper.AddInputParm("@start", MySqlDbType.DateTime, targetRangeStart);
                helper.AddInputParm("@end", MySqlDbType.DateTime, targetRangeEnd);

                // MakeIntervals reads every row into a List before returning.
                return helper.Execute(MakeIntervals);
            }
        }

        /// <summary>
        /// Returns one entry for each proposed copy that overlaps a stored interval, holding the
        /// copy, its source row and the first overlapping interval; copies that overlap nothing are
        /// left out, so an empty list means no collision.
        /// </summary>
        private static List<Tuple<ISchedule, ISchedule, Interval>> CheckForCollision(
            IEnumerable<Tuple<ISchedule, ISchedule>> proposed,
            IEnumerable<Interval> results)
        {
            // the hard work is done, so turn the enumerable of intervals into a searchable tree
            IntervalTree tree = new IntervalTree();

            results.ForEach(tree.Add);

            // and compare them to our proposed list
            List<Tuple<ISchedule, ISchedule, Interval>> conflicts = new List<Tuple<ISchedule, ISchedule, Interval>>();
            foreach (var tuple in proposed)
            {
                var scheduleItem = tuple.Item1;
                Interval interval = new Interval(scheduleItem.StartOn.Ticks, scheduleItem.EndAt.Ticks);
                if (tree.HasOverlap(interval))
                {
                    // yes, we could have a lot of conflicts, but let's only deal with one at a time
                    var firstConflict = tree.GetOverlaps(interval).First();
                    // Only Low and High of the stored interval are kept and its Tag is dropped,
                    // which is why CopyForward finds the stored row again by its start time.
                    conflicts.Add(new Tuple<ISchedule, ISchedule, Interval>(tuple.Item1, tuple.Item2, new Interval(firstConflict.Low, firstConflict.High)));
                }
            }

            return conflicts;
        }

        // Turn each row of the reader into an interval, tagged with the row's name column
        private static List<Interval> MakeIntervals(IDataReader reader)
        {
            // Note:  We don't respect the column names (not enough knowledge to do this), but rather will respect
            //          the column ORDER.  So if you call this stored procedure and modify it in SQL, make sure
            //          that you put the columns in the order we expect!
            var intervals = new List<Interval>();
            // Column 1 supplies the Tag and columns 2 and 3 the start and end; column 0 is not
            // read.
            while (reader.Read())
            {
                DateTime start = reader.GetDateTime(2);
                DateTime end = reader.GetDateTime(3);
                object name = reader[1];
                // The Tag is always a string here, empty for a database null and never an int;
                // ImportScheduleItems depends on that to classify such conflicts as FromDb.
                name = name == DBNull.Value ? string.Empty : name.ToString();

                intervals.Add(new Interval(start.Ticks, end.Ticks, name));
            }

            return intervals;
        }

        /// <summary>
        /// Builds shifted copies for each day of the range and each iteration, each paired with its
        /// source row. Example: startDate at midnight and endDate at 23:59:59 two days later give
        /// TotalDays just under 3, so copyTemplateDayCount is 3; with gap 1 carry is 3, and a row
        /// on the first day moves 3 days on the first iteration and 6 on the second. Gap 1 puts the
        /// first copy right after the range, and each further unit of gap adds a day.
        /// </summary>
        private static IEnumerable<Tuple<ISchedule, ISchedule>> Explode(
            Schedule[] template, DateTime startDate, DateTime endDate, int iterations, int gap)
        {
            var output = new List<Tuple<ISchedule, ISchedule>>();

            // explode
            int copyTemplateDayCount = (int)endDate.Subtract(startDate).TotalDays + 1; // add one so that +/-0 still copies one period
            int carry = copyTemplateDayCount + gap - 1;
            for (int d = 0; d < copyTemplateDayCount; d++)
            {
                // dateBegin keeps startDate's time of day, so on every day rows starting earlier
                // than that time are skipped; dateEnd is the following midnight.
                var dateBegin = startDate.AddDays(d);
                var dateEnd = dateBegin.Date.AddDays(1);

                var copyTemplatesForThisDay = template.Where(p => p.StartOn >= dateBegin && p.StartOn < dateEnd).ToArray();

                for (int i = 0; i < iterations; i++)
                {
                    foreach (var schedule in copyTemplatesForThisDay)
                    {
                        Schedule newOne = new Schedule { ContentId = schedule.ContentId };
                        int advanceDate = (i * copyTemplateDayCount) + carry;
                        newOne.StartOn = schedule.StartOn.AddDays(advanceDate);
                        // EndAt is worked out from the content's DurationInSeconds, not copied
                        // from the source row.
                        newOne.EndAt = newOne.StartOn.AddSeconds(newOne.Content.DurationInSeconds);

                        output.Add(new Tuple<ISchedule, ISchedule>(newOne, schedule));
                    }
                }
            }

            return output.ToArray();
        }
        #region Implementation of IEqualityComparer<ISchedule>

        public bool Equals(ISchedule x, ISchedule y)
        {
            // Two nulls are not equal here, and a null is never equal to anything.
            return x != null && y != null && x.ScheduleId == y.ScheduleId;
        }

        public int GetHashCode(ISchedule obj)
        {
            // obj must not be null, since reading ScheduleId on null throws.
            return obj.ScheduleId.GetHashCode();
        }

        #endregion
    }
}
