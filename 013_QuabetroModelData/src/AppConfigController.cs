/*
 * Stores string settings by key in the AppConfig table. Every call opens a fresh data context and
 * disposes it before returning, so no entity stays attached between calls. Reads go through
 * Contains, Get or the indexer. Writes go through Add, Delete, the indexer setter or
 * GetOrAddIfNull. Of these, only the indexer setter publishes the injected change event, and it
 * does so after the save succeeds.
 */
namespace Quabetro.Model.Data
{
    using Quabetro.Infrastructure.Events;
    using Quabetro.Model.Contracts;
    using Microsoft.Practices.Prism.Events;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Linq.Expressions;

    [Export(typeof(IAppConfigController))]
    internal class AppConfigController : Controller, IAppConfigController
    {
        /// <summary>
        /// MEF injects this; the indexer setter publishes on it, so it must be set before any write
        /// through the indexer.
        /// </summary>
        [Import]
        AppConfigValueChangedEvent AppConfigValueChangedEvent { get; set; }

        public bool Contains(string key)
        {
            using (var db = GetNewContext())
            {
                return db.AppConfig.FirstOrDefault(x => x.ConfigCode == key) != null;
            }
        }

        /// <summary>
        /// Replaces rather than duplicates. Delete first removes any existing row for the key in
        /// its own context, then a new row is inserted with both timestamps set to now. No change
        /// event is raised on this path.
        /// </summary>
        public void Add(string key, string value)
        {
            Delete(key);

            using (var db = GetNewContext())
            {
                var config = new AppConfig
                {
                    ConfigCode = key,
                    ConfigValue = value,
                    ConfigDescription = "na",
                    FirstAdded = DateTime.Now,
                    LastUpdated = DateTime.Now
                };

                db.AppConfig.AddObject(config);
                db.SaveChanges();
            }
        }

        public void Delete(string key)
        {
            // A missing key is a no-op; without this check, First below would throw on an empty
            // result.
            if (!Contains(key)) return;
            using (var db = GetNewContext())
            {
                db.DeleteObject(db.AppConfig.First(x => x.ConfigCode == key));
                db.SaveChanges();
            }
        }

        public string Get(string key)
        {
            using (var db = GetNewContext())
            {
                // First throws InvalidOperationException when no row has this key; Contains or
                // GetOrAddIfNull avoid that.
                return db.AppConfig.First(x => x.ConfigCode == key).ConfigValue;
            }
        }

        public string this[string key]
        {
            get
            {
                using (var db = GetNewContext())
                {
                    return db.AppConfig.First(x => x.ConfigCode == key).ConfigValue;
                }
            }
            // Upsert in one context. A missing key gets a new row, and an existing row has its
            // value and LastUpdated overwritten. Then one SaveChanges runs, and the event carries
            // the key and new value.
            set
            {
                using (var db = GetNewContext())
                {
                    var corePref = db.AppConfig.FirstOrDefault(x => x.ConfigCode == key);
                    if (corePref == null)
                    {
                        corePref = new AppConfig
                        {
                            ConfigCode = key,
                            ConfigValue = value,
                            ConfigDescription = "na",
                            FirstAdded = DateTime.Now,
                            LastUpdated = DateTime.Now
                        };

                        db.AppConfig.AddObject(corePref);
                    }
                    else
                    {
                        corePref.ConfigValue = value;
                        corePref.LastUpdated = DateTime.Now;
                    }

                    db.SaveChanges();

                    AppConfigValueChangedEvent.Publish(new AppConfigValueChangedEvent.AppConfigData(key, value));
                }
            }
        }

        /// <summary>
        /// Returns the stored value if the key exists. Otherwise it inserts defaultValue, saves,
        /// and returns defaultValue without reading it back.
        /// </summary>
        public string GetOrAddIfNull(string key, string defaultValue)
        {
            using (var db = GetNewContext())
            {
                var corePref = db.AppConfig.FirstOrDefault(x => x.ConfigCode == key);
                if (corePref == null)
                {
                    corePref = new AppConfig
                        {
                            Code = key,
                            ConfigValue = defaultValue
                        };

                    corePref.ConfigValue = defaultValue;
                    corePref.ConfigDescription = "na";
                    corePref.FirstAdded = DateTime.Now;
                    corePref.LastUpdated = DateTime.Now;
                    db.AppConfig.AddObject(corePref);
                    db.SaveChanges();
                    return defaultValue;
                }
                else
                {
                    return corePref.ConfigValue;
                }
            }
        }

        public IEnumerable<KeyValuePair<string, string>> Where(Expression<Func<IAppConfig, bool>> predicate)
        {
            using (var db = GetNewContext())
            {
                // ToArray runs the query while the context is still open. The projection then
                // works over that in-memory array, so enumerating the result later never touches
                // the disposed context.
                return from appConfig in db.AppConfig.Where(predicate).ToArray()
                       select new KeyValuePair<string, string>(appConfig.Code, appConfig.Value);
            }
        }
    }
}
