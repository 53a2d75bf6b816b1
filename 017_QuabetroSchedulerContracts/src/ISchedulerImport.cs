/*
 * Declares the schedule import contract and extends the generated ScheduleItems class so its rows
 * can serve as IScheduleImportItem. CreateFromGaltetecDrive yields ScheduleItems, which one Import
 * overload accepts directly. Each Import overload reports an ImportResult, and ScheduleImported is
 * available to listeners.
 */
using Quabetro.Model.Contracts;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quabetro.Scheduler.Contracts
{
    public interface ISchedulerImport
    {
        IEnumerable<ScheduleItems> CreateFromGaltetecDrive(Stream stream);
        event EventHandler ScheduleImported;
        ImportResult Import(IEnumerable<IScheduleImportItem> scheduleItems);
        ImportResult Import(IEnumerable<ScheduleItems> scheduleItems);
    }

    /// <summary>
    /// The aliases share values with the first four members, so Conflicts equals ConflictsExist and
    /// a switch cannot list both as separate cases.
    /// </summary>
    public enum ImportResult
    {
        NoItemsToImport,
        LocalFilmsNotExtant,
        Conflicts,
        Success,
        // The importer's and the scheduler screen's names for the same results.
        None = NoItemsToImport,
        NothingToImport = NoItemsToImport,
        NoMatch = LocalFilmsNotExtant,
        ConflictsExist = Conflicts,
        Imported = Success
    }

    /// <summary>
    /// QuabetroFile and GaltetecDrivePlaylist alias the two sources, so the enum has only two
    /// distinct values.
    /// </summary>
    public enum ImportSource
    {
        AnotherQuabetro,
        GaltetecUsbDrive,
        QuabetroFile = AnotherQuabetro,
        GaltetecDrivePlaylist = GaltetecUsbDrive
    }

    public partial class ScheduleItems : IScheduleImportItem
    {
        public string Hashcode
        {
            get;
            set;
        }

        /// <summary>
        /// Read-only view of StartDateTime from the generated part of the class; a start time can
        /// only be set through StartDateTime.
        /// </summary>
        public DateTime StartAt
        {
            get { return StartDateTime; }
        }

        public DateTime EndAt
        {
            get;
            set;
        }

        public string Description { get; set; }
        public DateTime? StartTimeConflict { get; set; }
        public ScheduleConflictType ScheduleConflictType { get; set; }
    }
}
