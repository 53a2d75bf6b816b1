/*
 * Wraps an Entity Framework ObjectContext around three entity sets: AppConfig, Content and
 * ContentDownloadQueue. Each set is created on its first read and cached in a private field, so
 * later reads on the same context return the same ObjectSet. All three constructors name the
 * default container "SyvoRiaEntities" and turn on lazy loading; they differ only in where the
 * connection comes from. The AddTo methods queue new entities for insertion on the next
 * SaveChanges.
 */
namespace Quabetro.Downloader
{
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.EntityClient;
    
    public partial class SyvoRiaEntities : ObjectContext
    {
        /// <summary>
        /// Each backing field stays null until its property is first read.
        /// </summary>
        private ObjectSet<AppConfig> _AppConfig;
        private ObjectSet<Content> _Content;
        private ObjectSet<ContentDownloadQueue> _ContentDownloadQueue;
    
        /// <summary>
        /// The connection string is looked up by the entry name "SyvoRiaEntities" in the
        /// application configuration.
        /// </summary>
        public SyvoRiaEntities()
            : base("name=SyvoRiaEntities", "SyvoRiaEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
        
        public SyvoRiaEntities(string connectionString)
            : base(connectionString, "SyvoRiaEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
    
        public SyvoRiaEntities(EntityConnection connection)
            : base(connection, "SyvoRiaEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        public ObjectSet<AppConfig> AppConfig
        {
            get
            {
                // The set name passed to CreateObjectSet must match the entity set name in the
                // container, or the call throws.
                if ((_AppConfig == null))
                {
                    _AppConfig = CreateObjectSet<AppConfig>("AppConfig");
                }
                return _AppConfig;
            }
        }
    
        public ObjectSet<Content> Content
        {
            get
            {
                if ((_Content == null))
                {
                    _Content = CreateObjectSet<Content>("Content");
                }
                return _Content;
            }
        }
    
        public ObjectSet<ContentDownloadQueue> ContentDownloadQueue
        {
            get
            {
                if ((_ContentDownloadQueue == null))
                {
                    _ContentDownloadQueue = CreateObjectSet<ContentDownloadQueue>("ContentDownloadQueue");
                }
                return _ContentDownloadQueue;
            }
        }

        public void AddToAppConfig(AppConfig appConfig)
        {
            // AddObject takes the entity set name, so these strings must stay in step with the
            // ones used by the set properties above.
            base.AddObject("AppConfig", appConfig);
        }

        public void AddToContent(Content content)
        {
            base.AddObject("Content", content);
        }

        public void AddToContentDownloadQueue(ContentDownloadQueue contentDownloadQueue)
        {
            base.AddObject("ContentDownloadQueue", contentDownloadQueue);
        }
    }
}
