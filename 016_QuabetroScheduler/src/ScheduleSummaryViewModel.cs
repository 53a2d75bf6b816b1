/*
 * Holds the data behind the summary view. That data is a set of all-day appointments, each giving
 * how many schedules fall on a day, plus the list of schedules for one chosen day.
 * LoadSummaryAndDailyDetail rebuilds both from the imported schedule controller, while
 * LoadDailyDetail rebuilds only the day list. _lastLoadedDate records the last day loaded, so
 * activation reloads only when it differs from CurrentDate. Imports, hash-changing content edits
 * and CurrentDate changes also trigger reloads.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Quabetro.Infrastructure;
using Quabetro.Model.Contracts;
using Quabetro.Scheduler.Contracts;
using Microsoft.Practices.Prism;
using Telerik.Windows.Controls.ScheduleView;

namespace Quabetro.Scheduler
{
	[Export]
	[ViewExport(
		Id = "E62404C9-7B12-468C-8BCB-85DC3D625CED", 
		ParentId = "4E5AD620-B650-4DE7-A3C1-6A805D9A93D5", 
		RegionName = "MainNavigationRegion", 
		TitleKey = "ScheduleSummaryTitleKey", 
		Index = "0",
		ImageUri = "pack://application:,,,/Quabetro.Scheduler;component/Resources/Movies-64.png")] 
	internal class ScheduleSummaryViewModel : ViewModel, IActiveAware
	{
		[Import]
		private ISchedulerImport _importer;

		[Import]
		private IScheduleController _scheduleController;

		[Import]
		private IContentController _contentController;

		private readonly ObservableCollection<ISchedule> _appointmentSummary = new ObservableCollection<ISchedule>();
		private readonly ObservableCollection<IAppointment> _appointments = new ObservableCollection<IAppointment>();

		private DateTime _currentDate;

		private bool _isActive;
		/// <summary>
		/// DateTime.MaxValue serves as a "nothing loaded" marker that differs from any CurrentDate,
		/// so the first activation always loads.
		/// </summary>
		private DateTime _lastLoadedDate = DateTime.MaxValue;

		[Import(typeof(ScheduleSummary))]
		public override System.Windows.FrameworkElement View
		{
			get; set;
		}

		public DateTime CurrentDate
		{
			get { return _currentDate; }
			set
			{
				if (_currentDate == value)
				{
					return;
				}
				
				_currentDate = value;
				// SetSelectedSlot casts View to ScheduleSummary, so this setter needs View
				// imported and of that type.
				LoadSummaryAndDailyDetail(value);
				SetSelectedSlot(value);
				RaisePropertyChanged("CurrentDate");
			}
		}

		public ObservableCollection<ISchedule> AppointmentSummary
		{
			get { return _appointmentSummary; }
		}

		public ObservableCollection<IAppointment> Appointments
		{
			get { return _appointments; }
		}

		protected override void OnImportsDone()
		{
			_importer.ScheduleImported += (x, y) =>
			{
				// The reload changes bound collections, so it is handed to
				// DispatcherHelper.CheckBeginInvokeOnUI instead of running inside the import
				// event.
				DispatcherHelper.CheckBeginInvokeOnUI(() => LoadSummaryAndDailyDetail(CurrentDate));
			};

			// Resetting _lastLoadedDate marks the data stale so that the next activation rebuilds the month.
			_scheduleController.ScheduleEdited += (x,y) => _lastLoadedDate = DateTime.MaxValue;
			
			base.OnImportsDone();

			_contentController.ContentEdited += HandleContentEdited;
		}

		private void HandleContentEdited(object sender, ContentEditedEventArgs e)
		{
			// for when HA completest setsthe hash - we load the schedule window so that the dates can be 
			// colored correctly
			if (e.EditType == EditType.ContentFileHashChanged)
			{
				// Reloads around the current clock time rather than CurrentDate, and leaves
				// CurrentDate unchanged.
				DispatcherHelper.CheckBeginInvokeOnUI(() => LoadSummaryAndDailyDetail(DateTime.Now));
			}
		}

		public void LoadDailyDetail(DateTime date)
		{
			AppointmentSummary.Clear();
			DateTime day = date.Date;
			// The controller is queried for the range date to date, then filtered again by
			// StartOn's calendar day, so only schedules starting that day are listed.
			// _lastLoadedDate keeps date as passed, time part included.
			foreach(var item in _scheduleController.GetSchedulesByDayRange(date, date))
			{
				if (item.StartOn.Date == day)
				{
					AppointmentSummary.Add(item);
				}
			}

			_lastLoadedDate = date;
		}

		public void LoadSummaryAndDailyDetail(DateTime date)
		{
			Appointments.Clear();
			// Each MonthlyGrouping becomes one all-day appointment whose subject is the translated
			// ItemCountFormatString filled with the group's Count.
			foreach (var item in _scheduleController.PartitionDayByCount(date))
			{
				Appointments.Add(ToAppointment(item));
			}

			LoadDailyDetail(date);
		}

		private void SetSelectedSlot(DateTime date)
		{
			((ScheduleSummary) View).Summary.SelectedSlot = new Slot(date, date.AddDays(1).AddSeconds(-1));
		}

		private IAppointment ToAppointment(MonthlyGrouping schedule)
		{
			var appointment = new Appointment();
			appointment.Subject = string.Format(Translate("ItemCountFormatString"), schedule.Count);
			appointment.IsAllDayEvent = true;
			appointment.Start = schedule.Date;
			appointment.End = schedule.Date.EndOfDay();
			return appointment;
		}

		public bool IsActive 
		{
			get { return _isActive; }
			set
			{
				if (_isActive == value)
				{
					return;
				}

				_isActive = value;

				// A click on another day in the view also sets _lastLoadedDate away from
				// CurrentDate, so the next activation reloads.
				if (_isActive && _lastLoadedDate != CurrentDate)
				{
					// bizarrely this is okay to do - builds this every time but whatever
					LoadSummaryAndDailyDetail(CurrentDate);
				}

				if (IsActiveChanged != null)
				{
					IsActiveChanged(this, EventArgs.Empty);
				}

			}
		}
		public event EventHandler IsActiveChanged;	
	}
}
