/*
 * A view model, exported through MEF into the main navigation region, that keeps a filtered list
 * of licensed content and bulletins beside the intermission playlist. Selection changes come in
 * through the Add/Remove selection methods, which re-evaluate the commands that depend on them.
 * The commands ask the intermission controller to add, delete or reorder, and PlayListContent
 * changes when the controller's IntermissionEdited event reaches HandleEdit. Events from the other
 * imported services mark the playing entry, refresh next-up content, reload both lists on a new
 * day and track the intermission type. All of these handlers are attached in OnImportsDone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Quabetro.Core.Contracts;
using Quabetro.Infrastructure;
using Quabetro.Infrastructure.Events;
using Quabetro.Intermission.Contracts;
using Quabetro.Model.Contracts;
using Quabetro.Shared;
using Quabetro.Video.Contracts;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;


namespace Quabetro.Intermission
{
    [Export]
    [ViewExport(Id = "396B64CC-754B-4221-BA09-BD5F90262449", TitleKey = "IntermissionView_IntermissionTitleKey", RegionName = "MainNavigationRegion", Index = "1", ImageUri = @"pack://application:,,,/Quabetro.Intermission;component/Resources/intermissionviewnav.png")]
    internal class IntermissionViewModel : ViewModel, IActiveAware
    {
        #region Imports

        [Import]
        private IContentController _contentController;
        [Import]
        private IIntermissionController _intermissionController;
        [Import]
        private IMediaGovernor _mediaGovernor;
        [Import]
        private IIntermissionManager _intermissionManager;
        [Import]
        private IBulletinController _bulletinController;
        [Import]
        private AuxiliaryIntermissionEvent _auxiliaryIntermissionEvent;
        [Import]
        private IAppConfigController _appConfig;
        [Import]
        private DayChangedEvent _dayChangedEvent;
        #endregion

        [Import(typeof(IntermissionView))]
        public override FrameworkElement View { get; set; }

        public IntermissionViewModel()
        {
            // Each CanExecute reads a selection list, so every selection change must call
            // RaiseCanExecuteChanged for the buttons to update.
            _addSelectedToPlayListCommand = new DelegateCommand(AddToPlaylist, () => SelectedContentItems.Count > 0);
            _deleteSelectedPlayListCommand = new DelegateCommand(DeleteFromPlaylist, CanDeleteFromPlaylist);
            _moveUpCommand = new DelegateCommand(MoveUp, () => _selectedIntermission.Count > 0);
            _moveDownCommand = new DelegateCommand(MoveDown, () => _selectedIntermission.Count > 0);
            // Create the binding and add it to the collection
            var copyCommand = new CommandBinding(ApplicationCommands.Copy, CopyExecuted, CanCopy);
            // Register a class handler with CommandManager
            CommandManager.RegisterClassCommandBinding(typeof(IntermissionViewModel), copyCommand);
            this.CommandBindings.Add(copyCommand);
            // Contents exposes this view, not _content itself, so every item passes through
            // CollectionViewSourceFilter.
            _collectionViewSource.Source = _content;
            _collectionViewSource.Filter += CollectionViewSourceFilter;
            // No CanExecute predicate, so this command is always enabled; with nothing selected
            // it does nothing.
            _addNextUpToPlaylist = new DelegateCommand(AddNextUpToPlay);
        }

        
        #region Private Members
        /// <summary>
        /// Licensed videos first, then bulletins wrapped as BulletinImageContent.
        /// </summary>
        private readonly ObservableCollection<IContent> _content = new ObservableCollection<IContent>();
        private readonly ObservableCollection<PlayListItem> _playListContent = new ObservableCollection<PlayListItem>();
        /// <summary>
        /// These two lists follow the multi-selections only through the Add/Remove selection
        /// methods below.
        /// </summary>
        private readonly IList<IContent> _selectedContent = new List<IContent>();
        private readonly IList<PlayListItem> _selectedIntermission = new List<PlayListItem>();
        private readonly DelegateCommand _addSelectedToPlayListCommand;
        private readonly DelegateCommand _addNextUpToPlaylist;
        private readonly DelegateCommand _deleteSelectedPlayListCommand;
        private readonly CollectionViewSource _collectionViewSource = new CollectionViewSource();
        private readonly DelegateCommand _moveUpCommand;
        private readonly DelegateCommand _moveDownCommand;
        private string _filter;
        private bool _isAuxInputAllowed;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first activation always reloads.
        /// </summary>
        private DateTime _lastLoad;
        #endregion


        public DelegateCommand AddNextUpToPlaylist
        {
            get { return _addNextUpToPlaylist; }
        }


        public string Filter
        {
            get { return _filter; }
            set
            {
                // An unchanged value skips the Refresh, which re-runs the filter over every item.
                if (value == _filter) return;
                _filter = value;
                _collectionViewSource.View.Refresh();
            }
        }

        public ICollectionView Contents
        {
            get { return _collectionViewSource.View; }
        }


        public IList<PlayListItem> SelectedPlayListItems
        {
            get { return _selectedIntermission; }
        }

        public ICommand MoveDownCommand
        {
            get { return _moveDownCommand; }
        }

        public ICommand MoveUpCommand
        {
            get { return _moveUpCommand; }
        }

        public ICommand AddSelectedToPlayListCommand
        {
            get { return _addSelectedToPlayListCommand; }
        }

        public ICommand DeleteSelectedFromPlaylist
        {
            get { return _deleteSelectedPlayListCommand; }
        }

        public IList<IContent> SelectedContentItems
        {
            get { return _selectedContent; }
        }

        /// <summary>
        /// Each removed item must be an IContent, or the cast in the foreach throws. Add only
        /// depends on the content selection, so only its CanExecute is re-evaluated.
        /// </summary>
        public void RemoveSelectedContent(IList removedItems)
        {
            foreach (IContent item in removedItems)
                SelectedContentItems.Remove(item);

            _addSelectedToPlayListCommand.RaiseCanExecuteChanged();
        }

        public void AddSelectedContent(IList addedItems)
        {
            foreach (IContent item in addedItems)
                SelectedContentItems.Add(item);

            _addSelectedToPlayListCommand.RaiseCanExecuteChanged();
        }

        public void RemoveSelectedIntermission(IList removedItems)
        {
            foreach (PlayListItem item in removedItems)
                _selectedIntermission.Remove(item);

            _deleteSelectedPlayListCommand.RaiseCanExecuteChanged();
            _moveUpCommand.RaiseCanExecuteChanged();
            _moveDownCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Delete, move up and move down all depend on the playlist selection, so all three are
        /// re-evaluated.
        /// </summary>
        public void AddSelectedIntermission(IList addedItems)
        {
            foreach (PlayListItem item in addedItems)
                _selectedIntermission.Add(item);

            _deleteSelectedPlayListCommand.RaiseCanExecuteChanged();
            _moveUpCommand.RaiseCanExecuteChanged();
            _moveDownCommand.RaiseCanExecuteChanged();
        }

        public ObservableCollection<PlayListItem> PlayListContent
        {
            get { return _playListContent; }
        }

        /// <summary>
        /// MEF sets the imported fields after the constructor runs, so subscriptions to their
        /// events are made here.
        /// </summary>
        protected override void OnImportsDone()
        {
            _mediaGovernor.StartedPlaying += MediaGovernorStartedPlaying;
            _mediaGovernor.NextChanged += MediaGovernorNextChanged;
            // HandleEdit is posted to the UI thread so that the bound ObservableCollections change
            // on the dispatcher.
            _intermissionController.IntermissionEdited += (x, y) => DispatcherHelper.CheckBeginInvokeOnUI(() => HandleEdit(y));
            _intermissionManager.IntermissionTypeChanged += IntermissionManagerIntermissionTypeChanged;
            _contentController.ContentEdited += (x, y) => DispatcherHelper.CheckBeginInvokeOnUI(() => HandleEdit(y));
            _bulletinController.BulletinEdited += BulletinControllerOnBulletinEdited;
            // Any auxiliary-intermission event turns IsAuxInputAllowed on, and nothing in this
            // class turns it off.
            _auxiliaryIntermissionEvent.Subscribe(x => IsAuxInputAllowed = true);
            // The getter returned false while the manager was null, so the binding is refreshed
            // now that it is set.
            RaisePropertyChanged(() => ShowSynopsisOnUpNext);
            _dayChangedEvent.Subscribe(x => DispatcherHelper.CheckBeginInvokeOnUI(ReloadContentAndIntermissionList));

            SelectedPlayListItems.Clear();
            RaisePropertyChanged(() => SelectedPlayListItems);
            _deleteSelectedPlayListCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Rebuilds both lists from the controllers: content within its license, then every
        /// bulletin, then one playlist entry per intermission. It runs at initialization, on a day
        /// change and on the first activation of a new day, so license windows are checked again.
        /// </summary>
        private void ReloadContentAndIntermissionList()
        {
            _content.Clear();
            foreach (var video in _contentController.GetAllContent().Where(x => x.IsWithinLicense))
            {
                _content.Add(video);
            }

            //Add Bulletins to ContentList
            var bulletins = _bulletinController.GetBulletins();
            foreach (var bulletin in bulletins)
            {
                _content.Add(new BulletinImageContent(bulletin));   
            }
            
            PlayListContent.Clear();
            foreach (var intermission in _intermissionController.GetAllIntermissions())
                PlayListContent.Add(new PlayListItem(intermission));
        }
        

        /// <summary>
        /// Entries with no ContentId are refreshed from the next item's content, or with null when
        /// nothing is next. ToArray iterates over a snapshot of the playlist.
        /// </summary>
        private void MediaGovernorNextChanged(object sender, EventArgs e)
        {
            var next = _mediaGovernor.Next;
            var nextContent = next != null ? next.Content : null;
            foreach (var playListItem in PlayListContent.ToArray().Where(x => !x.Intermission.ContentId.HasValue))
            {
                playListItem.Intermission.Content.Value.Refresh(nextContent);
            }
        }

        /// <summary>
        /// The note appears only for AuxInput, when media publishing is set up and the Publish
        /// setting parses as true. A missing or unparseable setting leaves publishing false.
        /// </summary>
        private void IntermissionManagerIntermissionTypeChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => IntermissionType);
            RaisePropertyChanged(() => ShouldSynopsisCheckboxShow);
            if (_intermissionManager.IntermissionType != IntermissionType.AuxInput) return;
            
            //Auxiliary Intermission Alert if LooksPublish is setup           
            if(!Quabetro.Shared.Utility.IsMediaLooksPublishing()) return;
            bool publishing;
            bool.TryParse(_appConfig["Publish"], out publishing);
            if(!publishing) return;

            Alert(Translate("Quabetro_Intermission_AuxInputWithWmsPublish_Note"));

        }

        public bool ShowSynopsisOnUpNext
        {
            get
            {
                return _intermissionManager != null && _intermissionManager.ShowSynopsisOnNextUp;
            }
            set
            {
                _intermissionManager.ShowSynopsisOnNextUp = value;
                // The .PNG test ignores case, while the CustomContent test is case-sensitive.
                if(_mediaGovernor.Current.PlayFilename.ToUpper().Contains(".PNG") && !_mediaGovernor.Current.PlayFilename.Contains("CustomContent")) // need to force UpNext with Synopsis label to resync
                { //Forcing a cycle between standard and synopsis types
                    // Setting None and then Standard always ends on Standard, whatever type was
                    // set before.
                    _intermissionManager.IntermissionType = IntermissionType.None;
                    _intermissionManager.IntermissionType = IntermissionType.Standard;
                }
            }
        }

        /// <summary>
        /// What plays between shows, as the screen chooses it
        /// </summary>
        public IntermissionType IntermissionType
        {
            // Reads None until the manager is imported; the setter needs the manager to be
            // present.
            get { return _intermissionManager != null ? _intermissionManager.IntermissionType : IntermissionType.None; }
            set { _intermissionManager.IntermissionType = value; }
        }

        public bool ShouldSynopsisCheckboxShow
        {
            get
            {
                // The synopsis option applies only to the Standard and ActiveTimer types.
                return _intermissionManager != null && (_intermissionManager.IntermissionType == IntermissionType.Standard || _intermissionManager.IntermissionType == IntermissionType.ActiveTimer);
            }
        }

        public bool IsAuxInputAllowed
        {
            get { return _isAuxInputAllowed; }
            set
            {
                _isAuxInputAllowed = value;
                RaisePropertyChanged(() => IsAuxInputAllowed);
            }
        }

        protected override void OnApplicationInitializing()
        {
            // Both lists are filled before the base initialization runs.
            ReloadContentAndIntermissionList();
            base.OnApplicationInitializing();
        }

        private void CollectionViewSourceFilter(object sender, FilterEventArgs e)
        {
            // An empty filter accepts everything. Otherwise a name must contain the filter in any
            // case, so "news" accepts "Evening News".
            if (String.IsNullOrEmpty(Filter))
            {
                e.Accepted = true;
                return;
            }
            e.Accepted = ((IContent)e.Item).Name.IndexOf(Filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private void MediaGovernorStartedPlaying(object sender, PlayInfoEventArgs e)
        {
            // Every Playing flag is cleared first. Only the entry whose IntermissionId matches a
            // playing intermission playlist is set again; any other playback leaves them all
            // cleared.
            foreach (PlayListItem item in _playListContent)
                item.Playing = false;
            var intermissionPlayback = e.PlayInfo as IPlayingIntermissionPlaylist;
            if (intermissionPlayback != null)
            {
                var match = _playListContent.FirstOrDefault(x => x.Intermission.IntermissionId == intermissionPlayback.IntermissionId);
                if (match != null) match.Playing = true;
            }
        }


        private void DeleteFromPlaylist()
        {
            // This only asks the controller to delete. HandleEdit removes the entries from
            // PlayListContent when the controller reports them as deleted.
            _intermissionController.Delete(_selectedIntermission.Select(x=>x.Intermission).ToList());
            _deleteSelectedPlayListCommand.RaiseCanExecuteChanged();
            _moveDownCommand.RaiseCanExecuteChanged();
            _moveUpCommand.RaiseCanExecuteChanged();
        }

        private bool CanDeleteFromPlaylist()
        {
            var playingPlaylist = _mediaGovernor.Current as IPlayingIntermissionPlaylist;
            // With no intermission playlist current (including nothing current), this returns true
            // even with nothing selected. Otherwise it needs a non-empty selection that excludes
            // the playing intermission.
            if (playingPlaylist == null) return true;
            if (_selectedIntermission == null || !_selectedIntermission.Any()) return false;
            var intermissionId = playingPlaylist.IntermissionId;
            return _selectedIntermission.All(selectedItem => intermissionId != selectedItem.Intermission.IntermissionId);
        }

        private void AddToPlaylist()
        {
            // Items implementing ISetRuntime need a runtime before they are added. With none
            // selected, the whole selection is added at once.
            var boundSetRuntimes = SelectedContentItems.Where(x => x.GetType().GetInterfaces().Contains(typeof(ISetRuntime)));

            if (!boundSetRuntimes.Any())
            {
                _intermissionController.Add(SelectedContentItems);
                return;
            }

            var vm = new EnterRuntimeViewModel(boundSetRuntimes);
            Prompt(vm, dialogResult =>
                {
                    // A result other than true adds nothing. Otherwise the entered minutes become
                    // each item's Duration (2 gives 00:02:00), and then the whole selection is
                    // added.
                    if (dialogResult != true) return;
                    vm.Items.ForEach(x => ((ISetRuntime) x.MapBackTo).Duration = TimeSpan.FromMinutes(x.Runtime));
                    _intermissionController.Add(SelectedContentItems);
                });
        }
        private void AddNextUpToPlay()
        {
            // Uses only the first selected item; with nothing selected there is nothing to add.
            if (SelectedContentItems.Count == 0) return;
            var boundSetRuntimes = new List<IContent>();
            boundSetRuntimes.Add(SelectedContentItems[0]);

            var vm = new EnterRuntimeViewModel(boundSetRuntimes);
            Prompt(vm, dialogResult =>
            {
                // As in AddToPlaylist, a cancelled or closed dialog (false or null) adds nothing.
                if (dialogResult != true) return;
                // The minutes are written back only to items that take a runtime (bulletins); the
                // next-up slot gets the minutes entered whatever the item.
                vm.Items.Where(x => x.MapBackTo is ISetRuntime).ToList().ForEach(x => ((ISetRuntime)x.MapBackTo).Duration = TimeSpan.FromMinutes(x.Runtime));
                // The first item's minutes set the length of the next-up slot, so 1.5 gives 90
                // seconds.
                _intermissionController.AddNextUp(TimeSpan.FromMinutes(vm.Items[0].Runtime));
            });
        }
        private void MoveUp()
        {
            // Only the request is sent from here; new PlayOrder values come back through
            // HandleEdit's EditedItems.
            _intermissionController.MoveUp(_selectedIntermission.Select(x=>x.Intermission));
        }

        private void MoveDown()
        {
            _intermissionController.MoveDown(_selectedIntermission.Select(x=>x.Intermission));
        }

        /// <summary>
        /// Applies the controller's report: adds new entries, removes entries by IntermissionId,
        /// and copies PlayOrder onto existing entries. PlayListContent is not re-sorted here.
        /// </summary>
        private void HandleEdit(IntermissionEditedEventArgs e)
        {
            foreach (var intermission in e.AddedItems)
                PlayListContent.Add(new PlayListItem(intermission));

            foreach (var intermission in e.DeletedItems)
            {
                var listItem = PlayListContent.FirstOrDefault(x => x.Intermission.IntermissionId == intermission.IntermissionId);
                if (listItem != null) PlayListContent.Remove(listItem);
            }

            foreach(var intermission in e.EditedItems)
            {
                var current = PlayListContent.FirstOrDefault(x => x.Intermission.IntermissionId == intermission.IntermissionId);
                if (current != null)
                    current.Intermission.PlayOrder = intermission.PlayOrder;
            }
        }


        private void HandleEdit(ContentEditedEventArgs e)
        {
            // An Add for content outside its license falls into the else branch, matches neither
            // Remove nor Edit, and is ignored.
            if (e.EditType == EditType.Add && e.Content.IsWithinLicense)
                _content.Add(e.Content);
            else
            {
                if (e.EditType == EditType.Remove)
                {
                    var found = _content.SingleOrDefault(x => x.ContentId == e.Content.ContentId);
                    if (found != null)
                        _content.Remove(found);
                }
                else if (e.EditType == EditType.Edit)
                {
                    var found = _content.SingleOrDefault(x => x.ContentId == e.Content.ContentId);
                    if (found != null)
                    {
                        // The edit refreshes the listed item and also every playlist entry that
                        // shows the same content.
                        found.Refresh(e.Content);

                        foreach (var playListItem in PlayListContent.Where(x => x.Intermission.Content.Value.ContentId == found.ContentId))
                            playListItem.Intermission.Content.Value.Refresh(e.Content);
                    }
                }
            }
        }


        private void BulletinControllerOnBulletinEdited(object sender,
                                                        IEnumerable<BulletinEditedEventArgs> editedArgs)
        {

            //Handle the removals
            var removedBulletinIds = from x in editedArgs
                                        where x.EditType == EditType.Remove
                                        select x.Bulletin.Id;

            // The Cast expects every ISetRuntime item in _content to be a BulletinImageContent.
            var bulletinContents = _content.Where(x => x.GetType().GetInterfaces().Contains(typeof (ISetRuntime)))
                .Cast<BulletinImageContent>();
            foreach (int id in removedBulletinIds)
            {
                var item = bulletinContents.FirstOrDefault(x => x.Bulletin.Id == id);
                if (item != null)
                {
                    _content.Remove(item);
                }
            }

            // Added bulletins are wrapped and appended after the removals. Other edit types are
            // ignored.
            Quabetro.Infrastructure.Utility.ForEach(from x in editedArgs where x.EditType == EditType.Add select x,
                            x => _content.Add(new BulletinImageContent(x.Bulletin)));
            }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Copy is enabled only while content is selected.
            e.CanExecute = SelectedContentItems.Count > 0;
        }

        private void CopyExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var sb = new StringBuilder();
            // Each selected item's clipboard string is followed by a newline.
            Quabetro.Infrastructure.Utility.ForEach(SelectedContentItems,
                            x => sb.Append(x.GenerateStringForClipboard() + Environment.NewLine));
            Clipboard.SetText(sb.ToString());
        }

        #region IActiveAware Members
        public event EventHandler IsActiveChanged;

        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                if (_isActive == value) return;
                _isActive = value;
                // On becoming active, the lists reload when today's date is later than that of the
                // last reload. A last load yesterday at 23:50 and activation today at 00:10 give 1
                // day, so it reloads; a second activation on the same day does not.
                if(_isActive && DateTime.Now.Date.Subtract(_lastLoad.Date).TotalDays>0)
                {
                    _lastLoad = DateTime.Now;
                    ReloadContentAndIntermissionList();
                }
                // Raised on every real change, in both directions.
                if (IsActiveChanged != null)
                    IsActiveChanged(this, EventArgs.Empty);
            }
        }
        #endregion IActiveAware Members

        private bool _isActive;
    }
}
