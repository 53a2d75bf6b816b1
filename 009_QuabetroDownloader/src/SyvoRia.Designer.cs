[assembly: global::System.Data.Entity.Core.Objects.DataClasses.EdmSchemaAttribute()]

namespace Quabetro.Downloader
{
    #region Contexts
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public partial class SyvoRiaEntities : global::System.Data.Entity.Core.Objects.ObjectContext
    {
    }

    #endregion

    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="SyvoRiaModel", Name="AppConfig")]
    public partial class AppConfig : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Create a new AppConfig object.
        /// </summary>
        /// <param name="appConfigId">Initial value of AppConfigId.</param>
        /// <param name="configCode">Initial value of ConfigCode.</param>
        /// <param name="configValue">Initial value of ConfigValue.</param>
        /// <param name="configDescription">Initial value of ConfigDescription.</param>
        /// <param name="firstAdded">Initial value of FirstAdded.</param>
        /// <param name="lastUpdated">Initial value of LastUpdated.</param>
        public static AppConfig CreateAppConfig(global::System.Int32 appConfigId, global::System.String configCode, global::System.String configValue, global::System.String configDescription, global::System.DateTime firstAdded, global::System.DateTime lastUpdated)
        {
            return new AppConfig
            {
                AppConfigId = appConfigId, 
                ConfigCode = configCode, 
                ConfigValue = configValue, 
                ConfigDescription = configDescription, 
                FirstAdded = firstAdded, 
                LastUpdated = lastUpdated
            };
        }

        #region Simple Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public global::System.Int32 AppConfigId
        {
            get
            {
                return _AppConfigId;
            }
            set
            {
                if (_AppConfigId != value)
                {
                    OnAppConfigIdChanging(value);
                    ReportPropertyChanging("AppConfigId");
                    _AppConfigId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("AppConfigId");
                    OnAppConfigIdChanged();
                }
            }
        }
        private global::System.Int32 _AppConfigId;
        partial void OnAppConfigIdChanging(global::System.Int32 value);
        partial void OnAppConfigIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.String ConfigCode
        {
            get
            {
                return _ConfigCode;
            }
            set
            {
                OnConfigCodeChanging(value);
                ReportPropertyChanging("ConfigCode");
                _ConfigCode = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("ConfigCode");
                OnConfigCodeChanged();
            }
        }
        private global::System.String _ConfigCode;
        partial void OnConfigCodeChanging(global::System.String value);
        partial void OnConfigCodeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.String ConfigValue
        {
            get
            {
                return _ConfigValue;
            }
            set
            {
                OnConfigValueChanging(value);
                ReportPropertyChanging("ConfigValue");
                _ConfigValue = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("ConfigValue");
                OnConfigValueChanged();
            }
        }
        private global::System.String _ConfigValue;
        partial void OnConfigValueChanging(global::System.String value);
        partial void OnConfigValueChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.String ConfigDescription
        {
            get
            {
                return _ConfigDescription;
            }
            set
            {
                OnConfigDescriptionChanging(value);
                ReportPropertyChanging("ConfigDescription");
                _ConfigDescription = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("ConfigDescription");
                OnConfigDescriptionChanged();
            }
        }
        private global::System.String _ConfigDescription;
        partial void OnConfigDescriptionChanging(global::System.String value);
        partial void OnConfigDescriptionChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.DateTime FirstAdded
        {
            get
            {
                return _FirstAdded;
            }
            set
            {
                OnFirstAddedChanging(value);
                ReportPropertyChanging("FirstAdded");
                _FirstAdded = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("FirstAdded");
                OnFirstAddedChanged();
            }
        }
        private global::System.DateTime _FirstAdded;
        partial void OnFirstAddedChanging(global::System.DateTime value);
        partial void OnFirstAddedChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.DateTime LastUpdated
        {
            get
            {
                return _LastUpdated;
            }
            set
            {
                OnLastUpdatedChanging(value);
                ReportPropertyChanging("LastUpdated");
                _LastUpdated = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("LastUpdated");
                OnLastUpdatedChanged();
            }
        }
        private global::System.DateTime _LastUpdated;
        partial void OnLastUpdatedChanging(global::System.DateTime value);
        partial void OnLastUpdatedChanged();

        #endregion
    
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="SyvoRiaModel", Name="Content")]
    public partial class Content : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Create a new Content object.
        /// </summary>
        /// <param name="contentId">Initial value of ContentId.</param>
        /// <param name="name">Initial value of Name.</param>
        /// <param name="durationInSeconds">Initial value of DurationInSeconds.</param>
        /// <param name="filePath">Initial value of FilePath.</param>
        public static Content CreateContent(global::System.Int32 contentId, global::System.String name, global::System.Int32 durationInSeconds, global::System.String filePath)
        {
            return new Content
            {
                ContentId = contentId, 
                Name = name, 
                DurationInSeconds = durationInSeconds, 
                FilePath = filePath
            };
        }

        #region Simple Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public global::System.Int32 ContentId
        {
            get
            {
                return _ContentId;
            }
            set
            {
                if (_ContentId != value)
                {
                    OnContentIdChanging(value);
                    ReportPropertyChanging("ContentId");
                    _ContentId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ContentId");
                    OnContentIdChanged();
                }
            }
        }
        private global::System.Int32 _ContentId;
        partial void OnContentIdChanging(global::System.Int32 value);
        partial void OnContentIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Int32> GaltetecFilmId
        {
            get
            {
                return _GaltetecFilmId;
            }
            set
            {
                OnGaltetecFilmIdChanging(value);
                ReportPropertyChanging("GaltetecFilmId");
                _GaltetecFilmId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("GaltetecFilmId");
                OnGaltetecFilmIdChanged();
            }
        }
        private global::System.Nullable<global::System.Int32> _GaltetecFilmId;
        partial void OnGaltetecFilmIdChanging(global::System.Nullable<global::System.Int32> value);
        partial void OnGaltetecFilmIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String GaltetecFilmVersion
        {
            get
            {
                return _GaltetecFilmVersion;
            }
            set
            {
                OnGaltetecFilmVersionChanging(value);
                ReportPropertyChanging("GaltetecFilmVersion");
                _GaltetecFilmVersion = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("GaltetecFilmVersion");
                OnGaltetecFilmVersionChanged();
            }
        }
        private global::System.String _GaltetecFilmVersion;
        partial void OnGaltetecFilmVersionChanging(global::System.String value);
        partial void OnGaltetecFilmVersionChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String GaltetecFilmFormat
        {
            get
            {
                return _GaltetecFilmFormat;
            }
            set
            {
                OnGaltetecFilmFormatChanging(value);
                ReportPropertyChanging("GaltetecFilmFormat");
                _GaltetecFilmFormat = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("GaltetecFilmFormat");
                OnGaltetecFilmFormatChanged();
            }
        }
        private global::System.String _GaltetecFilmFormat;
        partial void OnGaltetecFilmFormatChanging(global::System.String value);
        partial void OnGaltetecFilmFormatChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                OnNameChanging(value);
                ReportPropertyChanging("Name");
                _Name = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Name");
                OnNameChanged();
            }
        }
        private global::System.String _Name;
        partial void OnNameChanging(global::System.String value);
        partial void OnNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String Rating
        {
            get
            {
                return _Rating;
            }
            set
            {
                OnRatingChanging(value);
                ReportPropertyChanging("Rating");
                _Rating = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Rating");
                OnRatingChanged();
            }
        }
        private global::System.String _Rating;
        partial void OnRatingChanging(global::System.String value);
        partial void OnRatingChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.Int32 DurationInSeconds
        {
            get
            {
                return _DurationInSeconds;
            }
            set
            {
                OnDurationInSecondsChanging(value);
                ReportPropertyChanging("DurationInSeconds");
                _DurationInSeconds = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("DurationInSeconds");
                OnDurationInSecondsChanged();
            }
        }
        private global::System.Int32 _DurationInSeconds;
        partial void OnDurationInSecondsChanging(global::System.Int32 value);
        partial void OnDurationInSecondsChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.String FilePath
        {
            get
            {
                return _FilePath;
            }
            set
            {
                OnFilePathChanging(value);
                ReportPropertyChanging("FilePath");
                _FilePath = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("FilePath");
                OnFilePathChanged();
            }
        }
        private global::System.String _FilePath;
        partial void OnFilePathChanging(global::System.String value);
        partial void OnFilePathChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.DateTime> GaltetecLicenseStart
        {
            get
            {
                return _GaltetecLicenseStart;
            }
            set
            {
                OnGaltetecLicenseStartChanging(value);
                ReportPropertyChanging("GaltetecLicenseStart");
                _GaltetecLicenseStart = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("GaltetecLicenseStart");
                OnGaltetecLicenseStartChanged();
            }
        }
        private global::System.Nullable<global::System.DateTime> _GaltetecLicenseStart;
        partial void OnGaltetecLicenseStartChanging(global::System.Nullable<global::System.DateTime> value);
        partial void OnGaltetecLicenseStartChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.DateTime> GaltetecLicenseEnd
        {
            get
            {
                return _GaltetecLicenseEnd;
            }
            set
            {
                OnGaltetecLicenseEndChanging(value);
                ReportPropertyChanging("GaltetecLicenseEnd");
                _GaltetecLicenseEnd = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("GaltetecLicenseEnd");
                OnGaltetecLicenseEndChanged();
            }
        }
        private global::System.Nullable<global::System.DateTime> _GaltetecLicenseEnd;
        partial void OnGaltetecLicenseEndChanging(global::System.Nullable<global::System.DateTime> value);
        partial void OnGaltetecLicenseEndChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String FilmArtPath
        {
            get
            {
                return _FilmArtPath;
            }
            set
            {
                OnFilmArtPathChanging(value);
                ReportPropertyChanging("FilmArtPath");
                _FilmArtPath = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("FilmArtPath");
                OnFilmArtPathChanged();
            }
        }
        private global::System.String _FilmArtPath;
        partial void OnFilmArtPathChanging(global::System.String value);
        partial void OnFilmArtPathChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String Synopsis
        {
            get
            {
                return _Synopsis;
            }
            set
            {
                OnSynopsisChanging(value);
                ReportPropertyChanging("Synopsis");
                _Synopsis = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Synopsis");
                OnSynopsisChanged();
            }
        }
        private global::System.String _Synopsis;
        partial void OnSynopsisChanging(global::System.String value);
        partial void OnSynopsisChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String FileDetails
        {
            get
            {
                return _FileDetails;
            }
            set
            {
                OnFileDetailsChanging(value);
                ReportPropertyChanging("FileDetails");
                _FileDetails = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("FileDetails");
                OnFileDetailsChanged();
            }
        }
        private global::System.String _FileDetails;
        partial void OnFileDetailsChanging(global::System.String value);
        partial void OnFileDetailsChanged();

        #endregion
    
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="SyvoRiaModel", Name="ContentDownloadQueue")]
    public partial class ContentDownloadQueue : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Create a new ContentDownloadQueue object.
        /// </summary>
        /// <param name="id">Initial value of Id.</param>
        /// <param name="galtetecFilmId">Initial value of GaltetecFilmId.</param>
        /// <param name="name">Initial value of Name.</param>
        /// <param name="durationInSeconds">Initial value of DurationInSeconds.</param>
        /// <param name="filePath">Initial value of FilePath.</param>
        /// <param name="galtetecLicenseStart">Initial value of GaltetecLicenseStart.</param>
        /// <param name="galtetecLicenseEnd">Initial value of GaltetecLicenseEnd.</param>
        public static ContentDownloadQueue CreateContentDownloadQueue(global::System.Int32 id, global::System.Int32 galtetecFilmId, global::System.String name, global::System.Int32 durationInSeconds, global::System.String filePath, global::System.DateTime galtetecLicenseStart, global::System.DateTime galtetecLicenseEnd)
        {
            return new ContentDownloadQueue
            {
                Id = id, 
                GaltetecFilmId = galtetecFilmId, 
                Name = name, 
                DurationInSeconds = durationInSeconds, 
                FilePath = filePath, 
                GaltetecLicenseStart = galtetecLicenseStart, 
                GaltetecLicenseEnd = galtetecLicenseEnd
            };
        }

        #region Simple Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public global::System.Int32 Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (_Id != value)
                {
                    OnIdChanging(value);
                    ReportPropertyChanging("Id");
                    _Id = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Id");
                    OnIdChanged();
                }
            }
        }
        private global::System.Int32 _Id;
        partial void OnIdChanging(global::System.Int32 value);
        partial void OnIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.Int32 GaltetecFilmId
        {
            get
            {
                return _GaltetecFilmId;
            }
            set
            {
                OnGaltetecFilmIdChanging(value);
                ReportPropertyChanging("GaltetecFilmId");
                _GaltetecFilmId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("GaltetecFilmId");
                OnGaltetecFilmIdChanged();
            }
        }
        private global::System.Int32 _GaltetecFilmId;
        partial void OnGaltetecFilmIdChanging(global::System.Int32 value);
        partial void OnGaltetecFilmIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String GaltetecFilmVersion
        {
            get
            {
                return _GaltetecFilmVersion;
            }
            set
            {
                OnGaltetecFilmVersionChanging(value);
                ReportPropertyChanging("GaltetecFilmVersion");
                _GaltetecFilmVersion = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("GaltetecFilmVersion");
                OnGaltetecFilmVersionChanged();
            }
        }
        private global::System.String _GaltetecFilmVersion;
        partial void OnGaltetecFilmVersionChanging(global::System.String value);
        partial void OnGaltetecFilmVersionChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String GaltetecFilmFormat
        {
            get
            {
                return _GaltetecFilmFormat;
            }
            set
            {
                OnGaltetecFilmFormatChanging(value);
                ReportPropertyChanging("GaltetecFilmFormat");
                _GaltetecFilmFormat = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("GaltetecFilmFormat");
                OnGaltetecFilmFormatChanged();
            }
        }
        private global::System.String _GaltetecFilmFormat;
        partial void OnGaltetecFilmFormatChanging(global::System.String value);
        partial void OnGaltetecFilmFormatChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                OnNameChanging(value);
                ReportPropertyChanging("Name");
                _Name = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Name");
                OnNameChanged();
            }
        }
        private global::System.String _Name;
        partial void OnNameChanging(global::System.String value);
        partial void OnNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String Rating
        {
            get
            {
                return _Rating;
            }
            set
            {
                OnRatingChanging(value);
                ReportPropertyChanging("Rating");
                _Rating = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Rating");
                OnRatingChanged();
            }
        }
        private global::System.String _Rating;
        partial void OnRatingChanging(global::System.String value);
        partial void OnRatingChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.Int32 DurationInSeconds
        {
            get
            {
                return _DurationInSeconds;
            }
            set
            {
                OnDurationInSecondsChanging(value);
                ReportPropertyChanging("DurationInSeconds");
                _DurationInSeconds = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("DurationInSeconds");
                OnDurationInSecondsChanged();
            }
        }
        private global::System.Int32 _DurationInSeconds;
        partial void OnDurationInSecondsChanging(global::System.Int32 value);
        partial void OnDurationInSecondsChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.String FilePath
        {
            get
            {
                return _FilePath;
            }
            set
            {
                OnFilePathChanging(value);
                ReportPropertyChanging("FilePath");
                _FilePath = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("FilePath");
                OnFilePathChanged();
            }
        }
        private global::System.String _FilePath;
        partial void OnFilePathChanging(global::System.String value);
        partial void OnFilePathChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.DateTime GaltetecLicenseStart
        {
            get
            {
                return _GaltetecLicenseStart;
            }
            set
            {
                OnGaltetecLicenseStartChanging(value);
                ReportPropertyChanging("GaltetecLicenseStart");
                _GaltetecLicenseStart = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("GaltetecLicenseStart");
                OnGaltetecLicenseStartChanged();
            }
        }
        private global::System.DateTime _GaltetecLicenseStart;
        partial void OnGaltetecLicenseStartChanging(global::System.DateTime value);
        partial void OnGaltetecLicenseStartChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.DateTime GaltetecLicenseEnd
        {
            get
            {
                return _GaltetecLicenseEnd;
            }
            set
            {
                OnGaltetecLicenseEndChanging(value);
                ReportPropertyChanging("GaltetecLicenseEnd");
                _GaltetecLicenseEnd = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("GaltetecLicenseEnd");
                OnGaltetecLicenseEndChanged();
            }
        }
        private global::System.DateTime _GaltetecLicenseEnd;
        partial void OnGaltetecLicenseEndChanging(global::System.DateTime value);
        partial void OnGaltetecLicenseEndChanged();

        #endregion
    
    }

    #endregion

}
