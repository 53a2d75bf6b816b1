using System;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Quabetro.Infrastructure;

namespace Quabetro.Updater.Contracts
{
    /// <summary>
    /// Dialog asking for a range of days; the caller names its title.
    /// </summary>
    public class DateRangePickerViewModel : DialogViewModel
    {
        private readonly string _titleKey;
        private readonly DelegateCommand _acceptCommand;
        private readonly DelegateCommand _cancelCommand;
        private DateTime? _rangeStartDate;
        private DateTime? _rangeEndDate;

        public DateRangePickerViewModel(string titleKey) : this(titleKey, new DateRangePicker())
        {
        }

        protected DateRangePickerViewModel(string titleKey, FrameworkElement view)
        {
            _titleKey = titleKey;
            _cancelCommand = new DelegateCommand(() => CloseWindow(false));
            _acceptCommand = new DelegateCommand(() => CloseWindow(true));
            View = view;
        }

        public override string TitleKey { get { return _titleKey; } }

        public DelegateCommand AcceptCommand { get { return _acceptCommand; } }

        public DelegateCommand CancelCommand { get { return _cancelCommand; } }

        public DateTime? RangeStartDate
        {
            get { return _rangeStartDate; }
            set
            {
                _rangeStartDate = value;
                RaisePropertyChanged("RangeStartDate");
            }
        }

        public DateTime? RangeEndDate
        {
            get { return _rangeEndDate; }
            set
            {
                _rangeEndDate = value;
                RaisePropertyChanged("RangeEndDate");
            }
        }
    }
}
