/*
 * Drives the configurator's main window the way a user would. Each test copies the test
 * configuration into its own folder and opens a window on it. It then changes the tree selection,
 * grid cell values, menu items and buttons, and checks both the window and the project object
 * reached through the tree's root node. Message boxes are answered by a timer that polls the open
 * forms while the action runs, so modal boxes don't block the test. The options file is redirected
 * per test through XDG_CONFIG_HOME, and the registry is redirected for the whole class by the
 * MonoRegistryFolder fixture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ET9300Tools.SscConfigurator.UI;
using ET9300Utilities.ET9300Project;
using Microsoft.Win32;
using Xunit;

namespace ET9300.Tests
{
    /// <summary>
    /// The configurator's main window driven through its menu, tree and grids (needs an X display).
    /// </summary>
    [Collection("Windows")]
    public class ConfiguratorTests : IClassFixture<MonoRegistryFolder>
    {
        /// <summary>
        /// Copies the test configuration with its extra file and CSV table into a new folder, and
        /// lets the options file go to a new folder too.
        /// </summary>
        private static string CopyConfiguration()
        {
            // CopyToNewFolder gives the path of the copied configuration, and its folder becomes
            // the test folder. The data files are copied next to it, so each test changes only its
            // own copies.
            string folder = Path.GetDirectoryName(ParserTests.CopyToNewFolder(Path.Combine("Configurator", "SlaveConfigFile.escfg")));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "Configurator", "extra.c"), Path.Combine(folder, "extra.c"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "Parser", "MyDevice.csv"), Path.Combine(folder, "MyDevice.csv"));
            // With XDG_CONFIG_HOME pointing inside the test folder, the options file goes to
            // config/SscConfigurator under it, where ShowReadOnlySettings writes it and the
            // options-file assertion looks for it. The variable stays set for the process after
            // this returns, and the next test's call replaces it.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(folder, "config"));
            return folder;
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Controls.Find with true searches all descendants, not only direct children. First
            // throws when no control has the name, so a renamed control fails the test with an
            // exception instead of giving null; the cast throws if the control is of another type.
            return (T)parent.Controls.Find(name, true).First();
        }

        private static ToolStripMenuItem MenuItem(Form window, string text)
        {
            // Flattens the top-level menu items together with their direct drop-down items and
            // matches on either the shown text or the control name. That is why both
            // "miShowAdvancedSettings" and a caption such as "CSV application" work here. Only one
            // level of submenus is searched.
            return window.MainMenuStrip.Items.Cast<ToolStripMenuItem>().SelectMany(i => i.DropDownItems.OfType<ToolStripMenuItem>().Concat(new[] { i }))
                .First(i => i.Text == text || i.Name == text);
        }

        private static SlaveProject Project(TreeView tree)
        {
            // The root node is cast to ConfiguratorTreeNode, and its linked control's _Project is
            // the project the window edits. This lets the tests check model values directly
            // instead of reading them from the grids.
            return ((ConfiguratorTreeNode)tree.Nodes[0]).LinkedControl._Project;
        }

        /// <summary>
        /// The grid of the shown settings page.
        /// </summary>
        private static DataGridView ShownGrid(Form window, string name)
        {
            // Each settings page has its own grid with the same name. Only the page whose
            // container three parents up is enabled counts as the shown one, so the first grid
            // with an enabled great-grandparent is taken.
            return window.Controls.Find(name, true).Cast<DataGridView>().First(g => g.Parent.Parent.Parent.Enabled);
        }

        private static DataGridViewRow Row(DataGridView grid, string setting)
        {
            // As the tests read them, column 0 holds the conflict image, column 1 the setting
            // name, column 2 the value and column 3 the description. A setting that isn't on the
            // page makes First throw.
            return grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[1].Value == setting);
        }

        /// <summary>
        /// Runs the action and answers each message box it shows; gives the messages.
        /// </summary>
        internal static List<string> AnswerMessageBoxes(DialogResult answer, Action action)
        {
            // The list is filled from the timer's Tick handler. That handler runs on the UI thread
            // through the message loop a modal box runs, so no locking is needed.
            List<string> messages = new List<string>();
            // A Windows Forms timer is used because its ticks arrive through that message loop,
            // which lets it close a box while action() is still inside MessageBox.Show. At 100 ms
            // a box stays up for up to one interval.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                // The forms are copied to an array first, because setting DialogResult closes a
                // form and changes Application.OpenForms while the loop runs.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    // Message boxes are recognised by the name of their form type, since that type
                    // isn't public. The Visible check skips a box that is already closing.
                    if (form.GetType().Name == "MessageBoxForm" && form.Visible)
                    {
                        // The text is read from the private field msgbox_text; when the field
                        // isn't found, the form's caption is recorded instead.
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        messages.Add(text == null ? form.Text : (string)text.GetValue(form));
                        // Setting DialogResult on a modal form closes it, and that value becomes
                        // what MessageBox.Show returns in the code under test. So Yes or OK picks
                        // the branch that code takes.
                        form.DialogResult = answer;
                    }
                }
            };
            timer.Start();
            action();
            // The timer is stopped once action returns, so boxes shown later are not answered by
            // this call.
            timer.Stop();
            return messages;
        }

        [Fact]
        public void NewProjectShowsSettingNodesAndAChangedValueShowsItsConflict()
        {
            string folder = CopyConfiguration();
            // The read-only option is written before the window is created, so the window starts
            // with it. Without it, COE_SUPPORTED would not be a row of the Mailbox page.
            ShowReadOnlySettings(folder);
            using (SscToolMainWindow window = new SscToolMainWindow(new string[] { Path.Combine(folder, "SlaveConfigFile.escfg") }))
            {
                window.Show();
                TreeView tree = Find<TreeView>(window, "tvSettings");
                Assert.Equal("EtherCAT Slave", tree.Nodes[0].Text);
                Assert.Equal(new string[] { "Slave/Hardware", "Slave/Mailbox", "Slave/Application", "Slave/ProcessData" },
                    tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());

                // Node 1 is Slave/Mailbox, following the order asserted above.
                tree.SelectedNode = tree.Nodes[0].Nodes[1];
                DataGridView grid = ShownGrid(window, "dgvSettings");
                Assert.Equal("The slave supports mailbox communication.", Row(grid, "MAILBOX_SUPPORTED").Cells[3].Value);
                Assert.True(Row(grid, "COE_SUPPORTED").ReadOnly);
                Assert.Equal(0, ShownGrid(window, "dgvConflicts").Rows.Count);

                // Assigning the cell value goes through the grid's change handling, as the
                // following asserts show: the project value, the dependent setting and the
                // conflicts all update.
                Row(grid, "MAILBOX_SUPPORTED").Cells[2].Value = "0";

                // The read-only setting follows and the conflict that names it becomes active.
                Assert.Equal("0", Row(grid, "COE_SUPPORTED").Cells[2].Value);
                Assert.Equal("COE_SUPPORTED: The EL9800 sample application needs CoE.", ShownGrid(window, "dgvConflicts").Rows[0].Cells[1].Value);
                // The conflict icon in column 0 is the very image object of the project's first
                // conflict, so it is compared with Same rather than Equal.
                Assert.Same(Project(tree).Conflicts[0].ConflictImage, Row(grid, "COE_SUPPORTED").Cells[0].Value);
                // The trailing " *" in the title marks the project as changed.
                Assert.EndsWith(" *", window.Text);
                // Closing a changed project shows a question. It is answered with Yes so that
                // Close doesn't block the test.
                AnswerMessageBoxes(DialogResult.Yes, window.Close);
            }
        }

        [Fact]
        public void AdvancedNodeIsLockedUntilTheOptionIsSetWhichIsKeptInTheOptionsFile()
        {
            string folder = CopyConfiguration();
            string configuration = Path.Combine(folder, "SlaveConfigFile.escfg");
            using (SscToolMainWindow window = new SscToolMainWindow(new string[] { configuration }))
            {
                window.Show();
                TreeView tree = Find<TreeView>(window, "tvSettings");
                // The advanced node at index 3 starts locked: selecting it leaves the selection on
                // the root node.
                tree.SelectedNode = tree.Nodes[0].Nodes[3];
                Assert.Same(tree.Nodes[0], tree.SelectedNode);

                // Clicking the menu item turns the option on, and after that the same selection is
                // kept.
                MenuItem(window, "miShowAdvancedSettings").PerformClick();
                tree.SelectedNode = tree.Nodes[0].Nodes[3];
                Assert.Same(tree.Nodes[0].Nodes[3], tree.SelectedNode);
                AnswerMessageBoxes(DialogResult.Yes, window.Close);
            }
            // The option is written to the options file under the XDG_CONFIG_HOME folder set by
            // CopyConfiguration.
            Assert.True(File.Exists(Path.Combine(folder, "config", "SscConfigurator", "SscConfiguratorOptions.xml")));

            using (SscToolMainWindow window = new SscToolMainWindow(new string[] { configuration }))
            {
                window.Show();
                TreeView tree = Find<TreeView>(window, "tvSettings");
                // A new window on the same configuration reads the kept option, so the node starts
                // unlocked.
                Assert.False(((ConfiguratorTreeNode)tree.Nodes[0].Nodes[3]).NodeLocked);
            }
        }

        [Fact]
        public void SavedProjectOpensWithTheSameValues()
        {
            string folder = CopyConfiguration();
            ShowReadOnlySettings(folder);
            string projectFile = Path.Combine(folder, "MyProject.esp");
            using (SscToolMainWindow window = new SscToolMainWindow(new string[] { Path.Combine(folder, "SlaveConfigFile.escfg") }))
            {
                window.Show();
                TreeView tree = Find<TreeView>(window, "tvSettings");
                tree.SelectedNode = tree.Nodes[0].Nodes[1];
                Row(ShownGrid(window, "dgvSettings"), "MAILBOX_SUPPORTED").Cells[2].Value = "0";

                // SaveProject renames the root node and the window title after the project file
                // name.
                Assert.True(window.SaveProject(projectFile));
                Assert.Equal("MyProject", tree.Nodes[0].Text);
                Assert.Equal("SSC Configurator - MyProject.esp", window.Text);
                window.Close();
            }

            // A window made without arguments loads the saved project from the file alone through
            // CreateProject.
            using (SscToolMainWindow window = new SscToolMainWindow(new string[0]))
            {
                window.Show();
                Assert.True(window.CreateProject(projectFile));
                TreeView tree = Find<TreeView>(window, "tvSettings");
                Assert.Equal(4, tree.Nodes[0].Nodes.Count);
                tree.SelectedNode = tree.Nodes[0].Nodes[1];
                Assert.Equal("0", Row(ShownGrid(window, "dgvSettings"), "MAILBOX_SUPPORTED").Cells[2].Value);
                // COE_SUPPORTED was never set directly. Its saved 0 comes from following
                // MAILBOX_SUPPORTED, and its conflict comes back with it.
                Assert.Equal("0", Row(ShownGrid(window, "dgvSettings"), "COE_SUPPORTED").Cells[2].Value);
                Assert.Equal(1, ShownGrid(window, "dgvConflicts").Rows.Count);
            }
        }

        [Fact]
        public void ConfigurationsAddTheirFileAndImportTheApplication()
        {
            string folder = CopyConfiguration();
            using (SscToolMainWindow window = new SscToolMainWindow(new string[] { Path.Combine(folder, "SlaveConfigFile.escfg") }))
            {
                window.Show();
                SlaveProject project = Project(Find<TreeView>(window, "tvSettings"));

                // The menu caption is a configuration's name. Applying it asks exactly one
                // question, answered Yes, then adds extra.c and sets MAX_MBX_SIZE to 0x100.
                List<string> questions = AnswerMessageBoxes(DialogResult.Yes, MenuItem(window, "Extra file <>").PerformClick);
                Assert.Single(questions);
                Assert.True(project.SlaveFiles.Contains("extra.c"));
                Assert.Equal("0x100", project.SlaveSettings["MAX_MBX_SIZE"].Value);

                // The CSV application configuration shows no message box. It imports the table as
                // the application MyDevice, adds its source file, sets APPLICATION_FILE and
                // reports itself in the status bar.
                Assert.Empty(AnswerMessageBoxes(DialogResult.OK, MenuItem(window, "CSV application").PerformClick));
                Assert.Equal("MyDevice", project.SelectedApplication);
                Assert.True(project.SlaveFiles.Contains("MyDevice.c"));
                Assert.Equal("#include \"MyDevice.h\"", project.SlaveSettings["APPLICATION_FILE"].Value);
                Assert.Equal("Configuration \"CSV application\" applied", window.Controls.OfType<StatusStrip>().First().Items[0].Text);
            }
        }

        [Fact]
        public void RemovingTheSelectedLastUserFileKeepsTheFileList()
        {
            string folder = CopyConfiguration();
            using (SscToolMainWindow window = new SscToolMainWindow(new string[] { Path.Combine(folder, "SlaveConfigFile.escfg") }))
            {
                window.Show();
                SlaveProject project = Project(Find<TreeView>(window, "tvSettings"));
                // After the add, the grid has two rows with the user file last, at index 1. Making
                // it the current cell selects it for the remove button.
                project.SlaveFiles.Add(new SlaveFile(Path.Combine(folder, "extra.c"), true));
                DataGridView files = Find<DataGridView>(window, "dgvFiles");
                files.CurrentCell = files.Rows[1].Cells["Name"];

                Find<Button>(window, "btnRemoveFile").PerformClick();

                Assert.False(project.SlaveFiles.Contains("extra.c"));
                // Removing the last row leaves the grid with its one other row rather than
                // emptying or rebuilding it wrongly.
                Assert.Equal(1, files.Rows.Count);
            }
        }

        [Fact]
        public void EmptyOrWrongFileIsRefusedWithAMessageAndTheProjectStays()
        {
            string folder = CopyConfiguration();
            string empty = Path.Combine(folder, "empty.esp");
            File.WriteAllText(empty, string.Empty);
            using (SscToolMainWindow window = new SscToolMainWindow(new string[] { Path.Combine(folder, "SlaveConfigFile.escfg") }))
            {
                window.Show();
                bool created = true;
                // created starts as true, so the assertion proves that CreateProject returned
                // false rather than that the delegate never ran.
                List<string> messages = AnswerMessageBoxes(DialogResult.OK, delegate { created = window.CreateProject(empty); });
                Assert.False(created);
                Assert.StartsWith("Failed to create the project from \"" + empty + "\".", Assert.Single(messages));

                // A CSV file passed as a project is refused with a different message from the
                // empty file.
                messages = AnswerMessageBoxes(DialogResult.OK, delegate { created = window.CreateProject(Path.Combine(folder, "MyDevice.csv")); });
                Assert.False(created);
                Assert.Contains("Invalid config file", Assert.Single(messages));
                // After both failures, the already open project is still shown with its four
                // setting nodes.
                Assert.Equal(4, Find<TreeView>(window, "tvSettings").Nodes[0].Nodes.Count);
            }
        }

        /// <summary>
        /// Writes the options file of the folder (see CopyConfiguration) with ShowReadOnlySettings on.
        /// </summary>
        private static void ShowReadOnlySettings(string folder)
        {
            // The folder is created first, because File.WriteAllText doesn't create missing
            // directories.
            Directory.CreateDirectory(Path.Combine(folder, "config", "SscConfigurator"));
            File.WriteAllText(Path.Combine(folder, "config", "SscConfigurator", "SscConfiguratorOptions.xml"),
                "<ConfiguratorOptions ToolVersion=\"1.0.0.0\"><Option Name=\"ShowReadOnlySettings\" Value=\"True\" /></ConfiguratorOptions>");
        }

        [Fact]
        public void StartWithoutArgumentOpensTheLastSavedProject()
        {
            string folder = CopyConfiguration();
            using (SscToolMainWindow window = new SscToolMainWindow(new string[] { Path.Combine(folder, "SlaveConfigFile.escfg") }))
            {
                window.Show();
                // Saving here is what makes the next window, started without arguments, open this
                // project.
                Assert.True(window.SaveProject(Path.Combine(folder, "MyProject.esp")));
                window.Close();
            }

            using (SscToolMainWindow window = new SscToolMainWindow(new string[0]))
            {
                // The title already names the project without Show being called, so the project is
                // opened in the constructor.
                Assert.Equal("SSC Configurator - MyProject.esp", window.Text);
            }
        }

        [Fact]
        public void ReadOnlySettingIsLeftOutOfThePageWithoutTheOption()
        {
            string folder = CopyConfiguration();
            using (SscToolMainWindow window = new SscToolMainWindow(new string[] { Path.Combine(folder, "SlaveConfigFile.escfg") }))
            {
                window.Show();
                TreeView tree = Find<TreeView>(window, "tvSettings");
                tree.SelectedNode = tree.Nodes[0].Nodes[1];
                // Without ShowReadOnlySettings, the read-only COE_SUPPORTED is not a row, and only
                // the two editable settings remain.
                Assert.Equal(new string[] { "MAILBOX_SUPPORTED", "MAX_MBX_SIZE" },
                    ShownGrid(window, "dgvSettings").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value).ToArray());
            }
        }

        [Fact]
        public void OlderProjectOpensAdaptedToTheRegisteredInstalledConfiguration()
        {
            string folder = CopyConfiguration();
            string projectFile = Path.Combine(folder, "Older.esp");
            // The older configuration is copied into a folder of its own, while the project file
            // is saved into the folder from CopyConfiguration.
            using (SscToolMainWindow window = new SscToolMainWindow(new string[] { ParserTests.CopyToNewFolder(Path.Combine("Configurator", "Older.escfg")) }))
            {
                window.Show();
                TreeView tree = Find<TreeView>(window, "tvSettings");
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                // MBX_SIZE is the older configuration's name for the setting that the installed
                // one calls MAX_MBX_SIZE.
                Row(ShownGrid(window, "dgvSettings"), "MBX_SIZE").Cells[2].Value = "0x100";
                Assert.True(window.SaveProject(projectFile));

                // A read makes Mono's registry folder; it is the fixture's, never the machine's.
                Registry.LocalMachine.OpenSubKey("SOFTWARE");
                // MONO_REGISTRY_PATH was set by the fixture. The assert checks that the registry
                // in use lies under that folder before anything is written to it.
                Assert.True(Directory.Exists(Path.Combine(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"), "LocalMachine")));
                List<string> messages;
                try
                {
                    // The registry value points at the installed configuration, which
                    // CreateProject uses to adapt the older project.
                    Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Privalix\ET9300").SetValue("et9300configfile", ParserTests.CopyToNewFolder(Path.Combine("Configurator", "Installed.escfg")));
                    messages = AnswerMessageBoxes(DialogResult.OK, delegate { window.CreateProject(projectFile); });
                }
                finally
                {
                    // The key tree is deleted in finally, so a failing CreateProject doesn't leave
                    // the value behind for the later tests of the class, which share the fixture's
                    // registry folder.
                    Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Privalix");
                }

                // A single message box reports the adaption: its headline, the version step, and
                // the notes of that step, joined by new lines.
                Assert.Equal(string.Join(Environment.NewLine, "The project was adapted from SSC version 5.11 to 5.12.", "5.11 -> 5.12",
                    "MBX_SIZE is named MAX_MBX_SIZE.", "The application interface has changed."), Assert.Single(messages));
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                // The value that was set under the old name is kept under the new name.
                Assert.Equal("0x100", Row(ShownGrid(window, "dgvSettings"), "MAX_MBX_SIZE").Cells[2].Value);
                // The adapted project keeps its file name and is marked as changed.
                Assert.Equal("SSC Configurator - Older.esp *", window.Text);
            }
        }

        [Fact]
        public void FolderArgumentWithoutTrailingSeparatorOpensTheProject()
        {
            string folder = CopyConfiguration();
            SscToolMainWindow window = null;
            // The folder path has no trailing separator, yet the configuration in it is found with
            // no message box. The window is created inside the delegate so that any box it shows
            // would be answered.
            Assert.Empty(AnswerMessageBoxes(DialogResult.OK, delegate { window = new SscToolMainWindow(new string[] { folder }); }));
            // using on the variable assigned in the lambda disposes the window created there.
            using (window)
            {
                window.Show();
                Assert.Equal(4, Find<TreeView>(window, "tvSettings").Nodes[0].Nodes.Count);
            }
        }

        [Fact]
        public void MismatchingValueIsRefusedWithTheOptionOnAndTakenWithItOff()
        {
            string folder = CopyConfiguration();
            using (SscToolMainWindow window = new SscToolMainWindow(new string[] { Path.Combine(folder, "SlaveConfigFile.escfg") }))
            {
                window.Show();
                TreeView tree = Find<TreeView>(window, "tvSettings");
                tree.SelectedNode = tree.Nodes[0].Nodes[1];
                DataGridViewRow row = Row(ShownGrid(window, "dgvSettings"), "MAX_MBX_SIZE");

                // With BlockMismatchingValues on, as the window starts here, "12k" is refused with
                // a message. Both the project value and the cell go back to the former 0x80.
                List<string> messages = AnswerMessageBoxes(DialogResult.OK, delegate { row.Cells[2].Value = "12k"; });
                Assert.StartsWith("\"12k\" is no valid value of MAX_MBX_SIZE.", Assert.Single(messages));
                Assert.Equal("0x80", Project(tree).SlaveSettings["MAX_MBX_SIZE"].Value);
                Assert.Equal("0x80", row.Cells[2].Value);

                // Turning the option off on the project's options lets the same value through with
                // no message.
                Project(tree).Options.BlockMismatchingValues = false;
                Assert.Empty(AnswerMessageBoxes(DialogResult.OK, delegate { row.Cells[2].Value = "12k"; }));
                Assert.Equal("12k", Project(tree).SlaveSettings["MAX_MBX_SIZE"].Value);
            }
        }
    }

    /// <summary>
    /// Mono's registry in a new folder for the window tests. Mono reads MONO_REGISTRY_PATH once, at
    /// the first registry access of the process, and opening a project file reads the registry, so
    /// the variable is set before the first test of the class and restored after the last.
    /// </summary>
    public class MonoRegistryFolder : IDisposable
    {
        /// <summary>
        /// Holds the value from before the fixture, which may be null. Restoring null removes the
        /// variable again.
        /// </summary>
        private readonly string _Previous = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH");

        public MonoRegistryFolder()
        {
            // A GUID-named folder under the temp path gives each run of the class its own empty
            // registry. The folder isn't created here; the test that writes to the registry checks
            // that it exists after a first read.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "ET9300Tests", Guid.NewGuid().ToString("N")));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", _Previous);
        }
    }
}
