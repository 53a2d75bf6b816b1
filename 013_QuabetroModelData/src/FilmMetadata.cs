/*
 * Entity object for one FilmMetadata row in the SyvoRiaModel model, holding display details for a
 * film identified by GaltetecFilmId and LCID: title, release date, rating, synopsis, image path
 * and tagline. Id is the entity key. GaltetecFilmId and LCID are required integers, and every
 * other mapped property accepts null. The class is marked both Serializable and DataContract, so
 * its mapped values can be serialized by either mechanism.
 */
using System;
using System.ComponentModel.Composition;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using Quabetro.Infrastructure;
using Quabetro.Model.Contracts;
using Microsoft.Practices.ServiceLocation;
using Framework = Quabetro.Core.Contracts;

namespace Quabetro.Model.Data {
   /// <summary>
   /// Entity mapped to FilmMetadata in the SyvoRiaModel model. Each setter raises change
   /// notifications only when the value actually changes, which is how the object context tracks
   /// edits.
   /// </summary>
   [Serializable]
   [EdmEntityType(NamespaceName = "SyvoRiaModel", Name = "FilmMetadata")]
   [DataContract(IsReference = true)]
   internal class FilmMetadata : EntityObject, IFilmMetadata {
      /// <summary>
      /// Backing fields are written only through the setters below, which pass each value through
      /// SetValidValue before storing it.
      /// </summary>
      int _Id;
      int _GaltetecFilmId;
      int _LCID;
      string _Title;
      DateTime? _ReleaseDate;
      string _MPAARating;
      string _Synopsis;
      string _ImagePath;
      string _Tagline;

      /// <summary>
      /// Read-only alias of MPAARating. It has no EdmScalarProperty or DataMember, so it is neither
      /// mapped to a column nor serialized.
      /// </summary>
      public string MpaaRating { get { return MPAARating; } } // normalize naming

      /// <summary>
      /// Entity key; EntityKeyProperty = true ties the tracked object's identity to this value.
      /// </summary>
      [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
      [DataMember]
      public int Id {
         get { return _Id; }
         set {
            if (_Id != value) {
               ReportPropertyChanging("Id");
               _Id = StructuralObject.SetValidValue(value);
               ReportPropertyChanged("Id");
            }
         }
      }

      [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
      [DataMember]
      public int GaltetecFilmId {
         get { return _GaltetecFilmId; }
         set {
            if (_GaltetecFilmId != value) {
               ReportPropertyChanging("GaltetecFilmId");
               _GaltetecFilmId = StructuralObject.SetValidValue(value);
               ReportPropertyChanged("GaltetecFilmId");
            }
         }
      }

      [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
      [DataMember]
      public int LCID {
         get { return _LCID; }
         set {
            if (_LCID != value) {
               ReportPropertyChanging("LCID");
               _LCID = StructuralObject.SetValidValue(value);
               ReportPropertyChanged("LCID");
            }
         }
      }

      [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
      [DataMember]
      public string Title {
         get { return _Title; }
         set {
            if (_Title != value) {
               ReportPropertyChanging("Title");
               // Passing true lets SetValidValue accept null, matching IsNullable = true;
               // Synopsis, ImagePath, Tagline and MPAARating do the same.
               _Title = StructuralObject.SetValidValue(value, true);
               ReportPropertyChanged("Title");
            }
         }
      }

      [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
      [DataMember]
      public DateTime? ReleaseDate {
         get { return _ReleaseDate; }
         set {
            // Nullable comparison: null against null counts as equal and raises nothing. Null
            // against a date, or one date against another, reports a change.
            if (_ReleaseDate != value) {
               ReportPropertyChanging("ReleaseDate");
               _ReleaseDate = StructuralObject.SetValidValue(value);
               ReportPropertyChanged("ReleaseDate");
            }
         }
      }

      [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
      [DataMember]
      public string MPAARating {
         get { return _MPAARating; }
         set {
            if (_MPAARating != value) {
               ReportPropertyChanging("MPAARating");
               _MPAARating = StructuralObject.SetValidValue(value, true);
               ReportPropertyChanged("MPAARating");
            }
         }
      }

      [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
      [DataMember]
      public string Synopsis {
         get { return _Synopsis; }
         set {
            if (_Synopsis != value) {
               ReportPropertyChanging("Synopsis");
               _Synopsis = StructuralObject.SetValidValue(value, true);
               ReportPropertyChanged("Synopsis");
            }
         }
      }

      [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
      [DataMember]
      public string ImagePath {
         get { return _ImagePath; }
         set {
            if (_ImagePath != value) {
               ReportPropertyChanging("ImagePath");
               _ImagePath = StructuralObject.SetValidValue(value, true);
               ReportPropertyChanged("ImagePath");
            }
         }
      }

      [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
      [DataMember]
      public string Tagline {
         get { return _Tagline; }
         set {
            if (_Tagline != value) {
               ReportPropertyChanging("Tagline");
               _Tagline = StructuralObject.SetValidValue(value, true);
               ReportPropertyChanged("Tagline");
            }
         }
      }
   }
}
