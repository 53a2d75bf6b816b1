namespace Quabetro.Updater.Contracts
{
    /// <summary>
    /// The range of days and the format of an ExportSchedulePickerViewModel.
    /// </summary>
    public partial class ExportSchedulePicker
    {
        public ExportSchedulePicker()
        {
            InitializeComponent();
        }
    }
}
