/*
 * Stand-in for Telerik RadControls for WPF (ScheduleView): RadScheduleView as a plain control with no
 * scheduling UI. It holds the appointments source, current date, selected slot, current appointment,
 * view definitions and the drag-drop and snap behaviours, computes the visible range of the active
 * view definition (a day, or the month of a month view) and raises VisibleRangeChanged when it moves.
 * The appointment events and dialog types are declared for the suite's handlers; with no UI here no
 * user gesture raises them.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace Telerik.Windows.Controls
{
    public class RadScheduleView : Control
    {
        public static readonly DependencyProperty AppointmentsSourceProperty = DependencyProperty.Register(
            "AppointmentsSource", typeof(IEnumerable), typeof(RadScheduleView));

        public static readonly DependencyProperty CurrentDateProperty = DependencyProperty.Register(
            "CurrentDate", typeof(DateTime), typeof(RadScheduleView),
            new FrameworkPropertyMetadata(DateTime.Today, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((RadScheduleView)d).UpdateVisibleRange()));

        public static readonly DependencyProperty SelectedSlotProperty = DependencyProperty.Register(
            "SelectedSlot", typeof(Slot), typeof(RadScheduleView));

        public static readonly DependencyProperty CurrentAppointmentProperty = DependencyProperty.Register(
            "CurrentAppointment", typeof(IAppointment), typeof(RadScheduleView));

        public static readonly DependencyProperty DragDropBehaviorProperty = DependencyProperty.Register(
            "DragDropBehavior", typeof(ScheduleViewDragDropBehavior), typeof(RadScheduleView));

        public static readonly DependencyProperty SnapBehaviorProperty = DependencyProperty.Register(
            "SnapBehavior", typeof(DefaultSnapBehavior), typeof(RadScheduleView));

        private readonly ObservableCollection<ViewDefinitionBase> _viewDefinitions = new ObservableCollection<ViewDefinitionBase>();

        public RadScheduleView()
        {
            _viewDefinitions.CollectionChanged += (s, e) => UpdateVisibleRange();
            UpdateVisibleRange();
        }

        public event EventHandler<AppointmentCreatingEventArgs> AppointmentCreating;
        public event EventHandler<AppointmentCreatedEventArgs> AppointmentCreated;
        public event EventHandler<AppointmentDeletingEventArgs> AppointmentDeleting;
        public event EventHandler<AppointmentEditingEventArgs> AppointmentEditing;
        public event EventHandler<AppointmentSavingEventArgs> AppointmentSaving;
        public event SelectionChangedEventHandler AppointmentSelectionChanged;
        public event EventHandler<ShowDialogEventArgs> ShowDialog;
        public event EventHandler VisibleRangeChanged;

        public IEnumerable AppointmentsSource
        {
            get { return (IEnumerable)GetValue(AppointmentsSourceProperty); }
            set { SetValue(AppointmentsSourceProperty, value); }
        }

        public DateTime CurrentDate
        {
            get { return (DateTime)GetValue(CurrentDateProperty); }
            set { SetValue(CurrentDateProperty, value); }
        }

        public Slot SelectedSlot
        {
            get { return (Slot)GetValue(SelectedSlotProperty); }
            set { SetValue(SelectedSlotProperty, value); }
        }

        public IAppointment CurrentAppointment
        {
            get { return (IAppointment)GetValue(CurrentAppointmentProperty); }
            set { SetValue(CurrentAppointmentProperty, value); }
        }

        public ScheduleViewDragDropBehavior DragDropBehavior
        {
            get { return (ScheduleViewDragDropBehavior)GetValue(DragDropBehaviorProperty); }
            set { SetValue(DragDropBehaviorProperty, value); }
        }

        public DefaultSnapBehavior SnapBehavior
        {
            get { return (DefaultSnapBehavior)GetValue(SnapBehaviorProperty); }
            set { SetValue(SnapBehaviorProperty, value); }
        }

        public ObservableCollection<ViewDefinitionBase> ViewDefinitions
        {
            get { return _viewDefinitions; }
        }

        /// <summary>The first view definition, or null when none is declared.</summary>
        public ViewDefinitionBase ActiveViewDefinition
        {
            get { return _viewDefinitions.FirstOrDefault(); }
        }

        /// <summary>The span the active view shows around CurrentDate.</summary>
        public Slot VisibleRange { get; private set; }

        /// <summary>Moves CurrentDate to the slot's day when the slot lies outside the visible range.</summary>
        public void ScrollIntoView(Slot slot)
        {
            if (slot.Start < VisibleRange.Start || slot.Start >= VisibleRange.End)
            {
                CurrentDate = slot.Start.Date;
            }
        }

        private void UpdateVisibleRange()
        {
            var definition = ActiveViewDefinition ?? new DayViewDefinition();
            var range = definition.GetVisibleRange(CurrentDate);
            if (VisibleRange != null && VisibleRange.Start == range.Start && VisibleRange.End == range.End)
            {
                return;
            }
            var hadRange = VisibleRange != null;
            VisibleRange = range;
            var handler = VisibleRangeChanged;
            if (hadRange && handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    public abstract class ViewDefinitionBase
    {
        public DateTimeInterval SmallChangeInterval { get; set; }

        /// <summary>The span this view shows for the given current date.</summary>
        protected internal abstract Slot GetVisibleRange(DateTime currentDate);
    }

    public class DayViewDefinition : ViewDefinitionBase
    {
        protected internal override Slot GetVisibleRange(DateTime currentDate)
        {
            return new Slot(currentDate.Date, currentDate.Date.AddDays(1));
        }
    }

    public class MonthViewDefinition : ViewDefinitionBase
    {
        protected internal override Slot GetVisibleRange(DateTime currentDate)
        {
            var first = new DateTime(currentDate.Year, currentDate.Month, 1);
            return new Slot(first, first.AddMonths(1));
        }
    }

    public class CancelRoutedEventArgs : RoutedEventArgs
    {
        public bool Cancel { get; set; }
    }

    public class AppointmentCreatingEventArgs : CancelRoutedEventArgs
    {
    }

    public class AppointmentCreatedEventArgs : RoutedEventArgs
    {
        public IAppointment CreatedAppointment { get; set; }
    }

    public class AppointmentDeletingEventArgs : CancelRoutedEventArgs
    {
        public IAppointment Appointment { get; set; }
    }

    public class AppointmentEditingEventArgs : CancelRoutedEventArgs
    {
        public IAppointment Appointment { get; set; }
    }

    public class AppointmentSavingEventArgs : CancelRoutedEventArgs
    {
        public IAppointment Appointment { get; set; }
    }

    /// <summary>Raised before the schedule view opens one of its dialogs; Cancel keeps it closed
    /// and DefaultDialogResult stands for the dialog's answer.</summary>
    public class ShowDialogEventArgs : CancelRoutedEventArgs
    {
        public object DialogViewModel { get; set; }
        public bool? DefaultDialogResult { get; set; }
    }
}

namespace Telerik.Windows.Controls.ScheduleView
{
    public enum AppointmentViewMode
    {
        Add,
        Edit,
        EditRecurrenceName
    }

    /// <summary>The model of the schedule view's appointment dialog.</summary>
    public class AppointmentDialogViewModel
    {
        public AppointmentViewMode ViewMode { get; set; }
    }

    /// <summary>The model of the schedule view's yes/no dialog (e.g. confirming a delete).</summary>
    public class ConfirmDialogViewModel
    {
    }
}
