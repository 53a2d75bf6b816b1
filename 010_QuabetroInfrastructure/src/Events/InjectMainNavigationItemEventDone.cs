using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Events;

namespace Quabetro.Infrastructure.Events
{
    /// <summary>
    /// Published once all views of the MainNavigationRegion are injected
    /// </summary>
    [Export]
    public class InjectMainNavigationItemEventDone : CompositePresentationEvent<NavigationItemArgs>
    {
    }

    public class NavigationItemArgs
    {
        public NavigationItemArgs(IEnumerable<InjectMainNavigationItemEventArgs> items)
        {
            Items = items.ToList();
        }

        /// <summary>
        /// The items to show in the navigation
        /// </summary>
        public IEnumerable<InjectMainNavigationItemEventArgs> Items { get; private set; }
    }
}
