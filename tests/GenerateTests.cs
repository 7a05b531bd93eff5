using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ET9300Tools.SscConfigurator;
using ET9300Tools.SscConfigurator.UI;
using ET9300Utilities.ApplicationHandler;
using ET9300Utilities.ET9300Project;
using Xunit;

namespace ET9300.Tests
{
    /// <summary>
    /// The slave files generated as the configurator's generate dialog makes them, and the
    /// documentation by Doxygen with the HTML Help compiler stand-in.
    /// </summary>
    [Collection("Windows")]
    public class GenerateTests
    {
        /// <summary>
        /// A saved project of the test configuration with the application of the CSV table, and
        /// options that point at Doxygen, dot and the stand-in.
        /// </summary>
        private static SlaveProject NewProject(bool createDocumentation, out string folder)
        {
            string cfg = ParserTests.CopyToNewFolder(Path.Combine("Generate", "Generate.escfg"));
            folder = Path.GetDirectoryName(cfg);
            string hhc = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(hhc, "stubs")))
                hhc = Path.GetDirectoryName(hhc.TrimEnd(Path.DirectorySeparatorChar));
            hhc = Path.Combine(hhc, "stubs", "HtmlHelpCompiler", "hhc");
            string optionFile = Path.Combine(folder, "options.xml");
            File.WriteAllText(optionFile, "<ConfiguratorOptions ToolVersion=\"1.0.0.0\">" +
                "<Option Name=\"CreateDocumentation\" Value=\"" + createDocumentation + "\" />" +
                "<Option Name=\"DoxygenPath\" Value=\"/usr/bin/doxygen\" />" +
                "<Option Name=\"GraphVizPath\" Value=\"/usr/bin\" />" +
                "<Option Name=\"HtmlHelpWorkshopPath\" Value=\"" + hhc + "\" /></ConfiguratorOptions>");

