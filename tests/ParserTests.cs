using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using ET9300Utilities.ApplicationHandler;
using ET9300Utilities.SscApplicationParser;
using Xunit;

namespace ET9300.Tests
{
    /// <summary>
    /// The application parser run as its start command runs it.
    /// </summary>
    public class ParserTests
    {
        /// <summary>
        /// Copies a test input into a new folder and gives its path there.
        /// </summary>
        internal static string CopyToNewFolder(string dataFile)
        {
            string folder = Path.Combine(Path.GetTempPath(), "ET9300Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, Path.GetFileName(dataFile));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", dataFile), file);
            return file;
        }

        /// <summary>
        /// A CSV table, one of its records ending in an unnamed padding entry, gives the object
        /// header with that record, the application and the offline dictionary.
        /// </summary>
        [Fact]
        public void CsvTableGivesObjectHeaderApplicationAndOfflineDictionary()
        {
            string odFile = CopyToNewFolder(Path.Combine("Parser", "MyDevice.csv"));
            File.WriteAllText(odFile, File.ReadAllText(odFile).Replace("0x7000;;Outputs", ";3;;PAD_16;;;;;;;;;\n0x7000;;Outputs"));
            string output = Path.Combine(Path.GetDirectoryName(odFile), "output");

            CreateSscApplication.CreateApplication(new string[] { odFile });

            string objects = File.ReadAllText(Path.Combine(output, "MyDeviceObjects.h"));
            Assert.Contains("/* Object 0x6000 */", objects);
            Assert.Contains("Output2", objects);
            Assert.Contains("0x1600", objects);
            Assert.Contains("0x1A00", objects);
            Assert.Contains("APPL_Application", File.ReadAllText(Path.Combine(output, "MyDevice.c")));
            Assert.Contains("MyDeviceObjects.h", File.ReadAllText(Path.Combine(output, "MyDevice.h")));
            string dictionary = File.ReadAllText(Path.Combine(output, "MyDeviceObjects.xml"));
            Assert.Contains("EtherCATDict", dictionary);
            Assert.Contains("Input1", dictionary);
        }

        /// <summary>
        /// Each index of a range, also on the table's last object, gets a copy of the object with
        /// its requested object code, here a record of one entry.
        /// </summary>
        [Fact]
        public void IndexRangeRowGivesObjectsThatMapTheirOwnEntries()
        {
            string odFile = CopyToNewFolder(Path.Combine("Parser", "MyDevice.csv"));
            File.WriteAllText(odFile, File.ReadAllText(odFile).Replace("0x6000;;Inputs", "0x6000-0x6001;;Inputs")
                .Replace(";2;Input2;UINT16;RO;TX;;0x0000;;;;;\n", "").Replace("0x8000;;Settings", "0x8000-0x8001;;Settings"));

            CreateSscApplication.CreateApplication(new string[] { odFile });

            string objects = File.ReadAllText(Path.Combine(Path.GetDirectoryName(odFile), "output", "MyDeviceObjects.h"));
            Assert.Contains("0x60000110", objects);
            Assert.Contains("0x60010110", objects);
            Assert.Contains("0x6001 , {DEFTYPE_RECORD , 1 | (OBJCODE_REC << 8)}", objects);
            Assert.Contains("/* Object 0x8001 */", objects);
        }

        /// <summary>
        /// An entry of 480 bits is mapped in two cells of 240 bits.
        /// </summary>
        [Fact]
        public void CsvTableEntryLongerThanOneMappingCellIsMappedInFullCells()
        {
            string odFile = CopyToNewFolder(Path.Combine("Parser", "MyDevice.csv"));
            File.WriteAllText(odFile, File.ReadAllText(odFile).Replace("Input2;UINT16;RO;TX;;0x0000", "Input2;STRING(60);RO;TX;;"));

            CreateSscApplication.CreateApplication(new string[] { odFile });

            string objects = File.ReadAllText(Path.Combine(Path.GetDirectoryName(odFile), "output", "MyDeviceObjects.h"));
            Assert.Contains("={3,0x60000110,0x600002F0,0x000000F0}", objects);
        }

