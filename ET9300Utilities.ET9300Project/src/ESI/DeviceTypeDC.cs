using System;

namespace ET9300Utilities.ET9300Project.ESI {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DeviceTypeDC {
        
        private DeviceTypeDCOpMode[] opModeField;
        
        [System.Xml.Serialization.XmlElementAttribute("OpMode")]
        public DeviceTypeDCOpMode[] OpMode {
            get {
                return this.opModeField;
            }
            set {
                this.opModeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DeviceTypeDCOpMode {
        
        private string nameField;
        
        private string descField;
        
        private string assignActivateField;
        
        private DeviceTypeDCOpModeCycleTimeSync0 cycleTimeSync0Field;
        
        private DeviceTypeDCOpModeCycleTimeSync1 cycleTimeSync1Field;
        
        private DeviceTypeDCOpModeShiftTimeSync1 shiftTimeSync1Field;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string Desc {
            get {
                return this.descField;
            }
            set {
                this.descField = value;
            }
        }
        
        public string AssignActivate {
            get {
                return this.assignActivateField;
            }
            set {
                this.assignActivateField = value;
            }
        }
        
        public DeviceTypeDCOpModeCycleTimeSync0 CycleTimeSync0 {
            get {
                return this.cycleTimeSync0Field;
            }
            set {
                this.cycleTimeSync0Field = value;
            }
        }
        
        public DeviceTypeDCOpModeCycleTimeSync1 CycleTimeSync1 {
            get {
                return this.cycleTimeSync1Field;
            }
            set {
                this.cycleTimeSync1Field = value;
            }
        }
        
        public DeviceTypeDCOpModeShiftTimeSync1 ShiftTimeSync1 {
            get {
                return this.shiftTimeSync1Field;
            }
            set {
                this.shiftTimeSync1Field = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DeviceTypeDCOpModeCycleTimeSync0 {
        
        private int factorField;
        
        private bool factorFieldSpecified;
        
        private int valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Factor {
            get {
                return this.factorField;
            }
            set {
                this.factorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FactorSpecified {
            get {
                return this.factorFieldSpecified;
            }
            set {
                this.factorFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public int Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DeviceTypeDCOpModeCycleTimeSync1 {
        
        private int factorField;
        
        private bool factorFieldSpecified;
        
        private int valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Factor {
            get {
                return this.factorField;
            }
            set {
                this.factorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FactorSpecified {
            get {
                return this.factorFieldSpecified;
            }
            set {
                this.factorFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public int Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DeviceTypeDCOpModeShiftTimeSync1 {
        
        private bool inputField;
        
        private bool inputFieldSpecified;
        
        private int valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Input {
            get {
                return this.inputField;
            }
            set {
                this.inputField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InputSpecified {
            get {
                return this.inputFieldSpecified;
            }
            set {
                this.inputFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public int Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
