using System;

namespace ET9300Utilities.ET9300Project.ESI {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(ElementName="Module")]
    public class EtherCATInfoDescriptionsModule {
        
        private ModuleTypeType typeField;
        
        private NameType[] nameField;
        
        private PdoType[] rxPdoField;
        
        private PdoType[] txPdoField;
        
        private ModuleTypeMailbox mailboxField;
        
        private ProfileType[] profileField;
        
        public ModuleTypeType Type {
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
        
        public ModuleTypeMailbox Mailbox {
            get {
                return this.mailboxField;
            }
            set {
                this.mailboxField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Profile")]
        public ProfileType[] Profile {
            get {
                return this.profileField;
            }
            set {
                this.profileField = value;
            }
        }

        public static EtherCATInfoDescriptionsModule CreateModuleElement(string moduleXml)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(EtherCATInfoDescriptionsModule));
            EtherCATInfoDescriptionsModule element = null;
            using(System.IO.TextReader sr = new System.IO.StringReader(moduleXml)) {
                try {
                    element = (EtherCATInfoDescriptionsModule)serializer.Deserialize(sr);
                }
                catch(Exception e){
                    throw new Exception("Failed to parse Module element", e);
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
    public class ModuleTypeType {
        
        private string moduleIdentField;
        
        private string valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ModuleIdent {
            get {
                return this.moduleIdentField;
            }
            set {
                this.moduleIdentField = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ModuleTypeMailboxCoEInitCmdData {
        
        private byte[] valueField;
        
        [System.Xml.Serialization.XmlTextAttribute(DataType="hexBinary")]
        public byte[] Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