        /// <summary>
        /// One parser reads a table with a "sep=" line and then one without it.
        /// </summary>
        [Fact]
        public void CsvTableParserReadsEachFileWithItsOwnSeparator()
        {
            string commaFile = CopyToNewFolder(Path.Combine("Parser", "MyDevice.csv"));
            File.WriteAllText(commaFile, "sep=,\n" + File.ReadAllText(commaFile).Replace(';', ','));
            RawTableParser parser = new RawTableParser();

            Assert.True(parser.ParseFile(commaFile).Contains(0x6000));
            Assert.True(parser.ParseFile(CopyToNewFolder(Path.Combine("Parser", "MyDevice.csv"))).Contains(0x6000));
        }

        [Fact]
        public void ExcelWorkbookWithOneSheetParsesStraightAway()
        {
            string odFile = CopyToNewFolder(Path.Combine("Parser", "MyDevice.xls"));
            string output = Path.Combine(Path.GetDirectoryName(odFile), "output");

            CreateSscApplication.CreateApplication(new string[] { odFile });
            CreateSscApplication.Dispose();

            string objects = File.ReadAllText(Path.Combine(output, "MyDeviceObjects.h"));
            Assert.Contains("Output2", objects);
            Assert.Contains("0x1A00", objects);
            Assert.Contains("EtherCATDict", File.ReadAllText(Path.Combine(output, "MyDeviceObjects.xml")));
        }

        [Fact]
        public void ExcelWorkbookWithSeveralSheetsListsThemAndParsesTheSelectedOne()
        {
            string odFile = CopyToNewFolder(Path.Combine("Parser", "TwoSheets.xlsx"));

            using (ExcelParser parser = new ExcelParser())
            {
                Assert.True(parser.Open(odFile));
                Assert.Equal(new string[] { "Device", "Other" }, parser.Worksheets);
                parser.SelectedWorksheet = 1;
                ObjectInfoCollection od = parser.ParseFile(odFile);
                Assert.True(od.Contains(0x6010));
                Assert.False(od.Contains(0x6000));
                Assert.Null(parser.ParseFile(Path.Combine(Path.GetDirectoryName(odFile), "Missing.xlsx")));
            }
        }

        /// <summary>
        /// EDS values come out in the C initialiser as written in the file, also a value given
        /// before its object's ObjectType and that of an array with one element and no subindex 0,
        /// and a string's bit length comes from its value.
        /// </summary>
        [Fact]
        public void EdsFileGivesObjectHeaderWithItsValues()
        {
            string odFile = CopyToNewFolder(Path.Combine("Parser", "MyEds.eds"));

            CreateSscApplication.CreateApplication(new string[] { odFile });

            string objects = File.ReadAllText(Path.Combine(Path.GetDirectoryName(odFile), "output", "MyEdsObjects.h"));
            Assert.Contains("= 0x00001389", objects);
            Assert.Contains("={2,0x1234,0x00}", objects);
            Assert.Contains("= 0x03E8", objects);
            Assert.Contains("={1,{0x07}}", objects);
            Assert.Contains("= 0x0102", objects);
            Assert.Contains("sEntryDesc0x2000 = { DEFTYPE_VISIBLESTRING , 0x40 ,", objects);
        }

        /// <summary>
        /// The offline dictionary the parser writes reads back with all its objects.
        /// </summary>
        [Fact]
        public void OfflineDictionaryReadsBackWithItsRecords()
        {
            string csvFile = CopyToNewFolder(Path.Combine("Parser", "MyDevice.csv"));
            CreateSscApplication.CreateApplication(new string[] { csvFile });
            string odFile = Path.Combine(Path.GetDirectoryName(CopyToNewFolder(Path.Combine("Parser", "MyDevice.csv"))), "Dict.xml");
            File.Copy(Path.Combine(Path.GetDirectoryName(csvFile), "output", "MyDeviceObjects.xml"), odFile);

            CreateSscApplication.CreateApplication(new string[] { odFile });

            string objects = File.ReadAllText(Path.Combine(Path.GetDirectoryName(odFile), "output", "DictObjects.h"));
            foreach (string index in new string[] { "0x1600", "0x1A00", "0x1C12", "0x1C13", "0x6000", "0x7000", "0x8000" })
                Assert.Contains("/* Object " + index + " */", objects);
        }

