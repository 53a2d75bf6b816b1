/*
 * Defines the Entity Framework entity classes for lineups, message logs, plays and schedules. Each
 * scalar setter calls ReportPropertyChanging and ReportPropertyChanged only when the new value
 * differs, so change tracking sees one notification pair per real edit. Lineup and Schedule fetch
 * their content on demand through the service locator and render themselves as clipboard text.
 * MessageLog and Schedule also expose interface views that turn stored columns into enums or
 * computed values. All four are data contracts with IsReference set, so a shared instance keeps
 * its identity when serialised.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.ComponentModel;
using Quabetro.Model.Contracts;
using Microsoft.Practices.ServiceLocation;


namespace Quabetro.Model.Data
{
    #region Entities

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="SyvoRiaModel", Name="Lineup")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    internal class Lineup : EntityObject, ILineup, INotifyPropertyChanged, IDataErrorInfo, IExportForCopyPaste
    {
        /// <summary>
        /// Holds the content loader; it runs once, on the first read of Content.Value, and the
        /// result is reused afterwards.
        /// </summary>
        private readonly Lazy<IContent> _lazyContent;

        public Lineup()
        {
            // The lambda reads ContentId when it first runs, not at construction, so the id set by
            // materialisation or by the caller before first access is the one used; later changes
            // to ContentId are not picked up.
            _lazyContent = new Lazy<IContent>(
                () => ServiceLocator.Current.GetInstance<IContentController>().GetById(ContentId));
        }

        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Int64 LineupId
        {
            get
            {
                return _LineupId;
            }
            set
            {
                // The value is compared before any notification, so assigning the current key
                // again leaves the entity unmodified.
                if (_LineupId != value && value != _LineupId)
                {
                    // Changing and Changed bracket the assignment so the context can record the
                    // old value before it is replaced.
                    ReportPropertyChanging("LineupId");
                    _LineupId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("LineupId");
                }
            }
        }

        private global::System.Int64 _LineupId;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Int32 ContentId
        {
            get
            {
                return _ContentId;
            }
            set
            {
                if (value != _ContentId)
                {
                    ReportPropertyChanging("ContentId");
                    _ContentId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ContentId");
                }
            }
        }

        private global::System.Int32 _ContentId;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Int32 PlayOrder
        {
            get
            {
                return _PlayOrder;
            }
            set
            {
                if (value != _PlayOrder)
                {
                    ReportPropertyChanging("PlayOrder");
                    _PlayOrder = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("PlayOrder");
                }
            }
        }

        private global::System.Int32 _PlayOrder;

        #endregion


        public string this[string columnName]
        {
            get
            {
                throw new NotImplementedException(string.Format("missing column name in lineup: {0}", columnName));
            }
        }


        public string Error
        {
            get { throw new NotImplementedException(); }
        }

        public string GenerateStringForClipboard()
        {
            // Reading Content.Value triggers the service-locator lookup on first use; for content
            // named Intro with id 7 and play order 2 this gives "Intro :: 7, Playback Order of 2".
            return string.Format("{0} :: {1}, Playback Order of {2}", Content.Value.Name, ContentId, PlayOrder);
        }
        
        /// <summary>
        /// The same Lazy instance is handed out each time, so every caller shares one loaded
        /// content.
        /// </summary>
        public Lazy<IContent> Content
        {
            get { return _lazyContent; }
        }
    }

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="SyvoRiaModel", Name="MessageLog")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    internal class MessageLog : EntityObject, IMessageLog
    {
        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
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
                    if (value != _Id)
                    {
                        ReportPropertyChanging("Id");
                        _Id = StructuralObject.SetValidValue(value);
                        ReportPropertyChanged("Id");
                    }
                }
            }
        }
        private global::System.Int32 _Id;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 SystemMessageSource
        {
            get
            {
                return _SystemMessageSource;
            }
            set
            {
                if (value != _SystemMessageSource)
                {
                    ReportPropertyChanging("SystemMessageSource");
                    _SystemMessageSource = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("SystemMessageSource");
                }
            }
        }
        private global::System.Int32 _SystemMessageSource;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 Severity
        {
            get
            {
                return _Severity;
            }
            set
            {
                if (value != _Severity)
                {
                    ReportPropertyChanging("Severity");
                    _Severity = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Severity");
                }
            }
        }
        private global::System.Int32 _Severity;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Detail
        {
            get
            {
                return _Detail;
            }
            set
            {
                if (value != _Detail)
                {
                    ReportPropertyChanging("Detail");
                    // The false flag makes a null Detail throw instead of being stored, matching
                    // the non-nullable column.
                    _Detail = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Detail");
                }
            }
        }
        private global::System.String _Detail;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> InsertedAt
        {
            get
            {
                return _InsertedAt;
            }
            set
            {
                if (value != _InsertedAt)
                {
                    ReportPropertyChanging("InsertedAt");
                    _InsertedAt = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("InsertedAt");
                }
            }
        }
        private Nullable<global::System.DateTime> _InsertedAt;

        #endregion

        /// <summary>
        /// A stored InsertedAt of null, which the column allows, reads as DateTime.MinValue.
        /// </summary>
        System.DateTime IMessageLog.InsertedAt
        {
            get { return InsertedAt.GetValueOrDefault(); }
        }


        /// <summary>
        /// The stored integer is cast to the enum without a range check, so an undefined number
        /// comes back as an unnamed enum value.
        /// </summary>
        Infrastructure.Events.SystemMessageSource IMessageLog.SystemMessageSource
        {
            get { return (Infrastructure.Events.SystemMessageSource)SystemMessageSource; }
        }

        /// <summary>
        /// Severity is cast the same way, so the numbers in the column must match the enum's
        /// underlying values.
        /// </summary>
        Infrastructure.Events.Severity IMessageLog.Severity
        {
            get { return (Infrastructure.Events.Severity)Severity; }
        }


    }

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="SyvoRiaModel", Name="Played")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    internal class Played : EntityObject, IPlayed
    {
        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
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
                    if (value != _Id)
                    {
                        ReportPropertyChanging("Id");
                        _Id = StructuralObject.SetValidValue(value);
                        ReportPropertyChanged("Id");
                    }
                }
            }
        }
        private global::System.Int32 _Id;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 ContentId
        {
            get
            {
                return _ContentId;
            }
            set
            {
                if (value != _ContentId)
                {
                    ReportPropertyChanging("ContentId");
                    _ContentId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ContentId");
                }
            }
        }
        private global::System.Int32 _ContentId;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String PlayType
        {
            get
            {
                return _PlayType;
            }
            set
            {
                if (value != _PlayType)
                {
                    ReportPropertyChanging("PlayType");
                    // The true flag lets PlayType be stored as null, as its column allows.
                    _PlayType = StructuralObject.SetValidValue(value, true);
                    ReportPropertyChanged("PlayType");
                }
            }
        }
        private global::System.String _PlayType;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime StartedOn
        {
            get
            {
                return _StartedOn;
            }
            set
            {
                // DateTime equality compares ticks only, so a value that differs just in Kind
                // raises no notification and is not stored.
                if (value != _StartedOn)
                {
                    ReportPropertyChanging("StartedOn");
                    _StartedOn = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("StartedOn");
                }
            }
        }
        private global::System.DateTime _StartedOn;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> EndedOn
        {
            get
            {
                return _EndedOn;
            }
            set
            {
                if (value != _EndedOn)
                {
                    ReportPropertyChanging("EndedOn");
                    _EndedOn = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("EndedOn");
                }
            }
        }
        private Nullable<global::System.DateTime> _EndedOn;

        #endregion

    }

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="SyvoRiaModel", Name="Schedule")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    internal class Schedule : EntityObject, ISchedule, INotifyPropertyChanged, IDataErrorInfo, IExportForCopyPaste
    {
        /// <summary>
        /// Caches the content after its first load; it stays until Content is assigned again, even
        /// when ContentId changes.
        /// </summary>
        private IContent _content;

        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 ScheduleId
        {
            get
            {
                return _ScheduleId;
            }
            set
            {
                if (_ScheduleId != value)
                {
                    if (value != _ScheduleId)
                    {
                        ReportPropertyChanging("ScheduleId");
                        _ScheduleId = StructuralObject.SetValidValue(value);
                        ReportPropertyChanged("ScheduleId");
                    }
                }
            }
        }
        private global::System.Int32 _ScheduleId;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 ContentId
        {
            get
            {
                return _ContentId;
            }
            set
            {
                if (value != _ContentId)
                {
                    ReportPropertyChanging("ContentId");
                    _ContentId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ContentId");
                }
            }
        }
        private global::System.Int32 _ContentId;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime StartOn
        {
            get
            {
                return _StartOn;
            }
            set
            {
                if (value != _StartOn)
                {
                    ReportPropertyChanging("StartOn");
                    _StartOn = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("StartOn");
                }
            }
        }
        private global::System.DateTime _StartOn;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> EndAt
        {
            get
            {
                return _EndAt;
            }
            set
            {
                // Assigning null to EndAt makes the ISchedule view fall back to the computed end
                // again.
                if (value != _EndAt)
                {
                    ReportPropertyChanging("EndAt");
                    _EndAt = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("EndAt");
                }
            }
        }
        private Nullable<global::System.DateTime> _EndAt;

        #endregion


        public IContent Content
        {
            get
            {
                // An empty cache triggers a lookup through HelperController, whose First call
                // throws when no content row has this ContentId.
                return _content ??
                       (_content = ServiceLocator.Current.GetInstance<HelperController>().GetContentByContentId(ContentId));
            }

            // Assigning a content object skips the lookup; assigning null makes the next read load
            // it again.
            set { _content = value; }
        }


        public string this[string columnName]
        {
            // An empty string reports no validation error, so every column counts as valid.
            get { return string.Empty; }
        }


        public string Error
        {
            get { throw new NotImplementedException("The 'Error' property on Schedule:ISchedule is not implemented!"); }
        }
        

        public string GenerateStringForClipboard()
        {
            // The content's own clipboard text is reused, and the content is loaded first when it
            // is not cached.
            var contentString = Content.GenerateStringForClipboard();

            // StartOn is formatted with the current culture's default date and time pattern.
            return string.Format("{0} - {1}", StartOn, contentString);
        }


        /// <summary>
        /// A stored EndAt of null, which the column allows, reads as the start plus the content's
        /// duration, the end every schedule is given when it is made.
        /// </summary>
        System.DateTime ISchedule.EndAt
        {
            // For a StartOn of 10:00:00 and content lasting 90 seconds, a null EndAt reads as
            // 10:01:30; this read may load the content.
            get { return EndAt ?? StartOn.AddSeconds(Content.DurationInSeconds); }
            // Setting through the interface stores the value, so later reads return it instead of
            // the computed end.
            set { EndAt = value; }
        }

        /// <summary>
        /// StartOn is written with the fixed month/day/year and 24-hour pattern.
        /// </summary>
        public override string ToString()
        {
            // Reading Content here loads it when it is not cached, so ToString can query the
            // database.
            if (Content == null)
            {
                return string.Format("(Schedule ID = {0} starts at '{1}' --- ContentInfo: NULL)",
                                     ScheduleId, StartOn.ToString("MM/dd/yyyy HH:mm:ss"));
            }
            else
            {
                // ContentId comes from the schedule's own column and is printed next to the loaded
                // content's name.
                return string.Format("(Schedule ID = {0} starts at '{1}' --- ContentInfo: Name = '{2}', ID = {3})",
                                     ScheduleId, StartOn.ToString("MM/dd/yyyy HH:mm:ss"), Content.Name, ContentId);
            }
        }

    }

    #endregion
}
