using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ET9300Tools.SscConfigurator.Properties;
using ET9300Utilities.ET9300Project;

namespace ET9300Tools.SscConfigurator.UI
{
    /// <summary>
    /// Main window of the configurator: the settings tree of the project, the page of the selected
    /// node and a status strip
    /// </summary>
    internal partial class SscToolMainWindow : Form, IApplyCfgUi
    {
        #region FIELDS

        /// <summary>
        /// Name of the options file, beside the program or in the user's application data
        /// </summary>
        private const string OptionFileName = "SscConfiguratorOptions.xml";

        private Options _Options = null;
        private SlaveProject _Project = null;
        private ConfiguratorTreeNode _RootNode = null;
        /// <summary>
        /// The page of the selected tree node
        /// </summary>
        private ConfiguratorBasicControl _ShownControl = null;

        #endregion FIELDS

        /// <summary>
        /// Creates the main window
        /// </summary>
        /// <param name="args">args[0], when given, is the project source (.esp, .escfg or folder)</param>
        internal SscToolMainWindow(string[] args)
        {
            InitializeComponent();
            Icon = Resources.SscTool;

            _Options = new Options(GetOptionFile());
            _Options.OptionChanged += new OptionChangedEventHandler(Options_OptionChanged);
            miShowAdvancedSettings.Checked = _Options.ShowAdvancedSettings;

            UpdateProjectState();

            if (args != null && args.Length > 0)
                CreateProject(args[0]);
            else if (_Options.OpenLastProjectOnStartup && !string.IsNullOrEmpty(_Options.LastUsedProject))
                CreateProject(_Options.LastUsedProject);
        }

        /// <summary>
        /// The options file beside the program is used when it exists, otherwise the one in the
        /// user's application data.
        /// </summary>
        private static string GetOptionFile()
        {
            string optionFile = Path.Combine(Application.StartupPath, OptionFileName);
            if (File.Exists(optionFile))
                return optionFile;

            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SscConfigurator"), OptionFileName);
        }

        #region project handling

        /// <summary>
        /// Creates the project from a project file, a configuration file or a folder holding one and
        /// shows it.
        /// </summary>
        internal bool CreateProject(string source)
        {
            SlaveProject project;
            try
            {
                project = new SlaveProject(_Options, source);
                if (_Options.AutoUpdateLoadedProjects && !string.IsNullOrEmpty(project.ProjectFile))
                    project = AdaptToInstalledConfiguration(project);
            }
            catch (Exception ex)
            {
                ConfigMessageBox.ShowDialog("Failed to create the project from \"" + source + "\"." + Environment.NewLine + ex.Message);
                return false;
            }

            if (_Project != null)
            {
                _Project.ProjectPropertyChanged -= new PropertyChangedEventHandler(Project_ProjectPropertyChanged);
                _Project.UserInformationSend -= new DumpStatusInformationHandler(UpdateStatusStrip);
            }
            _Project = project;
            _Project.ProjectPropertyChanged += new PropertyChangedEventHandler(Project_ProjectPropertyChanged);
            _Project.UserInformationSend += new DumpStatusInformationHandler(UpdateStatusStrip);

            try
            {
                CreateSettingsTree();
            }
            catch (Exception ex)
            {
                ConfigMessageBox.ShowDialog("Failed to read the setting nodes." + Environment.NewLine + ex.Message);
            }
            CreateConfigurationsMenu();
            UpdateProjectState();
            if (!string.IsNullOrEmpty(_Project.ProjectFile))
                _Options.LastUsedProject = Path.GetFullPath(_Project.ProjectFile);
            UpdateStatusStrip("Project created from \"" + source + "\"", SystemColors.Control);
            return true;
        }