        /// <summary>
        /// An enum used by a record, an array and a variable gives one enum object, and its values
        /// come out low byte first, also those given with the "0x" prefix.
        /// </summary>
        [Fact]
        public void EnumObjectIsCreatedOnceWithItsValuesLowByteFirst()
        {
            string odFile = CopyToNewFolder(Path.Combine("Parser", "Modes.xml"));

            CreateSscApplication.CreateApplication(new string[] { odFile });

            string objects = File.ReadAllText(Path.Combine(Path.GetDirectoryName(odFile), "output", "ModesObjects.h"));
            Assert.Contains("CHAR sEnum0800_Value02[] = \"\\001\\000\\000\\000On\";", objects);
            foreach (string index in new string[] { "0x1FFF", "0x2000", "0x2001" })
                Assert.Contains("/* Object " + index + " */", objects);

            ObjectInfo enumObject = new ObjectInfo(0x800, "DT0800EN08", ObjectCode.NotSet);
            enumObject.AddEntry(new EntryInfo(enumObject, 1, "On", "UINT8", EntryFlags.ronly, "0x1"));
            Assert.Contains("CHAR sEnum0800_Value01[] = \"\\001\\000\\000\\000On\";", string.Join("\n", enumObject.CreateObjectDefCode()));
        }

        /// <summary>
        /// The ESI, its Device ending in VendorSpecific, is kept as .bak and updated: its dictionary
        /// object is taken over, the process data sync managers get the PDO sizes and the PDOs their
        /// sync manager.
        /// </summary>
        [Fact]
        public void EsiFileIsBackedUpAndUpdated()
        {
            string odFile = CopyToNewFolder(Path.Combine("Parser", "MyDevice.csv"));
            string esiFile = Path.Combine(Path.GetDirectoryName(odFile), "MyDeviceEsi.xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "Parser", "MyDeviceEsi.xml"), esiFile);
            File.WriteAllText(esiFile, File.ReadAllText(esiFile).Replace("</Device>", "<VendorSpecific /></Device>"));

            CreateSscApplication.CreateApplication(new string[] { odFile, "/esi", esiFile });

            Assert.True(File.Exists(esiFile + ".bak"));
            XmlDocument esi = new XmlDocument();
            esi.Load(esiFile);
            XmlNode device = esi.SelectSingleNode("/EtherCATInfo/Descriptions/Devices/Device");
            Assert.Equal("4", device.SelectSingleNode("Sm[.='Outputs']/@DefaultSize").Value);
            Assert.Equal("1", device.SelectSingleNode("Sm[.='Outputs']/@Enable").Value);
            Assert.Equal("4", device.SelectSingleNode("Sm[.='Inputs']/@DefaultSize").Value);
            Assert.Equal("2", device.SelectSingleNode("RxPdo[Index='#x1600']/@Sm").Value);
            Assert.Equal("3", device.SelectSingleNode("TxPdo[Index='#x1A00']/@Sm").Value);
            Assert.NotNull(device.SelectSingleNode("Profile/Dictionary/Objects/Object[Index='#x1018']"));
            Assert.NotNull(device.SelectSingleNode("Profile/Dictionary/Objects/Object[Index='#x1C12']"));
        }

        /// <summary>
        /// A device without mailbox and PDOs gets its sync managers before its Dc element.
        /// </summary>
        [Fact]
        public void EsiUpdateInsertsSyncManagersBeforeDc()
        {
            XmlDocument esi = new XmlDocument();
            esi.LoadXml("<EtherCATInfo><Descriptions><Devices><Device><Type>A</Type><Sm>Outputs</Sm><Sm>Inputs</Sm><Dc/><Eeprom/></Device></Devices></Descriptions></EtherCATInfo>");

            new EsiFileHandler().UpdateEsiFile(ref esi, 1, new ObjectInfoCollection(), true);

            XmlNode device = esi.SelectSingleNode("//Device");
            Assert.Equal("Type Sm Sm Dc Eeprom", string.Join(" ", device.ChildNodes.Cast<XmlNode>().Select(n => n.Name)));
        }

        /// <summary>
        /// The second device of an ESI gets the assignment access of its own PdoAssign flag, and
        /// a writable assignment sets the flag on update.
        /// </summary>
        [Fact]
        public void EsiPdoAssignFlagIsReadPerDeviceAndWrittenFromTheAssignmentAccess()
        {
            XmlDocument esi = new XmlDocument();
            string device = "<Device><Type>{0}</Type><Mailbox><CoE PdoAssign=\"{1}\"/></Mailbox><Sm>MBoxOut</Sm><Sm>MBoxIn</Sm><Sm>Outputs</Sm><Sm>Inputs</Sm><RxPdo Sm=\"2\"><Index>#x1600</Index><Name>Outputs</Name></RxPdo></Device>";
            esi.LoadXml("<EtherCATInfo><Descriptions><Devices>" + string.Format(device, "A", "true") + string.Format(device, "B", "false") + "</Devices></Descriptions></EtherCATInfo>");

            ObjectInfoCollection od = EsiFileHandler.ParseDeviceElement(esi.SelectSingleNode("//Device[2]"));

            Assert.Equal(EntryFlags.ronly, od[0x1C12].Entries[1].Flags);

            ObjectInfoCollection assigned = new ObjectInfoCollection();
            assigned.Add(new ObjectInfo(0x1C12, "SyncManager 2 assignment", ObjectCode.Array));
            assigned[0x1C12].AddEntry(new EntryInfo(assigned[0x1C12], 1, "UINT16", EntryFlags.rw, "0016"));
            new EsiFileHandler().UpdateEsiFile(ref esi, 2, assigned, true);

            Assert.Equal("true", esi.SelectSingleNode("//Device[2]/Mailbox/CoE/@PdoAssign").Value);
        }

        [Fact]
        public void OfflineDictionaryGoesToOutputFolderBesideTheOdFileWhenSourceFolderIsGiven()
        {
            string odFile = CopyToNewFolder(Path.Combine("Parser", "MyDevice.csv"));
            string folder = Path.GetDirectoryName(odFile);

            CreateSscApplication.CreateApplication(new string[] { odFile, "/src", Path.Combine(folder, "gen") });

            Assert.True(File.Exists(Path.Combine(folder, "gen", "MyDeviceObjects.h")));
            Assert.True(File.Exists(Path.Combine(folder, "output", "MyDeviceObjects.xml")));
        }

        /// <summary>
        /// Runs the program with the arguments and a key on its input; gives what it printed.
        /// </summary>
        private static string RunParser(string folder, string arguments)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SscApplicationParser.exe");
            bool mono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo start = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + arguments);
            start.WorkingDirectory = folder;
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                try
                {
                    process.StandardInput.Write("x");
                    process.StandardInput.Close();
                }
                catch (IOException)
                {
                    // The parser has ended without reading its input.
                }
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        [Fact]
        public void ErrorPathsPrintTheirMessageAndEnd()
        {
            string folder = Path.GetDirectoryName(CopyToNewFolder(Path.Combine("Parser", "MyDevice.csv")));
            File.WriteAllText(Path.Combine(folder, "MyDevice.txt"), "");

            Assert.Contains("SscApplicationParser.exe \"ObjectDictionary File\" [/esi \"Esi File\"] [/src \"Source file folder\"]", RunParser(folder, ""));
            Assert.Contains("Critical | Invalid argument :/foo", RunParser(folder, "MyDevice.csv /foo bar"));
            Assert.Contains("None | ObjectDictionary file '" + Path.Combine(folder, "Missing.csv") + "'  doesn't exists.", RunParser(folder, "Missing.csv"));
            Assert.Contains("Critical | Invalid OD file type '.txt'", RunParser(folder, "MyDevice.txt"));
        }

        [Fact]
        public void CsvTableRowsThatAreDroppedArePrinted()
        {
            string odFile = CopyToNewFolder(Path.Combine("Parser", "MyDevice.csv"));
            File.WriteAllText(odFile, File.ReadAllText(odFile).Replace("Input2;UINT16", "Input2;UINT17"));

            Assert.Contains("Warning | Data type \"UINT17\" not supported. Row 5", RunParser(Path.GetDirectoryName(odFile), "MyDevice.csv"));
        }
    }
}
