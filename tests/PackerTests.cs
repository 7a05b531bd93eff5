/*
 * Checks that the main window builds a slave project from a zipped stack by extracting it with an
 * external packer picked in a dialog. MakeArchive prepares a fresh folder holding a real archive
 * and a file that only has a .zip name, and AnswerPackerDialog answers the modal windows the
 * window call opens and collects their messages. One test checks the extracted files, the settings
 * tree and the project's paths. The other checks that Cancel and a failing packer leave no project
 * behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ET9300Tools.SscConfigurator.UI;
using ET9300Utilities.ET9300Project;
using Xunit;

namespace ET9300.Tests
{
    /// <summary>
    /// A new project from a stack archive, extracted by Debian's 7z through the packer dialog (needs
    /// an X display and p7zip-full).
    /// </summary>
    [Collection("Windows")]
    public class PackerTests
    {
        /// <summary>
        /// Zips the test configuration (cfg) and the stack sources (src) into MyStack.zip in a new
        /// folder, beside another file named Broken.zip that is no archive.
        /// </summary>
        private static string MakeArchive()
        {
            // CopyToNewFolder returns the copied file inside a new GUID-named temp folder, so
            // taking its directory gives each test a folder of its own.
            string folder = Path.GetDirectoryName(ParserTests.CopyToNewFolder(Path.Combine("Project", "SlaveConfigFile.escfg")));
            string stack = Path.Combine(folder, "stack");
            Directory.CreateDirectory(Path.Combine(stack, "cfg"));
            File.Move(Path.Combine(folder, "SlaveConfigFile.escfg"), Path.Combine(stack, "cfg", "SlaveConfigFile.escfg"));
            Directory.CreateDirectory(Path.Combine(stack, "src"));
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "Packer", "src")))
                File.Copy(file, Path.Combine(stack, "src", Path.GetFileName(file)));
            // CreateFromDirectory leaves out the base directory by default, so cfg and src sit at
            // the archive root and extract to MyStack/cfg and MyStack/src as asserted below.
            ZipFile.CreateFromDirectory(stack, Path.Combine(folder, "MyStack.zip"));
            // Only the name makes this look like an archive; its text content is what makes 7z end
            // with exit code 2 in the cancel test.
            File.WriteAllText(Path.Combine(folder, "Broken.zip"), "no archive");
            // This is set for the whole process, so any per-user settings the window reads or
            // writes under XDG_CONFIG_HOME land in this fresh folder instead of being shared
            // between runs.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(folder, "config"));
            return folder;
        }

        /// <summary>
        /// Runs the action; the packer dialog it shows is answered with 7-zip at /usr/bin/7z and OK,
        /// or with Cancel, and each message box with OK. Gives the messages.
        /// </summary>
        private static List<string> AnswerPackerDialog(bool ok, Action action)
        {
            List<string> messages = new List<string>();
            // A Windows Forms timer ticks on the thread's message loop, and the modal dialogs the
            // action opens run that loop, so Tick fires while action() is still blocked in
            // ShowDialog.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                // ToArray takes a snapshot because clicking OK or setting DialogResult closes
                // forms and changes OpenForms during the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    // Skipping hidden forms avoids answering a form before it is shown or while it
                    // is closing.
                    if (!form.Visible)
                        continue;
                    SelectPackerDialog dialog = form as SelectPackerDialog;
                    if (dialog != null && ok)
                    {
                        ((ComboBox)dialog.Controls["comboBoxPreConfiguration"]).SelectedItem = "7-zip";
                        // As the user's browse for the program would set it.
                        dialog.CurPacker.ExeFile = "/usr/bin/7z";
                        ((Button)dialog.Controls["buttonOK"]).PerformClick();
                    }
                    else if (dialog != null)
                    {
                        ((Button)dialog.Controls["buttonCancel"]).PerformClick();
                    }
                    else if (form.GetType().Name == "MessageBoxForm")
                    {
                        // Message boxes are recognised by the internal type name MessageBoxForm,
                        // and their text is read through reflection from the non-public field
                        // msgbox_text, so this depends on that private layout of the WinForms
                        // implementation.
                        messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
                        // Setting DialogResult on a modal form closes it, which lets the blocked
                        // call continue.
                        form.DialogResult = DialogResult.OK;
                    }
                }
            };
            timer.Start();
            action();
            timer.Stop();
            // An empty list means no message box appeared during the action.
            return messages;
        }

        [Fact]
        public void NewProjectFromArchiveExtractsItWith7zAndShowsTheProject()
        {
            string folder = MakeArchive();
            using (SscToolMainWindow window = new SscToolMainWindow(new string[0]))
            {
                window.Show();

                bool created = false;
                // The delegate runs on this thread, so created holds CreateProjectFromArchive's
                // result once the timer has answered the dialog.
                Assert.Empty(AnswerPackerDialog(true, delegate { created = window.CreateProjectFromArchive(Path.Combine(folder, "MyStack.zip")); }));

                Assert.True(created);
                Assert.True(File.Exists(Path.Combine(folder, "MyStack", "src", "mailbox.c")));
                TreeView tree = (TreeView)window.Controls.Find("tvSettings", true).First();
                Assert.Equal(new string[] { "Slave/Hardware", "Slave/Mailbox" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
                SlaveProject project = ((ConfiguratorTreeNode)tree.Nodes[0]).LinkedControl._Project;
                // ConfigurationFile may hold backslashes, so they are turned into slashes and the
                // path is made absolute before comparing it with the extracted location.
                Assert.Equal(Path.Combine(folder, "MyStack", "cfg", "SlaveConfigFile.escfg"), Path.GetFullPath(project.ConfigurationFile.Replace('\\', '/')));
                Assert.Equal(Path.Combine(folder, "MyStack", "src", "ecatappl.c"), Path.GetFullPath(project.SlaveFiles["ecatappl.c"].LocalFile.Replace('\\', '/')));
            }
        }

        [Fact]
        public void CancelMakesNoProjectAndAFailingPackerIsReported()
        {
            string folder = MakeArchive();
            using (SscToolMainWindow window = new SscToolMainWindow(new string[0]))
            {
                window.Show();
                TreeView tree = (TreeView)window.Controls.Find("tvSettings", true).First();

                bool created = true;
                // With Cancel the call returns false, creates no MyStack folder and shows no
                // message.
                Assert.Empty(AnswerPackerDialog(false, delegate { created = window.CreateProjectFromArchive(Path.Combine(folder, "MyStack.zip")); }));
                Assert.False(created);
                Assert.False(Directory.Exists(Path.Combine(folder, "MyStack")));

                created = true;
                // The same window is reused, and 7z is chosen again, but this archive cannot be
                // read.
                List<string> messages = AnswerPackerDialog(true, delegate { created = window.CreateProjectFromArchive(Path.Combine(folder, "Broken.zip")); });
                Assert.False(created);
                Assert.Equal("Failed to extract \"" + Path.Combine(folder, "Broken.zip") + "\" with \"/usr/bin/7z\"." + Environment.NewLine +
                    "The packer ended with exit code 2.", messages.Single());
                // The tree is still empty after both attempts, so neither of them added a project.
                Assert.Empty(tree.Nodes);
            }
        }
    }
}
