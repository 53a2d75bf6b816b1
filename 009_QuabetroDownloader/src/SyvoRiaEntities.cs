/*
 * Builds the entity connection string once per process from the "SyvoRia" configuration entry, the
 * MySQL provider and the embedded model metadata, and CreateNew passes it to each new context.
 */
using System;
using System.Data.Entity.Core.EntityClient;
using System.Configuration;

namespace Quabetro.Downloader
{
    public partial class SyvoRiaEntities
    {
        static SyvoRiaEntities()
        {
            LazyConnectionString = new Lazy<string>(MakeConnectionString);
        }

        public static SyvoRiaEntities CreateNew()
        {
            return new SyvoRiaEntities(LazyConnectionString.Value);
        }

        private static string MakeConnectionString()
        {
            // A missing "SyvoRia" entry throws here; the Lazy keeps that exception and rethrows it
            // on every later CreateNew.
            var entityBuilder = new EntityConnectionStringBuilder()
            {
                Provider = "MySql.Data.MySqlClient",
                ProviderConnectionString = ConfigurationManager.ConnectionStrings["SyvoRia"].ConnectionString,
                Metadata = @"res://*/SyvoRia.csdl|
                            res://*/SyvoRia.ssdl|
                            res://*/SyvoRia.msl"
            };

            return entityBuilder.ConnectionString;

        }

        private static readonly Lazy<string> LazyConnectionString;
    }
}
