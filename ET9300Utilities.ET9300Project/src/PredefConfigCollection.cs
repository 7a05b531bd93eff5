using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;

namespace ET9300Utilities.ET9300Project
{
    public class PredefConfigCollection : KeyedCollection<string, PredefConfig>
    {
        /// <summary>
        /// Add Range of items at once
        /// </summary>
        /// <param name="newdef"></param>
        public void AddRange(PredefConfig[] newdef)
        {
            if (newdef == null)
            {
                throw new ArgumentNullException();
            }
            foreach (PredefConfig newitem in newdef)
            {
                if(Contains(newitem.Key))
                {
                    throw new Exception(string.Format("The configuration '{0}' already exists",newitem.Key));
                }
                Add(newitem);
            }
        }
        /// <summary>
        /// Add a range of predefinced configurations
        /// </summary>
        /// <param name="newdef">The new defined configuration collection</param>
        /// <param name="breplaceexisting">True to replace exiting items with same key</param>
        public void AddRange(PredefConfigCollection newdef,bool breplaceexisting)
        {
            if (newdef == null)
            {
                throw new ArgumentNullException();
            }
            foreach (PredefConfig newitem in newdef)
            {
                if (Contains(newitem.Key))
                {
                    if (!breplaceexisting)
                    {
                        continue;
                    }
                    else
                    {
                        Remove(newitem.Key);
                    }
                }
                Add(newitem);
            }
        }

        private event EventHandler ItemsChanged;
        internal virtual void OnItemsChanged()
        {
            if (ItemsChanged != null)
            {
                ItemsChanged(this, EventArgs.Empty);
            }
        }
        protected override void ClearItems()
        {
                base.ClearItems();
                OnItemsChanged();
        }
        protected override void RemoveItem(int index)
        {
                base.RemoveItem( index);
                OnItemsChanged();

        }
        protected override string GetKeyForItem(PredefConfig item)
        {
            return item.Key;

        }
        /// <summary>
        /// Parse Configuration File
        /// </summary>
        /// <param name="configFile">The path to a valid configuration file</param>
        /// <returns></returns>
        public static PredefConfig[] ParseConfigurationFile(string configFile)
        {
            List<PredefConfig> configurations = new List<PredefConfig>();
            //File exists?
            if (string.IsNullOrEmpty(configFile))
            {
                throw new ArgumentNullException("config file shall not be null or empty");
            }
            if (!System.IO.File.Exists(configFile))
            {
                throw new FileNotFoundException("File \"" + configFile + "\" not found");
            }
            FileInfo fi = new FileInfo(configFile);
            //Valid File
            XmlDocument conDoc = new XmlDocument();
            conDoc.XmlResolver = null;
            try
            {
                conDoc.Load(configFile);
            }
            catch
            {
                throw new FileLoadException("File not supported \"" + configFile + "\"");
            }
            if ((conDoc.DocumentElement == null) || string.IsNullOrEmpty(conDoc.DocumentElement.Name) ||
                (conDoc.DocumentElement.Name != "SscToolConfiguration") || (conDoc.DocumentElement.Attributes == null))
            {
                throw new FileLoadException("Invalid xml file \"" + configFile + "\"");
            }
            //read out generic configuration parameters
            string sSSC_Version = string.Empty;
            uint uVendorId = 0;
            string sVendorName = string.Empty;
            try
            {
                foreach (XmlAttribute xatt in conDoc.DocumentElement.Attributes)
                {
                    if (xatt.Name == "SSCVersion")
                    {
                        sSSC_Version= xatt.Value;
                    }
                    else if(xatt.Name == "VendorID")
                    {
                        if(xatt.Value.StartsWith("#x"))
                        {
                            uVendorId=uint.Parse(xatt.Value.Replace("#x", ""), System.Globalization.NumberStyles.HexNumber); 
                        }
                        else
                        {
                            uVendorId = uint.Parse(xatt.Value);
                        }
                    }
                    else if (xatt.Name == "VendorName")
                    {
                        sVendorName = xatt.Value;    
                    }
                }
            }
            catch (Exception ex)
            {
                throw new FileLoadException("Exception during document attribute parsing \"" + configFile + "\"",ex);
            }
            if (string.IsNullOrEmpty(sSSC_Version) || (uVendorId==0) || string.IsNullOrEmpty(sVendorName))
            {
                throw new FileLoadException("Failed to parse document attributes\"" + configFile + "\"");
            }
            try
            {
                
                foreach (XmlNode xnConfig in conDoc.DocumentElement.SelectNodes("/SscToolConfiguration/Configurations/Configuration"))
                {
                    PredefConfig confItem = new PredefConfig(uVendorId, sVendorName,configFile, xnConfig,null,sSSC_Version);
                    configurations.Add(confItem);
                }
            }
            catch (Exception ex)
            {
                throw new FileLoadException("Failed to parse configuration\"" + configFile + "\"", ex);
            }
            return configurations.ToArray(); 
        }
        
