/*
 * Lets the user pick code files and set each file's type and flags before the files are added.
 * ShowAddFileDialog first runs the file picker through SelectNewFiles, which fills _Files and the
 * list view. The modal dialog opens only when at least one file was picked. Selecting a list entry
 * loads that file's flags and type into the check boxes and radio buttons. Their click handlers
 * write changes back to the same SlaveFile object. Cancel or Escape sets _Files to null, so the
 * caller gets null, while OK returns the edited list.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using ET9300Utilities.ET9300Project;

namespace ET9300Tools.SscConfigurator.UI
{
  partial class AddFilesDialog:Form
  {
    #region member variables
    // List of files that will be included in the project
    private List<SlaveFile> _Files;

    // The currently selected file
    private SlaveFile _SelectedFile;
    #endregion


    internal AddFilesDialog()
    {
      InitializeComponent();

      // Disable the Usersettings until it is implemented.
      cbUserFile.Enabled = false;
      cbUserFile.Visible = false;
      // Removing the control only takes it out of the layout. OnFlagChanged still reads its
      // Checked value, which the selection handler loads from the file's ExcludeFromDocumentation
      // flag, so that flag is kept.
      if (cbUserFile.Parent != null)
        cbUserFile.Parent.Controls.Remove(cbUserFile);

      // Disable binary file type until it is supported
      if (rbBinaryFile.Parent != null)
        rbBinaryFile.Parent.Controls.Remove(rbBinaryFile);

      // Set the filter for the file select
      ofdSlaveFiles.Filter = "Code file | *.c;*.cpp;*.h";
      
      // Initialize the file container
      _Files = new List<SlaveFile>();
    }

    internal List<SlaveFile> ShowAddFileDialog()
    {
      if (this.SelectNewFiles())
        ShowDialog();
      // Returns an empty list when the picker was cancelled or returned no files, and null when
      // this dialog was cancelled.
      return _Files;
    }

    private bool SelectNewFiles()
    {
      if (_Files == null)
        _Files = new List<SlaveFile>();

      _Files.Clear();

      if (ofdSlaveFiles.ShowDialog() == DialogResult.OK)
      {
        lvSelectedFiles.Items.Clear();
        SlaveFile NewFile = null;
        foreach (string FileName in ofdSlaveFiles.FileNames)
        {
          NewFile = new SlaveFile(FileName, true);
          _Files.Add(NewFile);
          // Items are keyed by local path and shown by name. The selection handler finds the file
          // by the shown name and stops at the first match.
          lvSelectedFiles.Items.Add(NewFile.LocalFile, NewFile.Name, string.Empty);
        }

        // Selecting the first item raises SelectedIndexChanged, so the settings panel already
        // shows that file's values when the dialog opens.
        if (lvSelectedFiles.Items.Count > 0)
          lvSelectedFiles.SelectedIndices.Add(0);
      }

      return _Files != null && _Files.Count > 0;
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
      this.Close();
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      // Cancel the add file dialog
      _Files = null;
      this.Close();
    }

    private void lvSelectedFiles_SelectedIndexChanged(object sender, EventArgs e)
    {
      _SelectedFile = null;
      // The settings panel is enabled only for a single selection, which keeps its click handlers
      // from running while _SelectedFile is null.
      panelFileSettings.Enabled = false;
      if (lvSelectedFiles.SelectedIndices != null && lvSelectedFiles.SelectedIndices.Count == 1)
      {
        panelFileSettings.Enabled = true;

        int i = lvSelectedFiles.SelectedIndices[0];
        for (int j = 0; j < _Files.Count; j++)
        {
          if (_Files[j].Name == lvSelectedFiles.Items[i].Text)
          {
            _SelectedFile = _Files[j];
            cbUserFile.Checked = _SelectedFile.Flags.HasFlag(FileFlags.ExcludeFromDocumentation);
            cbHwFile.Checked = _SelectedFile.Flags.HasFlag(FileFlags.HardwareSpecific);
            cbApplFile.Checked = _SelectedFile.Flags.HasFlag(FileFlags.ApplicationRelated);

            rbSourceFile.Checked = false;
            rbHeaderFile.Checked = false;
            rbBinaryFile.Checked = false;

            switch (_SelectedFile.FileType)
            {
              case SlaveFileType.BinaryFile:
                {
                  rbBinaryFile.Checked = true;
                  break;
                }
              case SlaveFileType.HeaderFile:
                {
                  rbHeaderFile.Checked = true;
                  break;
                }
              case SlaveFileType.SourceFile:
                {
                  rbSourceFile.Checked = true;
                  break;
                }
              case SlaveFileType.Unknown:
                {
                  break;
                }
            }
            break;
          }
        }
      }
    }

    private void OnFlagChanged(object sender, EventArgs e)
    {
      FileFlags NewFileFlags = FileFlags.None;
      if (cbUserFile.Checked)
        NewFileFlags |= FileFlags.ExcludeFromDocumentation;
      if (cbHwFile.Checked)
        NewFileFlags |= FileFlags.HardwareSpecific;
      if(cbApplFile.Checked)
        NewFileFlags |= FileFlags.ApplicationRelated;

      // Flags are rebuilt from all three boxes and written only when they differ. For example,
      // Hardware and Application checked gives HardwareSpecific | ApplicationRelated.
      if (_SelectedFile.Flags != NewFileFlags)
        _SelectedFile.UpdateFileFlags(NewFileFlags);
    }

    private void OnTypeChanged(object sender, EventArgs e)
    {
      SlaveFileType NewFileType = SlaveFileType.Unknown;

      if (rbBinaryFile.Checked)
        NewFileType = SlaveFileType.BinaryFile;
      else if (rbHeaderFile.Checked)
        NewFileType = SlaveFileType.HeaderFile;
      else if (rbSourceFile.Checked)
        NewFileType = SlaveFileType.SourceFile;

      if (_SelectedFile.FileType != NewFileType)
        _SelectedFile.FileType = NewFileType;
    }

    private void AddFilesDialog_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Escape)
      {
        _Files = null;
        this.Close();
      }
    }
  }
}
