namespace ET9300Utilities.ET9300Project.ESI {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DeviceTypeType {
        
        private string productCodeField;
        
        private string revisionNoField;
        
        private string serialNoField;
        
        private DeviceTypeTypeCheckProductCode checkProductCodeField;
        
        private bool checkProductCodeFieldSpecified;
        
        private DeviceTypeTypeCheckRevisionNo checkRevisionNoField;
        
        private bool checkRevisionNoFieldSpecified;
        
        private DeviceTypeTypeCheckSerialNo checkSerialNoField;
        
        private bool checkSerialNoFieldSpecified;
        
        private string tcSmClassField;
        
        private bool tcCfgModeSafeOpField;
        
        private bool tcCfgModeSafeOpFieldSpecified;
        
        private bool useLrdLwrField;
        
        private bool useLrdLwrFieldSpecified;
        
        private int modulePdoGroupField;
        
        private bool modulePdoGroupFieldSpecified;
        
        private bool downloadModuleListField;
        
        private bool downloadModuleListFieldSpecified;
        
        private string valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ProductCode {
            get {
                return this.productCodeField;
            }
            set {
                this.productCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RevisionNo {
            get {
                return this.revisionNoField;
            }
            set {
                this.revisionNoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SerialNo {
            get {
                return this.serialNoField;
            }
            set {
                this.serialNoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public DeviceTypeTypeCheckProductCode CheckProductCode {
            get {
                return this.checkProductCodeField;
            }
            set {
                this.checkProductCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CheckProductCodeSpecified {
            get {
                return this.checkProductCodeFieldSpecified;
            }
            set {
                this.checkProductCodeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public DeviceTypeTypeCheckRevisionNo CheckRevisionNo {
            get {
                return this.checkRevisionNoField;
            }
            set {
                this.checkRevisionNoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CheckRevisionNoSpecified {
            get {
                return this.checkRevisionNoFieldSpecified;
            }
            set {
                this.checkRevisionNoFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public DeviceTypeTypeCheckSerialNo CheckSerialNo {
            get {
                return this.checkSerialNoField;
            }
            set {
                this.checkSerialNoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CheckSerialNoSpecified {
            get {
                return this.checkSerialNoFieldSpecified;
            }
            set {
                this.checkSerialNoFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TcSmClass {
            get {
                return this.tcSmClassField;
            }
            set {
                this.tcSmClassField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool TcCfgModeSafeOp {
            get {
                return this.tcCfgModeSafeOpField;
            }
            set {
                this.tcCfgModeSafeOpField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TcCfgModeSafeOpSpecified {
            get {
                return this.tcCfgModeSafeOpFieldSpecified;
            }
            set {
                this.tcCfgModeSafeOpFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool UseLrdLwr {
            get {
                return this.useLrdLwrField;
            }
            set {
                this.useLrdLwrField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UseLrdLwrSpecified {
            get {
                return this.useLrdLwrFieldSpecified;
            }
            set {
                this.useLrdLwrFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ModulePdoGroup {
            get {
                return this.modulePdoGroupField;
            }
            set {
                this.modulePdoGroupField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ModulePdoGroupSpecified {
            get {
                return this.modulePdoGroupFieldSpecified;
            }
            set {
                this.modulePdoGroupFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool DownloadModuleList {
            get {
                return this.downloadModuleListField;
            }
            set {
                this.downloadModuleListField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DownloadModuleListSpecified {
            get {
                return this.downloadModuleListFieldSpecified;
            }
            set {
                this.downloadModuleListFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
