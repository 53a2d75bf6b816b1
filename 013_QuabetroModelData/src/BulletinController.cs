/*
 * Persists bulletin records that each point to an RTF file, and raises BulletinEdited after each
 * add, update or delete with the saved entities. Every method uses its own short-lived data
 * context. Deletion goes through the intermission controller before the bulletin rows are removed.
 * Enumeration re-queries the whole table each time.
 */
namespace Quabetro.Model.Data
{
    using Quabetro.Infrastructure;
    using Quabetro.Model.Contracts;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;

    [Export(typeof(IBulletinController))]
    internal class BulletinController : Controller, IBulletinController
    {
        [Import]
        private IIntermissionController _intermissionController;

        /// <summary>
        /// Only builds a unique path, a new GUID plus .rtf under the custom content directory; no
        /// file is created here.
        /// </summary>
        public string GenerateSaveRtfPath()
        {
            var file = Guid.NewGuid() + ".rtf";
            return Path.Combine(AppConfiguration.CustomContentDirectory, file);
        }

        public IBulletin AddBulletin(string pathToRtf, string name)
        {
            return AddBulletin(pathToRtf, name, null);
        }

        public IBulletin AddBulletin(string pathToRtf, string name, string backgroundColor)
        {
            var bulletin = new Bulletin
            {
                PathToRtf = pathToRtf,
                InsertedAt = DateTime.Now,
                Name = name,
                Background = backgroundColor
            };

            using (var db = GetNewContext())
            {
                db.Bulletins.AddObject(bulletin);
                db.SaveChanges();
            }

            // Raised only after SaveChanges has returned, so handlers are handed a bulletin that
            // is already stored.
            if (BulletinEdited != null)
                BulletinEdited(this, new[] { new BulletinEditedEventArgs(bulletin, EditType.Add) });

            return bulletin;
        }

        public IBulletin GetBulletin(int id)
        {
            using (var db = GetNewContext())
            {
                // First throws when no bulletin has this id.
                return db.Bulletins.First(x => x.Id == id);
            }
        }

        public IEnumerable<IBulletin> GetBulletins()
        {
            using (var db = GetNewContext())
            {
                // ToArray loads every row before the context is disposed, so callers can enumerate
                // safely afterwards.
                return db.Bulletins.ToArray();
            }
        }

        public void DeleteBulletin(IEnumerable<int> ids)
        {
            // Intermission-side records for these ids are removed first, through the injected
            // intermission controller, before the bulletin rows themselves.
            _intermissionController.DeleteBulletins(ids);

            Bulletin[] toDelete;
            using (var db = GetNewContext())
            {
                // Ids with no matching bulletin are skipped. Events are raised only for rows
                // actually found and deleted, which is why toDelete is kept outside the using
                // block.
                toDelete = db.Bulletins.Where(x => ids.Contains(x.Id)).ToArray();
                toDelete.ForEach<Bulletin>(db.DeleteObject);
                db.SaveChanges();
            }

            if (BulletinEdited != null)
                BulletinEdited(this, toDelete.Select(x => new BulletinEditedEventArgs(x, EditType.Delete)));
        }

        public event EnumerableEventArgsEventHandler<IEnumerable<BulletinEditedEventArgs>> BulletinEdited;
        
        /// <summary>
        /// Only Name and Background are copied from the argument. The event carries the stored
        /// entity, not the object passed in.
        /// </summary>
        public void Update(IBulletin bulletin)
        {
            Bulletin dbBullet;
            using (var db = GetNewContext())
            {
                dbBullet = db.Bulletins.First(x => x.Id == bulletin.Id);
                dbBullet.Background = bulletin.Background;
                dbBullet.Name = bulletin.Name;
                db.SaveChanges();
            }

            if (BulletinEdited != null)
                BulletinEdited(this, new[] { new BulletinEditedEventArgs(dbBullet, EditType.Update) });
        }

        public IEnumerator<IBulletin> GetEnumerator()
        {
            // Each enumeration runs a new query, so results reflect the table at that moment.
            return GetBulletins().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
