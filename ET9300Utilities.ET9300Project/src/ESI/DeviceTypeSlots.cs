using System;

namespace ET9300Utilities.ET9300Project.ESI {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(ElementName="Slots")]
    public class DeviceTypeSlots {
        
        private DeviceTypeSlotsSlot[] slotField;
        
        private string slotIndexIncrementField;
        
        private string slotPdoIncrementField;
        
        [System.Xml.Serialization.XmlElementAttribute("Slot")]
        public DeviceTypeSlotsSlot[] Slot {
            get {
                return this.slotField;
            }
            set {
                this.slotField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SlotIndexIncrement {
            get {
                return this.slotIndexIncrementField;
            }
            set {
                this.slotIndexIncrementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SlotPdoIncrement {
            get {
                return this.slotPdoIncrementField;
            }
            set {
                this.slotPdoIncrementField = value;
            }
        }

        public static DeviceTypeSlots CreateSlotElement(string slotsXml)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(DeviceTypeSlots));
            DeviceTypeSlots element = null;
            using(System.IO.TextReader sr = new System.IO.StringReader(slotsXml)) {
                try {
                    element = (DeviceTypeSlots)serializer.Deserialize(sr);
                }
                catch(Exception e){
                    throw new Exception("Failed to parse Slots element", e);
                }
            }

            return(element);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DeviceTypeSlotsSlot {
        
        private NameType[] nameField;
        
        private DeviceTypeSlotsSlotModuleIdent[] moduleIdentField;
        
        private string minInstancesField;
        
        private string maxInstancesField;
        
        [System.Xml.Serialization.XmlElementAttribute("Name")]
        public NameType[] Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ModuleIdent")]
        public DeviceTypeSlotsSlotModuleIdent[] ModuleIdent {
            get {
                return this.moduleIdentField;
            }
            set {
                this.moduleIdentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MinInstances {
            get {
                return this.minInstancesField;
            }
            set {
                this.minInstancesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MaxInstances {
            get {
                return this.maxInstancesField;
            }
            set {
                this.maxInstancesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DeviceTypeSlotsSlotModuleIdent {
        
        private string defaultField;
        
        private string valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Default {
            get {
                return this.defaultField;
            }
            set {
                this.defaultField = value;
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
