using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace ET9300Tools.SscConfigurator.UI
{
    /// <summary>
    /// Tells that the slave files were created and where; the folder link opens the folder.
    /// </summary>
    internal partial class CreateFileFinishedDialog : Form
    {
        private string _OutputFolder = string.Empty;

        /// <summary>
        /// Creates the dialog for the folder the files were written to.
        /// </summary>
        /// <param name="outputFolder">The output folder of the generated files</param>
        internal CreateFileFinishedDialog(string outputFolder)
        {
            InitializeComponent();

            // GetFullPath gives the folder in the form of the system, for the text and the shell.
            _OutputFolder = Path.GetFullPath(outputFolder);
            linkLabelOutputFolder.Text = _OutputFolder;
        }

        private void linkLabelOutputFolder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The folder is handed to the shell, which opens it in the file manager.
                Process.Start(_OutputFolder);
            }
            catch (Exception ex)
            {
                ConfigMessageBox.ShowDialog("Failed to open the folder \"" + _OutputFolder + "\"." + Environment.NewLine + ex.Message);
            }
        }
    }
}
