/*
 * Shows the project's SSC and configuration file versions and a grid bound to the project's slave
 * file collection. From here the user can add, remove, reload and open user files. Buttons and
 * context menu items call the same add, remove and reload methods, and remove and reload are
 * enabled only while the selected row is a user file. The grid is bound again whenever the
 * collection changes, and each binding reruns the column setup that picks, names and orders the
 * visible columns. When the project reports that it was saved, the linked tree node is renamed
 * after the project file, on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ET9300Utilities.ET9300Project;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Forms.Layout;
using ET9300Utilities.ApplicationHandler;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Specialized;

namespace ET9300Tools.SscConfigurator.UI
{
    /// <summary>
    /// Control that is used to configure global project settings
    /// </summary>
    internal class ProjectControl : ConfiguratorBasicControl
    {
        /// <summary>
        /// Delegate used to call UpdateProjectNodeText again on the UI thread.
        /// </summary>
        private delegate void UpdateProjectNodeTextHandle(string text);
        private System.ComponentModel.IContainer components;
        private Label label3;
        private Label label5;
        private TextBox tbCfgFileVersion;
        private TextBox tbBaseSscVersion;
        private DataGridView dgvFiles;
        private ContextMenuStrip cmsFile;
        private ToolStripMenuItem miRemoveUserFile;
        private ToolStripMenuItem miAddFile;
        private ToolStripMenuItem miReloadFile;
        private Button btnAddFiles;
        private Button btnRemoveFile;
        private Button btnReloadFile;
        private ToolTip toolTipItems;

        //Constructors
        protected internal ProjectControl(SlaveProject project, ConfiguratorTreeNode linkedNode,SscToolMainWindow parent)
            : base(project,linkedNode, parent)
        {
            InitializeComponent();

            // Assigned again after the base constructor; both hold the same project.
            _Project = project;
            // Subscribed so that saving the project renames the linked tree node.
            _Project.ProjectPropertyChanged += new PropertyChangedEventHandler(Project_ProjectPropertyChanged);

            tbBaseSscVersion.Text = _Project.Version;
            tbCfgFileVersion.Text = _Project.CfgVersion;

            // Binding raises DataSourceChanged, which sets up the columns. Under Mono the grid
            // builds its columns again when it is first shown; DataBindingComplete follows each
            // build, so the columns are set up again then.
            dgvFiles.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(dgvFiles_DataSourceChanged);
            dgvFiles.DataSource = _Project.SlaveFiles;

            _Project.SlaveFiles.CollectionChanged += new NotifyCollectionChangedEventHandler(SlaveFiles_CollectionChanged);
            dgvFiles.MultiSelect = false;
            // Remove and reload start disabled until dgvFiles_SelectionChanged sees a user file
            // selected.
            miRemoveUserFile.Enabled = false;
            miReloadFile.Enabled = false;
            btnReloadFile.Enabled = false;
            btnRemoveFile.Enabled = false;
            TabStop = false;
        }

        private void SlaveFiles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Unbinding first makes the later assignment a real change of DataSource, which raises
            // DataSourceChanged and reruns the column setup.
            dgvFiles.DataSource = null;
            // The collection raises no list events, so the currency manager of the grid may still
            // point at a removed row; Refresh makes it follow the collection again.
            ((CurrencyManager)dgvFiles.BindingContext[_Project.SlaveFiles]).Refresh();
            dgvFiles.DataSource = _Project.SlaveFiles;
        }
        private void Project_ProjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the ProjectSaved notification is handled; other property names are ignored.
            if(e.PropertyName.Equals("ProjectSaved"))
            {
                if (string.IsNullOrEmpty(_Project.ProjectFile))
                    LinkedNode.Name = "EtherCAT Slave";
                else
                    LinkedNode.Name = Path.GetFileNameWithoutExtension(_Project.ProjectFile);

                UpdateProjectNodeText(LinkedNode.Name);
            }
        }

        private void UpdateProjectNodeText(string text)
        {
            // If the call arrives on another thread, Invoke runs this method again on the UI
            // thread, and that second call sets the text.
            if (InvokeRequired)
            {
                Invoke(new UpdateProjectNodeTextHandle(UpdateProjectNodeText), text);
                return;
            }
            LinkedNode.Text = text;
        }

        private void miAddFile_Click(object sender, EventArgs e)
        {
            AddNewSlaveFiles();
        }

        private void miRemoveUserFile_Click(object sender, EventArgs e)
        {
            RemoveSlaveFiles();
        }
        private void miReloadFile_Click(object sender, EventArgs e)
        {
            ReloadSlaveFiles();
        }

        private void dgvFiles_SelectionChanged(object sender, EventArgs e)
        {


            // With any selection other than exactly one row, the enabled state stays as it was.
            if (dgvFiles.SelectedRows != null && dgvFiles.SelectedRows.Count == 1)
            {

                if (dgvFiles.SelectedRows[0].DataBoundItem is SlaveFile)
                {
                    // Example: selecting a generic file disables both menu items and both buttons,
                    // and selecting a user file enables all four.
                    if (((SlaveFile)dgvFiles.SelectedRows[0].DataBoundItem).Flags.HasFlag(FileFlags.UserFile))
                    {
                        miRemoveUserFile.Enabled = true;
                        miReloadFile.Enabled = true;
                        btnReloadFile.Enabled = true;
                        btnRemoveFile.Enabled = true;
                    }
                    else
                    {
                        miRemoveUserFile.Enabled = false;
                        miReloadFile.Enabled = false;
                        btnReloadFile.Enabled = false;
                        btnRemoveFile.Enabled = false;
                    }
                }
            }
        }

        private void btnAddFiles_Click(object sender, EventArgs e)
        {
            AddNewSlaveFiles();
        }

        private void btnRemoveFile_Click(object sender, EventArgs e)
        {
            RemoveSlaveFiles();           
        }

        private void btnReloadFile_Click(object sender, EventArgs e)
        {
            ReloadSlaveFiles();
        }

        private void AddNewSlaveFiles()
        {
            AddFilesDialog diag = new AddFilesDialog();
            // A null or empty list means nothing was chosen, and the project stays unchanged.
            List<SlaveFile> newSlaveFiles = diag.ShowAddFileDialog();

            //Add file to project and update GUI content
            if ((newSlaveFiles != null)&&(newSlaveFiles.Count > 0))
            {
                // Files added before a failing Add stay in the project; only the remaining ones
                // are skipped.
                try
                {
                    foreach (SlaveFile newFile in newSlaveFiles)
                        _Project.SlaveFiles.Add(newFile);
                }
                catch (Exception exc)
                {
                    ConfigMessageBox.ShowDialog("Failed to add new slave files.\n" + exc.Message);
                }
            }
        }

        /// <summary>
        /// Remove a slave file from current project
        /// </summary>
        private void RemoveSlaveFiles()
        {
            // Set only when a user file is actually removed, so refusing a generic file shows no
            // status message.
            bool someFilesRemoved = false;

            //Remove the selected slave file from project
            if (dgvFiles.SelectedRows != null && dgvFiles.SelectedRows.Count == 1)
            {
                SlaveFile currentRow = null;

                //Iterate all selected rows
                for (int iIndex = 0; iIndex < dgvFiles.SelectedRows.Count; iIndex++)
                {
                    // The loop visits at most one row, because the check above requires exactly
                    // one selected row.
                    if (dgvFiles.SelectedRows[iIndex].DataBoundItem is SlaveFile)
                    {
                        currentRow = (SlaveFile)dgvFiles.SelectedRows[iIndex].DataBoundItem;

                        if (!currentRow.Flags.HasFlag(FileFlags.UserFile))
                            ConfigMessageBox.ShowDialog("The slave file " + currentRow.Name + " can not be removed.");
                        else
                        {
                            someFilesRemoved = true;
                            _Project.SlaveFiles.Remove(currentRow);
                        }
                    }
                }
            }

            if (someFilesRemoved)
                UpdateParentWindowStatusBar("File(s) removed from project");

            return;
        }


        /// <summary>
        /// Edit the selected slave file
        /// </summary>
        /// <param name="file"></param>
        private void OnEditRequest(SlaveFile file)
        {
            Process process;

            // Only user files of type CPP or H are opened; every other file gets the message
            // below.
            if (file.FileType == SlaveFileType.CPP || file.FileType == SlaveFileType.H)
            {
                if (file.Flags.HasFlag(FileFlags.UserFile))
                {
                    file.CreateLocalFile(String.Empty);
                    // Process.Start with a file path opens the file with the program associated
                    // with its type.
                    process = Process.Start(file.LocalFile);
                    // Disposing releases only the handle; the started program keeps running.
                    if (process != null)
                        process.Dispose();
                    return;
                }
            }

            ConfigMessageBox.ShowDialog("Only user specific source files can be edit.");
        }

        /// <summary>
        /// Reload a slave file
        /// </summary>
        private void ReloadSlaveFiles()
        {
            //Reload the selected slave file
            if (dgvFiles.SelectedRows != null && dgvFiles.SelectedRows.Count == 1)
            {
                SlaveFile currentRow = null;
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Title = "Select local slave file";
                openFileDialog.Multiselect = false;
                // Holds the folder of the last file picked in the dialog, so later rows can be
                // found there without asking again.
                string prevDir = string.Empty;


                //Iterate all selected rows
                for (int iIndex = 0; iIndex < dgvFiles.SelectedRows.Count; iIndex++)
                {
                    if (dgvFiles.SelectedRows[iIndex].DataBoundItem is SlaveFile)
                    {
                        currentRow = (SlaveFile)dgvFiles.SelectedRows[iIndex].DataBoundItem;

                        // A file that is not a user file ends the whole reload with a message, and
                        // nothing after it is read.
                        if (!currentRow.Flags.HasFlag(FileFlags.UserFile))
                        {
                            ConfigMessageBox.ShowDialog("This file can not be updated. Run Project update to update generic slave files");
                            openFileDialog.Dispose();
                            return;
                        }
                        else
                        {
                            // Lookup order: the file's own local path, then the folder picked
                            // last, then a dialog.
                            if (File.Exists(currentRow.LocalFile))
                                currentRow.ReadFileContent(currentRow.LocalFile);
                            else
                            {
                                if (File.Exists(prevDir + "\\" + currentRow.Name))
                                    currentRow.ReadFileContent(prevDir + "\\" + currentRow.Name);
                                else
                                {
                                    // The file name serves as both label and pattern, so the
                                    // dialog lists only files with exactly that name, for example
                                    // "main.c|main.c".
                                    openFileDialog.Filter = currentRow.Name + "|" + currentRow.Name;

                                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                                    {                                     
                                        currentRow.ReadFileContent(openFileDialog.FileName);
                                        prevDir = Path.GetDirectoryName(openFileDialog.FileName);
                                    }
                                    else
                                    {
                                        // A cancelled dialog reads nothing, so the reload ends
                                        // without a status message.
                                        openFileDialog.Dispose();
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
                openFileDialog.Dispose();
                // Reached only when no row was refused and no dialog was cancelled.
                UpdateParentWindowStatusBar("File(s) reloaded");
            }

            return;
        }

        private void dgvFiles_DataSourceChanged(object sender, EventArgs e)
        {
            // Runs for both DataSourceChanged and DataBindingComplete; nothing is done while the
            // source is null during rebinding.
            if (dgvFiles.DataSource is SlaveFileCollection)
            {
                PropertyInfo[] aProperties = typeof(SlaveFile).GetProperties();

                foreach (PropertyInfo aProperty in aProperties)
                {
                    DataGridViewColumn aColumn;

                    aColumn = dgvFiles.Columns[aProperty.Name];
                    if (aColumn != null)
                    {
                        switch (aProperty.Name)
                        {
                            case "Name":
                                aColumn.Visible = true;
                                aColumn.HeaderText = "File name";
                                aColumn.Width = 140;
                                aColumn.DisplayIndex = 1;
                                break;

                            case "Version":
                                aColumn.Visible = true;
                                aColumn.Width = 60;
                                aColumn.DisplayIndex = 3;
                                break;

                            case "Summary":
                                aColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                                aColumn.HeaderText = "Description";
                                aColumn.DisplayIndex = 2;
                                break;

                            case "FileImage":
                                aColumn.HeaderText = string.Empty;
                                aColumn.Width = 20;
                                // A white selection background keeps the icon cell from taking the
                                // row highlight.
                                aColumn.DefaultCellStyle.SelectionBackColor = Color.White;
                                aColumn.DisplayIndex = 0;
                                break;

                            // Every other property column is hidden; Summary and FileImage keep
                            // whatever visibility they already have.
                            default:
                                aColumn.Visible = false;
                                break;
                        }
                    }
                }
                // Under Mono hiding a column does not widen the fill column; a layout does.
                dgvFiles.PerformLayout();
            }
        }

        private void dgvFiles_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            
            // Header clicks report a row index of -1 and are ignored.
            if ((e.RowIndex < 0)||(dgvFiles.Rows.Count < (e.RowIndex-1)))
                return;

            if (dgvFiles.Rows[e.RowIndex].DataBoundItem is SlaveFile)
            {
                OnEditRequest((SlaveFile)dgvFiles.Rows[e.RowIndex].DataBoundItem);
            }

        }

        private void dgvFiles_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            // Tooltips appear only for user files whose local file exists; all other cells get
            // none.
            if ((e.RowIndex >= 0) && (e.RowIndex < dgvFiles.Rows.Count) && (dgvFiles.Rows[e.RowIndex].DataBoundItem is SlaveFile))
            {
                SlaveFile file = ((SlaveFile)dgvFiles.Rows[e.RowIndex].DataBoundItem);

                if (File.Exists(file.LocalFile))
                {
                    if (file.Flags.HasFlag(FileFlags.UserFile))
                    {
                        // The "T" format is the long time pattern, so the tooltip shows the time
                        // of the last change without the date.
                        e.ToolTipText = file.LocalFile + " (update " + file.LastChanged.ToString("T") + ")";
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.dgvFiles = new System.Windows.Forms.DataGridView();
            cmsFile = new ContextMenuStrip(this.components);
            miRemoveUserFile = new ToolStripMenuItem();
            miAddFile = new ToolStripMenuItem();
            miReloadFile = new ToolStripMenuItem();
            this.tbCfgFileVersion = new System.Windows.Forms.TextBox();
            this.tbBaseSscVersion = new System.Windows.Forms.TextBox();
            this.btnReloadFile = new System.Windows.Forms.Button();
            this.btnAddFiles = new System.Windows.Forms.Button();
            this.btnRemoveFile = new System.Windows.Forms.Button();
            this.toolTipItems = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dgvFiles)).BeginInit();
            cmsFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 32);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(94, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Config File Version";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 10);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(66, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "SSC Version";
            // 
            // dgvFiles
            // 
            this.dgvFiles.AllowUserToAddRows = false;
            this.dgvFiles.AllowUserToDeleteRows = false;
            this.dgvFiles.AllowUserToOrderColumns = true;
            this.dgvFiles.AllowUserToResizeColumns = false;
            this.dgvFiles.AllowUserToResizeRows = false;
            this.dgvFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvFiles.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvFiles.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvFiles.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgvFiles.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgvFiles.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFiles.ContextMenuStrip = cmsFile;
            this.dgvFiles.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgvFiles.GridColor = System.Drawing.SystemColors.Window;
            this.dgvFiles.Location = new System.Drawing.Point(6, 51);
            this.dgvFiles.MultiSelect = false;
            this.dgvFiles.Name = "dgvFiles";
            this.dgvFiles.ReadOnly = true;
            this.dgvFiles.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgvFiles.RowHeadersVisible = false;
            this.dgvFiles.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvFiles.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dgvFiles.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvFiles.Size = new System.Drawing.Size(577, 264);
            this.dgvFiles.StandardTab = true;
            this.dgvFiles.TabIndex = 1;
            this.dgvFiles.DataSourceChanged += new System.EventHandler(this.dgvFiles_DataSourceChanged);
            this.dgvFiles.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvFiles_CellDoubleClick);
            this.dgvFiles.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.dgvFiles_CellToolTipTextNeeded);
            this.dgvFiles.SelectionChanged += new System.EventHandler(this.dgvFiles_SelectionChanged);
            // 
            // cmsFile
            // 
            this.cmsFile.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miRemoveUserFile,
            this.miAddFile,
            this.miReloadFile});
            this.cmsFile.Name = "cmsFile";
            this.cmsFile.Size = new System.Drawing.Size(139, 70);
            // 
            // miRemoveUserFile
            // 
            this.miRemoveUserFile.Name = "miRemoveUserFile";
            this.miRemoveUserFile.Size = new System.Drawing.Size(138, 22);
            this.miRemoveUserFile.Text = "Remove File";
            this.miRemoveUserFile.Click += new System.EventHandler(this.miRemoveUserFile_Click);
            // 
            // miAddFile
            // 
            this.miAddFile.Name = "miAddFile";
            this.miAddFile.Size = new System.Drawing.Size(138, 22);
            this.miAddFile.Text = "Add File(s)";
            this.miAddFile.Click += new System.EventHandler(this.miAddFile_Click);
            // 
            // miReloadFile
            // 
            this.miReloadFile.Name = "miReloadFile";
            this.miReloadFile.Size = new System.Drawing.Size(138, 22);
            this.miReloadFile.Text = "Reload File";
            this.miReloadFile.Click += new System.EventHandler(this.miReloadFile_Click);
            // 
            // tbCfgFileVersion
            // 
            this.tbCfgFileVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbCfgFileVersion.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbCfgFileVersion.Location = new System.Drawing.Point(103, 32);
            this.tbCfgFileVersion.Name = "tbCfgFileVersion";
            this.tbCfgFileVersion.ReadOnly = true;
            this.tbCfgFileVersion.Size = new System.Drawing.Size(100, 13);
            this.tbCfgFileVersion.TabIndex = 0;
            this.tbCfgFileVersion.TabStop = false;
            this.toolTipItems.SetToolTip(this.tbCfgFileVersion, "Configuration file version used for this project");
            // 
            // tbBaseSscVersion
            // 
            this.tbBaseSscVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbBaseSscVersion.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbBaseSscVersion.Location = new System.Drawing.Point(103, 10);
            this.tbBaseSscVersion.Name = "tbBaseSscVersion";
            this.tbBaseSscVersion.ReadOnly = true;
            this.tbBaseSscVersion.Size = new System.Drawing.Size(100, 13);
            this.tbBaseSscVersion.TabIndex = 0;
            this.tbBaseSscVersion.TabStop = false;
            this.toolTipItems.SetToolTip(this.tbBaseSscVersion, "SSC version used fot this project");
            // 
            // btnReloadFile
            // 
            this.btnReloadFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReloadFile.Location = new System.Drawing.Point(346, 321);
            this.btnReloadFile.Name = "btnReloadFile";
            this.btnReloadFile.Size = new System.Drawing.Size(75, 23);
            this.btnReloadFile.TabIndex = 4;
            this.btnReloadFile.Text = "Reload File";
            this.toolTipItems.SetToolTip(this.btnReloadFile, "Reload Content of the selected file");
            this.btnReloadFile.UseVisualStyleBackColor = true;
            this.btnReloadFile.Click += new System.EventHandler(this.btnReloadFile_Click);
            // 
            // btnAddFiles
            // 
            this.btnAddFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddFiles.Location = new System.Drawing.Point(508, 321);
            this.btnAddFiles.Name = "btnAddFiles";
            this.btnAddFiles.Size = new System.Drawing.Size(75, 23);
            this.btnAddFiles.TabIndex = 2;
            this.btnAddFiles.Text = "Add File(s)";
            this.toolTipItems.SetToolTip(this.btnAddFiles, "Add new file(s). These files will not be evaluated by the tool");
            this.btnAddFiles.UseVisualStyleBackColor = true;
            this.btnAddFiles.Click += new System.EventHandler(this.btnAddFiles_Click);
            // 
            // btnRemoveFile
            // 
            this.btnRemoveFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveFile.Location = new System.Drawing.Point(427, 321);
            this.btnRemoveFile.Name = "btnRemoveFile";
            this.btnRemoveFile.Size = new System.Drawing.Size(75, 23);
            this.btnRemoveFile.TabIndex = 3;
            this.btnRemoveFile.Text = "Remove File";
            this.toolTipItems.SetToolTip(this.btnRemoveFile, "Remove selected file");
            this.btnRemoveFile.UseVisualStyleBackColor = true;
            this.btnRemoveFile.Click += new System.EventHandler(this.btnRemoveFile_Click);
            // 
            // toolTipItems
            // 
            this.toolTipItems.ShowAlways = true;
            // 
            // ProjectControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbCfgFileVersion);
            this.Controls.Add(this.dgvFiles);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.tbBaseSscVersion);
            this.Controls.Add(this.btnReloadFile);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnAddFiles);
            this.Controls.Add(this.btnRemoveFile);
            this.Name = "ProjectControl";
            this.Size = new System.Drawing.Size(586, 347);
            ((System.ComponentModel.ISupportInitialize)(this.dgvFiles)).EndInit();
            cmsFile.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
