using System;
using System.Linq;
using ET9300Utilities.ApplicationHandler;

namespace ET9300Utilities.ET9300Project.ESI {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DictionaryType {
        
        private System.Xml.XmlElement[] anyField;
        
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any {
            get {
                return this.anyField;
            }
            set {
                this.anyField = value;
            }
        }

        /// <summary>
        /// The ESI dictionary (data types and objects) of the object dictionary, as the ESI file
        /// handler writes it for an offline dictionary.
        /// </summary>
        public static DictionaryType CreateDictionary(ObjectInfoCollection od)
        {
            if(od == null) {
                return null;
            }

            DictionaryType dictionary = new DictionaryType();
            dictionary.Any = EsiFileHandler.CreateOfflineDictionary(od, false, false).ChildNodes.OfType<System.Xml.XmlElement>().ToArray();
            return(dictionary);
        }
    }
}
