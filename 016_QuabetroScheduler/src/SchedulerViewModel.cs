/*
 * Keeps a scheduling screen in step with the content and schedule controllers. It holds three
 * pieces of state: Media, the films provisioned for CurrentDate; Appointments, that day's schedule
 * entries; and _tree, an interval tree of their time spans that add and move operations check for
 * overlaps. Setting CurrentDate rebuilds all three. After that, events from the content
 * controller, the schedule controller and the importer patch them, and collection changes go
 * through the UI dispatcher. Most commands open a dialog view model with Prompt, and the matching
 * callback reads its answers back from the field that holds that dialog. Export writes a date
 * range as XML, CSV or iCalendar, and import checks a file's first lines and sends it down one of
 * two import paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using System.Xml.Serialization;
using Quabetro.Infrastructure;
using Quabetro.Model.Contracts;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Quabetro.Scheduler.Contracts;
using Microsoft.Win32;
using System.Windows.Forms;
using Quabetro.Shared.Advanced;
using Quabetro.Updater.Contracts;
using Telerik.Windows.Controls.ScheduleView;
using Telerik.Windows.Controls.ScheduleView.ICalendar;
using ImportSource = Quabetro.Scheduler.Contracts.ImportSource;

namespace Quabetro.Scheduler
{
    /// <summary>
    /// The exported class is composed by MEF, so the [Import] fields below are still null while the
    /// constructor runs. Code that needs them has to wait for OnImportsDone.
    /// </summary>
    [Export]
    [ViewExport(Id = "4E5AD620-B650-4DE7-A3C1-6A805D9A93D5", RegionName = "MainNavigationRegion", TitleKey = "SchedulerTitleKey", Index = "2", ImageUri = "pack://application:,,,/Quabetro.Scheduler;component/Resources/SchedulerMainNav.png")]
    internal class SchedulerViewModel : ViewModel
    {
        #region Field(s)

        /// <summary>
        /// Filled in by composition after construction. OnImportsDone is the first point where this
        /// field and the other imports can be used.
        /// </summary>
        [Import]
        private IScheduleController _scheduleController;

        [Import]
        private IContentController _contentController;

        [Import]
        private ISchedulerImport _schedulerImporter;

        [Import]
        private IScheduledConflictDisplayer _scheduledConflictDisplayer;

        [Import]
        private ScheduleImportMissingItemsEvent _schedulerImportMissingEvent;

        /// <summary>
        /// Each command is built once in the constructor. The three commands with can-execute
        /// predicates depend on the selection lists, so the Add/Remove selection methods below must
        /// raise RaiseCanExecuteChanged on them.
        /// </summary>
        private readonly DelegateCommand _copyForwardCommand;
        private readonly DelegateCommand _deleteScheduleCommand;
        private readonly DelegateCommand _exportToIcal;
        private readonly DelegateCommand _addAtSelectedTimeCommand;
        private readonly DelegateCommand _addToScheduleCommand;
        private readonly DelegateCommand _deleteSelectedCommand;
        private readonly DelegateCommand _importScheduleCommand;
        private readonly DelegateCommand _exportScheduleCommand;
        /// <summary>
        /// These four dialog view models hold a dialog's state between Prompt and its callback.
        /// Each callback reads the field again, so a field must not be replaced while its dialog is
        /// open.
        /// </summary>
        private CopyForwardViewModel _copyForwardViewModel;
        private EnterTimeViewModel _enterTimeViewModel;
        private DateRangePickerViewModel _dateRangePicker;
        private ExportSchedulePickerViewModel _exportSchedulePicker;
        private DateTime _currentDate;
        /// <summary>
        /// Appointments and Media are bound by the view and are only changed through the dispatcher
        /// when a handler may run off the UI thread.
        /// </summary>
        private readonly ObservableCollection<ScheduledContent> _appointments = new ObservableCollection<ScheduledContent>();
        private readonly ObservableCollection<Film> _media = new ObservableCollection<Film>();
        /// <summary>
        /// The view fills these selection lists through AddSelectedContent, RemoveSelectedContent,
        /// AddSelectedAppointment and RemoveSelectedAppointment.
        /// </summary>
        private readonly IList<Film> _selectedContent = new List<Film>();
        private readonly IList<IAppointment> _selectedAppointment = new List<IAppointment>();
        private ISchedule _existingCollision;
        private ISchedule _proposedCollision;
        /// <summary>
        /// The gap, in seconds, that CalculateNextStartTime adds after the previous end when no
        /// minute rounding applies.
        /// </summary>
        private const int DefaultGap = 1;
        /// <summary>
        /// Rebuilt on every CurrentDate set. Delete and Update hand back a tree that replaces this
        /// field, while Add changes it in place.
        /// </summary>
        private IntervalTree _tree;

        #endregion

        #region Constructor(s)

        public SchedulerViewModel()
        {
            _copyForwardCommand = new DelegateCommand(CopyForward);
            _deleteScheduleCommand = new DelegateCommand(Delete);
            // Deleting the chosen appointments and adding the chosen films are only enabled while
            // the matching selection list has items.
            _deleteSelectedCommand = new DelegateCommand(DeleteSelected, () => SelectedAppointments.Count > 0);
            _addAtSelectedTimeCommand = new DelegateCommand(AddAtSelectedTime, () => SelectedContentItems.Count > 0);
            // ExportToIcal and ExportScheduleCommand both run ExportSchedule, so either one opens
            // the folder picker and then lets the user choose a format.
            _exportToIcal = new DelegateCommand(ExportSchedule);
            _addToScheduleCommand = new DelegateCommand(AddScheduledItem, () => SelectedContentItems.Count > 0);
            _importScheduleCommand = new DelegateCommand(ImportSchedule);
            _exportScheduleCommand = new DelegateCommand(ExportSchedule);
        }

        #endregion

        public DelegateCommand ExportScheduleCommand
        {
            get
            {
                return _exportScheduleCommand;
            }
        }

        /// <summary>
        /// First step of export: pick a folder. Cancelling stops the flow. Otherwise the path goes
        /// into the picker dialog, whose result arrives in ExportSchedule(bool?).
        /// </summary>
        private void ExportSchedule()
        {
            string destinationRootPath;
            using (var dialog = new FolderBrowserDialog()) {
                dialog.Description = Translate("SchedulerViewModel.SelectFolder");  
                if(dialog.ShowDialog() != DialogResult.OK){return;}
                destinationRootPath = dialog.SelectedPath;
            }
            // The title key is passed as it is, not through Translate.
            _exportSchedulePicker = new ExportSchedulePickerViewModel(("Scheduler_ExportSchedule_Title"),destinationRootPath);
            Prompt(_exportSchedulePicker, ExportSchedule);
        }

        /// <summary>
        /// Only a true result goes on. A false or null result (dialog closed) does nothing, and a
        /// type the switch does not know is only logged.
        /// </summary>
        private void ExportSchedule(bool? dialogResult)
        {
            if (dialogResult != true)
            {
                return;
            }

            string destinationRootPath = _exportSchedulePicker.DestinationRootPath;
            ScheduleExportType exportType = _exportSchedulePicker.ExportType;

            switch (exportType)
            {
                case ScheduleExportType.Csv:
                    ExportScheduleToCsv(destinationRootPath);
                    break;
                case ScheduleExportType.Quabetro:
                    ExportScheduleForAnotherQuabetro(destinationRootPath);
                    break;
                case ScheduleExportType.Icalendar:
                    ExportScheduleToICalendar(destinationRootPath);
                    break;
                default:
                    Logger.TraceError("(ExportSchedule) Unknown export type received of " + exportType.ToString());
                    break;
            }
        }

        /// <summary>
        /// Writes the chosen day range as an XML array of QuabetroScheduleExport to a fixed file name,
        /// replacing any earlier file. Both range dates must be set; a missing one throws, and the
        /// exception is only logged.
        /// </summary>
        private void ExportScheduleForAnotherQuabetro(string destinationRootPath)
        {
            try
            {

                DateTime? startTime = _exportSchedulePicker.RangeStartDate;
                DateTime? endTime = _exportSchedulePicker.RangeEndDate;
                const string fileName = "ScheduleExport.xml";
                string location = Path.Combine(destinationRootPath, fileName);
                if (File.Exists(location))
                {
                    File.Delete(location);
                }

                using ( var writer = File.CreateText(location))
                {
                    // The range runs from midnight of the start date to the end date passed
                    // through EndOfDay. For a range of the 3rd to the 5th, that means every
                    // schedule from the 3rd at 00:00 through the end of the 5th.
                    ISchedule[] schedules = _scheduleController.GetSchedulesByDayRange(startTime.Value.Date, endTime.Value.EndOfDay()).ToArray();
                    List<QuabetroScheduleExport> exportItems = new List<QuabetroScheduleExport>();
                    foreach (var item in schedules)
                    {
                        // Each schedule becomes one plain record. StartAt is taken from StartOn,
                        // and the content's name, duration and hash code are copied across.
                        exportItems.Add(new QuabetroScheduleExport
                        {
                            ContentName = item.Content.Name,
                            DurationInSeconds = item.Content.DurationInSeconds,
                            EndAt = item.EndAt,
                            HashCode = item.Content.HashCode,
                            StartAt = item.StartOn,
                        });
                    }

                    var serializer = new XmlSerializer(typeof(QuabetroScheduleExport[]));
                    serializer.Serialize(writer, exportItems.ToArray());
                    writer.Flush();
                    writer.Close();
                }
                // The message is the translated text, a line break, and then the full file path.
                string alert = string.Format("{0}{1}{2}", Translate("SchedulerViewModel.ExportedAnotherQuabetro"),
                    Environment.NewLine, location);
                Alert(alert);
            }

            catch (Exception ex)
            {
                Logger.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Reads the first three lines to decide the file format. Files naming the
        /// QuabetroScheduleExport type are treated as this application's own export, and any other file
        /// goes to the other importer. Errors are logged and shown, never rethrown.
        /// </summary>
        private void ImportSchedule()
        {
            try
            {
                var openDialog = new Microsoft.Win32.OpenFileDialog
                {
                    CheckFileExists = true,
                    CheckPathExists = true,
                    Filter = "Contoso QUABETRO Schedule|*.xml",
                    Multiselect = false,
                    Title = Translate("Scheduler_ImportSchedule_Title")
                };

                bool? openDialogResult = openDialog.ShowDialog();

                if (openDialogResult != true)
                {
                    return;
                }
                string filePath = openDialog.FileName;
                ImportSource importSource;

                using (var file = new StreamReader(filePath))
                {
                    string firstLines = string.Empty;

                    // Reading three lines lets the check find the root element below an XML
                    // declaration. When the file is shorter, ReadLine returns null, which adds
                    // nothing to the string.
                    for (int i = 0; i < 3; i++)
                    {
                        firstLines += file.ReadLine();
                    }

                    // XmlSerializer names the root of a QuabetroScheduleExport array
                    // ArrayOfQuabetroScheduleExport, so this app's own export matches here. Any
                    // file whose first three lines lack that text, including other XML, goes to
                    // ImportFromGaltetecDrive.
                    importSource = firstLines.Contains("QuabetroScheduleExport") ? ImportSource.QuabetroFile : ImportSource.GaltetecDrivePlaylist;
                    file.Close();
                }

                if (importSource == ImportSource.QuabetroFile)
                {
                    ImportFromAnotherQuabetro(filePath);
                }
                else
                {
                    ImportFromGaltetecDrive(filePath);
                }
            }

            catch (Exception ex)
            {
                Logger.TraceError(string.Format("Error importing schedule manually -- Exception: {0}", ex));
                // The alert shows the whole exception text, not just its message.
                Alert(string.Format(Translate("SchedulerViewModel.ErrorImportingFormatString"), ex));
            }
        }

        private void ImportFromGaltetecDrive(string importFilePath)
        {
            using (Stream stream = File.OpenRead(importFilePath))
            {
                // The stream is closed before Import runs, so the items built here must not need
                // to read from it later.
                var itemsToImport = _schedulerImporter.CreateFromGaltetecDrive(stream);
                stream.Close();

                var result = _schedulerImporter.Import(itemsToImport);

                switch (result)
                {
                    case ImportResult.Imported:
                        Alert(Translate("SchedulerViewModel.DoneImporting"));
                        break;

                    // Only items whose conflict type is not None are shown, and at most ten of
                    // them. A missing StartTimeConflict becomes the default DateTime.
                    case ImportResult.ConflictsExist:
                        var conflicts =
                            itemsToImport.Where(x => x.ScheduleConflictType != ConflictTypes.None)
                                .Select(x => new ScheduleError(x.Description, x.StartAt, x.StartTimeConflict.GetValueOrDefault())).Take(10).Cast<IConflictDescription>().ToArray();

                        _scheduledConflictDisplayer.Show(conflicts);
                        break;

                    case ImportResult.NothingToImport:
                        Alert(Translate("NoItemsToImport"));
                        break;

                    case ImportResult.LocalFilmsNotExtant:
                        Alert(Translate("ScheduleViewModel_GaltetecScheduleNotImportedFilmsNotExtant"));
                        break;

                    // Any other result value is treated as success.
                    default: //Success
                        Alert(Translate("ImportSuccess"));
                        break;
                }
            }
        }

        /// <summary>
        /// Imports a schedule written by ExportScheduleForAnotherQuabetro. Every hash code must exist in
        /// local content; otherwise the names of the missing items are listed and nothing is
        /// imported.
        /// </summary>
        private void ImportFromAnotherQuabetro(string importFilePath)
        {
            using (Stream stream = File.OpenRead(importFilePath))
            {
                var serializer = new XmlSerializer(typeof (QuabetroScheduleExport[]));
                // This reader refuses DTDs and resolves no external references, so a DTD in the
                // file makes Deserialize throw. ImportSchedule then catches the error and reports
                // it.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                var itemsToImport = (QuabetroScheduleExport[])serializer.Deserialize(XmlReader.Create(stream, settings));
                stream.Close();

                // An empty or null array stops the import with a message.
                if (itemsToImport == null || !itemsToImport.Any())
                {
                    Alert(Translate("Scheduler_Import_NothingToImport"));
                    return;
                }

                // Items without a hash code only cause an alert, and the import goes on to the
                // hash check.
                if (itemsToImport.Any(x => string.IsNullOrEmpty(x.Hashcode)))
                {
                    Alert(Translate("ScheduleImport_MissingHashCodes"));
                }

                //check hashes
                string[] quabetroHashes = _contentController.GetAllContent().Select(x => x.HashCode).ToArray();
                // Each imported hash is looked up in the local hash list. A hash that appears
                // several times and is missing adds its first matching item once per occurrence,
                // which is why the names are de-duplicated below.
                string[] importedHashcodes = itemsToImport.Select(x => x.Hashcode).ToArray();
                var missingHashes = new List<QuabetroScheduleExport>();
                foreach (string hash in importedHashcodes)
                {
                    if (quabetroHashes.Contains(hash))
                    {
                        continue;
                    }
                    QuabetroScheduleExport first = itemsToImport.Where(x => x.HashCode == hash).First();
                    
                    missingHashes.Add(first);
                }

                // A single missing hash stops the whole import. Nothing is imported, and the user
                // sees the list of names.
                if (missingHashes.Any())
                {
                    string alert = Translate("Scheduler_Import_HashesNotFound_Header");
                   
                    alert += "\r\n\r\n";
                    //remove dupes
                    var missingNames = new List<string>();
                    foreach (var missingHash in missingHashes)
                    {
                        string description = missingHash.Description;
                        if (!missingNames.Contains(description))
                            missingNames.Add(description);
                    }
                        
                    // Each distinct description is added after the header and a blank line, ending
                    // in CRLF. For names A and B the result is header, CRLF, CRLF, "A", CRLF, "B",
                    // CRLF.
                    alert = missingNames.Aggregate(alert, (current, c) => current + (c + "\r\n"));

                    Alert(alert);
                    return;
                }
                var result = _schedulerImporter.Import(itemsToImport);
                
                switch (result)
                {
                    case ImportResult.Imported:
                        Alert(Translate("SchedulerViewModel.DoneImporting"));
                        break;

                    case ImportResult.ConflictsExist:
                        
                        var conflicts =
                            itemsToImport.Where(x => x.ScheduleConflictType != ConflictTypes.None)
                                .Select(x => new ScheduleError(x.Description, x.StartAt, x.StartTimeConflict.GetValueOrDefault())).Take(10).Cast<IConflictDescription>().ToArray();

                        _scheduledConflictDisplayer.Show(conflicts);
                        break;

                    case ImportResult.NothingToImport:
                        Alert(Translate("NoItemsToImport"));
                        break;

                    // No alert is shown for this result. ShowMissing, subscribed to the
                    // missing-items event in OnImportsDone, is the code that lists missing ids.
                    case ImportResult.LocalFilmsNotExtant:
                        break;

                    default: //Success
                        Alert(Translate("ImportSuccess"));
                        break;
                }
            }
        }

        /// <summary>
        /// When ids are given, it shows them in a dialog with no callback. Otherwise it logs a
        /// warning, and it throws only while a debugger is attached.
        /// </summary>
        private void ShowMissing(IEnumerable<int> missing)
        {
            if (!missing.IsNullOrEmpty())
            {
                var viewModel = new MissingImportViewModel(missing);
                Prompt(viewModel, null);
                return;
            }

            Logger.TraceWarning("We have ImportResult.LocalFilmsNotExtant but no ids");
            if (Debugger.IsAttached)
            {
                throw new Exception("No missing film ids");
            }
        }

        /// <summary>
        /// Note: This property is overidden by a [import] attribute
        /// </summary>
        [Import(typeof(Scheduler))]
        public override FrameworkElement View { get; set; }

        #region Override(s)

        /// <summary>
        /// This runs once composition has filled the imports. It wires the controller and importer
        /// events and then loads today. The CurrentDate set is what first builds _tree, which the
        /// add and collision checks depend on.
        /// </summary>
        protected override void OnImportsDone()
        {
            _contentController.ContentEdited += ContentControllerContentEdited;
            _scheduleController.ScheduleEdited += ScheduleControllerScheduleEdited;
            // After any import the view jumps back to today on the UI thread, reloading Media,
            // Appointments and _tree from the controllers.
            _schedulerImporter.ScheduleImported +=
                (x, y) => DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    CurrentDate = DateTime.Now.Date;
                });

            // Missing-item ids arrive on the UI thread, so ShowMissing can open a dialog directly.
            _schedulerImportMissingEvent.Subscribe(ShowMissing, ThreadOption.UIThread);
            
            CurrentDate = DateTime.Now.Date;
        }

        #endregion

        #region Command(s)
        public ICommand ImportScheduleCommand
        {
            get
            {
                return _importScheduleCommand;
            }
        }

        public ICommand ExportToIcal
        {
            get
            {
                return _exportToIcal;
            }
        }

        public ICommand DeleteScheduleCommand
        {
            get
            {
                return _deleteScheduleCommand;
            }
        }

        public ICommand CopyForwardCommand
        {
            get
            {
                return _copyForwardCommand;
            }
        }

        public ICommand AddAtSelectedTimeCommand
        {
            get
            {
                return _addAtSelectedTimeCommand;
            }
        }

        public ICommand AddToScheduleCommand
        {
            get
            {
                return _addToScheduleCommand;
            }
        }

        public ICommand DeletedSelectedCommand
        {
            get
            {
                return _deleteSelectedCommand;
            }
        }
        #endregion

        #region Properties

        public ObservableCollection<ScheduledContent> Appointments
        {
            get { return _appointments; }
        }

        public ObservableCollection<Film> Media
        {
            get { return _media; }
        }

        public IList<Film> SelectedContentItems
        {
            get { return _selectedContent; }
        }

        public IList<IAppointment> SelectedAppointments
        {
            get
            {
                return _selectedAppointment;
            }
        }

        /// <summary>
        /// The minute grid that AddScheduledItem() rounds new start times to. A value of 0 places
        /// items back to back with a one-second gap.
        /// </summary>
        public int FillInterval
        {
            get;
            set;
        }

        /// <summary>
        /// The check is by reference, so a change is only raised when a different object is
        /// assigned. ProposedCollision below works the same way.
        /// </summary>
        public ISchedule ExistingCollision
        {
            get { return _existingCollision; }
            set
            {
                if (value == _existingCollision)
                {
                    return;
                }
                _existingCollision = value;
                RaisePropertyChanged("ExistingCollision");
            }
        }

        public ISchedule ProposedCollision
        {
            get { return _proposedCollision; }
            set
            {
                if (value == _proposedCollision)
                {
                    return;
                }
                _proposedCollision = value;
                RaisePropertyChanged("ProposedCollision");
            }
        }

        /// <summary>
        /// The setter has no equality check, so setting the same date again still reloads
        /// everything.
        /// </summary>
        public DateTime CurrentDate
        {
            get
            {
                return _currentDate;
            }

            set
            {
                _currentDate = value;
                // Media is refilled with the content provisioned for the new date, each item
                // wrapped as a Film with its name, content and duration.
                Media.Clear();
                _contentController.GetContentProvisionedFor(value).ForEach(
                    x => Media.Add(new Film { Subject = x.Name, Content = x, DurationInSeconds = x.DurationInSeconds}));
                
                Appointments.Clear();
                var items = _scheduleController.GetSchedulesForView(value);
                // The tree holds only the spans loaded here plus later edits, so overlap checks
                // only know about schedules that GetSchedulesForView returned for this date.
                _tree = new IntervalTree();
                foreach (var item in items)
                {
                    Interval interval = new Interval(item.StartOn, item.EndAt);
                    _tree.Add(interval);
                    Appointments.Add(ToAppointment(item));
                }
                // The change is raised after the collections are filled, so bindings that react to
                // it see the new day's data.
                this.RaisePropertyChanged("CurrentDate");
            }
        }
        #endregion

        #region Method(s)

        /// <summary>
        /// Each removed item is cast to Film. Afterwards both add commands re-check whether they
        /// can run, because both depend on this list having items.
        /// </summary>
        public void RemoveSelectedContent(IList removedItems)
        {
            foreach (Film remove in removedItems)
            {
                SelectedContentItems.Remove(remove);
            }
            _addToScheduleCommand.RaiseCanExecuteChanged();
            _addAtSelectedTimeCommand.RaiseCanExecuteChanged();
        }

        public void AddSelectedContent(IList addedItems)
        {
            foreach (Film add in addedItems)
            {
                SelectedContentItems.Add(add);
            }
            _addToScheduleCommand.RaiseCanExecuteChanged();
            _addAtSelectedTimeCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Each item is cast to IAppointment, and then the delete-selected command re-checks
        /// whether it can run.
        /// </summary>
        public void RemoveSelectedAppointment(IList removedItems)
        {
            foreach (IAppointment remove in removedItems)
            {
                SelectedAppointments.Remove(remove);
            }
            _deleteSelectedCommand.RaiseCanExecuteChanged();
        }

        public void AddSelectedAppointment(IList addedItems)
        {
            foreach (IAppointment add in addedItems)
            {
                SelectedAppointments.Add(add);
            }
            _deleteSelectedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// It only asks the controller and returns the new schedule id. Appointments and _tree are
        /// not touched here.
        /// </summary>
        public int AddScheduledItem(IContent content, DateTime start)
        {
            ISchedule schedule = _scheduleController.AddScheduledItem(content.ContentId, start);

            return schedule.ScheduleId;
        }

        /// <summary>
        /// Only the first selected film is placed. Its start comes from the last appointment that
        /// ends on CurrentDate, rounded by FillInterval. With no such appointment the start is
        /// midnight plus one second, 00:00:01.
        /// </summary>
        public void AddScheduledItem()
        {
            Film selected = SelectedContentItems.First();
            
            DateTime lastItemEnd = CalculateEndDateTimeOfLastItem(CurrentDate.Date);

            // Worked example: the last item ends at 22:07:55 and FillInterval is 15. Seconds round
            // up to 22:08:00, minute 8 rounds to 15, and the next start is 22:15:00.
            DateTime nextStart = CalculateNextStartTime(FillInterval, lastItemEnd);

            // A start that rounds into the next day is rejected. For example, an end at 23:50:30
            // with interval 15 becomes 23:51, which rounds to 60 minutes past 23:00 and lands at
            // 00:00 the next day.
            if (nextStart.Date > CurrentDate.Date)
            {
                Alert(Translate("SchedulerViewModel.AddEndOfDayError"));
                return;
            }

            Interval interval = new Interval(nextStart, nextStart.AddSeconds(selected.DurationInSeconds));

            // If there is no overlap, the schedule is stored and only Appointments is updated
            // here. _tree changes only through the schedule-edited handler, Update or a reload.
            if (!_tree.HasOverlap(interval))
            {
                ISchedule schedule = _scheduleController.AddScheduledItem(selected.Content, nextStart);
                Appointments.Add(ToAppointment(schedule));
                ((Scheduler)View).ScheduleView.ScrollIntoView(new Slot(nextStart,nextStart.AddSeconds(selected.Content.DurationInSeconds)));
                return;
            }
            Alert(Translate("SchedulerViewModel.OverlapError"));
        }

        /// <summary>
        /// It only deletes through the controller. Appointments and _tree are updated by
        /// ScheduleControllerScheduleEdited if the controller raises that event.
        /// </summary>
        public void Delete(int scheduleId)
        {
            _scheduleController.Delete(scheduleId);
        }

        /// <summary>
        /// First throws if no appointment has this id. The old span runs from oldStartTime ticks to
        /// the appointment's End, and the new span keeps the same duration from the new start. The
        /// controller is updated before the tree is replaced with the tree that Update returns.
        /// </summary>
        public void Update(int scheduleId, DateTime start, long oldStartTime)
        {
            ScheduledContent existing = Appointments.First(x => x.UniqueId == scheduleId.ToString());
            Interval old = new Interval(oldStartTime, existing.End.Ticks);
            Interval newOne = new Interval(start, start.AddSeconds(existing.Duration().TotalSeconds));

            _scheduleController.Update(scheduleId, start);
            _tree = _tree.Update(old, newOne);
        }

        /// <summary>
        /// Same as AddScheduledItem(IContent, DateTime) but takes a content id and discards the
        /// created schedule.
        /// </summary>
        public void Add(int contentId, DateTime start)
        {
            _scheduleController.AddScheduledItem(contentId, start);
        }

        /// <summary>
        /// It uses the same day range as the XML export and writes one line per schedule with no
        /// header row. Errors are logged, and then no alert is shown.
        /// </summary>
        private void ExportScheduleToCsv(string destinationRootPath)
        {
            try
            {

                DateTime? startTime = _exportSchedulePicker.RangeStartDate;
                DateTime? endTime = _exportSchedulePicker.RangeEndDate;
                const string fileName = "ScheduleExport.csv";
                string location = Path.Combine(destinationRootPath, fileName);
                if (File.Exists(location))
                {
                    File.Delete(location);
                }

                
                using (StreamWriter sw = File.CreateText(location))
                {
                    foreach (ISchedule item in _scheduleController.GetSchedulesByDayRange(startTime.Value.Date, endTime.Value.EndOfDay()))
                    {
                        sw.WriteLine(string.Format("{0}", ToCsv(item))); 
                    }
                    sw.Flush();
                    sw.Close();
                }

                string alert = string.Format("{0}{1}{2}", Translate("SchedulerViewModel.ExportedCsv"),
                    Environment.NewLine, location);
                Alert(alert);
            }
            catch (Exception ex)
            {
                Logger.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Produces seven comma-separated fields. Only a name containing a comma is quoted, so "A,
        /// B" is written as "A, B" in quotes while AB stays bare.
        /// </summary>
        private static string ToCsv(ISchedule scheduleItem)
        {
            // Add quotes around the name if it has a comma
            string contentName = scheduleItem.Content.Name.Contains(",")
                ? "\"" + scheduleItem.Content.Name + "\""
                : scheduleItem.Content.Name;

            // The last field is computed from the two times, so a 90-minute item writes 5400.
            return string.Format("{0},{1},{2},{3},{4},{5},{6}",
                contentName,                                            // Content name
                scheduleItem.Content.GaltetecFilmFormat,                  // Film Format
                scheduleItem.Content.GaltetecFilmVersion,                 // Film Version
                scheduleItem.Content.Rating,                           // Rating
                scheduleItem.StartOn.ToString("yyyy-MM-ddTHH:mm:ss"),  // Start date/time
                scheduleItem.EndAt.ToString("yyyy-MM-ddTHH:mm:ss"),    // End date/time
                scheduleItem.EndAt.Subtract(scheduleItem.StartOn).TotalSeconds);    // Duration in seconds
        }

        /// <summary>
        /// Each schedule is converted with ToAppointment, and the Telerik
        /// AppointmentCalendarExporter writes the list to the file. This method has no try/catch,
        /// unlike the XML and CSV exports.
        /// </summary>
        private void ExportScheduleToICalendar(string destinationRootPath)
        {
            DateTime? startTime = _exportSchedulePicker.RangeStartDate;
            DateTime? endTime = _exportSchedulePicker.RangeEndDate;
        
            const string fileName = "ScheduleExport.ics";
            
            string location = Path.Combine(destinationRootPath, fileName);
            if (File.Exists(location))
            {
                File.Delete(location);
            }
            var exporter = new AppointmentCalendarExporter { };

            using (StreamWriter sw = File.CreateText(location))
            {
                // The range logic matches the other exports. A missing start or end date makes
                // Value throw.
                var schedule = _scheduleController.GetSchedulesByDayRange(startTime.Value.Date, endTime.Value.EndOfDay());
                
                var appointments = new List<IAppointment>();
                schedule.ForEach(x=>appointments.Add(ToAppointment(x)));
                exporter.Export(appointments,sw);

                sw.Flush();
                sw.Close();
            }

            string alert = string.Format("{0}{1}{2}", Translate("SchedulerViewModel.ExportedIcal"),
                    Environment.NewLine, location);
            Alert(alert);

        }

        /// <summary>
        /// The enter-time dialog is opened for the first selected film only. The can-execute check
        /// guarantees at least one film is selected.
        /// </summary>
        private void AddAtSelectedTime()
        {
            EnterTime(SelectedContentItems.First());
        }

        /// <summary>
        /// Any edit type other than Add or Edit is handled as a deletion.
        /// </summary>
        public void ContentControllerContentEdited(object sender, ContentEditedEventArgs e)
        {
            switch (e.EditType)
            {
                case EditType.Add:
                    HandleAdd(e.Content);
                    break;
                case EditType.Edit:
                    HandleUpdate(e.Content);
                    break;
                default:
                    HandleDelete(e.Content);
                    break;
            }
        }

        /// <summary>
        /// Programs always appear in Media. Other content appears only when CurrentDate lies within
        /// its license window, with both ends inclusive. CurrentDate is used, not the clock.
        /// </summary>
        private void HandleAdd(IContent content)
        {
            DateTime now = CurrentDate;
            if (content.ContentType == ContentType.Program ||
                (now >= content.GaltetecLicenseStart && now <= content.GaltetecLicenseEnd))
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                    () => Media.Add(new Film {Subject = content.Name, Content = content, DurationInSeconds = content.DurationInSeconds}));
            }
        }

        /// <summary>
        /// The film is looked up by ContentId, and it is removed on the UI thread only if it is in
        /// Media.
        /// </summary>
        private void HandleDelete(IContent content)
        {
            Film found = Media.FirstOrDefault(x => x.Content.ContentId == content.ContentId);
            if (found != null)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() => Media.Remove(found));
            }
        }

        /// <summary>
        /// For a film already in Media, its content is refreshed and the film is replaced on the UI
        /// thread. It stays out when its license no longer covers the date. Appointments tied to
        /// the content's schedules are then given the new name.
        /// </summary>
        private void HandleUpdate(IContent content)
        {
            // CurrentDate is captured before any dispatch, so the eligibility check uses the date
            // at the moment the event arrived.
            DateTime now = CurrentDate;

            Film found = Media.FirstOrDefault(x => x.Content.ContentId == content.ContentId);
            if (found != null)
            {
                found.Content.Refresh(content);
               
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                   Media.Remove(found);
                    if (content.ContentType == ContentType.Program ||
                        (now >= content.GaltetecLicenseStart && now <= content.GaltetecLicenseEnd))
                    {
                        Media.Add(new Film
                        {
                            Subject = content.Name,
                            Content = content,
                            DurationInSeconds = content.DurationInSeconds
                        });
                    }
                });
                
                // Schedules are matched to appointments by comparing the schedule id string with
                // UniqueId, which ToAppointment set.
                IEnumerable<ISchedule> schedules = content.Schedules.Value;
                if (schedules.IsNullOrEmpty()) { return; }
                foreach (Appointment existing in Appointments)
                {
                    ISchedule matchingSchedule = schedules.FirstOrDefault(x => x.ScheduleId.ToString() == existing.UniqueId);
                    if (matchingSchedule != null)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(() => existing.Subject = content.Name);
                    }
                }
            }
            else
            {
                // Content not yet in Media is fetched again by id and added if it is eligible. An
                // edit can therefore make content appear, for example when its license window now
                // covers the date.
                IContent c = _contentController.GetById(content.ContentId);
                if (c != null)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (c.ContentType == ContentType.Program ||
                            (now >= c.GaltetecLicenseStart && now <= c.GaltetecLicenseEnd))
                        {
                            Media.Add(new Film {Subject = c.Name, Content = c, DurationInSeconds = c.DurationInSeconds});
                        }
                    });
                }
            }
        }

        /// <summary>
        /// The tree is updated at once, but only for items that start on CurrentDate. Deleting
        /// produces a new tree, while adding changes the current one.
        /// </summary>
        private void ScheduleControllerScheduleEdited(object sender, ScheduleEditedEventArgs e)
        {
            var toDelete = new List<ScheduledContent>();
            foreach (ISchedule item in e.DeletedItems.ToArray())
            {
                if (item.StartOn.Date == CurrentDate.Date)
                {
                    _tree = _tree.Delete(new Interval(item.StartOn, item.EndAt));
                }
                ScheduledContent found = Appointments.FirstOrDefault(x => x.UniqueId == item.ScheduleId.ToString());
                if (found != null)
                {
                    toDelete.Add(found);
                }
            }
            var toAdd = new List<ScheduledContent>();
            foreach (ISchedule item in e.AddedItems.ToArray())
            {
                if (item.StartOn.Date == CurrentDate.Date)
                {
                    _tree.Add(new Interval(item.StartOn, item.EndAt));
                }
                // An added item is queued only if an appointment with its id is already in
                // Appointments. New ids are not turned into appointments here, which is why the
                // add paths append to Appointments themselves.
                ScheduledContent added = Appointments.FirstOrDefault(x => x.UniqueId == item.ScheduleId.ToString());
                if (added != null)
                {
                    toAdd.Add(added);
                }
            }

            if(toDelete.Count <= 0 && toAdd.Count <= 0)
            {
                return;
            }
            // Removals run before re-adds on the UI thread. Nothing is dispatched when neither
            // list has entries.
            DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    toDelete.ForEach(x => Appointments.Remove(x));
                    toAdd.ForEach(x => Appointments.Add(x));
                });
        }

        private void CopyForward()
        {
            _copyForwardViewModel = new CopyForwardViewModel();
            Prompt(_copyForwardViewModel, CopyForward);
        }

        /// <summary>
        /// The offset is the whole number of days from the range end to the new start, truncated. A
        /// range ending on the 7th copied to start on the 8th gives 1.
        /// </summary>
        private void CopyForward(bool? dialogResult)
        {
            if (dialogResult != true)
            {
                return;
            }

            int offset =
                (int)(_copyForwardViewModel.StartDateTime.GetValueOrDefault() - _copyForwardViewModel.RangeEndDate.GetValueOrDefault()).
                        TotalDays;
         
            IEnumerable<ScheduleConflict> conflicts;
            // The end date is stretched to 23:59:59 of that day by adding a day and then
            // subtracting a second. Dates missing from the dialog become default(DateTime).
            IEnumerable<ISchedule> collection = _scheduleController.CopyForward(_copyForwardViewModel.RangeStartDate.GetValueOrDefault(), _copyForwardViewModel.RangeEndDate.GetValueOrDefault().AddDays(1).AddSeconds(-1), _copyForwardViewModel.Iterations, offset, out conflicts);

            //Conflict occurred?
            if (conflicts != null)
            {
                // Any non-null conflict collection, even an empty one, stops the process and shows
                // at most ten conflicts. Appointments is left unchanged.
                _scheduledConflictDisplayer.Show(conflicts.Take(10));
                return;
            }
            // Copied schedules are appended to Appointments only. _tree is not changed here.
            foreach (var item in collection)
            {
                Appointments.Add(ToAppointment(item));
            }
            
            Alert(Translate("SchedulerViewModel.CopyForwardComplete"));
        }

        /// <summary>
        /// The dialog opens with its date already set to the day shown, and its callback is
        /// EnterTime(bool?).
        /// </summary>
        public void EnterTime(Film film)
        {
            _enterTimeViewModel = new EnterTimeViewModel { Film = film, SelectedDate = CurrentDate.Date };
            Prompt(_enterTimeViewModel, EnterTime);
        }

        private void EnterTime(bool? dialogResult)
        {

            if (dialogResult != true)
            {
                return;
            }

            Film selected = _enterTimeViewModel.Film;
            // The start is the chosen date plus the chosen time of day, so the 5th at 14:30 gives
            // the 5th at 14:30:00. With no time chosen the start is midnight.
            DateTime start = _enterTimeViewModel.SelectedDate.AddSeconds(_enterTimeViewModel.SelectedTime.GetValueOrDefault().TotalSeconds);

            Interval interval = new Interval(start, start.AddSeconds(selected.Content.DurationInSeconds));

            // Unlike AddScheduledItem(), this path does not check that the item ends on the same
            // day. It only checks for overlaps with the tree.
            if (!_tree.HasOverlap(interval))
            {
                ISchedule schedule = _scheduleController.AddScheduledItem(selected.Content, start);
                Appointments.Add(ToAppointment(schedule, selected.Content));
                ((Scheduler)View).ScheduleView.ScrollIntoView(new Slot(start, start.AddSeconds(selected.Content.DurationInSeconds)));
                return;
            }
            Alert(Translate("SchedulerViewModel.OverlapError"));
        }

        public void DeleteSelected()
        {
            var confirmMessage = Translate("ScheduleViewModel.ConfirmDelete");
            var confirmTitle = Translate("ScheduleViewModel.ConfirmDeleteTitle");
            
            // A confirm dialog is shown first, and the second overload runs with a null argument
            // when it closes.
            this.Confirm(confirmMessage, confirmTitle, this.DeleteSelected, null);
        }

        public void DeleteSelected(bool? dialogResult, object obj)
        {
            if (dialogResult != true)
            {
                return;
            }

            // The loop runs over a copy because the selection list is changed inside it. UniqueId
            // holds the schedule id as text, so it is parsed back to an int for the controller.
            foreach (ScheduledContent item in SelectedAppointments.ToArray())
            {
                Delete(int.Parse(item.UniqueId));
                DispatcherHelper.CheckBeginInvokeOnUI(() => Appointments.Remove(item));
                SelectedAppointments.Remove(item);
            }
        }

        private void Delete()
        {
            _dateRangePicker = new DateRangePickerViewModel("DeleteDialogKey");
            Prompt(_dateRangePicker, Delete);
        }

        /// <summary>
        /// The start is taken at midnight of its date, and the end is used as picked, without the
        /// end-of-day extension the exports use. A missing date becomes default(DateTime).
        /// </summary>
        private void Delete(bool? dialogResult)
        {
            if (dialogResult != true)
            {
                return;
            }
            DateTime startTime = _dateRangePicker.RangeStartDate.GetValueOrDefault().Date;
            DateTime endTime = _dateRangePicker.RangeEndDate.GetValueOrDefault();

            IEnumerable<ISchedule> deleted = _scheduleController.Delete(startTime, endTime);

            // Only schedules the controller reports as deleted are removed from Appointments, each
            // one matched by id.
            if (deleted.IsNullOrEmpty())
            {
                return;
            }
            foreach (ISchedule item in deleted)
            {
                ScheduledContent found = Appointments.FirstOrDefault(x => x.UniqueId == item.ScheduleId.ToString());
                if (found != null)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() => Appointments.Remove(found));
                }
            }
        }

        /// <summary>
        /// Used when an existing item is moved or resized. The tree without the item keyed by its
        /// original start ticks is tested against the proposed span. _tree itself is not
        /// reassigned, and true means an overlap was found and the user was told.
        /// </summary>
        public bool ActionWouldCauseCollision(Int64 original, DateTime start, DateTime end)
        {
            Interval old = new Interval(original, long.MaxValue);
            IntervalTree copy = _tree.Delete(old);

            Interval interval = new Interval(start, end);

            bool overlapped = copy.HasOverlap(interval);

            if (overlapped)
            {
                Alert(Translate("SchedulerViewModel.OverlapError"));
            }

            return overlapped;
        }

        /// <summary>
        /// It returns the latest End among appointments ending on that date. When there are none,
        /// the date itself is returned, which is midnight when the caller passes a .Date.
        /// </summary>
        private DateTime CalculateEndDateTimeOfLastItem(DateTime currentDateTime)
        {
            //Get the last item
            return Appointments.Where(x => x.End.Date == currentDateTime.Date).OrderBy(y => y.End).LastOrDefault()?.End ?? currentDateTime;
        }

        /// <summary>
        /// Resets the view to today, which reloads Media, Appointments and _tree.
        /// </summary>
        private void ScheduleImported(object sender, EventArgs e)
        {
            CurrentDate = DateTime.Now.Date;
        }

        #region Static Method(s)

        /// <summary>
        /// Midnight, or an interval of 0, returns the end plus DefaultGap, one second. Otherwise
        /// the time is pushed to the next whole minute and the minute is rounded up to a multiple
        /// of the interval within the hour.
        /// </summary>
        public static DateTime CalculateNextStartTime(int minuteInterval, DateTime lastEndDate)
        {
            // If the last end date is at midnight, only add the default gap
            if (lastEndDate.TimeOfDay == new TimeSpan(0, 0, 0))
            {
                return AddDefaultGap(lastEndDate);
            }

            // If the minute interval is 0, it means the user wants to add the next video on top of the 
            // the one just added and they don't care about the interval the users specified
            if (AddingContentContinuously(minuteInterval))
            {
                return AddDefaultGap(lastEndDate);
            }


            // Round up the number of seconds to the next minute
            // Example
            // [22:07:55] would be rounded up to --->  [22:08:00]
            lastEndDate = lastEndDate.AddSeconds((60 - lastEndDate.Second));

            // The minute is divided as a double so Ceiling can round up. A result of 60 carries
            // into the next hour when it is added back.
            double roundedMinutes = (Math.Ceiling(lastEndDate.Minute / (double)minuteInterval) * minuteInterval);
            
            // Set the datetime to the nearest hour
            lastEndDate = RoundDownToHour(lastEndDate);

            // Add the rounded minutes to the hour
            return lastEndDate.AddMinutes(roundedMinutes);
        }

        /// <summary>
        /// Removes minutes, seconds and milliseconds. Ticks below a millisecond are not cleared.
        /// </summary>
        private static DateTime RoundDownToHour(DateTime lastEndDate)
        {
            lastEndDate = lastEndDate.AddMinutes(lastEndDate.Minute * -1);
            lastEndDate = lastEndDate.AddSeconds(lastEndDate.Second * -1);
            lastEndDate = lastEndDate.AddMilliseconds(lastEndDate.Millisecond * -1);
            return lastEndDate;
        }

        private static bool AddingContentContinuously(int minuteInterval)
        {
            return minuteInterval == 0;
        }

        private static DateTime AddDefaultGap(DateTime dateTime)
        {
            return dateTime.AddSeconds(DefaultGap);
        }
        /// <summary>
        /// UniqueId is the schedule id as text, and Update, DeleteSelected and the edit handlers
        /// all match on it. The subject, version, rating and duration come from the content.
        /// </summary>
        private static ScheduledContent ToAppointment(ISchedule schedule)
        {
            return ToAppointment(schedule, schedule.Content);
        }

        private static ScheduledContent ToAppointment(ISchedule schedule, IContent content)
        {
            return new ScheduledContent
            {
                Subject = content.Name,
                UniqueId = schedule.ScheduleId.ToString(),
                Version = content.GaltetecFilmVersion,          
                DurationInSeconds = content.DurationInSeconds,         
                Rating = content.Rating,        
                ContentId = content.ContentId,
                Start = schedule.StartOn     
            };
        }

        #endregion

        #endregion
    }
}
