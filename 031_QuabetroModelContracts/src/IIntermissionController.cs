using System;
using System.Collections.Generic;
using System.Linq;

namespace Quabetro.Model.Contracts
{
    public interface IIntermissionController
    {
        event EventHandler<IntermissionEditedEventArgs> IntermissionEdited;
        IEnumerable<IIntermission> GetAllIntermissions();
        void Delete(IEnumerable<IIntermission> toDelete);
        IEnumerable<IIntermission> Add(IEnumerable<IContent> contents);
        void MoveUp(IEnumerable<IIntermission> selected);
        void MoveDown(IEnumerable<IIntermission> selected);
        void Delete(IContent toDelete);
        IIntermission AddNextUp(TimeSpan duration);
        void DeleteBulletins(IEnumerable<int> bulletinIds);
    }

    /// <summary>
    /// A missing list is an empty one, so listeners can walk all three.
    /// </summary>
    public class IntermissionEditedEventArgs : EventArgs
    {
        public IntermissionEditedEventArgs(IEnumerable<IIntermission> editedItems = null, IEnumerable<IIntermission> addedItems = null, IEnumerable<IIntermission> deletedItems = null)
        {
            EditedItems = editedItems ?? Enumerable.Empty<IIntermission>();
            AddedItems = addedItems ?? Enumerable.Empty<IIntermission>();
            DeletedItems = deletedItems ?? Enumerable.Empty<IIntermission>();
        }

        public IEnumerable<IIntermission> EditedItems { get; private set; }
        public IEnumerable<IIntermission> AddedItems { get; private set; }
        public IEnumerable<IIntermission> DeletedItems { get; private set; }

        public static IntermissionEditedEventArgs FromAddedItems(IEnumerable<IIntermission> addedItems)
        {
            return new IntermissionEditedEventArgs(addedItems: addedItems);
        }

        public static IntermissionEditedEventArgs FromEditedItems(IEnumerable<IIntermission> editedItems)
        {
            return new IntermissionEditedEventArgs(editedItems);
        }
    }
}
