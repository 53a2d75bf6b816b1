using System;
using System.ComponentModel.Composition;
using System.Windows;
using Microsoft.Practices.Prism.Events;

namespace Quabetro.Infrastructure.Events
{
    /// <summary>
    /// Published for each view exported into the MainNavigationRegion
    /// </summary>
    [Export]
    public class InjectMainNavigationItemEvent : CompositePresentationEvent<InjectMainNavigationItemEventArgs>
    {
    }

    public class InjectMainNavigationItemEventArgs
    {
        public InjectMainNavigationItemEventArgs(UIElement uiElement, string name, string imageUri, Guid me, Guid? parent, int index, bool dontShowInMainNav)
        {
            UiElement = uiElement;
            Name = name;
            ImageUri = imageUri;
            Me = me;
            Parent = parent;
            Index = index;
            DontShowInMainNav = dontShowInMainNav;
        }

        public UIElement UiElement { get; private set; }

        /// <summary>
        /// Translation key of the title
        /// </summary>
        public string Name { get; private set; }

        public string ImageUri { get; private set; }

        public Guid Me { get; private set; }

        public Guid? Parent { get; private set; }

        public int Index { get; private set; }

        public bool DontShowInMainNav { get; private set; }
    }
}
