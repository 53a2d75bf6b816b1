using System;
using System.Collections.Generic;

namespace Quabetro.Model.Contracts
{
    public delegate void EnumerableEventArgsEventHandler<T>(object sender, T args);

    /// <summary>
    /// The stored bulletins (RTF slides); enumerating it lists them all.
    /// </summary>
    public interface IBulletinController : IEnumerable<IBulletin>
    {
        event EnumerableEventArgsEventHandler<IEnumerable<BulletinEditedEventArgs>> BulletinEdited;
        string GenerateSaveRtfPath();
        IBulletin AddBulletin(string pathToRtf, string name);
        IBulletin AddBulletin(string pathToRtf, string name, string backgroundColor);
        IBulletin GetBulletin(int id);
        IEnumerable<IBulletin> GetBulletins();
        void DeleteBulletin(IEnumerable<int> ids);
        void Update(IBulletin bulletin);
    }

    public class BulletinEditedEventArgs : EventArgs
    {
        public BulletinEditedEventArgs(IBulletin bulletin, EditType editType)
        {
            Bulletin = bulletin;
            EditType = editType;
        }

        public IBulletin Bulletin { get; private set; }
        public EditType EditType { get; private set; }
    }
}
