using System;

namespace ET9300Utilities.ET9300Project.ESI {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DeviceTypeMailboxCoE {
        
        private bool sdoInfoField;
        
        private bool sdoInfoFieldSpecified;
        
        private bool pdoAssignField;
        
        private bool pdoAssignFieldSpecified;
        
        private bool pdoConfigField;
        
        private bool pdoConfigFieldSpecified;
        
        private bool completeAccessField;
        
        private bool completeAccessFieldSpecified;
        
        private bool segmentedSdoField;
        
        private bool segmentedSdoFieldSpecified;
        
        private bool diagHistoryField;
        
        private bool diagHistoryFieldSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool SdoInfo {
            get {
                return this.sdoInfoField;
            }
            set {
                this.sdoInfoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SdoInfoSpecified {
            get {
                return this.sdoInfoFieldSpecified;
            }
            set {
                this.sdoInfoFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool PdoAssign {
            get {
                return this.pdoAssignField;
            }
            set {
                this.pdoAssignField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PdoAssignSpecified {
            get {
                return this.pdoAssignFieldSpecified;
            }
            set {
                this.pdoAssignFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool PdoConfig {
            get {
                return this.pdoConfigField;
            }
            set {
                this.pdoConfigField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PdoConfigSpecified {
            get {
                return this.pdoConfigFieldSpecified;
            }
            set {
                this.pdoConfigFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool CompleteAccess {
            get {
                return this.completeAccessField;
            }
            set {
                this.completeAccessField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CompleteAccessSpecified {
            get {
                return this.completeAccessFieldSpecified;
            }
            set {
                this.completeAccessFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool SegmentedSdo {
            get {
                return this.segmentedSdoField;
            }
            set {
                this.segmentedSdoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SegmentedSdoSpecified {
            get {
                return this.segmentedSdoFieldSpecified;
            }
            set {
                this.segmentedSdoFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool DiagHistory {
            get {
                return this.diagHistoryField;
            }
            set {
                this.diagHistoryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DiagHistorySpecified {
            get {
                return this.diagHistoryFieldSpecified;
            }
            set {
                this.diagHistoryFieldSpecified = value;
            }
        }
    }
}
