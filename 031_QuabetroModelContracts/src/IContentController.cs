using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Quabetro.Model.Contracts
{
    public interface IContentController
    {
        event EventHandler<ContentEditedEventArgs> ContentEdited;
        IContent AddGaltetecContent(AddGaltetecContentParams addGaltetecContentParams);
        IContent Extend(int filmId, DateTime licenseEndDate);
        IContent Extend(int filmId, DateTime start, DateTime end);
        void Update(IContent content);
        void Update(int contentId, string fileDetails);
        void UpdateHashCode(int contentId, string hash);
        IContent GetById(int contentId);
        IContent Delete(int filmId);
        IEnumerable<int> FilmIdsNotLoaded(IEnumerable<int> filmdIds);
        IEnumerable<IContent> GetContentsByGaltetecIds(IEnumerable<int> galtetecFilmIds);
        IEnumerable<IContent> GetExpired();
        IEnumerable<IContent> GetContentProvisionedFor(DateTime date);
        IEnumerable<int> ContentWithNoOustandingSchedulesFrom(IEnumerable<int> contentIds, DateTime dateTime);
        IEnumerable<IContent> GetContentByHashcode(IEnumerable<string> distinctHashcodes);
        IEnumerable<ISchedule> Delete(IContent content);
        ScheduleDeleteInfo Delete(IEnumerable<IContent> contents);
        IContent AddCustomContent(string name, string path, int totalSeconds);
        IEnumerable<IContent> GetAllContent();
        IEnumerable<IContent> GetAllContent(Expression<Func<IContent, bool>> predicate);
    }

    /// <summary>
    /// Takes the films that the downloader left in the database queue into the content library.
    /// </summary>
    public interface IDownloadContentQueueController
    {
        event Action<string> FileMoveStarted;
        event Action<string> FileMoveEnded;
        IEnumerable<int> FlushQueue();
    }

    /// <summary>
    /// What happened to an item. The producers raise Insert, Update and Delete; the other names
    /// are the same three values as their listeners call them.
    /// </summary>
    public enum EditType
    {
        Insert,
        Add = Insert,
        Added = Insert,
        Update,
        Edit = Update,
        Modify = Update,
        Rename = Update,
        ContentFileHashChanged = Update,
        Delete,
        Remove = Delete
    }

    public class ContentEditedEventArgs : EventArgs
    {
        public ContentEditedEventArgs(IContent content, EditType editType)
        {
            Content = content;
            EditType = editType;
        }

        public IContent Content { get; private set; }
        public EditType EditType { get; private set; }
    }

    /// <summary>
    /// The contents deleted together, and the schedules that went with them.
    /// </summary>
    public class ScheduleDeleteInfo
    {
        public ScheduleDeleteInfo(IEnumerable<IContent> contents, IEnumerable<ISchedule> schedules)
        {
            Contents = contents;
            Schedules = schedules;
        }

        public IEnumerable<IContent> Contents { get; private set; }
        public IEnumerable<ISchedule> Schedules { get; private set; }
    }

    /// <summary>
    /// A licensed film to take into the library: its file is moved, and its art, when given, copied.
    /// </summary>
    public class AddGaltetecContentParams
    {
        public AddGaltetecContentParams(int galtetecFilmId, string galtetecFilmVersion, string galtetecFilmFormat,
                                        int durationInSeconds, string name, string rating,
                                        DateTime licenseStart, DateTime licenseEnd, string filmMovieFilename,
                                        string optionalFilmArtFilename, string synopsis, bool isCinemaPlayer,
                                        string hashCode = null)
        {
            GaltetecFilmId = galtetecFilmId;
            GaltetecFilmVersion = galtetecFilmVersion;
            GaltetecFilmFormat = galtetecFilmFormat;
            DurationInSeconds = durationInSeconds;
            Name = name;
            Rating = rating;
            LicenseStart = licenseStart;
            LicenseEnd = licenseEnd;
            FilmMovieFilename = filmMovieFilename;
            OptionalFilmArtFilename = optionalFilmArtFilename;
            Synopsis = synopsis;
            IsCinemaPlayer = isCinemaPlayer;
            HashCode = hashCode;
        }

        public int GaltetecFilmId { get; private set; }
        public string GaltetecFilmVersion { get; private set; }
        public string GaltetecFilmFormat { get; private set; }
        public int DurationInSeconds { get; private set; }
        public string Name { get; private set; }
        public string Rating { get; private set; }
        public DateTime LicenseStart { get; private set; }
        public DateTime LicenseEnd { get; private set; }
        public string FilmMovieFilename { get; private set; }
        public string OptionalFilmArtFilename { get; private set; }
        public string Synopsis { get; private set; }
        public bool IsCinemaPlayer { get; private set; }
        public string HashCode { get; private set; }
    }
}
