/*
 * Backs the content library screen. A MEF-exported Prism view model keeps an observable list of
 * IContent loaded from IContentController, shows it through a filterable CollectionViewSource, and
 * tracks the grid's selection in a private list that the play, QA, edit, delete and copy commands
 * all read. Command availability is checked again whenever the selection, the player state or the
 * schedule-disable event changes, since each check depends on the selected items and on what
 * IMediaGovernor is playing. Slow controller calls run on a background task and continue on the UI
 * synchronization context to update the list and clear IsBusy. Two converters format content rows
 * for the view.
 */
namespace Quabetro.ContentLibrary
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    using Quabetro.Core.Contracts;
    using Quabetro.Infrastructure;
    using Quabetro.Infrastructure.Events;
    using Quabetro.MediaExaminer;
    using Quabetro.Model.Contracts;
    using Quabetro.Player.Contracts;
    using Quabetro.Scheduler.Contracts;
    using Quabetro.Shared;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Win32;

    [Export]
    [ViewExport(Id = "5CFCF984-B16A-476A-A050-683A5A6BFB42", RegionName = "MainNavigationRegion", TitleKey = "ContentViewTitle", Index = "0", ImageUri = "pack://application:,,,/Quabetro.ContentLibrary;component/Resources/ContentViewNav.png")]
    internal class ContentViewModel : ViewModel
    {
        #region Fields

        [Import]
        private IContentController _contentController;

        [Import]
        private IMediaGovernor _mediaGovernor;

        /// <summary>
        /// Optional import: when absent it stays null, and CanPlay then treats on-demand play as
        /// allowed.
        /// </summary>
        [Import(AllowDefault = true)]
        private DisableScheduleEvent _disableScheduleEvent;

        private readonly DelegateCommand _playSelectedContentCommand;

        private readonly DelegateCommand _qaSelectedContentCommand;

        private readonly DelegateCommand _deleteSelectionCommand;

        private readonly DelegateCommand _editSelectionCommand;

        private readonly DelegateCommand _loadCustContentCommand;

        private readonly DelegateCommand _refreshCommand;

        private readonly DelegateCommand _applyCouponCodeCommand;

        private readonly ObservableCollection<IContent> _content;

        private AddUserContentViewModel _addUserContentViewModel;

        private EditRowViewModel _editRowVm;

        private string _filter;

        /// <summary>
        /// Mirrors the grid's multi-selection through AddSelectedItems and RemoveSelectedItems;
        /// every command predicate and action reads it.
        /// </summary>
        private readonly IList<IContent> _selectedItems = new List<IContent>();

        /// <summary>
        /// Wraps _content so the view can be filtered without removing items from the underlying
        /// collection.
        /// </summary>
        private readonly CollectionViewSource _collectionViewSource = new CollectionViewSource();

        #endregion

        #region Constructors and Destructors

        public ContentViewModel()
        {
            this._content = new ObservableCollection<IContent>();
            // Commands with a predicate only re-check it when RaiseCanExecuteChanged is called,
            // which is why selection and player events call RefreshCommands or raise them
            // directly.
            this._playSelectedContentCommand = new DelegateCommand(this.Play, this.CanPlay);
            this._qaSelectedContentCommand = new DelegateCommand(this.QaPlay, this.CanQa);
            this._deleteSelectionCommand = new DelegateCommand(this.DeleteSelected, this.CanDelete);
            this._editSelectionCommand = new DelegateCommand(this.EditSelection, this.CanEdit);
            this._applyCouponCodeCommand = new DelegateCommand(this.ApplyCouponCode);
            this._loadCustContentCommand = new DelegateCommand(this.LoadCustomContentDialog);
            this._refreshCommand = new DelegateCommand(this.ReloadContent);

            this._collectionViewSource.Source = this._content;
            this._collectionViewSource.Filter += this.CollectionViewSourceFilter;
            // The same binding is registered for the class and added to this instance, so Copy
            // routes here through either path.
            var binding = new CommandBinding(ApplicationCommands.Copy, this.CopyExecuted, this.CanCopy);
            CommandManager.RegisterClassCommandBinding(typeof(ContentViewModel), binding);
            this.CommandBindings.Add(binding);
        }

        #endregion

        [Import(typeof(ContentView))]
        public override FrameworkElement View { get; set; }

        [Import]
        private IAppConfiguration AppConfiguration { get; set; }

        #region Public Properties

        public ICollectionView Contents
        {
            get
            {
                return this._collectionViewSource.View;
            }
        }

        public string Filter
        {
            get
            {
                return this._filter;
            }

            set
            {
                // Skips the refresh when the text is unchanged, since each refresh runs
                // CollectionViewSourceFilter over every item.
                if (value == this._filter)
                {
                    return;
                }

                this._filter = value;
                this._collectionViewSource.View.Refresh();
            }
        }

        public ObservableCollection<IContent> Content
        {
            get
            {
                return this._content;
            }
        }

        public DelegateCommand LoadCustContentCommand
        {
            get
            {
                return this._loadCustContentCommand;
            }
        }

        public DelegateCommand DeleteSelectionCommand
        {
            get
            {
                return this._deleteSelectionCommand;
            }
        }

        public DelegateCommand EditSelectionCommand
        {
            get
            {
                return this._editSelectionCommand;
            }
        }

        public DelegateCommand RefreshCommand
        {
            get
            {
                return this._refreshCommand;
            }
        }

        public DelegateCommand PlaySelectedContentCommand
        {
            get
            {
                return this._playSelectedContentCommand;
            }
        }

        public DelegateCommand QualityAssureSelectedContentCommand
        {
            get
            {
                return this._qaSelectedContentCommand;
            }
        }

        public DelegateCommand ApplyCouponCodeCommand
        {
            get
            {
                return this._applyCouponCodeCommand;
            }
        }

        #endregion

        /// <summary>
        /// Removes each deselected item from _selectedItems and then re-checks play, delete, edit
        /// and QA availability.
        /// </summary>
        public void RemoveSelectedItems(IList removedItems)
        {
            foreach (var removedItem in removedItems)
            {
                this._selectedItems.Remove((IContent)removedItem);
            }

            this.RefreshCommands();
        }

        public string SelectedItemImagePath
        {
            get
            {
                // An image is offered only for a single selection; with zero or several items
                // selected it returns null.
                if (this._selectedItems.Count == 1)
                {
                    IContent content = this._selectedItems[0];
                    // Prefers the ImagePath of the metadata entry whose LCID is 9, and falls back
                    // to FilmArtPath when that entry is missing or has an empty path.
                    var metadata = content.FilmMetadata.Value.FirstOrDefault(x => x.LCID == 9);
                    if (metadata != null && !string.IsNullOrEmpty(metadata.ImagePath))
                    {
                        return metadata.ImagePath;
                    }

                    return content.FilmArtPath;
                }

                return null;
            }
        }

        public bool CanQaFilm
        {
            get
            {
                return Quabetro.Shared.Utility.GetApplicationMode() == ApplicationMode.Film;
            }
        }

        /// <summary>
        /// Each added item must be an IContent or the cast in the loop throws. Raising
        /// SelectedItemImagePath makes the view fetch the preview image again.
        /// </summary>
        public void AddSelectedItems(IList addedItems)
        {
            foreach (IContent addedItem in addedItems)
            {
                this._selectedItems.Add(addedItem);
            }

            this.RefreshCommands();
            this.RaisePropertyChanged("SelectedItemImagePath");
        }

        protected override void OnImportsDone()
        {
            // Subscriptions are made here rather than in the constructor because the imported
            // fields are only set once MEF has satisfied the imports. Edit notifications are
            // passed through DispatcherHelper.CheckBeginInvokeOnUI before they change the bound
            // collection.
            this._contentController.ContentEdited += (x, y) => DispatcherHelper.CheckBeginInvokeOnUI(() => this.HandleContentEdited(y));

            this._mediaGovernor.IsScheduleEnabledChanged += (x, y) => this.PlaySelectedContentCommand.RaiseCanExecuteChanged();
            // Stopping and finishing playback both re-enable the commands that are blocked while
            // something plays.
            this._mediaGovernor.StoppedPlaying += this.HandlePlaybackEnded;
            this._mediaGovernor.DonePlaying += this.HandlePlaybackEnded;
            this._mediaGovernor.StartedPlaying += this.HandleStartedPlaying;

            if (this._disableScheduleEvent != null)
            {
                this._disableScheduleEvent.Subscribe(this.HandleDisableScheduleEvent);
            }

            base.OnImportsDone();
        }

        private void HandleStartedPlaying(object sender, EventArgs e)
        {
            this._playSelectedContentCommand.RaiseCanExecuteChanged();
            this._deleteSelectionCommand.RaiseCanExecuteChanged();
            this._editSelectionCommand.RaiseCanExecuteChanged();
            this._qaSelectedContentCommand.RaiseCanExecuteChanged();
        }

        private void HandlePlaybackEnded(object sender, PlayInfoEventArgs e)
        {
            this._playSelectedContentCommand.RaiseCanExecuteChanged();
            this._deleteSelectionCommand.RaiseCanExecuteChanged();
            this._editSelectionCommand.RaiseCanExecuteChanged();
            this._qaSelectedContentCommand.RaiseCanExecuteChanged();
        }

        private void HandleDisableScheduleEvent(bool isOnDemandEnabled)
        {
            this._playSelectedContentCommand.RaiseCanExecuteChanged();
        }

        protected override void OnApplicationInitializing()
        {
            // Loads the initial list by running the same path as the Refresh button.
            this.RefreshCommand.Execute();
            base.OnApplicationInitializing();
        }

        /// <summary>
        /// Requires exactly one selected item. Ads must also pass CanQa at the current time, while
        /// other content types skip that check. The player must also be idle: either nothing is
        /// current, or the current item is not in the Playing state.
        /// </summary>
        private bool CanQa()
        {
            var result = this._selectedItems.Count == 1;
            if (result)
            {
                IContent content = this._selectedItems[0];
                if (content.ContentType == ContentType.Ad)
                {
                    result = content.CanQa(DateTime.Now);
                }

                if (result)
                {
                    result = this._mediaGovernor.Current == null;
                    if (!result)
                    {
                        result = this._mediaGovernor.Current.PlayerState != PlayerState.Playing;
                    }

                    return result;
                }
            }

            return false;
        }

        private bool CanPlay()
        {
            // On-demand play is allowed outright when the disable event was not imported or the
            // app runs in Film mode. Otherwise it follows IsOnDemandEnabled. For example, outside
            // Film mode with the event imported and IsOnDemandEnabled false, play stays disabled
            // whatever is selected.
            bool matchedModeSettings = (this._disableScheduleEvent == null) || (Quabetro.Shared.Utility.GetApplicationMode() == ApplicationMode.Film);
            if (!matchedModeSettings)
            {
                matchedModeSettings = this._disableScheduleEvent.IsOnDemandEnabled;
            }

            bool result = (this._selectedItems.Count == 1) && matchedModeSettings;
            if (result)
            {
                // After the mode check, the single item must be playable now, and the player must
                // not be in the Playing state.
                result = this._selectedItems[0].CanPlay(DateTime.Now);
                if (result)
                {
                    result = this._mediaGovernor.Current == null;
                    if (!result)
                    {
                        result = this._mediaGovernor.Current.PlayerState != PlayerState.Playing;
                    }

                    return result;
                }
            }

            return false;
        }

        private void ReloadContent()
        {
            // The controller's list fully replaces the current contents. Clearing first means a
            // repeated refresh never duplicates rows.
            IEnumerable<IContent> fromController = this._contentController.GetAllContent();
            this.Content.Clear();
            foreach (IContent content in fromController)
            {
                this.Content.Add(content);
            }

            this.RefreshCommands();
        }

        private void EditSelection()
        {
            // The edit dialog works on the first selected item; CanEdit guarantees there is
            // exactly one. _editRowVm is kept so EditRowCallback can read the edited item.
            this._editRowVm = new EditRowViewModel(this._selectedItems[0]);
            this.Prompt(this._editRowVm, this.EditRowCallback);
        }

        private bool CanEdit()
        {
            return this._selectedItems.Count == 1;
        }

        private void ApplyCouponCode()
        {
            var applyCouponCodeViewModel = new ApplyCouponCodeViewModel();
            Prompt(applyCouponCodeViewModel, null);
        }

        /// <summary>
        /// Applies controller notifications by ContentId. Added always appends, Delete removes a
        /// matching row if one exists, and Update refreshes the matching row in place or appends it
        /// when the list does not have it.
        /// </summary>
        private void HandleContentEdited(ContentEditedEventArgs e)
        {
            if (e.EditType == EditType.Added)
            {
                this.Content.Add(e.Content);
            }
            else
            {
                IContent item = this.Content.FirstOrDefault(x => x.ContentId == e.Content.ContentId);
                if (e.EditType == EditType.Delete && item != null)
                {
                    this.Content.Remove(item);
                }
                else if (e.EditType == EditType.Update && item != null)
                {
                    item.Refresh(e.Content);
                }
                else if (e.EditType == EditType.Update)
                {
                    this.Content.Add(e.Content);
                }
            }
        }

        private void LoadCustomContentDialog()
        {
            var openFileDialog = new OpenFileDialog();

            if (openFileDialog.ShowDialog() == false)
            {
                return;
            }

            // Files already inside GaltetecContentDirectory are rejected silently, with no alert.
            if (openFileDialog.FileName.StartsWith(this.AppConfiguration.GaltetecContentDirectory))
            {
                // Don't doit...
                return;
            }

            var usableAd = false;
            var duration = new TimeSpan();
            var fileName = openFileDialog.FileName;
            var currentFolder = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

            // Measures the file's length with Helper. Any exception is logged and leaves usableAd
            // false, so the user gets the same alert as for a file that is too short.
            try
            {
                using (var helper = new Helper())
                {
                    this.Logger.TraceInformation("entered making helper");
                    IEnumerable<string> output;
                    var rawDuration = helper.GetDuration(fileName, out output, currentFolder);
                    duration = new TimeSpan(0, 0, 0, rawDuration);
                    // Only lengths strictly above 2 seconds pass. A raw duration of 2 is rejected
                    // and 3 is accepted.
                    usableAd = duration.TotalSeconds > 2;
                }
            }
            catch (Exception exception)
            {
                this.Logger.TraceError("Error adding custom content -- {0}", exception);
            }

            if (!usableAd)
            {
                this.Logger.TraceInformation("User tried adding a custom content file that did not have a duration greater than {0} seconds -- file path: {1}", 2, fileName);

                string message = this.Translate("Quabetro_ContentLibrary_AddUsercontent_FailMissingDuration");
                this.Alert(message);
                return;
            }
            // The measured duration is handed to the dialog; AddUserContent later reads the name,
            // file and duration back from this instance.
            this._addUserContentViewModel = new AddUserContentViewModel(fileName, duration);
            this.Prompt(this._addUserContentViewModel, this.AddUserContent);
        }

        private void AddUserContent(bool? dialogResult)
        {
            if (dialogResult != true)
            {
                return;
            }
            // Duration is sent as whole seconds. The continuation runs on the UI context captured
            // here, so OnComplete can safely touch IsBusy and show alerts.
            Task.Factory.StartNew(() => _contentController.AddCustomContent(_addUserContentViewModel.FilmName, _addUserContentViewModel.Filename, (int)_addUserContentViewModel.Duration.TotalSeconds))
                .ContinueWith(OnComplete, TaskScheduler.FromCurrentSynchronizationContext());
            // Setting IsBusy after starting the task still happens before OnComplete clears it,
            // because the continuation is queued to this same UI context and cannot run until this
            // method returns.
            IsBusy = true;
        }

        private void OnComplete(Task<IContent> task)
        {
            IsBusy = false;
            if (task.Exception != null)
            {
                // The new item is not added here; a successful add reaches the list through the
                // controller's ContentEdited notification.
                Alert("Error adding custom content " + task.Exception.InnerException);
            }
        }

        /// <summary>
        /// Needs at least one selected item, none of which may share a ContentId with the content
        /// currently playing. Non-content playback, or nothing playing, does not block deletion.
        /// </summary>
        private bool CanDelete()
        {
            if (this._selectedItems == null || !this._selectedItems.Any())
            {
                return false;
            }

            var currentPlayback = this._mediaGovernor.Current as IContentPlayBack;
            return currentPlayback == null || this._selectedItems.All(selectedItem => currentPlayback.Content.ContentId != selectedItem.ContentId);
        }

        private void DeleteSelected()
        {
            string deleteQuestion = this.Translate("Quabetro.ContentLibrary.ContentViewModel.DeletePrompt");
            string deleteTitle = this.Translate("Quabetro.ContentLibrary.ContentViewModel.DeletePrompt.Title");
            this.Confirm(deleteQuestion, deleteTitle, this.Delete);
        }

        private void Delete(bool? dialogResult, object state)
        {
            if (dialogResult != true)
            {
                return;
            }
            this.IsBusy = true;
            // The controller delete runs off the UI thread; AfterDeleted runs back on the UI
            // context.
            Task.Factory.StartNew(this.Delete).ContinueWith(this.AfterDeleted, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void AfterDeleted(Task<ScheduleDeleteInfo> task)
        {
            if (task.Exception == null)
            {
                // Removes only the contents the controller reports as deleted, matched by
                // ContentId, so the local list reflects what actually happened.
                foreach (IContent content in task.Result.Contents)
                {
                    IContent toRemove = this.Content.FirstOrDefault(x => x.ContentId == content.ContentId);
                    if (toRemove != null)
                    {
                        this.Content.Remove(toRemove);
                    }
                }
            }
            else
            {
                this.Logger.TraceError("We had an error deleting {0}", task.Exception.InnerException);
                this.Alert(task.Exception.InnerException);
            }

            // The selection is cleared on both success and failure, so delete stays disabled until
            // the user selects again.
            this._selectedItems.Clear();
            this._deleteSelectionCommand.RaiseCanExecuteChanged();
            this.RaisePropertyChanged("DeleteSelectionCommand");
            this._collectionViewSource.View.Refresh();
            this.IsBusy = false;
        }

        private ScheduleDeleteInfo Delete()
        {
            return this._contentController.Delete(this._selectedItems);
        }

        private void Play()
        {
            // Playing an item blocks deleting it, so delete availability is re-checked right away.
            this._mediaGovernor.PlayOnDemand(this._selectedItems[0]);
            this._deleteSelectionCommand.RaiseCanExecuteChanged();
        }

        private void QaPlay()
        {
            this._mediaGovernor.PlayQualityAssurance(this._selectedItems[0]);
            this._deleteSelectionCommand.RaiseCanExecuteChanged();
        }

        private void EditRowCallback(bool? dialogResult)
        {
            if (dialogResult == true)
            {
                // Only a confirmed dialog sends the edited item to the controller. The list
                // updates later through the Update notification.
                this._contentController.Update(this._editRowVm.ItemToEdit);
            }
        }

        private void RefreshCommands()
        {
            this.PlaySelectedContentCommand.RaiseCanExecuteChanged();
            this.DeleteSelectionCommand.RaiseCanExecuteChanged();
            this.EditSelectionCommand.RaiseCanExecuteChanged();
            this.QualityAssureSelectedContentCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Case-insensitive substring match on Name; an empty or null filter accepts everything.
        /// For example, the filter "star" accepts "Lone Star".
        /// </summary>
        private void CollectionViewSourceFilter(object sender, FilterEventArgs e)
        {
            if (string.IsNullOrEmpty(this.Filter))
            {
                e.Accepted = true;
                return;
            }

            var content = (IContent)e.Item;
            e.Accepted = content.Name.IndexOf(this.Filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this._selectedItems.Count > 0;
        }

        /// <summary>
        /// Copies every selected item, one line each, in the order the items were selected.
        /// </summary>
        private void CopyExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var sb = new StringBuilder();
            this._selectedItems.ForEach(x => sb.Append(x.GenerateStringForClipboard() + Environment.NewLine));
            Clipboard.SetText(sb.ToString());
        }
    }

    /// <summary>
    /// Shows whether a row is custom content as a localized boolean. A null value, or one that is
    /// not IContent, gives the localized false.
    /// </summary>
    internal sealed class CustomContentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var content = value as IContent;
            return ((content != null) && (content.ContentType == ContentType.CustomContent)).GetLocalizedBoolean();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Returns the extension of the value's string form, so "clip.mp4" gives ".mp4". The value must
    /// not be null.
    /// </summary>
    internal sealed class ExtensionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return System.IO.Path.GetExtension(value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
