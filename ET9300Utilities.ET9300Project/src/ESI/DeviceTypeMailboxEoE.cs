using System;

namespace ET9300Utilities.ET9300Project.ESI{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DeviceTypeMailboxEoE {
        
        private DeviceTypeMailboxEoEInitCmd[] initCmdField;
        
        private bool ipField;
        
        private bool mACField;
        
        private bool timeStampField;

        public DeviceTypeMailboxEoE()
        {
            this.ipField = false;
            this.mACField = false;
            this.timeStampField = false;
        }

        [System.Xml.Serialization.XmlElementAttribute("InitCmd")]
        public DeviceTypeMailboxEoEInitCmd[] InitCmd {
            get {
                return this.initCmdField;
            }
            set {
                this.initCmdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool IP {
            get {
                return this.ipField;
            }
            set {
                this.ipField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool MAC {
            get {
                return this.mACField;
            }
            set {
                this.mACField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
    }
}
