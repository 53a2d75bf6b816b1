using System;
using System.Xml.Serialization;
using Quabetro.Model.Contracts;

namespace Quabetro.Updater.Contracts
{
    /// <summary>
    /// One showing as a schedule export writes it for another Quabetro, and as the import reads it
    /// back: the content is known by its hash code, the name is kept for the list of missing films.
    /// </summary>
    public class QuabetroScheduleExport : IScheduleImportItem
    {
        public string ContentName { get; set; }
        public int DurationInSeconds { get; set; }
        public string HashCode { get; set; }
        public DateTime StartAt { get; set; }
        public DateTime EndAt { get; set; }

        /// <summary>The import's name for HashCode.</summary>
        [XmlIgnore]
        public string Hashcode { get { return HashCode; } }

        /// <summary>The import's name for ContentName.</summary>
        [XmlIgnore]
        public string Description { get { return ContentName; } }

        [XmlIgnore]
        public DateTime? StartTimeConflict { get; set; }

        [XmlIgnore]
        public ScheduleConflictType ScheduleConflictType { get; set; }
    }

    public enum ScheduleExportType
    {
        Csv,
        Quabetro,
        Icalendar
    }
}
