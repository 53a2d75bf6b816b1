using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;

namespace Quabetro.Model.Data
{
    /// <summary>
    /// Entity Framework row for one queued content download. The setters follow the generated
    /// pattern: they raise change notifications only when the value really differs, so the context
    /// tracks only real edits.
    /// </summary>
    [Serializable]
    [EdmEntityTypeAttribute(NamespaceName="SyvoRiaModel", Name="ContentDownloadQueue")]
    [DataContractAttribute(IsReference=true)]
    internal class ContentDownloadQueue : EntityObject
    {
        private int _Id;
        /// <summary>
        /// Entity key. Changing it on an attached entity breaks identity tracking, so set it only
        /// before the entity is added or attached.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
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
                    ReportPropertyChanging("Id");
                    _Id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Id");
                }
            }
        }

        private int _GaltetecFilmId;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int GaltetecFilmId
        {
            get
            {
                return _GaltetecFilmId;
            }
            set
            {
                if (_GaltetecFilmId != value)
                {
                    ReportPropertyChanging("GaltetecFilmId");
                    // SetValidValue on a value type just passes the value through. The key and the
                    // dates go through the same call, so this pattern holds for every scalar.
                    _GaltetecFilmId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("GaltetecFilmId");
                }
            }
        }
    
        private string _GaltetecFilmVersion;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string GaltetecFilmVersion
        {
            get
            {
                return _GaltetecFilmVersion;
            }
            set
            {
                if (_GaltetecFilmVersion != value)
                {
                    ReportPropertyChanging("GaltetecFilmVersion");
                    // Passing true allows null, which matches IsNullable=true on the attribute.
                    // The version may be unknown when the row is queued.
                    _GaltetecFilmVersion = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("GaltetecFilmVersion");
                }
            }
        }
    
        private string _GaltetecFilmFormat;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string GaltetecFilmFormat
        {
            get
            {
                return _GaltetecFilmFormat;
            }
            set
            {
                if (_GaltetecFilmFormat != value)
                {
                    ReportPropertyChanging("GaltetecFilmFormat");
                    _GaltetecFilmFormat = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("GaltetecFilmFormat");
                }
            }
        }
    
        private string _Name;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (_Name != value)
                {
                    ReportPropertyChanging("Name");
                    // Passing false makes a null name throw at assignment, before SaveChanges, in
                    // line with IsNullable=false.
                    _Name = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Name");
                }
            }
        }
    
        private string _Rating;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Rating
        {
            get
            {
                return _Rating;
            }
            set
            {
                if (_Rating != value)
                {
                    ReportPropertyChanging("Rating");
                    _Rating = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("Rating");
                }
            }
        }
    
        private int _DurationInSeconds;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int DurationInSeconds
        {
            get
            {
                return _DurationInSeconds;
            }
            set
            {
                if (_DurationInSeconds != value)
                {
                    ReportPropertyChanging("DurationInSeconds");
                    // Length in whole seconds, not a TimeSpan. For example, a 1h45m feature is
                    // stored as 6300.
                    _DurationInSeconds = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("DurationInSeconds");
                }
            }
        }
    
        private string _FilePath;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string FilePath
        {
            get
            {
                return _FilePath;
            }
            set
            {
                if (_FilePath != value)
                {
                    ReportPropertyChanging("FilePath");
                    // This is not nullable, so every queued download must have its target path set
                    // when the entity is created.
                    _FilePath = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("FilePath");
                }
            }
        }
    
        private System.DateTime _GaltetecLicenseStart;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public System.DateTime GaltetecLicenseStart
        {
            get
            {
                return _GaltetecLicenseStart;
            }
            set
            {
                if (_GaltetecLicenseStart != value)
                {
                    ReportPropertyChanging("GaltetecLicenseStart");
                    // These are plain DateTime values, not nullable, so an unset start or end is
                    // saved as DateTime.MinValue and not as NULL.
                    _GaltetecLicenseStart = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("GaltetecLicenseStart");
                }
            }
        }
    
        private System.DateTime _GaltetecLicenseEnd;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public System.DateTime GaltetecLicenseEnd
        {
            get
            {
                return _GaltetecLicenseEnd;
            }
            set
            {
                if (_GaltetecLicenseEnd != value)
                {
                    ReportPropertyChanging("GaltetecLicenseEnd");
                    _GaltetecLicenseEnd = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("GaltetecLicenseEnd");
                }
            }
        }
    
    }
}
