/*
 * Dialog model that asks the user for a time of day. Accept is enabled only once SelectedTime has
 * a value, because its setter re-raises CanExecuteChanged, and Accept closes the dialog with true.
 * Cancel closes it with false. SelectedDate and Film are plain properties with no logic in this
 * class.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using Quabetro.Infrastructure;
using Microsoft.Practices.Prism.Commands;

namespace Quabetro.Scheduler
{
    public class EnterTimeViewModel : DialogViewModel
    {
        private readonly DelegateCommand _acceptCommand;
        private readonly DelegateCommand _cancelCommand;
        private TimeSpan? _selectedTime;

        public EnterTimeViewModel()
        {
            _cancelCommand = new DelegateCommand(() => CloseWindow(false));
            _acceptCommand = new DelegateCommand(() => CloseWindow(true), CanEnterTime);
        }

        [Import(typeof(EnterTime))]
        public override FrameworkElement View { get; set; }

        public override string TitleKey { get { return "EnterTimeDialogKey"; } }

        public DelegateCommand CancelCommand { get { return _cancelCommand; } }

        public DelegateCommand AcceptCommand { get { return _acceptCommand; } }

        public TimeSpan? SelectedTime
        {
            get { return _selectedTime; }
            set
            {
                // The guard skips the notification and the command refresh when the same time is
                // set again.
                if(_selectedTime == value) return;
                _selectedTime = value;
                RaisePropertyChanged("SelectedTime");
                _acceptCommand.RaiseCanExecuteChanged();
            }
        }

        public DateTime SelectedDate { get; set; }

        internal Film Film { get; set; }

        private bool CanEnterTime()
        {
            // Any time value is accepted, including zero.
            return SelectedTime.HasValue;
        }
    }
}
