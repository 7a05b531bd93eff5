using System;

namespace ET9300Utilities.ET9300Project.ESI {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProfileType {
        
        private int profileNoField;
        
        private bool profileNoFieldSpecified;
        
        private int addInfoField;
        
        private bool addInfoFieldSpecified;
        
        private ProfileTypeChannelInfo[] channelInfoField;
        
        private DictionaryType objectDictionaryField;
        
        private DiagnosticsType[] diagnosticField;
        
        public int ProfileNo {
            get {
                return this.profileNoField;
            }
            set {
                this.profileNoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProfileNoSpecified {
            get {
                return this.profileNoFieldSpecified;
            }
            set {
                this.profileNoFieldSpecified = value;
            }
        }
        
        public int AddInfo {
            get {
                return this.addInfoField;
            }
            set {
                this.addInfoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AddInfoSpecified {
            get {
                return this.addInfoFieldSpecified;
            }
            set {
                this.addInfoFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ChannelInfo")]
        public ProfileTypeChannelInfo[] ChannelInfo {
            get {
                return this.channelInfoField;
            }
            set {
                this.channelInfoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Dictionary")]
        public DictionaryType ObjectDictionary {
            get {
                return this.objectDictionaryField;
            }
            set {
                this.objectDictionaryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("DiagMessages")]
        public DiagnosticsType[] Diagnostic {
            get {
                return this.diagnosticField;
            }
            set {
                this.diagnosticField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ProfileTypeChannelInfo {
        
        private int profileNoField;
        
        private int addInfoField;
        
        private bool addInfoFieldSpecified;
        
        public int ProfileNo {
            get {
                return this.profileNoField;
            }
            set {
                this.profileNoField = value;
            }
        }
        
        public int AddInfo {
            get {
                return this.addInfoField;
            }
            set {
                this.addInfoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AddInfoSpecified {
            get {
                return this.addInfoFieldSpecified;
            }
            set {
                this.addInfoFieldSpecified = value;
            }
        }
    }
}
