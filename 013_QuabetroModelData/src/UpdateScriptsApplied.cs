using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;

namespace Quabetro.Model.Data
{
    /// <summary>
    /// Records one applied update script, keyed by an integer and named by ResourceName.
    /// </summary>
    [Serializable]
    [EdmEntityTypeAttribute(NamespaceName="SyvoRiaModel", Name="UpdateScriptsApplied")]
    [DataContractAttribute(IsReference=true)]
    internal class UpdateScriptsApplied : EntityObject
    {
        /// <summary>
        /// The 1 suffix keeps the key property from clashing with the class name, since a member
        /// cannot share its enclosing type's name.
        /// </summary>
        private int _UpdateScriptsApplied1;
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int UpdateScriptsApplied1
        {
            get
            {
                return _UpdateScriptsApplied1;
            }
            set
            {
                if (_UpdateScriptsApplied1 != value)
                {
                    ReportPropertyChanging("UpdateScriptsApplied1");
                    _UpdateScriptsApplied1 = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("UpdateScriptsApplied1");
                }
            }
        }
    
        private string _ResourceName;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string ResourceName
        {
            get
            {
                return _ResourceName;
            }
            set
            {
                if (_ResourceName != value)
                {
                    ReportPropertyChanging("ResourceName");
                    // ResourceName is not nullable. A null here throws on assignment.
                    _ResourceName = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("ResourceName");
                }
            }
        }
    
        /// <summary>
        /// Nullable, so a row can exist before the time it was applied is recorded.
        /// </summary>
        private Nullable<System.DateTime> _AppliedOn;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<System.DateTime> AppliedOn
        {
            get
            {
                return _AppliedOn;
            }
            set
            {
                if (_AppliedOn != value)
                {
                    ReportPropertyChanging("AppliedOn");
                    _AppliedOn = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("AppliedOn");
                }
            }
        }
    
    }
}
