/*
 * Lets a ListView take part in Telerik drag and drop: its selected occurrences can be dragged out,
 * and it accepts drops. The behaviour is attached through the Behavior attached property; setting
 * it registers that instance's drag-query, drop-query and drop-info handlers on the ListView, and
 * replacing or clearing it removes the old instance's handlers. OnDragQuery packs the selected
 * IOccurrence items into a DataObject under the "Appointments" format and builds a DragVisual from
 * AppointmentTemplate. OnDropInfo, when a drop completes, either removes appointments that came
 * with a ScheduleView payload from their source or moves items dropped in the list's own format to
 * the end of the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.ServiceLocation;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.DragDrop;
using Telerik.Windows.Controls.ScheduleView;

namespace Quabetro.Scheduler
{
    /// <summary>
    /// Freezable requires CreateInstanceCore, overridden below to return a fresh instance.
    /// </summary>
    public class ListBoxDragDropBehavior : Freezable
    {
        #region AppointmentTemplate
        public static readonly DependencyProperty AppointmentTemplateProperty = DependencyProperty.Register("AppointmentTemplate", typeof(DataTemplate), typeof(ListBoxDragDropBehavior));

        public DataTemplate AppointmentTemplate
        {
            get { return (DataTemplate)GetValue(AppointmentTemplateProperty); }
            set { this.SetValue(AppointmentTemplateProperty, value); }
        }
        #endregion AppointmentTemplate

        #region EffectivePixelLength
        public static readonly DependencyProperty EffectivePixelLengthProperty = DependencyProperty.Register("EffectivePixelLength", typeof(TimeSpan), typeof(ListBoxDragDropBehavior));
        public TimeSpan EffectivePixelLength
        {
            get { return (TimeSpan)this.GetValue(EffectivePixelLengthProperty); }
            set { this.SetValue(EffectivePixelLengthProperty, value); }
        }
        #endregion EffectivePixelLength

        #region EffectiveOrientation
        public static readonly DependencyProperty EffectiveOrientationProperty = DependencyProperty.Register("EffectiveOrientation", typeof(Orientation), typeof(ListBoxDragDropBehavior));

        public Orientation EffectiveOrientation
        {
            get { return (Orientation)this.GetValue(EffectiveOrientationProperty); }
            set { this.SetValue(EffectiveOrientationProperty, value); }
        }
        #endregion EffectiveOrientation

        #region Behavior
        public static ListBoxDragDropBehavior GetBehavior(DependencyObject obj)
        {
            return (ListBoxDragDropBehavior)obj.GetValue(BehaviorProperty);
        }

        public static void SetBehavior(DependencyObject obj, ListBoxDragDropBehavior value)
        {
            obj.SetValue(BehaviorProperty, value);
        }

        /// <summary>
        /// All wiring happens in OnBehaviorChanged, which runs on every change of this attached
        /// value.
        /// </summary>
        public static readonly DependencyProperty BehaviorProperty = DependencyProperty.RegisterAttached(
            "Behavior",
            typeof(ListBoxDragDropBehavior),
            typeof(ListBoxDragDropBehavior),
            new PropertyMetadata(OnBehaviorChanged));
        
        #endregion Behavior
        protected override Freezable CreateInstanceCore()
        {
            return new ListBoxDragDropBehavior();
        }

        private static void OnBehaviorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only ListView targets are wired; other elements are ignored. ListView derives from
            // ListBox, so the ListBox casts of sender in the handlers hold.
            ListView listView = d as ListView;
            if (listView == null)
            {
                return;
            }
            // The previous instance is unhooked first, so replacing the behaviour never leaves two
            // sets of handlers on one list.
            ListBoxDragDropBehavior oldItem = (ListBoxDragDropBehavior)e.OldValue;
            if (oldItem != null)
            {
                RadDragAndDropManager.RemoveDragQueryHandler(listView, oldItem.OnDragQuery);
                RadDragAndDropManager.RemoveDropQueryHandler(listView, oldItem.OnDropQuery);
                RadDragAndDropManager.RemoveDropInfoHandler(listView, oldItem.OnDropInfo);
            }

            ListBoxDragDropBehavior newItem = (ListBoxDragDropBehavior)e.NewValue;
            if (newItem != null)
            {
                RadDragAndDropManager.SetAllowDrop(listView, true);
                RadDragAndDropManager.AddDragQueryHandler(listView, newItem.OnDragQuery);
                RadDragAndDropManager.AddDropQueryHandler(listView, newItem.OnDropQuery);
                RadDragAndDropManager.AddDropInfoHandler(listView, newItem.OnDropInfo);
            }
        }

        /// <summary>
        /// Called for several drag statuses; only DragQuery builds the cue and payload, other
        /// statuses just approve. An empty selection returns before QueryResult is set, so this
        /// handler does not approve that drag.
        /// </summary>
        private void OnDragQuery(object sender, DragDropQueryEventArgs e)
        {
            if (e.Options.Status == DragStatus.DragQuery)
            {
                var draggedAppointments = ((ListBox)sender).SelectedItems.OfType<IOccurrence>().ToList();

                if (draggedAppointments.Count == 0)
                {
                    return;
                }

                e.Options.DragCue = CreateDragVisual(draggedAppointments);

                // The "Appointments" format name must match the one read back in OnDropInfo.
                e.Options.Payload = new DataObject("Appointments", draggedAppointments);
            }

            e.QueryResult = true;
        }

        /// <summary>
        /// Drops onto the list are always accepted; OnDropInfo decides what happens.
        /// </summary>
        private void OnDropQuery(object sender, DragDropQueryEventArgs e)
        {
            e.QueryResult = true;
        }

        private void OnDropInfo(object sender, DragDropEventArgs e)
        {
            // Only a completed drop changes any list; other statuses are ignored.
            if (e.Options.Status == DragStatus.DropComplete)
            {
                // A payload in ScheduleView's own format means the drag started in a schedule
                // view; otherwise the data is expected in this list's "Appointments" format.
                ScheduleViewDragDropPayload payload = e.Options.DropDataObject.GetData(ScheduleViewDragDropPayload.PayloadFormat) as ScheduleViewDragDropPayload;
                if (payload != null)
                {
                    // Every appointment in DraggedAppointments is removed from the source; the list
                    // holds films, so none is added to it (the bound list stays the one shown).
                    (payload.SourceAppointmentsSource as IList).RemoveAll(i => payload.DraggedAppointments.Cast<object>().Contains(i));

                }
                else
                {
                    var droppedAppointments = e.Options.DropDataObject.GetData("Appointments") as IList<IOccurrence>;
                    ListBox listBox = (ListBox)sender;

                    // The ListView's ItemsSource must implement IList; otherwise this cast throws.
                    var items = (IList)listBox.ItemsSource;
                    // Removing and then re-adding moves each dragged item to the end of the bound
                    // list, which avoids a duplicate when it is dropped into its own list.
                    foreach (var dropped in droppedAppointments)
                    {
                        items.Remove(dropped);
                        items.Add(dropped);
                    }
                }
            }
        }

        /// <summary>
        /// The style is looked up as "DragVisualStyle" in the resources of the Scheduler resolved
        /// from the service locator; if TryFindResource finds nothing, the as-cast yields null and
        /// the visual keeps its default style.
        /// </summary>
        private DragVisual CreateDragVisual(IEnumerable<IOccurrence> draggedAppointments)
        {
            var dragVisual = new DragVisual();
            dragVisual.Style = ServiceLocator.Current.GetInstance<Scheduler>().TryFindResource("DragVisualStyle") as Style;
            dragVisual.ContentTemplate = this.AppointmentTemplate;
            dragVisual.DraggedItemsSource = draggedAppointments;
            return dragVisual;
        }
    }
}
