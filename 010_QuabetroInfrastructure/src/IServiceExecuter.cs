namespace Quabetro.Infrastructure
{
    public interface IServiceExecuter
    {
        void ExecuteStartup();

        void ExecuteShutdown();
    }
}
