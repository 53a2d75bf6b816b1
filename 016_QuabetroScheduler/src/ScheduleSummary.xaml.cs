/*
 * Code-behind for a read-only month summary schedule view. It cancels every create, edit, delete
 * and dialog request from the schedule control. It turns clicks, navigation and appointment
 * selection into calls to the view model's LoadDailyDetail for a single day. The view model is
 * read from DataContext whenever that changes and is kept in a field that the later handlers use;
 * handlers that check IsActive do nothing while the view model is null or inactive.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quabetro.Infrastructure;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace Quabetro.Scheduler
{
	[Export]
	public partial class ScheduleSummary
	{
		private ScheduleSummaryViewModel _viewModel;

		public ScheduleSummary()
		{
			InitializeComponent();

			DataContextChanged += OnDataContextChanged;
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
		{
			// DataContext must be a ScheduleSummaryViewModel, because any other type makes this
			// cast throw. The first detail load uses the date the Summary control currently shows.
			_viewModel = (ScheduleSummaryViewModel)DataContext;
			_viewModel.LoadDailyDetail(Summary.CurrentDate);
		}

		private void SummaryAppointmentCreating(object sender, AppointmentCreatingEventArgs e)
		{
			e.Cancel = true;
		}

		private void SummaryAppointmentDeleting(object sender, AppointmentDeletingEventArgs e)
		{
			e.Cancel = true;
		}

		private void SummaryMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			var radScheduleView = sender as RadScheduleView;
			if (radScheduleView == null)
			{
				return;
			}

			if (radScheduleView.SelectedSlot == null)
			{
				return;
			}

			// SelectedSlot.Start is the start of the clicked slot, so a click loads that day's
			// schedules.
			_viewModel.LoadDailyDetail(radScheduleView.SelectedSlot.Start);
		}

		private void SummaryVisibleRangeChanged(object sender, EventArgs e)
		{
			if (null == _viewModel)
			{
				return;
			}

			if (!_viewModel.IsActive)
			{
				return;
			}

			var radScheduleView = sender as RadScheduleView;
			if (radScheduleView == null)
			{
				return;
			}

			DateTime currentDate = radScheduleView.CurrentDate;
			// Selects the whole current day, from midnight to one second before the next midnight
			// (00:00:00 to 23:59:59), so the highlighted slot and the loaded detail match.
			radScheduleView.SelectedSlot = new Slot(currentDate, currentDate.AddDays(1).AddSeconds(-1));
			_viewModel.LoadDailyDetail(radScheduleView.SelectedSlot.Start);
		}

		private void SummaryAppointmentEditing(object sender, AppointmentEditingEventArgs e)
		{
			e.Cancel = true;
		}

		private void SummaryShowDialog(object sender, ShowDialogEventArgs e)
		{
			if (e.DialogViewModel is ConfirmDialogViewModel)
			{
				e.DefaultDialogResult = false;
				e.Cancel = true;
			}
			
			e.Cancel = true;
		}

		private void SummaryAppointmentSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (null == _viewModel)
			{
				return;
			}

			if (!_viewModel.IsActive)
			{
				return;
			}

			var radScheduleView = sender as RadScheduleView;
			if (radScheduleView == null)
			{
				return;
			}

			IAppointment item = radScheduleView.CurrentAppointment;
			if (item == null)
			{
				return;
			}

			// Moving the control's CurrentDate to the appointment's calendar day brings that day
			// into view.
			radScheduleView.CurrentDate = item.Start.Date;
		}
	}
}
