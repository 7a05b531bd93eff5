using System;

namespace ET9300Utilities.ET9300Project.ESI {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class NameType {
        
        private string lcIdField;
        
        private string valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string LcId {
            get {
                return this.lcIdField;
            }
            set {
                this.lcIdField = value;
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

        /// <summary>
        /// One name in the default language (LcId 1033), as the ESI elements of type NameType take it.
        /// </summary>
        public static NameType[] CreateBasicName(string name)
        {
            NameType[] names = new NameType[1];
            names[0] = new NameType();
            names[0].LcId = "1033";
            names[0].Value = name;
            return(names);
        }
    }
}
