/*
 * Adds behaviour to the generated Content entity: licence checks, a Name validation rule, a
 * clipboard text form, and lazily loaded schedules and film metadata. The lazy values are fetched
 * through the service locator on first access and then cached for the life of the object. CanPlay
 * and CanQa share one rule: Custom content or missing licence dates always pass. The two differ
 * only in how far Preview mode widens the licence window.
 */
namespace Quabetro.Model.Data
{
    using Quabetro.Infrastructure;
    using Quabetro.Model.Contracts;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.ServiceLocation;
    using System;
    using System.Collections.Generic;

    internal partial class Content : IContent, IExportForCopyPaste
    {
        readonly Lazy<IEnumerable<IFilmMetadata>> _lazyFilmMetadata;

        int _scheduleCount;
        private readonly Lazy<IEnumerable<ISchedule>> _lazySchedules;

        public Content()
        {
            // The Lazy instances are thread-safe. The first caller runs the lookup once, and later
            // callers get the same cached result. ContentId is read at that first access, not at
            // construction.
            _lazySchedules =
                new Lazy<IEnumerable<ISchedule>>(
                    () => ServiceLocator.Current.GetInstance<HelperController>().GetSchedulesByContentId(ContentId), true);
            // Content without a film id queries the metadata controller with -1.
            _lazyFilmMetadata = new Lazy<IEnumerable<IFilmMetadata>>(() => ServiceLocator.Current.GetInstance<IFilmMetadataController>().Get(GaltetecFilmId.GetValueOrDefault(-1)), true);
        }

        /// <summary>
        /// Copies only the descriptive fields; ContentId, film id, rating, film format, version and
        /// hash keep their values. Each generated setter reports a change only when the value
        /// differs.
        /// </summary>
        public void Refresh(IContent newContent)
        {
            Name = newContent.Name;
            DurationInSeconds = newContent.DurationInSeconds;
            GaltetecLicenseEnd = newContent.GaltetecLicenseEnd;
            GaltetecLicenseStart = newContent.GaltetecLicenseStart;
            FilePath = newContent.FilePath;
            Synopsis = newContent.Synopsis;
            FilmArtPath = newContent.FilmArtPath;
            FileDetails = newContent.FileDetails;
        }

        /// <summary>
        /// Any entity with a film id counts as Galtetec content; anything without one is Custom and
        /// is never licence-checked.
        /// </summary>
        public ContentType ContentType
        {
            get { return GaltetecFilmId.HasValue ? ContentType.Galtetec : ContentType.Custom; }
        }

        public Lazy<IEnumerable<IFilmMetadata>> FilmMetadata
        {
            get { return _lazyFilmMetadata; }
        }

        public bool IsWithinLicense
        {
            get { return CanPlay(DateTime.Now); }
        }

        public TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(DurationInSeconds); }
        }

        public int CountOfScheduleItems
        {
            get { return _scheduleCount; }
            private set
            {
                // Skipping equal values keeps PropertyChanged from firing when nothing changed.
                if (value == _scheduleCount)
                    return;
                _scheduleCount = value;
                OnPropertyChanged("CountOfScheduleItems");
            }
        }

        public Lazy<IEnumerable<ISchedule>> Schedules
        {
            get { return _lazySchedules; }
        }
        
        public bool CanPlay(DateTime toPlay)
        {
            if (ContentType == ContentType.Custom)
                return true;
            if (!GaltetecLicenseStart.HasValue || !GaltetecLicenseEnd.HasValue)
                return true;

            var start = GaltetecLicenseStart.Value.Date;
            var end = GaltetecLicenseEnd.Value.Date;

            // In Preview mode the end moves two days later and is passed through Utility.EndOfDay.
            // toPlay is compared by its date part only.
            if (Quabetro.Shared.Utility.GetApplicationMode() == Shared.ApplicationMode.Preview)
            {
                end = Utility.EndOfDay(end.AddDays(2));
            }

            return Utility.Between(toPlay.Date, start, end);
        }

        public bool CanQa(DateTime toPlay)
        {
            if (ContentType == ContentType.Custom)
                return true;
            if (!GaltetecLicenseStart.HasValue || !GaltetecLicenseEnd.HasValue)
                return true;
            var start = GaltetecLicenseStart.Value.Date;
            var end = GaltetecLicenseEnd.Value.Date;

            // Preview widens the QA window more than CanPlay: seven days before the start and five
            // days after the end.
            if (Quabetro.Shared.Utility.GetApplicationMode() == Shared.ApplicationMode.Preview)
            {
                start = start.AddDays(-7).Date;
                end = Utility.EndOfDay(end.AddDays(5));
            }

            return Utility.Between(toPlay.Date, start, end);
        }

        public string this[string columnName]
        {
            get
            {
                // Returns a resource key, not message text, when Name is null or empty. Any other
                // column, or a valid Name, gives null.
                if (columnName == "Name" && string.IsNullOrEmpty(Name))
                    return "Quabetro.Model.Data.Content.NameInvalid.Key";
                return null;
            }
        }

        public string Error { get; private set; }
        
        partial void OnNameChanged()
        {
            // Keeps Error in step with the Name rule each time the generated Name setter changes
            // the value.
            Error = this["Name"];
        }

        public string GenerateStringForClipboard()
        {
            // Eight fields are joined with commas as they stand. A null field prints as empty
            // text.
            return string.Format("{0},{1},{2},{3},{4},{5},{6},{7}",
                                 Name, Duration, Rating, GaltetecFilmFormat, GaltetecFilmVersion, GaltetecLicenseStart, GaltetecLicenseEnd, Synopsis);
        }
    }
}
