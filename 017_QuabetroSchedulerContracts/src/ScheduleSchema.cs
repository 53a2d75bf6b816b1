namespace Quabetro.Scheduler.Contracts {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.swankmp.com/2011/06/24/schemas/schedules")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.swankmp.com/2011/06/24/schemas/schedules", IsNullable=false)]
    public partial class Schedule {
        
        private ScheduleItems[] itemsField;
        
        private string schTitleField;
        
        private int orderIDField;
        
        private bool orderIDFieldSpecified;
        
        private string schemaVersionField;
        
        private int scheduleIDField;
        
        private bool scheduleIDFieldSpecified;
        
        private string customerNumberField;
        
        private System.DateTime schStartDateField;
        
        private bool schStartDateFieldSpecified;
        
        private System.DateTime schEndDateField;
        
        private bool schEndDateFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute("Items")]
        public ScheduleItems[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SchTitle {
            get {
                return this.schTitleField;
            }
            set {
                this.schTitleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int OrderID {
            get {
                return this.orderIDField;
            }
            set {
                this.orderIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OrderIDSpecified {
            get {
                return this.orderIDFieldSpecified;
            }
            set {
                this.orderIDFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SchemaVersion {
            get {
                return this.schemaVersionField;
            }
            set {
                this.schemaVersionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ScheduleID {
            get {
                return this.scheduleIDField;
            }
            set {
                this.scheduleIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ScheduleIDSpecified {
            get {
                return this.scheduleIDFieldSpecified;
            }
            set {
                this.scheduleIDFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CustomerNumber {
            get {
                return this.customerNumberField;
            }
            set {
                this.customerNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime SchStartDate {
            get {
                return this.schStartDateField;
            }
            set {
                this.schStartDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SchStartDateSpecified {
            get {
                return this.schStartDateFieldSpecified;
            }
            set {
                this.schStartDateFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime SchEndDate {
            get {
                return this.schEndDateField;
            }
            set {
                this.schEndDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SchEndDateSpecified {
            get {
                return this.schEndDateFieldSpecified;
            }
            set {
                this.schEndDateFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.swankmp.com/2011/06/24/schemas/schedules")]
    public partial class ScheduleItems {
        
        private int filmIdField;
        
        private string filmVersionField;
        
        private string filmFormatField;
        
        private string filmNumberField;
        
        private System.DateTime startDateTimeField;
        
        private int channelField;
        
        private bool channelFieldSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int FilmId {
            get {
                return this.filmIdField;
            }
            set {
                this.filmIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string FilmVersion {
            get {
                return this.filmVersionField;
            }
            set {
                this.filmVersionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string FilmFormat {
            get {
                return this.filmFormatField;
            }
            set {
                this.filmFormatField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string FilmNumber {
            get {
                return this.filmNumberField;
            }
            set {
                this.filmNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime StartDateTime {
            get {
                return this.startDateTimeField;
            }
            set {
                this.startDateTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Channel {
            get {
                return this.channelField;
            }
            set {
                this.channelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChannelSpecified {
            get {
                return this.channelFieldSpecified;
            }
            set {
                this.channelFieldSpecified = value;
            }
        }
    }
}
