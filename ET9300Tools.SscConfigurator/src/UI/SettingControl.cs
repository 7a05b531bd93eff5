/*
 * Shows the settings of one tree node in an editable grid, with a second grid below listing their
 * active conflicts. ShowControl calls FillRows, which rebuilds the rows from the project's
 * settings and keeps each SlaveSetting in its row's Tag. UpdateRows then refreshes the values and
 * conflict images from those Tags. An edit in the Value column reaches
 * dgvSettings_CellValueChanged, which may check the text, writes it to the setting and calls
 * UpdateRows again. The _Filling flag is set around every fill done by the code, so the grid's
 * change event ignores it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ET9300Utilities.ET9300Project;

namespace ET9300Tools.SscConfigurator.UI
{
    /// <summary>
    /// Control that is used to edit the settings of one settings tree node
    /// </summary>
    internal class SettingControl : ConfiguratorBasicControl
    {
        private System.ComponentModel.IContainer components;
        private DataGridView dgvSettings;
        private DataGridViewImageColumn colConflict;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewTextBoxColumn colValue;
        private DataGridViewTextBoxColumn colDescription;
        /// <summary>
        /// Read-only list with one row per active conflict of the listed settings, rebuilt by each
        /// UpdateRows.
        /// </summary>
        private DataGridView dgvConflicts;
        private DataGridViewImageColumn colConflictImage;
        private DataGridViewTextBoxColumn colConflictText;
        private SplitContainer splitContainer;
        /// <summary>
        /// Shown for settings without an active conflict; an empty image cell would show the
        /// missing-image mark.
        /// </summary>
        private static readonly Image NoConflictImage = new Bitmap(16, 16);
        /// <summary>
        /// Set while the rows are filled, so the filling is not taken as an edit.
        /// </summary>
        private bool _Filling;

        //Constructors
        protected internal SettingControl(SlaveProject project, ConfiguratorTreeNode linkedNode, SscToolMainWindow parent)
            : base(project, linkedNode, parent)
        {
            InitializeComponent();
        }

        //Controls visibility
        internal override void ShowControl(Options options)
        {
            // The rows are built when the page is shown, so values changed elsewhere (other pages,
            // applied configurations) are shown.
            FillRows(options);
            base.ShowControl(options);
        }

        /// <summary>
        /// Lists the settings whose NodePath is the path of the linked node; read-only ones only with
        /// the ShowReadOnlySettings option.
        /// </summary>
        private void FillRows(Options options)
        {
            _Filling = true;
            // Rows of an earlier showing are dropped, so every row is built again from the
            // project.
            dgvSettings.Rows.Clear();

            foreach (SlaveSetting setting in _Project.SlaveSettings)
            {
                // A setting belongs here only when its NodePath equals the linked node's CfgPath
                // exactly; only Tristate.True counts as read-only, so any other state is listed
                // and editable.
                if (setting.NodePath != LinkedNode.CfgPath || (setting.Flags.bReadOnly == Tristate.True && !options.ShowReadOnlySettings))
                    continue;

                // The values follow the column order colConflict, colName, colValue,
                // colDescription; the conflict cell starts null and UpdateRows fills it.
                int index = dgvSettings.Rows.Add(null, setting.Name, setting.Value, setting.Description);
                DataGridViewRow row = dgvSettings.Rows[index];
                // The Tag is the only link from a row back to its setting; UpdateRows and the
                // change handler cast it back.
                row.Tag = setting;
                // Read-only settings are calculated from the others and can not be edited.
                if (setting.Flags.bReadOnly == Tristate.True)
                {
                    row.ReadOnly = true;
                    row.DefaultCellStyle.ForeColor = Color.Gray;
                }
            }
            _Filling = false;

            // Called after _Filling is cleared, because UpdateRows sets and clears the flag
            // itself.
            UpdateRows();
        }

        /// <summary>
        /// Shows the current values, the image of the first active conflict of each setting, and
        /// every active conflict of the listed settings with its image and text.
        /// </summary>
        private void UpdateRows()
        {
            _Filling = true;
            // The conflict list is rebuilt on every update, so it holds no conflicts that are no
            // longer active.
            dgvConflicts.Rows.Clear();

            foreach (DataGridViewRow row in dgvSettings.Rows)
            {
                SlaveSetting setting = (SlaveSetting)row.Tag;
                // Writing the value raises CellValueChanged, which _Filling makes the handler
                // ignore.
                row.Cells[colValue.Index].Value = setting.Value;
                row.Cells[colConflict.Index].Value = NoConflictImage;
                // Example: a setting with two active conflicts shows the image of the first in its
                // row and adds two lines below, each as "Name: InfoText".
                if (setting.ActiveConflicts.Count > 0)
                    row.Cells[colConflict.Index].Value = setting.ActiveConflicts[0].ConflictImage;

                foreach (SettingsConflict conflict in setting.ActiveConflicts)
                    dgvConflicts.Rows.Add(conflict.ConflictImage, setting.Name + ": " + conflict.InfoText);
            }
            _Filling = false;
        }

        private void dgvSettings_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells (row index -1) and changes in columns other than Value are not edits of
            // a setting.
            if (_Filling || e.RowIndex < 0 || e.ColumnIndex != colValue.Index)
                return;

            SlaveSetting setting = (SlaveSetting)dgvSettings.Rows[e.RowIndex].Tag;
            object value = dgvSettings.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            // A cleared cell gives null, which is taken as empty text.
            string text = (value == null) ? string.Empty : value.ToString();
            // With BlockMismatchingValues a text that does not convert to the setting's type is
            // refused and the old value is shown again.
            if (_Project.Options.BlockMismatchingValues)
            {
                try
                {
                    // Used only as a check: its result is dropped and the text as typed is stored
                    // below.
                    setting.FormatValue(text);
                }
                catch (Exception ex)
                {
                    ConfigMessageBox.ShowDialog("\"" + text + "\" is no valid value of " + setting.Name + "." + Environment.NewLine + ex.Message);
                    // Puts the old value back in the cell, since the setting was not changed.
                    UpdateRows();
                    return;
                }
            }
            // Without BlockMismatchingValues any text is stored unchecked.
            setting.Value = text;

            // Dependent settings and conflicts follow the new value.
            UpdateRows();
            UpdateParentWindowStatusBar(setting.Name + " changed");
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
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.dgvSettings = new System.Windows.Forms.DataGridView();
            this.colConflict = new System.Windows.Forms.DataGridViewImageColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvConflicts = new System.Windows.Forms.DataGridView();
            this.colConflictImage = new System.Windows.Forms.DataGridViewImageColumn();
            this.colConflictText = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvConflicts)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer.Panel1.Controls.Add(this.dgvSettings);
            this.splitContainer.Panel2.Controls.Add(this.dgvConflicts);
            this.splitContainer.Size = new System.Drawing.Size(586, 347);
            this.splitContainer.SplitterDistance = 250;
            this.splitContainer.TabIndex = 0;
            // 
            // dgvSettings
            // 
            this.dgvSettings.AllowUserToAddRows = false;
            this.dgvSettings.AllowUserToDeleteRows = false;
            this.dgvSettings.AllowUserToResizeRows = false;
            this.dgvSettings.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvSettings.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvSettings.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colConflict,
            this.colName,
            this.colValue,
            this.colDescription});
            this.dgvSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvSettings.Location = new System.Drawing.Point(0, 0);
            this.dgvSettings.MultiSelect = false;
            this.dgvSettings.Name = "dgvSettings";
            this.dgvSettings.RowHeadersVisible = false;
            this.dgvSettings.Size = new System.Drawing.Size(586, 250);
            this.dgvSettings.TabIndex = 0;
            this.dgvSettings.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvSettings_CellValueChanged);
            // 
            // colConflict
            // 
            this.colConflict.HeaderText = string.Empty;
            this.colConflict.Name = "colConflict";
            this.colConflict.ReadOnly = true;
            this.colConflict.Width = 20;
            // 
            // colName
            // 
            this.colName.HeaderText = "Name";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.Width = 180;
            // 
            // colValue
            // 
            this.colValue.HeaderText = "Value";
            this.colValue.Name = "colValue";
            this.colValue.Width = 100;
            // 
            // colDescription
            // 
            this.colDescription.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colDescription.HeaderText = "Description";
            this.colDescription.Name = "colDescription";
            this.colDescription.ReadOnly = true;
            // 
            // dgvConflicts
            // 
            this.dgvConflicts.AllowUserToAddRows = false;
            this.dgvConflicts.AllowUserToDeleteRows = false;
            this.dgvConflicts.AllowUserToResizeRows = false;
            this.dgvConflicts.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvConflicts.ColumnHeadersVisible = false;
            this.dgvConflicts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colConflictImage,
            this.colConflictText});
            this.dgvConflicts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvConflicts.Location = new System.Drawing.Point(0, 0);
            this.dgvConflicts.Name = "dgvConflicts";
            this.dgvConflicts.ReadOnly = true;
            this.dgvConflicts.RowHeadersVisible = false;
            this.dgvConflicts.Size = new System.Drawing.Size(586, 93);
            this.dgvConflicts.TabIndex = 1;
            // 
            // colConflictImage
            // 
            this.colConflictImage.Name = "colConflictImage";
            this.colConflictImage.Width = 20;
            // 
            // colConflictText
            // 
            this.colConflictText.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colConflictText.Name = "colConflictText";
            // 
            // SettingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Name = "SettingControl";
            this.Size = new System.Drawing.Size(586, 347);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvConflicts)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
