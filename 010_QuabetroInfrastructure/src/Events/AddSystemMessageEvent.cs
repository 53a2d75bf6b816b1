using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;

namespace Quabetro.Infrastructure.Events
{
    /// <summary>
    /// Published to add a message to the system message log
    /// </summary>
    [Export]
    public class AddSystemMessageEvent : CompositePresentationEvent<AddSystemMessageEventArgs>
    {
    }

    public enum SystemMessageSource
    {
        ApplicationEngine,
        IntermissionController,
        PurgeContent,
        Scheduler,
        Watchdog
    }

    public enum Severity
    {
        Info,
        Information,
        Low,
        Error
    }

    public class AddSystemMessageEventArgs
    {
        public AddSystemMessageEventArgs(SystemMessageSource source, Severity severity, params string[] contents)
        {
            Source = source;
            Severity = severity;
            Contents = contents;
        }

        public SystemMessageSource Source { get; private set; }

        public Severity Severity { get; private set; }

        public string[] Contents { get; private set; }
    }
}
