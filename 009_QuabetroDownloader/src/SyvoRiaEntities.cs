using System;
using System.Data.EntityClient;
using System.Data.SqlClient;

namespace Quabetro.Downloader
{
    public partial class SyvoRiaEntities
    {
        static SyvoRiaEntities()
        {
            ConnectionStringBuilder = new Lazy<string>(MakeConnectionString);
        }

        public static SyvoRiaEntities CreateNew()
        {
            return new SyvoRiaEntities(ConnectionStringBuilder.Value);
        }

        private static string MakeConnectionString()
        {
            var sqlBuilder = new SqlConnectionStringBuilder()
            {
                DataSource = ".\\sqlexpress",
                InitialCatalog = "SyvoRia",
                IntegratedSecurity = false,
                UserID = "syvoria_user",
                Password = "<DB_PASSWORD>"
            };

            var entityBuilder = new EntityConnectionStringBuilder()
            {
                Provider = "System.Data.SqlClient",
                ProviderConnectionString = sqlBuilder.ToString(),
                Metadata = @"res://*/SyvoRia.csdl|
                            res://*/SyvoRia.ssdl|
                            res://*/SyvoRia.msl"
            };

            return entityBuilder.ConnectionString;

        }

        private static readonly Lazy<string> ConnectionStringBuilder;
    }
}
