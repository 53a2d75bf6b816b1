/*
 * Entity object for one DownloadProgress row in the SyvoRiaModel model: how far a file download
 * has got, which film it is for and where the file is stored locally. Each setter reports changing
 * and changed to the object context only when the new value differs, so assigning the same value
 * marks nothing as modified. DownloadProgressController groups these rows by LocalFilePath, keeps
 * the one with the highest Id and deletes the rest.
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
   [Serializable]
   [EdmEntityType(NamespaceName = "SyvoRiaModel", Name = "DownloadProgress")]
   [DataContract(IsReference = true)]
   internal class DownloadProgress : EntityObject, IDownloadProgress {
      int _Id;
      DateTime _InsertedAt;
      string _FilmTitle;
      string _LocalFilePath;
      int _PercentDownloaded;

      /// <summary>
      /// Entity key; the controller treats a higher Id as the later report for the same file.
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
      public DateTime InsertedAt {
         get { return _InsertedAt; }
         set {
            if (_InsertedAt != value) {
               ReportPropertyChanging("InsertedAt");
               _InsertedAt = StructuralObject.SetValidValue(value);
               ReportPropertyChanged("InsertedAt");
            }
         }
      }

      [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
      [DataMember]
      public string FilmTitle {
         get { return _FilmTitle; }
         set {
            if (_FilmTitle != value) {
               ReportPropertyChanging("FilmTitle");
               // Passing false makes SetValidValue reject null, matching the non-nullable mapping;
               // LocalFilePath below does the same.
               _FilmTitle = StructuralObject.SetValidValue(value, false);
               ReportPropertyChanged("FilmTitle");
            }
         }
      }

      [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
      [DataMember]
      public string LocalFilePath {
         get { return _LocalFilePath; }
         set {
            if (_LocalFilePath != value) {
               ReportPropertyChanging("LocalFilePath");
               _LocalFilePath = StructuralObject.SetValidValue(value, false);
               ReportPropertyChanged("LocalFilePath");
            }
         }
      }

      /// <summary>
      /// Stored as given; no range check is made here, so values outside 0 to 100 are accepted.
      /// </summary>
      [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
      [DataMember]
      public int PercentDownloaded {
         get { return _PercentDownloaded; }
         set {
            if (_PercentDownloaded != value) {
               ReportPropertyChanging("PercentDownloaded");
               _PercentDownloaded = StructuralObject.SetValidValue(value);
               ReportPropertyChanged("PercentDownloaded");
            }
         }
      }
   }
}
