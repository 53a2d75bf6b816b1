using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Quabetro.Infrastructure;
using Quabetro.Infrastructure.Events;
using Quabetro.Model.Contracts;

namespace Quabetro.Model.Data
{
    /// <summary>
    /// Exported through MEF as IIntermissionController. It also acts as its own IEqualityComparer,
    /// so the queries below match items by IntermissionId rather than by reference.
    /// </summary>
    [Export(typeof(IIntermissionController))]
    internal class IntermissionController : Controller, IIntermissionController, IEqualityComparer<IIntermission>
    {
        /// <summary>
        ///     raised when an intermission is added or removed from the intermission queue.
        ///     args contain any items changed.
        /// </summary>
        public event EventHandler<IntermissionEditedEventArgs> IntermissionEdited;


        public IEnumerable<IIntermission> GetAllIntermissions()
        {
            using ( var context = GetNewContext() )
            {
                // ToArray runs the query before the context is disposed. A deferred query returned
                // from here would fail once enumerated.
                return context.Intermission.ToArray();
            }
        }

        /// <summary>
        /// PlayOrder stays dense from zero. Every item after a deleted one shifts down once for
        /// each deleted item that sits before it.
        /// </summary>
        public void Delete(IEnumerable<IIntermission> toDelete)
        {
            // A null or empty input does nothing and raises no event.
            if ( toDelete.IsNullOrEmpty() ) return;

            using ( var context = GetNewContext() )
            {
                // Only rows at or after the lowest deleted PlayOrder can shift, so rows before it
                // are never loaded.
                var min = toDelete.Min(x => x.PlayOrder);

                // hit the db to get all items with a greater play order:
                var allIntermissionsWithPlayOrderGreaterThanDeleteTargetsMinPlayOrder =
                    context.Intermission.Where(p => p.PlayOrder >= min)
                        .OrderByDescending(p => p.PlayOrder)
                        .ToArray();

                // get the intersection of the above, and passed in toDelete collection, as a list (so we can enumerate)
                // entities that are actually in EF's context, not the detached versions passed in as toDelete
                var allDeletes = allIntermissionsWithPlayOrderGreaterThanDeleteTargetsMinPlayOrder
                    .Intersect( toDelete, this ).ToList();
                
                // decrement the play order as needed:
                foreach ( var intermission in allDeletes )
                {
                    // Compares against each deleted item's own PlayOrder, which does not change
                    // while its row is tracked. For example, deleting 2 and 4 from 0..5 moves 5 to
                    // 3 and 3 to 2.
                    foreach ( var dbTrackedIntermission in allIntermissionsWithPlayOrderGreaterThanDeleteTargetsMinPlayOrder )
                    {
                        if ( dbTrackedIntermission.PlayOrder > intermission.PlayOrder )
                        {
                            dbTrackedIntermission.PlayOrder--;
                        }
                    }
                }

                // delete all targets:
                foreach ( var intermission in allDeletes )
                {
                    context.DeleteObject( intermission );
                }

                // The context is disposed here and again when the using block ends. The event
                // below reads only arrays that are already loaded.
                context.SaveChanges();
                context.Dispose();

                // if anyone is listening, let them know items were changed:
                // sends all items that were known to have changed since execution (not just toDelete):
                if ( IntermissionEdited != null )
                {
                    // Edited items are the loaded rows minus the deleted ones, so listeners get
                    // the new PlayOrder values for everything that shifted.
                    IntermissionEdited( this,
                        new IntermissionEditedEventArgs(
                            allIntermissionsWithPlayOrderGreaterThanDeleteTargetsMinPlayOrder.Except( 
                                toDelete, this ), null, toDelete ) );
                }
            }

            // log the removals:
            foreach ( var x in toDelete )
            {
                // Logs the caller's copies, so the PlayOrder shown is the one from before the
                // delete, and Content must be loaded on each item.
                AddSystemMessageEvent.Publish(
                    new AddSystemMessageEventArgs(
                        SystemMessageSource.IntermissionController, Severity.Low, "deleting intermission ",
                        x.PlayOrder.ToString(), x.Content.Value.Name ) );
            }
        }

