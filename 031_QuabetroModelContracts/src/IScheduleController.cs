using System;
using System.Collections.Generic;
using System.Linq;

namespace Quabetro.Model.Contracts
{
    public interface IScheduleController
    {
        event EventHandler<ScheduleEditedEventArgs> ScheduleEdited;
        IEnumerable<ISchedule> GetByContentId(int contentId);
        ISchedule GetSchedule(int scheduleId);
        ISchedule AddScheduledItem(int contentId, DateTime startTime);
        ISchedule AddScheduledItem(IContent content, DateTime startTime);
        void ImportScheduleItems(IEnumerable<ScheduleImportItem> proposedItems);
        IEnumerable<MonthlyGrouping> PartitionDayByCount(DateTime anyDateInMonth);
        IEnumerable<ISchedule> GetSchedulesForView(DateTime date);
        IEnumerable<ISchedule> GetSchedules();
        IEnumerable<ISchedule> GetSchedulesByDayRange(DateTime dayStart, DateTime dayEnd);
        IEnumerable<ISchedule> GetSchedulesForToday();
        ISchedule GetFirstScheduledItem(int scheduleIdLastPlayed, DateTime earliest);
        void Delete(int scheduleId);
        void Update(int scheduleId, DateTime startTime);
        IEnumerable<ISchedule> TryToDeleteAnyScheduledItem(IContent content);
        IEnumerable<ISchedule> Delete(DateTime start, DateTime end);
        bool CopyRangeCouldNotCreateConflict(DateTime startDate, DateTime endDate, int iterations, int gap, out bool emptyTemplate);
        IEnumerable<ISchedule> CopyForward(DateTime startDate, DateTime endDate, int iterations, int gap, out IEnumerable<ScheduleConflict> collision);
    }

    /// <summary>
    /// A missing list is an empty one, so listeners can walk all three.
    /// </summary>
    public class ScheduleEditedEventArgs : EventArgs
    {
        public ScheduleEditedEventArgs(IEnumerable<ISchedule> editedItems, IEnumerable<ISchedule> addedItems, IEnumerable<ISchedule> deletedItems)
        {
            EditedItems = editedItems ?? Enumerable.Empty<ISchedule>();
            AddedItems = addedItems ?? Enumerable.Empty<ISchedule>();
            DeletedItems = deletedItems ?? Enumerable.Empty<ISchedule>();
        }

        public IEnumerable<ISchedule> EditedItems { get; private set; }
        public IEnumerable<ISchedule> AddedItems { get; private set; }
        public IEnumerable<ISchedule> DeletedItems { get; private set; }
    }

    /// <summary>
    /// The number of schedules starting on one day.
    /// </summary>
    public class MonthlyGrouping
    {
        public MonthlyGrouping(DateTime date, int count)
        {
            Date = date;
            Count = count;
        }

        public DateTime Date { get; private set; }
        public int Count { get; private set; }
    }

    public interface IConflictDescription : IExportForCopyPaste
    {
        string ConflictDescription { get; }
    }

    /// <summary>
    /// A proposed schedule that overlaps an existing one; the template is the schedule it was copied from.
    /// </summary>
    public abstract class ScheduleConflict : IConflictDescription
    {
        protected ScheduleConflict(ISchedule proposed, ISchedule existing, ISchedule template)
        {
            Proposed = proposed;
            Existing = existing;
        }

        public ISchedule Proposed { get; private set; }
        public ISchedule Existing { get; private set; }

        public abstract string ConflictDescription { get; }

        public string GenerateStringForClipboard()
        {
            return ConflictDescription;
        }
    }

    /// <summary>
    /// One item of a schedule being imported, as the importer reads it.
    /// </summary>
    public interface IScheduleImportItem
    {
        string Hashcode { get; }
        DateTime StartAt { get; }
        DateTime EndAt { get; }
        string Description { get; }
        DateTime? StartTimeConflict { get; set; }
        ScheduleConflictType ScheduleConflictType { get; set; }
    }

    /// <summary>
    /// An import item matched to the local content it schedules.
    /// </summary>
    public class ScheduleImportItem
    {
        public ScheduleImportItem(IScheduleImportItem scheduleImport, IContent content)
        {
            ScheduleImport = scheduleImport;
            Content = content;
        }

        public IScheduleImportItem ScheduleImport { get; private set; }
        public IContent Content { get; private set; }
    }

    /// <summary>
    /// Whether an imported item overlaps another item of the same import or one already stored.
    /// </summary>
    public enum ScheduleConflictType
    {
        None,
        FromSelf,
        FromDb
    }

    /// <summary>
    /// The scheduler's name for the same values.
    /// </summary>
    public static class ConflictTypes
    {
        public const ScheduleConflictType None = ScheduleConflictType.None;
    }
}
