using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;

namespace Quabetro.Model.Data {
    internal class SyvoRiaEntities1 : System.Data.Entity.Core.Objects.ObjectContext {
        public SyvoRiaEntities1()
            : base("name=SyvoRiaEntities1", "SyvoRiaEntities1") {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        public SyvoRiaEntities1(string connectionString)
            : base(connectionString, "SyvoRiaEntities1") {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        public SyvoRiaEntities1(EntityConnection connection)
            : base(connection, "SyvoRiaEntities1") {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        #region ObjectSet Properties
    
        public ObjectSet<AppConfig> AppConfig {
            get { return _AppConfig  ?? (_AppConfig = CreateObjectSet<AppConfig>("AppConfig")); }
        }
        private ObjectSet<AppConfig> _AppConfig;

        public ObjectSet<TimeChange> TimeChange {
            get { return _TimeChange  ?? (_TimeChange = CreateObjectSet<TimeChange>("TimeChange")); }
        }
        private ObjectSet<TimeChange> _TimeChange;

        public ObjectSet<UpdateScriptsApplied> UpdateScriptsApplied {
            get { return _UpdateScriptsApplied  ?? (_UpdateScriptsApplied = CreateObjectSet<UpdateScriptsApplied>("UpdateScriptsApplied")); }
        }
        private ObjectSet<UpdateScriptsApplied> _UpdateScriptsApplied;

        public ObjectSet<MessageLog> MessageLog {
            get { return _MessageLog  ?? (_MessageLog = CreateObjectSet<MessageLog>("MessageLog")); }
        }
        private ObjectSet<MessageLog> _MessageLog;

        public ObjectSet<Played> Played {
            get { return _Played  ?? (_Played = CreateObjectSet<Played>("Played")); }
        }
        private ObjectSet<Played> _Played;

        public ObjectSet<FilmMetadata> FilmMetadata {
            get { return _FilmMetadata  ?? (_FilmMetadata = CreateObjectSet<FilmMetadata>("FilmMetadata")); }
        }
        private ObjectSet<FilmMetadata> _FilmMetadata;

        public ObjectSet<Lineup> Lineup {
            get { return _Lineup  ?? (_Lineup = CreateObjectSet<Lineup>("Lineup")); }
        }
        private ObjectSet<Lineup> _Lineup;

        public ObjectSet<ContentDownloadQueue> ContentDownloadQueue {
            get { return _ContentDownloadQueue  ?? (_ContentDownloadQueue = CreateObjectSet<ContentDownloadQueue>("ContentDownloadQueue")); }
        }
        private ObjectSet<ContentDownloadQueue> _ContentDownloadQueue;

        public ObjectSet<DownloadProgress> DownloadProgress {
            get { return _DownloadProgress  ?? (_DownloadProgress = CreateObjectSet<DownloadProgress>("DownloadProgress")); }
        }
        private ObjectSet<DownloadProgress> _DownloadProgress;
        
        public ObjectSet<Bulletin> Bulletins
        {
            get { return _Bulletins  ?? (_Bulletins = CreateObjectSet<Bulletin>("Bulletins")); }
        }
        private ObjectSet<Bulletin> _Bulletins;

        public ObjectSet<Content> Content {
            get { return _Content  ?? (_Content = CreateObjectSet<Content>("Content")); }
        }
        private ObjectSet<Content> _Content;

        public ObjectSet<Intermission> Intermission {
            get { return _Intermission  ?? (_Intermission = CreateObjectSet<Intermission>("Intermission")); }
        }
        private ObjectSet<Intermission> _Intermission;

        public ObjectSet<Schedule> Schedule {
            get
            {
                return _Schedule ?? (_Schedule = CreateObjectSet<Schedule>("Schedule"));
            }
        }
        private ObjectSet<Schedule> _Schedule;

        #endregion
        #region AddTo Methods

        public void AddToAppConfig(AppConfig appConfig) {
            base.AddObject("AppConfig", appConfig);
        }
        public void AddToTimeChange(TimeChange timeChange) {
            base.AddObject("TimeChange", timeChange);
        }
        public void AddToUpdateScriptsApplied(UpdateScriptsApplied updateScriptsApplied) {
            base.AddObject("UpdateScriptsApplied", updateScriptsApplied);
        }
        public void AddToMessageLog(MessageLog messageLog) {
            base.AddObject("MessageLog", messageLog);
        }
        public void AddToPlayed(Played played) {
            base.AddObject("Played", played);
        }
        public void AddToFilmMetadata(FilmMetadata filmMetadata) {
            base.AddObject("FilmMetadata", filmMetadata);
        }
        public void AddToLineup(Lineup lineup) {
            base.AddObject("Lineup", lineup);
        }
        public void AddToContentDownloadQueue(ContentDownloadQueue contentDownloadQueue) {
            base.AddObject("ContentDownloadQueue", contentDownloadQueue);
        }
        public void AddToDownloadProgress(DownloadProgress downloadProgress) {
            base.AddObject("DownloadProgress", downloadProgress);
        }

        public void AddToBulletins(Bulletin bulletin) {
            base.AddObject("Bulletins", bulletin);
        }

        public void AddToContent(Content content) {
            base.AddObject("Content", content);
        }

        public void AddToIntermission(Intermission intermission) {
            base.AddObject("Intermission", intermission);
        }

        public void AddToSchedule(Schedule schedule) {
            base.AddObject("Schedule", schedule);
        }

        #endregion

        public void AttachAndSetState(object entity, EntityState newState) {
            Attach((EntityObject)entity);
            ObjectStateManager.ChangeObjectState(entity, newState);
        }
    }
}
