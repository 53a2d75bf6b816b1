/*
 * Presents the content that can be played right now as a name-filtered list, and keeps an ordered
 * lineup that staff add to, remove from and reorder. Each change goes through the lineup
 * controller first and is then reloaded into, or mirrored in, the bound collections. Playback
 * walks the lineup by play order: a cursor picks the first item at or beyond it, hands it to the
 * media governor, and moves on when the governor reports the item done. Governor stop events, DRM
 * cache flushes, date changes and content edits reset playing flags or reload the lists. After
 * each change the commands re-query their can-execute state, so the UI enables only valid actions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Linq.Expressions;

using Quabetro.Core.Contracts;
using Quabetro.Infrastructure;
using Quabetro.Infrastructure.Events;
using Quabetro.Model.Contracts;
using Quabetro.Shared;
using Microsoft.Practices.Prism.Commands;

namespace Quabetro.CinemaPlayer
{
   /// <summary>
   /// MEF fills the imported fields and View after construction, so the constructor must not use
   /// them; OnImportsDone is where they first become available.
   /// </summary>
   [ViewExportAttribute(Id = "6B7AA50D-3456-4563-8FBA-30C7A2E75EAE", RegionName = "MainNavigationRegion", TitleKey = "CinemaPlayer_ModuleTitle",
      Index="1", ImageUri = "pack://application:,,,/Quabetro.CinemaPlayer;component/Resources/mainnav.png")]
   class LineupViewModel : ViewModel
   {
      [Import]
      private IMediaGovernor _mediaGovernor;
      [Import]
      private IContentController _contentController;
      [Import]
      private ILineupController _lineupController;
      [Import]
      private DayChangedEvent _dayChangedEvent;
      /// <summary>
      /// AllowDefault leaves this field null when no export exists, which is why OnImportsDone
      /// subscribes to it only after a null check.
      /// </summary>
      [Import(AllowDefault=true)]
      private WindowsDrmCacheFlushEvent _windowsDrmCacheFlushEvent;

      private readonly DelegateCommand _startLineupCommand;
      private readonly DelegateCommand _moveLineupItemUpCommand;
      private readonly DelegateCommand _moveLineupItemDownCommand;
      private readonly DelegateCommand _gotoPreviousLineupItemCommand;
      private readonly DelegateCommand _gotoNextLineupItemCommand;
      private readonly DelegateCommand _stopLineupCommand;
      private readonly DelegateCommand _addToLineupCommand;
      private readonly DelegateCommand _removeFromLineupCommand;

      private LineupItem _selectedLineupItem;
      private string _filter;
      /// <summary>
      /// Playback cursor measured in play-order values, not list positions; it is compared against
      /// each item's PlayOrder.
      /// </summary>
      private int _playOrderCursor;
      private IContent _selectedContent;

      private readonly ObservableCollection<LineupItem> _lineup = new ObservableCollection<LineupItem>();
      private readonly ObservableCollection<IContent> _content = new ObservableCollection<IContent>();
      /// <summary>
      /// Filtered view over _content that backs Contents; the filter handler runs again whenever
      /// Filter changes and calls Refresh.
      /// </summary>
      private readonly CollectionViewSource _collectionViewSource = new CollectionViewSource();


      public LineupViewModel()
      {
         _startLineupCommand = new DelegateCommand(StartLineup, CanStartLineup);
         // Previous is enabled only while the cursor is above zero, so this command cannot push
         // the cursor below zero.
         _gotoPreviousLineupItemCommand = new DelegateCommand(PlayPreviousLineup, () =>
         {
            return _playOrderCursor > 0;
         });
         _gotoNextLineupItemCommand = new DelegateCommand(PlayNextLineup, CanPlayNextLineup);

         // Stop only asks the governor to stop; the lineup's playing flags are cleared later, when
         // StoppedPlaying reaches HandleMediaGovernorStopped.
         _stopLineupCommand = new DelegateCommand(() =>
         {
            _mediaGovernor.StopCurrentPlayback();
         });
         _addToLineupCommand = new DelegateCommand(AddToLineup, CanAddToLineup);
         _moveLineupItemUpCommand = new DelegateCommand(MoveLineupItemUp, CanMoveLineupItemUp);
         _moveLineupItemDownCommand = new DelegateCommand(MoveLineupItemDown, CanMoveLineupItemDown);
         _removeFromLineupCommand = new DelegateCommand(RemoveFromLineup, CanRemoveFromLineup);

         _collectionViewSource.Source = _content;
         _collectionViewSource.Filter += CollectionViewSourceFilter;
      }


      [Import(typeof(LineupView))]
      public override FrameworkElement View { get; set; }

      /// <summary>
      /// Order matters: play orders are renumbered and entries whose content no longer exists are
      /// purged before the lists are loaded, so LoadLineupList never builds items over missing
      /// content.
      /// </summary>
      protected override void OnImportsDone()
      {
         _mediaGovernor.DonePlaying += HandleMediaGovernorDonePlaying;
         _mediaGovernor.StoppedPlaying += HandleMediaGovernorStopped;
         _lineupController.RenumberPlayOrder();

         ReconsiderLineupContent();
         LoadContentList();

         // Edits may be raised off the UI thread; HandleEdit changes bound ObservableCollections,
         // so it is marshalled to the UI dispatcher.
         _contentController.ContentEdited += (sender, e) =>
         {
            DispatcherHelper.CheckBeginInvokeOnUI(() => HandleEdit(e));
         };

         LoadLineupList();
         this._dayChangedEvent.Subscribe(RefreshDueToDateChange, Microsoft.Practices.Prism.Events.ThreadOption.UIThread);

         //subscribe to the drm event - windows drm customer only
         if (null != _windowsDrmCacheFlushEvent)
         {
            _windowsDrmCacheFlushEvent.Subscribe(HandleWindowsDrmCacheFlush, Microsoft.Practices.Prism.Events.ThreadOption.UIThread);
         }
      }

      /// <summary>
      /// Removes, through the controller, any lineup entry whose ContentId is not among all known
      /// content. Example: a lineup with content ids 3 and 9, where only 3 exists, loses the entry
      /// for 9 and logs a warning. An empty lineup returns at once.
      /// </summary>
      private void ReconsiderLineupContent()
      {
         var currentLineup = _lineupController.GetLineup();
         if (!currentLineup.Any()) return;

         // Deferred query: it is enumerated again for every lineup entry checked below.
         var allContentIds = _contentController.GetAllContent().Select(x => x.ContentId);
         //check for lineup with missing content
         currentLineup.ForEach(item =>
         {
            int currentContentId = item.ContentId;
            if (allContentIds.All(x => x != currentContentId))
            {
               this.Logger.TraceWarning("LineupViewModel -- Found a lineup entry (id={0}) which linked to a non-existant content record (id={1}).  This lineup entry was removed.", item.LineupId, currentContentId);
               _lineupController.Remove(item.LineupId);
            }
         });
      }
      
      /// <summary>
      /// A DRM cache flush clears every playing flag without calling the governor, so the
      /// navigation commands return to their idle state.
      /// </summary>
      private void HandleWindowsDrmCacheFlush(object o)
      {
         _lineup.ForEach(x => x.IsPlaying = false);
         RaisePropertyChanged("IsPlayingLineup");

         RefreshPlaybackNavigation();
      }

      private void RefreshDueToDateChange(DateTime dateTime)
      {
         LoadLineupList();
         LoadContentList();
      }

      /// <summary>
      /// Rebuilds the bound lineup from the controller. Entries whose content cannot play at this
      /// moment are removed from the controller as well, not just hidden. A null lineup leaves the
      /// list empty, and the Lineup change notification is then not raised. The reload builds new
      /// items, so the playing entry, if it is still listed, is flagged again by its id and the
      /// cursor follows its play order.
      /// </summary>
      private void LoadLineupList()
      {
         var playing = _lineup.FirstOrDefault(x => x.IsPlaying);
         _lineup.Clear();

         DateTime now = DateTime.Now;

         var lineup = _lineupController.GetLineup();
         if (null == lineup) return;
         foreach (var item in lineup)
         {
            if (!item.Content.Value.CanPlay(now))
            {
               _lineupController.Remove(item.LineupId);
            }
            else
            {
               _lineup.Add(new LineupItem(item));
            }
         }

         var reloaded = null == playing ? null : _lineup.FirstOrDefault(x => x.Lineup.LineupId == playing.Lineup.LineupId);
         if (null != reloaded)
         {
            reloaded.IsPlaying = true;
            _playOrderCursor = reloaded.Lineup.PlayOrder;
         }

         RaisePropertyChanged("Lineup");
      }
      
      /// <summary>
      /// Lists only content whose CanPlay is true at the current time, so the list is rebuilt again
      /// when the day changes.
      /// </summary>
      private void LoadContentList()
      {
         _content.Clear();

         DateTime current = DateTime.Now;

         _contentController.GetAllContent().ForEach(x =>
         {
            if (x.CanPlay(current)) _content.Add(x);
         });

         RaisePropertyChanged("Contents");
      }

      public ICollectionView Contents
      {
         get { return _collectionViewSource.View; }
      }

      /// <summary>
      /// Unchanged values are ignored; a new value re-runs CollectionViewSourceFilter over every
      /// item through Refresh.
      /// </summary>
      public string Filter
      {
         get { return _filter; }
         set
         {
            if (value == _filter)
               return;

            _filter = value;
            RaisePropertyChanged("Filter");
            _collectionViewSource.View.Refresh();
         }
      }

      public IContent SelectedContent
      {
         get { return _selectedContent; }
         set
         {
            if (value == _selectedContent)
               return;

            _selectedContent = value;
            RaisePropertyChanged("SelectedContent");
            _addToLineupCommand.RaiseCanExecuteChanged();
         }
      }


      public ObservableCollection<LineupItem> Lineup
      {
         get { return _lineup; }
      }

      /// <summary>
      /// There is no equality check, so every assignment raises the notification and re-evaluates
      /// the move and remove commands.
      /// </summary>
      public LineupItem SelectedLineupItem
      {
         get { return _selectedLineupItem; }
         set
         {
            _selectedLineupItem = value;
            RaisePropertyChanged("SelectedLineupItem");
            _moveLineupItemDownCommand.RaiseCanExecuteChanged();
            _moveLineupItemUpCommand.RaiseCanExecuteChanged();
            _removeFromLineupCommand.RaiseCanExecuteChanged();
         }
      }

      /// <summary>
      /// Derived from the items' flags rather than stored, so every place that changes a flag must
      /// raise this property's notification itself.
      /// </summary>
      public bool IsPlayingLineup
      {
         get { return _lineup.Any(x => x.IsPlaying); }
      }

      public ICommand AddItemToLineup
      {
         get { return _addToLineupCommand; }
      }

      public ICommand RemoveItemFromLineup
      {
         get { return _removeFromLineupCommand; }
      }

      public ICommand MoveTheLineupItemUp
      {
         get { return _moveLineupItemUpCommand; }
      }

      public ICommand MoveTheLineupItemDown
      {
         get { return _moveLineupItemDownCommand; }
      }

      public ICommand StartTheLineup
      {
         get { return _startLineupCommand; }
      }

      public ICommand PlayThePreviousLineupItem
      {
         get { return _gotoPreviousLineupItemCommand; }
      }

      public ICommand PlayTheNextLineupItem
      {
         get { return _gotoNextLineupItemCommand; }
      }

      public ICommand StopPlayingTheLineup
      {
         get { return _stopLineupCommand; }
      }

      /// <summary>
      /// The removed item's position is taken before the reload, and afterwards a neighbour is
      /// selected. Example: removing index 2 of five items selects the new index 1; removing the
      /// last of three (index 2, new count 2) selects the new last item; removing index 0 selects
      /// the new first item.
      /// </summary>
      private void RemoveFromLineup(LineupItem item)
      {
         // Counts the entries before the matching id; this equals the count when no entry matches.
         var index = _lineup.TakeWhile(x => x.Lineup.LineupId != item.Lineup.LineupId).Count();

         _lineupController.Remove(item.Lineup.LineupId);
         _moveLineupItemDownCommand.RaiseCanExecuteChanged();
         _moveLineupItemUpCommand.RaiseCanExecuteChanged();
         _removeFromLineupCommand.RaiseCanExecuteChanged();
         _startLineupCommand.RaiseCanExecuteChanged();

         LoadLineupList();

         if (_lineup.Count == 0)
            return;

         if (index >= _lineup.Count)
            SelectedLineupItem = _lineup[_lineup.Count - 1];
         else if (index <= 0)
            SelectedLineupItem = _lineup[0];
         else
            SelectedLineupItem = _lineup[index - 1];
      }

      /// <summary>
      /// Adding is blocked during playback, as well as when no content is selected.
      /// </summary>
      private bool CanAddToLineup()
      {
         return (!IsPlayingLineup && SelectedContent != null);
      }

      /// <summary>
      /// The controller creates the stored entry, and the returned entry is appended locally
      /// instead of reloading the whole lineup.
      /// </summary>
      private void AddToLineup()
      {
         var newLineupItem = _lineupController.Add(SelectedContent.ContentId);
         AddToLineup(new LineupItem(newLineupItem));
         RaisePropertyChanged("Lineup");
      }

      private void AddToLineup(LineupItem lineupItem)
      {
        _lineup.Add(lineupItem);

         _moveLineupItemDownCommand.RaiseCanExecuteChanged();
         _moveLineupItemUpCommand.RaiseCanExecuteChanged();
         _removeFromLineupCommand.RaiseCanExecuteChanged();
         _startLineupCommand.RaiseCanExecuteChanged();
      }

      /// <summary>
      /// With the cursor at 0, EvaluateAndPlayNext starts from the item with the lowest play order
      /// that is zero or greater.
      /// </summary>
      private void StartLineup()
      {
         _playOrderCursor = 0;

         EvaluateAndPlayNext();
      }

      private void PlayNextLineup()
      {
         ++_playOrderCursor;
         EvaluateAndPlayNext();
      }

      private void PlayPreviousLineup()
      {
         _playOrderCursor = _lineup.Select(x => x.Lineup.PlayOrder).Where(x => x < _playOrderCursor).DefaultIfEmpty(0).Max();
         EvaluateAndPlayNext();
      }

      /// <summary>
      /// Next is enabled while some item has a play order beyond the cursor. Example: with play
      /// orders 0, 1 and 2, a cursor of 2 disables it.
      /// </summary>
      private bool CanPlayNextLineup()
      {
         return _lineup.Any(x => x.Lineup.PlayOrder > _playOrderCursor);
      }

      /// <summary>
      /// Reacts to any stop the governor reports. Only play info that was not already Stopped or
      /// Broken is used to clear the matching entry's flag, which is found by LineupId. The playing
      /// state and the navigation commands are refreshed in every case.
      /// </summary>
      private void HandleMediaGovernorStopped(object sender, PlayInfoEventArgs e)
      {
         if (e.PlayInfo is LineupPlayInfo && e.PlayInfo.PlayerState != Player.Contracts.PlayerState.Stopped && e.PlayInfo.PlayerState != Player.Contracts.PlayerState.Broken)
         {
            LineupPlayInfo info = (LineupPlayInfo)e.PlayInfo;
            _lineup.First(x => x.Lineup.LineupId == info.LineupItem.LineupId).IsPlaying = false;
         }

         RaisePropertyChanged("IsPlayingLineup");
         RefreshPlaybackNavigation();
      }

      private bool CanMoveLineupItemDown()
      {
         return !IsPlayingLineup && _lineup.Count > 1 && SelectedLineupItem != null
                      && GetSelectedLineupItemIndex() < (_lineup.Count - 1);
      }

      /// <summary>
      /// The controller reorders first, and the list is then rebuilt in the controller's order.
      /// Because the rebuilt items are new objects, the selection is restored by LineupId; clearing
      /// it first makes the setter re-evaluate the commands twice.
      /// </summary>
      private void MoveLineupItemDown()
      {
         _lineupController.MoveDown(SelectedLineupItem.Lineup.LineupId);

         LineupItem movedItem = SelectedLineupItem;
         _lineup.Clear();
         _lineupController.GetLineup().ForEach(x => _lineup.Add(new LineupItem(x)));
         SelectedLineupItem = null;

         foreach (LineupItem item in _lineup.Where(item => movedItem.Lineup.LineupId == item.Lineup.LineupId))
         {
            SelectedLineupItem = item;
            break;
         }
      }

      private bool CanMoveLineupItemUp()
      {
         return !IsPlayingLineup && _lineup.Count > 1 && SelectedLineupItem != null
                      && GetSelectedLineupItemIndex() > 0;
      }

      /// <summary>
      /// Mirrors MoveLineupItemDown: reorder through the controller, rebuild, then restore the
      /// selection by LineupId.
      /// </summary>
      private void MoveLineupItemUp()
      {
         _lineupController.MoveUp(SelectedLineupItem.Lineup.LineupId);

         LineupItem movedItem = SelectedLineupItem;
         _lineup.Clear();
         _lineupController.GetLineup().ForEach(x => _lineup.Add(new LineupItem(x)));
         SelectedLineupItem = null;

         foreach (LineupItem item in _lineup.Where(item => movedItem.Lineup.LineupId == item.Lineup.LineupId))
         {
            SelectedLineupItem = item;
            break;
         }
      }

      private bool CanStartLineup()
      {
         return !IsPlayingLineup && _lineup.Count > 0;
      }

      /// <summary>
      /// Completion of any playback advances the cursor by one, but only while a lineup item is
      /// flagged as playing.
      /// </summary>
      private void HandleMediaGovernorDonePlaying(object sender, PlayInfoEventArgs e)
      {
         if (IsPlayingLineup)
         {
            PlayNextLineup();
         }
      }

      /// <summary>
      /// Returns the selected item's position in _lineup, or -1 when nothing is selected.
      /// </summary>
      private int GetSelectedLineupItemIndex()
      {
         if (SelectedLineupItem == null)
            return -1;

         return _lineup.TakeWhile(x => x.Lineup.LineupId != SelectedLineupItem.Lineup.LineupId).Count();
      }

      /// <summary>
      /// Clears all flags, then plays the item with the lowest play order at or above the cursor.
      /// Example: with the cursor at 2 and play orders 0, 1, 3 and 4, item 3 plays. An item that
      /// cannot play now is logged and skipped by recursing through PlayNextLineup. When no item
      /// qualifies, nothing plays and every flag stays cleared, which ends the lineup.
      /// </summary>
      private void EvaluateAndPlayNext()
      {
         _lineup.ForEach(x => x.IsPlaying = false);
         var playNow = _lineup.Where(x => x.Lineup.PlayOrder >= _playOrderCursor).OrderBy(x => x.Lineup.PlayOrder).FirstOrDefault();

         if (null != playNow)
         {
            _playOrderCursor = playNow.Lineup.PlayOrder;
            if (!playNow.Lineup.Content.Value.CanPlay(DateTime.Now))
            {
               this.Logger.TraceInformation("Lineup had content {0} in the lineup (ContentId={1}), but CanPlay() function evaluated to false.  Moving on to next lineup item (if any).", playNow.Lineup.Content.Value.Name, playNow.Lineup.Content.Value.ContentId);
               this.PlayNextLineup();
               return;
            }

            // The next item must have exactly the current play order plus one; after a gap, or at
            // the end, the governor is told there is no next item.
            var nextInLineup = _lineup.FirstOrDefault(x => x.Lineup.PlayOrder == playNow.Lineup.PlayOrder + 1);

            _mediaGovernor.PlayLineupItem(playNow.Lineup, _lineup.Count, nextInLineup == null ? null : nextInLineup.Lineup);

            playNow.IsPlaying = true;
         }

         RaisePropertyChanged("IsPlayingLineup");
         _addToLineupCommand.RaiseCanExecuteChanged();
         RefreshPlaybackNavigation();
      }

      /// <summary>
      /// Add: content that can play now is added to the list. Delete: the playing
      /// entry's id is remembered, the content is dropped, the lineup is reloaded, and the flag is
      /// reapplied to the entry with the same id. Edit: tracked content and any lineup copies are
      /// refreshed in place. Untracked content reloads the whole list, since the edit may have made
      /// it playable, and clears the selection.
      /// </summary>
      private void HandleEdit(ContentEditedEventArgs e)
      {
         if (e.EditType == EditType.Add && e.Content.CanPlay(DateTime.Now))
         {
            //something downstream decided that this record belongs, so let's yank it back in if it satisfies the ourcondition

            _content.Add(e.Content);
            return;
         }

         if (e.EditType == EditType.Delete)
         {
            IContent tracked = _content.SingleOrDefault(x => x.ContentId == e.Content.ContentId);
            if (tracked != null)
            {
               _content.Remove(tracked);
               // The reload keeps the playing entry flagged.
               LoadLineupList();
               RaisePropertyChanged("Lineup");
            }
            return;
         }
         if (e.EditType == EditType.Edit)
         {
            IContent tracked = _content.SingleOrDefault(x => x.ContentId == e.Content.ContentId);

            //if tracked is null, then we're not tracking it in this view
            if (tracked != null)
            {
               tracked.Refresh(e.Content);

               //update any entry in the lineup to reflect the change
               Lineup.Where(x => x.Lineup.Content.Value.ContentId == tracked.ContentId).ForEach(x => x.Lineup.Content.Value.Refresh(e.Content));
               return;
            }

            LoadContentList();
            SelectedContent = null;
         }
      }

      /// <summary>
      /// An empty filter accepts everything; otherwise it keeps names that contain the text,
      /// ignoring case. Example: "star" matches "Lone Star".
      /// </summary>
      private void CollectionViewSourceFilter(object sender, FilterEventArgs e)
      {
         if (string.IsNullOrEmpty(Filter))
         {
            e.Accepted = true;
            return;
         }

         e.Accepted = ((IContent)e.Item).Name.IndexOf(Filter, StringComparison.OrdinalIgnoreCase) >= 0;
      }

      private bool CanRemoveFromLineup()
      {
         return SelectedLineupItem != null && !IsPlayingLineup;
      }
      
      /// <summary>
      /// Resolves the selected item in _lineup by LineupId, then uses the index-preserving removal
      /// above.
      /// </summary>
      private void RemoveFromLineup()
      {
         RemoveFromLineup(_lineup.First(x => x.Lineup.LineupId == SelectedLineupItem.Lineup.LineupId));
      }

      /// <summary>
      /// Called after every playback state change, so that start, previous, next and stop reflect
      /// the new cursor and flags, and add, remove and move the playing state.
      /// </summary>
      private void RefreshPlaybackNavigation()
      {
         _startLineupCommand.RaiseCanExecuteChanged();
         _gotoPreviousLineupItemCommand.RaiseCanExecuteChanged();
         _gotoNextLineupItemCommand.RaiseCanExecuteChanged();
         _stopLineupCommand.RaiseCanExecuteChanged();
         _addToLineupCommand.RaiseCanExecuteChanged();
         _removeFromLineupCommand.RaiseCanExecuteChanged();
         _moveLineupItemUpCommand.RaiseCanExecuteChanged();
         _moveLineupItemDownCommand.RaiseCanExecuteChanged();
      }
   }
}