        /// <summary>
        /// Carries a loaded project file of another SSC version than the registered installed
        /// configuration over to a project made from that configuration and tells the result.
        /// Gives the adapted project, else the loaded one as it is.
        /// </summary>
        private SlaveProject AdaptToInstalledConfiguration(SlaveProject loadedProject)
        {
            SlaveProject installedProject;
            try
            {
                // Without a source the project is made from the registered configuration; with
                // none registered this throws.
                installedProject = new SlaveProject(_Options, string.Empty);
            }
            catch (Exception)
            {
                return loadedProject;
            }
            if (installedProject.Version == loadedProject.Version)
                return loadedProject;

            MigrationResult result = installedProject.AdaptProject(loadedProject);
            if (!result.succeed)
            {
                ConfigMessageBox.ShowDialog("The project was not adapted to the installed SSC version " + installedProject.Version + "." + Environment.NewLine + result.ResultText);
                return loadedProject;
            }
            string text = "The project was adapted from SSC version " + loadedProject.Version + " to " + installedProject.Version + "." + result.ResultText;
            if (result.HwInterfaceChanged)
                text += Environment.NewLine + "The hardware interface has changed.";
            if (result.ApplInterfaceChanged)
                text += Environment.NewLine + "The application interface has changed.";
            ConfigMessageBox.ShowDialog(text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return installedProject;
        }

        /// <summary>
        /// Extracts a stack archive with the packer the user selects into a new folder beside it and
        /// creates the project from that folder. Cancel in the packer dialog creates no project.
        /// </summary>
        internal bool CreateProjectFromArchive(string archive)
        {
            SelectPackerDialog packerDialog = new SelectPackerDialog();
            packerDialog.ShowSelectPackerDialog();
            PackerSetup packer = packerDialog.GetCurrentPacker();
            if (string.IsNullOrEmpty(packer.ExeFile))
                return false;

            string folder = Path.Combine(Path.GetDirectoryName(archive), Path.GetFileNameWithoutExtension(archive));
            ProcessStartInfo startInfo = new ProcessStartInfo(packer.ExeFile, packer.Argument
                .Replace(SelectPackerDialog.ArchivVariable, "\"" + archive + "\"")
                .Replace(SelectPackerDialog.DstFolderVar, "\"" + folder + "\""));
            startInfo.UseShellExecute = false;
            try
            {
                using (Process process = Process.Start(startInfo))
                {
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                        throw new Exception("The packer ended with exit code " + process.ExitCode + ".");
                }
            }
            catch (Exception ex)
            {
                ConfigMessageBox.ShowDialog("Failed to extract \"" + archive + "\" with \"" + packer.ExeFile + "\"." + Environment.NewLine + ex.Message);
                return false;
            }
            return CreateProject(folder + Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Builds the tree: the project node and below it one node per SettingNode of the project's
        /// configuration.
        /// </summary>
        private void CreateSettingsTree()
        {
            tvSettings.BeginUpdate();
            _ShownControl = null;
            if (_RootNode != null)
                _RootNode.Dispose();
            tvSettings.Nodes.Clear();

            _RootNode = new ConfiguratorTreeNode(_Project, this, typeof(ProjectControl));
            tvSettings.Nodes.Add(_RootNode);

            ConfigXmlDoc configXmlDoc = new ConfigXmlDoc(_Project.ConfigurationFile);
            foreach (XmlNode settingNode in configXmlDoc.GetSettingNodeElements())
            {
                ConfiguratorTreeNode node = new ConfiguratorTreeNode(_Project, settingNode, this);
                node.Text = node.CfgPath;
                _RootNode.Nodes.Add(node);
            }
            _RootNode.Expand();
            tvSettings.EndUpdate();

            tvSettings.SelectedNode = _RootNode;
        }

        /// <summary>
        /// One menu item per configuration of the project; a click applies it.
        /// </summary>
        private void CreateConfigurationsMenu()
        {
            miConfigurations.DropDownItems.Clear();
            foreach (PredefConfig config in _Project.Configurations)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(config.ToString());
                item.Tag = config;
                item.Click += new EventHandler(miConfiguration_Click);
                miConfigurations.DropDownItems.Add(item);
            }
        }

        /// <summary>
        /// Applies the configuration to the project and shows the changed values.
        /// </summary>
        internal bool ApplyConfiguration(PredefConfig config)
        {
            bool applied = false;
            try
            {
                applied = config.ApplyConfiguration(this);
            }
            catch (Exception ex)
            {
                ConfigMessageBox.ShowDialog("Failed to apply the configuration \"" + config.Name + "\"." + Environment.NewLine + ex.Message);
            }

            if (applied)
                UpdateStatusStrip("Configuration \"" + config.Name + "\" applied", SystemColors.Control);
            else
                UpdateStatusStrip("Configuration \"" + config.Name + "\" not applied", Color.Orange);

            // Values may have changed, so the shown page is filled again.
            if (_ShownControl != null)
                _ShownControl.ShowControl(_Options);
            return applied;
        }

        /// <summary>
        /// Saves the project to the given file and tells so in the status strip.
        /// </summary>
        internal bool SaveProject(string projectFile)
        {
            try
            {
                _Project.Save(projectFile);
            }
            catch (Exception ex)
            {
                ConfigMessageBox.ShowDialog("Failed to save the project." + Environment.NewLine + ex.Message);
                return false;
            }
            _Options.LastUsedProject = Path.GetFullPath(_Project.ProjectFile);
            UpdateStatusStrip("Project saved to \"" + _Project.ProjectFile + "\"", SystemColors.Control);
            return true;
        }

        private void SaveProjectAs()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = Resources.SlaveProjectFileExtension;
            saveFileDialog.DefaultExt = "esp";
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                SaveProject(saveFileDialog.FileName);
        }

        /// <summary>
        /// True when there is no unsaved project or the user lets its changes go.
        /// </summary>
        private bool DiscardChanges()
        {
            if (_Project == null || _Project.ProjectSaved)
                return true;

            return ConfigMessageBox.ShowDialog("The project has unsaved changes. Discard them?",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        private void UpdateProjectState()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(UpdateProjectState));
                return;
            }

            bool projectLoaded = (_Project != null);
            miSave.Enabled = projectLoaded;
            miSaveAs.Enabled = projectLoaded;
            miConfigurations.Enabled = projectLoaded;
            miGenerateFiles.Enabled = projectLoaded;

            Text = "SSC Configurator";
            if (projectLoaded)
            {
                if (string.IsNullOrEmpty(_Project.ProjectFile))
                    Text += " - EtherCAT Slave";
                else
                    Text += " - " + Path.GetFileName(_Project.ProjectFile);
                if (!_Project.ProjectSaved)
                    Text += " *";
            }
        }

