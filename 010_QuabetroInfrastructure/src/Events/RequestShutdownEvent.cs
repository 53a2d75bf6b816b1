using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;

namespace Quabetro.Infrastructure.Events
{
    /// <summary>
    /// Asks the shell to close
    /// </summary>
    [Export]
    public class RequestShutdownEvent : CompositePresentationEvent<object>
    {
    }
}
