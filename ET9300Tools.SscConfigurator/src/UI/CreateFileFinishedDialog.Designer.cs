namespace ET9300Tools.SscConfigurator.UI
{
    internal partial class CreateFileFinishedDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelFinished = new System.Windows.Forms.Label();
            this.linkLabelOutputFolder = new System.Windows.Forms.LinkLabel();
            this.buttonOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelFinished
            // 
            this.labelFinished.AutoSize = true;
            this.labelFinished.Location = new System.Drawing.Point(12, 9);
            this.labelFinished.Name = "labelFinished";
            this.labelFinished.Size = new System.Drawing.Size(214, 13);
            this.labelFinished.TabIndex = 0;
            this.labelFinished.Text = "The slave files were created in the folder:";
            // 
            // linkLabelOutputFolder
            // 
            this.linkLabelOutputFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabelOutputFolder.AutoEllipsis = true;
            this.linkLabelOutputFolder.Location = new System.Drawing.Point(12, 31);
            this.linkLabelOutputFolder.Name = "linkLabelOutputFolder";
            this.linkLabelOutputFolder.Size = new System.Drawing.Size(410, 13);
            this.linkLabelOutputFolder.TabIndex = 1;
            this.linkLabelOutputFolder.TabStop = true;
            this.linkLabelOutputFolder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelOutputFolder_LinkClicked);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(347, 57);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // CreateFileFinishedDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonOK;
            this.ClientSize = new System.Drawing.Size(434, 92);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.linkLabelOutputFolder);
            this.Controls.Add(this.labelFinished);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateFileFinishedDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Create Slave Files";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelFinished;
        private System.Windows.Forms.LinkLabel linkLabelOutputFolder;
        private System.Windows.Forms.Button buttonOK;
    }
}
