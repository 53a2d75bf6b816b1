/*
 * Stand-in for Telerik RadControls for WPF (the older RadDragAndDropManager API): drag query, drop
 * query and drop info handlers attached to elements as routed events, carried out over WPF's own drag
 * and drop. On an element where AllowDrop is set, pressing the left button and moving past the system
 * drag distance asks the element's drag query handlers; when they answer yes with a payload, the
 * payload is dragged with DragDrop.DoDragDrop (the drag cue is kept, not drawn). A drop on such an
 * element asks its drop query handlers and, when they answer yes, hands the dropped data to its drop
 * info handlers with DropComplete. The manager's drop targets take every drag it carries out (the
 * schedule view's too), WPF's Drop event included, whatever WPF's own AllowDrop of the element says.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Telerik.Windows.Controls.DragDrop
{
    public enum DragStatus
    {
        DragQuery,
        DropQuery,
        DropComplete
    }

    public class DragDropOptions
    {
        public DragStatus Status { get; set; }
        /// <summary>What is drawn under the mouse while dragging.</summary>
        public object DragCue { get; set; }
        /// <summary>The data the drag source offers.</summary>
        public object Payload { get; set; }
        /// <summary>The data as it arrives at the drop target.</summary>
        public IDataObject DropDataObject { get; set; }
    }

    public class DragDropEventArgs : RoutedEventArgs
    {
        public DragDropEventArgs(RoutedEvent routedEvent, DragDropOptions options)
            : base(routedEvent)
        {
            Options = options;
        }

        public DragDropOptions Options { get; private set; }
    }

    public class DragDropQueryEventArgs : DragDropEventArgs
    {
        public DragDropQueryEventArgs(RoutedEvent routedEvent, DragDropOptions options)
            : base(routedEvent, options)
        {
        }

        public bool? QueryResult { get; set; }
    }

    public static class RadDragAndDropManager
    {
        public static readonly RoutedEvent DragQueryEvent = EventManager.RegisterRoutedEvent(
            "DragQuery", RoutingStrategy.Bubble, typeof(EventHandler<DragDropQueryEventArgs>), typeof(RadDragAndDropManager));

        public static readonly RoutedEvent DropQueryEvent = EventManager.RegisterRoutedEvent(
            "DropQuery", RoutingStrategy.Bubble, typeof(EventHandler<DragDropQueryEventArgs>), typeof(RadDragAndDropManager));

        public static readonly RoutedEvent DropInfoEvent = EventManager.RegisterRoutedEvent(
            "DropInfo", RoutingStrategy.Bubble, typeof(EventHandler<DragDropEventArgs>), typeof(RadDragAndDropManager));

        public static readonly DependencyProperty AllowDropProperty = DependencyProperty.RegisterAttached(
            "AllowDrop", typeof(bool), typeof(RadDragAndDropManager), new PropertyMetadata(false, OnAllowDropChanged));

        private static readonly List<WeakReference> DropTargets = new List<WeakReference>();
        private static UIElement _pressedElement;
        private static Point _pressedAt;

        public static void SetAllowDrop(DependencyObject element, bool value)
        {
            element.SetValue(AllowDropProperty, value);
        }

        public static void AddDragQueryHandler(DependencyObject target, EventHandler<DragDropQueryEventArgs> handler)
        {
            ((UIElement)target).AddHandler(DragQueryEvent, handler);
        }

        public static void RemoveDragQueryHandler(DependencyObject target, EventHandler<DragDropQueryEventArgs> handler)
        {
            ((UIElement)target).RemoveHandler(DragQueryEvent, handler);
        }

        public static void AddDropQueryHandler(DependencyObject target, EventHandler<DragDropQueryEventArgs> handler)
        {
            ((UIElement)target).AddHandler(DropQueryEvent, handler);
        }

        public static void RemoveDropQueryHandler(DependencyObject target, EventHandler<DragDropQueryEventArgs> handler)
        {
            ((UIElement)target).RemoveHandler(DropQueryEvent, handler);
        }

        public static void AddDropInfoHandler(DependencyObject target, EventHandler<DragDropEventArgs> handler)
        {
            ((UIElement)target).AddHandler(DropInfoEvent, handler);
        }

        public static void RemoveDropInfoHandler(DependencyObject target, EventHandler<DragDropEventArgs> handler)
        {
            ((UIElement)target).RemoveHandler(DropInfoEvent, handler);
        }

        private static void OnAllowDropChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as UIElement;
            if (element == null)
            {
                return;
            }
            element.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            element.PreviewMouseMove -= OnPreviewMouseMove;
            element.Drop -= OnDrop;
            DropTargets.RemoveAll(x => !x.IsAlive || x.Target == element);
            element.AllowDrop = (bool)e.NewValue;
            if (element.AllowDrop)
            {
                DropTargets.Add(new WeakReference(element));
                element.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
                element.PreviewMouseMove += OnPreviewMouseMove;
                element.Drop += OnDrop;
            }
        }

        private static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _pressedElement = (UIElement)sender;
            _pressedAt = e.GetPosition(_pressedElement);
        }

        private static void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            var element = (UIElement)sender;
            if (element != _pressedElement || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            if (!IsPastDragDistance(e.GetPosition(element) - _pressedAt))
            {
                return;
            }
            _pressedElement = null;
            var query = new DragDropQueryEventArgs(DragQueryEvent, new DragDropOptions { Status = DragStatus.DragQuery });
            element.RaiseEvent(query);
            if (query.QueryResult == true && query.Options.Payload != null)
            {
                DoDragDrop(element, query.Options.Payload);
            }
        }

        /// <summary>Whether a move of the mouse with its button pressed starts a drag.</summary>
        internal static bool IsPastDragDistance(Vector moved)
        {
            return Math.Abs(moved.X) >= SystemParameters.MinimumHorizontalDragDistance ||
                   Math.Abs(moved.Y) >= SystemParameters.MinimumVerticalDragDistance;
        }

        /// <summary>Drags the data with WPF's drag and drop; for the drag's length WPF's AllowDrop is
        /// switched on where a drop target of the manager has it off.</summary>
        internal static DragDropEffects DoDragDrop(DependencyObject source, object data)
        {
            var switchedOn = DropTargets.Select(x => x.Target).OfType<UIElement>().Where(x => !x.AllowDrop).ToList();
            switchedOn.ForEach(x => x.AllowDrop = true);
            try
            {
                return System.Windows.DragDrop.DoDragDrop(source, data, DragDropEffects.Move | DragDropEffects.Copy);
            }
            finally
            {
                switchedOn.ForEach(x => x.AllowDrop = false);
            }
        }

        private static void OnDrop(object sender, DragEventArgs e)
        {
            var element = (UIElement)sender;
            var options = new DragDropOptions { Status = DragStatus.DropQuery, DropDataObject = e.Data };
            var query = new DragDropQueryEventArgs(DropQueryEvent, options);
            element.RaiseEvent(query);
            if (query.QueryResult != true)
            {
                return;
            }
            options.Status = DragStatus.DropComplete;
            element.RaiseEvent(new DragDropEventArgs(DropInfoEvent, options));
            e.Handled = true;
        }
    }
}
