namespace Quabetro.Updater.Contracts
{
    /// <summary>
    /// The range of days of a DateRangePickerViewModel.
    /// </summary>
    public partial class DateRangePicker
    {
        public DateRangePicker()
        {
            InitializeComponent();
        }
    }
}
