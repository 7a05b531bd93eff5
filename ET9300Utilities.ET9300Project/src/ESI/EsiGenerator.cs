/*
 * Builds an EtherCAT device description as an XML document from a slave project's settings and
 * object dictionary, writes it to a file, and merges several such files into one. CreateESIXmlDoc
 * fills an EtherCATInfo object graph step by step: vendor, group, device, SyncManagers, PDOs,
 * mailbox, EEPROM, DC and optional slots and modules. It then serializes the graph with
 * XmlSerializer and loads the text into an XmlDocument. User fragments are applied to an
 * intermediate serialized copy, and the result is parsed back through LoadEsiText, so the steps
 * after that point edit the reparsed device. CreateDeviceDescription writes the finished document
 * with tab indentation, and CombineEsiFiles works only on XML, taking the first input file as the
 * base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using ET9300Utilities.ApplicationHandler;

namespace ET9300Utilities.ET9300Project.ESI
{
    /// <summary>
    /// Declares no fields of its own besides the ProgressChanged event; every value written comes
    /// from the SlaveProject passed to each call, so one instance can build descriptions for
    /// several projects in turn.
    /// </summary>
    public class EsiGenerator : AdminInstanceCheck
    {
        /// <summary>
        /// Raised by OnProcessChanged with both numeric arguments 0 and a status text; only the
        /// private single-argument CreateDeviceDescription reports progress, so calls to the public
        /// overload raise nothing.
        /// </summary>
        public event ProgressUpdateHandler ProgressChanged;

        /// <summary>
        /// Turns ESI XML text back into an EtherCATInfo object graph and is used after user
        /// fragments have edited the serialized document. Any deserialization failure, such as
        /// malformed XML, is rethrown as a plain Exception that carries the original as
        /// InnerException.
        /// </summary>
        private static EtherCATInfo LoadEsiText(string filecontent)
        {

            XmlSerializer serializer = new XmlSerializer(typeof(EtherCATInfo));

            EtherCATInfo description = null;
            ;
            // The reader is closed in the finally block even when parsing throws, before the
            // wrapped exception leaves the method.
            using (TextReader reader = new StringReader(filecontent))
            {
                try
                {
                    description = (EtherCATInfo)serializer.Deserialize(reader);
                }
                catch (Exception e)
                {
                    throw new Exception("Failed to parse ESI string", e);
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
            };

            return description;

        }

        /// <summary>
        /// Assembles the complete ESI document for one project. Settings are looked up by name in
        /// project.SlaveSettings: Value is used as raw text, while FormattedValue is unboxed with
        /// exact-type casts. Each flag must therefore hold a boxed bool and each address or size a
        /// boxed UInt16, or the cast throws InvalidCastException. A null project raises
        /// ArgumentNullException before anything else is read.
        /// </summary>
        private XmlDocument CreateESIXmlDoc(SlaveProject project)
        {
            
            if (project == null)
            {
                throw new ArgumentNullException("the slave project shall not be null");
            }

            // The handler is used only to derive the process-data SyncManager elements from the
            // object dictionary.
            EsiFileHandler handler = new EsiFileHandler();
            
            // May be null. Several later steps check for that and then fall back to the default
            // SyncManagers, no PDOs and false PdoAssign and PdoConfig flags.
            ObjectInfoCollection ObjectDictionary = project.GetObjectDictionary();

            XmlDocument ESIDoc = new XmlDocument();

            EtherCATInfo Info = new EtherCATInfo();

            //Vendor
            Info.Vendor = new EtherCATInfoVendor();
            // Replace rewrites every "0x" in the text, not only a prefix, into the "#x" hex form
            // used throughout this document; for example "0x1A2B" becomes "#x1A2B". A value
            // without "0x" is copied unchanged.
            Info.Vendor.Id = project.SlaveSettings[SettingNames.VendorID].Value.Replace("0x", "#x");
            // The setting must both exist and be non-empty; otherwise the vendor gets no image
            // element at all.
            if (project.SlaveSettings.Contains(SettingNames.VendorImage) 
                && !string.IsNullOrEmpty(project.SlaveSettings[SettingNames.VendorImage].Value))
            {
                Info.Vendor.ItemElementName = ImageChoice.ImageData16x14;
                // The hex text becomes bytes in the order written, two characters per byte,
                // because swapped is false (see StringToByteArray).
                Info.Vendor.Item = StringToByteArray(project.SlaveSettings[SettingNames.VendorImage].Value, false);
            }
            Info.Vendor.Name = NameType.CreateBasicName(project.SlaveSettings[SettingNames.VendorName].Value);
            
            //Group
            Info.Descriptions = new EtherCATInfoDescriptions();
            // Exactly one group is written. Its Type is later copied to the device's GroupType, so
            // the device points at this group.
            Info.Descriptions.Groups = new EtherCATInfoDescriptionsGroup[1];
            Info.Descriptions.Groups[0] = new EtherCATInfoDescriptionsGroup();
            if (project.SlaveSettings.Contains(SettingNames.GroupImage)
                && !string.IsNullOrEmpty(project.SlaveSettings[SettingNames.GroupImage].Value) )
            {
                Info.Descriptions.Groups[0].ItemElementName = ImageChoice.ImageData16x14;
                Info.Descriptions.Groups[0].Item = StringToByteArray(project.SlaveSettings[SettingNames.GroupImage].Value, false);
            }
            // Fallback group type, used when GroupName is missing or its FormattedValue is not a
            // non-empty string. The as-cast yields null for non-string values, and IsNullOrEmpty
            // treats that null as empty.
            string groupType = "SscDevice";
            if (project.SlaveSettings.Contains(SettingNames.GroupName) 
                && !string.IsNullOrEmpty(project.SlaveSettings[SettingNames.GroupName].FormattedValue as string)) 
            {
                groupType = project.SlaveSettings[SettingNames.GroupName].FormattedValue as string;
            }
            // The same text serves as both the group name and the group type.
            Info.Descriptions.Groups[0].Name = NameType.CreateBasicName(groupType);
            Info.Descriptions.Groups[0].Type = groupType;
                        
            //Device 
            Info.Descriptions.Devices = new EtherCATInfoDescriptionsDevice[1];
            EtherCATInfoDescriptionsDevice device = new EtherCATInfoDescriptionsDevice();
            device.Physics = "YY"; //Ethernet
            // Type
            device.Type = new DeviceTypeType();
            // Product code and revision use the same "0x" to "#x" rewrite as the vendor ID.
            device.Type.ProductCode = project.SlaveSettings[SettingNames.ProductCode].Value.Replace("0x", "#x");
            device.Type.RevisionNo = project.SlaveSettings[SettingNames.RevisionNumber].Value.Replace("0x", "#x");
            // The device name appears both as the Type element text and as the device Name.
            device.Type.Value = project.SlaveSettings[SettingNames.DeviceName].Value;
            // Name 
            device.Name = NameType.CreateBasicName(project.SlaveSettings[SettingNames.DeviceName].Value);
            // Info
            device.Info = new InfoType();
            device.Info.StateMachine = new InfoTypeStateMachine();
            device.Info.StateMachine.Timeout = new InfoTypeStateMachineTimeout();
            // Both timeout settings are hex text: "0x1F4" is stripped to "1F4" and parsed as 500.
            // An empty setting yields 0, and text that is not hex throws.
            device.Info.StateMachine.Timeout.PreopTimeout = ConvertHexStringToInt(project.SlaveSettings[SettingNames.PreopTimeout].Value);
            device.Info.StateMachine.Timeout.SafeopOpTimeout = ConvertHexStringToInt(project.SlaveSettings[SettingNames.SafeopOpTimeout].Value);
            // The two back-transition timeouts are fixed here and are not taken from settings.
            device.Info.StateMachine.Timeout.BackToInitTimeout = 5000;
            device.Info.StateMachine.Timeout.BackToSafeopTimeout = 200;
            // Mailbox timeouts are written only for mailbox devices; without a mailbox, Info gets
            // no Mailbox element.
            if ((Boolean)project.SlaveSettings[SettingNames.MailboxSupported].FormattedValue)
            {
                device.Info.Mailbox = new InfoTypeMailbox();
                device.Info.Mailbox.Timeout = new InfoTypeMailboxTimeout();
                device.Info.Mailbox.Timeout.RequestTimeout = 100;
                device.Info.Mailbox.Timeout.ResponseTimeout = 2000;
            }
            // IdentificationReg134Specified must be set along with the value, because
            // XmlSerializer writes a member that has a matching ...Specified flag only when that
            // flag is true.
            if ((Boolean)project.SlaveSettings[SettingNames.ExplicitDeviceId].FormattedValue)
            {
                device.Info.IdentificationReg134 = true;
                device.Info.IdentificationReg134Specified = true;
            }

            //TwinCAT vendor specific information: create & add to ESI
            List<System.Xml.XmlElement> xmlElements = new List<XmlElement>();

            // The TwinCAT extension is built only when the project is both a test application and
            // mailbox-capable.
            if ((Boolean)project.SlaveSettings[SettingNames.TestApplication].FormattedValue
                && (Boolean)project.SlaveSettings[SettingNames.MailboxSupported].FormattedValue)
            {
                XmlDocument tcExtensions = new XmlDocument();

                string alternativeMappings = string.Empty;

                // SyncManager numbers 2 and 3 are inserted into the Sm No attributes of every
                // mapping built below.
                int sm2No = 2;
                int sm3No = 3;

                // Both maximum process-data sizes must be above zero for the five mappings that
                // reference PDOs. Each string.Format call appends one mapping to the text built so
                // far through the {0} placeholder. If either size is 0, only the "No Pd" mapping
                // below is produced.
                if ((UInt16)project.SlaveSettings[SettingNames.MaxPdOutSize].FormattedValue > 0
                    && (UInt16)project.SlaveSettings[SettingNames.MaxPdInSize].FormattedValue > 0)
                {
                    alternativeMappings = string.Format("{0}<AlternativeSmMapping Default=\"1\"><Name>Standard io</Name><Sm No=\"{1}\"><Pdo>#x1601</Pdo></Sm><Sm No=\"{2}\"><Pdo>#x1a00</Pdo></Sm></AlternativeSmMapping>", alternativeMappings, sm2No, sm3No);
                    alternativeMappings = string.Format("{0}<AlternativeSmMapping><Name>Input Only</Name><Sm No=\"{1}\"/><Sm No=\"{2}\"><Pdo>#x1a00</Pdo></Sm></AlternativeSmMapping>", alternativeMappings, sm2No, sm3No);
                    alternativeMappings = string.Format("{0}<AlternativeSmMapping><Name>Output Only</Name><Sm No=\"{1}\"><Pdo>#x1601</Pdo></Sm><Sm No=\"{2}\"/></AlternativeSmMapping>", alternativeMappings, sm2No, sm3No);
                    // The DcOpMode values used here and in the "No Pd" mapping (Sync0, Sync0Sync1,
                    // NoDC) match the op mode names that the test-application DC block further
                    // down writes.
                    alternativeMappings = string.Format("{0}<AlternativeSmMapping DcOpMode=\"Sync0\"><Name>Enhanced Sycn0 Info</Name><Sm No=\"{1}\"><Pdo>#x1601</Pdo></Sm><Sm No=\"{2}\"><Pdo>#x1a00</Pdo><Pdo>#x1aff</Pdo></Sm></AlternativeSmMapping>", alternativeMappings, sm2No, sm3No);
                    alternativeMappings = string.Format("{0}<AlternativeSmMapping DcOpMode=\"Sync0Sync1\"><Name>Enhanced Sycn0/Sync1 Info</Name><Sm No=\"{1}\"><Pdo>#x1601</Pdo></Sm><Sm No=\"{2}\"><Pdo>#x1a00</Pdo><Pdo>#x1aff</Pdo></Sm></AlternativeSmMapping>", alternativeMappings, sm2No, sm3No);
                }
                // Appended in every case, with both SyncManagers left empty, so the TwinCAT
                // element always has at least one child.
                alternativeMappings = string.Format("{0}<AlternativeSmMapping DcOpMode=\"NoDC\"><Name>No Pd</Name><Sm No=\"{1}\"/><Sm No=\"{2}\"/></AlternativeSmMapping>", alternativeMappings, sm2No, sm3No);

                // Wrapping the mappings in one TwinCAT root makes the text a single element, which
                // LoadXml requires; it throws on text that is not well-formed.
                tcExtensions.LoadXml(string.Format("<TwinCAT>{0}</TwinCAT>", alternativeMappings));

                // Only the TwinCAT root element is kept, and it becomes one entry of
                // VendorSpecific.Any below.
                xmlElements.Add(tcExtensions.DocumentElement);
            }

            // VendorSpecific is created only when an extension exists, so other devices get no
            // empty element.
            if (xmlElements.Count > 0)
            {
                device.Info.VendorSpecific = new VendorSpecificType();
                device.Info.VendorSpecific.Any = xmlElements.ToArray();
            }
            
            // Uses the same groupType chosen for the group above, which links the device to that
            // group.
            device.GroupType = groupType;

            //Profile
            device.Profile = new DeviceTypeProfile[1];
            // The profile element may come back null. The dictionary block below creates an empty
            // one so the dictionary and diagnostics can still be attached.
            device.Profile[0] = DeviceTypeProfile.CreateProfileElement(ObjectDictionary, (UInt32)project.SlaveSettings[SettingNames.DeviceProfile0x1000].FormattedValue);
            //Dictionary
            if ((Boolean)project.SlaveSettings[SettingNames.CoeSupported].FormattedValue
                && (Boolean)project.SlaveSettings[SettingNames.MailboxSupported].FormattedValue)
            {
                if (device.Profile[0] == null)
                    device.Profile[0] = new DeviceTypeProfile();
                // When DiagnosisSupported is false, CreateDiagnosticElement returns null and the
                // profile carries no Diagnostic element.
                device.Profile[0].ObjectDictionary = DictionaryType.CreateDictionary(ObjectDictionary);
                //Diag
                device.Profile[0].Diagnostic = CreateDiagnosticElement(project);
            }

            //Fmmu

            Int32 fmmuCount = 3;
            // Three FMMUs with a mailbox and two without. The third entry is filled only in the
            // mailbox branch below, so the array length and that branch must stay in step.
            if (!((Boolean)project.SlaveSettings[SettingNames.MailboxSupported].FormattedValue))
                fmmuCount = 2;

            device.Fmmu = new DeviceTypeFmmu[fmmuCount];
            device.Fmmu[0] = new DeviceTypeFmmu();
            device.Fmmu[0].Value = "Outputs";
            device.Fmmu[1] = new DeviceTypeFmmu();
            device.Fmmu[1].Value = "Inputs";
            if ((Boolean)project.SlaveSettings[SettingNames.MailboxSupported].FormattedValue)
            {
                device.Fmmu[2] = new DeviceTypeFmmu();
                device.Fmmu[2].Value = "MBoxState";
            }

            //SM. 
            device.Sm = new DeviceTypeSM[4];
            // smIndex is the slot for the first process-data SyncManager: 0 without a mailbox, or
            // 2 after the two mailbox SyncManagers.
            int smIndex = 0;
            List<int> ESCconfigPdSMStartaddresses = new List<int>();
            // Upper bound passed to CreatePdSmElements. The value 4096 applies without a mailbox;
            // with one, it is replaced by the end of the read mailbox.
            UInt16 MAXESCconfigMappingAdress = 4096;
            // The output address goes first and the input address second, and CreatePdSmElements
            // receives them in that order.
            ESCconfigPdSMStartaddresses.Add((UInt16)project.SlaveSettings[SettingNames.OutPdSmAddress].FormattedValue);
            ESCconfigPdSMStartaddresses.Add((UInt16)project.SlaveSettings[SettingNames.InPdSmAddress].FormattedValue);
            // Without a mailbox the array shrinks to the two process-data slots. With a mailbox,
            // slots 0 and 1 hold the write and read mailboxes and slots 2 and 3 follow.
            if (!((Boolean)project.SlaveSettings[SettingNames.MailboxSupported].FormattedValue))
            {
                device.Sm = new DeviceTypeSM[2];
            }
            else
            {
                device.Sm[0] = new DeviceTypeSM();
                device.Sm[0].ControlByte = "#x26";
                device.Sm[0].Value = "MBoxOut";
                // Sizes and addresses are written as "#x" plus uppercase hex without leading
                // zeros; for example 128 gives "#x80" and 4096 gives "#x1000".
                device.Sm[0].DefaultSize = String.Format("#x{0:X}", (UInt16)project.SlaveSettings[SettingNames.DefMbxSize].FormattedValue);
                device.Sm[0].StartAddress =String.Format("#x{0:X}", (UInt16)project.SlaveSettings[SettingNames.DefMbxWriteAddress].FormattedValue);
                device.Sm[0].MinSize = String.Format("#x{0:X}", (UInt16)project.SlaveSettings[SettingNames.MinMbxSize].FormattedValue);
                device.Sm[0].MaxSize = String.Format("#x{0:X}", (UInt16)project.SlaveSettings[SettingNames.MaxMbxSize].FormattedValue);
                device.Sm[0].Enable = "1";
                device.Sm[1] = new DeviceTypeSM();
                device.Sm[1].ControlByte = "#x22";
                device.Sm[1].Value = "MBoxIn";
                device.Sm[1].DefaultSize = String.Format("#x{0:X}", (UInt16)project.SlaveSettings[SettingNames.DefMbxSize].FormattedValue);
                device.Sm[1].StartAddress = String.Format("#x{0:X}", (UInt16)project.SlaveSettings[SettingNames.DefMbxReadAddress].FormattedValue);
                device.Sm[1].MinSize = String.Format("#x{0:X}", (UInt16)project.SlaveSettings[SettingNames.MinMbxSize].FormattedValue);
                device.Sm[1].MaxSize = String.Format("#x{0:X}", (UInt16)project.SlaveSettings[SettingNames.MaxMbxSize].FormattedValue);
                device.Sm[1].Enable = "1";

                // End of the read mailbox: a read address of 0x1080 plus a maximum size of 0x80
                // gives 0x1100 (4352). The sum is computed as int, and Convert.ToUInt16 throws
                // OverflowException if it exceeds 65535.
                MAXESCconfigMappingAdress = Convert.ToUInt16((UInt16)project.SlaveSettings[SettingNames.DefMbxReadAddress].FormattedValue + (UInt16)project.SlaveSettings[SettingNames.MaxMbxSize].FormattedValue);
                smIndex = 2;
            }
            
            //The ESC config process data
            bool ESCconfigPdSupported = false;
            if (ObjectDictionary != null)
            {
                // Receives the object dictionary, the mapping limit computed above and the two
                // configured start addresses, and returns the SyncManager nodes it derives.
                List<XmlNode> SmElements = handler.CreatePdSmElements(ObjectDictionary, MAXESCconfigMappingAdress, ESCconfigPdSMStartaddresses);

                // More than two process data SyncManagers, or none at all, are not used. Only the
                // log differs between the two cases, and both fall through to the default process
                // data SyncManagers below.
                if (SmElements.Count > 2)
                {
                    ProjectLogger.AppendToLogger(LogLevel.Error, "Only two process SyncManager shall be defined for the process data (the default process data SyncManager will be added).");
                }
                else if (SmElements.Count == 0)
                {
                    ProjectLogger.AppendToLogger(LogLevel.Info, "No Process data SyncManager defined.");
                }
                else
                {
                    // Reached only with exactly two elements. The first goes to smIndex and the
                    // second to the next slot, so with a mailbox they fill slots 2 and 3.
                    device.Sm[smIndex] = DeviceTypeSM.CreateSmElement(SmElements[0]);
                    smIndex++;
                    device.Sm[smIndex] = DeviceTypeSM.CreateSmElement(SmElements[1]);
                    ESCconfigPdSupported = true;
                }
            }

            // Fallback pair, used when there is no dictionary or it supplied zero or more than two
            // SyncManagers. DefaultSize is "0", and each SyncManager is enabled only when its
            // maximum-size setting is above zero.
            if (!ESCconfigPdSupported) //no ESC defined SMs
            {
                device.Sm[smIndex] = new DeviceTypeSM();
                device.Sm[smIndex].ControlByte = "#x64";
                device.Sm[smIndex].Value = "Outputs";
                device.Sm[smIndex].DefaultSize = "0";
                device.Sm[smIndex].StartAddress = String.Format("#x{0:X}", (UInt16)project.SlaveSettings[SettingNames.OutPdSmAddress].FormattedValue);
                device.Sm[smIndex].Enable = (UInt16)project.SlaveSettings[SettingNames.MaxPdOutSize].FormattedValue > 0 ? "1" : "0";

                device.Sm[smIndex + 1] = new DeviceTypeSM();
                device.Sm[smIndex + 1].ControlByte = "#x20";
                device.Sm[smIndex + 1].Value = "Inputs";
                device.Sm[smIndex + 1].DefaultSize = "0";
                device.Sm[smIndex + 1].StartAddress = String.Format("#x{0:X}", (UInt16)project.SlaveSettings[SettingNames.InPdSmAddress].FormattedValue);
                device.Sm[smIndex + 1].Enable = (UInt16)project.SlaveSettings[SettingNames.MaxPdInSize].FormattedValue > 0 ? "1" : "0";
            }
            
            //RxPdo & TxPdo
            if (ObjectDictionary != null)
            {
                // With CoE, every PDO the dictionary yields is written. Without CoE, only PDOs
                // whose SmSpecified is true are kept.
                List<PdoType> CompRxPdoList = PdoType.CreatePdoElements(ObjectDictionary, "RxPdo");
                if ((Boolean)project.SlaveSettings[SettingNames.CoeSupported].FormattedValue)
                    device.RxPdo = CompRxPdoList.ToArray();
                else
                    device.RxPdo = CompRxPdoList.Where(x => x.SmSpecified).ToArray();

            }
            if (ObjectDictionary != null)
            {
                // TxPdos are filtered by the same rule as RxPdos.
                List<PdoType> CompTxPdoList = PdoType.CreatePdoElements(ObjectDictionary, "TxPdo");
                if ((Boolean)project.SlaveSettings[SettingNames.CoeSupported].FormattedValue)
                    device.TxPdo = CompTxPdoList.ToArray();
                else
                    device.TxPdo = CompTxPdoList.Where(x => x.SmSpecified).ToArray();
            }
            
            //Mailbox
            if ((Boolean)project.SlaveSettings[SettingNames.MailboxSupported].FormattedValue)
            {
                // DataLinkLayer is set to true for every mailbox device; each protocol element
                // below is added only when its own setting is true.
                device.Mailbox = new DeviceTypeMailbox();
                device.Mailbox.DataLinkLayer = true;
                if ((Boolean)project.SlaveSettings[SettingNames.AoeSupported].FormattedValue)
                {
                    device.Mailbox.AoE = new DeviceTypeMailboxAoE();
                }
                if ((Boolean)project.SlaveSettings[SettingNames.EoeSupported].FormattedValue)
                {
                    device.Mailbox.EoE = new DeviceTypeMailboxEoE();
                }
                if ((Boolean)project.SlaveSettings[SettingNames.CoeSupported].FormattedValue)
                {
                    device.Mailbox.CoE = new DeviceTypeMailboxCoE();
                    // Each ...Specified flag is set so the serializer writes the value, including
                    // a false CompleteAccess or SegmentedSdo.
                    device.Mailbox.CoE.SdoInfo = true;
                    device.Mailbox.CoE.SdoInfoSpecified = true;
                    device.Mailbox.CoE.CompleteAccess = (Boolean)project.SlaveSettings[SettingNames.CoeCompleteAccessSupported].FormattedValue;
                    device.Mailbox.CoE.CompleteAccessSpecified = true;
                    device.Mailbox.CoE.SegmentedSdo = (Boolean)project.SlaveSettings[SettingNames.CoeSegmentedSupported].FormattedValue;
                    device.Mailbox.CoE.SegmentedSdoSpecified = true;
                    // DiagHistory and its Specified flag are set only when diagnosis is supported;
                    // otherwise the code leaves both untouched.
                    if ((Boolean)project.SlaveSettings[SettingNames.DiagnosisSupported].FormattedValue)
                    {
                        device.Mailbox.CoE.DiagHistory = true;
                        device.Mailbox.CoE.DiagHistorySpecified = true;
                    }
                    // PdoAssign and PdoConfig start false and take the dictionary's flags only
                    // when a dictionary exists; both are always marked as specified, so they are
                    // written either way.
                    device.Mailbox.CoE.PdoAssign = false;
                    if (ObjectDictionary != null)
                        device.Mailbox.CoE.PdoAssign = ObjectDictionary.PdoAssignRequired;
                    device.Mailbox.CoE.PdoAssignSpecified = true;
                    device.Mailbox.CoE.PdoConfig = false;
                    if (ObjectDictionary != null)
                        device.Mailbox.CoE.PdoConfig = ObjectDictionary.PdoConfigRequired;
                    device.Mailbox.CoE.PdoConfigSpecified = true;
                }
                if ((Boolean)project.SlaveSettings[SettingNames.FoeSupported].FormattedValue)
                {
                    device.Mailbox.FoE = new DeviceTypeMailboxFoE();
                }
                if ((Boolean)project.SlaveSettings[SettingNames.SoeSupported].FormattedValue)
                {
                    device.Mailbox.SoE = new DeviceTypeMailboxSoE();
                }
                if ((Boolean)project.SlaveSettings[SettingNames.VoeSupported].FormattedValue)
                {
                    device.Mailbox.VoE = new DeviceTypeMailboxVoE();
                }
            }

            //Eeprom
            device.Eeprom = new DeviceTypeEeprom();
            // The array length decides which EEPROM items exist. The bootstrap block below relies
            // on this length to add the bootstrap entry.
            if ((Boolean)project.SlaveSettings[SettingNames.BootStateSupported].FormattedValue)
            {
                device.Eeprom.ItemsElementName = new ItemsChoiceType3[3];
            }
            else
            {
                device.Eeprom.ItemsElementName = new ItemsChoiceType3[2];
            }
            // Items is sized from ItemsElementName, so the element name at each index pairs with
            // the value at the same index.
            device.Eeprom.Items = new object[device.Eeprom.ItemsElementName.Length];
            device.Eeprom.ItemsElementName[0] = ItemsChoiceType3.ByteSize;
            // Convert.ToInt32 accepts whatever numeric type the setting holds; a value above
            // Int32.MaxValue throws OverflowException.
            device.Eeprom.Items[0] = Convert.ToInt32(project.SlaveSettings[SettingNames.EepromSize].FormattedValue);
            device.Eeprom.ItemsElementName[1] = ItemsChoiceType3.ConfigData;
            // ConfigData is stored as the setting's formatted object without conversion.
            device.Eeprom.Items[1] = project.SlaveSettings[SettingNames.EscConfigData].FormattedValue;

            if (device.Eeprom.ItemsElementName.Length > 2)
            {
                device.Eeprom.ItemsElementName[2] = ItemsChoiceType3.BootStrap;
                List<Byte> BootstrapBytes = new List<byte>();
                // The bootstrap entry is eight bytes: write-mailbox address, mailbox size,
                // read-mailbox address and the mailbox size again. Each is a UInt16 in
                // BitConverter's byte order, which is little-endian on common platforms, so
                // address 0x1000 contributes 0x00 and then 0x10.
                BootstrapBytes.AddRange(BitConverter.GetBytes((UInt16)project.SlaveSettings[SettingNames.DefMbxWriteAddress].FormattedValue));
                BootstrapBytes.AddRange(BitConverter.GetBytes((UInt16)project.SlaveSettings[SettingNames.DefMbxSize].FormattedValue));
                BootstrapBytes.AddRange(BitConverter.GetBytes((UInt16)project.SlaveSettings[SettingNames.DefMbxReadAddress].FormattedValue));
                BootstrapBytes.AddRange(BitConverter.GetBytes((UInt16)project.SlaveSettings[SettingNames.DefMbxSize].FormattedValue));
                device.Eeprom.Items[2] = BootstrapBytes.ToArray();
            }

            //Image
            if (!string.IsNullOrEmpty(project.SlaveSettings[SettingNames.DeviceImage].Value))
            {
                Info.Vendor.ItemElementName = ImageChoice.ImageData16x14;
                Info.Vendor.Item = StringToByteArray(project.SlaveSettings[SettingNames.DeviceImage].Value, false);
            }
             
            //DC
            if ((Boolean)project.SlaveSettings[SettingNames.DcSupported].FormattedValue)
            {
                // Only an empty DC element is created here; its op modes are added after the
                // fragment handling below.
                device.Dc = new DeviceTypeDC();
            }

            // The device must be placed in Info before the fragment step, because that step
            // serializes Info as a whole.
            Info.Descriptions.Devices[0] = device;

            // Fragments take effect only when at least one has bUserFragment set; fragments
            // without it are ignored.
            if (project.EsiFragments != null && project.EsiFragments.Count > 0)
            {
                EsiFragment esiFragment = project.EsiFragments.FirstOrDefault(x => x.bUserFragment);
                if (esiFragment != null)
                {
                    //Append the esiFragment xml to the created esi doc
                    //Serialize
                    XmlSerializer serializer = new XmlSerializer(Info.GetType());
                    using (MemoryStream ms = new MemoryStream())
                    {
                        serializer.Serialize(ms, Info);
                        // The stream is rewound after writing so the reader starts at the
                        // beginning instead of at the end, where it would return an empty string.
                        ms.Position = 0;
                        string xmlReadyString = new StreamReader(ms).ReadToEnd();
                        ESIDoc.LoadXml(xmlReadyString);
                    }

                    // User fragments edit the root of ESIDoc in list order, so each fragment sees
                    // the changes made by the ones before it.
                    foreach (EsiFragment esiFrag in project.EsiFragments.Where(x => x.bUserFragment))
                    {
                        //Append the EsiFragment
                        esiFrag.AddDeviceFragment(ESIDoc.DocumentElement,project);
                    }

                    // Parsing the edited XML back replaces both Info and device. The DC and slot
                    // steps below then change the reparsed objects, so fragment edits survive the
                    // final serialization. If the old device reference were kept, those steps
                    // would change an object that is no longer in Info.
                    Info = EsiGenerator.LoadEsiText(ESIDoc.OuterXml);
                    device = Info.Descriptions.Devices[0];
                }
            }
 
            //If it is a test application, make sure the default sync settings are there
            if ((Boolean)project.SlaveSettings[SettingNames.TestApplication].FormattedValue
                && (Boolean)project.SlaveSettings[SettingNames.DcSupported].FormattedValue)
            {
                // device.Dc may be null after reparsing, so it is created if missing. Any op modes
                // already present are replaced by the fixed list below.
                if (device.Dc == null)
                    device.Dc = new DeviceTypeDC();
            
                // Four op modes when AL events are enabled and three otherwise; the fourth entry
                // is filled only under the same condition at the end of this block.
                if ((Boolean)project.SlaveSettings[SettingNames.AlEventEnabled].FormattedValue)
                {
                    device.Dc.OpMode = new DeviceTypeDCOpMode[4];
                }
                else
                {
                    device.Dc.OpMode = new DeviceTypeDCOpMode[3];
                }
            
                device.Dc.OpMode[0] = new DeviceTypeDCOpMode();
                device.Dc.OpMode[0].Name = "NoDC";
                device.Dc.OpMode[0].Desc = "NoDC";
                device.Dc.OpMode[0].AssignActivate = "#x0";

                device.Dc.OpMode[1] = new DeviceTypeDCOpMode();
                device.Dc.OpMode[1].Name = "Sync0";
                device.Dc.OpMode[1].Desc = "Sync0";
                device.Dc.OpMode[1].AssignActivate = "#x0300";

                device.Dc.OpMode[1].CycleTimeSync0 = new DeviceTypeDCOpModeCycleTimeSync0();
                // Each cycle time gets Factor 1 and Value 0, with FactorSpecified set so the
                // factor is written.
                device.Dc.OpMode[1].CycleTimeSync0.Factor = 1;
                device.Dc.OpMode[1].CycleTimeSync0.FactorSpecified = true;
                device.Dc.OpMode[1].CycleTimeSync0.Value = 0;
                device.Dc.OpMode[1].CycleTimeSync1 = new DeviceTypeDCOpModeCycleTimeSync1();
                device.Dc.OpMode[1].CycleTimeSync1.Factor = 1;
                device.Dc.OpMode[1].CycleTimeSync1.FactorSpecified = true;
                device.Dc.OpMode[1].CycleTimeSync1.Value = 0;

                device.Dc.OpMode[2] = new DeviceTypeDCOpMode();
                device.Dc.OpMode[2].Name = "Sync0Sync1";
                device.Dc.OpMode[2].Desc = "Sync0Sync1";
                device.Dc.OpMode[2].AssignActivate = "#x0700";

                device.Dc.OpMode[2].CycleTimeSync0 = new DeviceTypeDCOpModeCycleTimeSync0();
                device.Dc.OpMode[2].CycleTimeSync0.Factor = 1;
                device.Dc.OpMode[2].CycleTimeSync0.FactorSpecified = true;
                device.Dc.OpMode[2].CycleTimeSync0.Value = 0;
                device.Dc.OpMode[2].CycleTimeSync1 = new DeviceTypeDCOpModeCycleTimeSync1();
                device.Dc.OpMode[2].CycleTimeSync1.Factor = 1;
                device.Dc.OpMode[2].CycleTimeSync1.FactorSpecified = true;
                device.Dc.OpMode[2].CycleTimeSync1.Value = 0;
                device.Dc.OpMode[2].ShiftTimeSync1 = new DeviceTypeDCOpModeShiftTimeSync1();
                device.Dc.OpMode[2].ShiftTimeSync1.Input = true;
                device.Dc.OpMode[2].ShiftTimeSync1.InputSpecified = true;

                if ((Boolean)project.SlaveSettings[SettingNames.AlEventEnabled].FormattedValue)
                {
                    device.Dc.OpMode[3] = new DeviceTypeDCOpMode();
                    device.Dc.OpMode[3].Name = "SubCycleSync0Sync1";
                    device.Dc.OpMode[3].Desc = "SubCycleSync0Sync1 (bit7 only to distinguish Sync modes)";
                    device.Dc.OpMode[3].AssignActivate = "#x8700";
                    device.Dc.OpMode[3].CycleTimeSync0 = new DeviceTypeDCOpModeCycleTimeSync0();
                    // This mode uses factor -2 for Sync0 and 2 for Sync1, unlike the factor 1 used
                    // by the other modes.
                    device.Dc.OpMode[3].CycleTimeSync0.Factor = -2;
                    device.Dc.OpMode[3].CycleTimeSync0.FactorSpecified = true;
                    device.Dc.OpMode[3].CycleTimeSync0.Value = 0;
                    device.Dc.OpMode[3].CycleTimeSync1 = new DeviceTypeDCOpModeCycleTimeSync1();
                    device.Dc.OpMode[3].CycleTimeSync1.Factor = 2;
                    device.Dc.OpMode[3].CycleTimeSync1.FactorSpecified = true;
                    device.Dc.OpMode[3].CycleTimeSync1.Value = 0;
                }
            }

            // Default op modes are written only when DC is supported and nothing has supplied any
            // yet, neither the test-application block above nor the reparsed fragment document.
            if ((Boolean)project.SlaveSettings[SettingNames.DcSupported].FormattedValue
                && ( device.Dc == null || device.Dc.OpMode == null || device.Dc.OpMode.Length == 0))
            {
                if (device.Dc == null)
                    device.Dc = new DeviceTypeDC();

                // Two modes: one with AssignActivate "#x0" and no cycle times, and one with Sync0
                // and Sync1 cycle times of factor 1 and value 0.
                device.Dc.OpMode = new DeviceTypeDCOpMode[2];

                device.Dc.OpMode[0] = new DeviceTypeDCOpMode();
                device.Dc.OpMode[0].Name = "Synchron";
                device.Dc.OpMode[0].Desc = "SM-Synchron";
                device.Dc.OpMode[0].AssignActivate = "#x0";

                device.Dc.OpMode[1] = new DeviceTypeDCOpMode();
                device.Dc.OpMode[1].Name = "DC";
                device.Dc.OpMode[1].Desc = "DC-Synchron";
                device.Dc.OpMode[1].AssignActivate = "#x300";

                device.Dc.OpMode[1].CycleTimeSync0 = new DeviceTypeDCOpModeCycleTimeSync0();
                device.Dc.OpMode[1].CycleTimeSync0.Factor = 1;
                device.Dc.OpMode[1].CycleTimeSync0.FactorSpecified = true;
                device.Dc.OpMode[1].CycleTimeSync0.Value = 0;
                device.Dc.OpMode[1].CycleTimeSync1 = new DeviceTypeDCOpModeCycleTimeSync1();
                device.Dc.OpMode[1].CycleTimeSync1.Factor = 1;
                device.Dc.OpMode[1].CycleTimeSync1.FactorSpecified = true;
                device.Dc.OpMode[1].CycleTimeSync1.Value = 0;
            }

            // Devices with this flag get fixed slot and module definitions from literal XML. The
            // slot text defines two axis slots, and each slot lists the same three module
            // identifiers used by the modules below.
            if ((Boolean)project.SlaveSettings[SettingNames.Cia402Device].FormattedValue)
            {
               device.Slots = DeviceTypeSlots.CreateSlotElement("<Slots SlotIndexIncrement=\"#x800\" SlotPdoIncrement=\"16\"><Slot MinInstances=\"1\" MaxInstances=\"1\"><Name>Axis 0</Name><ModuleIdent Default=\"0\">#x119800</ModuleIdent><ModuleIdent Default=\"0\">#x219800</ModuleIdent><ModuleIdent Default=\"1\">#x319800</ModuleIdent></Slot><Slot MinInstances=\"0\" MaxInstances=\"1\"><Name>Axis 1</Name><ModuleIdent Default=\"0\">#x119800</ModuleIdent><ModuleIdent Default=\"0\">#x219800</ModuleIdent><ModuleIdent Default=\"0\">#x319800</ModuleIdent></Slot></Slots>");
               // Three modules, one per ModuleIdent listed in the slots, each built from its own
               // XML literal.
               Info.Descriptions.Modules = new EtherCATInfoDescriptionsModule[3];
               Info.Descriptions.Modules[0] = EtherCATInfoDescriptionsModule.CreateModuleElement("<Module><Type ModuleIdent=\"#x119800\">csv,csp - axis</Type><Name>dynamic switch bewteen csp/csv</Name><RxPdo Fixed=\"1\" Sm=\"2\"><Index DependOnSlot=\"true\">#x1600</Index><Name>Outputs</Name><Entry><Index DependOnSlot=\"true\">#x6040</Index><SubIndex>0</SubIndex><BitLen>16</BitLen><Name>Control Word</Name><Comment>object 0x6040:0</Comment><DataType>UINT</DataType></Entry><Entry><Index DependOnSlot=\"true\">#x607A</Index><SubIndex>0</SubIndex><BitLen>32</BitLen><Name>TargetPosition</Name><Comment>object 0x607A:0</Comment><DataType>DINT</DataType></Entry><Entry><Index DependOnSlot=\"true\">#x60FF</Index><SubIndex>0</SubIndex><BitLen>32</BitLen><Name>TargetVelocity</Name><Comment>object 0x60FF:0</Comment><DataType>DINT</DataType></Entry><Entry><Index DependOnSlot=\"true\">#x6060</Index><SubIndex>0</SubIndex><BitLen>8</BitLen><Name>ModeOfOperation</Name><Comment>object 0x6060:0</Comment><DataType>USINT</DataType></Entry><Entry><Index>0</Index><SubIndex>0</SubIndex><BitLen>8</BitLen></Entry></RxPdo><TxPdo Fixed=\"1\" Sm=\"3\"><Index DependOnSlot=\"true\">#x1a00</Index><Name>Inputs</Name><Entry><Index DependOnSlot=\"true\">#x6041</Index><SubIndex>0</SubIndex><BitLen>16</BitLen><Name>Status Word</Name><Comment>object 0x6041:0</Comment><DataType>UINT</DataType></Entry><Entry><Index DependOnSlot=\"true\">#x6064</Index><SubIndex>0</SubIndex><BitLen>32</BitLen><Name>ActualPosition</Name><Comment>object 0x6064:0</Comment><DataType>DINT</DataType></Entry><Entry><Index DependOnSlot=\"true\">#x606C</Index><SubIndex>0</SubIndex><BitLen>32</BitLen><Name>ActualVelocity</Name><Comment>object 0x606C:0</Comment><DataType>DINT</DataType></Entry><Entry><Index DependOnSlot=\"true\">#x6061</Index><SubIndex>0</SubIndex><BitLen>8</BitLen><Name>ModeOfOperationDisplay</Name><Comment>object 0x6061:0</Comment><DataType>USINT</DataType></Entry><Entry><Index>0</Index><SubIndex>0</SubIndex><BitLen>8</BitLen></Entry></TxPdo><Profile><ProfileNo>402</ProfileNo><AddInfo>2</AddInfo></Profile></Module>"); // create module with xml file
               Info.Descriptions.Modules[1] = EtherCATInfoDescriptionsModule.CreateModuleElement("<Module><Type ModuleIdent=\"#x219800\">csp - axis</Type><Name>csp</Name><RxPdo Fixed=\"1\" Sm=\"2\"><Index DependOnSlot=\"true\">#x1601</Index><Name>Outputs</Name><Entry><Index DependOnSlot=\"true\">#x6040</Index><SubIndex>0</SubIndex><BitLen>16</BitLen><Name>Control Word</Name><Comment>object 0x6040:0</Comment><DataType>UINT</DataType></Entry><Entry><Index DependOnSlot=\"true\">#x607A</Index><SubIndex>0</SubIndex><BitLen>32</BitLen><Name>TargetPosition</Name><Comment>object 0x607A:0</Comment><DataType>DINT</DataType></Entry><Entry><Index>#x0</Index><SubIndex>0</SubIndex><BitLen>16</BitLen><Comment>16bit padding</Comment></Entry></RxPdo><TxPdo Fixed=\"1\" Sm=\"3\"><Index DependOnSlot=\"true\">#x1a01</Index><Name>Inputs</Name><Entry><Index DependOnSlot=\"true\">#x6041</Index><SubIndex>0</SubIndex><BitLen>16</BitLen><Name>Status Word</Name><Comment>object 0x6041:0</Comment><DataType>UINT</DataType></Entry><Entry><Index DependOnSlot=\"true\">#x6064</Index><SubIndex>0</SubIndex><BitLen>32</BitLen><Name>ActualPosition</Name><Comment>object 0x6064:0</Comment><DataType>DINT</DataType></Entry><Entry><Index>#x0</Index><SubIndex>0</SubIndex><BitLen>16</BitLen><Comment>16bit padding</Comment></Entry></TxPdo><Mailbox><CoE><InitCmd><Transition>SO</Transition><Index DependOnSlot=\"true\">#x6060</Index><SubIndex>0</SubIndex><Data>08</Data></InitCmd></CoE></Mailbox><Profile><ProfileNo>402</ProfileNo><AddInfo>2</AddInfo></Profile></Module>");
               Info.Descriptions.Modules[2] = EtherCATInfoDescriptionsModule.CreateModuleElement("<Module><Type ModuleIdent=\"#x319800\">csv -  axis</Type><Name>csv</Name><RxPdo Fixed=\"1\" Sm=\"2\"><Index DependOnSlot=\"true\">#x1602</Index><Name>Outputs</Name><Entry><Index DependOnSlot=\"true\">#x6040</Index><SubIndex>0</SubIndex><BitLen>16</BitLen><Name>Control Word</Name><Comment>object 0x6040:0</Comment><DataType>UINT</DataType></Entry><Entry><Index DependOnSlot=\"true\">#x60FF</Index><SubIndex>0</SubIndex><BitLen>32</BitLen><Name>TargetVelocity</Name><Comment>object 0x60FF:0</Comment><DataType>DINT</DataType></Entry><Entry><Index>#x0</Index><SubIndex>0</SubIndex><BitLen>16</BitLen><Comment>16bit padding</Comment></Entry></RxPdo><TxPdo Fixed=\"1\" Sm=\"3\"><Index DependOnSlot=\"true\">#x1a02</Index><Name>Inputs</Name><Entry><Index DependOnSlot=\"true\">#x6041</Index><SubIndex>0</SubIndex><BitLen>16</BitLen><Name>Status Word</Name><Comment>object 0x6041:0</Comment><DataType>UINT</DataType></Entry><Entry><Index DependOnSlot=\"true\">#x6064</Index><SubIndex>0</SubIndex><BitLen>32</BitLen><Name>ActualPosition</Name><Comment>object 0x6064:0</Comment><DataType>DINT</DataType></Entry><Entry><Index>#x0</Index><SubIndex>0</SubIndex><BitLen>16</BitLen><Comment>16bit padding</Comment></Entry></TxPdo><Mailbox><CoE><InitCmd><Transition>SO</Transition><Index DependOnSlot=\"true\">#x6060</Index><SubIndex>0</SubIndex><Data>09</Data></InitCmd></CoE></Mailbox><Profile><ProfileNo>402</ProfileNo><AddInfo>2</AddInfo></Profile></Module>");
            }

            //Serialize
            XmlSerializer serializer2 = new XmlSerializer(Info.GetType());
            // Final serialization of Info, rewound and loaded in the same way as in the fragment
            // step; LoadXml replaces whatever ESIDoc held before.
            using (MemoryStream ms = new MemoryStream())
            {
                serializer2.Serialize(ms, Info);
                ms.Position = 0;
                string xmlReadyString = new StreamReader(ms).ReadToEnd();
                ESIDoc.LoadXml(xmlReadyString);
            }


            // The schema-location attribute, in the XML Schema instance namespace, and the Version
            // attribute are added to the root after serialization, so neither is part of the
            // EtherCATInfo object.
            ESIDoc.DocumentElement.SetAttribute("noNamespaceSchemaLocation", "http://www.w3.org/2001/XMLSchema-instance", "EtherCATInfo.xsd");
            ESIDoc.DocumentElement.SetAttribute("Version", "1.6");
            
            return ESIDoc;
        }

        /// <summary>
        /// Writes the file next to the project file, named after it with an .xml extension: a
        /// project file dir\Device.prj yields dir\Device.xml. The file name is reported through
        /// ProgressChanged before the document is built.
        /// </summary>
        private void CreateDeviceDescription(SlaveProject project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("Project interface is null");
            }
            string fileName = System.IO.Path.GetFileNameWithoutExtension(project.ProjectFile) + ".xml";
            fileName = System.IO.Path.GetDirectoryName(project.ProjectFile) + "\\" + fileName;

            OnProcessChanged("Create ESI file :\"" + fileName + "\"");

            CreateDeviceDescription(project, fileName);
        }

        /// <summary>
        /// Builds the document and writes it to esifile with tab indentation and the platform's
        /// newline sequence, creating or overwriting the file. A null project, or a null or empty
        /// file name, raises ArgumentNullException before any document is built.
        /// </summary>
        public void CreateDeviceDescription(SlaveProject project, string esifile)
        {
            if (project == null)
            {
                throw new ArgumentNullException("Project interface is null");
            }
            if (String.IsNullOrEmpty(esifile))
            {
                throw new ArgumentNullException("ESI file shall not be null or empty");
            }

            XmlDocument DeviceESIDoc = CreateESIXmlDoc(project);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = ("\t");
            settings.NewLineChars = Environment.NewLine;
            using (XmlWriter writer = XmlWriter.Create(esifile, settings))
            {
                XmlSerializerNamespaces emptyns = new XmlSerializerNamespaces();
                emptyns.Add("", "");
                DeviceESIDoc.Save(writer);
            }
        }

        /// <summary>
        /// Merges several files into outputfile. The first input is loaded as the base, and each
        /// later file's devices and modules are appended to it. A later file's groups are appended
        /// only when the base has no group whose Type text matches. Devices are appended without a
        /// duplicate check, and a single input is simply rewritten with the same formatting.
        /// </summary>
        public static void CombineEsiFiles(string[] inputfiles, string outputfile)
        {
            if (String.IsNullOrEmpty(outputfile))
            {
                throw new ArgumentNullException("The output file reference shall not be null");
            }
            if (inputfiles == null || inputfiles.Length == 0)
            {
                throw new ArgumentNullException("The inpout files shall not be null or empty");
            }
            XmlDocument CompleteDoc = new XmlDocument();
            // One XmlDocument is reused for every later file; Load replaces its previous content
            // on each iteration.
            XmlDocument NextDoc = new XmlDocument();

            CompleteDoc.Load(inputfiles[0]);

            for (int i = 1; i < inputfiles.Length; i++)
            {
                NextDoc.Load(inputfiles[i]);

                // ImportNode with deep set to true copies the whole subtree into CompleteDoc,
                // which AppendChild needs because a node cannot be inserted into another document.
                // The paths name elements without a namespace, so they match only elements that
                // carry none.
                foreach (XmlNode deviceNode in NextDoc.SelectNodes("/EtherCATInfo/Descriptions/Devices/Device"))
                {
                    //Append the device node
                    CompleteDoc.SelectSingleNode("/EtherCATInfo/Descriptions/Devices").AppendChild(CompleteDoc.ImportNode(deviceNode, true));
                }

                foreach (XmlNode groupNode in NextDoc.SelectNodes("/EtherCATInfo/Descriptions/Groups/Group"))
                {
                    XmlNode groupTypeNode = groupNode.SelectSingleNode("Type");
                    // Groups without a Type child are skipped. The check runs against the combined
                    // document, so a type that appears in two later files is added only once.
                    if (groupTypeNode != null && 
                        CompleteDoc.SelectSingleNode(string.Format("/EtherCATInfo/Descriptions/Groups/Group[Type='{0}']", groupTypeNode.InnerText)) == null)
                    {
                        //Append the group node
                        CompleteDoc.SelectSingleNode("/EtherCATInfo/Descriptions/Groups").AppendChild(CompleteDoc.ImportNode(groupNode, true));
                    }
                }

                //Modules
                if (NextDoc.SelectSingleNode("/EtherCATInfo/Descriptions/Modules") != null)
                {
                    // The base gets a Modules element only when a later file has one, so merging
                    // files without modules adds nothing.
                    if (CompleteDoc.SelectSingleNode("/EtherCATInfo/Descriptions/Modules") ==null)
                    {
                        CompleteDoc.SelectSingleNode("/EtherCATInfo/Descriptions").AppendChild(CompleteDoc.CreateElement("Modules"));
                    }

                    foreach (XmlNode moduleNode in NextDoc.SelectNodes("/EtherCATInfo/Descriptions/Modules/Module"))
                    {
                        //Append the module node
                        CompleteDoc.SelectSingleNode("/EtherCATInfo/Descriptions/Modules").AppendChild(CompleteDoc.ImportNode(moduleNode, true));
                    }
                }
            }

            // The output uses the same writer settings as CreateDeviceDescription.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = ("\t");
            settings.NewLineChars = Environment.NewLine;
            using (XmlWriter writer = XmlWriter.Create(outputfile, settings))
            {
                XmlSerializerNamespaces emptyns = new XmlSerializerNamespaces();
                emptyns.Add("", "");
                CompleteDoc.Save(writer);
            }
        }

        #region Private methods
        
        /// <summary>
        /// Raises ProgressChanged with 0 and 0 as the numeric arguments; when there are no
        /// subscribers nothing happens.
        /// </summary>
        private void OnProcessChanged(string Text)
        {
            if (ProgressChanged != null)
            {
                ProgressChanged(0, 0, Text);
            }
        }

        /// <summary>
        /// Parses hex text to Int32: null gives -1 and an empty string gives 0. A leading "0x" is
        /// removed, along with any later "0x", so "0x10" yields 16. AllowHexSpecifier accepts no
        /// prefix or sign, so text such as "#x10" throws, wrapped in an Exception that names the
        /// stripped string. Values from 80000000 to FFFFFFFF parse as negative numbers.
        /// </summary>
        private static Int32 ConvertHexStringToInt(string hexstring)
        {
            if (hexstring == null) return -1;
            if (hexstring == String.Empty) return 0;

            if (hexstring.StartsWith("0x"))
                hexstring = hexstring.Replace("0x", "");

            try
            {
                return int.Parse(hexstring,
                            System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            catch (Exception e)
            {
                throw new Exception("Failed to get dec value from hex string  \"" + hexstring + "\"", e);
            }
        }

        /// <summary>
        /// Converts hex text to bytes, two characters per byte: "A1B2C3" gives A1, B2, C3, or C3,
        /// B2, A1 when swapped is true. Because len is Length / 2, an odd trailing character is
        /// ignored. An empty string gives an empty array, and a pair that is not hex makes
        /// Byte.Parse throw.
        /// </summary>
        private static byte[] StringToByteArray(string str, bool swapped)
        {
            int len = str.Length / 2;

            byte[] bytearray = new byte[len];

            for (int i = 0; i < len; i++)
            {
                if (!swapped)
                    bytearray[i] = Byte.Parse(str.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                else
                    bytearray[len - i - 1] = Byte.Parse(str.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
            }
            return bytearray;
        }

        /// <summary>
        /// Returns null when diagnosis is not supported. Otherwise it returns one DiagnosticsType
        /// holding eight fixed messages, each with a TextId and a text, some containing %d
        /// placeholders.
        /// </summary>
        private DiagnosticsType[] CreateDiagnosticElement(SlaveProject project)
        {
            DiagnosticsType[] DiagElement = new DiagnosticsType[1];
            if (!(Boolean)project.SlaveSettings[SettingNames.DiagnosisSupported].FormattedValue)
                return null;
            
            DiagElement[0] = new DiagnosticsType();

            // The array length must match the eight entries filled below, because any unfilled
            // entry would stay null.
            DiagElement[0].DiagMessage = new DiagnosticsTypeDiagMessage[8];

            DiagElement[0].DiagMessage[0] = new DiagnosticsTypeDiagMessage();
            DiagElement[0].DiagMessage[0].TextId = "#x1";
            DiagElement[0].DiagMessage[0].MessageText = NameType.CreateBasicName("State change Request From: %d To:%d");

            DiagElement[0].DiagMessage[1] = new DiagnosticsTypeDiagMessage();
            DiagElement[0].DiagMessage[1].TextId = "#x2";
            DiagElement[0].DiagMessage[1].MessageText = NameType.CreateBasicName("%d");

            DiagElement[0].DiagMessage[2] = new DiagnosticsTypeDiagMessage();
            DiagElement[0].DiagMessage[2].TextId = "#xF";
            DiagElement[0].DiagMessage[2].MessageText = NameType.CreateBasicName("Calculate bus cycle time failed (Local timer too slow)");

            DiagElement[0].DiagMessage[3] = new DiagnosticsTypeDiagMessage();
            DiagElement[0].DiagMessage[3].TextId = "#x11";
            DiagElement[0].DiagMessage[3].MessageText = NameType.CreateBasicName("Sync Manager %d invalid address (%d)");

            DiagElement[0].DiagMessage[4] = new DiagnosticsTypeDiagMessage();
            DiagElement[0].DiagMessage[4].TextId = "#x12";
            DiagElement[0].DiagMessage[4].MessageText = NameType.CreateBasicName("Sync Manager %d invalid size (%d)");

            DiagElement[0].DiagMessage[5] = new DiagnosticsTypeDiagMessage();
            DiagElement[0].DiagMessage[5].TextId = "#x13";
            DiagElement[0].DiagMessage[5].MessageText = NameType.CreateBasicName("Sync Manager %d invalid settings (%d)");

            DiagElement[0].DiagMessage[6] = new DiagnosticsTypeDiagMessage();
            DiagElement[0].DiagMessage[6].TextId = "#x20";
            DiagElement[0].DiagMessage[6].MessageText = NameType.CreateBasicName("DC activation register is invalid");

            DiagElement[0].DiagMessage[7] = new DiagnosticsTypeDiagMessage();
            DiagElement[0].DiagMessage[7].TextId = "#x21";
            DiagElement[0].DiagMessage[7].MessageText = NameType.CreateBasicName("Configured SyncType (0x1C32.1 or 0x1C33.1) not supported. Check DC registers and supported SyncTypes (0x1C32.4 and 0x1C33.4)");

            return DiagElement;
        }

        #endregion
    }
}
