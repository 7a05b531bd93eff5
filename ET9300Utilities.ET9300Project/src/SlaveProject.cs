/*
 * Loads a slave code configuration from a project file (.esp), a configuration file or a folder.
 * The data goes into in-memory collections of settings, conflicts, predefined configurations,
 * source files, ESI fragments, applications and setting group entries, and can be written back as
 * a project XML file. The constructors go through CtorHelper, which may take the source path from
 * the registry, hands it to CreateProject for parsing and then merges external configurations.
 * Handlers attached to the settings and to the file collection clear the saved flag, and a changed
 * setting value makes other settings recalculate. Save goes through CreateConfiguratorFile, which
 * writes the elements in an order that CreateProject depends on when the file is read again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.IO;
using Microsoft.Win32;
using ET9300Utilities;
using ET9300Utilities.ApplicationHandler;

namespace ET9300Utilities.ET9300Project
{
    /// <summary>
    /// Description of SlaveProject.
    /// </summary>
    public partial class SlaveProject : AdminInstanceCheck
    {

        #region Member fields
        /// <summary>
        /// Project saved flag
        /// </summary>
        private bool _isSaved;
        /// <summary>
        /// List of slave settings
        /// </summary>
        private SlaveSettingCollection _SlaveSettings = null;
        /// <summary>
        /// SSC version of the project
        /// </summary>
        private string _BasicSscVersion;
        /// <summary>
        /// Version of the configuration file
        /// </summary>
        private string _ConfigFileVersion;
        /// <summary>
        /// Slave files
        /// </summary>
        private SlaveFileCollection _SlaveFiles = null;
        /// <summary>
        /// Conflicting settings
        /// </summary>
        private SettingsConflictCollection _SettingConflicts = null;
        /// <summary>
        /// Pre defined configurations
        /// </summary>
        private PredefConfigCollection _PredefinedConfigurations = null;
        /// <summary>
        /// Applications read from the Applications element, each made from the Name attribute and
        /// an object dictionary parsed from its Dict/Dictionary child; the public setter replaces
        /// the whole collection and ClearCurrentProject empties it.
        /// </summary>
        private SlaveApplicationCollection _Applications = null;
        /// <summary>
        /// Name of the chosen application. When a project is saved, only the application whose
        /// ApplicationName equals this name is written, and no Applications element is written at
        /// all while it is null or empty.
        /// </summary>
        private string _SelectedApplication = null;
        /// <summary>
        /// Minimum SSC Version for pre defined configurations
        /// </summary>
        private string _PredefConfigSscVersion = null;
        /// <summary>
        /// Project file
        /// </summary>
        private string _ProjectFile;
        /// <summary>
        /// Configuration file
        /// </summary>
        private string _ConfigFile;
        /// <summary>
        /// Command line options
        /// </summary>
        private Options _Options = null;
        /// <summary>
        /// List of ESI Fragments
        /// </summary>
        private List<EsiFragment> _EsiFragments = null;
        /// <summary>
        /// Comment of the configuration file
        /// </summary>
        private string _ConfigFileComment;
        /// <summary>
        /// List of setting migration
        /// </summary>
        private SettingMigrationCollection _SettingsMigration = null;
        /// <summary>
        /// Source code output directory
        /// </summary>
        private string _SourceCodeOutputDir = null;
        /// <summary>
        /// ESI output directory
        /// </summary>
        private string _EsiOutputDir = null;
        /// <summary>
        /// Setting group entries from SettingNodes elements, one per distinct Path. When this is
        /// null or empty, CreateConfiguratorFile builds the SettingNode list from the settings'
        /// NodePath values instead.
        /// </summary>
        private SettingGroupInfoCollection _SettingGroupInfos = null;

        #endregion



        #region events
        /// <summary>
        /// Event to notify about property changes of the ET9300 project
        /// </summary>
        public event PropertyChangedEventHandler ProjectPropertyChanged;
        /// <summary>
        /// Notification about project progress
        /// </summary>
        public event DumpStatusInformationHandler UserInformationSend;
        /// <summary>
        /// Raised through OnProgressChanged with the current step, the maximum and a text.
        /// </summary>
        public event ProgressUpdateHandler ProgressChanged;
        /// <summary>
        /// One delegate for Setting_PropertyChanged, created in CtorHelper before CreateProject
        /// runs. CreateProject attaches it to every named setting it reads; had it still been null,
        /// += would attach nothing and value changes would go unnoticed.
        /// </summary>
        private PropertyChangedEventHandler SettingPropertyChangedHandler;
        #endregion

        #region Properties
        /// <summary>
        /// Get and Set weather the project is saved, if value is false
        /// ProjectPropertyChanged will be invoked
        /// </summary>
        public bool ProjectSaved
        {
            get { return _isSaved; }
            // Only false is acted on: assigning true is ignored, so the flag becomes true only
            // inside the class, in Save, CreateProject and ClearCurrentProject. Each false
            // assignment sets the flag and raises ProjectSaved, even when the project was already
            // unsaved.
            set {
                if (value == false)
                {
                    _isSaved = false;
                    OnPropertyChanged("ProjectSaved");
                }
            }
        }

        /// <summary>
        /// Get a collection of slave settings
        /// </summary>
        public SlaveSettingCollection SlaveSettings
        {
            get { return _SlaveSettings; }
        }
        /// <summary>
        /// Get the version of the project
        /// </summary>
        public string Version
        {
            get { return _BasicSscVersion; }
        }
        /// <summary>
        /// Get the version of the config file
        /// </summary>
        public string CfgVersion
        {
            get { return _ConfigFileVersion; }
        }
        /// <summary>
        /// Get the collection of slave files
        /// </summary>
        public SlaveFileCollection SlaveFiles
        {
            get { return _SlaveFiles; }
        }
        /// <summary>
        /// Get the collection of conflicts
        /// </summary>
        public SettingsConflictCollection Conflicts
        {
            get { return _SettingConflicts; }
        }
        /// <summary>
        /// Get the collection of predefined configurations
        /// </summary>
        public PredefConfigCollection Configurations
        {
            get { return _PredefinedConfigurations; }
        }

        /// <summary>
        /// The setter swaps the collection only; SelectedApplication and the files in SlaveFiles
        /// are left as they are.
        /// </summary>
        public SlaveApplicationCollection Applications
        {
            get { return _Applications; }
            set { _Applications = value; }
          }

        public string SelectedApplication
        {
            get
            {
                return _SelectedApplication;
            }
            // Every assignment ends in ReloadApplicationFiles(false), even when the name is
            // unchanged; only a different name first runs RemoveCurrentApplicationFiles.
            set
            {
                if (_SelectedApplication != value)
                {
                    // RemoveCurrentApplicationFiles receives the new name while
                    // _SelectedApplication still holds the old one, so both names are available
                    // during the call; swapping these two lines would hide the previous name.
                    RemoveCurrentApplicationFiles(value);
                    _SelectedApplication = value;
                }
                //force reload of applications files
                ReloadApplicationFiles(false);
            }
        }

        /// <summary>
        /// Get the minimum SSC Version for pre defined configurations
        /// </summary>
        public string PredefConfigSscVersion
        {
            get { return _PredefConfigSscVersion; }
        }
        /// <summary>
        /// Get the filename of the project file
        /// </summary>
        public string ProjectFile
        {
            get { return _ProjectFile;}
        }
        /// <summary>
        /// Get the filename of the configuration file
        /// </summary>
        public string ConfigurationFile
        {
            get { return _ConfigFile; }
        }
        /// <summary>
        /// Get the command line options
        /// </summary>
        public Options Options
        {
            get{ return _Options; }
        }
        /// <summary>
        /// Get the list of ESI fragments
        /// </summary>
        internal List<EsiFragment> EsiFragments
        {
            get { return _EsiFragments; }
        }

        public string SourceCodeOutputDir
        {
            get {
                // The stored value is treated as relative to the project file's folder only while
                // that file exists, and is converted to an absolute path just in that case;
                // otherwise the stored value is returned unchanged, null included.
                if (File.Exists(ProjectFile))
                {
                    if (!String.IsNullOrEmpty(_SourceCodeOutputDir))
                    {
                        FileInfo fi = new FileInfo(ProjectFile);
                        try
                        {
                            // MakeAbsolutePath combines the project folder with the stored value;
                            // if it throws, the empty catch falls through and the stored value is
                            // returned as it is.
                            return MakeAbsolutePath (fi.Directory.ToString(),_SourceCodeOutputDir);
                        }
                        catch
                        { }
                    }
                }
                return _SourceCodeOutputDir;
            }
            // With an existing project file, the setter stores the value relative to that file's
            // folder, and the getter turns it back into an absolute path against the same folder.
            set {
                if (File.Exists(ProjectFile))
                {
                    try
                    {
                        string projectdir = Path.GetDirectoryName(ProjectFile);
                        string srcdir = value;
                        // Both paths get a trailing backslash, so MakeRelativePath is given two
                        // folder paths: for a project C:\p\a.esp and a value C:\p\src it receives
                        // C:\p\ and C:\p\src\.
                        if (!projectdir.EndsWith(@"\"))
                            projectdir = string.Format(@"{0}\", projectdir);
                        if (!srcdir.EndsWith(@"\"))
                            srcdir = string.Format(@"{0}\", srcdir);
                        _SourceCodeOutputDir = MakeRelativePath(projectdir, srcdir);
                    }
                    catch
                    {
                        // If building the relative path throws, for example when value is null and
                        // EndsWith is called on it, the value is kept exactly as passed.
                        _SourceCodeOutputDir = value;
                    }
                    }
                else
                {
                    // Without a project file on disk there is no folder to be relative to, so the
                    // value is stored as given and Save writes it that way.
                    _SourceCodeOutputDir = value;
                }
            }
        }

        /// <summary>
        /// Unlike SourceCodeOutputDir, this value is stored and returned unchanged, with no
        /// relative-path conversion.
        /// </summary>
        public string EsiOutputDir
        {
            get { return _EsiOutputDir; }
            set { _EsiOutputDir = value;}
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Create a new project with current admin settings
        /// </summary>
        public SlaveProject()
        {
            // No options and no source: CtorHelper falls back to the configuration file path kept
            // in the registry.
            CtorHelper(null, null, null);
        }
        /// <summary>
        /// Create a project using command line options
        /// </summary>
        /// <param name="options"></param>
        /// <param name="projectsource"></param>
        public SlaveProject(Options options, string projectsource)
        {
            CtorHelper( options , projectsource, null);
        }
        /// <summary>
        ///  Create a project using command line options
        /// </summary>
        /// <param name="options"></param>
        /// <param name="projectsource"></param>
        /// <param name="externalconfigurations"></param>
        public SlaveProject(Options options, string projectsource, PredefConfigCollection externalconfigurations)
        {
           CtorHelper( options , projectsource, externalconfigurations);
        }
        /// <summary>
        /// Shared body of the constructors. Order matters: the options and the setting handler must
        /// be set before CreateProject reads settings. External configurations are added only after
        /// a load that did not fail, first those named in the options, then the ones passed in.
        /// </summary>
        private void CtorHelper(Options options, string projectsource, PredefConfigCollection externalconfigurations)
        {
            _Options = options;

            this.SettingPropertyChangedHandler = new PropertyChangedEventHandler(Setting_PropertyChanged);

            //Try to get last project from reg
            string cfgfile = projectsource;
            // An empty source means no path was given; the path is then taken from the value
            // et9300configfile under the tool's key in HKEY_LOCAL_MACHINE.
            if (string.IsNullOrEmpty(cfgfile))
            {
                // The native registry view is read first and the Wow6432Node path below only if no
                // value was found. The key is opened read-only, and OpenSubKey returns null for a
                // missing key, which the is-check rejects.
                RegistryKey MyKeyLM = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Privalix\ET9300", false);
                if (MyKeyLM is RegistryKey)
                {
                    try
                    {
                        // Errors while reading the value are swallowed, leaving cfgfile empty so
                        // the next location is tried; the key is closed either way.
                        object regValue = MyKeyLM.GetValue("et9300configfile");
                        if (regValue != null)
                            cfgfile = regValue.ToString();
                    }
                    catch
                    { }
                    MyKeyLM.Close();
                }
                if (string.IsNullOrEmpty(cfgfile))
                {
                    MyKeyLM = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Privalix\ET9300", false);
                    if (MyKeyLM is RegistryKey)
                    {
                        try
                        {
                            object regValue = MyKeyLM.GetValue("et9300configfile");
                            if (regValue != null)
                                cfgfile = regValue.ToString();
                        }
                        catch
                        { }
                        MyKeyLM.Close();
                    }
                }
            }

            // If no path turned up at all, CreateProject gets an empty string and throws
            // FileNotFoundException, which leaves the constructor. A false result would instead
            // reset everything through ClearCurrentProject and skip the external configurations.
            if (!CreateProject(cfgfile))
            {
                ClearCurrentProject();
                return;
            }

            // load external configurations specified in the commandline
            if (_Options != null && _Options.ExternalConfigurationFiles != null)
            {
                // Each file named in the options is parsed on its own; a file that fails to parse
                // or merge is logged as a warning and the remaining files are still loaded.
                foreach (string filename in _Options.ExternalConfigurationFiles)
                {
                    try
                    {
                        AddConfigurations(PredefConfigCollection.ParseConfigurationFile(filename));
                    }
                    catch (Exception e)
                    {
                        OnDumpToLogStream(LogLevel.Warning, "Failed to load Configuration file \"" + filename + "\" " + e.Message);
                    }
                }
            }


            // load additional/external configurations
            if (externalconfigurations != null)
                this.AddConfigurations(externalconfigurations);
        }

        #endregion

        #region Functions
        /// <summary>
        /// Create a project with the passed slave configuration source
        /// </summary>
        /// <param name="prjsource">
        /// Source of the slave configuration. This might be a project file, a config file,
        /// or a source directory
        /// </param>
        /// <returns>
        /// True if project creation was successful otherwise false
        /// </returns>
        private bool CreateProject(string prjsource)
        {
            // Resolves prjsource to a configuration file and a source folder, then parses the
            // file. A folder is searched for SlaveConfigFile.escfg, and a file is used directly.
            // Anything else leaves cfgfile empty, so the existence check further down throws
            // FileNotFoundException.
            string cfgfile = string.Empty;
            string srcdir = string.Empty;
            bool retSuccess = true;

            ProjectLogger.AppendToLogger(LogLevel.Info, "Create slave project based on \"" + prjsource + "\"");

            // Folder case: first SlaveConfigFile.escfg directly inside the folder, with the folder
            // itself as source folder, then the cfg and src layout below.
            if (Directory.Exists(prjsource))
            {
                //Folder selected
                // The folder gets one trailing separator, so the file names can be joined to it.
                string dirname = Path.GetFullPath(prjsource).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string cfgname = "SlaveConfigFile.xml";
                srcdir = dirname;
                if (string.IsNullOrEmpty(cfgfile))
                {
                    cfgname = "SlaveConfigFile.escfg";
                    if (File.Exists(dirname + cfgname))
                    {
                        cfgfile = dirname + cfgname;
                    }
                    else
                    {
                        // Example: for C:\x\src the folder becomes C:\x\src\. Without
                        // C:\x\src\SlaveConfigFile.escfg the root becomes C:\x, so
                        // C:\x\cfg\SlaveConfigFile.escfg is checked and, if present, C:\x\src\ is
                        // used as source folder.
                        string rootdir = dirname;
                        // A source folder given as "...\src" is stripped back to its root, so
                        // that "root\cfg\SlaveConfigFile.escfg" can be found and "root\src\"
                        // becomes the source folder.
                        string srcname = Path.DirectorySeparatorChar + "src" + Path.DirectorySeparatorChar;
                        if (rootdir.EndsWith(srcname))
                            rootdir = rootdir.Replace(srcname, "");
                        if (File.Exists(rootdir + @"\cfg\" + cfgname))
                        {
                            cfgfile = rootdir + @"\cfg\" + cfgname;
                            srcdir = rootdir + @"\src\";
                        }
                    }
                }
                if (string.IsNullOrEmpty(cfgfile))
                {
                    // A folder that matches neither layout is rejected here with its own message
                    // instead of reaching the generic not-found error below.
                    throw new FileNotFoundException("No slave configuration file found in selected folder");
                }
            }
            else if (File.Exists(prjsource))
            {
                
                //file selected
                _ProjectFile = string.Empty;
                // File case: _ProjectFile is reset first, and the extension decides the role of
                // the file. Only .esp makes it the project file, and other extensions apart from
                // .xml are read as configuration files without a project file. The checks are
                // case-sensitive, so .ESP counts as a configuration file.
                cfgfile = prjsource;
                srcdir = string.Empty;
                if (cfgfile.EndsWith(".xml"))
                {
                    // Clearing cfgfile sends an .xml selection to the FileNotFoundException
                    // further down.
                    cfgfile = string.Empty;
                }
                else if (cfgfile.EndsWith(".esp"))
                {
                    _ProjectFile = cfgfile;
                }
                // For a configuration file the source folder is guessed from its location; for a
                // project file srcdir stays empty.
                if (_ProjectFile.Equals(string.Empty))
                {
                    FileInfo fi = new FileInfo(prjsource);
                    // The file's own folder is the source folder when it holds .c files. Otherwise
                    // a folder ending in \cfg is swapped for \src, e.g. C:\x\cfg becomes C:\x\src,
                    // and that is kept only if it exists and holds .c files. In every other case
                    // srcdir ends up empty.
                    srcdir = fi.Directory.ToString();
                    // if the source folder doesn't contain any files
                    // try to find the source files
                    if (Directory.GetFiles(srcdir, "*.c").Length == 0)
                    {
                        if (srcdir.EndsWith(@"\cfg"))
                        {
                            srcdir = srcdir.Replace(@"\cfg", @"\src");
                            // A src folder that is missing or holds no C files is not used.
                            if (!Directory.Exists(srcdir) || Directory.GetFiles(srcdir, "*.c").Length == 0)
                            {
                                srcdir = string.Empty; // use the default...
                            }
                        }
                        else
                        {
                            srcdir = string.Empty; // use the default...
                        }

                    }
                }
            }
            // Whatever the source kind, the chosen configuration file must exist; an empty cfgfile
            // fails this check.
            if (File.Exists(cfgfile))
            {
                _ConfigFile = cfgfile;

                try
                {
                    // Errors while loading the XML are not handled here and reach the caller.
                    ConfigXmlDoc configXmlDoc = new ConfigXmlDoc(cfgfile);

                    // Only these two document element names are accepted; any other root throws
                    // FileLoadException below.
                    if (configXmlDoc.DocumentElement.Name == "SlaveCodeConfigurations" ||
                        configXmlDoc.DocumentElement.Name == "SlaveConfiguratorProject")
                    {
                        //Valid SSC File
                        XmlNode childnode = null;
                        // Fresh collections replace any earlier ones, so the file collection's
                        // handlers are attached again to the new instance. _SettingsMigration and
                        // _SettingGroupInfos are not recreated here.
                        _SlaveSettings = new SlaveSettingCollection();
                        _SettingConflicts = new SettingsConflictCollection();
                        _PredefinedConfigurations = new PredefConfigCollection();
                        _SlaveFiles = new SlaveFileCollection();
                        _SlaveFiles.FilePropertyChanged += new PropertyChangedEventHandler(File_PropertyChanged);
                        _SlaveFiles.CollectionChanged += _SlaveFiles_CollectionChanged; ;
                        _EsiFragments = new List<EsiFragment>();
                        _Applications = new SlaveApplicationCollection();

                        // Child elements are handled in document order, so an element can only use
                        // what earlier elements produced; for example, ESI fragments see only the
                        // settings read before them.
                        for (int i = 0; i < configXmlDoc.DocumentElement.ChildNodes.Count; i++)
                        {
                            childnode = configXmlDoc.DocumentElement.ChildNodes[i];
                            if (childnode.NodeType == XmlNodeType.Element)
                            {
                                switch (childnode.Name)
                                {
                                    case "Settings":
                                        // Every child of Settings must be a Setting element; any
                                        // other node, including a comment node, makes the whole
                                        // file invalid.
                                        foreach (XmlNode settingNode in childnode.ChildNodes)
                                        {
                                            if (settingNode.Name == "Setting")
                                            {
                                                SlaveSetting tempSetting = new SlaveSetting(this, settingNode);
                                                // Settings without a name are dropped silently and
                                                // get no change handler.
                                                if (!string.IsNullOrEmpty(tempSetting.Name))
                                                {
                                                    _SlaveSettings.Add(tempSetting);
                                                    tempSetting.PropertyChanged += SettingPropertyChangedHandler;
                                                }
                                            }
                                            else
                                            {
                                                throw new FileLoadException("File " + cfgfile + " is not a valid SSC Tool file." + Environment.NewLine +
                                                    "Invalid child element (" + settingNode.Name + ") in \"Settings\" node.");
                                            }
                                        }
                                        // A Settings element that yields no named setting makes
                                        // the load fail.
                                        if (_SlaveSettings == null || _SlaveSettings.Count == 0)
                                        {
                                            throw new XmlException("Failed to read settings from file(" + cfgfile + ")");
                                        }
                                        break;
                                    case "SettingConflicts":
                                        // Conflicts follow the same strict rule: only
                                        // SettingConflict children are allowed.
                                        foreach (XmlNode conflictNode in childnode.ChildNodes)
                                        {
                                            if (conflictNode.Name == "SettingConflict")
                                            {
                                                _SettingConflicts.Add(new SettingsConflict(this, conflictNode));
                                            }
                                            else
                                            {
                                                throw new FileLoadException("File " + cfgfile + " is not a valid SSC Tool file." + Environment.NewLine +
                                                    "Invalid child element (" + conflictNode.Name + ") in \"SettingConflicts\" node.");
                                            }
                                        }
                                        break;
                                    case "Configurations":
                                        // MinSSCVersion applies to every configuration in this
                                        // element. Without the attribute the version is reset to
                                        // null, so a later Configurations element without it
                                        // clears an earlier value.
                                        if (childnode.Attributes["MinSSCVersion"] != null)
                                        {
                                            _PredefConfigSscVersion = childnode.Attributes["MinSSCVersion"].Value;
                                        }
                                        else
                                        {
                                            _PredefConfigSscVersion = null;
                                        }
                                        foreach (XmlNode confignode in childnode.ChildNodes)
                                        {
                                            if (confignode.Name == "Configuration")
                                            {
                                                try
                                                {
                                                    // A configuration that fails to parse is logged and
                                                    // skipped, unlike invalid element names, which abort
                                                    // the load.
                                                    PredefConfig tempconfig = new PredefConfig(0, string.Empty, cfgfile, confignode, this, _PredefConfigSscVersion);
                                                    // Configurations taken from the configuration file
                                                    // itself are marked with Additional = false.
                                                    tempconfig.Additional = false;
                                                    _PredefinedConfigurations.Add(tempconfig);
                                                }
                                                catch (Exception e)
                                                {
                                                    ProjectLogger.AppendToLogger(LogLevel.Warning, "Failed to parse configuration Node. " + e);
                                                }
                                            }
                                            else
                                            {
                                                throw new FileLoadException("File " + cfgfile + " is not a valid SSC Tool file." + Environment.NewLine +
                                                   "Invalid child element (" + confignode.Name + ") in \"Configurations\" node.");
                                            }
                                        }
                                        break;
                                    case "Migrations":
                                        // Each Migrations element replaces the migration list; if
                                        // there are several, only the last one remains.
                                        _SettingsMigration = new SettingMigrationCollection(childnode);
                                        break;
                                    case "Files":
                                        foreach (XmlNode fileNode in childnode.ChildNodes)
                                        {
                                            if (fileNode.Name == "File")
                                            {
                                                // Files are resolved against srcdir, which is empty
                                                // for project files.
                                                SlaveFile file = new SlaveFile(fileNode, srcdir, false, false);
                                                // A file already in the collection, as decided by
                                                // Contains, is not added again. The log level tells
                                                // a duplicate user file (Info) from a duplicate SSC
                                                // file (Error).
                                                if (!_SlaveFiles.Contains(file))
                                                {

                                                    _SlaveFiles.Add(file);
                                                }
                                                else
                                                {
                                                    // check if the file was added manually
                                                    if (file.Flags.HasFlag(FileFlags.UserFile))
                                                    { 
                                                        ProjectLogger.AppendToLogger(LogLevel.Info, "The user file '"+file.Name + "' has already been added.");
                                                    }
                                                    else
                                                    {
                                                        ProjectLogger.AppendToLogger(LogLevel.Error, "The SSC file '" + file.Name + "' has already been added.");
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                throw new FileLoadException("File " + cfgfile + " is not a valid SSC Tool file." + Environment.NewLine +
                                                   "Invalid child element (" + fileNode.Name + ") in \"Files\" node.");
                                            }
                                        }
                                        break;
                                    case "ESI":
                                        // Each ESI element becomes one fragment, built against the
                                        // settings collected so far.
                                        _EsiFragments.Add(new EsiFragment(childnode, this._SlaveSettings));
                                        break;
                                    case "SettingNodes":
                                        { 
                                        // The group list is created on the first SettingNodes
                                        // element only, so several SettingNodes elements add to
                                        // the same list.
                                        if (_SettingGroupInfos == null)
                                        {
                                            _SettingGroupInfos = new SettingGroupInfoCollection();
                                        }
                                        foreach (XmlNode node in childnode.ChildNodes)
                                        {
                                            if (node.Name == "SettingNode")
                                            {
                                                SettingGroupInfo tempgpinf = new SettingGroupInfo();
                                                // An entry needs both a Path and an Advanced
                                                // attribute; without either it is dropped, and a
                                                // Path already in the list is not added twice.
                                                if (node.Attributes["Path"] != null)
                                                {
                                                    tempgpinf.Path = node.Attributes["Path"].Value;

                                                    if (node.Attributes["Advanced"] != null)
                                                    {
                                                        bool advanced = false;
                                                        // TryParse leaves advanced false when the text is
                                                        // not a boolean: TRUE gives true, but yes gives
                                                        // false.
                                                        bool.TryParse(node.Attributes["Advanced"].Value.ToLower(), out advanced);
                                                        tempgpinf.Advanced = advanced;

                                                        if (!_SettingGroupInfos.Contains(tempgpinf.Path))
                                                        {
                                                            _SettingGroupInfos.Add(tempgpinf);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                              
                                            break;
                                        }
                                    case "Applications":
                                        // Problems inside Applications are logged and skip only
                                        // the affected application, unlike the sections above,
                                        // which throw.
                                        foreach (XmlNode appNode in childnode.ChildNodes)
                                        {
                                            if (appNode.Name != "Application")
                                            {
                                                ProjectLogger.AppendToLogger(LogLevel.Error, "Invalild child element in 'Applications' element.");
                                                continue;                  
                                            }
                                            // The object dictionary is expected at Dict/Dictionary
                                            // below the Application element; without it the
                                            // application is skipped.
                                            XmlNode dictNode = appNode.SelectSingleNode("Dict/Dictionary");
                                            if (dictNode == null)
                                            {
                                                ProjectLogger.AppendToLogger(LogLevel.Error, "Failed to get Dictionary element.");
                                                continue;                  
                                            }


                                            ObjectInfoCollection objColl = null;
                                            try
                                            {
                                                objColl = EsiFileHandler.ParseDictionaryElement(dictNode);
                                            }
                                            catch(Exception ex)
                                            { 
                                                ProjectLogger.AppendToLogger(LogLevel.Error, "Failed to parse the  Dictionary element. "+ex.Message);                
                                                continue;                  
                                            } 

                                          // evaluate the application settings
                                            foreach(XmlAttribute attr in appNode.Attributes)
                                            {
                                                // Name is read later, when the application is built.
                                                // The four profile and increment attributes must
                                                // parse as UInt16; otherwise the error is logged and
                                                // the property is left unchanged. Any other
                                                // attribute is logged as an error and ignored.
                                                switch (attr.Name)
                                                {
                                                    case "Name":
                                                        break;
                                                    case "DeviceProfile":
                                                        // value is declared in this case section and reused
                                                        // by the later ones, since all sections of a switch
                                                        // share one scope; each TryParse assigns it before
                                                        // it is read.
                                                        UInt16 value;
                                                        // Plain decimal text from 0 to 65535 is accepted,
                                                        // e.g. 5001; hex text such as 0x1389, negative
                                                        // numbers and 70000 fail and are only logged.
                                                        if (UInt16.TryParse(attr.Value, out value))
                                                        {
                                                           objColl.DeviceProfile = value;                                                           
                                                        }
                                                        else
                                                        {
                                                            ProjectLogger.AppendToLogger(LogLevel.Error, string.Format("Failed to convert '{0}' ({1}) to Uint16", attr.Value, attr.Name));                
                                                        }
                                                  break;
                                                    
                                                    case "ModuleProfile":
                                                        if (UInt16.TryParse(attr.Value, out value))
                                                        {
                                                            objColl.ModuleProfile = value;                                                           
                                                        }
                                                        else
                                                        {
                                                            ProjectLogger.AppendToLogger(LogLevel.Error, string.Format("Failed to convert '{0}' ({1}) to Uint16", attr.Value, attr.Name));                
                                                        }
                                                  break;
                                                   
                                                    case "ObjectIndexIncrement":
                                                        if (UInt16.TryParse(attr.Value, out value))
                                                        {
                                                            objColl.ObjectIndexIncrement = value;                                                           
                                                        }
                                                        else
                                                        {
                                                            ProjectLogger.AppendToLogger(LogLevel.Error, string.Format("Failed to convert '{0}' ({1}) to Uint16", attr.Value, attr.Name));                
                                                        }
                                                  break;

                                                    case "PdoMappingObjectIndexIncrement":
                                                        if (UInt16.TryParse(attr.Value, out value))
                                                        {
                                                            objColl.PdoMappingObjectIndexIncrement = value;                                                           
                                                        }
                                                        else
                                                        {
                                                            ProjectLogger.AppendToLogger(LogLevel.Error, string.Format("Failed to convert '{0}' ({1}) to Uint16", attr.Value, attr.Name));                
                                                        }
                                                        break;

                                                    default:
                                                        ProjectLogger.AppendToLogger(LogLevel.Error, string.Format("Unknown application attribute '{0}'", attr.Name)); 
                                                    break;
                                                  }
                                            }

                                            try
                                            {
                                                // A missing Name attribute throws here; the catch
                                                // logs it and the application is skipped.
                                                Applications.Add(new SlaveApplication(appNode.Attributes["Name"].Value, objColl));
                                            }
                                            catch
                                            {
                                                ProjectLogger.AppendToLogger(LogLevel.Error, "Failed to create slave application instance.");                
                                                continue;
                                            }
                                        }
                            
                                        // Assigning SelectedApplication runs its setter, including
                                        // ReloadApplicationFiles, so the selection is applied only
                                        // after all applications of this element are in the
                                        // collection.
                                        if (childnode.Attributes["SelectedApplication"] != null)
                                        {
                                            SelectedApplication = childnode.Attributes["SelectedApplication"].Value;
                                        } 
                                        break;
                                } 
                            }
                            else if (childnode.NodeType == XmlNodeType.Comment)
                            {
                                // A comment directly under the document element becomes the
                                // configuration file comment; with several, the last one wins.
                                _ConfigFileComment = childnode.InnerText;
                            }
                        }
                    }
                    else
                    {
                        throw new FileLoadException("File " + cfgfile + " is not a valid SSC Tool file." + Environment.NewLine +
                            "Invalid document element.");
                    }
                    // Versions are taken from ConfigXmlDoc after parsing. The output folders are
                    // read as stored, so SourceCodeOutputDir keeps its relative form until the
                    // getter resolves it.
                    _BasicSscVersion = configXmlDoc.SSCVersion;
                    _ConfigFileVersion = configXmlDoc.FileVersion;
                    if (configXmlDoc.DocumentElement != null)
                    {
                        XmlAttribute outputDir = configXmlDoc.DocumentElement.Attributes["SourceCodeOutputDir"];
                        if (outputDir != null)
                        {
                            _SourceCodeOutputDir = outputDir.Value;
                        }
                        outputDir = configXmlDoc.DocumentElement.Attributes["EsiOutputDir"];
                        if (outputDir != null)
                        {
                            _EsiOutputDir = outputDir.Value;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            else
            {
                throw new FileNotFoundException("Config file \"" + cfgfile + "\" not found");
            }
            // Makes _isSaved match whether a project file was loaded, and raises ProjectSaved only
            // when that changes. Loading an .esp with _isSaved false gives false == false, so it
            // becomes true. Loading an .escfg with _isSaved true gives true == true, so it becomes
            // false.
            if (_isSaved == string.IsNullOrEmpty(_ProjectFile))
            {
                _isSaved = !string.IsNullOrEmpty(_ProjectFile);
                OnPropertyChanged("ProjectSaved");
            }
            return retSuccess;
        }
        /// <summary>
        /// Deletes all current project settings
        /// </summary>
        private void ClearCurrentProject()
        {
            // Resets to an empty project that counts as saved, without raising ProjectSaved.
            // Existing collections are cleared rather than replaced, so references returned
            // earlier still point at this project's collections. Handlers are attached only when a
            // collection is newly created, so they are not attached twice.
            _isSaved = true;
            _BasicSscVersion = string.Empty;
            _ConfigFile = string.Empty;
            _ConfigFileVersion = string.Empty;
            _ProjectFile = string.Empty;
            _EsiOutputDir = string.Empty;
            _SourceCodeOutputDir = string.Empty;

            //make sure that some object exist
            if (_SettingConflicts == null)
            {
                _SettingConflicts = new SettingsConflictCollection();
            }
            else
            {
                _SettingConflicts.Clear();
            }
            if (_SlaveFiles == null)
            {
                _SlaveFiles = new SlaveFileCollection();
                _SlaveFiles.FilePropertyChanged += new PropertyChangedEventHandler(File_PropertyChanged);
                _SlaveFiles.CollectionChanged += _SlaveFiles_CollectionChanged;
            }
            else
            {
                _SlaveFiles.Clear();
            }
            if (_SlaveSettings == null)
            {
                _SlaveSettings = new SlaveSettingCollection(); 
            }
            else
            {
                _SlaveSettings.Clear();
            }
            if (_SettingsMigration != null)
            {
                _SettingsMigration.Clear();
            }
            if (_EsiFragments == null)
            {
                _EsiFragments = new List<EsiFragment>();
            }
            else
            {
                _EsiFragments.Clear();
            }
            _ConfigFileComment = string.Empty;
            _PredefConfigSscVersion = null;
            // The group list is the one collection here that is replaced by a new instance instead
            // of being cleared.
            _SettingGroupInfos = new SettingGroupInfoCollection();

            if (_Applications == null)
            {
                _Applications =  new SlaveApplicationCollection();
            }
            else
            {
                _Applications.Clear();
            }

        }

        /// <summary>
        /// Invokes ProjectPropertyChanged event
        /// </summary>
        /// <param name="property"></param>
        private void OnPropertyChanged(string property)
        {
            // Raises ProjectPropertyChanged with this project as sender; the names used in this
            // class are ProjectSaved and Settings.
            if (ProjectPropertyChanged != null)
            {
                ProjectPropertyChanged.Invoke(this, new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// Get the sscversion of the passed project
        /// </summary>
        /// <param name="projectsource"></param>
        /// <returns></returns>
        public static Version GetSscVersion(string projectsource)
        {
            // Reads only the SSCVersion attribute of a .esp or .escfg file, without building a
            // project. It returns null for a missing file, another extension (compared
            // case-sensitively), an unknown document element, a missing attribute or text that
            // Version cannot parse. Errors while loading the XML itself are not caught.
            if (!File.Exists(projectsource))
            {
                return null;
            }
            string ext = Path.GetExtension(projectsource);
            if (ext != ".esp" && ext != ".escfg")
            {
                return null;
            }
            ConfigXmlDoc configXmlDoc = new ConfigXmlDoc(projectsource);
            if (configXmlDoc.DocumentElement.Name == "SlaveCodeConfigurations" ||
                configXmlDoc.DocumentElement.Name == "SlaveConfiguratorProject")
            {
                if (configXmlDoc.DocumentElement.Attributes["SSCVersion"] != null)
                {
                    try
                    {
                        // Version needs two to four numeric parts: 5.12 parses, while 5 or 5.x
                        // throw and end in null.
                        return new Version(configXmlDoc.DocumentElement.Attributes["SSCVersion"].Value);
                    }
                    catch
                    { }
                }
            }
            return null;
        }
        /// <summary>
        /// Get the ET9300 tool version of the passed project
        /// </summary>
        /// <param name="projectsource"></param>
        /// <returns></returns>
        public static Version GetToolVersion(string projectsource)
        {
            // Same checks as GetSscVersion, applied to the ToolVersion attribute that
            // CreateConfiguratorFile writes from the assembly version.
            if (!File.Exists(projectsource))
            {
                return null;
            }
            string ext = Path.GetExtension(projectsource);
            if (ext != ".esp" && ext != ".escfg")
            {
                return null;
            }
            ConfigXmlDoc configXmlDoc = new ConfigXmlDoc(projectsource);
            if (configXmlDoc.DocumentElement.Name == "SlaveCodeConfigurations" ||
                configXmlDoc.DocumentElement.Name == "SlaveConfiguratorProject")
            {
                if (configXmlDoc.DocumentElement.Attributes["ToolVersion"] != null)
                {
                    try
                    {
                        return new Version(configXmlDoc.DocumentElement.Attributes["ToolVersion"].Value);
                    }
                    catch
                    { }
                }
            }
            return null;
        }

        /// <summary>
        /// Invoke the progress changed event
        /// </summary>
        /// <param name="cur"></param>
        /// <param name="max"></param>
        /// <param name="text"></param>
        private void OnProgressChanged(int cur, int max, string text)
        {
            // The handler is called only when one is attached, so callers need no null check.
            if (ProgressChanged != null)
            {
                ProgressChanged(cur, max, text);
            }
        }

        public void Save()
        {
            // Saves to the current project file; throws ArgumentNullException when the project has
            // no project file yet.
            Save(string.Empty);
        }

        /// <summary> 
        /// Save project to the given filename/folder
        /// </summary>
        /// <param name="DstFile">
        /// Destination filename/folder
        /// </param>
        public void Save(string DstFile)
        {
            // An empty destination means the current project file; if DstFile is still empty after
            // this, no file is known at all.
            if (string.IsNullOrEmpty(DstFile))
            {
                DstFile = _ProjectFile;
            }
            if (string.IsNullOrEmpty(DstFile))
            {
                throw new ArgumentNullException("Save Project failed no file is specified");
            }
            // If CreateConfiguratorFile throws, _ProjectFile and the saved flag stay as they were.
            // When it returns, the destination becomes the project file, and SourceCodeOutputDir
            // reads resolve against its folder from then on.
            bool bSuccess = CreateConfiguratorFile(DstFile, false);
            _ProjectFile = DstFile;
            _isSaved = true;
            // ProjectSaved is raised on every save, even if the project was already marked saved.
            OnPropertyChanged("ProjectSaved");
        
        }




        /// <summary>
        /// Create a new xsscml file
        /// </summary>
        /// <param name="dstfile"></param>
        /// <param name="bCfgfile"></param>
        private bool CreateConfiguratorFile(string dstfile, bool bCfgfile)
        {
            // Builds the project XML in memory and writes it with WriteConfiguratorFile. The
            // document element is SlaveConfiguratorProject, with the tool and SSC versions and
            // optional output folders, followed by SettingNodes, Settings, SettingConflicts,
            // Files, Applications and the ESI fragments. Any element that cannot be created throws
            // XmlException before anything is written.
            ConfigXmlDoc configDoc = new ConfigXmlDoc();
            //create a xml declaration
            XmlDeclaration declaration = configDoc.CreateXmlDeclaration("1.0", null, null);
            configDoc.AppendChild(declaration);
            XmlElement childelement = null;
            XmlAttribute attribute = null;

            // With bCfgfile set, the method returns false right after the declaration, before any
            // element is added or written.
            if (bCfgfile)
            {
                return false;
            }
            else
            {
                childelement = configDoc.CreateElement("SlaveConfiguratorProject");
                attribute = configDoc.CreateAttribute("ToolVersion");
                // ToolVersion comes from the running assembly; GetToolVersion reads it back.
                attribute.Value = AssemblyInfo.AssemblyVersion;
                childelement.Attributes.Append(attribute);
                attribute = configDoc.CreateAttribute("SSCVersion");
                attribute.Value = _BasicSscVersion;
                childelement.Attributes.Append(attribute);
                // Output folders are written only when set. SourceCodeOutputDir is written in its
                // stored form, which is relative to the project folder when a project file existed
                // at the time it was set.
                if (!string.IsNullOrEmpty(_SourceCodeOutputDir))
                {
                    attribute = configDoc.CreateAttribute("SourceCodeOutputDir");
                    attribute.Value = _SourceCodeOutputDir;
                    childelement.Attributes.Append(attribute);
                }
                if (!string.IsNullOrEmpty(_EsiOutputDir))
                {
                    attribute = configDoc.CreateAttribute("EsiOutputDir");
                    attribute.Value = _EsiOutputDir;
                    childelement.Attributes.Append(attribute);
                }
            }
            configDoc.AppendChild(childelement);

            List<string> GroupToInc = new List<string>();
            XmlNode parentnode = configDoc.CreateNode(XmlNodeType.Element, "SettingNodes", null);
            // Without group entries, one SettingNode is made for each distinct NodePath, in the
            // order the settings first use it. Settings with paths A, A, B give two nodes, A then
            // B, with no Advanced attribute.
            if (_SettingGroupInfos == null || _SettingGroupInfos.Count == 0)
            {
                foreach (SlaveSetting setting in _SlaveSettings)
                {
                    if (!GroupToInc.Contains(setting.NodePath))
                    {
                        GroupToInc.Add(setting.NodePath);

                        attribute = configDoc.CreateAttribute("Path");
                        attribute.Value = setting.NodePath;
                        XmlNode child = configDoc.CreateNode(XmlNodeType.Element, "SettingNode", null);
                        child.Attributes.Append(attribute);
                        attribute = configDoc.CreateAttribute("ControlType");
                        attribute.Value = "SettingControl";
                        child.Attributes.Append(attribute);
                        parentnode.AppendChild(child);
                    }
                }
            }
            else
            {
                // With group entries, each one is written with its Advanced flag as True or False,
                // which CreateProject reads back case-insensitively.
                foreach (SettingGroupInfo gpinf in _SettingGroupInfos)
                {
                    GroupToInc.Add(gpinf.Path);

                    attribute = configDoc.CreateAttribute("Path");
                    attribute.Value = gpinf.Path;
                    XmlNode child = configDoc.CreateNode(XmlNodeType.Element, "SettingNode", null);
                    child.Attributes.Append(attribute);
                    attribute = configDoc.CreateAttribute("ControlType");
                    attribute.Value = "SettingControl";
                    child.Attributes.Append(attribute);

                    attribute = configDoc.CreateAttribute("Advanced");
                    attribute.Value = gpinf.Advanced.ToString();
                    child.Attributes.Append(attribute);

                    parentnode.AppendChild(child);
                }
            }

            // A project with no settings and no group entries cannot be saved.
            if (GroupToInc.Count > 0)
            {
                childelement.AppendChild(parentnode);
            }
            else
            {
                throw new XmlException("Failed to create \"Setting Node\" element");
            }

            //Save settings
            parentnode = configDoc.CreateNode(XmlNodeType.Element, "Settings", null);
            childelement.AppendChild(parentnode);
            // Each setting writes its own element; a false return aborts the save.
            foreach (SlaveSetting s in _SlaveSettings)
            {
                if (!s.CreateXmlElemet(parentnode, bCfgfile))
                {
                    throw new XmlException("Failed to create \"Setting\" element");
                }
            }
            //Save Migrations
            if (bCfgfile && _SettingsMigration != null)
            {
                parentnode = configDoc.CreateNode(XmlNodeType.Element, "Migrations", null);
                childelement.AppendChild(parentnode);
                foreach (SettingMigration m in _SettingsMigration)
                {
                    if (!m.CreateXmlElemet(parentnode))
                    {
                        throw new XmlException("Failed to create \"Migration\" element");
                    }
                }
            }
            //Save Conflicts
            parentnode = configDoc.CreateNode(XmlNodeType.Element, "SettingConflicts", null);
            childelement.AppendChild(parentnode);
            // The SettingConflicts element is written even when the list is empty.
            foreach (SettingsConflict con in _SettingConflicts)
            {
                if (!con.CreateXmlElemet(parentnode))
                {
                    throw new XmlException("Failed to create \"Conflict\" element");
                }
            }
            if (bCfgfile)
            {
                //Save Configurations
                parentnode = configDoc.CreateNode(XmlNodeType.Element, "Configurations", null);
                if (!string.IsNullOrEmpty(_PredefConfigSscVersion))
                {
                    attribute = configDoc.CreateAttribute("MinSSCVersion");
                    attribute.Value = _PredefConfigSscVersion;
                    parentnode.Attributes.Append(attribute);
                }
                childelement.AppendChild(parentnode);
                foreach (PredefConfig config in Configurations)
                {
                    // Only configurations whose VendorID is one of the two vendor codes in
                    // ProductCode and that carry no additional file references are written.
                    if ((config.VendorID == (uint)ProductCode.PrivalixAutomationGmbH || config.VendorID == (uint)ProductCode.PrivalixAutomationGmbHDevKit)
                        && (config.AdditionalFileReferences == null || config.AdditionalFileReferences.Count == 0))
                    {
                        if (!config.CreateXmlElemet(parentnode))
                        {
                            throw new XmlException("Failed to create \"Configuration\" element");
                        }
                    }
                }
            }

            //Save files
            // Files come before the applications: selecting the application while the project is
            // read keeps the application .c and .h files already read and only regenerates the
            // object header.
            parentnode = configDoc.CreateNode(XmlNodeType.Element, "Files", null);
            childelement.AppendChild(parentnode);
            foreach (SlaveFile file in _SlaveFiles)
            {
                // The second argument is true when a project file is written.
                if (!file.CreateXmlElement(parentnode, !bCfgfile))
                {
                    throw new XmlException("Failed to create \"File\" element");
                }
            }

            // For a project, the Applications element appears only when an application is
            // selected, and it then holds that application alone, together with the
            // SelectedApplication attribute.
            if (bCfgfile || !string.IsNullOrEmpty(SelectedApplication))
            {
                //Save Applications
                parentnode = configDoc.CreateNode(XmlNodeType.Element, "Applications", null);
                childelement.AppendChild(parentnode);

                if (!bCfgfile &&  !string.IsNullOrEmpty(SelectedApplication))
                {
                    attribute = configDoc.CreateAttribute("SelectedApplication");
                    attribute.Value = SelectedApplication;
                    parentnode.Attributes.Append(attribute);
                }
                foreach (SlaveApplication app in Applications)
                {
                    if (bCfgfile || SelectedApplication == app.ApplicationName)
                    {
                        if (!app.CreateXmlElemet(parentnode))
                        {
                            throw new XmlException("Failed to create \"Application\" element");
                        }
                    }
                }
            }

            // ESI fragments are written after Settings, so on reload each fragment is built when
            // the settings are already present.
            foreach (EsiFragment fragment in _EsiFragments)
            {
                fragment.CreateXmlElement(childelement);
            }

            //Create the Filemanager file (xml) 
            configDoc.WriteConfiguratorFile(dstfile);

            return true; 
        }
        /// <summary>
        /// Eventhandler that is called if a setting value is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Setting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes of a SlaveSetting matter here; changes to other properties are
            // ignored.
            if (sender is SlaveSetting && e.PropertyName.Equals("Value"))
            {
                // The guard raises ProjectSaved only for the first value change after a save, not
                // for every edit.
                if (ProjectSaved)
                    ProjectSaved = false;
                for (int i = 0; i < _SlaveSettings.Count; i++)
                {
                    // The setting that changed is skipped by name, so it is not recalculated from
                    // its own new value.
                    if (((SlaveSetting)sender).Name == SlaveSettings[i].Name)
                        continue;
                    // Read-only settings are recalculated in every case, and other settings only
                    // when there are no options or DependentSettingChangeBehaviour is ApplyAll.
                    // With any other behaviour, an editable setting keeps its value after a change
                    // elsewhere.
                    if (SlaveSettings[i].Flags.bReadOnly == Tristate.True ||
                        Options == null ||
                        Options.DependentSettingChangeBehaviour == DependentSettingChange.ApplyAll)
                    {
                        SlaveSettings[i].CalculateValue(null, _SlaveSettings.DefineCollection, true);
                    }
                }
                // Settings is raised once per value change, after all recalculations are done.
                OnPropertyChanged("Settings");
            }
        }
        /// <summary>
        /// Eventhandler that is called if a property of a file was changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void File_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A Content change also tells the user that the file was reloaded; the saved flag is
            // cleared for any file property change.
            if (sender is SlaveFile && e.PropertyName.Equals("Content"))
            {
                SendUserInformation(((SlaveFile)sender).Name + " reloaded", System.Drawing.SystemColors.Control);
            }
            // Unlike Setting_PropertyChanged there is no guard, so ProjectSaved is raised on every
            // file property change.
            ProjectSaved = false;
        }
        /// <summary>
        /// Eventhandler that is called, if a file was added or removed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _SlaveFiles_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Adding or removing a file marks the project unsaved; CreateProject and
            // ClearCurrentProject attach this handler to each file collection they create.
            ProjectSaved = false;
        }

        #region Esi Fragments
        /// <summary>
        /// Merges fragments one by one in list order; a null list is ignored. An exception from
        /// AddESIFragment stops the loop, leaving the earlier fragments merged.
        /// </summary>
        internal void AddESIFragments(List<EsiFragment> esifragments)
        {
            if (esifragments != null)
            {
                for (int index = 0; index < esifragments.Count; index++)
                {
                    AddESIFragment(esifragments[index]);
                }
            }
        }

        /// <summary>
        /// A fragment replaces an existing one only when the paths match, the first XML values
        /// compare equal through IsFragmentEqual and the existing fragment is not user-defined; in
        /// every other case it is appended.
        /// </summary>
        private void AddESIFragment(EsiFragment fragment)
        {
            bool found = false;
            for (int i = 0; i < _EsiFragments.Count; i++)
            {
                if (_EsiFragments[i].Path == fragment.Path)
                {
                    // For a matching path, both fragments must have at least one fragment value
                    // with at least one XML value, since only the first of each is compared.
                    // Otherwise the error is logged and XmlException is thrown.
                    if (_EsiFragments[i].FragmentValues.Count == 0 || _EsiFragments[i].FragmentValues[0].XmlValues.Count == 0)
                    {
                        OnDumpToLogStream(LogLevel.Error, "ESI fragment " + _EsiFragments[i].Path + "doesn't include Xml values");
                        throw new XmlException("ESI fragment " + _EsiFragments[i].Path + "doesn't include Xml values");
                    }
                    if (fragment.FragmentValues.Count == 0 || fragment.FragmentValues[0].XmlValues.Count == 0)
                    {
                        OnDumpToLogStream(LogLevel.Error, "ESI fragment " + fragment.Path + "doesn't include Xml values");
                        throw new XmlException("ESI fragment " + fragment.Path + "doesn't include Xml values");
                    }
                    //continue if esi fragment with same xmlelement was not usr defined
                    if (IsFragmentEqual(_EsiFragments[i].FragmentValues[0].XmlValues[0], fragment.FragmentValues[0].XmlValues[0]) && !_EsiFragments[i].bUserFragment)
                    {
                        // The first replaceable match is overwritten in place, keeping its
                        // position, and the search stops.
                        _EsiFragments[i] = fragment;
                        found = true;
                        break;
                    }
                }
            }
            // No replaceable match: a same-path fragment whose first XML value differs, or that is
            // user-defined, stays, and the new one is added alongside it.
            if (!found)
            {
                //if we have found no equal esi fragment add the fragment.s
                _EsiFragments.Add(fragment);
            }
        }


        #endregion

        #endregion
    }
}
