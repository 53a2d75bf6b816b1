/*
 * Lets the user pick a .ppt or .pptx file and a content name, then runs the conversion on a
 * background task and shows its progress through ProgressMessage and ProgressImage. UploadFile
 * creates a PowerPointServiceConverter, subscribes Poll to its status events and chains three
 * steps: ConvertToWmv on a worker, OnPptConversionDone to measure and register the downloaded
 * video, and Reset on the UI synchronization context. IsBusy gates all three commands: browse and
 * upload are enabled only while idle, cancel only while busy, so every IsBusy change is followed
 * by RaiseCanExecuteChanged. CancelConversion and Reset share _converter and
 * _cancellationTokenSource with the running chain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Prism.Commands;
using Quabetro.Infrastructure;
using Quabetro.MediaExaminer;
using Quabetro.Model.Contracts;
using Quabetro.Shared;
using Utility = Quabetro.Shared.Utility;

namespace Quabetro.Converter.PowerPoint
{
    [Export, ViewExport(Id="D533A0B3-34C4-411A-8186-A5467EA0A6C1", ParentId="5CFCF984-B16A-476A-A050-683A5A6BFB42",
    RegionName="MainNavigationRegion", TitleKey="Converter.PowerPoint_NavTitle", Index="30")]    
    public class PowerPointConversionViewModel : ViewModel
    {
        #region Fields

        private readonly DelegateCommand _browseForFileCommand;
        private readonly DelegateCommand _uploadFileCommand;
        private readonly DelegateCommand _cancelCommand;

        /// <summary>
        /// Replaced on every upload; its token goes to the converter, the worker task and the
        /// OnPptConversionDone continuation, so one Cancel reaches all three.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Read on the worker thread by the StartNew lambda and written on the UI thread by
        /// UploadFile and Reset; null whenever no conversion is running.
        /// </summary>
        private volatile PowerPointServiceConverter _converter;
        private string _pathToPpt;
        private string _customContentName;
        private string _progressMessage;
        private ImageSource _progressImage;

        #endregion
        
        #region Constructors
        public PowerPointConversionViewModel()
        {
            // The browse and cancel predicates read IsBusy, so these commands must be refreshed
            // whenever IsBusy changes.
            _browseForFileCommand = new DelegateCommand(BrowseForFile, () => !IsBusy);
            _uploadFileCommand = new DelegateCommand(UploadFile, CanUpload);
            _cancelCommand = new DelegateCommand(CancelConversion, () => IsBusy);
        }
        #endregion
        
        #region MEF Imports/Exports

        [Import(typeof(IContentController))]
        IContentController ContentController { get; set; }

        #endregion
        
        [Import(typeof(PowerPointConversionView))]
        public override FrameworkElement View { get; set; }
        
        /// <summary>
        /// Requires a chosen file, a name with at least one non-whitespace character and no running
        /// conversion; a name of three spaces keeps upload disabled.
        /// </summary>
        private bool CanUpload()
        {
            return !string.IsNullOrEmpty(PathToPpt) && !string.IsNullOrEmpty(CustomContentName)
                         && !string.IsNullOrWhiteSpace(CustomContentName) && !IsBusy;
        }

        private void CancelConversion()
        {
            // Signalling the token makes ConvertToWmv return at its next check and cancels the
            // pending OnPptConversionDone continuation; Reset still runs afterwards because its
            // continuation has no token.
            _cancellationTokenSource.Cancel();

            // In debug mode a missing converter raises an exception; otherwise the method stops
            // after signalling the token.
            if (_converter == null && DebugMode.Debug)
            { throw new Exception("Should not have a null converter");}

            if (_converter == null)
                return;

            // Asks the service to abort the job identified by the converter's manifest token.
            _converter.Cancel();
            ProgressImage = null;
            ProgressMessage = Translate("QuabetroConverterPowerPoint_ConversionAborted");
            Logger.TraceInformation("PPT conversion was aborted by user clicking 'Cancel' button.");
        }

        public string PathToPpt
        {
            get { return _pathToPpt; }
            set
            {
                // Unchanged values are ignored, so no redundant notifications are raised.
                if (value == _pathToPpt)
                    return;

                _pathToPpt = value;
                // CanUpload reads this property, so the upload command is refreshed on every
                // change; CustomContentName below does the same.
                _uploadFileCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged("PathToPpt");
            }
        }

        public string CustomContentName
        {
            get { return _customContentName; }
            set
            {
                if (value == _customContentName)
                    return;

                _customContentName = value;
                _uploadFileCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged("CustomContentName");
            }
        }

        public ICommand UploadFileCommand
        {
            get { return _uploadFileCommand; }
        }
        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }
        public ICommand BrowseForFileCommand
        {
            get { return _browseForFileCommand; }
        }

        /// <summary>
        /// Runs on the UI thread from the upload command. IsBusy is set before the converter is
        /// created so a second upload cannot start, and the method returns at once while the task
        /// chain runs.
        /// </summary>
        private void UploadFile()
        {
            Logger.TraceInformation("Beginning UploadFile() method...");
            IsBusy = true;

            _cancellationTokenSource = new CancellationTokenSource();            
            // Polling period in seconds: 8 in debug mode, 60 otherwise.
            int poll = DebugMode.Debug ? 8 : 60;
            Logger.TraceInformation("Polling period set for {0} seconds", poll);

            DateTime start = DateTime.Now;
            Logger.TraceInformation("Beginning to upload file...");
            // The converter keeps the path, machine identifier, polling period and token; the
            // service is first contacted when ConvertToWmv runs.
            _converter = new PowerPointServiceConverter(PathToPpt, 
                Utility.UniqueMachineIdentifier(),
                TimeSpan.FromSeconds(poll), 
                _cancellationTokenSource.Token);
            Logger.TraceInformation("Finished uploading file after {0} seconds.  File is now in online queue.",
                                    DateTime.Now.Subtract(start).TotalSeconds);

            Logger.TraceInformation("Wiring up polling for conversion progress.");
            // Poll is invoked synchronously on the worker thread each time the converter reports a
            // status.
            _converter.PollEvent += Poll;

            // OnPptConversionDone shares the token, so it is skipped when cancellation is
            // signalled before it starts; Reset has no token and runs on the captured UI context
            // whatever the outcome, which is what returns the view model to idle.
            Task.Factory.StartNew(() => _converter.ConvertToWmv(), _cancellationTokenSource.Token).
                ContinueWith(OnPptConversionDone, _cancellationTokenSource.Token).ContinueWith(Reset, TaskScheduler.FromCurrentSynchronizationContext());

            // Refreshed after IsBusy became true, so browse and upload disable and cancel enables.
            _browseForFileCommand.RaiseCanExecuteChanged();
            _uploadFileCommand.RaiseCanExecuteChanged();
            _cancelCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Maps each status string to a progress image and a translated message. ToUpperInvariant
        /// makes the match case-insensitive in any culture (a Turkish ToUpper gives a dotted I):
        /// the converter sends enum names such as "Processing" and literals such as "Uploading",
        /// which become "PROCESSING" and "UPLOADING" to match the constants.
        /// </summary>
        private void Poll(object sender, PowerPointServiceConverter.PollingEventArgs e)
        {
            ConversionFlag = e.Status;
            Logger.TraceInformation("PPT conversion polling message received of '{0}'.", e.Status);
            switch (e.Status.ToUpperInvariant())
            {
                case ConversionFeedbackMessages.Error:
                    Logger.TraceError("Error message returned from PPT Converter.");
                    ProgressImage = _errorImageSource;
                    ProgressMessage = Translate("QuabetroConverterPowerPoint_ConversionFailed");
                    break;
                case ConversionFeedbackMessages.Pending:
                    ProgressImage = _processingImageSource;
                    ProgressMessage = Translate("QuabetroConverterPowerPoint_ConversionPending");
                    break;
                case ConversionFeedbackMessages.Processing:
                    ProgressImage = _processingImageSource;
                    ProgressMessage = Translate("QuabetroConverterPowerPoint_ConversionProcessing");
                    break;
                case ConversionFeedbackMessages.Downloading:
                    ProgressImage = _processingImageSource;
                    ProgressMessage = Translate("QuabetroConverterPowerPoint_ConversionDownloading");
                    break;
                case ConversionFeedbackMessages.Uploading:
                    ProgressImage = _processingImageSource;
                    ProgressMessage = Translate("QuabetroConverterPowerPoint_ConversionUploading");
                    break;
                // DONE leaves the display unchanged; the converter sends "Downloading" right after
                // it.
                case ConversionFeedbackMessages.Done:
                    break;
                // This throws on the worker thread inside ConvertToWmv, so the conversion task
                // faults and OnPptConversionDone shows the failure message.
                default:
                    throw new ArgumentException("Unknown feedback message received of " + e.Status);
            }
        }

        /// <summary>
        /// Holds the last raw status string received, before upper-casing.
        /// </summary>
        public string ConversionFlag { get; private set; }

        public string ProgressMessage
        {
            get { return _progressMessage; }
            set
            {
                _progressMessage = value;
                RaisePropertyChanged("ProgressMessage");
            }
        }

        /// <summary>
        /// Runs after the conversion task ends unless the shared token was cancelled first. A
        /// cancelled task shows the aborted message and a faulted one the failure message;
        /// otherwise task.Result is the downloaded file path, whose duration is measured before the
        /// file is registered.
        /// </summary>
        private void OnPptConversionDone(Task<string> task)
        {
            Logger.TraceInformation("Entered the OnPptConversionDone() method.");

            if (task.IsCanceled)
            {
                Logger.TraceInformation("Task was cancelled by user -- exiting out of OnPptConversionDone().");
                ProgressImage = null;
                ProgressMessage = Translate("QuabetroConverterPowerPoint_ConversionAborted");
                return;
            }
            if (task.Exception != null) {
                Logger.TraceWarning("Exception thrown during conversion process, details are as follows: {0}", task.Exception.ToString());
                ProgressImage = _errorImageSource;
                ProgressMessage = Translate("QuabetroConverterPowerPoint_ConversionFailed");
                return;
            }
            Logger.TraceInformation("Fetching FFMpeg runtime from downloaded file: " + task.Result);
            ProgressImage = _processingImageSource;
            ProgressMessage = Translate("QuabetroConverterPowerPoint_ConversionLoading");
            // The examiner is disposed when measuring ends, whether or not the file is added.
            using (var mediaExaminer = new Helper())
            {
                string filenamePath = task.Result;
                IEnumerable<string> examinerOutput;
                // The examiner receives the entry assembly's directory along with the file path.
                string applicationDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                int runtime = mediaExaminer.GetDuration(filenamePath, out examinerOutput, applicationDirectory);
                // A duration of zero or less counts as unreadable: a result of 0 shows the failure
                // message and adds nothing.
                if (runtime > 0 && !task.IsCanceled)
                {
                    // The name is trimmed because CanUpload only requires some non-whitespace, so
                    // "  Deck " is stored as "Deck".
                    ContentController.AddCustomContent(CustomContentName.Trim(), filenamePath, runtime);
                    Logger.TraceInformation("Finished loading file into custom content: {0} (duration={1}) --- {2}",
                                    CustomContentName.Trim(), runtime, filenamePath);
                    ProgressImage = _completedImageSource;
                    ProgressMessage = Translate("QuabetroConverterPowerPoint_ConversionCompleted");
                }
                else
                {
                    Logger.TraceWarning("Could not determine runtime for downloaded file: " + filenamePath);
                    ProgressImage = _errorImageSource;
                    ProgressMessage = Translate("QuabetroConverterPowerPoint_ConversionFailed");
                }
            }
        }

        /// <summary>
        /// Runs on the UI context after every outcome. Clearing path and name disables upload until
        /// the user supplies both again; unsubscribing and disposing closes the service and web
        /// clients, and nulling the field tells a later Cancel that nothing is running.
        /// </summary>
        private void Reset(Task task)
        {
            // A fault in OnPptConversionDone (measuring or adding the file) is shown as a failure.
            if (task.IsFaulted)
            {
                Logger.TraceWarning("Exception thrown while loading the converted file: {0}", task.Exception.ToString());
                ProgressImage = _errorImageSource;
                ProgressMessage = Translate("QuabetroConverterPowerPoint_ConversionFailed");
            }
            IsBusy = false;
            PathToPpt = string.Empty;
            CustomContentName = string.Empty;
            _converter.PollEvent -= Poll;
            _converter.Dispose();
            _converter = null;
            _browseForFileCommand.RaiseCanExecuteChanged();
            _uploadFileCommand.RaiseCanExecuteChanged();
            _cancelCommand.RaiseCanExecuteChanged();
        }

        private void BrowseForFile()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog
                                    {
                                        AddExtension = false,
                                        CheckFileExists = true,
                                        CheckPathExists = true,
                                        Filter = "PowerPoint files|*.ppt;*.pptx",
                                        Multiselect = false
                                    };
            // ShowDialog returns a nullable bool; null or false means the dialog was dismissed,
            // and the previous path is kept.
            if (!dialog.ShowDialog().GetValueOrDefault(false))
                return;

            PathToPpt = dialog.FileName;
        }
        
        public ImageSource ProgressImage
        {
            get { return _progressImage; }
            set
            {
                _progressImage = value;
                RaisePropertyChanged("ProgressImage");
            }
        }
        
        /// <summary>
        /// The bitmaps are created once per view model, from pack URIs into this assembly's
        /// Resources folder.
        /// </summary>
        private readonly ImageSource _errorImageSource = new System.Windows.Media.Imaging.BitmapImage(GetImageUri(ConversionFileNames.ErrorImage));
        private readonly ImageSource _completedImageSource = new System.Windows.Media.Imaging.BitmapImage(GetImageUri(ConversionFileNames.CompletedImage));
        private readonly ImageSource _processingImageSource = new System.Windows.Media.Imaging.BitmapImage(GetImageUri(ConversionFileNames.ProcessingImage));
        /// <summary>
        /// Builds an absolute pack URI: "error.png" becomes ".../component/Resources/error.png".
        /// </summary>
        private static Uri GetImageUri(string imageFileNameKey )
        {
            return new Uri(string.Format("pack://application:,,,/Quabetro.Converter.PowerPoint;component/Resources/{0}", imageFileNameKey), UriKind.Absolute);
        }
    }
}