        /// <summary>
        /// Appends after the current highest PlayOrder, or at 0 when the queue is empty, keeping
        /// the order the input gave.
        /// </summary>
        public IEnumerable<IIntermission> Add(IEnumerable<IContent> contents)
        {
            int[] ids;

            IEnumerable<IIntermission> returnData;

            using ( var context = GetNewContext() )
            {
                var lastIntermission = context.Intermission.OrderByDescending( p => p.PlayOrder ).FirstOrDefault();

                int currentPlayOrder = lastIntermission != null ? lastIntermission.PlayOrder + 1 : 0;

                var addedIntermissions = new List<IIntermission>();

                foreach ( var content in contents )
                {
                    // if this is a bulletin image, add the linked bulletin id as DbTag:
                    var bulletinImageContent = content as BulletinImageContent;

                    Intermission newIntermission;

                    // A bulletin image stores the bulletin id and duration instead of a ContentId.
                    if ( bulletinImageContent != null )
                    {
                        newIntermission = new Intermission
                                              {
                                                  BulletinId = bulletinImageContent.Bulletin.Id,
                                                  NextUpDurationInSeconds =
                                                      bulletinImageContent.DurationInSeconds
                                              };
                    }
                    else
                    {
                        newIntermission = new Intermission
                                              {
                                                  ContentId = content.ContentId
                                              };
                    }
                    // set play order:
                    newIntermission.PlayOrder = currentPlayOrder++;

                    context.Intermission.AddObject(newIntermission);
                    addedIntermissions.Add( newIntermission );
                }
                // IntermissionId is only known after SaveChanges, so the ids are collected after
                // it.
                context.SaveChanges();

                // requery items that were added, in order to get potential null properties (id, content)
                // and because items will have a HuH timestamp, of which the service needs (concurrency)

                ids = addedIntermissions.Select( x => x.IntermissionId ).ToArray();

                // Requeries so the returned entities carry their database-generated values.
                returnData = context.Intermission.Where( p => ids.Contains( p.IntermissionId ) ).ToArray();

                if ( IntermissionEdited != null )
                {
                    IntermissionEdited( this, IntermissionEditedEventArgs.FromAddedItems( returnData ) );
                }

                foreach (var i in returnData)
                {
                    // log adds so we know what was added:
                    AddSystemMessageEvent.Publish(
                        new AddSystemMessageEventArgs(
                            SystemMessageSource.IntermissionController, Severity.Low, "adding intermission ",
                            i.PlayOrder.ToString(), i.Content.Value.Name ) );
                }
                return returnData;
            }
        }

        /// <summary>
        /// Moves each run of consecutive selected items up by one slot. The item just above each
        /// run drops below it by the run's length.
        /// </summary>
        public void MoveUp(IEnumerable<IIntermission> selected)
        {
            Intermission[] alteredData;

            using ( var context = GetNewContext() )
            {
                // The groups are sorted by PlayOrder, so the first group holds the lowest selected
                // index.
                var indexes = Partition( selected.Select(x => x.PlayOrder), x => x).ToList();

                // if we have a sequence starting at the first intermission index, get rid of it, since
                // it is not going to do anything anyway:
                if ( indexes.First().Contains( 0 ) )
                {
                    // A run starting at 0 cannot move up. Only the first group can contain 0.
                    indexes.Remove( indexes.First() );
                }

                // When nothing can move, this returns early and no event is raised.
                if ( !indexes.Any() ) return;

                var allIndexes = new List<int>();
                var targetIndexes = new List<int>();

                // collect the target value we want to move to based on the indexes we move up:
                foreach ( var i in indexes )
                {
                    allIndexes.AddRange( i );
                    // The target is the slot just above the run. For the run 5..7 the target is 4,
                    // which ends at 7 while the run becomes 4..6.
                    var target = i.Min() - 1;
                    
                    targetIndexes.Add( target );
                    allIndexes.Add( target );
                }

                alteredData = context.Intermission.Where( p => allIndexes.Contains( p.PlayOrder ) ).ToArray();

                foreach ( var intermission in alteredData )
                {
                    if ( targetIndexes.Contains( intermission.PlayOrder ) )
                    {
                        // this item is already at its target. only the selection moves:
                        // the current item is at its target. increment it so only the selection
                        // moves, not the target:
                        var possible = intermission.PlayOrder + 1;
                        // The run that starts just below the target decides how far the displaced
                        // item moves.
                        var posibleMatch = indexes.Find( x => x.Contains( possible ) );

                        // this index is now at the right position. in its current orientation,
                        // this represents a single index change, however if there is a sequence of selected indexes,
                        // we have to move by the group length (eg, 5->4 = 1, but 7->6, 6->5 [but we are using 7 as current item],
                        // = 2, and 3 & 4 would moved to 7 & 6 is we didnt add the group length):
                        intermission.PlayOrder += posibleMatch.Count();
                    }

                    else
                    {
                        // everything else can be normalized by decrementing:
                        intermission.PlayOrder--;
                    }
                }

                context.SaveChanges();
            }
            if ( IntermissionEdited != null && !alteredData.IsNullOrEmpty() )
            {
                IntermissionEdited(this, IntermissionEditedEventArgs.FromEditedItems( alteredData ));
            }
        }

