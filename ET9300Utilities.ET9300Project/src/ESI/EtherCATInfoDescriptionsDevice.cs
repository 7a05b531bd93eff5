using System;

namespace ET9300Utilities.ET9300Project.ESI {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class EtherCATInfoDescriptionsDevice {
        
        private DeviceTypeType typeField;
        
        private NameType[] nameField;
        
        private InfoType infoField;
        
        private string groupTypeField;
        
        private DeviceTypeProfile[] profileField;
        
        private DeviceTypeFmmu[] fmmuField;
        
        private DeviceTypeSM[] smField;
        
        private PdoType[] rxPdoField;
        
        private PdoType[] txPdoField;
        
        private DeviceTypeMailbox mailboxField;
        
        private DeviceTypeDC dcField;
        
        private DeviceTypeSlots slotsField;
        
        private DeviceTypeEeprom eepromField;
        
        private string physicsField;
        
        public DeviceTypeType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Name")]
        public NameType[] Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public InfoType Info {
            get {
                return this.infoField;
            }
            set {
                this.infoField = value;
            }
        }
        
        public string GroupType {
            get {
                return this.groupTypeField;
            }
            set {
                this.groupTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Profile")]
        public DeviceTypeProfile[] Profile {
            get {
                return this.profileField;
            }
            set {
                this.profileField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Fmmu")]
        public DeviceTypeFmmu[] Fmmu {
            get {
                return this.fmmuField;
            }
            set {
                this.fmmuField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Sm")]
        public DeviceTypeSM[] Sm {
            get {
                return this.smField;
            }
            set {
                this.smField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("RxPdo")]
        public PdoType[] RxPdo {
            get {
                return this.rxPdoField;
            }
            set {
                this.rxPdoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("TxPdo")]
        public PdoType[] TxPdo {
            get {
                return this.txPdoField;
            }
            set {
                this.txPdoField = value;
            }
        }
        
        public DeviceTypeMailbox Mailbox {
            get {
                return this.mailboxField;
            }
            set {
                this.mailboxField = value;
            }
        }
        
        public DeviceTypeDC Dc {
            get {
                return this.dcField;
            }
            set {
                this.dcField = value;
            }
        }
        
        public DeviceTypeSlots Slots {
            get {
                return this.slotsField;
            }
            set {
                this.slotsField = value;
            }
        }
        
        public DeviceTypeEeprom Eeprom {
            get {
                return this.eepromField;
            }
            set {
                this.eepromField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Physics {
            get {
                return this.physicsField;
            }
            set {
                this.physicsField = value;
            }
        }
    }
}
