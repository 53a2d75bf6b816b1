namespace Quabetro.Downloader
{
    using System;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.Objects.DataClasses;

    /// <summary>
    /// Context of the download progress rows that the main application shows (model Entities.csdl/.ssdl/.msl,
    /// connection string "Entities" of Quabetro.Downloader.exe.config).
    /// </summary>
    public partial class Entities : ObjectContext
    {
        private ObjectSet<DownloadProgress> _DownloadProgress;

        public Entities()
            : base("name=Entities", "Entities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        public ObjectSet<DownloadProgress> DownloadProgress
        {
            get
            {
                if ((_DownloadProgress == null))
                {
                    _DownloadProgress = CreateObjectSet<DownloadProgress>("DownloadProgress");
                }
                return _DownloadProgress;
            }
        }
    }

    /// <summary>
    /// One progress report of a film download; the latest row per LocalFilePath is the current state.
    /// </summary>
    [EdmEntityType(NamespaceName = "SyvoRiaModel", Name = "DownloadProgress")]
    [Serializable]
    public partial class DownloadProgress : EntityObject
    {
        private int _Id;
        private string _FilmTitle;
        private string _LocalFilePath;
        private DateTime _InsertedAt;
        private int _PercentDownloaded;

        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public int Id
        {
            get { return _Id; }
            set
            {
                ReportPropertyChanging("Id");
                _Id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Id");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        public string FilmTitle
        {
            get { return _FilmTitle; }
            set
            {
                ReportPropertyChanging("FilmTitle");
                _FilmTitle = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("FilmTitle");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        public string LocalFilePath
        {
            get { return _LocalFilePath; }
            set
            {
                ReportPropertyChanging("LocalFilePath");
                _LocalFilePath = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("LocalFilePath");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        public DateTime InsertedAt
        {
            get { return _InsertedAt; }
            set
            {
                ReportPropertyChanging("InsertedAt");
                _InsertedAt = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("InsertedAt");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        public int PercentDownloaded
        {
            get { return _PercentDownloaded; }
            set
            {
                ReportPropertyChanging("PercentDownloaded");
                _PercentDownloaded = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("PercentDownloaded");
            }
        }
    }
}
