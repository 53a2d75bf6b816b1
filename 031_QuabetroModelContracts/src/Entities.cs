using System;
using Quabetro.Infrastructure.Events;

namespace Quabetro.Model.Contracts
{
    public interface ISchedule
    {
        int ScheduleId { get; }
        int ContentId { get; }
        DateTime StartOn { get; }
        DateTime EndAt { get; set; }
        IContent Content { get; }
    }

    public interface IIntermission
    {
        int IntermissionId { get; }
        int? ContentId { get; }
        int? BulletinId { get; }
        int? NextUpDurationInSeconds { get; }
        int PlayOrder { get; set; }
        Lazy<IContent> Content { get; }
    }

    public interface ILineup
    {
        long LineupId { get; }
        int ContentId { get; }
        int PlayOrder { get; }
        Lazy<IContent> Content { get; }
    }

    public interface IBulletin
    {
        int Id { get; }
        string PathToRtf { get; }
        DateTime InsertedAt { get; }
        string Name { get; }
        string Background { get; set; }
    }

    public interface IFilmMetadata
    {
        int LCID { get; }
        string Title { get; }
        string Synopsis { get; }
        string MpaaRating { get; }
        string ImagePath { get; }
        DateTime? ReleaseDate { get; }
        string Tagline { get; }
    }

    public interface IAppConfig
    {
        string Code { get; }
        string Value { get; }
        string ConfigCode { get; }
    }

    public interface ITimeChange
    {
        long TimeChangeId { get; }
        DateTime ChangeOn { get; }
        DateTime InsertedOn { get; }
    }

    public interface IDownloadProgress
    {
        int Id { get; }
        string LocalFilePath { get; }
        string FilmTitle { get; }
        int PercentDownloaded { get; }
    }

    public interface IMessageLog
    {
        DateTime InsertedAt { get; }
        SystemMessageSource SystemMessageSource { get; }
        Severity Severity { get; }
    }

    /// <summary>
    /// A record of one playback.
    /// </summary>
    public interface IPlayed
    {
        int ContentId { get; }
        string PlayType { get; }
        DateTime StartedOn { get; }
        DateTime? EndedOn { get; }
    }
}
