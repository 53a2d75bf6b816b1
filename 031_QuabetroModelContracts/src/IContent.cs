using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Quabetro.Model.Contracts
{
    /// <summary>
    /// A playable item of the content library: a licensed film (Galtetec) or the site's own content.
    /// </summary>
    public interface IContent : INotifyPropertyChanged, IDataErrorInfo, IExportForCopyPaste
    {
        int ContentId { get; }
        int? GaltetecFilmId { get; }
        string GaltetecFilmVersion { get; }
        string GaltetecFilmFormat { get; }
        string Name { get; set; }
        string Rating { get; }
        int DurationInSeconds { get; set; }
        TimeSpan Duration { get; }
        string FilePath { get; }
        DateTime? GaltetecLicenseStart { get; }
        DateTime? GaltetecLicenseEnd { get; }
        int CountOfScheduleItems { get; }
        Lazy<IEnumerable<ISchedule>> Schedules { get; }
        string FilmArtPath { get; }
        string Synopsis { get; }
        bool CanPlay(DateTime toPlay);
        bool CanQa(DateTime toPlay);
        void Refresh(IContent newContent);
        ContentType ContentType { get; }
        Lazy<IEnumerable<IFilmMetadata>> FilmMetadata { get; }
        string FileDetails { get; }
        string HashCode { get; }
        bool IsWithinLicense { get; }
    }

    public interface IExportForCopyPaste
    {
        string GenerateStringForClipboard();
    }

    /// <summary>
    /// Content whose running time is entered by the user, such as a bulletin slide.
    /// </summary>
    public interface ISetRuntime
    {
        TimeSpan Duration { get; set; }
    }

    /// <summary>
    /// Content carries a film id (Galtetec) or not (Custom). The other names are the same two
    /// kinds as the modules call them; UNKNOWN is a slide with no content behind it.
    /// </summary>
    public enum ContentType
    {
        Galtetec,
        Movie = Galtetec,
        Film = Galtetec,
        Normal = Galtetec,
        Ad = Galtetec,
        Custom,
        CustomContent = Custom,
        Other = Custom,
        Program = Custom,
        Text = Custom,
        UNKNOWN
    }
}
