using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;

namespace Quabetro.Infrastructure.Events
{
    /// <summary>
    /// Published once the modules are initialized; the payload is the bootstrapper
    /// </summary>
    [Export]
    public class ApplicationInitializedEvent : CompositePresentationEvent<object>
    {
    }
}
