using System;

namespace ET9300Utilities.ET9300Project.ESI {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class InfoType {
        
        private InfoTypeStateMachine stateMachineField;
        
        private InfoTypeMailbox mailboxField;
        
        private VendorSpecificType vendorSpecificField;
        
        private bool identificationReg134Field;
        
        private bool identificationReg134FieldSpecified;
        
        public InfoTypeStateMachine StateMachine {
            get {
                return this.stateMachineField;
            }
            set {
                this.stateMachineField = value;
            }
        }
        
        public InfoTypeMailbox Mailbox {
            get {
                return this.mailboxField;
            }
            set {
                this.mailboxField = value;
            }
        }
        
        public VendorSpecificType VendorSpecific {
            get {
                return this.vendorSpecificField;
            }
            set {
                this.vendorSpecificField = value;
            }
        }
        
        public bool IdentificationReg134 {
            get {
                return this.identificationReg134Field;
            }
            set {
                this.identificationReg134Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IdentificationReg134Specified {
            get {
                return this.identificationReg134FieldSpecified;
            }
            set {
                this.identificationReg134FieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class InfoTypeStateMachine {
        
        private InfoTypeStateMachineTimeout timeoutField;
        
        public InfoTypeStateMachineTimeout Timeout {
            get {
                return this.timeoutField;
            }
            set {
                this.timeoutField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class InfoTypeStateMachineTimeout {
        
        private int preopTimeoutField;
        
        private int safeopOpTimeoutField;
        
        private int backToInitTimeoutField;
        
        private int backToSafeopTimeoutField;
        
        public int PreopTimeout {
            get {
                return this.preopTimeoutField;
            }
            set {
                this.preopTimeoutField = value;
            }
        }
        
        public int SafeopOpTimeout {
            get {
                return this.safeopOpTimeoutField;
            }
            set {
                this.safeopOpTimeoutField = value;
            }
        }
        
        public int BackToInitTimeout {
            get {
                return this.backToInitTimeoutField;
            }
            set {
                this.backToInitTimeoutField = value;
            }
        }
        
        public int BackToSafeopTimeout {
            get {
                return this.backToSafeopTimeoutField;
            }
            set {
                this.backToSafeopTimeoutField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class InfoTypeMailbox {
        
        private InfoTypeMailboxTimeout timeoutField;
        
        public InfoTypeMailboxTimeout Timeout {
            get {
                return this.timeoutField;
            }
            set {
                this.timeoutField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class InfoTypeMailboxTimeout {
        
        private int requestTimeoutField;
        
        private int responseTimeoutField;
        
        public int RequestTimeout {
            get {
                return this.requestTimeoutField;
            }
            set {
                this.requestTimeoutField = value;
            }
        }
        
        public int ResponseTimeout {
            get {
                return this.responseTimeoutField;
            }
            set {
                this.responseTimeoutField = value;
            }
        }
    }
}
