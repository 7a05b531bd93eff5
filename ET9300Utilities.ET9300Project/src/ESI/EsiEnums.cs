using System;

namespace ET9300Utilities.ET9300Project.ESI {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum DeviceTypeTypeCheckProductCode {
        
        NONE,
        
        EQ,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum DeviceTypeTypeCheckRevisionNo {
        
        NONE,
        
        EQ,
        
        EQ_OR_G,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum DeviceTypeTypeCheckSerialNo {
        
        NONE,
        
        EQ,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum DeviceTypeMailboxAoEInitCmdTransition {
        
        IP,
        
        PS,
        
        PI,
        
        SP,
        
        SO,
        
        SI,
        
        OS,
        
        OP,
        
        OI,
        
        IB,
        
        BI,
        
        II,
        
        PP,
        
        SS,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum DeviceTypeMailboxEoEInitCmdTransition {
        
        IP,
        
        PS,
        
        PI,
        
        SP,
        
        SO,
        
        SI,
        
        OS,
        
        OP,
        
        OI,
        
        IB,
        
        BI,
        
        II,
        
        PP,
        
        SS,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ModuleTypeMailboxCoEInitCmdTransition {
        
        IP,
        
        PS,
        
        PI,
        
        SP,
        
        SO,
        
        SI,
        
        OS,
        
        OP,
        
        OI,
        
        IB,
        
        BI,
        
        II,
        
        PP,
        
        SS,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum EntryTypeDataTypeDScale {
        
        [System.Xml.Serialization.XmlEnumAttribute("+/-10")]
        Item10,
        
        [System.Xml.Serialization.XmlEnumAttribute("0-10")]
        Item010,
        
        [System.Xml.Serialization.XmlEnumAttribute("0-20")]
        Item020,
        
        [System.Xml.Serialization.XmlEnumAttribute("4-20")]
        Item420,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum EntryTypeDataTypeSwapData {
        
        NONE,
        
        SWAP_BYTES,
        
        SWAP_WORDS,
    }
}
