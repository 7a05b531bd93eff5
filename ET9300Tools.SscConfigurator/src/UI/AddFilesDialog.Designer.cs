namespace ET9300Tools.SscConfigurator.UI
{
  partial class AddFilesDialog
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
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddFilesDialog));
      this.ofdSlaveFiles = new System.Windows.Forms.OpenFileDialog();
      this.lvSelectedFiles = new System.Windows.Forms.ListView();
      this.cbHwFile = new System.Windows.Forms.CheckBox();
      this.cbApplFile = new System.Windows.Forms.CheckBox();
      this.panelFileSettings = new System.Windows.Forms.Panel();
      this.rbBinaryFile = new System.Windows.Forms.RadioButton();
      this.rbHeaderFile = new System.Windows.Forms.RadioButton();
      this.rbSourceFile = new System.Windows.Forms.RadioButton();
      this.cbUserFile = new System.Windows.Forms.CheckBox();
      this.btnOK = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.panelFileSettings.SuspendLayout();
      this.SuspendLayout();
      // 
      // ofdSlaveFiles
      // 
      this.ofdSlaveFiles.Multiselect = true;
      this.ofdSlaveFiles.Title = "Select files to add";
      // 
      // lvSelectedFiles
      // 
      this.lvSelectedFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.lvSelectedFiles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.lvSelectedFiles.HideSelection = false;
      this.lvSelectedFiles.Location = new System.Drawing.Point(12, 12);
      this.lvSelectedFiles.MultiSelect = false;
      this.lvSelectedFiles.Name = "lvSelectedFiles";
      this.lvSelectedFiles.ShowGroups = false;
      this.lvSelectedFiles.ShowItemToolTips = true;
      this.lvSelectedFiles.Size = new System.Drawing.Size(191, 205);
      this.lvSelectedFiles.TabIndex = 0;
      this.lvSelectedFiles.UseCompatibleStateImageBehavior = false;
      this.lvSelectedFiles.View = System.Windows.Forms.View.List;
      this.lvSelectedFiles.SelectedIndexChanged += new System.EventHandler(this.lvSelectedFiles_SelectedIndexChanged);
      // 
      // cbHwFile
      // 
      this.cbHwFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.cbHwFile.AutoSize = true;
      this.cbHwFile.Location = new System.Drawing.Point(3, 95);
      this.cbHwFile.Name = "cbHwFile";
      this.cbHwFile.Size = new System.Drawing.Size(91, 17);
      this.cbHwFile.TabIndex = 5;
      this.cbHwFile.Text = "Hardware File";
      this.cbHwFile.UseVisualStyleBackColor = true;
      this.cbHwFile.Click += new System.EventHandler(this.OnFlagChanged);
      // 
      // cbApplFile
      // 
      this.cbApplFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.cbApplFile.AutoSize = true;
      this.cbApplFile.Location = new System.Drawing.Point(3, 72);
      this.cbApplFile.Name = "cbApplFile";
      this.cbApplFile.Size = new System.Drawing.Size(97, 17);
      this.cbApplFile.TabIndex = 4;
      this.cbApplFile.Text = "Application File";
      this.cbApplFile.UseVisualStyleBackColor = true;
      this.cbApplFile.Click += new System.EventHandler(this.OnFlagChanged);
      // 
      // panelFileSettings
      // 
      this.panelFileSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.panelFileSettings.Controls.Add(this.cbHwFile);
      this.panelFileSettings.Controls.Add(this.rbBinaryFile);
      this.panelFileSettings.Controls.Add(this.cbApplFile);
      this.panelFileSettings.Controls.Add(this.rbHeaderFile);
      this.panelFileSettings.Controls.Add(this.rbSourceFile);
      this.panelFileSettings.Controls.Add(this.cbUserFile);
      this.panelFileSettings.Location = new System.Drawing.Point(206, 12);
      this.panelFileSettings.Name = "panelFileSettings";
      this.panelFileSettings.Size = new System.Drawing.Size(106, 151);
      this.panelFileSettings.TabIndex = 6;
      // 
      // rbBinaryFile
      // 
      this.rbBinaryFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.rbBinaryFile.AutoSize = true;
      this.rbBinaryFile.Location = new System.Drawing.Point(3, 49);
      this.rbBinaryFile.Name = "rbBinaryFile";
      this.rbBinaryFile.Size = new System.Drawing.Size(70, 17);
      this.rbBinaryFile.TabIndex = 3;
      this.rbBinaryFile.TabStop = true;
      this.rbBinaryFile.Text = "Binary file";
      this.rbBinaryFile.UseVisualStyleBackColor = true;
      this.rbBinaryFile.Click += new System.EventHandler(this.OnTypeChanged);
      // 
      // rbHeaderFile
      // 
      this.rbHeaderFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.rbHeaderFile.AutoSize = true;
      this.rbHeaderFile.Location = new System.Drawing.Point(3, 26);
      this.rbHeaderFile.Name = "rbHeaderFile";
      this.rbHeaderFile.Size = new System.Drawing.Size(76, 17);
      this.rbHeaderFile.TabIndex = 2;
      this.rbHeaderFile.TabStop = true;
      this.rbHeaderFile.Text = "Header file";
      this.rbHeaderFile.UseVisualStyleBackColor = true;
      this.rbHeaderFile.Click += new System.EventHandler(this.OnTypeChanged);
      // 
      // rbSourceFile
      // 
      this.rbSourceFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.rbSourceFile.AutoSize = true;
      this.rbSourceFile.Location = new System.Drawing.Point(3, 3);
      this.rbSourceFile.Name = "rbSourceFile";
      this.rbSourceFile.Size = new System.Drawing.Size(75, 17);
      this.rbSourceFile.TabIndex = 1;
      this.rbSourceFile.TabStop = true;
      this.rbSourceFile.Text = "Source file";
      this.rbSourceFile.UseVisualStyleBackColor = true;
      this.rbSourceFile.Click += new System.EventHandler(this.OnTypeChanged);
      // 
      // cbUserFile
      // 
      this.cbUserFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.cbUserFile.AutoSize = true;
      this.cbUserFile.Location = new System.Drawing.Point(3, 118);
      this.cbUserFile.Name = "cbUserFile";
      this.cbUserFile.Size = new System.Drawing.Size(64, 17);
      this.cbUserFile.TabIndex = 6;
      this.cbUserFile.Text = "UserFile";
      this.cbUserFile.UseVisualStyleBackColor = true;
      this.cbUserFile.Click += new System.EventHandler(this.OnFlagChanged);
      // 
      // btnOK
      // 
      this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnOK.Location = new System.Drawing.Point(237, 223);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(75, 23);
      this.btnOK.TabIndex = 7;
      this.btnOK.Text = "&OK";
      this.btnOK.UseVisualStyleBackColor = true;
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.Location = new System.Drawing.Point(156, 223);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 8;
      this.btnCancel.Text = "Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // AddFilesDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(324, 252);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.panelFileSettings);
      this.Controls.Add(this.lvSelectedFiles);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.KeyPreview = true;
      this.MinimizeBox = false;
      this.Name = "AddFilesDialog";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Add Slave Files";
      this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.AddFilesDialog_KeyUp);
      this.panelFileSettings.ResumeLayout(false);
      this.panelFileSettings.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.OpenFileDialog ofdSlaveFiles;
    private System.Windows.Forms.ListView lvSelectedFiles;
    private System.Windows.Forms.CheckBox cbUserFile;
    private System.Windows.Forms.Panel panelFileSettings;
    private System.Windows.Forms.RadioButton rbBinaryFile;
    private System.Windows.Forms.RadioButton rbHeaderFile;
    private System.Windows.Forms.RadioButton rbSourceFile;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.CheckBox cbHwFile;
    private System.Windows.Forms.CheckBox cbApplFile;
  }
}
