/*
 * Loads one Configuration element of a predefined settings XML document into an object and later
 * applies it to a slave project. The constructor reads attributes and child nodes into a setting
 * list, raw File nodes, ESI fragments and an application file path. If no Setting or Defines child
 * is found, SetDefaultValues resets the instance to the custom state. ApplyConfiguration then
 * works in a fixed order: copy referenced files through AddAdditionalFiles, apply a patch file,
 * set the source output directory, transfer or migrate settings, add ESI fragments, and import an
 * application object dictionary. GetAbsoluteFilePath and GetAbsoluteDirectoryPath resolve relative
 * paths against the directory of the configuration's own file, and CreateXmlElemet writes the
 * configuration back as XML.
 */
using ET9300Utilities.ET9300Project;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using ET9300Utilities.ApplicationHandler;

namespace ET9300Utilities.ET9300Project
{
    /// <summary>
    /// Provides exchange data with PredefinedSettings.xml about Config.
    /// </summary>
    /// <seealso cref="SlaveSettingCollection"/>
    /// <seealso cref="SlaveFile"/>
    public class PredefConfig : AdminInstanceCheck, System.ComponentModel.INotifyPropertyChanged
    {
        #region ----- private Members -----

        /// <summary>
        /// Cleared value of the Name attribute, or "Custom" after SetDefaultValues; together with
        /// the vendor ID it forms Key.
        /// </summary>
        private string _Name = string.Empty;
        /// <summary>
        /// Settings read from Setting and Defines children, in document order; ApplyConfiguration
        /// matches them to project settings by name.
        /// </summary>
        private SlaveSettingCollection _SettingList = new SlaveSettingCollection();
        private string _InfoText = string.Empty;
        /// <summary>
        /// Target project; the same reference is handed to every SlaveSetting and ESI fragment
        /// built from this configuration.
        /// </summary>
        private SlaveProject _SlvProject;
        /// <summary>
        /// Path of the XML file this configuration came from; its directory is the base for every
        /// relative path resolved in this class.
        /// </summary>
        private string _FileReference = string.Empty;
        private string _VendorName = string.Empty;
        /// <summary>
        /// Raw SrcDefaultOutput attribute; ApplyConfiguration resolves it and stores it as the
        /// project's SourceCodeOutputDir.
        /// </summary>
        private string _SrcDefaultOutput;

        /// <summary>
        /// File nodes are kept as XmlNode so their attributes can be read when applying and
        /// re-imported when writing back; null when the configuration has no File child.
        /// </summary>
        private List<XmlNode> _AdditionalFilesReferences;
        /// <summary>
        /// Inner text of the ApplicationFile child, a relative or rooted path to the object
        /// dictionary file to import.
        /// </summary>
        private string _ApplicationFile;
        /// <summary>
        /// ESI children parsed into fragments, each flagged as a user fragment; null when there are
        /// none.
        /// </summary>
        private List<EsiFragment> _ESIFragments;

        private uint _VendorID;
        /// <summary>
        /// Stored by the setter but only returned by Additional for the two ProductCode vendor IDs.
        /// </summary>
        private bool _Additional = true;

        /// <summary>
        /// Compared as an exact string with the project's Version in ApplyConfiguration to choose
        /// between direct setting transfer and migration.
        /// </summary>
        private string _ReferencedSscVersion;
        /// <summary>
        /// "0.0" when the Version attribute is missing; Version.TryParse writes null on failure, so
        /// an unparsable attribute leaves this null.
        /// </summary>
        private Version _ConfigurationVersion;
        private string _PatchFile;

        #endregion ----- private member -----

        #region ----- public Events -----

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion ----- public Events -----

        #region ----- public Properties -----

        public string Name
        {
            get { return _Name; }
        }

        /// <summary>
        /// Identity used by Equals and GetHashCode, vendor ID in decimal, an underscore, then the
        /// name; vendor 17 with name "Basic" gives "17_Basic".
        /// </summary>
        public string Key
        {
            get { return String.Format("{0}_{1}", this._VendorID, this._Name); }
        }
        public SlaveSettingCollection SettingList
        {
            get { return _SettingList; }
        }

        private string InfoText
        {
            get { return _InfoText; }
        }

        public List<XmlNode> AdditionalFileReferences
        {
            get { return _AdditionalFilesReferences; }
        }

        public string ApplicationFile
        {
            get { return _ApplicationFile; }
        }

        private List<EsiFragment> ESIFragments
        {
            get { return _ESIFragments; }
        }

        public string File
        {
            get { return _FileReference; }
        }

        public uint VendorID
        {
            get { return _VendorID; }
        }

        public string VendorName
        {
            get { return _VendorName; }
        }

        public string ReferencedSscVersion
        {
            get { return _ReferencedSscVersion; }
        }

        public Version ConfigurationVersion
        {
            get { return _ConfigurationVersion; }
        }

        private string PatchFile
        {
            get { return _PatchFile; }
        }

        /// <summary>
        /// Pushes a new project down to every setting so all of them refer to the same project as
        /// this configuration; assigning the same reference does nothing.
        /// </summary>
        public SlaveProject Project
        {
            get { return _SlvProject; }
            set
            {
                if (_SlvProject != value)
                {
                    _SlvProject = value;
                    foreach (SlaveSetting sItem in _SettingList)
                        sItem.Project = value;
                }
            }
        }

        /// <summary>
        /// Any vendor ID other than the two ProductCode values always reads true; the stored flag
        /// matters only for those two.
        /// </summary>
        public bool Additional
        {
            get
            {
                if (_VendorID != (uint)ProductCode.PrivalixAutomationGmbH &&
                    _VendorID != (uint)ProductCode.PrivalixAutomationGmbHDevKit)
                    return true;
                else
                    return _Additional;
            }
            set
            {
                _Additional = value;
            }
        }

        #endregion ----- public Properties -----

