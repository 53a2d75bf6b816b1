namespace Quabetro.Updater.Contracts
{
    /// <summary>
    /// Dialog asking for the range of days to export and the format; the folder is chosen before.
    /// </summary>
    public class ExportSchedulePickerViewModel : DateRangePickerViewModel
    {
        private ScheduleExportType _exportType;

        public ExportSchedulePickerViewModel(string titleKey, string destinationRootPath) : base(titleKey, new ExportSchedulePicker())
        {
            DestinationRootPath = destinationRootPath;
        }

        public string DestinationRootPath { get; private set; }

        public ScheduleExportType ExportType
        {
            get { return _exportType; }
            set
            {
                _exportType = value;
                RaisePropertyChanged("ExportType");
            }
        }
    }
}
