using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Quabetro.Model.Contracts
{
    /// <summary>
    /// A bulletin offered as content for the intermission playlist. It has no file or film data of
    /// its own; its running time is entered by the user before it is added.
    /// </summary>
    public class BulletinImageContent : IContent, ISetRuntime
    {
        private static readonly Lazy<IEnumerable<IFilmMetadata>> NoFilmMetadata = new Lazy<IEnumerable<IFilmMetadata>>(() => null);
        private static readonly Lazy<IEnumerable<ISchedule>> NoSchedules = new Lazy<IEnumerable<ISchedule>>(() => null);
        private string _name;

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public BulletinImageContent(IBulletin bulletin)
        {
            Bulletin = bulletin;
            _name = bulletin.Name;
        }

        public IBulletin Bulletin { get; private set; }

        public string this[string columnName] { get { return null; } }
        public string Error { get { return null; } }

        public string GenerateStringForClipboard()
        {
            return Name;
        }

        /// <summary>
        /// -1 marks this as not a stored content row.
        /// </summary>
        public int ContentId { get { return -1; } }
        public int? GaltetecFilmId { get { return null; } }
        public string GaltetecFilmVersion { get { return null; } }
        public string GaltetecFilmFormat { get { return null; } }
        public string Name { get { return "Bulletin: " + _name; } set { _name = value; } }
        public string Rating { get { return null; } }
        public int DurationInSeconds { get { return (int)Duration.TotalSeconds; } set { Duration = TimeSpan.FromSeconds(value); } }
        public TimeSpan Duration { get; set; }
        public string FilePath { get { return null; } }
        public DateTime? GaltetecLicenseStart { get { return null; } }
        public DateTime? GaltetecLicenseEnd { get { return null; } }
        public int CountOfScheduleItems { get { return 0; } }
        public Lazy<IEnumerable<ISchedule>> Schedules { get { return NoSchedules; } }
        public string FilmArtPath { get { return null; } }
        public string Synopsis { get { return null; } }
        public bool CanPlay(DateTime toPlay) { return true; }
        public bool CanQa(DateTime toPlay) { return true; }
        public void Refresh(IContent newContent) { }
        public ContentType ContentType { get { return ContentType.UNKNOWN; } }
        public Lazy<IEnumerable<IFilmMetadata>> FilmMetadata { get { return NoFilmMetadata; } }
        public string FileDetails { get { return null; } }
        public string HashCode { get { return null; } }
        public bool IsWithinLicense { get { return true; } }
    }
}
