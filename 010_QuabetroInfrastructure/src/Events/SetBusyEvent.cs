using System.ComponentModel.Composition;
using System.Windows;
using Microsoft.Practices.Prism.Events;

namespace Quabetro.Infrastructure.Events
{
    /// <summary>
    /// Published when a view model becomes busy or idle; views show it for their own element
    /// </summary>
    [Export]
    public class SetBusyEvent : CompositePresentationEvent<BusyEventArgs>
    {
    }

    public class BusyEventArgs
    {
        public BusyEventArgs(FrameworkElement uiElement, bool isBusy)
        {
            UIElement = uiElement;
            IsBusy = isBusy;
        }

        public FrameworkElement UIElement { get; private set; }

        public bool IsBusy { get; private set; }
    }
}
