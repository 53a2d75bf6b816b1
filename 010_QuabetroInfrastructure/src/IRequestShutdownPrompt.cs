namespace Quabetro.Infrastructure
{
    /// <summary>
    /// A part that may warn the user before the application closes
    /// </summary>
    public interface IRequestShutdownPrompt
    {
        bool ShouldNotifyShutdown { get; }

        string LocalizedWarningMessage { get; }
    }
}
