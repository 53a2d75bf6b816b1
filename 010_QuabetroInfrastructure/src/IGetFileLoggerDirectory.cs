namespace Quabetro.Infrastructure
{
    public interface IGetFileLoggerDirectory
    {
        string GetDirectory();

        void CleanLogDirectory();
    }
}