        /// <summary>
        /// Mirrors MoveUp: each run moves down by one, and the item just below it rises by the
        /// run's length.
        /// </summary>
        public void MoveDown(IEnumerable<IIntermission> selected)
        {
            Intermission[] alteredData;
            using ( var context = GetNewContext() )
            {
                var indexes = Partition( selected.Select(x => x.PlayOrder), x => x).ToList();

                // Max throws on an empty table.
                var maxPlayOrder = context.Intermission.Max( x => x.PlayOrder );
                // if we have a sequence ending at the last intermission index, get rid of it, since
                // it is not going to do anything anyway:
                if ( indexes.Last().Contains( maxPlayOrder ) )
                {
                    // A run that already ends at the last slot cannot move down. Only the last
                    // group can contain the maximum.
                    indexes.Remove( indexes.Last() );
                }

                if ( !indexes.Any() ) return;

                var allIndexes = new List<int>();
                var targetIndexes = new List<int>();

                // collect the target value we want to move to based on the indexes we move down:
                foreach ( var i in indexes )
                {
                    allIndexes.AddRange( i );
                    // For the run 3..4 the target is 5. Item 5 moves to 3 and the run becomes
                    // 4..5.
                    var target = i.Max() + 1;

                    targetIndexes.Add( target );
                    allIndexes.Add( target );
                }

                alteredData = context.Intermission.Where( p => allIndexes.Contains( p.PlayOrder ) ).ToArray();

                foreach ( var intermission in alteredData )
                {
                    if ( targetIndexes.Contains( intermission.PlayOrder ) )
                    {
                        // the current item is at its target. it is actually going to move backwards:
                        var possible = intermission.PlayOrder - 1;
                        var posibleMatch = indexes.Find( x => x.Contains( possible ) );

                        // this index is now at the right position. in its current orientation,
                        // this represents a single index change, however if there is a sequence of selected indexes,
                        // we have to move by the group length (eg, 5->4 = 1, but 7->6, 6->5 [but we are using 6 as current item],
                        // = 2, and 3 & 4 would moved to 6 & 5 is we didnt add the group length):
                        intermission.PlayOrder -= posibleMatch.Count();
                    }

                    else
                    {
                        // everything else can be normalized by incrementing:
                        intermission.PlayOrder++;
                    }
                }

                context.SaveChanges();
            }
            if ( IntermissionEdited != null && !alteredData.IsNullOrEmpty() )
            {
                IntermissionEdited( this, IntermissionEditedEventArgs.FromEditedItems( alteredData ) );
            }
        }

        /// <summary>
        /// Removes every queue entry that uses this content and renumbers through
        /// Delete(IEnumerable).
        /// </summary>
        public void Delete(IContent toDelete)
        {
            // get all intermissions that reference the content:
            using ( var context = GetNewContext() )
            {
                var matches = context.Intermission.Where(p=>p.ContentId == toDelete.ContentId).ToArray();

                Delete(matches);
            }
        }


