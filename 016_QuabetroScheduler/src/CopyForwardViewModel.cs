/*
 * Dialog model for copying a date range of schedules forward: the user sets a source range, a
 * target start and a number of iterations. Every property setter re-raises CanExecuteChanged, so
 * Accept is enabled only while CanCopyForward holds. On Accept, ValidateForCopyForward asks the
 * schedule controller whether the copies could create a conflict. It then either shows a
 * translated message through CopyForwardParamsError or closes the dialog with true. Cancel closes
 * it with false.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using Quabetro.Infrastructure;
using Quabetro.Model.Contracts;
using Microsoft.Practices.Prism.Commands;

namespace Quabetro.Scheduler
{
    [Export]
    internal class CopyForwardViewModel : DialogViewModel
    {
        private readonly DelegateCommand _acceptCommand;
        private readonly DelegateCommand _cancelCommand;
        [Import] private IScheduleController _scheduleController;
        private DateTime? _rangeStartDate;
        private DateTime? _rangeEndDate;
        private DateTime? _startDateTime;
        private int _iterations;
        private string _copyForwardParamsError;

        public CopyForwardViewModel()
        {
            _cancelCommand = new DelegateCommand(() => CloseWindow(false));
            _acceptCommand = new DelegateCommand(ValidateForCopyForward, CanCopyForward);
        }

        [Import(typeof(CopyForward))]
        public override FrameworkElement View { get; set; }

        public override string TitleKey { get { return "CopyForwardDialogKey"; } }

        public DelegateCommand CancelCommand { get { return _cancelCommand; } }

        public DelegateCommand AcceptCommand { get { return _acceptCommand; } }

        private bool CanCopyForward()
        {
            // The range check compares dates only, while the target start is compared with the
            // full RangeEndDate value; for example, range 1–7 March with start 8 March 09:00
            // passes.
            return Iterations > 0 && RangeStartDate.HasValue && RangeEndDate.HasValue &&
                RangeEndDate.Value.Date >= RangeStartDate.Value.Date && StartDateTime.HasValue && StartDateTime.Value > RangeEndDate.Value;
        }

        private void ValidateForCopyForward()
        {
            // Clears the previous message first, so an earlier error is gone before this attempt
            // is checked.
            CopyForwardParamsError = string.Empty;
            // The upper limit of 999 is checked only here, so 1000 enables Accept but then shows
            // this error.
            if(Iterations < 0 || Iterations > 999)
            {
                CopyForwardParamsError = Translate("CopyForward_IterationsOutOfRange");
                return;
            }

            // Gap in whole days, cut toward zero: a start of 10 March 12:00 after a range end of 7
            // March 00:00 is 3.5 days, so the gap is 3.
            var gap = (int)(StartDateTime.GetValueOrDefault() - RangeEndDate.GetValueOrDefault()).TotalDays;
            bool nothingToCopy;
            // The range end is passed through EndOfDay before the call; nothingToCopy is reported
            // through the out parameter.
            var works = _scheduleController.CopyRangeCouldNotCreateConflict(RangeStartDate.GetValueOrDefault(), 
                RangeEndDate.GetValueOrDefault().EndOfDay(), Iterations, gap, out nothingToCopy);
            // The empty-template case is tested before the conflict case, so an empty range
            // reports that and not a conflict.
            if(nothingToCopy)
            {
                CopyForwardParamsError = Translate("CopyForward_EmptyTemplate");
                return;
            }
            if(!works)
            {
                CopyForwardParamsError = Translate("CopyForward_AlertConflict");
                return;
            }
            CloseWindow(true);
        }

        public DateTime? RangeStartDate
        {
            get { return _rangeStartDate; }
            set
            {
                // The equality guard stops repeated notifications and command re-evaluation when
                // the value has not changed.
                if(_rangeStartDate == value) return;

                _rangeStartDate = value;
                RaisePropertyChanged("RangeStartDate");
                _acceptCommand.RaiseCanExecuteChanged();
            }
        }

        public DateTime? RangeEndDate
        {
            get { return _rangeEndDate; }
            set
            {
                if(_rangeEndDate == value) return;

                _rangeEndDate = value;
                RaisePropertyChanged("RangeEndDate");
                _acceptCommand.RaiseCanExecuteChanged();
            }
        }

        public DateTime? StartDateTime
        {
            get { return _startDateTime; }
            set
            {
                if(_startDateTime == value) return;

                _startDateTime = value;
                RaisePropertyChanged("StartDateTime");
                _acceptCommand.RaiseCanExecuteChanged();
            }
        }

        public int Iterations
        {
            get { return _iterations; }
            set
            {
                if(_iterations == value) return;

                _iterations = value;    
                RaisePropertyChanged("Iterations");
                _acceptCommand.RaiseCanExecuteChanged();
            }
        }

        public string CopyForwardParamsError
        {
            get { return _copyForwardParamsError; }
            set
            {
                // No equality guard here, so every assignment also raises
                // HasCopyForwardParamsError, and the error area stays in sync.
                _copyForwardParamsError = value;
                RaisePropertyChanged("CopyForwardParamsError");
                RaisePropertyChanged("HasCopyForwardParamsError");
            }
        }

        public bool HasCopyForwardParamsError { get { return !string.IsNullOrEmpty(CopyForwardParamsError); } }
    }
}
