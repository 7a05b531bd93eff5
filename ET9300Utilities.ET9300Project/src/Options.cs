namespace ET9300Utilities.ET9300Project
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Reflection;
	using System.Xml;
	using ET9300Utilities.ET9300Project;

	/// <summary>
	/// Options File Class which contains items which are neither saved in the project file nor in the XML configuration file.
	/// </summary>
	public class Options : ET9300Utilities.ET9300Project.AdminInstanceCheck
	{
		private string _OptionFile = string.Empty;
		private System.Version _Version;
		private bool _OpenLastProjectOnStartup = true;
		private string _LastUsedProject = string.Empty;
		private bool _CheckForSscUpdateBeforeNewProject = false;
		private bool _ShowAdvancedSettings = false;
		private bool _ShowReadOnlySettings = false;
		private bool _BlockMismatchingValues = true;
		private DependentSettingChange _DependentSettingChangeBehaviour = DependentSettingChange.ApplyAll;
		private bool _AddDeleteComment = false;
		private bool _CreateDocumentation = false;
		private string _DoxygenPath = string.Empty;
		private string _GraphVizPath = string.Empty;
		private string _HtmlHelpWorkshopPath = string.Empty;
		private string _UserDoxygenConfigFile = string.Empty;
		private bool _CreateDeviceDescription = true;
		private string _LastProjectFolder = string.Empty;
		private bool _AutoUpdateLoadedProjects = true;
		private List<string> _ExternalConfigurationFiles = new List<string>();
		private string _VendorName = string.Empty;
		private uint _VendorID = 0;
		private ConfigurationLinkCollection _ConfigLinks = null;

		/// <summary>
		/// Event, which will be triggered when an option has been changed.
		/// </summary>
		public event OptionChangedEventHandler OptionChanged;

		#region Properties

		/// <summary>
		/// Gets or sets the option file.
		/// </summary>
		/// <value>The option file.</value>
		public string OptionFile
		{
			get
			{
				return this._OptionFile;
			}
			set
			{
				this._OptionFile = value;
			}

		}

		/// <summary>
		/// Gets the version of the options file.
		/// </summary>
		public Version Version
		{
			get
			{
				return this._Version;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [open last project on startup].
		/// </summary>
		/// <value>
		/// <c>true</c> if [open last project on startup]; otherwise, <c>false</c>.
		/// </value>
		public bool OpenLastProjectOnStartup
		{
			get
			{
				return this._OpenLastProjectOnStartup;
			}
			set
			{
				if (this._OpenLastProjectOnStartup != value)
				{
					this._OpenLastProjectOnStartup = value;
					this.OnOptionchanged("OpenLastProjectOnStartup");
				}
			}
		}

		/// <summary>
		/// Gets or sets the last used project.
		/// </summary>
		/// <value>the name of the last used project.</value>
		public string LastUsedProject
		{
			get
			{
				return this._LastUsedProject;
			}
			set
			{
				if (this._LastUsedProject != value)
				{
					this._LastUsedProject = value;
					this.OnOptionchanged("LastUsedProject");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether ET9300 Utilities should check the Script Sequencer network for software updates before a new project will created.
		/// </summary>
		/// <value>
		/// <c>true</c> if ET9300 Utilities should check the Script Sequencer network for software updates; otherwise, <c>false</c>.
		/// </value>
		public bool CheckForSscUpdateBeforeNewProject
		{
			get
			{
				return this._CheckForSscUpdateBeforeNewProject;
			}
			set
			{
				if (this._CheckForSscUpdateBeforeNewProject != value)
				{
					this._CheckForSscUpdateBeforeNewProject = value;
					this.OnOptionchanged("CheckForSscUpdateBeforeNewProject");
				}
			}
		}


		/// <summary>
		/// Gets or sets a value indicatiing whether advanced features shall displayed.
		/// </summary>
		/// <value>
		/// <c>true</c> if Advanced Settings shall be shown; otherwise, <c>false</c>.
		/// </value>
		public bool ShowAdvancedSettings
		{
			get
			{
				return this._ShowAdvancedSettings;
			}
			set
			{
				if (this._ShowAdvancedSettings != value)
				{
					this._ShowAdvancedSettings = value;
					this.OnOptionchanged("ShowAdvancedSettings");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicatiing whether ReadOnly settings shall displayed.
		/// </summary>
		/// <value>
		/// <c>true</c> if ReadOnly Settings shall be shown; otherwise, <c>false</c>.
		/// </value>
		public bool ShowReadOnlySettings
		{
			get
			{
				return this._ShowReadOnlySettings;
			}
			set
			{
				if (this._ShowReadOnlySettings != value)
				{
					this._ShowReadOnlySettings = value;
					this.OnOptionchanged("ShowReadOnlySettings");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether ET9300 Utilities should block setting different values of two settings which shall have the same value.
		/// </summary>
		/// <value>
		/// <c>true</c> if ET9300 Utilities shall block mismatching values; otherwise, <c>false</c>.
		/// </value>
		public bool BlockMismatchingValues
		{
			get
			{
				return this._BlockMismatchingValues;
			}
			set
			{
				if (this._BlockMismatchingValues != value)
				{
					this._BlockMismatchingValues = value;
					this.OnOptionchanged("BlockMismatchingValues");
				}
			}
		}

		/// <summary>
		/// Gets or sets the dependent setting change behaviour.
		/// </summary>
		/// <value>The dependent setting change behaviour.</value>
		public DependentSettingChange DependentSettingChangeBehaviour
		{
			get
			{
				return this._DependentSettingChangeBehaviour;
			}
			set
			{
				if (this._DependentSettingChangeBehaviour != value)
				{
					this._DependentSettingChangeBehaviour = value;
					this.OnOptionchanged("DependentSettingChangeBehaviour");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether ET9300 Utilities shall add a comment where a setting has been changed.
		/// </summary>
		/// <value>
		/// <c>true</c> if a comment shall be added; otherwise, <c>false</c>.
		/// </value>
		public bool AddDeleteComment
		{
			get
			{
				return this._AddDeleteComment;
			}
			set
			{
				if (this._AddDeleteComment != value)
				{
					this._AddDeleteComment = value;
					this.OnOptionchanged("AddDeleteComment");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether ET9300 Utilities shall create documnetation after generating new project files.
		/// </summary>
		/// <value>
		/// <c>true</c> if ET9300 Utilities shall create documentation; otherwise, <c>false</c>.
		/// </value>
		public bool CreateDocumentation
		{
			get
			{
				return this._CreateDocumentation;
			}
			set
			{
				if (this._CreateDocumentation != value)
				{
					this._CreateDocumentation = value;
					this.OnOptionchanged("CreateDocumentation");
				}
			}
		}

		/// <summary>
		/// Gets or sets the filename of doxygen.
		/// </summary>
		/// <value>The doxygen path (file name).</value>
		public string DoxygenPath
		{
			get
			{
				return this._DoxygenPath;
			}
			set
			{
				if (this._DoxygenPath != value)
				{
					this._DoxygenPath = value;
					this.OnOptionchanged("DoxygenPath");
				}
			}
		}

		/// <summary>
		/// Gets or sets the path of GraphViz.
		/// </summary>
		/// <value>The graph viz path.</value>
		public string GraphVizPath
		{
			get
			{
				return this._GraphVizPath;
			}
			set
			{
				if (this._GraphVizPath != value)
				{
					this._GraphVizPath = value;
					this.OnOptionchanged("GraphVizPath");
				}
			}
		}

		/// <summary>
		/// Gets or sets the HTML help workshop path.
		/// </summary>
		/// <value>The HTML help workshop path.</value>
		public string HtmlHelpWorkshopPath
		{
			get
			{
				return this._HtmlHelpWorkshopPath;
			}
			set
			{
				if (this._HtmlHelpWorkshopPath != value)
				{
					this._HtmlHelpWorkshopPath = value;
					this.OnOptionchanged("HtmlHelpWorkshopPath");
				}
			}
		}

		/// <summary>
		/// Gets or sets the user doxygen configuration file.
		/// </summary>
		/// <value>The user doxygen configuration file.</value>
		public string UserDoxygenConfigFile
		{
			get
			{
				return this._UserDoxygenConfigFile;
			}
			set
			{
				if (this._UserDoxygenConfigFile != value)
				{
					this._UserDoxygenConfigFile = value;
					this.OnOptionchanged("UserDoxygenConfigFile");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [create device description].
		/// </summary>
		/// <value>
		/// <c>true</c> if[create device description]; otherwise, <c>false</c>.
		/// </value>
		public bool CreateDeviceDescription
		{
			get
			{
				return this._CreateDeviceDescription;
			}
			set
			{
				if (this._CreateDeviceDescription != value)
				{
					this._CreateDeviceDescription = value;
					this.OnOptionchanged("CreateDeviceDescription");
				}
			}
		}

		/// <summary>
		/// Gets or sets the folder of the last project.
		/// </summary>
		/// <value>The last project folder.</value>
		public string LastProjectFolder
		{
			get
			{
				return this._LastProjectFolder;
			}
			set
			{
				if (this._LastProjectFolder != value)
				{
					this._LastProjectFolder = value;
					this.OnOptionchanged("LastProjectFolder");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [automatic update loaded projects].
		/// </summary>
		/// <value>
		/// <c>true</c> if [automatic update loaded projects]; otherwise, <c>false</c>.
		/// </value>
		public bool AutoUpdateLoadedProjects
		{
			get
			{
				return this._AutoUpdateLoadedProjects;
			}
			set
			{
				if (this._AutoUpdateLoadedProjects != value)
				{
					this._AutoUpdateLoadedProjects = value;
					this.OnOptionchanged("AutoUpdateLoadedProjects");
				}
			}
		}

		/// <summary>
		/// Gets or sets the external configuration files.
		/// </summary>
		/// <value>The external configuration files.</value>
		public List<string> ExternalConfigurationFiles
		{
			get
			{
				return this._ExternalConfigurationFiles;
			}
			set
			{
				this._ExternalConfigurationFiles = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the vendor.
		/// </summary>
		/// <value>The name of the vendor.</value>
		public string VendorName
		{
			get
			{
				return this._VendorName;
			}
			set
			{
				if (this._VendorName != value)
				{
					this._VendorName = value;
					this.OnOptionchanged("VendorName");
				}
			}
		}

		/// <summary>
		/// Gets or sets the vendor ID.
		/// </summary>
		/// <value>The vendor ID.</value>
		public uint VendorID
		{
			get
			{
				return this._VendorID;
			}
			set
			{
				if (this._VendorID != value)
				{
					this._VendorID = value;
					this.OnOptionchanged("VendorID");
				}
			}
		}

		/// <summary>
		/// Gets or sets the configuration links.
		/// </summary>
		public ConfigurationLinkCollection ConfigLinks
		{
			get
			{
				return this._ConfigLinks;
			}
			set
			{
				this._ConfigLinks = value;
			}
		}

		#endregion

		#region Standard Function

		/// <summary>
		/// Raises the option changed.
		/// </summary>
		/// <param name="OptionName">Name of the option.</param>
		private void OnOptionchanged(string OptionName)
		{
			// Raises OptionChanged only when a handler is attached. Setters call this only when
			// the value actually changes.
			if (this.OptionChanged != null)
			{
				this.OptionChanged(OptionName);
			}
		}

		#endregion

		#region Construction/Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="Options"/> class and loads all available options.
		/// </summary>
		/// <param name="optionfile">The optionfile.</param>
		public Options(string optionfile)
		{
			// The path is kept even if the file does not exist yet, so WriteOptionFile can create
			// it later.
			this._OptionFile = optionfile;


			// The file is parsed before auto-detection, so tool paths stored by the user take
			// priority over installations found under Program Files.
			this.ParseOptionfile(optionfile);

			string progfiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

			//Get doxygen installation.
			if (string.IsNullOrEmpty(this._DoxygenPath))
			{
				string doxpath = progfiles + @"\doxygen\bin\doxygen.exe";


				if (File.Exists(doxpath))
				{
					this._DoxygenPath = doxpath;
				}
			}

			//Get GraphViz installation.
			if (string.IsNullOrEmpty(this.GraphVizPath) && Directory.Exists(progfiles))
			{
				DirectoryInfo PrgInfo = new DirectoryInfo(progfiles);
				// If several Graphviz* folders exist, the first one returned by the directory
				// listing is used. The stored value is the bin folder with a trailing backslash,
				// not an executable.
				DirectoryInfo[] graphInfo = PrgInfo.GetDirectories("Graphviz*", SearchOption.TopDirectoryOnly);

				if(graphInfo.Length>0)
				{
					this.GraphVizPath = graphInfo[0].FullName + @"\bin\";
				}
			}

			//Get HTML help workshop.
			if (string.IsNullOrEmpty(this.HtmlHelpWorkshopPath))
			{
				string htmlwkspath = progfiles + @"\HTML Help Workshop\hhc.exe";
				if (File.Exists(htmlwkspath))
				{
					this.HtmlHelpWorkshopPath = htmlwkspath;
				}
			}

			// This guarantees ConfigLinks is never null after construction, which WriteOptionFile
			// depends on when it writes the link node.
			if (this._ConfigLinks == null)
			{
				this._ConfigLinks = new ConfigurationLinkCollection();
			}
		}

		#endregion

		/// <summary>
		/// Parses the option file and loads all options stored in it.
		/// </summary>
		/// <param name="optionfile">The optionfile.</param>
		/// <returns>True if the option file has been successfully loaded.</returns>
		private bool ParseOptionfile(string optionfile)
		{
			// A missing file is not an error: every option keeps its field default and false is
			// returned.
			if (!File.Exists(optionfile))
			{
				return false;
			}

			ConfigXmlDoc optdoc = new ConfigXmlDoc();
			optdoc.Load(optionfile);
			bool ValuesDefined = false;

			//Get general attributes
			if (optdoc.DocumentElement.Name.Equals("ConfiguratorOptions"))
			{
				if (optdoc.DocumentElement.Attributes != null && optdoc.DocumentElement.Attributes.Count > 0)
				{
					XmlAttribute atr = optdoc.DocumentElement.Attributes["ToolVersion"];
					if (atr != null)
					{
						//Assembly Version
						this._Version = Version.Parse(ConfigXmlDoc.GetClearValue(atr.Value));
						Version checkversion = Assembly.GetExecutingAssembly().GetName().Version;
						int vcomp = checkversion.CompareTo(this._Version);

						// The options are used only when the running assembly's version is equal
						// to or newer than the ToolVersion stored in the file. For example, a file
						// written by 2.1 and read by 2.0 is ignored and every field keeps its
						// default.
						if (vcomp == 0 || vcomp > 0) // equal/greater version...
						{
							ValuesDefined = true;
						}
					}
				}
			}

			if (!ValuesDefined)
			{
				return false;
			}

			// Check all appended options
			string value = string.Empty;
			foreach (XmlNode node in optdoc.GetElementsByTagName("Option"))
			{
				if (node.Attributes["Value"] != null)
				{
					// The value is upper-cased so "True", "true" and "TRUE" all match the "TRUE"
					// checks below. Any other text reads as false. Cases that need the original
					// casing, such as paths and names, read the attribute again.
					value = node.Attributes["Value"].Value.ToUpper();

					if (node.Attributes["Name"] != null)
					{
						switch (node.Attributes["Name"].Value)
						{
							case "LastUsedProject":
								this._LastUsedProject = node.Attributes["Value"].Value;

								// A stored last project whose file no longer exists is dropped, so
								// startup never tries to open a missing project.
								if (!File.Exists(this._LastUsedProject)) // Check if the last project does exists
								{
									OnDumpToLogStream(LogLevel.Info, "Last Project not found \"" + this._LastUsedProject + "\" => options value cleared");
									this._LastUsedProject = string.Empty;
								}
								break;
							case "OpenLastProjectOnStartup":
								this._OpenLastProjectOnStartup = value.Equals("TRUE");
								break;
							case "CheckForSscUpdateBeforeNewProject":
								this._CheckForSscUpdateBeforeNewProject = value.Equals("TRUE");
								break;

							case "ShowAdvancedSettings":
								this._ShowAdvancedSettings = value.Equals("TRUE");
								break;

							case "ShowReadOnlySettings":
								this._ShowReadOnlySettings = value.Equals("TRUE");
								break;

							case "BlockMismatchingValues":
								this._BlockMismatchingValues = value.Equals("TRUE");
								break;

							case "DependentSettingChangeBehaviour":
								try
								{
									// Enum.Parse here is case-sensitive and uses the raw
									// attribute. An unknown or misspelled name falls back to
									// ApplyAll, the same as the field default.
									this._DependentSettingChangeBehaviour = (DependentSettingChange)Enum.Parse(typeof(DependentSettingChange), node.Attributes["Value"].Value);
								}
								catch
								{
									this._DependentSettingChangeBehaviour = DependentSettingChange.ApplyAll;
								}
								break;
							case "AddDeleteComment":
								this._AddDeleteComment = value.Equals("TRUE");
								break;
							case "CreateDocumentation":
								this._CreateDocumentation = value.Equals("TRUE");
								break;
							case "DoxygenPath":
								this._DoxygenPath = node.Attributes["Value"].Value;
								break;
							case "GraphVizPath":
								this._GraphVizPath = node.Attributes["Value"].Value;
								break;
							case "HtmlHelpWorkshopPath":
								this._HtmlHelpWorkshopPath = node.Attributes["Value"].Value;
								break;
							case "UserDoxygenConfigFile":
								this._UserDoxygenConfigFile = node.Attributes["Value"].Value;
								break;
							case "CreateDeviceDescription":
								this._CreateDeviceDescription = value.Equals("TRUE");
								break;
							case "VendorName":
								this._VendorName = node.Attributes["Value"].Value;
								break;
							case "VendorID":
								try
								{
									// A non-numeric value, or one outside the uint range, gives 0
									// instead of aborting the whole load.
									this._VendorID = Convert.ToUInt32(node.Attributes["Value"].Value);
								}
								catch (Exception)
								{
									this._VendorID = 0;
								}
								break;
							case "LastProjectFolder":
								this._LastProjectFolder = node.Attributes["Value"].Value;
								break;
							case "ExternalConfigurationFiles":
								if (!string.IsNullOrEmpty(node.Attributes["Value"].Value))
								{
									// Entries are separated by ';' and empty entries are dropped,
									// so the trailing ';' written by WriteOptionFile does no harm.
									// For example, "a.xml;b.xml;" gives two entries. Files missing
									// on disk are skipped, and the rest are appended to the list,
									// not put in place of it.
									foreach (string file in node.Attributes["Value"].Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
									{
										if (!File.Exists(file))
										{
											OnDumpToLogStream(LogLevel.Info, "Configuration file \"" + file + "\" not found. File will be discard");
											continue;
										}

										this._ExternalConfigurationFiles.Add(file);
									}
								}
								break;
							case "AutoUpdateLoadedProjects":
								// This goes through the property, so the change event can be
								// raised. ParseOptionfile runs from the constructor, where no
								// handler can be attached yet.
								this.AutoUpdateLoadedProjects = value.Equals("TRUE");
								break;
							default:
								OnDumpToLogStream(LogLevel.Warning, "Undefined option read \"" + node.Attributes["Name"].Value + "\"");
								break;
						}
					}
				}
			}
			//Optional: ConfigurationLinks inside of the Option File (used for the linkage editor)
			try
			{
				// The ConfigurationLinks node is optional. If it is missing or cannot be read, the
				// links stay as they were, and the constructor then supplies an empty collection.
				this._ConfigLinks = new ConfigurationLinkCollection(optdoc.SelectSingleNode("/ConfiguratorOptions/ConfigurationLinks"));
			}
			catch
			{
			}

			return true;
		}

		/// <summary>
		/// Writes the options file. Overwrite existing options file
		/// </summary>
		public void WriteOptionFile()
		{
			ConfigXmlDoc optdoc = new ConfigXmlDoc();
			XmlDeclaration xmldecl = optdoc.CreateXmlDeclaration("1.0", null, null);
			optdoc.AppendChild(xmldecl);

			XmlElement nodeopts = optdoc.CreateElement("ConfiguratorOptions");

			XmlAttribute atr = optdoc.CreateAttribute("ToolVersion");
			// This is the version ParseOptionfile compares against the running assembly. A file
			// saved by a newer build is therefore ignored by an older one.
			atr.Value = AssemblyInfo.AssemblyVersion;
			nodeopts.Attributes.Append(atr);

			optdoc.AppendChild(nodeopts);

			//Write all options
			this.CreateOptionElement(nodeopts, "LastUsedProject", this._LastUsedProject);
			this.CreateOptionElement(nodeopts, "OpenLastProjectOnStartup", this._OpenLastProjectOnStartup);
			this.CreateOptionElement(nodeopts, "CheckForSscUpdateBeforeNewProject", this._CheckForSscUpdateBeforeNewProject);
			this.CreateOptionElement(nodeopts, "ShowAdvancedSettings", this._ShowAdvancedSettings);
			this.CreateOptionElement(nodeopts, "ShowReadOnlySettings", this._ShowReadOnlySettings);
			this.CreateOptionElement(nodeopts, "BlockMismatchingValues", this._BlockMismatchingValues);
			this.CreateOptionElement(nodeopts, "DependentSettingChangeBehaviour", this._DependentSettingChangeBehaviour);
			this.CreateOptionElement(nodeopts, "AddDeleteComment", this._AddDeleteComment);
			this.CreateOptionElement(nodeopts, "CreateDocumentation", this._CreateDocumentation);
			this.CreateOptionElement(nodeopts, "DoxygenPath", this._DoxygenPath);
			this.CreateOptionElement(nodeopts, "GraphVizPath", this._GraphVizPath);
			this.CreateOptionElement(nodeopts, "HtmlHelpWorkshopPath", this._HtmlHelpWorkshopPath);
			this.CreateOptionElement(nodeopts, "UserDoxygenConfigFile", this._UserDoxygenConfigFile);
			this.CreateOptionElement(nodeopts, "CreateDeviceDescription", this._CreateDeviceDescription);
			this.CreateOptionElement(nodeopts, "VendorName", this._VendorName);
			this.CreateOptionElement(nodeopts, "VendorID", this._VendorID);
			this.CreateOptionElement(nodeopts, "LastProjectFolder", this._LastProjectFolder);
			this.CreateOptionElement(nodeopts, "AutoUpdateLoadedProjects", this.AutoUpdateLoadedProjects);
			string values = string.Empty;
			for (int i = 0; i < this._ExternalConfigurationFiles.Count; i++)
			{
				// Each path is followed by ';', including the last one. For example, two files
				// give "a.xml;b.xml;".
				values += this._ExternalConfigurationFiles[i] + ";";
			}
			this.CreateOptionElement(nodeopts, "ExternalConfigurationFiles", values);

			//Write config links
			this._ConfigLinks.CreateConfigLinksNode(nodeopts);

			// The file is rebuilt from scratch and overwritten, so options that are not written
			// here are lost. Unknown option names found while reading are only logged.
			optdoc.Save(this._OptionFile);
		}

		/// <summary>
		/// Gets the external configurations and append them to the local list of configuration files.
		/// </summary>
		/// <param name="folder">The folder whichs contains all configuration files.</param>
		/// <returns>List of all external configurations.</returns>
		public PredefConfig[] GetExternalConfigurations(string folder)
		{
			List<PredefConfig> configs = new List<PredefConfig>();

			if (Directory.Exists(folder))
			{
				// This searches all subfolders for *.xml, not only the top folder.
				foreach (string path in Directory.GetFiles(folder, "*.xml", SearchOption.AllDirectories))
				{
					try
					{
						// Add predef configs
						foreach (PredefConfig config in PredefConfigCollection.ParseConfigurationFile(path))
						{
							// When an equal config appears again, the earlier entry is removed and
							// the later one is appended. Configs from files found later therefore
							// replace earlier ones and move to the end.
							if (configs.Contains(config))
							{
								configs.Remove(config);
							}
							configs.Add(config);
						}

						//Update list of configurations files
						if (!this._ExternalConfigurationFiles.Contains(path))
						{
							this._ExternalConfigurationFiles.Add(path);
						}
					}
					catch (Exception e)
					{
						OnDumpToLogStream(LogLevel.Info, "Failed to load Configuration file \"" + path + "\" " + e.Message);
					}
				}
			}
			else
			{
				OnDumpToLogStream(LogLevel.Info, "Add default external configuration files skipped because the folder \"" + folder + "\" doesn't exists.");
			}

			return configs.ToArray();
		}

		/// <summary>
		/// Gets a list of all external configuration files, specified in Options file.
		/// </summary>
		/// <returns>Returns a list of configurations</returns>
		private PredefConfig[] GetConfigurationFiles()
		{
			List<PredefConfig> configs = new List<PredefConfig>();
			foreach (string value in this._ExternalConfigurationFiles)
			{
				try
				{
					//Add predef configs
					foreach (PredefConfig config in PredefConfigCollection.ParseConfigurationFile(value))
					{
						// The same rule as in GetExternalConfigurations applies: the last equal
						// config wins. A file that cannot be parsed is logged and skipped.
						if (configs.Contains(config))
						{
							configs.Remove(config);
						}
						configs.Add(config);
					}
				}
				catch (Exception e)
				{
					OnDumpToLogStream(LogLevel.Info, "Failed to load Configuration file \"" + value + "\" " + e.Message);
				}
			}
			return configs.ToArray();
		}

		/// <summary>
		/// Imports the configuration links.
		/// </summary>
		/// <param name="configLinkFile">The config link file.</param>
		public void ImportConfigurationLinks(string configLinkFile)
		{
			if (!File.Exists(configLinkFile))
			{
				return;
			}

			XmlDocument docLinks = new XmlDocument();
			docLinks.Load(configLinkFile);

			// A document with any other root element is ignored, and the current links stay as
			// they are.
			if (docLinks.DocumentElement.Name != "ConfigLinks")
			{
				return;
			}

			// The imported links take the place of the existing collection instead of being merged
			// into it.
			this._ConfigLinks = new ConfigurationLinkCollection(docLinks.DocumentElement);
		}

		/// <summary>
		/// Create Option Element inside of elements
		/// </summary>
		/// <param name="rootnode">Rootnode of the option element</param>
		/// <param name="Name">Name of the option</param>
		/// <param name="value">Value of the option</param>
		private void CreateOptionElement(XmlNode rootnode, string Name, object value)
		{
			// A node that belongs to no document cannot create children, so nothing is written in
			// that case.
			if (rootnode.OwnerDocument != null)
			{
				XmlDocument doc = rootnode.OwnerDocument;
				XmlNode node = doc.CreateNode(XmlNodeType.Element, "Option", null);
				XmlAttribute atr = doc.CreateAttribute("Name");
				atr.Value = Name;
				node.Attributes.Append(atr);

				atr = doc.CreateAttribute("Value");
				if (value != null)
				{
					// Booleans are written with ToString as "True" or "False". The reader
					// upper-cases them before comparing, and enums are written by name so
					// Enum.Parse can read them back.
					atr.Value = value.ToString();
				}
				else
				{
					atr.Value = string.Empty;
				}

				node.Attributes.Append(atr);

				rootnode.AppendChild(node);
			}

		}

		/// <summary>
		/// Writes messages into the log stream of ET9300Utilities
		/// </summary>
		/// <param name="level">severity of the log message</param>
		/// <param name="message">message itself</param>
		private static void OnDumpToLogStream(LogLevel level, string message)
		{
			ProjectLogger.AppendToLogger(level, message);
		}


	}
}
