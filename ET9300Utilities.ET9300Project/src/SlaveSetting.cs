using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;

namespace ET9300Utilities.ET9300Project
{
    /// <summary>
    /// One setting (#define) of the slave project, read from and written to a "Setting" node:
    /// <code>
    /// &lt;Setting CodeDefine="MAILBOX_SUPPORTED" DataType="BOOL" FileArea="Mailbox" NodePath="Slave/Mailbox" Value="1"&gt;
    ///   Description text
    ///   &lt;Flags Advanced="false" Visible="true" Evaluate="true" ReadOnly="false" /&gt;
    ///   &lt;DefaultValue Expression="COE_SUPPORTED"&gt;1&lt;/DefaultValue&gt;
    ///   &lt;DefaultValue&gt;0&lt;/DefaultValue&gt;
    /// &lt;/Setting&gt;
    /// </code>
    /// Only CodeDefine is needed. DataType (BOOL, UINT8, UINT16, UINT32 or STRING) gives the type
    /// of <see cref="FormattedValue">FormattedValue</see>; a flag that is not given stays
    /// Unspecified. The DefaultValue children are the candidates the value is recalculated from
    /// when another setting changes.
    /// </summary>
    public class SlaveSetting : Define, INotifyPropertyChanged
    {
        private SlaveProject _SlvProject;
        private SettingFlags _Flags;
        private string _DataType = string.Empty;
        private string _FileArea = string.Empty;
        private string _NodePath = string.Empty;
        private string _Description = string.Empty;
        private List<SettingsConflict> _ActiveConflicts = new List<SettingsConflict>();

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        /// <summary>
        /// Setting a different value raises PropertyChanged "Value".
        /// </summary>
        public override string Value
        {
            get { return base.Value; }
            set
            {
                if (base.Value != value)
                {
                    base.Value = value;
                    NotifyPropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// The value in its type: bool for BOOL ("0", "0x0" and "" are false), byte, UInt16 or
        /// UInt32 for the numbers (decimal or "0x" hex), and the value text for any other type.
        /// </summary>
        public object FormattedValue
        {
            get
            {
                return FormatValue(Value);
            }
        }

        /// <summary>
        /// The text converted to the type of the setting as FormattedValue converts the value; a
        /// number text that does not convert throws.
        /// </summary>
        public object FormatValue(string value)
        {
            int numberBase = value.StartsWith("0x") ? 16 : 10;
            switch (_DataType)
            {
                case "BOOL":
                    return !(value == "0" || value == "0x0" || value == string.Empty);
                case "UINT8":
                    return Convert.ToByte(value, numberBase);
                case "UINT16":
                    return Convert.ToUInt16(value, numberBase);
                case "UINT32":
                    return Convert.ToUInt32(value, numberBase);
                default:
                    return value;
            }
        }

        public SlaveProject Project
        {
            get { return _SlvProject; }
            set { _SlvProject = value; }
        }

        public SettingFlags Flags
        {
            get { return _Flags; }
            set { _Flags = value; }
        }

        /// <summary>
        /// The ecat_def.h area the define is written to; an empty area is not written.
        /// </summary>
        public string FileArea
        {
            get { return _FileArea; }
        }

        /// <summary>
        /// The settings tree node the setting belongs to, for example "Slave/Mailbox".
        /// </summary>
        public string NodePath
        {
            get { return _NodePath; }
        }

        /// <summary>
        /// The description text of the setting.
        /// </summary>
        public string Description
        {
            get { return _Description; }
        }

        /// <summary>
        /// The conflicts that are active and name this setting.
        /// </summary>
        public List<SettingsConflict> ActiveConflicts
        {
            get { return _ActiveConflicts; }
        }

        public SlaveSetting(SlaveProject project, XmlNode settingNode)
            : base(null)
        {
            _SlvProject = project;
            _Flags = new SettingFlags();

            XmlAttribute xatt = settingNode.Attributes["CodeDefine"];
            if (xatt != null)
                Name = ConfigXmlDoc.GetClearValue(xatt.Value);
            xatt = settingNode.Attributes["DataType"];
            if (xatt != null)
                _DataType = xatt.Value;
            xatt = settingNode.Attributes["FileArea"];
            if (xatt != null)
                _FileArea = xatt.Value;
            xatt = settingNode.Attributes["NodePath"];
            if (xatt != null)
                _NodePath = xatt.Value;
            xatt = settingNode.Attributes["Value"];
            if (xatt != null)
                base.Value = ConfigXmlDoc.GetClearValue(xatt.Value);

            foreach (XmlNode xsubNode in settingNode.ChildNodes)
            {
                if (xsubNode.NodeType == XmlNodeType.Text)
                {
                    _Description = xsubNode.Value.Trim();
                }
                else if (xsubNode.Name.Equals("Flags"))
                {
                    _Flags.bAdvanced = GetTristate(xsubNode.Attributes["Advanced"]);
                    _Flags.bVisible = GetTristate(xsubNode.Attributes["Visible"]);
                    _Flags.bEvaluate = GetTristate(xsubNode.Attributes["Evaluate"]);
                    _Flags.bReadOnly = GetTristate(xsubNode.Attributes["ReadOnly"]);
                }
                else if (xsubNode.Name.Equals("DefaultValue"))
                {
                    // A missing Expression is the empty one, which always matches.
                    string expression = string.Empty;
                    if (xsubNode.Attributes["Expression"] != null)
                        expression = ConfigXmlDoc.GetClearValue(xsubNode.Attributes["Expression"].Value);
                    DefaultValues.Add(new DefineValue(expression, xsubNode.InnerText));
                }
            }
        }

        /// <summary>
        /// "true" and "false" in any letter case; anything else, or no attribute, is Unspecified.
        /// </summary>
        internal static Tristate GetTristate(XmlAttribute xatt)
        {
            bool value;
            if (xatt == null || !bool.TryParse(xatt.Value, out value))
                return Tristate.Unspecified;
            return value ? Tristate.True : Tristate.False;
        }

        /// <summary>
        /// The ecat_def.h lines of this setting: the description as a comment, the define and a
        /// line break entry. An SSC file guards the define with #ifndef so that a compiler option
        /// can override it. STRING values are written in double quotes.
        /// </summary>
        internal string[] CreateSourceCode(bool bSSCFile)
        {
            List<string> code = new List<string>();
            string value = Value;
            if (_DataType == "STRING")
                value = "\"" + value + "\"";

            if (!string.IsNullOrEmpty(_Description))
            {
                code.Add("/**");
                code.Add(Name + ": " + _Description + " */");
            }
            if (bSSCFile)
                code.Add("#ifndef " + Name);
            code.Add(("#define " + Name + " " + value).TrimEnd());
            if (bSSCFile)
                code.Add("#endif");
            code.Add(Environment.NewLine);
            return code.ToArray();
        }

        /// <summary>
        /// Writes the setting in the form the constructor reads; attributes and flags that are not
        /// set are left out. Configuration and project files use the same form. Needs a
        /// ConfigXmlDoc owner, otherwise false is returned.
        /// </summary>
        internal bool CreateXmlElemet(XmlNode xDocNode, bool bCfgFile)
        {
            ConfigXmlDoc xDoc;
            if (xDocNode.OwnerDocument is ConfigXmlDoc)
            {
                xDoc = (ConfigXmlDoc)xDocNode.OwnerDocument;
            }
            else
            {
                return false;
            }

            XmlElement settingNode = xDoc.CreateElement("Setting");
            settingNode.SetAttribute("CodeDefine", Name);
            if (!string.IsNullOrEmpty(_DataType))
                settingNode.SetAttribute("DataType", _DataType);
            if (!string.IsNullOrEmpty(_FileArea))
                settingNode.SetAttribute("FileArea", _FileArea);
            if (!string.IsNullOrEmpty(_NodePath))
                settingNode.SetAttribute("NodePath", _NodePath);
            settingNode.SetAttribute("Value", Value);

            if (!string.IsNullOrEmpty(_Description))
                settingNode.AppendChild(xDoc.CreateTextNode(_Description));

            XmlElement flagsNode = xDoc.CreateElement("Flags");
            SetTristate(flagsNode, "Advanced", _Flags.bAdvanced);
            SetTristate(flagsNode, "Visible", _Flags.bVisible);
            SetTristate(flagsNode, "Evaluate", _Flags.bEvaluate);
            SetTristate(flagsNode, "ReadOnly", _Flags.bReadOnly);
            if (flagsNode.Attributes.Count > 0)
                settingNode.AppendChild(flagsNode);

            foreach (DefineValue defaultValue in DefaultValues)
            {
                XmlElement valueNode = xDoc.CreateElement("DefaultValue");
                if (!string.IsNullOrEmpty(defaultValue.Expression))
                    valueNode.SetAttribute("Expression", defaultValue.Expression);
                valueNode.InnerText = defaultValue.Value;
                settingNode.AppendChild(valueNode);
            }

            xDocNode.AppendChild(settingNode);
            return true;
        }

        private static void SetTristate(XmlElement flagsNode, string name, Tristate flag)
        {
            if (flag != Tristate.Unspecified)
                flagsNode.SetAttribute(name, (flag == Tristate.True).ToString().ToLower());
        }

        internal void AddToActiveConflictList(SettingsConflict conflict)
        {
            _ActiveConflicts.Add(conflict);
        }

        internal void RemoveFromActiveConflictList(SettingsConflict conflict)
        {
            _ActiveConflicts.Remove(conflict);
        }
    }

    /// <summary>
    /// The settings of a project or configuration, keyed by name; a missing name throws
    /// KeyNotFoundException.
    /// </summary>
    public class SlaveSettingCollection : KeyedCollection<string, SlaveSetting>
    {
        /// <summary>
        /// The same settings as a new DefineCollection, for expression evaluation.
        /// </summary>
        internal DefineCollection DefineCollection
        {
            get { return DefineCollection.Convert(new List<Define>(this)); }
        }

        protected override string GetKeyForItem(SlaveSetting item)
        {
            return item.Name;
        }
    }
}