        #region ----- private Methodes -----

        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        #endregion ----- private Methodes -----

        #region ----- public Methodes -----

        /// <summary>
        /// Configurations from other vendors show as "Name &lt;VendorName&gt;", while the two
        /// ProductCode vendors show the bare name.
        /// </summary>
        public override string ToString()
        {
            if (VendorID != (uint)ProductCode.PrivalixAutomationGmbHDevKit
                && VendorID != (uint)ProductCode.PrivalixAutomationGmbH)
                return String.Format("{0} <{1}>", _Name, VendorName);
            return _Name;
        }

        /// <summary>
        /// Check that name and product code of 2 configs match
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Only Key is compared, so two instances with the same vendor ID and name are equal
            // even if their settings or files differ.
            if (obj is PredefConfig)
                return this.Key.Equals(((PredefConfig)obj).Key);
            else
                return base.Equals(obj);
        }

        /// <summary>
        /// Derived from Key, so it stays consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Key.GetHashCode();
        }
        #endregion ----- public Methodes -----


        // Custom slave configuration
        private PredefConfig(SlaveProject project)
        {
            this._SlvProject = project;
            // Leaves the instance in the custom state: name "Custom", an empty setting list,
            // vendor ID 0 and no files or fragments.
            SetDefaultValues();
        }

        // Generic project template
        /// <summary>
        /// Initializes a new instance of the <see cref="PredefConfig"/> class.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="vId">The v id.</param>
        /// <param name="vName">Name of the v.</param>
        /// <param name="xNode">The x node.</param>
        /// <param name="project">The project.</param>
        /// <param name="sscVersion">The SSC version.</param>
        /// <exception cref="System.Xml.XmlException">Invalid file node in configuration " + Name</exception>
        internal PredefConfig(uint vId, string vName, string file, XmlNode xNode, SlaveProject project, string sscVersion)
        {
            // Stays false unless a Setting or Defines child is read; when false at the end, all
            // parsed values are overwritten by SetDefaultValues.
            bool anySettingRead = false;
            _SlvProject = project;
            _ReferencedSscVersion = sscVersion;

            _VendorID = vId;
            _VendorName = vName;
            _FileReference = file;

            // An element with any other name skips parsing, keeps anySettingRead false and
            // therefore ends in the custom state.
            if (xNode.Name.Equals("Configuration"))
            {
                try
                {
                    if (xNode.Attributes != null)
                    {
                        XmlAttribute tmpAttr = xNode.Attributes["Name"];
                        // Everything else, including all child nodes, is read only when the Name
                        // attribute exists.
                        if (tmpAttr != null)
                        {
                            this._Name = ConfigXmlDoc.GetClearValue(tmpAttr.Value);

                            tmpAttr = xNode.Attributes["Info"];
                            if (tmpAttr != null)
                                _InfoText = tmpAttr.Value;

                            //eTherCAT.dll configuration patch file
                            tmpAttr = xNode.Attributes["Patch"];
                            if (tmpAttr != null)
                                _PatchFile = tmpAttr.Value;

                            //eTherCAT.dll configuration additional default source code savepath
                            tmpAttr = xNode.Attributes["SrcDefaultOutput"];
                            if (tmpAttr != null)
                                _SrcDefaultOutput = tmpAttr.Value;

                            //PredefinedSettings.xml configuration version
                            tmpAttr = xNode.Attributes["Version"];
                            // Default set before parsing so a missing attribute yields 0.0; see
                            // the field for the unparsable case.
                            this._ConfigurationVersion = Version.Parse("0.0");
                            if (tmpAttr != null)
                                Version.TryParse(tmpAttr.Value, out _ConfigurationVersion);

                            if (xNode.ChildNodes != null)
                            {
                                foreach (XmlNode cNode in xNode.ChildNodes)
                                {
                                    // A text child overrides the Info attribute, and with several
                                    // text children the last one wins.
                                    if (cNode.NodeType == XmlNodeType.Text)
                                        _InfoText = ConfigXmlDoc.GetClearValue(cNode.Value);
                                    else if (cNode.Name.Equals("Setting") || cNode.Name.Equals("Defines"))
                                    {
                                        if (_SettingList == null)
                                            _SettingList = new SlaveSettingCollection();

                                        // A Defines element is turned into an equivalent Setting
                                        // element so SlaveSetting only has to understand one form.
                                        if (cNode.Name.Equals("Defines"))
                                        {
                                            XmlNode newCNode = null;
                                            if (cNode.Attributes != null)
                                            {
                                                // Only a Defines element with exactly two attributes
                                                // is converted; any other count leaves newCNode null
                                                // and raises the XmlException below.
                                                if (cNode.Attributes.Count == 2)
                                                {
                                                    //Convert "Defines" node into "Setting" node
                                                    newCNode = cNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Setting", null);

                                                    string strAttName = string.Empty;
                                                    string strAttValue = string.Empty;

                                                    tmpAttr = cNode.Attributes["Name"];
                                                    if (tmpAttr != null)
                                                        strAttName = ConfigXmlDoc.GetClearValue(tmpAttr.Value);

                                                    tmpAttr = cNode.Attributes["Value"];
                                                    if (tmpAttr != null)
                                                        strAttValue = ConfigXmlDoc.GetClearValue(tmpAttr.Value);

                                                    // Defines Name="X" Value="1" becomes Setting
                                                    // CodeDefine="X" Value="1"; if either value clears
                                                    // to empty, the Setting element is still added but
                                                    // without attributes.
                                                    if (!strAttName.Equals(string.Empty) && !strAttValue.Equals(string.Empty))
                                                    {
                                                        XmlAttribute newCAttr = cNode.OwnerDocument.CreateAttribute("CodeDefine");
                                                        newCAttr.Value = strAttName;
                                                        newCNode.Attributes.Append(newCAttr);

                                                        newCAttr = cNode.OwnerDocument.CreateAttribute("Value");
                                                        newCAttr.Value = strAttValue;
                                                        newCNode.Attributes.Append(newCAttr);
                                                    }
                                                }
                                            }

                                            if (newCNode == null)
                                                throw new XmlException("Failed to convert \"Defines\" to \"Settings\" node.");

                                            _SettingList.Add(new SlaveSetting(_SlvProject, newCNode));
                                        }
                                        else
                                        {
                                            _SettingList.Add(new SlaveSetting(_SlvProject, cNode));
                                        }

                                        if (!anySettingRead)
                                            anySettingRead = true;
                                    }
                                    else if (cNode.Name.Equals("File"))
                                    {
                                        // The node is stored before validation; a failed check
                                        // throws out of the constructor, so no instance is
                                        // returned.
                                        if (_AdditionalFilesReferences == null)
                                            _AdditionalFilesReferences = new List<XmlNode>();

                                        _AdditionalFilesReferences.Add(cNode);

                                        // Each File child needs a non-empty Name and Type;
                                        // AddAdditionalFiles later relies on Name being present.
                                        if (cNode.Attributes["Name"] == null || String.IsNullOrEmpty(cNode.Attributes["Name"].Value)
                                            || cNode.Attributes["Type"] == null || String.IsNullOrEmpty(cNode.Attributes["Type"].Value))
                                        {
                                            OnDumpToLogStream(LogLevel.Error, "Invalid file node in configuration " + Name);
                                            throw new XmlException("Invalid file node in configuration " + Name);
                                        }
                                    }
                                    else if (cNode.Name.Equals("ApplicationFile"))
                                        _ApplicationFile = cNode.InnerText;
                                    else if (cNode.Name.Equals("ESI"))
                                    {
                                        if (_ESIFragments == null)
                                        {
                                            _ESIFragments = new List<EsiFragment>();
                                        }

                                        EsiFragment newFragment = null;

                                        // Without a project the fragment is built with no settings
                                        // collection to refer to.
                                        if (_SlvProject != null)
                                        {
                                            newFragment = new EsiFragment(cNode, _SlvProject.SlaveSettings);
                                        }
                                        else
                                        {
                                            newFragment = new EsiFragment(cNode, null);
                                        }
                                        newFragment.bUserFragment = true;

                                        _ESIFragments.Add(newFragment);
                                    }
                                }
                            }
                        }

                    }

                }
                catch (Exception ex)
                {
                    // Any parse failure is logged, with the name when one was read, and rethrown,
                    // so construction fails as a whole.
                    if (_Name != null)
                        OnDumpToLogStream(LogLevel.Error, "Failed to create Predefined Configuration instance \"" + _Name + "\"");
                    else
                        OnDumpToLogStream(LogLevel.Error, "Failed to create Predefined Configuration instance " + ex.Message);
                    throw ex;
                }

            }
            // A configuration with vendor ID 0, no vendor name and no File references is
            // attributed to the development-kit ProductCode vendor.
            if (_VendorID == 0 && string.IsNullOrEmpty(_VendorName))
            {
                if (AdditionalFileReferences == null || AdditionalFileReferences.Count == 0)
                {
                    this._VendorID = (uint)ProductCode.PrivalixAutomationGmbHDevKit;
                    this._VendorName = "Privalix Automation GmbH - Development Products";
                }
            }

            // SetDefaultValues runs after the vendor attribution above, so a configuration without
            // settings always ends with vendor ID 0.
            if (!anySettingRead)
            {
                SetDefaultValues();
            }
        }

        /// <summary>
        /// Resets name, settings, info text, file references, ESI fragments, vendor, file
        /// reference, versions, patch file and output directory; ApplicationFile and the project
        /// reference are not touched.
        /// </summary>
        private void SetDefaultValues()
        {
            this._Name = "Custom";
            this._SettingList = new SlaveSettingCollection();
            this._InfoText = "Custom slave setup";
            this._AdditionalFilesReferences = null;
            this._ESIFragments = null;
            this._VendorName = string.Empty;
            this._VendorID = 0;
            this._FileReference = string.Empty;
            // With this value ApplyConfiguration matches only a project whose Version string is
            // exactly "0.0.0".
            this._ReferencedSscVersion = "0.0.0";
            this._ConfigurationVersion = Version.Parse("0.0.0");
            this._PatchFile = null;
            this._SrcDefaultOutput = null;
        }

        /// <summary>
        /// Applies the PredefinedConfiguration to the project
        /// </summary>
        /// <param name="gui"></param>
        /// <returns></returns>
        public bool ApplyConfiguration(IApplyCfgUi gui)
        {
            // Becomes the version-match flag: true when ReferencedSscVersion is null or equals the
            // project Version string exactly, so "5.12" and "5.12.0" count as a mismatch.
            bool succeed = true;
            String tmpPatchFile = "";

            if (_ReferencedSscVersion != null)
                succeed = _ReferencedSscVersion.Equals(_SlvProject.Version);

            ProjectLogger.AppendToLogger(LogLevel.Info, "Apply Configuration '" + Name + "'");

            // Files come first; a cancel or failure here returns before any patch, setting or
            // output change touches the project.
            if (!AddAdditionalFiles(gui))
                return false;

            // A patch is applied only when the versions match; on a mismatch the user may continue
            // without it, and without a UI an exception is thrown.
            if (!String.IsNullOrEmpty(_PatchFile))
            {
                if (!succeed)
                {
                    if (gui != null)
                    {
						if (!gui.ProceedYesNo("Patch file cannot applied because configuration version ("
	                       + _ReferencedSscVersion + ") not match current SSC version (" + _SlvProject.Version + ")." + Environment.NewLine +
	                       "Proceed without applying the patch?"))
						{
							ProjectLogger.AppendToLogger(LogLevel.Error,"Patch file cannot applied because configuration version ("
		                       + _ReferencedSscVersion + ") not match current SSC version (" + _SlvProject.Version + ").");
		                    return false;
						}
                    }
                    else
                        throw new Exception("Patch file cannot applied because configuration version ("
                        + _ReferencedSscVersion + ") not match current SSC version (" + _SlvProject.Version + ").");
                }
                else
                {
                    try
                    {
                        // Resolution errors are logged and turned into an empty path, which the
                        // File.Exists check then reports as a missing patch.
                        tmpPatchFile = _PatchFile;
                        if (!String.IsNullOrEmpty(tmpPatchFile))
                        {
                            try
                            {
                                tmpPatchFile = GetAbsoluteFilePath(tmpPatchFile, string.Empty, string.Empty, gui);
                            }
                            catch (Exception ex)
                            {
                                ProjectLogger.AppendToLogger(LogLevel.Error, "Failed to get absolute file reference 'Patch : " + _PatchFile + "' | " + ex.Message);
                                tmpPatchFile = string.Empty;
                            }
                        }
                        // A missing patch file aborts unless the user chooses to continue without
                        // it; without a UI this path returns false.
                        if (!System.IO.File.Exists(tmpPatchFile))
                        {
                            if (gui != null)
                            {
                                if (!gui.ProceedYesNo("Failed to get reference to patch file '" + _PatchFile + "'." + Environment.NewLine
                                    + "Proceed without applying the patch file?"))

                                    return false;
                            }
                            else
                                return false;
                        }
                        // Checked again because a user who continues past the missing-file
                        // question reaches this line with no file to apply.
                        if (System.IO.File.Exists(tmpPatchFile))
                            PatchHandler.ApplyPatch(_SlvProject.SlaveFiles, tmpPatchFile);
                    }
                    catch (Exception ex)
                    {
                        // Any error while resolving or applying is logged and wrapped in
                        // FileLoadException with the original as inner exception.
                        ProjectLogger.AppendToLogger(LogLevel.Error, "Failed to apply patch file :" + ex.Message);
                        throw new FileLoadException("Failed to apply patch file.", ex);
                    }
                }
            }

            //not really needed, make sure that valid slave project exists
            if (_SlvProject == null)
                return false;

            // apply additional saveFile path
            if (!string.IsNullOrEmpty(_SrcDefaultOutput))
            {
                // Falls back to the raw attribute value when resolution throws, so an output
                // directory is set either way.
                string srcDefaultOutput = _SrcDefaultOutput;
                try
                {
                    srcDefaultOutput = GetAbsoluteDirectoryPath(_SrcDefaultOutput);
                }
                catch (Exception ex)
                {
                    ProjectLogger.AppendToLogger(LogLevel.Error, "Failed to get absolute directory path from : "
                        + _SrcDefaultOutput + "' | " + ex.Message);
                }

                _SlvProject.SourceCodeOutputDir = srcDefaultOutput;
            }

            // An empty setting list skips both transfer and migration.
            if (_SettingList != null && _SettingList.Count > 0)
            {
                //transfer preconfigured Settings into SlaveProject
                if (!succeed)
                {
                    // On a version mismatch the project migrates the settings itself from this
                    // configuration instead of copying them one by one.
                    MigrationResult migRslt = _SlvProject.RunSettingsMigration(this);
                    // A failed migration is logged and ends with false in every branch; with a UI
                    // the user is asked first, and a no answer returns before the second log
                    // entry.
                    if (!migRslt.succeed)
                    {

                        String strMsg = "Migration from SSC version (V." + ReferencedSscVersion + ") to project version (V." + _SlvProject.Version + ") failed."
                            + System.Environment.NewLine;

                        strMsg += migRslt.ResultText + Environment.NewLine;

                        ProjectLogger.AppendToLogger(LogLevel.Error, strMsg);



                        if (gui != null)
                        {
                            if (!gui.ProceedYesNo(strMsg + "Proceed?"))
                            {
                                return false;
                            }

                            ProjectLogger.AppendToLogger(LogLevel.Error, strMsg);
                            return false;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // A successful migration that changed the application or hardware
                        // interface is logged as a warning listing which interfaces changed.
                        if (migRslt.ApplInterfaceChanged || migRslt.HwInterfaceChanged)
                        {
                            #region log migration
                            String strMsg = "Changed interfaces:" + Environment.NewLine;
                            if (migRslt.ApplInterfaceChanged)
                                strMsg += "- Application Interface" +Environment.NewLine;
                            if (migRslt.HwInterfaceChanged)
                                strMsg += "- Hardware Interface" + Environment.NewLine;

                            if (!string.IsNullOrEmpty(migRslt.ResultText))
                                strMsg += "INFO:" + Environment.NewLine + migRslt.ResultText + Environment.NewLine + Environment.NewLine;

                            ProjectLogger.AppendToLogger(LogLevel.Warning, strMsg);
                            #endregion log migration

                            strMsg += "Proceed anyway?";
                            // Only other vendors' configurations ask the user to confirm interface
                            // changes; without a UI they continue, and the two ProductCode vendors
                            // only log an info line.
                            if (VendorID != (uint)ProductCode.PrivalixAutomationGmbH &&
                                VendorID != (uint)ProductCode.PrivalixAutomationGmbHDevKit)
                            {
                                //only ask user for proceed if 3rd-Party config.
                                if (gui != null)
                                {
                                    if (!gui.ProceedYesNo(strMsg))
                                    {
                                        return false;
                                    }                                      
                                }
                            }
                            else
                            {
                                //no dialog for default configs
                                ProjectLogger.AppendToLogger(LogLevel.Info, "Migration dialog skipped for default settings.");
                            }
                        }

                    }
                }
                else
                {
                    // Collects configuration settings whose names are missing from the project so
                    // they can be reported together after the loop.
                    List<SlaveSetting> tmpList = new List<SlaveSetting>();
                    for (int ii = 0; ii < _SettingList.Count; ii++)
                    {
                        if (_SlvProject.SlaveSettings.Contains(_SettingList[ii].Name))
                        {
                            if (succeed)
                            {
                                // A null value in the configuration leaves the project value
                                // unchanged while its flags are still merged below.
                                if (_SettingList[ii].Value != null)
                                {
                                    _SlvProject.SlaveSettings[_SettingList[ii].Name].Value = _SettingList[ii].Value;
                                    // This check reads the project's read-only flag before the
                                    // configuration's flags are merged in, so a read-only change
                                    // made by this configuration does not affect clearing.
                                    if (_SlvProject.SlaveSettings[_SettingList[ii].Name].Flags.bReadOnly != Tristate.True)
                                        _SlvProject.SlaveSettings[_SettingList[ii].Name].ClearDefaultValueList();
                                }
                            }

                            // With configuration flags bVisible False and the rest Unspecified,
                            // only the project setting's visibility changes.
                            SettingFlags tmpFlags = _SlvProject.SlaveSettings[_SettingList[ii].Name].Flags;

                            // Each flag left Unspecified in the configuration keeps the project's
                            // flag. Only the specified ones override it. The merged flags are
                            // assigned back as a whole.
                            if (_SettingList[ii].Flags.bAdvanced != Tristate.Unspecified)
                                tmpFlags.bAdvanced = _SettingList[ii].Flags.bAdvanced;
                            if (_SettingList[ii].Flags.bEvaluate != Tristate.Unspecified)
                                tmpFlags.bEvaluate = _SettingList[ii].Flags.bEvaluate;
                            if (_SettingList[ii].Flags.bReadOnly != Tristate.Unspecified)
                                tmpFlags.bReadOnly = _SettingList[ii].Flags.bReadOnly;
                            if (_SettingList[ii].Flags.bVisible != Tristate.Unspecified)
                                tmpFlags.bVisible = _SettingList[ii].Flags.bVisible;

                            _SlvProject.SlaveSettings[_SettingList[ii].Name].Flags = tmpFlags;
                        }
                        else
                        {
                            // Settings already copied in this loop stay applied even if the user
                            // later declines to proceed.
                            tmpList.Add(_SettingList[ii]);
                        }
                    }
                    // Unknown names are listed one per line, logged as an error, and abort unless
                    // the user chooses to proceed; without a UI they always abort.
                    if (tmpList.Count > 0)
                    {
                        String errorMsg = "Setting(s): " + System.Environment.NewLine;
                        foreach (SlaveSetting tmpSetting in tmpList)
                        {
                            errorMsg += " - \"" + tmpSetting.Name + "\"" + System.Environment.NewLine;
                        }

                        errorMsg += "not found in project settings." + System.Environment.NewLine;
                        ProjectLogger.AppendToLogger(LogLevel.Error, errorMsg);

                        if (gui != null)
                        {
                            if (!gui.ProceedYesNo(errorMsg + "Proceed?"))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }

            // Add ESI fragments
            try
            {
                // Passed even when null, which is the case when the configuration had no ESI
                // children.
                _SlvProject.AddESIFragments(_ESIFragments);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // The application file is resolved only against the configuration file's directory,
            // without the variable expansion or disk search of GetAbsoluteFilePath.
            if (!string.IsNullOrEmpty(_ApplicationFile))
            {
                // Add onject dictionary
                string odFilepath = _ApplicationFile;

                // With configuration file C:\cfg\set.xml and ApplicationFile od\app.xlsx the
                // result is C:\cfg\od\app.xlsx.
                if (!Path.IsPathRooted(odFilepath))
                    odFilepath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(_FileReference), odFilepath));

                // A missing file shows an abort dialog and returns false with a UI, otherwise it
                // throws.
                if (!System.IO.File.Exists(odFilepath))
                {
                    string message = string.Format("The application file '{0}' doesn't exists.", odFilepath);
                    OnDumpToLogStream(LogLevel.Error, message);
                    if (gui != null)
                    {
                        gui.ShowAbortDialog(message);
                        return false;
                    }
                    else
                        throw new Exception(message);
                }

                bool bImportOdFailed = false;
                ObjectInfoCollection od = null;
                // First attempt through the static parser; any exception is swallowed so the
                // second attempt below can run.
                try
                {
                    od = ExcelParser.ParseOdFile(odFilepath);
                }
                catch
                {
                    od = null;
                }

                // 2nd try
                try
                {
                    ApplicationLogger appLogger = new ApplicationLogger();
					
                    // The second attempt parses through the OdFileHandler view of a new
                    // ExcelParser instance, and its exceptions are reported as import failures.
                    if (od == null)
                        od = ((OdFileHandler)new ExcelParser()).ParseFile(odFilepath);

                    if (od != null)
                    {
                        // The application is named after the file without extension, app.xlsx
                        // giving app, and that name is also used to select it.
                        string applName = Path.GetFileNameWithoutExtension(odFilepath);

                        // Default object and PDO index offsets for the generated PDO mapping objects.
                        // Device profile 402 gets its own pair.
                        ushort ObjIdxOffset = 0x10;
                        ushort PdoIdxOffset = 0x1;

                        if (od.DeviceProfile == 402)
                        {
                            PdoIdxOffset = 0x10;
                            ObjIdxOffset = 0x800;
                        }

                        // PDO mapping objects and sync manager assignment objects are generated
                        // and the dictionary validated before it is added to the project.
                        od.AutoCreatePdoMappingObjects(od.DeviceProfile, ObjIdxOffset, PdoIdxOffset, appLogger, false);
                        od.AutoCreateSmAssignObjects(appLogger, false);
                        od.ValidateObjects(true, appLogger);

                        _SlvProject.Applications.Add(new SlaveApplication(applName, od));
                        // The new application becomes the selected one, and the project then
                        // updates its settings that depend on the application.
                        _SlvProject.SelectedApplication = applName;
                        _SlvProject.UpdateApplicationRelatedProjectSettings();
                    }
                    else
                        bImportOdFailed = true;
                }
                catch (Exception ex)
                {
                    string message = string.Format("Failed to import '{0}'. {1}", odFilepath, ex.Message);
                    OnDumpToLogStream(LogLevel.Error, message);
                    if (gui != null)
                    {
                        gui.ShowAbortDialog(message);
                        return false;
                    }
                    else
                        throw new Exception(message);
                }

                // Reached when the second parse returned null; this returns false without any
                // dialog or log entry.
                if (bImportOdFailed)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Builds SlaveFile objects for every File reference and adds them to the project only
        /// after all references succeed, so an abort leaves the file list unchanged apart from the
        /// UI-less duplicate removal.
        /// </summary>
        private bool AddAdditionalFiles(IApplyCfgUi gui)
        {

            // The license confirmation is shown at most once per call, just before the first file
            // that actually has to be copied.
            bool warningDialogShown = false;

            // A configuration without File children needs nothing copied and counts as success.
            if (_AdditionalFilesReferences == null)
                return true;
            List<SlaveFile> SlvFilesToAdd = new List<SlaveFile>();
            // Carries the directory, with trailing backslash, of the last file found; it serves
            // both as the alternative directory for the next lookup and as the base for existence
            // checks.
            string path = string.Empty;
            string absFilePath = string.Empty;


            foreach (XmlNode fileNode in _AdditionalFilesReferences)
            {

                try
                {
                    if (fileNode.Attributes["Name"] == null || String.IsNullOrEmpty(fileNode.Attributes["Name"].Value))
                    {
                        if (gui != null)
                        {
                            gui.ShowAbortDialog("Invalid file reference in configuration." + Environment.NewLine + "Apply configuration abort.");
                            return false;
                        }
                        else
                            throw new Exception("Invalid file reference in configuration. Apply configuration abort.");
                    }

                    // With a UI the user may skip the new file or abort; without a UI an existing
                    // user file of that name is removed and this reference is still skipped.
                    if (_SlvProject.SlaveFiles.Contains(fileNode.Attributes["Name"].Value))
                    {
                        if (gui != null)
                        {
                            if (!gui.ProceedYesNo("A file with the same name (" + fileNode.Attributes["Name"].Value +
                               ") already exists in Project. Proceed ? (The New file will be skipped.)"))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (_SlvProject.SlaveFiles[fileNode.Attributes["Name"].Value].Flags.HasFlag(FileFlags.UserFile))
                                _SlvProject.SlaveFiles.Remove(fileNode.Attributes["Name"].Value);
                        }
                        continue;
                    }

                    if (!warningDialogShown && gui != null)
                    {
                        if (!gui.ProceedYesNo("External files need to be added to activate the configuration." + Environment.NewLine +
                            "Do you want to proceed?" + Environment.NewLine + Environment.NewLine + "NOTE:" + Environment.NewLine +
                            "These files are not covered by the license from Privalix Automation GmbH & Co. KG."))
                            return false;

                        warningDialogShown = true;
                    }

                    absFilePath = string.Empty;

                    // A Path attribute that resolves to an existing file updates path to that
                    // file's directory; otherwise path keeps the directory from the previous file.
                    if (fileNode.Attributes["Path"] != null)
                    {
                        try
                        {
                            absFilePath = GetAbsoluteFilePath(fileNode.Attributes["Path"].Value, fileNode.Attributes["Name"].Value, path, gui);

                            if (System.IO.File.Exists(absFilePath))
                                path = Path.GetDirectoryName(absFilePath) + "\\";
                        }
                        catch (Exception ex)
                        {
                            ProjectLogger.AppendToLogger(LogLevel.Error, "Failed to get absolute file reference from 'Path : " +
                                fileNode.Attributes["Path"].Value + "'; 'File : " + fileNode.Attributes["Name"].Value + "' | " + ex.Message);
                            absFilePath = string.Empty;
                        }
                    }
                    // Check if the file is located in the directory specified in the configxml
                    if (System.IO.File.Exists(path + fileNode.Attributes["Name"].Value))
                    {
                        try
                        {
                            SlvFilesToAdd.Add(new SlaveFile(fileNode, path, true, true));
                        }
                        catch (FileLoadException ex)
                        {
                            if (gui != null)
                            {
                                gui.ShowAbortDialog(ex.Message);
                                return false;
                            }
                            else
                                throw ex;
                        }
                    }
                    // File is not in the specified directory, let the user select an alternative file
                    else
                    {
                        if (gui != null)
                        {
                            // path is reset so a failed selection does not leak into the next
                            // reference; the File node's last text child, if any, is shown as a
                            // hint.
                            string notfound_str = string.Empty;
                            path = string.Empty;

                            if (fileNode.LastChild != null && fileNode.LastChild.NodeType == XmlNodeType.Text)
                                notfound_str = fileNode.LastChild.Value;

                            if (gui.ProceedYesNo("The file \"" + fileNode.Attributes["Name"].Value + "\" is required for the selected configuration." + 
                                Environment.NewLine + "Select file on local file system?" + Environment.NewLine +
                                Environment.NewLine + notfound_str))
                            {
                                // Only the directory of the chosen file is used, and the
                                // configured Name must exist there; picking E:\x\other.c for Name
                                // a.c requires E:\x\a.c.
                                string tmpPath = gui.ShowFileSelectDialog("Slave File | " + fileNode.Attributes["Name"].Value);
                                if (System.IO.File.Exists(tmpPath))
                                {
                                    path = System.IO.Path.GetDirectoryName(tmpPath) + "\\";
                                    // If an alternative file is selected it is used to copy it
                                    if (System.IO.File.Exists(path + fileNode.Attributes["Name"].Value))
                                    {
                                        try
                                        {
                                            SlvFilesToAdd.Add(new SlaveFile(fileNode, path, true, true));
                                        }
                                        catch (FileLoadException ex)
                                        {
                                            if (gui != null)
                                            {
                                                gui.ShowAbortDialog(ex.Message);
                                                return false;
                                            }
                                            else
                                                throw ex;
                                        }
                                    }
                                    else
                                    {
                                        if (gui != null)
                                        {
                                            gui.ShowAbortDialog("Invalid file reference in configuration." + Environment.NewLine + "Apply configuration abort.");
                                            return false;
                                        }
                                        else
                                            throw new Exception("Invalid file reference in configuration. Apply configuration abort.");
                                    }
                                }
                                else
                                {
                                    // A cancelled or invalid selection aborts without a further
                                    // dialog.
                                    return false;
                                }
                            }
                            else
                                return false;
                        }
                        else
                        {
                            // Without a UI a missing file is thrown, then logged and rethrown by
                            // the catch below.
                            throw new Exception("The referenced file '" + path + fileNode.Attributes["Name"].Value + "' does not exist on the local file system.");
                        }
                    }
				}
                catch (Exception ex)
                {
                    // Every failure for one reference is logged; with a UI it shows an abort
                    // dialog and returns false, otherwise it rethrows.
                    OnDumpToLogStream(LogLevel.Error, "Exception while new slave files are added." + System.Environment.NewLine + ex.Message + System.Environment.NewLine + "Operation will be abort");

                    if (gui != null)
                    {
                        gui.ShowAbortDialog(ex.Message);
                        return false;
                    }
                    else
                        throw ex;
                }
            }

            // Files are added only here, after every reference has been processed without an
            // abort.
            foreach (SlaveFile file in SlvFilesToAdd)
            {
                _SlvProject.SlaveFiles.Add(file);
            }

            return true;
        }

        /// <summary>
        /// Builds the text shown for a configuration: a vendor, version and license note block for
        /// other vendors, then the info text.
        /// </summary>
        public string GetInfoText()
        {
            StringBuilder strInfoTxt = new StringBuilder();

            if (VendorID != (uint)ProductCode.PrivalixAutomationGmbH
                && VendorID != (uint)ProductCode.PrivalixAutomationGmbHDevKit)
            {
                string strVersion = "n.a.";
                // A null version, as left by an unparsable Version attribute, is shown as "n.a.".
                if (this.ConfigurationVersion != null)
                    strVersion = this.ConfigurationVersion.ToString();

                // The vendor ID is printed in uppercase hex, so 1234 appears as 0x4D2.
                strInfoTxt.AppendLine("Vendor: " + VendorName + " (0x" + VendorID.ToString("X") + ")." +
                                       Environment.NewLine + "Version: " + strVersion +
                                       Environment.NewLine + "NOTE: This configuration is not provided by Privalix Automation and files or file fragments may be added which are NOT " +
                                       "covered by the license from Privalix Automation GmbH." +
                                       Environment.NewLine + Environment.NewLine + Environment.NewLine);
            }
            strInfoTxt.AppendLine(this.InfoText + Environment.NewLine + Environment.NewLine);

            return strInfoTxt.ToString();
        }

        /// <summary>
        /// Appends this configuration as a Configuration element under xDocNode and returns whether
        /// the caller may treat the write as done.
        /// </summary>
        internal bool CreateXmlElemet(XmlNode xDocNode)
        {
            ConfigXmlDoc doc;

            // Only a ConfigXmlDoc owner is accepted; any other document returns false without
            // writing.
            if (xDocNode.OwnerDocument is ConfigXmlDoc)
                doc = (ConfigXmlDoc)xDocNode.OwnerDocument;
            else
                return false;

            // With no settings nothing is written: the custom configuration reports success, any
            // other configuration reports failure.
            if (_SettingList == null || _SettingList.Count == 0)
            {
                if (Name.Equals("Custom"))
                    return true;
                else
                    return false;
            }

            // Only the Name attribute is written; vendor, Info, Patch, Version and
            // SrcDefaultOutput are not included in the element.
            XmlNode tmpNode = doc.CreateNode(XmlNodeType.Element, "Configuration", null);

            XmlAttribute tmpAttr = doc.CreateAttribute("Name");
            tmpAttr.Value = _Name;
            tmpNode.Attributes.Append(tmpAttr);

            foreach (SlaveSetting sSetting in _SettingList)
                sSetting.CreateXmlElemet(tmpNode, false);

            if (_AdditionalFilesReferences != null)
            {
                for (int ii = 0; ii < _AdditionalFilesReferences.Count; ii++)
                    tmpNode.AppendChild(doc.ImportNode(_AdditionalFilesReferences[ii], true));
            }
            if (!string.IsNullOrEmpty(_ApplicationFile))
            {
                XmlElement appFileNode = doc.CreateElement("ApplicationFile");
                appFileNode.InnerText = _ApplicationFile;
                tmpNode.AppendChild(appFileNode);
            }

            if (_ESIFragments != null)
            {
                for (int ii = 0; ii < _ESIFragments.Count; ii++)
                    _ESIFragments[ii].CreateXmlElement(tmpNode);
            }

            // The info text goes in as a trailing text child, which the constructor reads back as
            // the info text.
            XmlNode tmpTNode = doc.CreateNode(XmlNodeType.Text, "Text", null);
            tmpTNode.Value = this._InfoText;
            tmpNode.AppendChild(tmpTNode);

            xDocNode.AppendChild(tmpNode);
            return true;
        }

        /// <summary>
        /// Resolves a file through successive fallbacks: the path as given, then relative to the
        /// configuration file, then with $(VAR) expanded, then by searching the disk; returns an
        /// empty string when every step fails.
        /// </summary>
        private string GetAbsoluteFilePath(string path1, string filename, string altDir, IApplyCfgUi gui)
        {
            // With an empty filename, as for the patch file, Path.Combine returns path1 unchanged.
            var path = Path.Combine(path1, filename);
            var tmpFileCheck = false;
            try
            {
                if (System.IO.File.Exists(path))
                    return path;
            }
            catch { }

            if (!String.IsNullOrEmpty(path1))
            {
                // A single leading backslash is dropped so \src is treated as relative src instead
                // of relative to the drive root.
                if (path1.StartsWith("\\"))
                    path1 = path1.Substring(1);

                if (!Path.IsPathRooted(path1))
                {
                    var tmpFile = new FileInfo(File);
                    // With configuration file C:\cfg\set.xml, path1 src and filename a.c this
                    // gives C:\cfg\src\a.c.
                    path = Path.GetFullPath(Path.Combine(tmpFile.Directory.ToString(), path1, filename));
                }
            }

            try
            {
                tmpFileCheck = System.IO.File.Exists(path);
            }
            catch
            {
                tmpFileCheck = false;
            }

            if (!tmpFileCheck)
            {
                //try to expand variables
                foreach (System.Text.RegularExpressions.Match tmpVarMatch in
                        System.Text.RegularExpressions.Regex.Matches(path, @"\$\((?<Variable>.*)\)"))
                {
                    if (tmpVarMatch.Success)
                    {
                        string tmpExpanded = Environment.GetEnvironmentVariable(tmpVarMatch.Groups["Variable"].Value);
                        if (!string.IsNullOrEmpty(tmpExpanded))
                        {
                            path = System.Text.RegularExpressions.Regex.Replace(path, @"\$\((?<Variable>.*)\)", tmpExpanded);
                        }
                    }
                }
                try
                {
                    tmpFileCheck = System.IO.File.Exists(path);
                }
                catch
                {
                    tmpFileCheck = false;
                }

                if (!tmpFileCheck)
                {
                    // The path is split into its root and the rest, so C:\a\b.c searches from C:\
                    // for a\b.c.
                    var paths = GetFilePath(Path.GetPathRoot(path), path.Replace(Path.GetPathRoot(path), ""));
                    // A single hit is taken directly; with several hits a match under altDir wins,
                    // then altDir plus the file name, then a folder chosen by the user.
                    if (paths != null && paths.Length == 1)
                        path = paths[0];
                    else if (paths != null && paths.Length > 1)
                    {
                        // try to find the file in the alternitive given directory
                        if (!string.IsNullOrEmpty(altDir))
                        {
                            for (int ii = 0; ii < paths.Length; ii++)
                            {
                                if (paths[ii].StartsWith(altDir))
                                {
                                    return paths[ii];
                                }
                            }
                        }
                        // try to find the file in a directory where a previous file was found
                        path = altDir + "\\" + Path.GetFileName(path);
                        try
                        {
                            if (System.IO.File.Exists(path))
                            {
                                return path;
                            }
                        }
                        catch { }
                        // The dialog is given all hits to choose from; a directory that does not
                        // exist keeps the previous path, which the final check then rejects.
                        if (gui != null)
                        {
                            string dialogPath = gui.ShowFolderSelectDialog(paths);
                            if (Directory.Exists(dialogPath))
                                path = dialogPath + "\\" + Path.GetFileName(path);
                        }
                    }
                    try
                    {
                        tmpFileCheck = System.IO.File.Exists(path);
                    }
                    catch
                    {
                        tmpFileCheck = false;
                    }
                    // Callers treat the empty string as not found through their own File.Exists
                    // checks.
                    if (!tmpFileCheck)
                        path = string.Empty;
                }
            }
            return path;
        }

        /// <summary>
        /// Resolves a directory the same way as the second step of GetAbsoluteFilePath, without
        /// checking that it exists; with configuration file C:\cfg\set.xml, \out becomes
        /// C:\cfg\out.
        /// </summary>
        private string GetAbsoluteDirectoryPath(string path)
        {
            if (!String.IsNullOrEmpty(path))
            {
                if (path.StartsWith("\\"))
                    path = path.Substring(1);

                if (!Path.IsPathRooted(path))
                {
                    var tmpFile = new FileInfo(File);
                    path = Path.GetFullPath(Path.Combine(tmpFile.Directory.ToString(), path));
                }
            }
            return path;
        }

        /// <summary>
        /// Searches CurDir for SubPath, treating its first backslash-separated segment as a
        /// directory search pattern, so wildcards in a segment can match several directories.
        /// </summary>
        private string[] GetFilePath(string CurDir, string SubPath)
        {
            List<string> foundPaths = new List<string>();
            var segments = SubPath.Split('\\');
            String[] tmpDirs;
            for (int i = 0; i < segments.Length; i++)
            {
                var searchPattern = segments[i];
                // Each matching directory is searched again for SubPath with that segment removed,
                // and all hits from the branches are collected.
                tmpDirs = Directory.GetDirectories(CurDir, searchPattern, System.IO.SearchOption.TopDirectoryOnly);
                for (int s = 0; s < tmpDirs.Length; s++)
                {
                    var d = tmpDirs[s];
                    //search recursive for matching files...
                    foundPaths.AddRange(GetFilePath(d + "\\", SubPath.Replace(searchPattern + "\\", "")));
                }
                try
                {
                    // When the first segment names an existing file directly under CurDir it is
                    // added; searching C:\ for a\b.c reaches C:\a\ with b.c and finds C:\a\b.c
                    // there.
                    if (System.IO.File.Exists(CurDir + searchPattern))
                    {
                        foundPaths.Add(CurDir + searchPattern);
                        return foundPaths.ToArray();
                    }
                }               
                catch { }
                return foundPaths.ToArray();    
            }
            return foundPaths.ToArray();
        }

        #region ----- internal Methods -----

        /// <summary>
        /// Forwards to ProjectLogger so this class logs through one helper, which the static
        /// constructor error paths can also use.
        /// </summary>
        private static void OnDumpToLogStream(LogLevel level, string message)
        {
            ProjectLogger.AppendToLogger(level, message);
        }

        #endregion ----- internal Methods -----
    }
}