            SlaveProject project = new SlaveProject(new Options(optionFile), cfg);
            ObjectInfoCollection od = new RawTableParser().ParseFile(ParserTests.CopyToNewFolder(Path.Combine("Parser", "MyDevice.csv")));
            project.Applications.Add(new SlaveApplication("MyDevice", od));
            project.SelectedApplication = "MyDevice";
            project.Save(Path.Combine(folder, "Motor.esp"));
            return project;
        }

        [Fact]
        public void GenerateWritesSourcesApplicationEepromHeaderAndEsi()
        {
            string folder;
            SlaveProject project = NewProject(false, out folder);
            string output = Path.Combine(folder, "Src");
            // The start button creates the folder before the worker runs.
            Directory.CreateDirectory(output);

            using (GenerateFilesDialog dialog = new GenerateFilesDialog(project, project.Options))
            {
                // Load fills in the default paths: the sources in Src beside the project file and
                // the ESI file named after the project in the project folder.
                Invoke(dialog, "fGenerateFile_Load", dialog, EventArgs.Empty);
                Invoke(dialog, "CreateFileBackgroundWorker_DoWork", dialog, new DoWorkEventArgs(null));
            }

            Assert.Contains("HW_Init();", File.ReadAllText(Path.Combine(output, "ecatappl.c")));
            Assert.Contains("#define MAX_MBX_SIZE 0x80", File.ReadAllText(Path.Combine(output, "ecat_def.h")));
            Assert.Contains("APPL_Application", File.ReadAllText(Path.Combine(output, "MyDevice.c")));
            Assert.Contains("0x6000", File.ReadAllText(Path.Combine(output, "MyDeviceObjects.h")));
            // The EEPROM image starts with the ESC configuration data of the setting.
            Assert.Contains("aEepromData[] = {" + Environment.NewLine + "0x80,0x0E,0x00,0x44,0x10,0x27,", File.ReadAllText(Path.Combine(output, "eeprom.h")));
            string esi = File.ReadAllText(Path.Combine(folder, "Motor.xml"));
            Assert.Contains("<Name LcId=\"1033\">MyDevice</Name>", esi);
            Assert.Contains("<Index>#x6000</Index>", esi);
            // Documentation is off, so no help file is made.
            Assert.Empty(Directory.GetFiles(folder, "*.chm"));
        }

        [Fact]
        public void DocumentationStepCompilesTheDoxygenPagesIntoTheHelpFile()
        {
            string folder;
            SlaveProject project = NewProject(true, out folder);
            string output = Path.Combine(folder, "Src");
            project.CreateNewSourceFiles(output);
            // The help compiler prints an empty line after its banner, as hhc.exe does, into
            // Doxygen's output.
            string hhc = Path.Combine(folder, "hhc");
            File.WriteAllText(hhc, "#!/bin/sh\nprintf 'HTML Help Compiler\\n\\n'\nexec \"" + project.Options.HtmlHelpWorkshopPath + "\" \"$@\"\n");
            UdpMasterTests.Run("chmod", "+x \"" + hhc + "\"");
            project.Options.HtmlHelpWorkshopPath = hhc;
            CodeDocumentation documentation = new CodeDocumentation();
            List<string> progress = new List<string>();
            documentation.ProgressChanged += (cur, max, text) => progress.Add(cur + " " + text);

            Assert.True(CodeDocumentation.CheckDocumentationOptions(project.Options));
            Assert.True(documentation.CreateDocument(output, folder, project));

            // Doxygen's output is passed on line by line to its end, past the empty line; the last
            // report has 0.
            Assert.Contains(progress, line => line.StartsWith("1 Generating docs for file") && line.Contains("MyDevice.c"));
            Assert.Contains("1 finished...", progress);
            Assert.StartsWith("0 ", progress[progress.Count - 1]);
            Assert.True(File.Exists(Path.Combine(folder, "Motor.chm")));
            Assert.False(Directory.Exists(Path.Combine(Path.GetTempPath(), "EtherCATSourceCodeDocumentation")));
        }

        [Fact]
        public void DocumentationOptionsNeedTheToolsAndAFailedDoxygenRunIsReported()
        {
            string folder;
            SlaveProject project = NewProject(true, out folder);
            Options options = project.Options;
            string hhc = options.HtmlHelpWorkshopPath;

            options.HtmlHelpWorkshopPath = Path.Combine(folder, "hhc");
            Assert.False(CodeDocumentation.CheckDocumentationOptions(options));
            options.CreateDocumentation = false;
            Assert.True(CodeDocumentation.CheckDocumentationOptions(options));
            options.CreateDocumentation = true;
            options.HtmlHelpWorkshopPath = hhc;
            options.GraphVizPath = Path.Combine(folder, "graphviz");
            Assert.False(CodeDocumentation.CheckDocumentationOptions(options));

            // A user configuration replaces the built one; Doxygen fails on one it can't read.
            options.UserDoxygenConfigFile = Path.Combine(folder, "missing.cfg");
            Assert.False(CodeDocumentation.CheckDocumentationOptions(options));
            Assert.False(new CodeDocumentation().CreateDocument(folder, folder, project));
        }

        [Fact]
        public void FailedRunIsNotReportedAsFinished()
        {
            string folder;
            SlaveProject project = NewProject(false, out folder);
            string output = Path.Combine(folder, "Src");
            Directory.CreateDirectory(output);
            // An immutable file can't be deleted, not even by root.
            string locked = Path.Combine(output, "old.c");
            File.WriteAllText(locked, string.Empty);
            UdpMasterTests.Run("chattr", "+i \"" + locked + "\"");
            try
            {
                using (GenerateFilesDialog dialog = new GenerateFilesDialog(project, project.Options))
                {
                    Invoke(dialog, "fGenerateFile_Load", dialog, EventArgs.Empty);
                    DoWorkEventArgs work = new DoWorkEventArgs(null);
                    List<string> messages = ConfiguratorTests.AnswerMessageBoxes(DialogResult.OK, delegate { Invoke(dialog, "CreateFileBackgroundWorker_DoWork", dialog, work); });

                    Assert.StartsWith("Source file directory is not empty.", Assert.Single(messages));
                    // The run is cancelled, so completion unlocks the buttons instead of showing
                    // the finished dialog.
                    Assert.True(work.Cancel);
                    Assert.False(File.Exists(Path.Combine(output, "ecatappl.c")));
                }
            }
            finally
            {
                UdpMasterTests.Run("chattr", "-i \"" + locked + "\"");
            }

            // The ESI file can't be written into a missing folder; the exception escapes the worker.
            Directory.Delete(output, true);
            using (GenerateFilesDialog dialog = new GenerateFilesDialog(project, project.Options))
            {
                dialog.Show();
                dialog.Controls.Find("tbEsiFile", true)[0].Text = Path.Combine(folder, "ESI", "Motor.xml");
                bool finishedShown = false;
                Timer timer = new Timer();
                timer.Interval = 100;
                timer.Tick += delegate
                {
                    foreach (CreateFileFinishedDialog finished in Application.OpenForms.OfType<CreateFileFinishedDialog>().ToArray())
                    {
                        finishedShown = true;
                        finished.Close();
                    }
                };
                timer.Start();
                Invoke(dialog, "btnStart_Click", dialog, EventArgs.Empty);
                Button cancel = (Button)dialog.Controls.Find("btnCancel", true)[0];
                for (DateTime end = DateTime.Now.AddSeconds(60); !cancel.Enabled && DateTime.Now < end; System.Threading.Thread.Sleep(10))
                    Application.DoEvents();
                timer.Stop();

                Assert.True(File.Exists(Path.Combine(output, "ecatappl.c")));
                Assert.False(finishedShown);
                Assert.Contains("Exception during file generation.", dialog.Controls.Find("rtbProgressLogger", true)[0].Text);
                Assert.True(dialog.Controls.Find("btnStart", true)[0].Enabled);
            }
        }

        private static void Invoke(object target, string method, params object[] args)
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }
    }
}