        /// <summary>
        /// Dump all information into the logger
        /// </summary>
        private static void OnDumpToLogStream(LogLevel level, string message)
        {
            ProjectLogger.AppendToLogger(level, message);
        }
    }
   

    /// <remarks/>
    [System.SerializableAttribute()]
    public class SscToolConfiguration
    {

        private System.Collections.Generic.List<ConfigurationType> configurationsField;

        private string sSCVersionField;

        private string vendorIDField;

        private string vendorNameField;

        [System.Xml.Serialization.XmlArrayItemAttribute("Configuration", IsNullable = false)]
        public System.Collections.Generic.List<ConfigurationType> Configurations
        {
            get
            {
                return this.configurationsField;
            }
            set
            {
                this.configurationsField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SSCVersion
        {
            get
            {
                return this.sSCVersionField;
            }
            set
            {
                this.sSCVersionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string VendorID
        {
            get
            {
                return this.vendorIDField;
            }
            set
            {
                this.vendorIDField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string VendorName
        {
            get
            {
                return this.vendorNameField;
            }
            set
            {
                this.vendorNameField = value;
            }
        }
        public static SscToolConfiguration Load(string file)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(SscToolConfiguration));
            SscToolConfiguration value = null;
            System.IO.TextReader reader = null;
            try
            {
                string content = System.IO.File.ReadAllText(file);
                reader = new System.IO.StringReader(content);
                value = (SscToolConfiguration)serializer.Deserialize(reader);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to parse SSC Tool Configuration file", ex);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return value;
        }
        public void Save(string file)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(SscToolConfiguration));
            System.IO.FileStream fs = null;
            try
            {
                fs = new System.IO.FileStream(file, FileMode.Create, FileAccess.Write, FileShare.None);
                serializer.Serialize(fs, this);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to save SSC Tool Configuration file", ex);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
    }
    /// <remarks/>
    public class ConfigurationType
    {

        private OutputType OutputField;

        private System.Collections.Generic.List<SettingType> SettingField;

        private System.Collections.Generic.List<FileType> FileField;
        private string ApplicationFileField;
        private System.Collections.Generic.List<ESIType> ESIField;
        private string nameField;
        private string versionField;
        private string infoField;
        private string patchField;

        public OutputType Output
        {
            get
            {
                return this.OutputField;
            }
            set
            {
                this.OutputField = value;
            }
        }

        [System.Xml.Serialization.XmlElement("Setting")]
        public System.Collections.Generic.List<SettingType> Setting
        {
            get
            {
                return this.SettingField;
            }
            set
            {
                this.SettingField = value;
            }
        }

        [System.Xml.Serialization.XmlElement("File")]
        public System.Collections.Generic.List<FileType> File
        {
            get
            {
                return this.FileField;
            }
            set
            {
                this.FileField = value;
            }
        }

        public string ApplicationFile
        {
            get
            {
                return this.ApplicationFileField;
            }
            set
            {
                this.ApplicationFileField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElement("ESI")]
        public System.Collections.Generic.List<ESIType> ESI
        {
            get
            {
                return this.ESIField;
            }
            set
            {
                this.ESIField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Info {
            get {
                return this.infoField;
            }
            set {
                this.infoField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Patch {
            get {
                return this.patchField;
            }
            set {
                this.patchField = value;
            }
        }

        public ConfigurationType() { }
        /// <summary>
        /// reads settings from an EcatDefinition.h File
        /// </summary>
        /// <param name="ecatdefFile">The path to the existing EcatDefintion.h file</param>
        public ConfigurationType(string ecatdefFile)
        {
            int length = 0;
            if (!System.IO.File.Exists(ecatdefFile))
            {
                throw new FileNotFoundException(string.Format("The file '{0}' doe not exist", ecatdefFile));
            }
            System.Text.RegularExpressions.Regex expDefine = new System.Text.RegularExpressions.Regex(@"#define\s+(?<def>\S+)\s+(?<value>[^/]+)?(//.+)?");
            System.Text.RegularExpressions.Regex expVers = new System.Text.RegularExpressions.Regex(@"SSC version : (?<version>[0-9\.]+)");
            string[] rows = System.IO.File.ReadAllLines(ecatdefFile);
            foreach (string item in rows)
            {
                if(expDefine.IsMatch(item))
                {
                    System.Text.RegularExpressions.Match definition = expDefine.Match(item);
                    if(Setting==null)
                    {
                        Setting=new System.Collections.Generic.List<SettingType>();    
                    }
                    //synthesize new setting;
                    SettingType synthesizedSetting = new SettingType();
                    synthesizedSetting.CodeDefine = definition.Groups["def"].Value.Trim();
                    synthesizedSetting.Value = definition.Groups["value"] != null ? definition.Groups["value"].Value.Trim(' ', '"', '\t') : string.Empty; 
                    Setting.Add(synthesizedSetting);
                    length++;
                }
                else if (expVers.IsMatch(item))
                {
                    System.Text.RegularExpressions.Match vers = expVers.Match(item);
                    versionField = vers.Groups["version"].Value;
                }
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class OutputType
    {

        private string sourceFolderField;

        private string eSIFolderField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SourceFolder
        {
            get
            {
                return this.sourceFolderField;
            }
            set
            {
                this.sourceFolderField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ESIFolder
        {
            get
            {
                return this.eSIFolderField;
            }
            set
            {
                this.eSIFolderField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ESIValueType
    {

        private ESIValueTypeValue valueField;

        private string[] textField;

        /// <remarks/>
        public ESIValueTypeValue Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text
        {
            get
            {
                return this.textField;
            }
            set
            {
                this.textField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ESIValueTypeValue
    {

        private string activeExpressionField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ActiveExpression
        {
            get
            {
                return this.activeExpressionField;
            }
            set
            {
                this.activeExpressionField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ESIType
    {

        private ESITypeValue[] valueField;

        private string[] textField;

        private string pathField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Value")]
        public ESITypeValue[] Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text
        {
            get
            {
                return this.textField;
            }
            set
            {
                this.textField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Path
        {
            get
            {
                return this.pathField;
            }
            set
            {
                this.pathField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ESITypeValue
    {

        private string activeExpressionField;

        private string[] textField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ActiveExpression
        {
            get
            {
                return this.activeExpressionField;
            }
            set
            {
                this.activeExpressionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text
        {
            get
            {
                return this.textField;
            }
            set
            {
                this.textField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class FileType
    {

        private FileTypeFlags flagsField;

        private string[] textField;

        private string nameField;

        private FileTypeType typeField;

        private string pathField;

        private string versionField;
        
        /// <remarks/>
        public FileTypeFlags Flags
        {
            get
            {
                return this.flagsField;
            }
            set
            {
                this.flagsField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text
        {
            get
            {
                return this.textField;
            }
            set
            {
                this.textField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public FileTypeType Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Path
        {
            get
            {
                return this.pathField;
            }
            set
            {
                this.pathField = value;
            }
        }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class FileTypeFlags
    {

        private string applFileField;

        private string hwFileField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ApplFile
        {
            get
            {
                return this.applFileField;
            }
            set
            {
                this.applFileField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string HwFile
        {
            get
            {
                return this.hwFileField;
            }
            set
            {
                this.hwFileField = value;
            }
        }
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SettingType
    {

        private SettingTypeFlags flagsField;

        private string codeDefineField;

        private string valueField;

        /// <remarks/>
        public SettingTypeFlags Flags
        {
            get
            {
                return this.flagsField;
            }
            set
            {
                this.flagsField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CodeDefine
        {
            get
            {
                return this.codeDefineField;
            }
            set
            {
                this.codeDefineField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
        /// <summary>
        /// Value Semantical
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("'{0}' '{1}'",CodeDefine,Value);
        }
    }

    /// <remarks/>
    /// <summary>
    /// This calls describes the Flags of a Item
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class SettingTypeFlags
    {

        private string visibleField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Visible
        {
            get
            {
                return this.visibleField;
            }
            set
            {
                this.visibleField = value;
            }
        }
    }
    public class SettingFlags
    {
        public Tristate bAdvanced { get; set; }
        public Tristate bVisible { get; set; }
        public Tristate bEvaluate { get; set; }
        public Tristate bReadOnly { get; set; }
    }

    internal class SettingGroupInfo
    {
        internal string Path { get; set; }
        internal bool Advanced { get; set; }
    }
    internal class SettingGroupInfoCollection : KeyedCollection<string, SettingGroupInfo>
    {
        protected override string GetKeyForItem(SettingGroupInfo item)
        {
            return item.Path;
        }
        internal SettingGroupInfoCollection Copy()
        {
            SettingGroupInfoCollection newItems = new SettingGroupInfoCollection();
            foreach (SettingGroupInfo item in this)
            {
                SettingGroupInfo newitem = new SettingGroupInfo();
                newitem.Advanced = item.Advanced;
                newitem.Path = item.Path;
                newItems.Add(newitem);
            }
            return newItems; 
        }
    }
}