        /// <summary>
        /// Adds a timed slide with neither content nor bulletin, appended at the end. Fractional
        /// seconds are truncated.
        /// </summary>
        public IIntermission AddNextUp(System.TimeSpan duration)
        {
            using ( var context = GetNewContext() )
            {
                var lastIntermission = context.Intermission.OrderByDescending( p => p.PlayOrder ).FirstOrDefault();

                int currentPlayOrder = lastIntermission != null ? lastIntermission.PlayOrder + 1 : 0;

                var addedIntermission = new Intermission
                                       {
                                           NextUpDurationInSeconds = (int) duration.TotalSeconds,
                                           // set play order:
                                           PlayOrder = currentPlayOrder
                                       };

                context.Intermission.AddObject(addedIntermission);

                context.SaveChanges();

                if ( IntermissionEdited != null )
                {
                    IntermissionEdited( this,
                        new IntermissionEditedEventArgs( addedItems: new[] { addedIntermission } ) );
                }

                return addedIntermission;
            }
        }

        public void DeleteBulletins(IEnumerable<int> bulletinIds)
        {
            // we cannot trust that bulletin ids and intermission bulletin id's pass checks before being
            // passed as a ctl param, because the image goes into the queue (and sometimes to the player)
            // before the image is created in the db. therefore, we cannot use a check to see if a bulletin
            // image exists in the db, because for the case stated above, it does not.
            //
            // we cant check that the intermission exists, because it is sent as part of the playstarted only.
            //
            // a try/catch block would work with EF when the content is not saved, but this task does not
            // know how it was called = it calls even for stacked bulletins. so, in this case, we need to 
            // check the input, and hit the db twice even in the failure case - it will fail.

            if ( bulletinIds.IsNullOrEmpty() ) return;

            // get all intermissions that match ids:
            Intermission[] intermissions;
            using ( var context = GetNewContext() )
            {
                // Checks for null first so that .Value is never read on a row with no bulletin.
                intermissions = context.Intermission.Where( x => null != x.BulletinId && 
                    bulletinIds.Contains( x.BulletinId.Value ) ).ToArray();
            }

            // Delete opens its own context, so the lookup context above has already been closed.
            if ( !intermissions.IsNullOrEmpty() )
            {
                Delete( intermissions );
            }
        }

        #region IEqualityComparer

        public bool Equals(IIntermission x, IIntermission y)
        {
            // used by Intersect() when passing delete targets - used to find
            // the actual objects the database knows, not those passed to delete
            return x.IntermissionId == y.IntermissionId;
        }

        /// <summary>
        /// Must stay consistent with Equals, so it hashes only IntermissionId.
        /// </summary>
        public int GetHashCode(IIntermission obj)
        {
            return obj.IntermissionId.GetHashCode();
        }

        #endregion

        // partition an im-memory collection, using a sequence - group values together.
        // eg, 1,2,3,5,7,8,9 = the array above consists of three partitions, defined as
        // the sequences 1-3, 5-5, and 7-9
        static IEnumerable<IGrouping<int, T>> Partition<T>(IEnumerable<T> source, Func<T, int> keySelector)
        {
            // The GroupBy key lambda updates captured state, so the result is only correct when
            // evaluated once, in sorted order. Re-enumerating the result re-runs it with stale
            // state.
            int keyGroup = int.MinValue;
            int currentGroupValue = int.MinValue;

            return source
                .Select( t => new {obj = t, key = keySelector(t)} )
                .OrderBy( x => x.key )
                .GroupBy( x =>
                              {
                                  // A gap greater than one starts a new group keyed by its first
                                  // value, so 1,2,3,5 gives groups 1 and 5. Duplicate values stay
                                  // in the same group.
                                  if ( currentGroupValue + 1 < x.key )
                                  {
                                      keyGroup = x.key;
                                  }
                                  currentGroupValue = x.key;
                                  return keyGroup;
                              },
                          x => x.obj );
        }
    }
}
