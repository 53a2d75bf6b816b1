using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Quabetro.Model.Contracts
{
    /// <summary>
    /// The application's key/value settings.
    /// </summary>
    public interface IAppConfigController
    {
        bool Contains(string key);
        void Add(string key, string value);
        void Delete(string key);
        string Get(string key);
        string this[string key] { get; set; }
        string GetOrAddIfNull(string key, string defaultValue);
        IEnumerable<KeyValuePair<string, string>> Where(Expression<Func<IAppConfig, bool>> predicate);
    }

    /// <summary>
    /// The cinema player's line-up, kept in play order.
    /// </summary>
    public interface ILineupController
    {
        IEnumerable<ILineup> GetLineup();
        ILineup Add(int contentId);
        void Remove(long lineupId);
        void MoveUp(long lineupId);
        void MoveDown(long lineupId);
        void RenumberPlayOrder();
    }

    /// <summary>
    /// Posters, synopsis and tagline of a film, one entry per language (LCID).
    /// </summary>
    public interface IFilmMetadataController
    {
        void Merge(int galtetecFilmId, int lcid, string title, DateTime? releaseDate, string mpaaRating, string synopsis, string imagePath, string tagLine);
        IEnumerable<IFilmMetadata> Get(int galtetecFilmId);
        void Delete(int galtetecFilmId);
    }

    /// <summary>
    /// Scheduled shifts of the clock.
    /// </summary>
    public interface ITimeChangeController
    {
        event Action TimeChange;
        IEnumerable<ITimeChange> GetAllOutstandingTimeChanges();
        ITimeChange GetNextTimeChange();
        ITimeChange AddTimeChange(DateTime timeChangeDate, double hoursChange);
        void Delete(IEnumerable<ITimeChange> deleteList);
        void Delete(int id);
        void ProcessTimeChange(int id);
    }

    public interface IDownloadProgressController
    {
        IEnumerable<IDownloadProgress> GetProgress();
    }

    public interface IVendorInfoController
    {
        void SetVendorName(string vendorName);
        string GetVendorName();
    }

    public interface IGetCustomerNumber
    {
        int GetCustomerNumber();
    }

    /// <summary>
    /// Dumps the database for a support archive.
    /// </summary>
    public interface IDbExporter
    {
        IEnumerable<DatabaseItem> ExportDatabase();
    }

    /// <summary>
    /// One file of a database export: its name and its bytes.
    /// </summary>
    public class DatabaseItem
    {
        public DatabaseItem(string tableName, byte[] bits)
        {
            TableName = tableName;
            Bits = bits;
        }

        public string TableName { get; private set; }
        public byte[] Bits { get; private set; }
    }
}
