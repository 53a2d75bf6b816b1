using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;

namespace Quabetro.Infrastructure.Events
{
    /// <summary>
    /// Published when another view is shown in the MainNavigationRegion
    /// </summary>
    [Export]
    public class MainNavigationViewChanged : CompositePresentationEvent<MainNavigationViewChangedArgs>
    {
    }

    public class MainNavigationViewChangedArgs
    {
        public MainNavigationViewChangedArgs(object view, string title)
        {
            View = view;
            Title = title;
        }

        public object View { get; private set; }

        /// <summary>
        /// Translation key of the view's title
        /// </summary>
        public string Title { get; private set; }
    }
}
