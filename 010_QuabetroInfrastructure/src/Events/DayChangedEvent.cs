using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;

namespace Quabetro.Infrastructure.Events
{
    /// <summary>
    /// Published when the calendar day changes; the payload is the new date and time
    /// </summary>
    [Export]
    public class DayChangedEvent : CompositePresentationEvent<DateTime>
    {
    }
}
