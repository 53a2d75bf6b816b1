using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;

namespace Quabetro.Infrastructure.Events
{
    /// <summary>
    /// Published when the main window is closing; the payload is the shell
    /// </summary>
    [Export]
    public class ApplicationExitedEvent : CompositePresentationEvent<object>
    {
    }
}
