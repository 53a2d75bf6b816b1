using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;

namespace Quabetro.Updater.Contracts
{
    /// <summary>
    /// Published with the film ids of an imported schedule that have no local content.
    /// </summary>
    [Export]
    public class ScheduleImportMissingItemsEvent : CompositePresentationEvent<IEnumerable<int>>
    {
    }
}
