/*
 * Represents one conflict rule read from a SettingConflict XML node: an expression over setting
 * defines, a type of error, warning or info, and an info text. After reading, the constructor
 * looks up each define of the expression among the project's slave settings, subscribes to their
 * PropertyChanged events and evaluates the expression through
 * CodeGenerator.EvaluateBooleanExpression. Whenever a linked setting's Value changes, the
 * expression is evaluated again. OnActiveStateChange then adds the conflict to, or removes it
 * from, each linked setting's active conflict list and raises PropertyChanged for Active. The
 * conflict can also be written back as XML or as #if/#error or #if/#warning source lines.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Xml;

namespace ET9300Utilities.ET9300Project
{
    public class SettingsConflict : AdminInstanceCheck, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
        #region Constructors
        /// <summary>
        /// Picks out define names in the expression: a capital letter or underscore followed by at
        /// least one letter, digit or underscore. In "defined(MY_SETTING) &amp;&amp; X1" it matches
        /// MY_SETTING and X1 but not defined, and a one-character name such as "A" is not matched.
        /// </summary>
        const string RegExPattern = @"(?<define>[A-Z_][A-Za-z0-9_]+)";
        private System.Drawing.Image _ConflictImage;
        private ConflictType _Type;
        private SlaveSettingCollection _LinkedSettings;
        private string _LinkedExpression = string.Empty;
        private string _InfoText = string.Empty;
        private bool _bActive = false;
        private SlaveProject _SlvProject;
        /// <summary>
        /// A single delegate instance is kept so the same handler is attached to every linked
        /// setting.
        /// </summary>
        private PropertyChangedEventHandler _SettingPropertyChanged;
        private Regex _RegExpression;
        /// <summary>
        /// When true, the conflict is written to XML with a ToolOnly attribute but CreateSourceCode
        /// produces no lines for it.
        /// </summary>
        private bool _ToolOnlyConflict;

        public Image ConflictImage { get { return _ConflictImage; } }
        public ConflictType InfoType { get { return _Type; } }
        private string Expression { get { return _LinkedExpression; } }
        public string InfoText { get { return _InfoText; } }
        /// <summary>
        /// Tells us is the conflict is active (true) or not active (false)
        /// </summary>
        public bool Active { get { return _bActive; } }
        
        /// <summary>
        /// Sets the object to the default values. (Predefined Default values)
        /// </summary>
        private SettingsConflict(SlaveProject project)
        {
            // After SetDefaultValues the expression is empty and the linked list has no entries,
            // so this evaluation can only change _bActive and raise Active.
            _SlvProject = project;
            SetDefaultValues();
            OnActiveStateChange(CodeGenerator.EvaluateBooleanExpression(null, _LinkedExpression, _SlvProject.SlaveSettings));
        }
        /// <summary>
        /// Creates a new Setting Conflict Element from an XmlNode! 
        /// The XmlNode shall contain all expected information, otherwise the construction is aborted.
        /// </summary>
        /// <param name="xNode"></param>
        internal SettingsConflict(SlaveProject project, XmlNode xNode)
        {
            // Becomes true once a non-empty expression has been read; if it is still false at the
            // end, every field is reset to defaults.
            bool bValid = false;
            _SlvProject = project;
            _SettingPropertyChanged = new PropertyChangedEventHandler(Setting_PropertyChanged);
            if (xNode.Name.Equals("SettingConflict"))
            {
                try
                {
                    if (xNode.Attributes != null)
                    {
                        XmlAttribute xatt = xNode.Attributes["Define"];
                        string sLinkedExpression = string.Empty;
                        if (xatt != null)
                        {
                            sLinkedExpression = ConfigXmlDoc.GetClearValue(xatt.Value);
                        }
                        xatt = xNode.Attributes["LinkedExpression"];
                        if (xatt != null)
                        {
                            // Both parts are joined with a space: Define="A" and
                            // LinkedExpression="&& B" give "A && B". With only LinkedExpression
                            // present, the result starts with a space, which CreateXmlElemet trims
                            // when writing.
                            sLinkedExpression = sLinkedExpression + " " + ConfigXmlDoc.GetClearValue(xatt.Value);
                        }
                        if (!string.IsNullOrEmpty(sLinkedExpression))
                        {
                            _LinkedExpression = sLinkedExpression;
                            if (xNode.ChildNodes != null)
                            {
                                foreach (XmlNode xsubNode in xNode.ChildNodes)
                                {
                                    if (xsubNode.NodeType == XmlNodeType.Text)
                                    {
                                        // If there are several text children, the last one becomes
                                        // the info text.
                                        _InfoText = ConfigXmlDoc.GetClearValue(xsubNode.Value);
                                    }
                                }
                            }
                            // Set before the Type attribute is read; without a Type attribute,
                            // _Type keeps the enum's default value and no image is assigned.
                            bValid = true;
                            xatt = xNode.Attributes["Type"];
                            if (xatt != null)
                            {
                                if (xatt.Value.Equals("error"))
                                {
                                    _Type = ConflictType.Error;
                                    _ConflictImage = ET9300Utilities.ET9300Project.Properties.Resources.error_Icon_16x16;
                                }
                                else if (xatt.Value.Equals("warning"))
                                {
                                    _Type = ConflictType.Warning;
                                    _ConflictImage = ET9300Utilities.ET9300Project.Properties.Resources.warning_icon_16x16;
                                }
                                else if (xatt.Value.Equals("info"))
                                {
                                    _Type = ConflictType.Info;
                                    _ConflictImage = ET9300Utilities.ET9300Project.Properties.Resources.info_icon_16x16;
                                }
                                else
                                {
                                    throw new InvalidCastException("Unknown information message type in configuration file");
                                }
                            }
                            xatt = xNode.Attributes["ToolOnly"];
                            _ToolOnlyConflict = false;
                            if (xatt != null)
                            {
                                // bool.TryParse accepts true or false in any letter case and
                                // leaves the flag false when the value cannot be parsed.
                                bool.TryParse(xatt.Value, out _ToolOnlyConflict);
                            }
                            
                        }
                    }
                }
                catch (Exception ex)
                {
                    OnDumpToLogStream(LogLevel.Error, "Failed to create Conflict instance " + ex.Message);
                }
            }
            if (bValid)
            {
                // The regex and the linked list are built only for a valid conflict, and
                // CreateLinkedSettingList needs the regex. Because _bActive starts false, a true
                // initial result registers the conflict with each linked setting.
                _RegExpression = new Regex(SettingsConflict.RegExPattern);
                CreateLinkedSettingList();
                OnActiveStateChange(CodeGenerator.EvaluateBooleanExpression(null, _LinkedExpression, _SlvProject.SlaveSettings));
            }
            else
            {
                SetDefaultValues();
            }
        }
        /// <summary>
        /// Sets all information of the object to the a default value (useful to set all values on invalid information)
        /// </summary>
        private void SetDefaultValues()
        {
            _ConflictImage = ET9300Utilities.ET9300Project.Properties.Resources.blank_icon_16x16;
            _Type = ConflictType.Info;
            _LinkedExpression = string.Empty;
            _InfoText = string.Empty;
            _bActive = false;
            _LinkedSettings = new SlaveSettingCollection();
            _SettingPropertyChanged = new PropertyChangedEventHandler(Setting_PropertyChanged);
            _RegExpression = new Regex(RegExPattern);
            _ToolOnlyConflict = false;
        }
        /// <summary>
        /// Create a new List of Entries of linked Expressions
        /// </summary>
        private void CreateLinkedSettingList()
        {
            if (_SlvProject == null)
            {
                return;
            }
            if (_LinkedSettings == null)
            {
                _LinkedSettings = new SlaveSettingCollection();
            }
            else
            {
                // Clearing lets the list be rebuilt without keeping settings found for an earlier
                // expression.
                _LinkedSettings.Clear();
            }
            SlaveSetting slaveSetting = null;
            foreach (Match item in _RegExpression.Matches(_LinkedExpression))
            {
                try
                {

                    // The project's setting collection is indexed by define name; a name missing
                    // there throws KeyNotFoundException, which is logged, and that name is
                    // skipped.
                    slaveSetting = _SlvProject.SlaveSettings[item.Groups["define"].Value.Trim()];
                }
                catch(KeyNotFoundException)
                {
                    OnDumpToLogStream(LogLevel.Error, "Conflict (Create setting reference) setting \""+item.Groups["define"].Value+"\" not found");
                    slaveSetting=null;
                }
                catch (Exception ex)
                {
                    OnDumpToLogStream(LogLevel.Error, "Conflict (Create setting reference) " + ex.Message);
                }
                if (slaveSetting != null)
                {
                    // Each setting enters the list once, but the handler is attached for every
                    // match, so a define named twice subscribes twice. The extra evaluation
                    // changes nothing because OnActiveStateChange acts only on a change.
                    if (!_LinkedSettings.Contains(slaveSetting))
                    {
                        _LinkedSettings.Add(slaveSetting);
                    }
                    slaveSetting.PropertyChanged += _SettingPropertyChanged;
                }
            }
        }
        private void Setting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes trigger evaluation, and the whole expression is evaluated against
            // all project settings, not only the sender.
            if (e.PropertyName.Equals("Value"))
            {
                OnActiveStateChange(CodeGenerator.EvaluateBooleanExpression(null, _LinkedExpression, _SlvProject.SlaveSettings));
            }
        }
        /// <summary>
        /// Checks if the CodeDefine is included into LinkedExpression information
        /// </summary>
        /// <param name="CodeDefine">The Code define string that shall be checked</param>
        /// <returns>true if the code define is included else false</returns>
        private bool IncludesDefine(string CodeDefine)
        {
            // Plain substring test, so "A" is also found inside "AB_C".
            if (_LinkedExpression.Contains(CodeDefine))
            {
                return true;
            }
            return false;
        }
        #endregion
        /// <summary>
        /// Creates the related source code section until end of file.
        /// </summary>
        /// <returns>
        /// the array of the new source code lines
        /// </returns>
        internal string[] CreateSourceCode()
        {
            // Tool-only conflicts and info conflicts return null rather than an empty array, so
            // callers must check for null.
            if(_ToolOnlyConflict)
            {
               return null;
            }
            List<string> sourceList = new List<string>();
            string keyword = "" ;
            if (_Type == ConflictType.Error)
            {
                keyword = "#error ";
            }
            else if (_Type == ConflictType.Warning)
            {
                keyword = "#warning ";
            }
            else 
            { 
                //Type is Info or unknown
                //In this case there should be no code 
                return null; 
            }
            // For a warning with expression "A && B" and text "msg", the result is "#if A && B",
            // "#warning msg", "#endif" and a newline entry.
            sourceList.Add("#if "+_LinkedExpression);
            sourceList.Add(keyword+_InfoText);
            sourceList.Add("#endif");
            sourceList.Add(Environment.NewLine);
            return sourceList.ToArray();
        }
        /// <summary>
        /// Creates a new Configuration Xml Element.
        /// </summary>
        /// <param name="xDocNode">The parent XmlNode. I needs to be included in a Configuration Xml Document</param>
        /// <returns>True if the creation was successfull. False if the creation failed.</returns>
        internal bool CreateXmlElemet(System.Xml.XmlNode xDocNode)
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
            bool bCreateNode=true;
            XmlNode settingNode = xDoc.CreateNode(XmlNodeType.Element, "SettingConflict", null);
            XmlAttribute xatt = xDoc.CreateAttribute("Type");
            // An unrecognised type leaves bCreateNode false, so nothing is appended and false is
            // returned.
            switch (_Type)
            {
                case (ConflictType.Error): { xatt.Value = "error"; } break;
                case (ConflictType.Warning): { xatt.Value = "warning"; } break;
                case (ConflictType.Info): { xatt.Value = "info"; } break;
                default: { bCreateNode = false; break; }
            }
            if(bCreateNode)
            {
               settingNode.Attributes.Append(xatt);
               if(_ToolOnlyConflict)
               {
                    // ToolOnly is written only when set, which matches the reader's default of
                    // false.
                    xatt=xDoc.CreateAttribute("ToolOnly");
                    xatt.Value="true";
                    settingNode.Attributes.Append(xatt);
               }
                // Define and LinkedExpression were merged when reading, so only LinkedExpression
                // is written; Trim removes the leading space the join can leave.
                xatt = xDoc.CreateAttribute("LinkedExpression");
                xatt.Value = _LinkedExpression.Trim();
                settingNode.Attributes.Append(xatt);
                XmlNode textNode = xDoc.CreateNode(XmlNodeType.Text,"Text",null);
                textNode.Value = _InfoText;
                settingNode.AppendChild(textNode);
                xDocNode.AppendChild(settingNode);
            }
            return bCreateNode;
        }
        /// <summary>
        /// Overrides ToString
        /// </summary>
        /// <returns>Type + Expression</returns>
        public override string ToString()
        {
            // A warning with expression "A && B" gives "Warning : A && B".
            return InfoType.ToString()+" : "+Expression;
        }
        private void OnActiveStateChange(bool active)
        {
            // Acting only on a change keeps each add to a setting's active conflict list paired
            // with exactly one later remove.
            if (active != _bActive)
            {
                _bActive = active;
                for (int i=0; i<_LinkedSettings.Count;i++)
                {
                    if (active)
                    {
                        _LinkedSettings[i].AddToActiveConflictList(this);
                    }
                    else
                    {
                        _LinkedSettings[i].RemoveFromActiveConflictList(this);
                    }
                }
                NotifyPropertyChanged("Active");
            }
        }
        /// <summary>
        /// Dump all information into the logger
        /// </summary>
        private static void OnDumpToLogStream(LogLevel level, string message)
        {
            ProjectLogger.AppendToLogger(level, message);
        }
    }
}
