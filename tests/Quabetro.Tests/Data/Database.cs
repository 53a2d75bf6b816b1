using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Reflection;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.ServiceLocation;
using MySql.Data.MySqlClient;
using Quabetro.Infrastructure;
using Quabetro.Infrastructure.Events;
using Quabetro.Model.Contracts;
using Quabetro.Shared;
using Quabetro.Tests.Infrastructure;
using Xunit;

namespace Quabetro.Tests.Data
{
    /// <summary>
    /// The data layer (013) as the shell composes it, on the MariaDB that stubs/MariaDB/setup.sh
    /// starts; DbUpgrader brings the schema up once for the collection.
    /// </summary>
    public sealed class Database
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "quabetro-data-tests");
        private readonly CompositionContainer _container;

        public Database()
        {
            _container = new CompositionContainer(new AggregateCatalog(
                new AssemblyCatalog(Assembly.Load("Quabetro.Model.Data")),
                new TypeCatalog(typeof(TestLogger), typeof(Configuration), typeof(AppConfiguration), typeof(AddSystemMessageEvent),
                                typeof(AppConfigValueChangedEvent), typeof(ILogger).Assembly.GetType("Quabetro.Infrastructure.Localization.TranslationManager"))));
            var configuration = (Configuration)Get<IConfiguration>();
            foreach (var key in "Player EncryptedContentXmlFile EncryptedContentMsiMetafile Staging".Split(' '))
                configuration[key] = "unused";
            foreach (var key in "RecycleDelaySeconds ScheduleBufferSeconds PollNewVersionCheckTimeout RemindDays RecyclePeriodInDays ScheduleOverlap.ToleranceSeconds".Split(' '))
                configuration[key] = "1";
            configuration["ScheduleOverlap.Allow"] = "False";
            configuration["CustomContentDirectory"] = Path.Combine(Folder, "custom");
            configuration["GaltetecContentDirectory"] = Path.Combine(Folder, "galtetec");
            Directory.CreateDirectory(Path.Combine(Folder, "galtetec"));
            Get<IDbUpgrader>().Upgrade();
        }

        /// <summary>
        /// The composition, for a test that composes more parts over it.
        /// </summary>
        public CompositionContainer Container
        {
            get { return _container; }
        }

        public T Get<T>()
        {
            return _container.GetExportedValue<T>();
        }

        public void Compose(object part)
        {
            _container.SatisfyImportsOnce(part);
        }

        /// <summary>
        /// Empties the tables (a test starts from none of the rows another left) and points the
        /// service locator, which the entities use, at this composition.
        /// </summary>
        public Database Clean()
        {
            ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(_container));
            foreach (var table in "Intermission Lineup Schedule Content Bulletins AppConfig TimeChange FilmMetadata DownloadProgress ContentDownloadQueue".Split(' '))
                Sql("DELETE FROM " + table);
            return this;
        }

        public static object Sql(string sql, params object[] values)
        {
            using (var connection = new MySqlConnection(Constants.ConnectionString))
            using (var command = new MySqlCommand(sql, connection))
            {
                connection.Open();
                for (var i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// A content row as the library holds it, read back through the content controller.
        /// </summary>
        public IContent Content(string name, int seconds, int? filmId = null)
        {
            var id = Sql("INSERT INTO Content (Name, DurationInSeconds, FilePath, GaltetecFilmId) VALUES (@p0, @p1, @p2, @p3); SELECT LAST_INSERT_ID()",
                         name, seconds, Path.Combine(Folder, name), filmId);
            return Get<IContentController>().GetById(Convert.ToInt32(id));
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<Database>
    {
    }
}
