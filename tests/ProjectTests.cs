/*
 * Checks SlaveProject as it is built from a gzip-compressed .escfg configuration. The tests cover
 * its settings, files and conflicts, the sources it generates, saving and reopening, expression
 * evaluation, refusal of newer configurations, applied configurations and migrations. NewProject
 * copies the test configuration into a fresh folder and opens it. ChangedConfiguration needs that
 * copy first, because it decompresses it, edits the XML and writes a recompressed variant beside
 * it. Answers implements IApplyCfgUi by saying yes to every question and returning a fixed file,
 * so configurations can be applied without dialogs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using ET9300Utilities.ApplicationHandler;
using ET9300Utilities.ET9300Project;
using Xunit;

namespace ET9300.Tests
{
    /// <summary>
    /// The slave project made from a configuration, as the configurator makes it.
    /// </summary>
    public class ProjectTests
    {
        /// <summary>
        /// Each call copies the configuration into a new folder, so tests never share generated
        /// files; folder lets a test write outputs and variants next to the copy.
        /// </summary>
        private static SlaveProject NewProject(out string folder)
        {
            string cfg = ParserTests.CopyToNewFolder(Path.Combine("Project", "SlaveConfigFile.escfg"));
            folder = Path.GetDirectoryName(cfg);
            return new SlaveProject(null, cfg);
        }

        /// <summary>
        /// Writes the test configuration, changed by <paramref name="change"/>, as a new file
        /// beside it and gives its path.
        /// </summary>
        private static string ChangedConfiguration(string folder, string name, Action<XmlDocument> change)
        {
            XmlDocument doc = new XmlDocument();
            // An .escfg file is gzip-compressed XML, so it is read through a decompressing stream.
            // SlaveConfigFile.escfg must already be in folder, which is why every caller runs
            // NewProject first.
            using (GZipStream gzip = new GZipStream(File.OpenRead(Path.Combine(folder, "SlaveConfigFile.escfg")), CompressionMode.Decompress))
                doc.Load(gzip);
            change(doc);
            string file = Path.Combine(folder, name);
            // The variant is compressed again so that SlaveProject reads it like the original;
            // File.Create overwrites any file of the same name.
            using (GZipStream gzip = new GZipStream(File.Create(file), CompressionMode.Compress))
                doc.Save(gzip);
            return file;
        }

        [Fact]
        public void NewProjectFromConfigurationHasItsSettingsFilesAndConflict()
        {
            string folder;
            SlaveProject project = NewProject(out folder);

            Assert.Equal("5.12", project.Version);
            Assert.Equal(4, project.SlaveSettings.Count);
            Assert.Equal(true, project.SlaveSettings["COE_SUPPORTED"].FormattedValue);
            // FormattedValue is returned as an object, and a boxed int 0x80 would not equal a
            // boxed UInt16, so the expected value is cast to UInt16.
            Assert.Equal((UInt16)0x80, project.SlaveSettings["MAX_MBX_SIZE"].FormattedValue);
            Assert.Equal("Slave/Mailbox", project.SlaveSettings["MAX_MBX_SIZE"].NodePath);
            Assert.Equal(new string[] { "ecatappl.c", "mailbox.c" }, new string[] { project.SlaveFiles[0].Name, project.SlaveFiles[1].Name });
            Assert.Equal("MAILBOX_SUPPORTED", project.SlaveFiles["mailbox.c"].ActiveExpression);
            // Under the configuration's default values the single conflict is inactive, and a
            // project that only comes from a configuration counts as unsaved.
            Assert.False(project.Conflicts[0].Active);
            Assert.False(project.ProjectSaved);
        }

        [Fact]
        public void GeneratedSourcesResolveTheIfBlocksAndEcatDefHoldsTheSettings()
        {
            string folder;
            SlaveProject project = NewProject(out folder);
            string output = Path.Combine(folder, "src");

            project.CreateNewSourceFiles(output);

            string appl = File.ReadAllText(Path.Combine(output, "ecatappl.c"));
            Assert.Contains("#include \"mailbox.h\"", appl);
            Assert.Contains("HW_Init();", appl);
            // No #if lines are left because every condition in ecatappl.c refers to settings, so
            // the "no mailbox" branch is dropped.
            Assert.DoesNotContain("#if", appl);
            Assert.DoesNotContain("no mailbox", appl);
            // FOE_SUPPORTED is no setting, so its block stays as it is.
            string mailbox = File.ReadAllText(Path.Combine(output, "mailbox.c"));
            Assert.Contains("COE_Init();", mailbox);
            Assert.DoesNotContain("#if COE_SUPPORTED", mailbox);
            Assert.Contains("#if FOE_SUPPORTED", mailbox);
            string ecatDef = File.ReadAllText(Path.Combine(output, "ecat_def.h"));
            Assert.Contains("SSC version : 5.12", ecatDef);
            Assert.Contains("#define SSC_VERSION_MINOR 12", ecatDef);
            Assert.Contains("#define MAILBOX_SUPPORTED 1", ecatDef);
            Assert.Contains("#define MAX_MBX_SIZE 0x80", ecatDef);
            // Section names such as [Mailbox] do not show up in ecat_def.h; only the defines and
            // the version lines do.
            Assert.DoesNotContain("[Mailbox]", ecatDef);
        }

        [Theory]
        // #ifndef keeps its block only where the setting is not set.
        [InlineData(new string[] { "#ifndef MAILBOX_SUPPORTED", "    /* no mailbox */", "#else", "    MBX_Init();", "#endif" },
            new string[] { "    MBX_Init();" })]
        // An #elif left unresolved after removed branches opens a block of its own.
        [InlineData(new string[] { "{", "#if !MAILBOX_SUPPORTED", "    /* no mailbox */", "#elif FOE_SUPPORTED", "    FOE_Init();", "#endif", "}" },
            new string[] { "{", "#if FOE_SUPPORTED", "    FOE_Init();", "#endif", "}" })]
        // A line that ends one comment and opens the next.
        [InlineData(new string[] { "/* first", "   comment */ MBX_Init(); /* second", "   comment */" },
            new string[] { "/* first", "   comment */ MBX_Init(); /* second", "   comment */" })]
        public void GeneratedSourceIsTheSameEachTime(string[] content, string[] expected)
        {
            string folder;
            SlaveProject project = NewProject(out folder);
            // A clone is passed so content stays untouched and can serve as the reference for the
            // Content check after generation.
            project.SlaveFiles["ecatappl.c"].UpdateSourceFileContent((string[])content.Clone());

            foreach (string output in new string[] { Path.Combine(folder, "first"), Path.Combine(folder, "second") })
            {
                // The 30-second wait makes the test fail instead of blocking if generation never
                // finishes. Generating twice into separate folders shows the output does not
                // depend on an earlier run.
                Assert.True(Task.Run(() => project.CreateNewSourceFiles(output)).Wait(TimeSpan.FromSeconds(30)));
                Assert.Equal(expected, File.ReadAllLines(Path.Combine(output, "ecatappl.c")));
            }
            // Generation works on a copy, so the stored Content still holds the unresolved #if
            // lines.
            Assert.Equal(content, (string[])project.SlaveFiles["ecatappl.c"].Content);
        }

        [Fact]
        public void FileWhoseExpressionWithoutSpacesIsFalseIsNotGenerated()
        {
            string folder;
            NewProject(out folder);
            string cfg = ChangedConfiguration(folder, "Or.escfg", doc => ((XmlElement)doc.SelectSingleNode("//File[@Name='mailbox.c']")).SetAttribute("ActiveExpression", "MAILBOX_SUPPORTED||COE_SUPPORTED"));
            SlaveProject project = new SlaveProject(null, cfg);
            string output = Path.Combine(folder, "src");
            // Setting MAILBOX_SUPPORTED to 0 also recalculates COE_SUPPORTED to 0, as the conflict
            // test shows, so "0||0" is false and mailbox.c is skipped.
            project.SlaveSettings["MAILBOX_SUPPORTED"].Value = "0";

            project.CreateNewSourceFiles(output);

            Assert.True(File.Exists(Path.Combine(output, "ecatappl.c")));
            Assert.False(File.Exists(Path.Combine(output, "mailbox.c")));
        }

        [Fact]
        public void SavedProjectReopensWithTheSameSettingsAndFiles()
        {
            string folder;
            SlaveProject project = NewProject(out folder);
            // A value that differs from the configuration default shows that the saved value, not
            // the default, comes back on reopening.
            project.SlaveSettings["MAX_MBX_SIZE"].Value = "0x100";
            string esp = Path.Combine(folder, "MyProject.esp");

            project.Save(esp);
            SlaveProject reopened = new SlaveProject(null, esp);

            Assert.True(reopened.ProjectSaved);
            Assert.Equal(esp, reopened.ProjectFile);
            // Every setting is compared by name on Value and bEvaluate, so a setting the .esp file
            // drops or resets fails here.
            foreach (SlaveSetting setting in project.SlaveSettings)
            {
                Assert.Equal(setting.Value, reopened.SlaveSettings[setting.Name].Value);
                Assert.Equal(setting.Flags.bEvaluate, reopened.SlaveSettings[setting.Name].Flags.bEvaluate);
            }
            Assert.Equal(project.SlaveFiles.Count, reopened.SlaveFiles.Count);
            foreach (SlaveFile file in project.SlaveFiles)
            {
                Assert.Equal((string[])file.Content, (string[])reopened.SlaveFiles[file.Name].Content);
                Assert.Equal(file.ActiveExpression, reopened.SlaveFiles[file.Name].ActiveExpression);
            }
            Assert.Single(reopened.Conflicts);
        }

        [Fact]
        public void ChangedSettingRecalculatesItsDependentAndTurnsTheConflictOnAndOff()
        {
            string folder;
            SlaveProject project = NewProject(out folder);
            SlaveSetting coe = project.SlaveSettings["COE_SUPPORTED"];

            // COE_SUPPORTED depends on MAILBOX_SUPPORTED, so this one assignment changes coe's
            // value and activates the conflict. The conflict is then listed on both COE_SUPPORTED
            // and EL9800_HW.
            project.SlaveSettings["MAILBOX_SUPPORTED"].Value = "0";

            Assert.Equal("0", coe.Value);
            Assert.True(project.Conflicts[0].Active);
            Assert.Contains(project.Conflicts[0], coe.ActiveConflicts);
            Assert.Contains(project.Conflicts[0], project.SlaveSettings["EL9800_HW"].ActiveConflicts);
            Assert.False(project.ProjectSaved);

            // Restoring the value reverses both effects: COE_SUPPORTED becomes "1" again and no
            // conflict stays attached.
            project.SlaveSettings["MAILBOX_SUPPORTED"].Value = "1";

            Assert.Equal("1", coe.Value);
            Assert.False(project.Conflicts[0].Active);
            Assert.Empty(coe.ActiveConflicts);
        }

        [Fact]
        public void ConflictLinksTheSettingAfterAnOrWithoutSpaces()
        {
            string folder;
            NewProject(out folder);
            // The "||" has no spaces around it, yet EL9800_HW is still linked to the conflict and
            // turning it off clears the conflict.
            string cfg = ChangedConfiguration(folder, "Or.escfg", doc => ((XmlElement)doc.SelectSingleNode("//SettingConflict")).SetAttribute("LinkedExpression", "!MAILBOX_SUPPORTED||EL9800_HW"));
            SlaveProject project = new SlaveProject(null, cfg);
            SlaveSetting board = project.SlaveSettings["EL9800_HW"];

            Assert.True(project.Conflicts[0].Active);
            Assert.Contains(project.Conflicts[0], board.ActiveConflicts);

            board.Value = "0";

            Assert.False(project.Conflicts[0].Active);
            Assert.Empty(board.ActiveConflicts);
        }

        [Theory]
        [InlineData("MAILBOX_SUPPORTED", true)]
        [InlineData("!MAILBOX_SUPPORTED", false)]
        [InlineData("EL9800_HW && !COE_SUPPORTED", false)]
        [InlineData("EL9800_HW || COE_SUPPORTED", true)]
        [InlineData("MAX_MBX_SIZE == 1", true)]
        [InlineData("MAILBOX_SUPPORTED && UNKNOWN_DEFINE", false)]
        public void ExpressionsReduceEachSettingToItsTruth(string expression, bool expected)
        {
            string folder;
            SlaveProject project = NewProject(out folder);

            // These run against the default settings. MAX_MBX_SIZE is 0x80, which reduces to true,
            // that is 1, so "MAX_MBX_SIZE == 1" holds. A name that is not a setting counts as
            // false.
            Assert.Equal(expected, CodeGenerator.EvaluateBooleanExpression(null, expression, project.SlaveSettings));
        }

        [Fact]
        public void ConfigurationOfANewerToolIsRefused()
        {
            string folder;
            NewProject(out folder);
            string newer = ChangedConfiguration(folder, "Newer.escfg", doc => doc.DocumentElement.SetAttribute("ToolVersion", "9.0.0.0"));

            // The exception message names the configuration's tool version, 9.0.0.0.
            XmlException e = Assert.Throws<XmlException>(() => new SlaveProject(null, newer));
            Assert.Contains("9.0.0.0", e.Message);
        }

        [Fact]
        public void ReopenedProjectKeepsTheEditedApplicationSource()
        {
            string folder;
            SlaveProject project = NewProject(out folder);
            ObjectInfoCollection od = new RawTableParser().ParseFile(ParserTests.CopyToNewFolder(Path.Combine("Parser", "MyDevice.csv")));
            // Adding and selecting the application brings in its source files, MyDevice.c and
            // MyDeviceObjects.h, as the checks below rely on.
            project.Applications.Add(new SlaveApplication("MyDevice", od));
            project.SelectedApplication = "MyDevice";
            // The edited text must survive Save and reopening rather than being generated again
            // from the dictionary.
            project.SlaveFiles["MyDevice.c"].UpdateSourceFileContent(new string[] { "/* edited */" });
            string esp = Path.Combine(folder, "MyProject.esp");

            project.Save(esp);
            SlaveProject reopened = new SlaveProject(null, esp);

            Assert.Equal("MyDevice", reopened.SelectedApplication);
            Assert.Equal(new string[] { "/* edited */" }, (string[])reopened.SlaveFiles["MyDevice.c"].Content);
            Assert.True(reopened.SlaveFiles.Contains("MyDeviceObjects.h"));
        }

        /// <summary>
        /// Says yes to each question and picks the given file.
        /// </summary>
        private class Answers : IApplyCfgUi
        {
            /// <summary>
            /// Pick is what every file dialog returns, and Messages records each question and abort
            /// text in the order they were shown.
            /// </summary>
            public string Pick;
            public readonly List<string> Messages = new List<string>();
            public bool ProceedYesNo(string message) { Messages.Add(message); return true; }
            public void ShowAbortDialog(string message) { Messages.Add(message); }
            public string ShowFileSelectDialog(string title) { return Pick; }
            public string ShowFolderSelectDialog(string[] paths) { return string.Empty; }
        }

        [Fact]
        public void AppliedConfigurationsTakeTheirOutputFolderAndAskForAMissingFile()
        {
            string folder;
            SlaveProject project = NewProject(out folder);
            Answers answers = new Answers { Pick = Path.Combine(folder, "elsewhere", "user.c") };
            Directory.CreateDirectory(Path.GetDirectoryName(answers.Pick));
            File.WriteAllText(answers.Pick, "/* user */");

            // Applying the "Output folder" configuration sets SourceCodeOutputDir to the "out"
            // folder beside the configuration copy.
            Assert.True(project.Configurations.First(c => c.Name == "Output folder").ApplyConfiguration(answers));
            Assert.Equal(Path.Combine(folder, "out"), project.SourceCodeOutputDir);

            // "User file" needs user.c. Answers says yes and picks the copy made above, so the
            // file is added, and the last message names it.
            Assert.True(project.Configurations.First(c => c.Name == "User file").ApplyConfiguration(answers));
            Assert.True(project.SlaveFiles.Contains("user.c"));
            Assert.Contains("The file \"user.c\" is required for the selected configuration.", answers.Messages.Last());
        }

        [Fact]
        public void ToolConfigurationSavedIntoAMissingFolderFails()
        {
            string folder;
            NewProject(out folder);

            // Save wraps the DirectoryNotFoundException in a plain Exception; Assert.Throws
            // matches that exact type, not a subtype.
            Exception e = Assert.Throws<Exception>(() => new SscToolConfiguration().Save(Path.Combine(folder, "missing", "Vendor.xml")));
            Assert.IsType<DirectoryNotFoundException>(e.InnerException);
        }

        [Fact]
        public void AdaptingTakesAStepThatALaterStepInTheListFollows()
        {
            string folder;
            NewProject(out folder);
            // The step from 5.11 to 5.12 is followed in the list by a step that starts at 5.12,
            // and only the first is needed to reach the test configuration's version 5.12.
            string cfg = ChangedConfiguration(folder, "Steps.escfg", doc => doc.SelectSingleNode("//Migrations").InnerXml =
                "<Migration From=\"5.11\" To=\"5.12\">Mailbox size renamed.</Migration><Migration From=\"5.12\" To=\"5.13\" />");
            SlaveProject older = new SlaveProject(null, ParserTests.CopyToNewFolder(Path.Combine("Configurator", "Older.escfg")));
            SlaveProject installed = new SlaveProject(null, cfg);

            MigrationResult result = installed.AdaptProject(older);

            Assert.True(result.succeed);
            // The older project is at 5.11, so one step (5.11 to 5.12) is taken and the 5.12 to
            // 5.13 entry is left unused.
            Assert.Equal(1, result.Steps);
        }

        [Fact]
        public void AdaptingToAConfigurationWithoutMigrationsIsNotDefined()
        {
            SlaveProject older = new SlaveProject(null, ParserTests.CopyToNewFolder(Path.Combine("Configurator", "Older.escfg")));
            SlaveProject installed = new SlaveProject(null, ParserTests.CopyToNewFolder(Path.Combine("Configurator", "SlaveConfigFile.escfg")));

            // With no migration from 5.11 to 5.12 in the installed configuration, the result fails
            // and its text names both versions.
            MigrationResult result = installed.AdaptProject(older);

            Assert.False(result.succeed);
            Assert.Equal("Settings adaption from 5.11 to 5.12 not defined.", result.ResultText);
        }
    }
}
