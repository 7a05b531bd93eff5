/*
 * Builds a slave project from a copied test configuration plus an object table imported as its
 * selected application, then checks what the project writes. The outputs checked are the ESI
 * device description XML, the EEPROM image made from that description, and eeprom.h among the
 * generated sources. Every test starts from NewProjectWithApplication in a folder of its own. The
 * XML is read back through XPath, and the EEPROM bytes through EsiSiiHandler.GetEEPROMContent on
 * the written file.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using ET9300Utilities;
using ET9300Utilities.ApplicationHandler;
using ET9300Utilities.ET9300Project;
using Xunit;

namespace ET9300.Tests
{
    /// <summary>
    /// The ESI device description and eeprom.h of a slave project with an application.
    /// </summary>
    // Generating with EEPROM content writes, reads back and deletes one fixed temporary ESI file,
    // as GenerateTests does, so both run one after the other in the same collection.
    [Collection("Windows")]
    public class EsiTests
    {
        /// <summary>
        /// table is a data path relative like the configuration's; null takes the Parser folder's
        /// MyDevice.csv. The project is created with null options.
        /// </summary>
        private static SlaveProject NewProjectWithApplication(out string folder, string table = null)
        {
            string cfg = ParserTests.CopyToNewFolder(Path.Combine("Esi", "SlaveConfigFile.escfg"));
            folder = Path.GetDirectoryName(cfg);
            SlaveProject project = new SlaveProject(null, cfg);

            // The application import as a configuration with an application file does it.
            ObjectInfoCollection od = new RawTableParser().ParseFile(ParserTests.CopyToNewFolder(table ?? Path.Combine("Parser", "MyDevice.csv")));
            od.AutoCreatePdoMappingObjects(od.DeviceProfile, 0x10, 0x1, null, false);
            od.AutoCreateSmAssignObjects(null, false);
            project.Applications.Add(new SlaveApplication("MyDevice", od));
            project.SelectedApplication = "MyDevice";
            // Called after SelectedApplication is set, so the project settings follow the
            // application that was just added.
            project.UpdateApplicationRelatedProjectSettings();
            return project;
        }

        [Fact]
        public void DeviceDescriptionHoldsVendorDeviceProcessDataAndDictionaryAndReadsBack()
        {
            string folder;
            SlaveProject project = NewProjectWithApplication(out folder);
            string esi = Path.Combine(folder, "MyDevice.xml");

            project.CreateDeviceDescription(esi);

            XmlDocument doc = new XmlDocument();
            doc.Load(esi);
            Assert.Equal("#xE0000123", doc.SelectSingleNode("/EtherCATInfo/Vendor/Id").InnerText);
            XmlNode device = doc.SelectSingleNode("/EtherCATInfo/Descriptions/Devices/Device");
            Assert.Equal("#x00012345", device.SelectSingleNode("Type/@ProductCode").Value);
            Assert.Equal("TestDevice", device.SelectSingleNode("Name").InnerText);
            // With mailbox supported, the sync managers are listed with the two mailbox ones first
            // and the process data ones after them, in document order.
            Assert.Equal("MBoxOut MBoxIn Outputs Inputs", string.Join(" ", Texts(device.SelectNodes("Sm"))));
            Assert.Equal("#x1000", device.SelectSingleNode("Sm[1]/@StartAddress").Value);
            Assert.Equal("#x1600", device.SelectSingleNode("RxPdo/Index").InnerText);
            Assert.Equal("#x7000", device.SelectSingleNode("RxPdo/Entry/Index").InnerText);
            Assert.Equal("#x1A00", device.SelectSingleNode("TxPdo/Index").InnerText);
            Assert.NotNull(device.SelectSingleNode("Mailbox/CoE[@SdoInfo='true']"));
            Assert.Equal("2048", device.SelectSingleNode("Eeprom/ByteSize").InnerText);
            Assert.Equal("8003006EFF00FF000000", device.SelectSingleNode("Eeprom/ConfigData").InnerText);

            // Parsing the written file again with EsiFileHandler shows the description reads back
            // as a dictionary holding the output object and 0x1C12.
            ObjectInfoCollection readBack = new EsiFileHandler().ParseFile(esi, 1);
            Assert.Equal("Outputs", readBack[0x7000].Name);
            Assert.True(readBack.Contains(0x1C12));
            // The image has the size given by the device's Eeprom/ByteSize element, 2048 here.
            byte[] eeprom = EsiSiiHandler.GetEEPROMContent(EsiSiiHandler.GetDeviceDescriptions(esi)[0]);
            Assert.Equal(2048, eeprom.Length);
            // vendor id at byte 16, product code at byte 20, both little-endian
            Assert.Equal(0xE0000123u, BitConverter.ToUInt32(eeprom, 16));
            Assert.Equal(0x12345u, BitConverter.ToUInt32(eeprom, 20));
            // In 256 bytes it fits with the PDO categories left out.
            DeviceDescription small = EsiSiiHandler.GetDeviceDescriptions(esi)[0];
            // ByteSize is changed only in the loaded device node, not in the file, and
            // GetEEPROMContent then builds an image of the new size from that node.
            small.DeviceNode.SelectSingleNode("Eeprom/ByteSize").InnerText = "256";
            Assert.Equal(256, EsiSiiHandler.GetEEPROMContent(small).Length);
            // In 260 bytes the strings category's own bytes are counted too, so it doesn't overflow.
            small.DeviceNode.SelectSingleNode("Eeprom/ByteSize").InnerText = "260";
            Assert.Equal(260, EsiSiiHandler.GetEEPROMContent(small).Length);
        }

        [Fact]
        public void GeneratedSourcesHoldTheEepromContent()
        {
            string folder;
            SlaveProject project = NewProjectWithApplication(out folder);
            string output = Path.Combine(folder, "src");

            project.CreateNewSourceFiles(output);

            string eeprom = File.ReadAllText(Path.Combine(output, "eeprom.h"));
            Assert.Contains("unsigned char aEepromData[] = {", eeprom);
            // ESC config data with its checksum, then the vendor id
            Assert.Contains("0x80,0x03,0x00,0x6E,0xFF,0x00,0xFF,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x22,0x00,", eeprom);
            Assert.Contains("0x23,0x01,0x00,0xE0,0x45,0x23,0x01,0x00,", eeprom);
        }

        [Fact]
        public void WithoutMailboxTheProcessDataSyncManagersComeFirst()
        {
            string folder;
            SlaveProject project = NewProjectWithApplication(out folder);
            // Mailbox support is turned off in the project settings before the description is
            // written.
            project.SlaveSettings["MAILBOX_SUPPORTED"].Value = "0";
            string esi = Path.Combine(folder, "MyDevice.xml");

            XmlNode device = DescribeDevice(project, esi);

            Assert.Equal("Outputs Inputs", string.Join(" ", Texts(device.SelectNodes("Sm"))));
            // Without the mailbox sync managers, the first Sm is Outputs, with its own start
            // address.
            Assert.Equal("#x1100", device.SelectSingleNode("Sm[1]/@StartAddress").Value);
            Assert.Null(device.SelectSingleNode("Mailbox"));
            // An EEPROM image is still built for a device without a mailbox.
            Assert.NotNull(EsiSiiHandler.GetEEPROMContent(EsiSiiHandler.GetDeviceDescriptions(esi)[0]));
        }

        [Fact]
        public void ModulesAndOptionalPdosAreDescribedAsTheDictionaryGivesThem()
        {
            string folder;
            SlaveProject project = NewProjectWithApplication(out folder, Path.Combine("Esi", "Modules.csv"));
            ObjectInfoCollection od = project.Applications["MyDevice"].ObjectDictionary;
            // The Required flag of the first entry of 0x1600 and 0x1A00 is set to m and o, and the
            // written Mandatory attributes of RxPdo and TxPdo follow it as true and false.
            od[0x1600].Entries[0].Required = EntryRequired.m;
            od[0x1A00].Entries[0].Required = EntryRequired.o;

            XmlNode device = DescribeDevice(project, Path.Combine(folder, "MyDevice.xml"));

            // One channel per module with its profile: not the module count, not the module without one.
            Assert.Equal("101 102", string.Join(" ", Texts(device.SelectNodes("Profile/ChannelInfo/AddInfo"))));
            Assert.Equal("5001 5001", string.Join(" ", Texts(device.SelectNodes("Profile/ChannelInfo/ProfileNo"))));
            Assert.Equal("true", device.SelectSingleNode("RxPdo/@Mandatory").Value);
            Assert.Equal("false", device.SelectSingleNode("TxPdo/@Mandatory").Value);
        }

        [Fact]
        public void ConfigurationFragmentsWithAnEmptyOneAreSavedAndSetAllTheirAttributes()
        {
            string folder;
            SlaveProject project = NewProjectWithApplication(out folder);
            // The configuration named "Device fragments" is applied before saving, so its values
            // must be in the .esp file.
            Assert.True(project.Configurations.First(c => c.Name == "Device fragments").ApplyConfiguration(null));
            string esp = Path.Combine(folder, "MyProject.esp");

            project.Save(esp);
            // The description is made from a project newly loaded from the saved file, so the
            // attributes can only come from what Save wrote.
            XmlNode type = DescribeDevice(new SlaveProject(null, esp), Path.Combine(folder, "MyDevice.xml")).SelectSingleNode("Type");

            Assert.Equal("#x00054321", type.Attributes["ProductCode"].Value);
            Assert.Equal("#x00000007", type.Attributes["RevisionNo"].Value);
        }

        /// <summary>
        /// Writes the project's device description into the file and gives its Device element.
        /// </summary>
        private static XmlNode DescribeDevice(SlaveProject project, string esi)
        {
            project.CreateDeviceDescription(esi);
            XmlDocument doc = new XmlDocument();
            doc.Load(esi);
            // Only the first Device element of the file is returned.
            return doc.SelectSingleNode("/EtherCATInfo/Descriptions/Devices/Device");
        }

        private static string[] Texts(XmlNodeList nodes)
        {
            // Keeps the node list's document order, so callers can join the texts and compare them
            // with one string.
            string[] texts = new string[nodes.Count];
            for (int i = 0; i < nodes.Count; i++)
            {
                texts[i] = nodes[i].InnerText;
            }
            return texts;
        }
    }
}
