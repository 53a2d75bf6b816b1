using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using Quabetro.Model.Contracts;

namespace Quabetro.Model.Data
{
    /// <summary>
    /// Scheduled clock shift. The same entity serves Entity Framework, the ITimeChange contract and
    /// clipboard export.
    /// </summary>
    [Serializable]
    [EdmEntityTypeAttribute(NamespaceName="SyvoRiaModel", Name="TimeChange")]
    [DataContractAttribute(IsReference=true)]
    internal class TimeChange : EntityObject, ITimeChange, INotifyPropertyChanged, IDataErrorInfo, IExportForCopyPaste
    {
        private long _TimeChangeId;
        /// <summary>
        /// Key declared as long. The controller's Delete(Int32) and ProcessTimeChange(Int32) widen
        /// the int when comparing.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long TimeChangeId
        {
            get
            {
                return _TimeChangeId;
            }
            set
            {
                if (_TimeChangeId != value)
                {
                    ReportPropertyChanging("TimeChangeId");
                    _TimeChangeId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("TimeChangeId");
                }
            }
        }
    
        #region Primitive Properties
    
        private System.DateTime _ChangeOn;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public System.DateTime ChangeOn
        {
            get
            {
                return _ChangeOn;
            }
            set
            {
                if (_ChangeOn != value)
                {
                    ReportPropertyChanging("ChangeOn");
                    _ChangeOn = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ChangeOn");
                }
            }
        }
    
        /// <summary>
        /// Hours to shift the clock, and it may be fractional or negative. For example, 1.5 moves
        /// 02:00 to 03:30 and -1 moves 02:00 to 01:00.
        /// </summary>
        private double _ChangeAmount;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public double ChangeAmount
        {
            get
            {
                return _ChangeAmount;
            }
            set
            {
                if (_ChangeAmount != value)
                {
                    ReportPropertyChanging("ChangeAmount");
                    _ChangeAmount = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ChangeAmount");
                }
            }
        }
    
        private Nullable<System.DateTime> _InsertedOn;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<System.DateTime> InsertedOn
        {
            get
            {
                return _InsertedOn;
            }
            set
            {
                if (_InsertedOn != value)
                {
                    ReportPropertyChanging("InsertedOn");
                    _InsertedOn = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("InsertedOn");
                }
            }
        }
    
        private Nullable<System.DateTime> _ProcessedOn;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<System.DateTime> ProcessedOn
        {
            get
            {
                return _ProcessedOn;
            }
            set
            {
                if (_ProcessedOn != value)
                {
                    ReportPropertyChanging("ProcessedOn");
                    _ProcessedOn = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ProcessedOn");
                }
            }
        }
    
        /// <summary>
        /// Soft-delete flag. ProcessTimeChange sets it, and the outstanding and next queries filter
        /// it out.
        /// </summary>
        private bool _IsDeleted;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public bool IsDeleted
        {
            get
            {
                return _IsDeleted;
            }
            set
            {
                if (_IsDeleted != value)
                {
                    ReportPropertyChanging("IsDeleted");
                    _IsDeleted = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("IsDeleted");
                }
            }
        }

        #endregion

        /// <summary>
        /// Validation always reports no error for any column, so bound editors never show one.
        /// </summary>
        public string this[string columnName]  { get { return string.Empty; } }
        public string Error { get { return string.Empty; } }



        public string GenerateStringForClipboard()
        {
            // Fields are formatted with the current culture. A culture that uses a comma as its
            // decimal mark makes ChangeAmount blur into the field separators.
            return String.Format("{0},{1},{2}", ChangeOn, ChangeAmount, NewTime);
        }

        public DateTime NewTime
        {
            get
            {
                // For example, ChangeOn 2:00 with ChangeAmount -1 gives NewTime 1:00.
                return ChangeOn.AddHours(ChangeAmount);
            }
        }

        DateTime ITimeChange.InsertedOn
        {
            // .Value throws InvalidOperationException when InsertedOn is null. AddTimeChange does
            // not set it, so this depends on the store filling it.
            get { return InsertedOn.Value; }
        }
    }
}
