[assembly: System.Data.Entity.Core.Objects.DataClasses.EdmSchemaAttribute()]
[assembly: System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipAttribute("SyvoRiaModel", "FK_Intermission_Content", "Content", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.ZeroOrOne, typeof(Quabetro.Model.Data.Content), "Intermission", System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof(Quabetro.Model.Data.Intermission), true)]

namespace Quabetro.Model.Data
{
    using Quabetro.Model.Contracts;
    using System;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="SyvoRiaModel", Name="Bulletin")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    internal partial class Bulletin : EntityObject, IBulletin
    {
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public int Id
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
                    _Id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Id");
                    OnIdChanged();
                }
            }
        }
        private int _Id;
        partial void OnIdChanging(global::System.Int32 value);
        partial void OnIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.String PathToRtf
        {
            get
            {
                return _PathToRtf;
            }
            set
            {
                if (value != _PathToRtf)
                {
                    OnPathToRtfChanging(value);
                    ReportPropertyChanging("PathToRtf");
                    _PathToRtf = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("PathToRtf");
                    OnPathToRtfChanged();
                }
            }
        }
        private global::System.String _PathToRtf;
        partial void OnPathToRtfChanging(global::System.String value);
        partial void OnPathToRtfChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.DateTime InsertedAt
        {
            get
            {
                return _InsertedAt;
            }
            set
            {
                if (value != _InsertedAt)
                {
                    OnInsertedAtChanging(value);
                    ReportPropertyChanging("InsertedAt");
                    _InsertedAt = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("InsertedAt");
                    OnInsertedAtChanged();
                }
            }
        }
        private global::System.DateTime _InsertedAt;
        partial void OnInsertedAtChanging(global::System.DateTime value);
        partial void OnInsertedAtChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (value != _Name)
                {
                    OnNameChanging(value);
                    ReportPropertyChanging("Name");
                    _Name = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Name");
                    OnNameChanged();
                }
            }
        }
        private global::System.String _Name;
        partial void OnNameChanging(global::System.String value);
        partial void OnNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String Background
        {
            get
            {
                return _Background;
            }
            set
            {
                if (value != _Background)
                {
                    OnBackgroundChanging(value);
                    ReportPropertyChanging("Background");
                    _Background = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("Background");
                    OnBackgroundChanged();
                }
            }
        }
        private global::System.String _Background;
        partial void OnBackgroundChanging(global::System.String value);
        partial void OnBackgroundChanged();

        #endregion

    
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="SyvoRiaModel", Name="Content")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    internal partial class Content : EntityObject
    {
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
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
                    _ContentId = StructuralObject.SetValidValue(value);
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
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<global::System.Int32> GaltetecFilmId
        {
            get
            {
                return _GaltetecFilmId;
            }
            set
            {
                if (value != _GaltetecFilmId)
                {
                    OnGaltetecFilmIdChanging(value);
                    ReportPropertyChanging("GaltetecFilmId");
                    _GaltetecFilmId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("GaltetecFilmId");
                    OnGaltetecFilmIdChanged();
                }
            }
        }
        private Nullable<global::System.Int32> _GaltetecFilmId;
        partial void OnGaltetecFilmIdChanging(Nullable<global::System.Int32> value);
        partial void OnGaltetecFilmIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String GaltetecFilmVersion
        {
            get
            {
                return _GaltetecFilmVersion;
            }
            set
            {
                if (value != _GaltetecFilmVersion)
                {
                    OnGaltetecFilmVersionChanging(value);
                    ReportPropertyChanging("GaltetecFilmVersion");
                    _GaltetecFilmVersion = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("GaltetecFilmVersion");
                    OnGaltetecFilmVersionChanged();
                }
            }
        }
        private global::System.String _GaltetecFilmVersion;
        partial void OnGaltetecFilmVersionChanging(global::System.String value);
        partial void OnGaltetecFilmVersionChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String GaltetecFilmFormat
        {
            get
            {
                return _GaltetecFilmFormat;
            }
            set
            {
                if (value != _GaltetecFilmFormat)
                {
                    OnGaltetecFilmFormatChanging(value);
                    ReportPropertyChanging("GaltetecFilmFormat");
                    _GaltetecFilmFormat = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("GaltetecFilmFormat");
                    OnGaltetecFilmFormatChanged();
                }
            }
        }
        private global::System.String _GaltetecFilmFormat;
        partial void OnGaltetecFilmFormatChanging(global::System.String value);
        partial void OnGaltetecFilmFormatChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (value != _Name)
                {
                    OnNameChanging(value);
                    ReportPropertyChanging("Name");
                    _Name = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Name");
                    OnNameChanged();
                }
            }
        }
        private global::System.String _Name;
        partial void OnNameChanging(global::System.String value);
        partial void OnNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String Rating
        {
            get
            {
                return _Rating;
            }
            set
            {
                if (value != _Rating)
                {
                    OnRatingChanging(value);
                    ReportPropertyChanging("Rating");
                    _Rating = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("Rating");
                    OnRatingChanged();
                }
            }
        }
        private global::System.String _Rating;
        partial void OnRatingChanging(global::System.String value);
        partial void OnRatingChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 DurationInSeconds
        {
            get
            {
                return _DurationInSeconds;
            }
            set
            {
                if (value != _DurationInSeconds)
                {
                    OnDurationInSecondsChanging(value);
                    ReportPropertyChanging("DurationInSeconds");
                    _DurationInSeconds = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("DurationInSeconds");
                    OnDurationInSecondsChanged();
                }
            }
        }
        private global::System.Int32 _DurationInSeconds;
        partial void OnDurationInSecondsChanging(global::System.Int32 value);
        partial void OnDurationInSecondsChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.String FilePath
        {
            get
            {
                return _FilePath;
            }
            set
            {
                if (value != _FilePath)
                {
                    OnFilePathChanging(value);
                    ReportPropertyChanging("FilePath");
                    _FilePath = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("FilePath");
                    OnFilePathChanged();
                }
            }
        }
        private global::System.String _FilePath;
        partial void OnFilePathChanging(global::System.String value);
        partial void OnFilePathChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<global::System.DateTime> GaltetecLicenseStart
        {
            get
            {
                return _GaltetecLicenseStart;
            }
            set
            {
                if (value != _GaltetecLicenseStart)
                {
                    OnGaltetecLicenseStartChanging(value);
                    ReportPropertyChanging("GaltetecLicenseStart");
                    _GaltetecLicenseStart = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("GaltetecLicenseStart");
                    OnGaltetecLicenseStartChanged();
                }
            }
        }
        private Nullable<global::System.DateTime> _GaltetecLicenseStart;
        partial void OnGaltetecLicenseStartChanging(Nullable<global::System.DateTime> value);
        partial void OnGaltetecLicenseStartChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<global::System.DateTime> GaltetecLicenseEnd
        {
            get
            {
                return _GaltetecLicenseEnd;
            }
            set
            {
                if (value != _GaltetecLicenseEnd)
                {
                    OnGaltetecLicenseEndChanging(value);
                    ReportPropertyChanging("GaltetecLicenseEnd");
                    _GaltetecLicenseEnd = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("GaltetecLicenseEnd");
                    OnGaltetecLicenseEndChanged();
                }
            }
        }
        private Nullable<global::System.DateTime> _GaltetecLicenseEnd;
        partial void OnGaltetecLicenseEndChanging(Nullable<global::System.DateTime> value);
        partial void OnGaltetecLicenseEndChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String FilmArtPath
        {
            get
            {
                return _FilmArtPath;
            }
            set
            {
                if (value != _FilmArtPath)
                {
                    OnFilmArtPathChanging(value);
                    ReportPropertyChanging("FilmArtPath");
                    _FilmArtPath = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("FilmArtPath");
                    OnFilmArtPathChanged();
                }
            }
        }
        private global::System.String _FilmArtPath;
        partial void OnFilmArtPathChanging(global::System.String value);
        partial void OnFilmArtPathChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String Synopsis
        {
            get
            {
                return _Synopsis;
            }
            set
            {
                if (value != _Synopsis)
                {
                    OnSynopsisChanging(value);
                    ReportPropertyChanging("Synopsis");
                    _Synopsis = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("Synopsis");
                    OnSynopsisChanged();
                }
            }
        }
        private global::System.String _Synopsis;
        partial void OnSynopsisChanging(global::System.String value);
        partial void OnSynopsisChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String FileDetails
        {
            get
            {
                return _FileDetails;
            }
            set
            {
                if (value != _FileDetails)
                {
                    OnFileDetailsChanging(value);
                    ReportPropertyChanging("FileDetails");
                    _FileDetails = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("FileDetails");
                    OnFileDetailsChanged();
                }
            }
        }
        private global::System.String _FileDetails;
        partial void OnFileDetailsChanging(global::System.String value);
        partial void OnFileDetailsChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String HashCode
        {
            get
            {
                return _HashCode;
            }
            set
            {
                if (value != _HashCode)
                {
                    OnHashCodeChanging(value);
                    ReportPropertyChanging("HashCode");
                    _HashCode = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("HashCode");
                    OnHashCodeChanged();
                }
            }
        }
        private global::System.String _HashCode;
        partial void OnHashCodeChanging(global::System.String value);
        partial void OnHashCodeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<global::System.DateTime> InsertedOn
        {
            get
            {
                return _InsertedOn;
            }
            set
            {
                if (value != _InsertedOn)
                {
                    OnInsertedOnChanging(value);
                    ReportPropertyChanging("InsertedOn");
                    _InsertedOn = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("InsertedOn");
                    OnInsertedOnChanged();
                }
            }
        }
        private Nullable<global::System.DateTime> _InsertedOn;
        partial void OnInsertedOnChanging(Nullable<global::System.DateTime> value);
        partial void OnInsertedOnChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMember()]
        [EdmRelationshipNavigationPropertyAttribute("SyvoRiaModel", "FK_Intermission_Content", "Intermission")]
        public EntityCollection<Intermission> Intermission
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Intermission>("SyvoRiaModel.FK_Intermission_Content", "Intermission");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Intermission>("SyvoRiaModel.FK_Intermission_Content", "Intermission", value);
                }
            }
        }

        #endregion

    }

    #endregion

    
}
