/*
 * Code-behind that links the RadScheduleView and the media ListView to the SchedulerViewModel
 * taken from DataContext. Each appointment's UniqueId holds, as a string, the integer id returned
 * by the view model when the item was added. Delete and Update parse that id back. Editing is a
 * two-step path: AppointmentEditing records the old start and end, then AppointmentSaving either
 * rejects a move that would collide and restores those times, or passes the new start to the view
 * model. Built-in dialogs are suppressed except the EditRecurrenceName mode.
 */
using System;
using System.Linq;
using System.Windows;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Input;
using Quabetro.Infrastructure;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace Quabetro.Scheduler
{
  [Export]
  public partial class Scheduler
  {
    [Import] private ILogger _logger;

    private SchedulerViewModel _viewModel;
    private DateTime? _oldEndTime;
    private DateTime? _oldStartTime;

    public Scheduler()
    {
      InitializeComponent();
      DataContextChanged += OnDataContextChanged;
      media.AllowDrop = false;
    }
    /// <summary>
    /// Deletes the appointment dragged out of the schedule view through the view model by its parsed
    /// id. Drag data that carries no Appointment is ignored.
    /// </summary>
    private void KillAppointment(object sender, DragEventArgs args)
    {
      var item = (args.Data.GetData(ScheduleViewDragDropPayload.PayloadFormat) as ScheduleViewDragDropPayload)?.DraggedAppointment as Appointment;
      if (item == null) return;
      _viewModel.Delete(int.Parse(item.UniqueId));
    }
    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
    {
      _viewModel = (SchedulerViewModel) DataContext;
      // The fill interval comes from the Tag string of the selected FillModeCB item, so the combo
      // box needs a selection before the DataContext is set.
      _viewModel.FillInterval = Int32.Parse((string)((ComboBoxItem)FillModeCB.SelectedItem).Tag);
    }
    private void ScheduleViewAppointmentCreated(object sender, AppointmentCreatedEventArgs e)
    {
      var selectedItem = (Film)media.SelectedItem;

      // bz #5314
      // this workarounds a quick hack in TelerikValueConverter.cs to fix a bug
      if( selectedItem == null || selectedItem.Subject != e.CreatedAppointment.Subject)
        selectedItem = media.Items.Cast<Film>().First(x => x.Subject == e.CreatedAppointment.Subject);
      
      // The view model's id is stored on the created appointment so that later deletes and saves
      // can find the item again.
      int id = _viewModel.AddScheduledItem(selectedItem.Content, e.CreatedAppointment.Start);
      ((Appointment)e.CreatedAppointment).UniqueId = id.ToString();
    }
    /************************************************************************
     * from:   http://www.telerik.com/help/silverlight/schedule-unbound-binding-appointments.html
     ***********************************************************************/
    private void ScheduleViewAppointmentDeleting(object sender, AppointmentDeletingEventArgs e)
    {
      // Only ScheduledContent items are removed through the view model. The event is then marked
      // handled.
      var appt = e.Appointment as ScheduledContent;
      if (appt == null) return;

      _viewModel.Delete(int.Parse(appt.UniqueId));
      e.Handled = true;
    }
    private void ScheduleViewShowDialog(object sender, ShowDialogEventArgs e)
    {
      var model = e.DialogViewModel as AppointmentDialogViewModel;
      if(model == null) return;

      // Every dialog except the EditRecurrenceName mode is cancelled.
      if(model.ViewMode != AppointmentViewMode.EditRecurrenceName)
        e.Cancel = true;
    }
    private void ScheduleViewAppointmentEditing(object sender, AppointmentEditingEventArgs e)
    {
      var appt = (Appointment)e.Appointment;
      // Snapshot of the times before the edit, used by AppointmentSaving to test collisions and to
      // roll back.
      _oldStartTime = appt.Start;
      _oldEndTime = appt.End;
    }
    private void ListViewSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      _viewModel.RemoveSelectedContent(e.RemovedItems);
      _viewModel.AddSelectedContent(e.AddedItems);
    }
    private void FillModeCB_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Selection events can fire before the DataContext exists, so they are ignored until a view
      // model is present.
      if (_viewModel == null) return;
      var selectedItem = (ComboBoxItem) e.AddedItems[0];
      _viewModel.FillInterval = int.Parse(selectedItem.Tag.ToString());
    }
    private void cboZoom_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (_viewModel == null) return;
      var interval = Convert.ToDouble(((ComboBoxItem) e.AddedItems[0]).Tag);
      // The step grows to the Tag times 1.5, rounded up, as the first DateTimeInterval argument.
      // For example, a Tag of 1 gives 2, and a Tag of 3 gives 4.5, which becomes 5.
      ScheduleView.ActiveViewDefinition.SmallChangeInterval = new DateTimeInterval(Convert.ToInt32(Math.Ceiling(interval * 1.5 )), 0, 0, 0);
    }
    /************************************************************************
    * from:   http://www.telerik.com/help/silverlight/scheduleview-editing-appointments.html
    ***********************************************************************/
    private void ScheduleViewAppointmentSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      _viewModel.RemoveSelectedAppointment(e.RemovedItems);
      _viewModel.AddSelectedAppointment(e.AddedItems);
    }
    private void ScheduleViewAppointmentSaving(object sender, AppointmentSavingEventArgs e)
    {
      var appointment = (ScheduledContent)e.Appointment;
      // Saves that come with no recorded old start are ignored.
      if (_oldStartTime.HasValue == false)
        return;

      // The old start ticks identify the item's original slot, and the new start and end are the
      // proposed slot.
      if (_viewModel.ActionWouldCauseCollision(_oldStartTime.Value.Ticks, appointment.Start, appointment.End))
      {
        // The entry in AppointmentsSource with the same id gets its old times back. Start is set
        // first, because its setter recomputes End, and End is then set explicitly.
        var appt = ScheduleView.AppointmentsSource.Cast<ScheduledContent>().First(a => a.UniqueId == appointment.UniqueId);
        appt.Start = _oldStartTime.Value;
        appt.End = _oldEndTime.Value;
        e.Handled = true;
        return;
      }
      else
      {
        // A UniqueId that does not parse as an integer is logged instead of updated.
        if( int.TryParse( appointment.UniqueId, out int uid ) )
          _viewModel.Update(uid, appointment.Start, _oldStartTime.Value.Ticks);
        else
            _logger.TraceError($"Can't parse {appointment.UniqueId} - error from bz = 3609");
      }
      // Clearing the snapshot means a later save without a new edit start is skipped.
      _oldStartTime = null;
    }
    private void ListViewItemMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      // A double-click on a media item adds it through the view model's parameterless overload.
      _viewModel.AddScheduledItem();
    }
  }
}