        private void Project_ProjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("ProjectSaved"))
                UpdateProjectState();
        }

        private void Options_OptionChanged(string optionName)
        {
            // Advanced nodes are locked or unlocked with the option.
            if (optionName.Equals("ShowAdvancedSettings") && _RootNode != null)
                _RootNode.UpdateAccessState(_Options);
        }

        #endregion project handling

        #region status strip

        /// <summary>
        /// Shows the text in the status strip with the given background
        /// </summary>
        internal void UpdateStatusStrip(string text, Color backColor)
        {
            if (InvokeRequired)
            {
                Invoke(new DumpStatusInformationHandler(UpdateStatusStrip), text, backColor);
                return;
            }
            tsslStatus.Text = text;
            statusStrip.BackColor = backColor;
        }

        #endregion status strip

        #region IApplyCfgUi

        public bool ProceedYesNo(string message)
        {
            return ConfigMessageBox.ShowDialog(message, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        public void ShowAbortDialog(string message)
        {
            ConfigMessageBox.ShowDialog(message, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// The text is a file dialog filter, as in "Slave File | name.c".
        /// </summary>
        public string ShowFileSelectDialog(string title)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = title;
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                return openFileDialog.FileName;
            return string.Empty;
        }

        public string ShowFolderSelectDialog(string[] paths)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.Description = "Select the folder to take the file from:" + Environment.NewLine + string.Join(Environment.NewLine, paths);
            if (paths.Length > 0)
                folderBrowserDialog.SelectedPath = paths[0];
            if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
                return folderBrowserDialog.SelectedPath;
            return string.Empty;
        }

        #endregion IApplyCfgUi

        #region UI events

        private void miNewProject_Click(object sender, EventArgs e)
        {
            if (!DiscardChanges())
                return;

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "New project from a configuration, from any file of a folder holding one or from a stack archive";
            openFileDialog.Filter = Resources.ET9300ConfigFileExtension + "|Stack archive|*.zip;*.rar;*.7z|All files|*.*";
            // Without a choice the project is made from the registered default configuration,
            // which SlaveProject reads itself.
            if (openFileDialog.ShowDialog(this) != DialogResult.OK)
            {
                CreateProject(string.Empty);
                return;
            }

            string source = openFileDialog.FileName;
            string extension = Path.GetExtension(source).ToLower();
            if (extension == ".zip" || extension == ".rar" || extension == ".7z")
            {
                CreateProjectFromArchive(source);
                return;
            }
            // A file that is no configuration stands for its folder.
            if (extension != ".escfg")
                source = Path.GetDirectoryName(source) + Path.DirectorySeparatorChar;
            CreateProject(source);
        }

        private void miOpenProject_Click(object sender, EventArgs e)
        {
            if (!DiscardChanges())
                return;

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = Resources.SlaveProjectFileExtension;
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                CreateProject(openFileDialog.FileName);
        }

        private void miSave_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(_Project.ProjectFile))
                SaveProjectAs();
            else
                SaveProject(_Project.ProjectFile);
        }

        private void miSaveAs_Click(object sender, EventArgs e)
        {
            SaveProjectAs();
        }

        private void miExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void miShowAdvancedSettings_Click(object sender, EventArgs e)
        {
            _Options.ShowAdvancedSettings = miShowAdvancedSettings.Checked;
        }

        private void miConfiguration_Click(object sender, EventArgs e)
        {
            ApplyConfiguration((PredefConfig)((ToolStripMenuItem)sender).Tag);
        }

        private void miGenerateFiles_Click(object sender, EventArgs e)
        {
            // The dialog saves the project before it generates, so a never saved project gets its
            // file name first.
            if (string.IsNullOrEmpty(_Project.ProjectFile))
            {
                SaveProjectAs();
                if (string.IsNullOrEmpty(_Project.ProjectFile))
                    return;
            }
            GenerateFilesDialog.ShowGenerateDialog(_Project, _Options);
        }

        private void tvSettings_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Locked (advanced) nodes can not be selected.
            if (e.Node is ConfiguratorTreeNode && ((ConfiguratorTreeNode)e.Node).NodeLocked)
                e.Cancel = true;
        }

        private void tvSettings_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (_ShownControl != null)
                _ShownControl.HideControl(_Options);
            _ShownControl = null;

            ConfiguratorTreeNode node = e.Node as ConfiguratorTreeNode;
            if (node != null && node.LinkedControl != null)
            {
                if (node.LinkedControl.Parent == null)
                    panelControl.Controls.Add(node.LinkedControl);
                node.LinkedControl.ShowControl(_Options);
                _ShownControl = node.LinkedControl;
            }
        }

        private void SscToolMainWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!DiscardChanges())
                e.Cancel = true;
        }

        private void SscToolMainWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_Options.OptionFile));
                _Options.WriteOptionFile();
            }
            catch (Exception ex)
            {
                ConfigMessageBox.ShowDialog("Failed to write the options file \"" + _Options.OptionFile + "\"." + Environment.NewLine + ex.Message);
            }
        }

        #endregion UI events
    }
}
