namespace ET9300Tools.SscConfigurator.UI
{
    partial class GenerateFilesDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenerateFilesDialog));
            this.labelSourceFolder = new System.Windows.Forms.Label();
            this.tbOutputFolder = new System.Windows.Forms.TextBox();
            this.btnOutputFolderBrowse = new System.Windows.Forms.Button();
            this.gbLogger = new System.Windows.Forms.GroupBox();
            this.pbFileProgress = new System.Windows.Forms.ProgressBar();
            this.rtbProgressLogger = new System.Windows.Forms.RichTextBox();
            this.folderBrowserDialogOutputFolder = new System.Windows.Forms.FolderBrowserDialog();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.CreateFileBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.tbProjectFile = new System.Windows.Forms.TextBox();
            this.labelProjectFile = new System.Windows.Forms.Label();
            this.labelEsiFile = new System.Windows.Forms.Label();
            this.labelDocumentation = new System.Windows.Forms.Label();
            this.tbEsiFile = new System.Windows.Forms.TextBox();
            this.tbDocumentation = new System.Windows.Forms.TextBox();
            this.btnChangeEsiFile = new System.Windows.Forms.Button();
            this.btnChangeDocumentationFile = new System.Windows.Forms.Button();
            this.saveFileDialogOutputFile = new System.Windows.Forms.SaveFileDialog();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.gbLogger.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelSourceFolder
            // 
            this.labelSourceFolder.AutoSize = true;
            this.labelSourceFolder.Location = new System.Drawing.Point(92, 41);
            this.labelSourceFolder.Name = "labelSourceFolder";
            this.labelSourceFolder.Size = new System.Drawing.Size(73, 13);
            this.labelSourceFolder.TabIndex = 0;
            this.labelSourceFolder.Text = "Source Folder";
            // 
            // tbOutputFolder
            // 
            this.tbOutputFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbOutputFolder.Location = new System.Drawing.Point(171, 39);
            this.tbOutputFolder.Name = "tbOutputFolder";
            this.tbOutputFolder.ReadOnly = true;
            this.tbOutputFolder.Size = new System.Drawing.Size(419, 20);
            this.tbOutputFolder.TabIndex = 1;
            this.tbOutputFolder.TabStop = false;
            this.toolTip1.SetToolTip(this.tbOutputFolder, "Destination folder for the source files");
            // 
            // btnOutputFolderBrowse
            // 
            this.btnOutputFolderBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOutputFolderBrowse.Location = new System.Drawing.Point(596, 36);
            this.btnOutputFolderBrowse.Name = "btnOutputFolderBrowse";
            this.btnOutputFolderBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnOutputFolderBrowse.TabIndex = 0;
            this.btnOutputFolderBrowse.Text = "Change";
            this.btnOutputFolderBrowse.UseVisualStyleBackColor = true;
            this.btnOutputFolderBrowse.Click += new System.EventHandler(this.btnOutputFolderBrowse_Click);
            // 
            // gbLogger
            // 
            this.gbLogger.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbLogger.Controls.Add(this.pbFileProgress);
            this.gbLogger.Controls.Add(this.rtbProgressLogger);
            this.gbLogger.Location = new System.Drawing.Point(16, 115);
            this.gbLogger.Name = "gbLogger";
            this.gbLogger.Size = new System.Drawing.Size(655, 383);
            this.gbLogger.TabIndex = 3;
            this.gbLogger.TabStop = false;
            this.gbLogger.Text = "Progress";
            // 
            // pbFileProgress
            // 
            this.pbFileProgress.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pbFileProgress.Location = new System.Drawing.Point(3, 357);
            this.pbFileProgress.Name = "pbFileProgress";
            this.pbFileProgress.Size = new System.Drawing.Size(649, 23);
            this.pbFileProgress.TabIndex = 1;
            this.pbFileProgress.Visible = false;
            // 
            // rtbProgressLogger
            // 
            this.rtbProgressLogger.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbProgressLogger.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtbProgressLogger.Location = new System.Drawing.Point(3, 16);
            this.rtbProgressLogger.Name = "rtbProgressLogger";
            this.rtbProgressLogger.ReadOnly = true;
            this.rtbProgressLogger.Size = new System.Drawing.Size(649, 364);
            this.rtbProgressLogger.TabIndex = 0;
            this.rtbProgressLogger.TabStop = false;
            this.rtbProgressLogger.Text = "";
            // 
            // folderBrowserDialogOutputFolder
            // 
            this.folderBrowserDialogOutputFolder.Description = "Folder Destination Folder for new Source Files";
            // 
            // btnStart
            // 
            this.btnStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStart.Location = new System.Drawing.Point(596, 509);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 23);
            this.btnStart.TabIndex = 1;
            this.btnStart.Text = "&Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(515, 509);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // CreateFileBackgroundWorker
            // 
            this.CreateFileBackgroundWorker.WorkerReportsProgress = true;
            this.CreateFileBackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.CreateFileBackgroundWorker_DoWork);
            this.CreateFileBackgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.CreateFileBackgroundWorker_ProgressChanged);
            this.CreateFileBackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.CreateFileBackgroundWorker_RunWorkerCompleted);
            // 
            // tbProjectFile
            // 
            this.tbProjectFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbProjectFile.Location = new System.Drawing.Point(95, 13);
            this.tbProjectFile.Name = "tbProjectFile";
            this.tbProjectFile.ReadOnly = true;
            this.tbProjectFile.Size = new System.Drawing.Size(495, 20);
            this.tbProjectFile.TabIndex = 10;
            this.toolTip1.SetToolTip(this.tbProjectFile, "Project file containing the current settings and slave files");
            // 
            // labelProjectFile
            // 
            this.labelProjectFile.AutoSize = true;
            this.labelProjectFile.Location = new System.Drawing.Point(13, 15);
            this.labelProjectFile.Name = "labelProjectFile";
            this.labelProjectFile.Size = new System.Drawing.Size(59, 13);
            this.labelProjectFile.TabIndex = 11;
            this.labelProjectFile.Text = "Project File";
            // 
            // labelEsiFile
            // 
            this.labelEsiFile.AutoSize = true;
            this.labelEsiFile.Location = new System.Drawing.Point(92, 67);
            this.labelEsiFile.Name = "labelEsiFile";
            this.labelEsiFile.Size = new System.Drawing.Size(43, 13);
            this.labelEsiFile.TabIndex = 12;
            this.labelEsiFile.Text = "ESI File";
            // 
            // labelDocumentation
            // 
            this.labelDocumentation.AutoSize = true;
            this.labelDocumentation.Location = new System.Drawing.Point(92, 93);
            this.labelDocumentation.Name = "labelDocumentation";
            this.labelDocumentation.Size = new System.Drawing.Size(59, 13);
            this.labelDocumentation.TabIndex = 13;
            this.labelDocumentation.Text = "Doc Folder";
            // 
            // tbEsiFile
            // 
            this.tbEsiFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbEsiFile.Location = new System.Drawing.Point(171, 65);
            this.tbEsiFile.Name = "tbEsiFile";
            this.tbEsiFile.ReadOnly = true;
            this.tbEsiFile.Size = new System.Drawing.Size(419, 20);
            this.tbEsiFile.TabIndex = 14;
            this.toolTip1.SetToolTip(this.tbEsiFile, "Destination ESI file");
            this.tbEsiFile.TextChanged += new System.EventHandler(this.tbEsiFile_TextChanged);
            // 
            // tbDocumentation
            // 
            this.tbDocumentation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDocumentation.Location = new System.Drawing.Point(171, 90);
            this.tbDocumentation.Name = "tbDocumentation";
            this.tbDocumentation.ReadOnly = true;
            this.tbDocumentation.Size = new System.Drawing.Size(419, 20);
            this.tbDocumentation.TabIndex = 14;
            this.toolTip1.SetToolTip(this.tbDocumentation, "Destination folder for the documentation. The default documentation settings create a .chm file");
            this.tbDocumentation.TextChanged += new System.EventHandler(this.tbDocumentation_TextChanged);
            // 
            // btnChangeEsiFile
            // 
            this.btnChangeEsiFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChangeEsiFile.Location = new System.Drawing.Point(596, 63);
            this.btnChangeEsiFile.Name = "btnChangeEsiFile";
            this.btnChangeEsiFile.Size = new System.Drawing.Size(75, 23);
            this.btnChangeEsiFile.TabIndex = 15;
            this.btnChangeEsiFile.Text = "Change";
            this.btnChangeEsiFile.UseVisualStyleBackColor = true;
            this.btnChangeEsiFile.Click += new System.EventHandler(this.btnChangeEsiFile_Click);
            // 
            // btnChangeDocumentationFile
            // 
            this.btnChangeDocumentationFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChangeDocumentationFile.Location = new System.Drawing.Point(596, 88);
            this.btnChangeDocumentationFile.Name = "btnChangeDocumentationFile";
            this.btnChangeDocumentationFile.Size = new System.Drawing.Size(75, 23);
            this.btnChangeDocumentationFile.TabIndex = 15;
            this.btnChangeDocumentationFile.Text = "Change";
            this.btnChangeDocumentationFile.UseVisualStyleBackColor = true;
            this.btnChangeDocumentationFile.Click += new System.EventHandler(this.btnChangeDocumentationFile_Click);
            // 
            // GenerateFilesDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(683, 544);
            this.Controls.Add(this.btnChangeDocumentationFile);
            this.Controls.Add(this.btnChangeEsiFile);
            this.Controls.Add(this.tbDocumentation);
            this.Controls.Add(this.tbEsiFile);
            this.Controls.Add(this.labelDocumentation);
            this.Controls.Add(this.labelEsiFile);
            this.Controls.Add(this.labelProjectFile);
            this.Controls.Add(this.tbProjectFile);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.gbLogger);
            this.Controls.Add(this.btnOutputFolderBrowse);
            this.Controls.Add(this.tbOutputFolder);
            this.Controls.Add(this.labelSourceFolder);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(592, 507);
            this.Name = "GenerateFilesDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Create new Slave Files";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.fGenerateFile_FormClosing);
            this.Load += new System.EventHandler(this.fGenerateFile_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.GenerateFilesDialog_KeyUp);
            this.gbLogger.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelSourceFolder;
        private System.Windows.Forms.TextBox tbOutputFolder;
        private System.Windows.Forms.Button btnOutputFolderBrowse;
        private System.Windows.Forms.GroupBox gbLogger;
        private System.Windows.Forms.ProgressBar pbFileProgress;
        private System.Windows.Forms.RichTextBox rtbProgressLogger;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogOutputFolder;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnCancel;
        private System.ComponentModel.BackgroundWorker CreateFileBackgroundWorker;
        private System.Windows.Forms.TextBox tbProjectFile;
        private System.Windows.Forms.Label labelProjectFile;
        private System.Windows.Forms.Label labelEsiFile;
        private System.Windows.Forms.Label labelDocumentation;
        private System.Windows.Forms.TextBox tbEsiFile;
        private System.Windows.Forms.TextBox tbDocumentation;
        private System.Windows.Forms.Button btnChangeEsiFile;
        private System.Windows.Forms.Button btnChangeDocumentationFile;
        private System.Windows.Forms.SaveFileDialog saveFileDialogOutputFile;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
