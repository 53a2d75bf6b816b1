/*
 * Stand-in for Telerik RadControls for WPF (ScheduleView): RadScheduleView as a plain control. It
 * holds the appointments source, current date (today until set, and handed to a bound source that
 * has none), selected slot, current appointment, view definitions and the drag-drop and snap
 * behaviours, and computes the visible range of the active view definition (a day, or the month of
 * a month view), raising VisibleRangeChanged when it moves. It shows a header that moves the
 * current date (previous, today, next) and the visible range as plain rows of 15 minutes (day view)
 * or a grid of six weeks of days (month view), each listing the appointments that start in it.
 * Clicking selects a slot and an appointment (AppointmentSelectionChanged), the Delete key deletes
 * the selected one (AppointmentDeleting). An appointment dragged within the view is moved
 * (AppointmentEditing, snapping, CanDrop, Drop, AppointmentSaving); dragged out, it carries a
 * ScheduleViewDragDropPayload; dropped data from elsewhere becomes new appointments of the source's
 * item type (ConvertDraggedData, AppointmentCreating, CanDrop, Drop, AppointmentCreated). It shows no
 * dialogs, so ShowDialog is never raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls.DragDrop;
using Telerik.Windows.Controls.ScheduleView;

namespace Telerik.Windows.Controls
{
    public class RadScheduleView : ContentControl
    {
        public static readonly DependencyProperty AppointmentsSourceProperty = DependencyProperty.Register(
            "AppointmentsSource", typeof(IEnumerable), typeof(RadScheduleView),
            new PropertyMetadata(null, (d, e) => ((RadScheduleView)d).OnAppointmentsSourceChanged(e.OldValue, e.NewValue)));

        public static readonly DependencyProperty CurrentDateProperty = DependencyProperty.Register(
            "CurrentDate", typeof(DateTime), typeof(RadScheduleView),
            new FrameworkPropertyMetadata(DateTime.Today, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((RadScheduleView)d).UpdateVisibleRange(), CoerceCurrentDate));

        public static readonly DependencyProperty SelectedSlotProperty = DependencyProperty.Register(
            "SelectedSlot", typeof(Slot), typeof(RadScheduleView), new PropertyMetadata(null, (d, e) => ((RadScheduleView)d).Refresh()));

        public static readonly DependencyProperty CurrentAppointmentProperty = DependencyProperty.Register(
            "CurrentAppointment", typeof(IAppointment), typeof(RadScheduleView));

        public static readonly DependencyProperty DragDropBehaviorProperty = DependencyProperty.Register(
            "DragDropBehavior", typeof(ScheduleViewDragDropBehavior), typeof(RadScheduleView));

        public static readonly DependencyProperty SnapBehaviorProperty = DependencyProperty.Register(
            "SnapBehavior", typeof(DefaultSnapBehavior), typeof(RadScheduleView));

        private static readonly TimeSpan RowLength = TimeSpan.FromMinutes(15);

        private readonly ObservableCollection<ViewDefinitionBase> _viewDefinitions = new ObservableCollection<ViewDefinitionBase>();
        private readonly TextBlock _title = new TextBlock { Margin = new Thickness(8, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
        private readonly ScrollViewer _body = new ScrollViewer { Focusable = false };
        private IAppointment _pressed;
        private Point _pressedAt;

        public RadScheduleView()
        {
            Focusable = true;
            AllowDrop = true;
            var header = new StackPanel { Orientation = Orientation.Horizontal };
            header.Children.Add(NavigationButton("<", -1));
            header.Children.Add(NavigationButton("Today", 0));
            header.Children.Add(NavigationButton(">", 1));
            header.Children.Add(_title);
            var panel = new DockPanel();
            DockPanel.SetDock(header, Dock.Top);
            panel.Children.Add(header);
            panel.Children.Add(_body);
            Content = panel;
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

        private ViewDefinitionBase Definition
        {
            get { return ActiveViewDefinition ?? new DayViewDefinition(); }
        }

        private ScheduleViewDragDropBehavior Behavior
        {
            get { return DragDropBehavior ?? new ScheduleViewDragDropBehavior(); }
        }

        /// <summary>An unset date (the default of a bound source that has none yet) is today, and
        /// the bound source is handed today once the binding has done its transfer.</summary>
        private static object CoerceCurrentDate(DependencyObject d, object value)
        {
            if ((DateTime)value != DateTime.MinValue)
            {
                return value;
            }
            var view = (RadScheduleView)d;
            view.Dispatcher.BeginInvoke(new Action(() =>
            {
                var binding = view.GetBindingExpression(CurrentDateProperty);
                if (binding != null)
                {
                    binding.UpdateSource();
                }
            }));
            return DateTime.Today;
        }

        private Button NavigationButton(string text, int steps)
        {
            var button = new Button { Content = text, MinWidth = 30 };
            button.Click += (s, e) => SetCurrentValue(CurrentDateProperty, steps == 0 ? DateTime.Today : Definition.Move(CurrentDate, steps));
            return button;
        }

        private void UpdateVisibleRange()
        {
            var range = Definition.GetVisibleRange(CurrentDate);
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
            Refresh();
        }

        private void OnAppointmentsSourceChanged(object oldValue, object newValue)
        {
            var oldSource = oldValue as INotifyCollectionChanged;
            if (oldSource != null)
            {
                oldSource.CollectionChanged -= OnAppointmentsChanged;
            }
            var newSource = newValue as INotifyCollectionChanged;
            if (newSource != null)
            {
                newSource.CollectionChanged += OnAppointmentsChanged;
            }
            Refresh();
        }

        private void OnAppointmentsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Refresh();
        }

        /// <summary>Builds the rows (day view) or day cells (month view) of the visible range, each
        /// tagged with its slot and listing the appointments, tagged with themselves, that start in it.</summary>
        private void Refresh()
        {
            var month = Definition is MonthViewDefinition;
            var range = VisibleRange;
            var appointments = AppointmentsSource == null ? new List<IAppointment>() : AppointmentsSource.OfType<IAppointment>().ToList();
            var first = range.Start.AddDays(-(((int)range.Start.DayOfWeek - (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek + 7) % 7));
            var slots = month
                ? Enumerable.Range(0, 42).Select(i => first.AddDays(i)).Select(day => new Slot(day, day.AddDays(1)))
                : Enumerable.Range(0, (int)((range.End - range.Start).Ticks / RowLength.Ticks)).Select(i => range.Start.AddTicks(RowLength.Ticks * i)).Select(row => new Slot(row, row + RowLength));
            _title.Text = month ? CurrentDate.ToString("Y") : CurrentDate.ToString("D");
            var panel = month ? (Panel)new UniformGrid { Columns = 7 } : new StackPanel();
            if (month)
            {
                for (var i = 0; i < 7; i++)
                {
                    panel.Children.Add(new TextBlock { Text = first.AddDays(i).ToString("ddd"), HorizontalAlignment = HorizontalAlignment.Center });
                }
            }
            foreach (var slot in slots)
            {
                var cell = new StackPanel { Orientation = month ? Orientation.Vertical : Orientation.Horizontal };
                cell.Children.Add(new TextBlock { Text = month ? slot.Start.Day.ToString() : slot.Start.ToString("t"), MinWidth = 50 });
                foreach (var appointment in appointments.Where(a => a.Start >= slot.Start && a.Start < slot.End))
                {
                    cell.Children.Add(new Border
                    {
                        Tag = appointment,
                        Margin = new Thickness(2, 1, 2, 1),
                        Padding = new Thickness(3, 0, 3, 0),
                        Background = appointment == CurrentAppointment ? Brushes.LightSkyBlue : Brushes.LightGray,
                        Child = new TextBlock { Text = month ? appointment.Subject : string.Format("{0:t}-{1:t} {2}", appointment.Start, appointment.End, appointment.Subject) }
                    });
                }
                panel.Children.Add(new Border
                {
                    Tag = slot,
                    MinHeight = month ? 70 : 20,
                    BorderBrush = Brushes.Gainsboro,
                    BorderThickness = new Thickness(0, 0, 1, 1),
                    Background = SelectedSlot != null && SelectedSlot.Start.Date == slot.Start.Date && (month || SelectedSlot.Start == slot.Start) ? Brushes.LightYellow : Brushes.White,
                    Child = cell
                });
            }
            _body.Content = panel;
        }

        /// <summary>The element under the given one, itself included, whose Tag is a T.</summary>
        private FrameworkElement Find<T>(object source)
        {
            for (var visual = source as Visual; visual != null && visual != this; visual = VisualTreeHelper.GetParent(visual) as Visual)
            {
                var element = visual as FrameworkElement;
                if (element != null && element.Tag is T)
                {
                    return element;
                }
            }
            return null;
        }

        private void Select(IAppointment appointment)
        {
            var old = CurrentAppointment;
            if (old == appointment)
            {
                return;
            }
            SetCurrentValue(CurrentAppointmentProperty, appointment);
            Refresh();
            var handler = AppointmentSelectionChanged;
            if (handler != null)
            {
                handler(this, new SelectionChangedEventArgs(Selector.SelectionChangedEvent,
                    old == null ? new object[0] : new object[] { old }, appointment == null ? new object[0] : new object[] { appointment }));
            }
        }

        /// <summary>The selected appointment is deselected once it has left the source.</summary>
        private void DeselectRemoved()
        {
            if (CurrentAppointment != null && (AppointmentsSource == null || !AppointmentsSource.Cast<object>().Contains(CurrentAppointment)))
            {
                Select(null);
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            var slot = Find<Slot>(e.OriginalSource);
            if (slot == null)
            {
                return;
            }
            Focus();
            var appointment = Find<IAppointment>(e.OriginalSource);
            _pressed = appointment == null ? null : (IAppointment)appointment.Tag;
            _pressedAt = e.GetPosition(this);
            SetCurrentValue(SelectedSlotProperty, (Slot)slot.Tag);
            if (_pressed != null)
            {
                Select(_pressed);
            }
        }

        /// <summary>Past the system drag distance, the pressed appointment is dragged when the
        /// behaviour lets it start.</summary>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (_pressed == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            if (!RadDragAndDropManager.IsPastDragDistance(e.GetPosition(this) - _pressedAt))
            {
                return;
            }
            var appointment = _pressed;
            _pressed = null;
            var dragged = new IOccurrence[] { appointment };
            if (!Behavior.CanStartDrag(new DragDropState { Appointment = appointment, DraggedAppointments = dragged, SourceAppointmentsSource = AppointmentsSource }))
            {
                return;
            }
            var payload = new ScheduleViewDragDropPayload(AppointmentsSource, appointment, dragged);
            RadDragAndDropManager.DoDragDrop(this, new DataObject(ScheduleViewDragDropPayload.PayloadFormat, payload));
            DeselectRemoved();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            var appointment = CurrentAppointment;
            if (e.Key != Key.Delete || appointment == null)
            {
                return;
            }
            var deleting = new AppointmentDeletingEventArgs { Appointment = appointment };
            var handler = AppointmentDeleting;
            if (handler != null)
            {
                handler(this, deleting);
            }
            var source = AppointmentsSource as IList;
            if (!deleting.Cancel && !deleting.Handled && source != null)
            {
                source.Remove(appointment);
            }
            DeselectRemoved();
            e.Handled = true;
        }

        /// <summary>The drop time is the point under the mouse in a day row, snapped, or the day of a
        /// month cell. Appointments of this or another schedule view are moved; other data is turned
        /// into new appointments.</summary>
        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            var target = Find<Slot>(e.OriginalSource);
            if (target == null || AppointmentsSource == null)
            {
                return;
            }
            var slot = (Slot)target.Tag;
            var start = slot.Start;
            if (!(Definition is MonthViewDefinition))
            {
                var underMouse = slot.Start.AddTicks((long)(RowLength.Ticks * e.GetPosition(target).Y / target.ActualHeight));
                start = (SnapBehavior ?? new DefaultSnapBehavior()).SnapStart(new SnapData { SlotDuration = RowLength }, underMouse);
            }
            var payload = e.Data.GetData(ScheduleViewDragDropPayload.PayloadFormat) as ScheduleViewDragDropPayload;
            if (payload != null)
            {
                Move(payload, start);
            }
            else
            {
                Create(Behavior.ConvertDraggedData(e.Data), start);
            }
            e.Handled = true;
        }

        private void Move(ScheduleViewDragDropPayload payload, DateTime start)
        {
            var appointment = payload.DraggedAppointment as IAppointment;
            if (appointment == null)
            {
                return;
            }
            var dragged = payload.DraggedAppointments.ToList();
            var state = new DragDropState
            {
                Appointment = appointment,
                DraggedAppointments = dragged,
                DestinationSlots = dragged.Select(x => new Slot(start + (x.Start - appointment.Start), start + (x.End - appointment.Start))).ToList(),
                SourceAppointmentsSource = payload.SourceAppointmentsSource,
                DestinationAppointmentsSource = AppointmentsSource
            };
            var editing = new AppointmentEditingEventArgs { Appointment = appointment };
            var handler = AppointmentEditing;
            if (handler != null)
            {
                handler(this, editing);
            }
            if (editing.Cancel || !Behavior.CanDrop(state))
            {
                return;
            }
            Behavior.Drop(state);
            var saving = AppointmentSaving;
            if (saving != null)
            {
                saving(this, new AppointmentSavingEventArgs { Appointment = appointment });
            }
            Refresh();
        }

        /// <summary>Each dragged occurrence becomes a new appointment of the source's item type
        /// (CopyFrom), placed one after another from the drop time.</summary>
        private void Create(IEnumerable<IOccurrence> occurrences, DateTime start)
        {
            var created = new List<IAppointment>();
            var slots = new List<Slot>();
            foreach (var occurrence in (occurrences ?? new IOccurrence[0]).OfType<IAppointment>())
            {
                var appointment = NewAppointment();
                appointment.CopyFrom(occurrence);
                created.Add(appointment);
                var end = start + occurrence.Duration();
                slots.Add(new Slot(start, end));
                start = end;
            }
            if (created.Count == 0)
            {
                return;
            }
            var creating = new AppointmentCreatingEventArgs();
            var handler = AppointmentCreating;
            if (handler != null)
            {
                handler(this, creating);
            }
            var state = new DragDropState { Appointment = created.FirstOrDefault(), DraggedAppointments = created, DestinationSlots = slots, DestinationAppointmentsSource = AppointmentsSource };
            if (creating.Cancel || !Behavior.CanDrop(state))
            {
                return;
            }
            Behavior.Drop(state);
            foreach (var appointment in created.Where(a => AppointmentsSource.Cast<object>().Contains(a)))
            {
                var createdHandler = AppointmentCreated;
                if (createdHandler != null)
                {
                    createdHandler(this, new AppointmentCreatedEventArgs { CreatedAppointment = appointment });
                }
            }
        }

        /// <summary>An appointment of the item type the source holds, or a plain one.</summary>
        private IAppointment NewAppointment()
        {
            var type = AppointmentsSource.GetType().GetInterfaces()
                .Where(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                .Select(x => x.GetGenericArguments()[0])
                .FirstOrDefault(x => typeof(IAppointment).IsAssignableFrom(x) && !x.IsAbstract && !x.IsInterface);
            return type != null ? (IAppointment)Activator.CreateInstance(type) : new Appointment();
        }
    }

    public abstract class ViewDefinitionBase
    {
        public DateTimeInterval SmallChangeInterval { get; set; }

        /// <summary>The span this view shows for the given current date.</summary>
        protected internal abstract Slot GetVisibleRange(DateTime currentDate);

        /// <summary>The current date moved on (or back) by whole views.</summary>
        protected internal abstract DateTime Move(DateTime currentDate, int steps);
    }

    public class DayViewDefinition : ViewDefinitionBase
    {
        protected internal override Slot GetVisibleRange(DateTime currentDate)
        {
            return new Slot(currentDate.Date, currentDate.Date.AddDays(1));
        }

        protected internal override DateTime Move(DateTime currentDate, int steps)
        {
            return currentDate.AddDays(steps);
        }
    }

    public class MonthViewDefinition : ViewDefinitionBase
    {
        protected internal override Slot GetVisibleRange(DateTime currentDate)
        {
            var first = new DateTime(currentDate.Year, currentDate.Month, 1);
            return new Slot(first, first.AddMonths(1));
        }

        protected internal override DateTime Move(DateTime currentDate, int steps)
        {
            return currentDate.AddMonths(steps);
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
