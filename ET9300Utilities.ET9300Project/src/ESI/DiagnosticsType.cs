using System;

namespace ET9300Utilities.ET9300Project.ESI {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DiagnosticsType {
        
        private DiagnosticsTypeDiagMessage[] diagMessageField;
        
        [System.Xml.Serialization.XmlElementAttribute("DiagMessage")]
        public DiagnosticsTypeDiagMessage[] DiagMessage {
            get {
                return this.diagMessageField;
            }
            set {
                this.diagMessageField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DiagnosticsTypeDiagMessage {
        
        private string textIdField;
        
        private NameType[] messageTextField;
        
        public string TextId {
            get {
                return this.textIdField;
            }
            set {
                this.textIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("MessageText")]
        public NameType[] MessageText {
            get {
                return this.messageTextField;
            }
            set {
                this.messageTextField = value;
            }
        }
    }
}
