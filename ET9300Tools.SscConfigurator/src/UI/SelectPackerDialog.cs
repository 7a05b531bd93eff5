/*
 * Offers WinRAR, Winzip and 7-zip as external unpackers and yields one of them as CurPacker, with
 * its executable path and argument template. Call ShowSelectPackerDialog first. It picks the first
 * preconfigured packer whose executable exists, and opens the dialog only when none does. In the
 * dialog, the combo box copies the chosen entry's path and argument into CurPacker, and OK asks
 * for the executable when it is not at the default path. Cancel empties ExeFile and Argument, and
 * GetCurrentPacker then returns those empty fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace ET9300Tools.SscConfigurator.UI
{
    internal partial class SelectPackerDialog : Form
    {
        /// <summary>
        /// Placeholder for the archive file inside each argument template.
        /// </summary>
        internal static string ArchivVariable
        { 
            get { return "$(FILE)";}
        }

        /// <summary>
        /// Placeholder for the destination folder inside each argument template.
        /// </summary>
        internal static string DstFolderVar
        { 
            get { return "$(DSTFOLDER)"; }
        }

        internal PackerSetup CurPacker;
        private List<PackerSetup> PreconfiguredPacker;

        internal SelectPackerDialog()
        {
            InitializeComponent();

            PreconfiguredPacker = new List<PackerSetup>();   
            string ProgramFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            
            string NativeProgramFiles = ProgramFiles;
            // A 32-bit process on a 64-bit system gets "C:\Program Files (x86)" as ProgramFiles,
            // and dropping " (x86)" gives the native "C:\Program Files".
            if (Environment.Is64BitOperatingSystem)
            {
                if (ProgramFiles.EndsWith(" (x86)"))
                {
                    NativeProgramFiles = ProgramFiles.Replace(" (x86)", "");
                }
            }

            // Each packer uses the native path when its executable exists there and otherwise
            // falls back to the ProgramFiles path, which may not exist either.
            if (File.Exists(NativeProgramFiles + "\\WinRAR\\winrar.exe"))
            {
                PreconfiguredPacker.Add(new PackerSetup("WinRAR", NativeProgramFiles + "\\WinRAR\\winrar.exe", "x " + ArchivVariable + " " + DstFolderVar));
            }
            else
            {
                PreconfiguredPacker.Add(new PackerSetup("WinRAR", ProgramFiles + "\\WinRAR\\winrar.exe", "x " + ArchivVariable + " " + DstFolderVar));
            }

            if (File.Exists(NativeProgramFiles + "\\Winzip\\winzip32.exe"))
            {
                PreconfiguredPacker.Add(new PackerSetup("Winzip", NativeProgramFiles + "\\Winzip\\winzip32.exe", "-e -o " + ArchivVariable + " " + DstFolderVar));
            }
            else
            {
                PreconfiguredPacker.Add(new PackerSetup("Winzip", ProgramFiles + "\\Winzip\\winzip32.exe", "-e -o " + ArchivVariable + " " + DstFolderVar));
            }

            if (File.Exists(NativeProgramFiles + "\\7-zip\\7z.exe"))
            {
                PreconfiguredPacker.Add(new PackerSetup("7-zip", NativeProgramFiles + "\\7-zip\\7z.exe", "x " + ArchivVariable + " -o" + DstFolderVar + " -y"));
            }
            else
            {
                PreconfiguredPacker.Add(new PackerSetup("7-zip", ProgramFiles + "\\7-zip\\7z.exe", "x " + ArchivVariable + " -o" + DstFolderVar + " -y"));
            }

            // Starts with empty fields. The SelectedIndex assignment below raises
            // SelectedIndexChanged, which fills ExeFile and Argument from the first entry.
            this.CurPacker = new PackerSetup("", "", "");

            foreach (PackerSetup setup in PreconfiguredPacker)
            {
                this.comboBoxPreConfiguration.Items.Add(setup.Name);
            }
            this.comboBoxPreConfiguration.SelectedIndex = 0;
        }

        internal void ShowSelectPackerDialog()
        {
            // DefaultPackerIsInstalled already sets CurPacker when it succeeds, so the dialog
            // opens only when no preconfigured executable exists.
            if (!this.DefaultPackerIsInstalled())
            {
                this.ShowDialog();
            }
        }

        internal PackerSetup GetCurrentPacker()
        {
            return this.CurPacker;
        }

        private bool DefaultPackerIsInstalled()
        {
            bool bPackerInstalled = false;
            // List order sets the priority (WinRAR, then Winzip, then 7-zip), and the first
            // executable that exists wins.
            foreach (PackerSetup setup in PreconfiguredPacker)
            {
                if (File.Exists(setup.ExeFile))
                {
                    CurPacker = setup;
                    bPackerInstalled = true;
                    break;
                }
            }
            return bPackerInstalled;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            FileInfo file = new FileInfo(this.CurPacker.ExeFile);
            
            // The chosen default path is missing, so the user browses for the executable. The
            // filter admits only that file name, e.g. "WinRAR|winrar.exe". Declining the browse
            // leaves ExeFile empty, but the dialog still closes with OK.
            if (!file.Exists)
            {
                OpenFileDialog open = new OpenFileDialog();
                open.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                open.Title = this.PreconfiguredPacker[this.comboBoxPreConfiguration.SelectedIndex].Name + " installation path";
                open.Multiselect = false;
                open.Filter = this.PreconfiguredPacker[this.comboBoxPreConfiguration.SelectedIndex].Name + "|" + file.Name;
                ConfigMessageBox.ShowDialog("The selected packer is not located in the default installation folder." +
                    "\nPlease select the correct folder", MessageBoxButtons.OK, MessageBoxIcon.Information);
                if (open.ShowDialog() == DialogResult.OK)
                {
                    this.CurPacker.ExeFile = open.FileName;
                }
                else
                {
                    this.CurPacker.ExeFile = "";
                }
                open.Dispose();
            }
            
            DialogResult = DialogResult.OK;
            this.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Empty fields mark that no packer was chosen.
            this.CurPacker.Argument = "";
            this.CurPacker.ExeFile = "";
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void comboBoxPreConfiguration_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips index -1, which occurs when nothing is selected.
            if (this.comboBoxPreConfiguration.SelectedIndex >= 0 && this.comboBoxPreConfiguration.SelectedIndex < this.PreconfiguredPacker.Count)
            {
                this.CurPacker.ExeFile = this.PreconfiguredPacker[this.comboBoxPreConfiguration.SelectedIndex].ExeFile;               
                this.tbArguments.Text = this.PreconfiguredPacker[comboBoxPreConfiguration.SelectedIndex].Argument;
                this.CurPacker.Argument = this.tbArguments.Text;
            }
        }

        private void comboBoxPreConfiguration_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter in the combo box acts like the OK button, including the browse for a missing
            // executable.
            if (e.KeyCode == Keys.Enter)
            {
                this.buttonOK_Click(this, EventArgs.Empty);
            }
        }
    }
}
