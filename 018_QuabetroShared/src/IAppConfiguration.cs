namespace Quabetro.Shared
{
    /// <summary>
    /// The application settings, typed
    /// </summary>
    public interface IAppConfiguration
    {
        string EncryptedContentXmlFile { get; }

        string EncryptedContentMsiMetafile { get; }

        int PollNewVersionCheckTimeout { get; }

        long RemindDays { get; }

        long MaxWait { get; }

        bool ScheduleOverlapAllow { get; }

        int ScheduleOverlapToleranceSeconds { get; }

        string PlayerFilename { get; }

        ApplicationMode ApplicationMode { get; }

        string CustomContentDirectory { get; }

        string GaltetecContentDirectory { get; }

        string Staging { get; }

        int RecycleDelaySeconds { get; }

        int RecyclePeriodInDays { get; }

        int ScheduleBufferSeconds { get; }
    }
}
