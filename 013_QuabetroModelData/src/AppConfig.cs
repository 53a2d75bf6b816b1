/*
 * Maps one configuration entry onto an Entity Framework entity object, so a context can load,
 * track and save it, while exposing it to the rest of the program through the IAppConfig contract.
 * Each mapped property's setter compares the new value with the stored one. Only when they differ
 * does it wrap the change in ReportPropertyChanging and ReportPropertyChanged calls, which is how
 * the change tracker and any PropertyChanged listeners learn of edits. The contract properties
 * Code and Value are thin aliases over the mapped fields.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using Quabetro.Model.Contracts;

namespace Quabetro.Model.Data
{
    #region Entities

    /// <summary>
    /// The EdmEntityType attribute binds this class to the AppConfig type of the SyvoRiaModel
    /// conceptual model. DataContract with IsReference=true keeps object identity when an instance
    /// is serialized.
    /// </summary>
    [EdmEntityType(NamespaceName="SyvoRiaModel", Name="AppConfig")]
    [Serializable()]
    [DataContract(IsReference=true)]
    internal class AppConfig : EntityObject, INotifyPropertyChanged, IAppConfig
    {
        #region Interface Properties
    
        /// <summary>
        /// Reads and writes the _ConfigCode field directly. Unlike ConfigCode, a change made
        /// through it skips the null check and the ReportPropertyChanging/ReportPropertyChanged
        /// calls.
        /// </summary>
        public string Code
        {
            get
            {
                return this._ConfigCode;
            }

            set
            {
                this._ConfigCode = value;
            }
        }

        /// <summary>
        /// Goes through the ConfigValue property, so changes made here get the same null check and
        /// change notifications as ConfigValue.
        /// </summary>
        public string Value
        {
            get
            {
                return this.ConfigValue;
            }
            set
            {
                this.ConfigValue = value;
            }
        }
    

        #endregion
        #region Primitive Properties

        /// <summary>
        /// Read-only view of the entity key; it has no setter, so the key is changed only through
        /// AppConfigId.
        /// </summary>
        public int Id
        {
            get { return _AppConfigId; }
        }
        
        /// <summary>
        /// EntityKeyProperty=true makes this the entity key, which the context uses to identify the
        /// row.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember]
        public int AppConfigId
        {
            get
            {
                return _AppConfigId;
            }
            set
            {
                // Assigning the current value does nothing, so no change events are raised and the
                // entity is not marked modified.
                if (_AppConfigId != value)
                {
                    if (value != _AppConfigId)
                    {
                        ReportPropertyChanging("AppConfigId");
                        _AppConfigId = StructuralObject.SetValidValue(value);
                        ReportPropertyChanged("AppConfigId");
                    }
                }
            }
        }
        private int _AppConfigId;
        
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember]
        public string ConfigCode
        {
            get
            {
                return _ConfigCode;
            }
            set
            {
                if (value != _ConfigCode)
                {
                    ReportPropertyChanging("ConfigCode");
                    // Passing false marks the string as non-nullable, so SetValidValue rejects
                    // null here and in the ConfigValue and ConfigDescription setters.
                    _ConfigCode = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("ConfigCode");
                }
            }
        }
        private string _ConfigCode;
        
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember]
        public string ConfigValue
        {
            get
            {
                return _ConfigValue;
            }
            set
            {
                if (value != _ConfigValue)
                {
                    ReportPropertyChanging("ConfigValue");
                    _ConfigValue = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("ConfigValue");
                }
            }
        }
        private string _ConfigValue;
        
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember]
        public string ConfigDescription
        {
            get
            {
                return _ConfigDescription;
            }
            set
            {
                if (value != _ConfigDescription)
                {
                    ReportPropertyChanging("ConfigDescription");
                    _ConfigDescription = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("ConfigDescription");
                }
            }
        }
        private string _ConfigDescription;
        
        /// <summary>
        /// Nothing in this class sets FirstAdded or LastUpdated automatically; callers must assign
        /// them.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember]
        public global::System.DateTime FirstAdded
        {
            get
            {
                return _FirstAdded;
            }
            set
            {
                if (value != _FirstAdded)
                {
                    ReportPropertyChanging("FirstAdded");
                    _FirstAdded = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("FirstAdded");
                }
            }
        }
        private global::System.DateTime _FirstAdded;
        
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember]
        public global::System.DateTime LastUpdated
        {
            get
            {
                return _LastUpdated;
            }
            set
            {
                if (value != _LastUpdated)
                {
                    ReportPropertyChanging("LastUpdated");
                    _LastUpdated = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("LastUpdated");
                }
            }
        }
        private global::System.DateTime _LastUpdated;

        #endregion
    }

    #endregion
}
