/*
 * Collects three destinations for a slave project (source folder, ESI file, documentation folder)
 * and generates them on a BackgroundWorker so the dialog stays responsive. Load fills the text
 * boxes from the project file location, stored project paths or fixed fallbacks, and subscribes
 * one progress delegate to the project and the documentation generator. Start creates the output
 * folder, checks documentation options, saves the chosen paths into the project, locks the buttons
 * and starts the worker. DoWork clears the folder, generates sources, then the optional ESI file
 * and documentation, reporting each step through ReportProgress. ProgressChanged routes these to
 * the log or progress bar, and RunWorkerCompleted unlocks or finishes.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using ET9300Utilities.ET9300Project;

namespace ET9300Tools.SscConfigurator.UI
{
    /// <summary>
    /// This class handles all the generation of files for the ESC.
    /// For source files, ESI XML file, and documentation
    /// </summary>
    internal partial class GenerateFilesDialog : Form
    {
        #region FIELDS

        /// <summary>
        /// Set once in the constructor and never null afterwards, since the constructor throws on a
        /// null project.
        /// </summary>
        private SlaveProject _Project = null;
        /// <summary>
        /// Set true by btnStart_Click just before the worker starts and false in every branch of
        /// RunWorkerCompleted; FormClosing refuses to close while it is true.
        /// </summary>
        private bool _GenerateInProgress = false;
        private Options _Options = null;

        /// <summary>
        /// Created in fGenerateFile_Load, so DoWork and FormClosing rely on Load having run first.
        /// </summary>
        private CodeDocumentation _SrcDocu = null;
        /// <summary>
        /// Kept in a field so the very same delegate can be removed from both events in
        /// FormClosing.
        /// </summary>
        private ProgressUpdateHandler _ProgressHandler = null;

        /// <summary>
        /// Mirrors of tbEsiFile and tbDocumentation text, kept current by their TextChanged
        /// handlers and read by DoWork on the worker thread.
        /// </summary>
        private string EsiFile = string.Empty;
        private string DocFolder = string.Empty;

        #endregion FIELDS

        /// <summary>
        /// This class handles all the generation of files for the ESC.
        /// </summary>
        /// <param name="project">The active project</param>
        /// <param name="options">any program options</param>
        public GenerateFilesDialog(SlaveProject project, Options options)
        {
            // Controls are built before the project check, so Dispose has components to release
            // even when the constructor throws.
            InitializeComponent();

            if (project == null)
            {
                throw new ArgumentNullException("The project shall not be null. Create a project first.");
            }

            _Project = project;
            _GenerateInProgress = false;
            _Options = options;
        }

        #region public static methods

        /// <summary>
        /// Opens a generate files dialog
        /// </summary>
        /// <param name="project">The active project</param>
        /// <param name="options">any program options</param>
        public static void ShowGenerateDialog(SlaveProject project, Options options)
        {
            // The using block disposes the form and its components once the modal dialog returns.
            using (GenerateFilesDialog f = new GenerateFilesDialog(project, options))
            {
                f.ShowDialog();
            }
        }
        #endregion


        #region UI file generation code

        /// <summary>
        /// This thread creates all the documentation and file creation since it can take a significant amount of time
        /// </summary>
        private void CreateFileBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Source generation is always step 1 and each enabled option adds one step; with both
            // options on, TotalSteps is 3, the source report carries step 1, the ESI report step 2
            // and the documentation start step 3.
            int CurrentStep = 1;
            int TotalSteps = 1;

            if (_Options.CreateDeviceDescription)
            {
                TotalSteps++;
            }

            if (_Options.CreateDocumentation)
            {
                TotalSteps++;
            }

            // btnStart_Click normally creates this folder first, so this branch only fails if the
            // folder vanished meanwhile; in that case nothing is generated and, with e.Cancel left
            // false, RunWorkerCompleted follows its finished branch.
            if (Directory.Exists(tbOutputFolder.Text) == true)
            {
                DirectoryInfo di = new DirectoryInfo(tbOutputFolder.Text);
                // GetFiles lists only files directly in the folder, so subfolders and their
                // contents are neither counted nor deleted.
                if (di.GetFiles().Length != 0)
                {
                    if (ConfigMessageBox.ShowDialog("Source file directory is not empty. All existing files will be deleted." + Environment.NewLine + "Continue?",
                                                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                    {
                        // Setting Cancel makes RunWorkerCompleted see Cancelled and unlock the
                        // buttons without showing the finished dialog.
                        e.Cancel = true;
                        return;
                    }
                    try
                    {
                        foreach (FileInfo FileToDel in (di.GetFiles()))
                        {
                            FileToDel.IsReadOnly = false; // We can not delete readonly files
                            File.Delete(FileToDel.FullName);
                        }
                    }
                    catch
                    {
                        ProjectLogger.AppendToLogger(LogLevel.Error, "Failed to clear output directory '" + di.FullName + "'.");
                        AppendToLogger("Failed to clear output directory '" + di.FullName + "'.");
                        // As after a refused prompt, RunWorkerCompleted unlocks the buttons.
                        e.Cancel = true;
                        return;
                    }
                }
                try
                {
                    // A failure here is logged but does not stop the run; the ESI and
                    // documentation steps still execute.
                    _Project.CreateNewSourceFiles(tbOutputFolder.Text);
                }
                catch (Exception exep)
                {
                    ProjectLogger.AppendToLogger(LogLevel.Error, "Exception during file generation." + exep.Message);
                    AppendToLogger("Exception during file generation." + exep.Message);
                }
                // These reports use a step number of 1 or more, so
                // CreateFileBackgroundWorker_ProgressChanged appends their text to the log rather
                // than moving the progress bar.
                CreateFileBackgroundWorker.ReportProgress(0, new CreateFilesProgressChangedArguments ("Generate files finished", CurrentStep, TotalSteps));
                CurrentStep++;

                // Generate device description (ESI) file
                if (_Options.CreateDeviceDescription)
                {
                    // An empty path is reported as a failed step; an exception from
                    // CreateDeviceDescription is not caught here and reaches RunWorkerCompleted as
                    // e.Error.
                    if (string.IsNullOrEmpty(EsiFile) == false)
                    {
                        _Project.CreateDeviceDescription(EsiFile);
                        CreateFileBackgroundWorker.ReportProgress(0, new CreateFilesProgressChangedArguments("Create device description finished \"" + EsiFile + "\"", CurrentStep, TotalSteps));
                    }
                    else
                    {
                        CreateFileBackgroundWorker.ReportProgress(0, new CreateFilesProgressChangedArguments("Create device description failed", CurrentStep, TotalSteps));
                    }
                    CurrentStep++;
                }

                if (_Options.CreateDocumentation)
                {
                    // this uses doxygen
                    CreateFileBackgroundWorker.ReportProgress(0, new CreateFilesProgressChangedArguments("Start create source code documentation (by Doxygen)", CurrentStep, TotalSteps));
                    // Incremented before the documentation is built, so the result report carries
                    // the step after the start report.
                    CurrentStep++;

                    if (string.IsNullOrEmpty(DocFolder) == false)
                    {
                        try
                        {
                            // Documentation is built from the freshly generated source folder into
                            // DocFolder; its failure is shown in a message box and not written to
                            // the log.
                            _SrcDocu.CreateDocument(tbOutputFolder.Text, DocFolder, _Project);
                            CreateFileBackgroundWorker.ReportProgress(0, new CreateFilesProgressChangedArguments("documentation created", CurrentStep, TotalSteps));
                        }
                        catch (Exception ex)
                        {
                            ConfigMessageBox.ShowDialog("Failed to create source code documentation.\n" +
                                                        ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        CreateFileBackgroundWorker.ReportProgress(0, new CreateFilesProgressChangedArguments("Create documentation failed. Destination folder not valid.", CurrentStep, TotalSteps));
                    }
                }
            }
            else
            {
                ConfigMessageBox.ShowDialog("Selected output directory don't exists.\nGenerate files abort.",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // Reached on every path that did not return early, including the missing-folder
            // warning, so all of them count as a normal completion.
            e.Cancel = false;
        }

        /// <summary>
        /// call back for dialog progress bars
        /// </summary>
        private void ProgressStateChanged(int cur, int max, string text)
        {
            // Project and documentation progress events may fire on the worker thread; while the
            // worker runs they are marshalled to the UI thread through ReportProgress, otherwise
            // the progress view is updated directly.
            if (CreateFileBackgroundWorker.IsBusy == true)
            {
                CreateFileBackgroundWorker.ReportProgress(0, new CreateFilesProgressChangedArguments(cur, max, text));
            }
            else
            {
                UpdateProgressview(cur, max, text);
            }
        }

        /// <summary>
        /// Clicked start creation of  files handler
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            try
            {
                // Creating the folder here means DoWork normally finds it; a failure aborts before
                // any input is locked or anything is saved.
                if (Directory.Exists(tbOutputFolder.Text) == false)
                {
                    Directory.CreateDirectory(tbOutputFolder.Text);
                }
            }
            catch (Exception)
            {
                ConfigMessageBox.ShowDialog("Failed to create output folder." + Environment.NewLine + "Operation abort.");
                return;
            }

            // Documentation options are only validated when documentation is enabled, so invalid
            // options do not block plain source generation.
            if (_Options.CreateDocumentation == true &&
                CodeDocumentation.CheckDocumentationOptions(_Options) == false)
            {
                ConfigMessageBox.ShowDialog("Documentation options are invalid." + Environment.NewLine + "Check options before proceed");
                return;
            }

            LockUserInput(true);

            // The chosen paths are saved into the project before generation so fGenerateFile_Load
            // restores them next time; note EsiOutputDir receives the full ESI text box value,
            // which may be a file path.
            _Project.SourceCodeOutputDir = tbOutputFolder.Text;
            _Project.EsiOutputDir = tbEsiFile.Text;
            _Project.Save();

            _Project.Options.LastProjectFolder = tbOutputFolder.Text;

            // Set before RunWorkerAsync so a close attempt between the two calls is already
            // refused.
            _GenerateInProgress = true;
            CreateFileBackgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Clicked Output folder create SSC file handler
        /// </summary>
        private void btnOutputFolderBrowse_Click(object sender, EventArgs e)
        {
            // The browser dialog is shared with the documentation button, which overwrites
            // Description, so it is reset on each use.
            folderBrowserDialogOutputFolder.Description = "Folder Destination Folder for new Source Files";

            // Starting folder precedence: current output folder, then the project file's folder,
            // then the configuration file's folder; if none exists the dialog keeps its previous
            // selection.
            if (Directory.Exists(tbOutputFolder.Text) == true)
            {
                folderBrowserDialogOutputFolder.SelectedPath = tbOutputFolder.Text;
            }
            else if (Directory.Exists(Path.GetDirectoryName(_Project.ProjectFile)) == true)
            {
                folderBrowserDialogOutputFolder.SelectedPath = Path.GetDirectoryName(_Project.ProjectFile);
            }
            else if (File.Exists(_Project.ConfigurationFile) == true)
            {
                folderBrowserDialogOutputFolder.SelectedPath = Path.GetDirectoryName(_Project.ConfigurationFile);
            }

            if (folderBrowserDialogOutputFolder.ShowDialog() == DialogResult.OK)
            {
                tbOutputFolder.Text = folderBrowserDialogOutputFolder.SelectedPath;
            }
        }

        /// <summary>
        /// Form Generate Files load handler
        /// </summary>
        private void fGenerateFile_Load(object sender, EventArgs e)
        {
            // A saved project in C:\Proj gives the default output folder C:\Proj\Src; without a
            // project file the last used project folder is taken if it still exists.
            if (string.IsNullOrEmpty(_Project.ProjectFile) == false)
            {
                FileInfo fi = new FileInfo(_Project.ProjectFile);
                if (fi.Exists)
                {
                    tbProjectFile.Text = fi.FullName;
                    tbOutputFolder.Text = fi.Directory.ToString() + @"\Src";
                }
            }
            else if (Directory.Exists(_Project.Options.LastProjectFolder) == true)
            {
                tbOutputFolder.Text = _Project.Options.LastProjectFolder;
            }

            labelEsiFile.Enabled = _Options.CreateDeviceDescription;
            tbEsiFile.Enabled = _Options.CreateDeviceDescription;
            btnChangeEsiFile.Enabled = _Options.CreateDeviceDescription;

            // CreateAdditionalFilePath reads tbOutputFolder, so the output folder must be set
            // above before this; with C:\Proj\Src as output the ESI default becomes
            // C:\Proj\<project name>.xml, otherwise one of the TwinCAT EtherCAT configuration
            // folders is offered.
            if (File.Exists(_Project.ProjectFile))
            {
                tbEsiFile.Text = CreateAdditionalFilePath() + ".xml";
            }
            else if (Directory.Exists(@"c:\TwinCAT\3.1\Config\io\EtherCAT\"))
            {
                tbEsiFile.Text = @"c:\TwinCAT\3.1\Config\io\EtherCAT\";
            }
            else if (Directory.Exists(@"c:\TwinCAT\Io\EtherCAT\"))
            {
                tbEsiFile.Text = @"c:\TwinCAT\Io\EtherCAT\";
            }
            else
            {
                tbEsiFile.Text = string.Empty;
            }

            labelDocumentation.Enabled = _Options.CreateDocumentation;
            tbDocumentation.Enabled = _Options.CreateDocumentation;
            btnChangeDocumentationFile.Enabled = _Options.CreateDocumentation;

            if (File.Exists(_Project.ProjectFile))
            {
                // GetDirectoryName strips the file name again, so the documentation default is the
                // folder that would hold the .chm file, e.g. C:\Proj.
                tbDocumentation.Text = Path.GetDirectoryName(CreateAdditionalFilePath() + ".chm");
            }
            else
            {
                tbDocumentation.Text = string.Empty;
            }

            // Paths stored by an earlier Start override the defaults computed above, but the ESI
            // and documentation defaults were already derived from the earlier output folder
            // value.
            if (string.IsNullOrEmpty(_Project.SourceCodeOutputDir) == false)
            {
                tbOutputFolder.Text = _Project.SourceCodeOutputDir;
            }

            if (string.IsNullOrEmpty(_Project.EsiOutputDir) == false)
            {
                tbEsiFile.Text = _Project.EsiOutputDir;
            }

            // The same delegate instance is added to both publishers so FormClosing can remove it
            // from each.
            _ProgressHandler = ProgressStateChanged;

            _SrcDocu = new CodeDocumentation();
            _SrcDocu.ProgressChanged += _ProgressHandler;
            _Project.ProgressChanged += _ProgressHandler;

            btnOutputFolderBrowse.Enabled = true;

            // Last fallback when no project path or stored folder yielded an output folder:
            // Documents\EtherCatSlaveProject\Src.
            if (string.IsNullOrEmpty(tbOutputFolder.Text))
            {
                tbOutputFolder.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
                                      @"\EtherCatSlaveProject\Src";
            }

            // Focuses Start so Enter runs generation straight away.
            btnStart.Select();
        }

        /// <summary>
        /// Form Generate Files closing handler
        /// </summary>
        private void fGenerateFile_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Covers every close path (Cancel button, Escape key, window close box); the worker
            // check also guards the time after RunWorkerAsync before the flag could be cleared.
            if (_GenerateInProgress == true || CreateFileBackgroundWorker.IsBusy == true)
            {
                ConfigMessageBox.ShowDialog("Generate new Source Files in Progress.\nClose abort.", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
                return;
            }

            // Detaching here stops the project's event from calling into this dialog after it is
            // closed and disposed.
            _SrcDocu.ProgressChanged -= _ProgressHandler;
            _Project.ProgressChanged -= _ProgressHandler;

            // LastProjectFolder is only replaced when the stored folder no longer exists, so an
            // existing one set by Start is kept.
            if (Directory.Exists(_Project.Options.LastProjectFolder) == false)
            {
                _Project.Options.LastProjectFolder = tbOutputFolder.Text;
            }
        }

        /// <summary>
        /// Cancel button clicked handler
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void tbEsiFile_TextChanged(object sender, EventArgs e)
        {
            // DoWork reads this copy instead of the text box.
            EsiFile = tbEsiFile.Text;
        }

        private void btnChangeEsiFile_Click(object sender, EventArgs e)
        {
            // The shared save dialog is fully configured on every click; OverwritePrompt asks
            // before replacing an existing ESI file.
            saveFileDialogOutputFile.Title = "Save ESI file";
            saveFileDialogOutputFile.AddExtension = true;
            saveFileDialogOutputFile.DefaultExt = ".xml";
            saveFileDialogOutputFile.OverwritePrompt = true;
            saveFileDialogOutputFile.Filter = "ESI file | *.xml";

            // Without a saved project file the dialog opens at whatever initial folder it last
            // had.
            if (File.Exists(_Project.ProjectFile))
            {
                saveFileDialogOutputFile.InitialDirectory = Path.GetDirectoryName(_Project.ProjectFile);
            }

            if (saveFileDialogOutputFile.ShowDialog() == DialogResult.OK)
            {
                tbEsiFile.Text = saveFileDialogOutputFile.FileName;
            }
        }

        private void btnChangeDocumentationFile_Click(object sender, EventArgs e)
        {
            // Changes the shared browser's Description, which btnOutputFolderBrowse_Click resets
            // for its own use.
            folderBrowserDialogOutputFolder.Description = "Documentation Folder";

            // An invalid or empty current path leaves the browser's previous selection in place.
            if (Directory.Exists(tbDocumentation.Text) == true)
            {
                folderBrowserDialogOutputFolder.SelectedPath = tbDocumentation.Text;
            }

            if (folderBrowserDialogOutputFolder.ShowDialog() == DialogResult.OK)
            {
                tbDocumentation.Text = folderBrowserDialogOutputFolder.SelectedPath;
            }
        }

        private void tbDocumentation_TextChanged(object sender, EventArgs e)
        {
            // DoWork reads this copy; an empty value makes the documentation step report failure.
            DocFolder = tbDocumentation.Text;
        }

        /// <summary>
        /// Only buttons are locked; the path text boxes are read-only anyway, and unlocking
        /// re-enables the ESI and documentation buttons even when their options are off.
        /// </summary>
        private void LockUserInput(bool block)
        {
            btnOutputFolderBrowse.Enabled = !block;
            btnStart.Enabled = !block;
            btnCancel.Enabled = !block;
            btnChangeDocumentationFile.Enabled = !block;
            btnChangeEsiFile.Enabled = !block;
        }

        private void CreateFileBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Reports with CurStep 0 drive the progress bar; any other report only logs its text,
            // and an empty text logs nothing.
            if (e.UserState is CreateFilesProgressChangedArguments)
            {
                CreateFilesProgressChangedArguments args = (CreateFilesProgressChangedArguments)e.UserState;

                if (args.CurStep == 0)
                {
                    // progress of this file
                    UpdateProgressview(args.CurProgress, args.MaxProgress, args.Progresstext);
                }
                else
                {
                    if (string.IsNullOrEmpty(args.Progresstext) == false)
                    {
                        AppendToLogger(args.Progresstext);
                    }
                }
            }
        }

        /// <summary>
        /// Handle animation of progress bars in dialog.
        /// </summary>
        private void UpdateProgressview(int cur, int max, string text)
        {
            // A positive max gives a determinate bar; a negative max switches to marquee, and cur
            // 0 in that mode returns to blocks; max 0 only logs the text.
            if (max > 0)
            {
                if (pbFileProgress.Maximum != max)
                {
                    pbFileProgress.Maximum = max;
                }

                if (pbFileProgress.Style != ProgressBarStyle.Blocks)
                {
                    pbFileProgress.Style = ProgressBarStyle.Blocks;
                }

                // The value is written only while cur does not exceed Maximum, so an overshooting
                // cur leaves the bar at its last value.
                if (pbFileProgress.Maximum >= cur)
                {
                    pbFileProgress.Value = cur;
                }
            }
            else if (max < 0)
            {
                if (pbFileProgress.Maximum != cur + 1)
                {
                    pbFileProgress.Value = cur;
                }

                if (pbFileProgress.Style != ProgressBarStyle.Marquee)
                {
                    pbFileProgress.Style = ProgressBarStyle.Marquee;
                }

                if (cur == 0)
                {
                    pbFileProgress.Style = ProgressBarStyle.Blocks;
                }
            }
            if (string.IsNullOrEmpty(text) == false)
            {
                AppendToLogger(text);
            }
            // Update forces an immediate repaint, as the UI thread may be busy handling a burst of
            // reports.
            pbFileProgress.Update();
        }

        private void CreateFileBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cancelled and failed runs unlock all buttons so the user can adjust paths and start
            // again.
            if (e.Cancelled == true)
            {
                _GenerateInProgress = false;
                LockUserInput(false);
            }
            else if (e.Error != null)
            {
                // An exception that escaped the worker is logged as one of the file generation,
                // and the buttons are unlocked as after a cancelled run.
                ProjectLogger.AppendToLogger(LogLevel.Error, "Exception during file generation." + e.Error.Message);
                AppendToLogger("Exception during file generation." + e.Error.Message);
                _GenerateInProgress = false;
                LockUserInput(false);
            }
            else
            {
                // After success only the Cancel button, relabelled Close, is re-enabled; Start
                // stays disabled, so a second run needs a new dialog.
                btnCancel.Enabled = true;
                btnCancel.Text = "Close";
                _GenerateInProgress = false;

                AppendToLogger(Environment.NewLine + "Create Slave files finished");
                CreateFileFinishedDialog finishedDialog = new CreateFileFinishedDialog(tbOutputFolder.Text);
                // The finished dialog is modal and receives the output folder; it is not disposed
                // here.
                finishedDialog.ShowDialog();
            }

            // Leaves the bar full after every outcome, including cancellation.
            pbFileProgress.Value = pbFileProgress.Maximum;
        }

        /// <summary>
        /// Called from both the UI thread and DoWork on the worker thread; if the log control is
        /// already disposed the text is dropped silently.
        /// </summary>
        private void AppendToLogger(string text)
        {
            if (rtbProgressLogger.IsDisposed)
            {
                return;
            }

            // Invoke blocks the worker until the UI thread has appended the line, so log lines
            // keep their order.
            if (rtbProgressLogger.InvokeRequired)
            {
                // We weren't called from the main thread
                rtbProgressLogger.Invoke(new MethodInvoker(
                                            delegate()
                                            {
                                                rtbProgressLogger.AppendText(string.Format("{0}{1}", text, Environment.NewLine));
                                                rtbProgressLogger.ScrollToCaret();
                                                rtbProgressLogger.Update();
                                            }));
            }
            else
            {
                // We were called from the main thread
                rtbProgressLogger.AppendText(string.Format("{0}{1}", text, Environment.NewLine));
                rtbProgressLogger.ScrollToCaret();
                rtbProgressLogger.Update();
            }
        }

        /// <summary>
        /// Returns a full path without extension for extra output files, or an empty string when
        /// the project file does not exist.
        /// </summary>
        private string CreateAdditionalFilePath()
        {
            if (File.Exists(_Project.ProjectFile))
            {
                string FileName = Path.GetFileNameWithoutExtension(_Project.ProjectFile);
                string FileFolder = tbOutputFolder.Text;

                if (string.IsNullOrEmpty(FileName))
                {
                    // A project path with no file name falls back to the DeviceName slave setting.
                    FileName = _Project.SlaveSettings[SettingNames.DeviceName].Value;
                }

                // check if file are placed in source folder. (often the source folder is name Src)
                if (File.Exists(_Project.ProjectFile))
                {
                    // Output C:\Proj\Src has parent C:\Proj; if the project file lies in C:\Proj
                    // the file goes beside it, otherwise it is placed in the output folder itself.
                    if (Path.GetDirectoryName(_Project.ProjectFile) == Directory.GetParent(FileFolder).FullName)
                    {
                        FileFolder = Path.GetDirectoryName(_Project.ProjectFile);
                    }
                }

                return Path.GetFullPath(FileFolder + "\\" + FileName);
            }

            return string.Empty;
        }

        /// <summary>
        /// KeyPreview is enabled on the form, so Escape closes the dialog whichever control has
        /// focus, still subject to the FormClosing check.
        /// </summary>
        private void GenerateFilesDialog_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.Close();
            }
        }
        #endregion UI file generation code
    }

}
