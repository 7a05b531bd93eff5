using System;
using ET9300Utilities.ApplicationHandler;
using ET9300Utilities.ET9300Project;

namespace ET9300Utilities.ET9300Project.ESI
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(ElementName="Sm")]
    public class DeviceTypeSM {
        
        private string minSizeField;
        
        private string maxSizeField;
        
        private string defaultSizeField;
        
        private string startAddressField;
        
        private string controlByteField;
        
        private string enableField;
        
        private bool oneByteModeField;
        
        private bool oneByteModeFieldSpecified;
        
        private bool virtualField;
        
        private bool virtualFieldSpecified;
        
        private bool watchdogField;
        
        private bool watchdogFieldSpecified;
        
        private bool opOnlyField;
        
        private bool opOnlyFieldSpecified;
        
        private bool fixedAssignmentField;
        
        private bool fixedAssignmentFieldSpecified;
        
        private string valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MinSize {
            get {
                return this.minSizeField;
            }
            set {
                this.minSizeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MaxSize {
            get {
                return this.maxSizeField;
            }
            set {
                this.maxSizeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DefaultSize {
            get {
                return this.defaultSizeField;
            }
            set {
                this.defaultSizeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string StartAddress {
            get {
                return this.startAddressField;
            }
            set {
                this.startAddressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ControlByte {
            get {
                return this.controlByteField;
            }
            set {
                this.controlByteField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Enable {
            get {
                return this.enableField;
            }
            set {
                this.enableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool OneByteMode {
            get {
                return this.oneByteModeField;
            }
            set {
                this.oneByteModeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OneByteModeSpecified {
            get {
                return this.oneByteModeFieldSpecified;
            }
            set {
                this.oneByteModeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Virtual {
            get {
                return this.virtualField;
            }
            set {
                this.virtualField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VirtualSpecified {
            get {
                return this.virtualFieldSpecified;
            }
            set {
                this.virtualFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Watchdog {
            get {
                return this.watchdogField;
            }
            set {
                this.watchdogField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WatchdogSpecified {
            get {
                return this.watchdogFieldSpecified;
            }
            set {
                this.watchdogFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool OpOnly {
            get {
                return this.opOnlyField;
            }
            set {
                this.opOnlyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OpOnlySpecified {
            get {
                return this.opOnlyFieldSpecified;
            }
            set {
                this.opOnlyFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool FixedAssignment {
            get {
                return this.fixedAssignmentField;
            }
            set {
                this.fixedAssignmentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FixedAssignmentSpecified {
            get {
                return this.fixedAssignmentFieldSpecified;
            }
            set {
                this.fixedAssignmentFieldSpecified = value;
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

        public static DeviceTypeSM CreateSmElement(System.Xml.XmlNode SmNode)
        {
            if(SmNode == null) {
                return null;
            }

            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(DeviceTypeSM));
            DeviceTypeSM sm = null;
            using(System.IO.TextReader sr = new System.IO.StringReader(SmNode.OuterXml)) {
                try {
                    sm = (DeviceTypeSM)serializer.Deserialize(sr);
                }
                catch(Exception e){
                    throw new Exception("Failed to parse SM element", e);
                }
                finally {
                    if(sr != null) {
                        sr.Close();
                    }
                }
            }

            return(sm);
        }
    }
}
