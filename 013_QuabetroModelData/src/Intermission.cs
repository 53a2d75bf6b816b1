/*
 * Entity object for one Intermission row in the SyvoRiaModel model, and the content it resolves to
 * for playback. A row refers to stored content through ContentId, to a bulletin through
 * BulletinId, or to neither, in which case it stands for a "next up" slide. LoadContent picks one
 * of these the first time Content.Value is read and caches the result. The two nested classes wrap
 * a bulletin or the next showing as IContent, so callers get an IContent in every case. Their
 * Refresh methods raise a Name change so bound views can update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using Quabetro.Core.Contracts;
using Quabetro.Infrastructure;
using Quabetro.Model.Contracts;
using Framework = Quabetro.Core.Contracts;
using Microsoft.Practices.ServiceLocation;
using ExportAttribute = System.ComponentModel.Composition.ExportAttribute;
using ImportAttribute = System.ComponentModel.Composition.ImportAttribute;


namespace Quabetro.Model.Data {
   [Serializable]
   [EdmEntityType(NamespaceName = "SyvoRiaModel", Name = "Intermission")]
   [DataContract(IsReference = true)]
   internal class Intermission : EntityObject, IIntermission, INotifyPropertyChanged, IDataErrorInfo {
      /// <summary>
      /// ContentId and BulletinId are both nullable; their combination decides what LoadContent
      /// returns.
      /// </summary>
      int _IntermissionId;
      int? _ContentId;
      int _PlayOrder;
      int? _NextUpDurationInSeconds;
      int? _BulletinId;

      /// <summary>
      /// The Lazy is built thread-safe, so LoadContent runs at most once per instance. The ids are
      /// read at that point, not here, so they can be set after construction, but later changes do
      /// not reload the content.
      /// </summary>
      public Intermission() {
         Content = new Lazy<IContent>(LoadContent, true);
      }

      public Lazy<IContent> Content { get; private set; }

      /// <summary>
      /// ContentId wins when both ids are set. Example: ContentId null, BulletinId 7 and
      /// NextUpDurationInSeconds null give a bulletin slide lasting zero seconds, because
      /// GetValueOrDefault turns null into 0. ServiceLocator.Current must be configured before
      /// Content.Value is read.
      /// </summary>
      IContent LoadContent () {
         if (ContentId.HasValue)
            return ServiceLocator.Current.GetInstance<HelperController>().GetContentByContentId(ContentId.Value);
         if (BulletinId.HasValue)
            return new BulletinImageContent(ServiceLocator.Current.GetInstance<IBulletinController>().GetBulletin(BulletinId.Value), TimeSpan.FromSeconds(NextUpDurationInSeconds.GetValueOrDefault()));

         // The next schedule is taken from the media governor once, at load time; later changes
         // reach the slide only through its Refresh.
         return new NextUpImageContent(ServiceLocator.Current.GetInstance<IMediaGovernor>().Next, TimeSpan.FromSeconds(NextUpDurationInSeconds.GetValueOrDefault()));
      }

      /// <summary>
      /// Reading either IDataErrorInfo member throws NotSupportedException.
      /// </summary>
      public string this[string columnName]
      {
          get { throw new NotSupportedException(); }
      }

      public string Error
      {
          get { throw new NotSupportedException(); }
      }

      [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
      [DataMember]
      public int IntermissionId {
         get { return _IntermissionId; }
         set {
            if (_IntermissionId != value) {
               ReportPropertyChanging("IntermissionId");
               _IntermissionId = StructuralObject.SetValidValue(value);
               ReportPropertyChanged("IntermissionId");
            }
         }
      }

      [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
      [DataMember]
      public int? ContentId {
         get { return _ContentId; }
         set {
            if (_ContentId != value) {
               ReportPropertyChanging("ContentId");
               _ContentId = StructuralObject.SetValidValue(value);
               ReportPropertyChanged("ContentId");
            }
         }
      }

      [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
      [DataMember]
      public int PlayOrder {
         get { return _PlayOrder; }
         set {
            if (_PlayOrder != value) {
               ReportPropertyChanging("PlayOrder");
               _PlayOrder = StructuralObject.SetValidValue(value);
               ReportPropertyChanged("PlayOrder");
            }
         }
      }

      /// <summary>
      /// One duration serves both slide kinds; null means zero seconds.
      /// </summary>
      [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
      [DataMember]
      public int? NextUpDurationInSeconds {
         get { return _NextUpDurationInSeconds; }
         set {
            if (_NextUpDurationInSeconds != value) {
               ReportPropertyChanging("NextUpDurationInSeconds");
               _NextUpDurationInSeconds = StructuralObject.SetValidValue(value);
               ReportPropertyChanged("NextUpDurationInSeconds");
            }
         }
      }

      [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
      [DataMember]
      public int? BulletinId {
         get { return _BulletinId; }
         set {
            if (_BulletinId != value) {
               ReportPropertyChanging("BulletinId");
               _BulletinId = StructuralObject.SetValidValue(value);
               ReportPropertyChanged("BulletinId");
            }
         }
      }

      /// <summary>
      /// Wraps a bulletin as IContent. The name comes from the bulletin and ContentId is -1.
      /// ContentType, FilmMetadata and Schedules come from _content, which stays null until Refresh
      /// supplies one.
      /// </summary>
      class BulletinImageContent : IContent, INotifyPropertyChanged, IDataErrorInfo, IExportForCopyPaste {
         IContent _content;
         string _name;

         /// <summary>
         /// Starting with an empty delegate lets PropertyChanged be raised without a null check.
         /// </summary>
         public event PropertyChangedEventHandler PropertyChanged = delegate{ };

         /// <summary>
         /// The bulletin is dereferenced at once, so it must not be null; only its Name is kept.
         /// </summary>
         public BulletinImageContent(IBulletin bulletin, TimeSpan duration) {
            Duration = duration;
            Name = bulletin.Name;
         }

         public string this[string columnName]
         {
             get { throw new NotSupportedException(); }
         }

         public string Error
         {
             get { throw new NotSupportedException(); }
         }

         public string GenerateStringForClipboard()
         {
             throw new NotSupportedException();
         }

         public int ContentId { get { return -1; } }
         public int? GaltetecFilmId { get { return default(int?); } }
         public string GaltetecFilmVersion { get { return null; } }
         public string GaltetecFilmFormat { get { return null; } }
         /// <summary>
         /// The setter stores the bare name and the getter adds the prefix: a bulletin named
         /// 'Lobby' reads back as 'Bulletin: Lobby'.
         /// </summary>
         public string Name { get { return "Bulletin: " + _name; } set { _name = value; } }
         public string Rating { get { return null; } }
         /// <summary>
         /// The cast truncates fractional seconds, so 90.9 seconds gives 90; assigning throws.
         /// </summary>
         public int DurationInSeconds { get { return (int)Duration.TotalSeconds; } set { throw new NotSupportedException(); } }
         public TimeSpan Duration { get;  private set; }
         public string FilePath { get { throw new Exception("test"); } }
         public DateTime? GaltetecLicenseStart { get { return null; } }
         public DateTime? GaltetecLicenseEnd { get { return null; } }
         public int CountOfScheduleItems { get{ throw new NotSupportedException();} }
         public Lazy<IEnumerable<ISchedule>> Schedules { get{return _content.Schedules;} }
         public string FilmArtPath { get { return null; } }
         public string Synopsis { get { return null; } }
         public bool CanPlay(DateTime toPlay) { return true; }
         public bool CanQa(DateTime toPlay) { throw new NotSupportedException(); }
         /// <summary>
         /// Null clears the wrapped content and the first non-null value is adopted. After that,
         /// the existing content refreshes itself from the new one instead of being replaced.
         /// </summary>
         public void Refresh(IContent newContent) {
            if (newContent == null) _content = null;
            else if (_content == null) _content = newContent;
            else if (_content != null) _content.Refresh(newContent);

            PropertyChanged(this, new PropertyChangedEventArgs("Name"));
         }
         public ContentType ContentType { get { return _content == null ? ContentType.UNKNOWN : _content.ContentType; } }
         /// <summary>
         /// A shared Lazy whose value is null, returned when nothing is wrapped so callers still
         /// receive a Lazy object.
         /// </summary>
         static readonly Lazy<IEnumerable<IFilmMetadata>> NullGetter = new Lazy<IEnumerable<IFilmMetadata>>(() => null);
         public Lazy<IEnumerable<IFilmMetadata>> FilmMetadata { get { return _content == null ? NullGetter : _content.FilmMetadata; } }
         public string FileDetails { get { return null; } }
         public string HashCode { get { return null; } }
         public bool IsWithinLicense { get { return true; } }
      }

      /// <summary>
      /// Presents the "next up" slide as content: it stands for the content of the next showing,
      /// which Refresh replaces when the next showing changes.
      /// </summary>
      class NextUpImageContent : IContent {
         IContent _content;

         public event PropertyChangedEventHandler PropertyChanged = delegate{ };

         /// <summary>
         /// A null schedule leaves _content null, which gives the name 'Next Up: ' and an UNKNOWN
         /// content type.
         /// </summary>
         public NextUpImageContent(ISchedule next, TimeSpan duration) {
            Duration = duration;
            _content = next == null ? null : next.Content;
         }

         /// <summary>
         /// Null from both IDataErrorInfo members means no validation errors, whereas Intermission
         /// and BulletinImageContent throw instead.
         /// </summary>
         public string this[string columnName] { get { return null; } }
         public string Error { get { return null; } }
         public string GenerateStringForClipboard() { return Name; }
         public int ContentId { get { return -1; } }
         public int? GaltetecFilmId { get { return null; } }
         public string GaltetecFilmVersion { get { return null; } }
         public string GaltetecFilmFormat { get { return null; } }
         /// <summary>
         /// Built on each read from the wrapped content: a next showing named 'Film A' gives 'Next
         /// Up: Film A'.
         /// </summary>
         public string Name { get { return "Next Up: " + (_content == null ? string.Empty : _content.Name); } set { throw new NotSupportedException(); } }
         public string Rating { get { return null; } }
         public int DurationInSeconds { get { return (int)Duration.TotalSeconds; } set { throw new NotSupportedException(); } }
         public TimeSpan Duration { get; private set; }
         public string FilePath { get { return null; } }
         public DateTime? GaltetecLicenseStart { get { return null; } }
         public DateTime? GaltetecLicenseEnd { get { return null; } }
         public int CountOfScheduleItems { get { return 0; } }
         /// <summary>
         /// Returns a null reference, not a Lazy, when nothing is wrapped; FilmMetadata below
         /// returns NullGetter in that case.
         /// </summary>
         public Lazy<IEnumerable<ISchedule>> Schedules { get { return _content == null ? null : _content.Schedules; } }
         public string FilmArtPath { get { return null; } }
         public string Synopsis { get { return null; } }
         /// <summary>
         /// Both checks report true for any date.
         /// </summary>
         public bool CanPlay(DateTime toPlay) { return true; }
         public bool CanQa(DateTime toPlay) { return true; }
         /// <summary>
         /// The new content replaces the old one outright, null included. The Name change is raised
         /// because Name is derived from it.
         /// </summary>
         public void Refresh(IContent newContent) {
            _content = newContent;
            PropertyChanged(this, new PropertyChangedEventArgs("Name"));
         }
         public ContentType ContentType { get { return _content == null ? ContentType.UNKNOWN : _content.ContentType; } }
         static readonly Lazy<IEnumerable<IFilmMetadata>> NullGetter = new Lazy<IEnumerable<IFilmMetadata>>(() => null);
         public Lazy<IEnumerable<IFilmMetadata>> FilmMetadata { get { return _content == null ? NullGetter : _content.FilmMetadata; } }
         public string FileDetails { get { return null; } }
         public string HashCode { get { return null; } }
         public bool IsWithinLicense { get { return true; } }
      }
   }
}
