namespace Quabetro.Infrastructure
{
    public interface ITrayNotificationController
    {
        void Enable(bool isEnabled);

        bool IsEnabled();

        void Notify(string title, string message, bool isError);
    }
}
