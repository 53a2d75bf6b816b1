namespace Quabetro.Shared
{
    /// <summary>
    /// The application settings, typed
    /// </summary>
    public interface IAppConfiguration
    {
        long MaxWait { get; }

        string PlayerFilename { get; }

        string CustomContentDirectory { get; }

        string GaltetecContentDirectory { get; }

        int ScheduleBufferSeconds { get; }
    }
}
