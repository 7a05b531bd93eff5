/*
 * Converts between EtherCAT device description XML and ObjectInfoCollection object dictionaries,
 * in both directions. On the write side, CreateOfflineDictionary builds a Dictionary element
 * holding unit types, data types and objects, and can wrap it in a standalone EtherCATDict file.
 * UpdateEsiFile rewrites one Device element of an existing EtherCATInfo file in this order:
 * profile numbers, RxPdo/TxPdo lists, process-data Sm elements, the 0x1C00 type entries, the
 * embedded dictionary, then the PdoAssign and PdoConfig attributes. On the read side,
 * ParseDictionaryElement turns a Dictionary element into objects and entries, and
 * ParseDeviceElement adds SyncManager and PDO data from the Device element on top of it. The
 * GetUint16 helpers parse decimal, 0x and #x numbers for both directions.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ET9300Utilities.ApplicationHandler
{
    /// <summary>
    /// Parse an ESI (xml) file and create a collection of <see cref="ObjectInfo"/> fom this file. <br/>
    /// Also this class allow to save an OD collection on an ESI file 
    /// </summary>
    public class EsiFileHandler : OdFileHandler
    {
        /// <summary>
        /// Convert an ObjectInfo to an ESI offline dictionary. 
        /// </summary>
        /// <param name="objectlist">the ObjectInfo list to use</param>
        /// <param name="bReducedOd">Indicate if a Reduced OD is created.</param>
        /// <param name="enhancedInformation">Add object description, index and other information in comments</param>
        /// <returns>An ESI (xml) element with th data type definition and the objects.</returns>
        public static XmlNode CreateOfflineDictionary(ObjectInfoCollection objectlist, bool bReducedOd, bool enhancedInformation)
        {
            // All elements are created in a private XmlDocument, so a caller must import the
            // returned Dictionary node before adding it to another document; both callers in this
            // class do so with ImportNode.
            XmlDocument xEsiDoc = new XmlDocument();

            // The four containers are filled independently and attached to Dictionary only at the
            // end, so their order in the output is fixed no matter how the objects are ordered.
            XmlElement xDict = xEsiDoc.CreateElement("Dictionary");
            XmlElement xDataTypes = xEsiDoc.CreateElement("DataTypes");
            XmlElement xObjects = xEsiDoc.CreateElement("Objects");
            XmlElement xUnitTypes = xEsiDoc.CreateElement("UnitTypes");

            foreach (ObjectInfo obj in objectlist)
            {
                // Objects in the 0x400 to 0x4FF range are emitted only as UnitType nodes and never
                // reach the data type or object lists; for example, index 0x401 lands under
                // UnitTypes only.
                if (obj.Index >= 0x400 && obj.Index <= 0x4FF)
                {
                    // UnitType are not implemented into FoE offline OD
                    xUnitTypes.AppendChild(obj.CreateUnitTypeNode(xEsiDoc));
                    continue;
                }

                // if no DefaultObjectType is defined use current ObjCode
                if ((obj.ReqObjectCode != ObjectCode.NotSet) && (obj.ReqObjectCode != obj.ObjCode)) { OnNewMessage("Object 0x" + obj.Index.ToString("X") + " : Requested object code '" + obj.ReqObjectCode.ToString() + "' is overwritten with '" + obj.ObjCode + "'"); }

                // The object-code notice just before this is informational: generation continues
                // with ObjCode. An exception while building this object's data types or node is
                // caught below and reported, and the loop moves on, so one failing object does not
                // stop the rest of the dictionary.
                try
                {
                    // create new datatypes nodes
                    List<XmlElement> xNewDts = obj.CreateDataTypeNodes(xEsiDoc);
                    // A null list skips the object entirely, so no Object node is written for it
                    // either.
                    if (xNewDts == null) { continue; }
                    // insert the new data type definitions
                    // datatypes with an alias defined shall be inserted at the end, 
                    foreach (XmlElement xElement in xNewDts)
                    {
                        // startIndex marks where base types end. New types whose names do not
                        // start with DT go in front of the first existing DT-named type, while
                        // DT-named types are appended, so all DT definitions stay after the base
                        // types.
                        int startIndex = 0;
                        bool bInsertValue = false;
                        // Matching uses the text of each DataType's first child. Two definitions
                        // with equal first-child text count as one, and the later one is dropped.
                        for (int i = 0; i < xDataTypes.ChildNodes.Count; i++)
                        {
                            // if the datatype is already existing don't add it twice
                            if (xDataTypes.ChildNodes[i].FirstChild.InnerText == xElement.FirstChild.InnerText) { bInsertValue = true; }
                            //find the first alias definition and save its position
                            else if ((startIndex == 0) && (xDataTypes.ChildNodes[i].FirstChild.InnerText.StartsWith("DT"))) { startIndex = i; }
                        }

                        if (bInsertValue == false)
                        {
                            // If no DT-named type exists yet, startIndex stays 0 and the base type
                            // goes to the front. Example: for the list [UINT8, DT1018], a new
                            // UINT16 gives startIndex 1 and the result [UINT8, UINT16, DT1018].
                            // For an empty list, ChildNodes[0] is null, and InsertBefore with a
                            // null reference appends.
                            if (!xElement.FirstChild.InnerText.StartsWith("DT")) { xDataTypes.InsertBefore(xElement, xDataTypes.ChildNodes[startIndex]); }
                            else { xDataTypes.AppendChild(xElement); }
                        }
                    }

                    // create new Object node and append it
                    XmlElement xObj = obj.CreateObjectNode(xEsiDoc, bReducedOd, enhancedInformation);
                    // A null Object node is tolerated; the data types already inserted for this
                    // object stay in the list.
                    if (xObj != null)
                    {
                        xObjects.AppendChild(xObj);
                    }

                }
                catch (Exception e)
                {
                    OnNewMessage(MessageType.Error, obj, null, "Failed to create offline dictionary entry (" + e.Message + ").");
                }
            }

            // UnitTypes is written only when at least one unit type object was found. DataTypes
            // and Objects are always present, even when empty, and follow it in that order.
            if (xUnitTypes.HasChildNodes) xDict.AppendChild(xUnitTypes);
            xDict.AppendChild(xDataTypes);
            xDict.AppendChild(xObjects);
            return xDict;
        }

        /// <summary>
        /// Convert an ObjectInfo to an ESI offline dictionary.
        /// </summary>
        /// <param name="file">file path and file name</param>
        /// <param name="objectlist">the object list to convert</param>
        /// <param name="bReducedOd">Indicate if a Reduced OD is created.</param>
        public void CreateOfflineDictionary(string file, ObjectInfoCollection objectlist, bool bReducedOd)
        {
            // Delegates with an empty comment, which the overload below treats as no comment at
            // all.
            CreateOfflineDictionary(file, string.Empty, objectlist, bReducedOd);
        }

        /// <summary>
        /// Convert an ObjectInfo to an ESI offline dictionary.
        /// </summary>
        /// <param name="file">file path and file name</param>
        /// <param name="comment">comment that shall appear in xml file</param>
        /// <param name="objectlist">the object list to convert</param>
        /// <param name="bReducedOd">Indicate if a Reduced OD is created.</param>
        public void CreateOfflineDictionary(string file, String comment, ObjectInfoCollection objectlist, bool bReducedOd)
        {
            // These are the standard XML Schema instance and xmlns namespace URIs; the xmlns URI
            // is what CreateAttribute needs to declare the xsi prefix on the root.
            String xsiNS = "http://www.w3.org/2001/XMLSchema-instance";
            String xmlns = "http://www.w3.org/2000/xmlns/";

            XmlDocument xDoc = new XmlDocument();
            // The declaration carries no encoding or standalone value; it is appended first so
            // that it precedes the EtherCATDict root.
            XmlDeclaration xmlDeclaration = xDoc.CreateXmlDeclaration("1.0", null, null);
            xDoc.AppendChild(xmlDeclaration);
            // create the root node
            xDoc.AppendChild(xDoc.CreateElement("EtherCATDict"));

            // Add xsi namespace 
            XmlAttribute attrib = xDoc.CreateAttribute("xmlns", "xsi", xmlns);
            attrib.Value = xsiNS;
            xDoc.DocumentElement.SetAttributeNode(attrib);
            // add xsi schema location
            if (!bReducedOd)
            {
                // The schema location is added only for a full dictionary; a reduced dictionary
                // keeps the xsi declaration but references no schema.
                attrib = xDoc.CreateAttribute("xsi", "noNamespaceSchemaLocation", xsiNS);
                attrib.Value = Path.GetFileName("EtherCATDict.xsd");
                xDoc.DocumentElement.Attributes.Append(attrib);
            }

            // Add version
            attrib = xDoc.CreateAttribute("Version");
            // The Version attribute is a fixed string, written the same on every file.
            attrib.Value = "0.0.9";
            xDoc.DocumentElement.Attributes.Append(attrib);

            //add comment
            if (!string.IsNullOrEmpty(comment))
            {
                // The comment becomes the first child of the root, ahead of the Dictionary element
                // that is imported next without enhanced information.
                xDoc.DocumentElement.AppendChild(xDoc.CreateComment(comment));
            }
            // add the ESI dictionary
            xDoc.DocumentElement.AppendChild(xDoc.ImportNode(CreateOfflineDictionary(objectlist, bReducedOd, false), true));

            // save file
            xDoc.Save(file);
        }

        /// <summary>
        /// Update the Esi file with the prog/man. section
        /// </summary>
        /// <param name="esifile">esi file path</param>
        /// <param name="devNum">device index</param>
        /// <param name="objectlist">ObjectList to append</param>
        /// <exception cref="ArgumentNullException">throw an exception if objectlist is null</exception>
        /// <exception cref="FileNotFoundException">thrown an exception if the esi file isn't existing</exception>
        public void UpdateEsiFile(string esifile, uint devNum, ObjectInfoCollection objectlist)
        {
            // Both checks run before anything is loaded, so a missing file never reaches the XML
            // parser; a null or empty path is reported as ArgumentNullException.
            if (string.IsNullOrEmpty(esifile)) { throw new ArgumentNullException("'esifile' shall reference an existing ESI file."); }
            if (!File.Exists(esifile)) { throw new FileNotFoundException(" esifile '" + esifile + "' doesn't exists."); }

            // read the complete esi (xml data) file
            XmlDocument xEsiDoc = new XmlDocument();
            // With XmlResolver set to null, external DTDs and entities referenced by the file are
            // not fetched while loading.
            xEsiDoc.XmlResolver = null;
            xEsiDoc.Load(esifile);

            // All edits happen in memory on the loaded document. The file is overwritten only
            // after the whole update has returned, so an exception thrown during the update leaves
            // the file on disk unchanged.
            UpdateEsiFile(ref xEsiDoc, devNum, objectlist, false);

            FileInfo fileInfo = new FileInfo(esifile);
            // The read-only attribute is cleared first; otherwise opening the file for writing
            // would fail.
            fileInfo.IsReadOnly = false;

            XmlWriterSettings xmlWSettings = new XmlWriterSettings();
            // The output is re-indented with tabs and the platform newline, so the whole file is
            // reformatted, not only the parts that changed.
            xmlWSettings.Indent = true;
            xmlWSettings.IndentChars = "\t";
            xmlWSettings.NewLineChars = Environment.NewLine;

            // Disposing the writer at the end of the using block flushes and closes the file.
            using (XmlWriter xWriter = XmlWriter.Create(esifile, xmlWSettings))
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add(String.Empty, String.Empty);

                xEsiDoc.Save(xWriter);
            }
        }

        /// <summary>
        /// Update an esi file (represented by an XmlDocumment) with data found in the supplied ObjectInfoCollection
        /// </summary>
        /// <param name="xEsiDoc">File to be changes</param>
        /// <param name="devNum">Device number in file to be changed</param>
        /// <param name="objectlist">ObjectInfoCollection supplying data to change</param>
        /// <param name="bDonotCreateAnOfflineOD">Shall only be set to true in testscenarios</param>
        /// <exception cref="ArgumentNullException">throw an exception if objectlist is null</exception>
        /// <exception cref="XmlException">thrown an exception if the esi file isn't existing</exception>
        public void UpdateEsiFile(ref XmlDocument xEsiDoc, uint devNum, ObjectInfoCollection objectlist, bool bDonotCreateAnOfflineOD)
        {
            // A null list throws before any node is touched; the document itself is not checked
            // here.
            if (objectlist == null) { throw new ArgumentNullException("'objectlist' shall not be null."); }

            // select the choosen device element 
            XmlNode xDevice = xEsiDoc.SelectSingleNode("/EtherCATInfo/Descriptions/Devices/Device[position()=" + devNum + "]");
            // devNum is a 1-based position among all Device elements. A value of 0, or a number
            // past the last device, selects nothing and throws here, before any change is made.
            if (xDevice == null) { throw new XmlException("Failed to get device description number '" + devNum.ToString() + "'"); }

            // Override mailbox support detection
            if (bDonotCreateAnOfflineOD == false)
            {
                // Unless the caller has already disabled it, the offline dictionary is regenerated
                // only for devices that declare Mailbox/CoE.
                bDonotCreateAnOfflineOD = xDevice.SelectSingleNode("Mailbox/CoE") == null; ;
            }

            // &&&&&&&&&&&&&&&&&&&     Update ChannelInfo and ProfileNo sections     &&&&&&&&&&&&&&&&&&&&
            if (xDevice.SelectSingleNode("Mailbox/CoE") != null)
            {
                // Profile numbers are rewritten only for CoE devices that have a Profile element;
                // otherwise the existing ChannelInfo and ProfileNo nodes are left as they are.
                XmlNode xProfile = xDevice.SelectSingleNode("Profile");
                if (xProfile != null)
                {
                    // deleting the old ChannelInfo
                    XmlNodeList OldChannelInfoNodeList = xProfile.SelectNodes("ChannelInfo");
                    if (OldChannelInfoNodeList != null)
                    {
                        for (int i = 0; i < OldChannelInfoNodeList.Count; i++)
                        {
                            // All old ChannelInfo and ProfileNo children are removed first, so the
                            // elements created below replace them rather than adding to them. If
                            // profileNo turns out to be 0, the Profile ends up with neither.
                            xProfile.RemoveChild(OldChannelInfoNodeList[i]);
                        }
                    }

                    // deleting the old ProfileNo Element
                    XmlNodeList OldProfileNoNodeList = xProfile.SelectNodes("ProfileNo");
                    if (OldProfileNoNodeList != null)
                    {
                        for (int i = 0; i < OldProfileNoNodeList.Count; i++)
                        {
                            xProfile.RemoveChild(OldProfileNoNodeList[i]);
                        }
                    }

                    // Search the next element of the xml structure following the ChannelInfo elements.
                    // Inserting before the next element is no problem
                    XmlNode xNextElement = xProfile.SelectSingleNode("DiagFile");
                    // The first of DiagFile, DiagMessages and VendorSpecific that exists becomes
                    // the insertion anchor. Each new node is inserted right before it, so several
                    // insertions keep their creation order. If none is present, new nodes are
                    // appended to Profile.
                    if (xNextElement == null)
                    {
                        xNextElement = xProfile.SelectSingleNode("DiagMessages");
                        if (xNextElement == null)
                        {
                            xNextElement = xProfile.SelectSingleNode("VendorSpecific");
                        }
                    }

                    // &&&&&&&&&&&&&&     Update ProfileNo entry     &&&&&&&&&&&&&&

                    // Default value if the device type object 0x1000 is not available
                    uint deviceType = objectlist.DeviceProfile;

                    // If the device type object 0x1000 is available the default values shall be overwritten with its value
                    if (objectlist.Contains(0x1000))
                    {
                        // The subindex 0 default of 0x1000 is read as a hex string, passed through
                        // BaseDataTypeHandler.uintSwap, and replaces the collection's
                        // DeviceProfile. A default that is not valid hex makes uint.Parse throw.
                        deviceType = BaseDataTypeHandler.uintSwap(uint.Parse(objectlist[0x1000].Entries[0x0].DefaultData, NumberStyles.AllowHexSpecifier));
                    }

                    // extract profile number 2 bytes
                    ushort profileNo = (ushort)(deviceType & 0xFFFF);
                    // The low 16 bits give the profile number and the high 16 bits the additional
                    // info. Example: 0x00020191 yields profileNo 401 and addInfo 2, both written
                    // in decimal.
                    ushort addInfo = (ushort)((deviceType >> 16) & 0xFFFF);

                    // A profile number of 0 writes no ProfileNo, ChannelInfo or AddInfo at all.
                    if (profileNo != 0)
                    {
                        // A single ProfileNo is written unless 0xF010 exists and neither PDO
                        // assignment nor PDO configuration is required; only in that last case is
                        // one ChannelInfo produced per 0xF010 entry.
                        if (objectlist.Contains(0xF010) == false || objectlist.PdoAssignRequired || objectlist.PdoConfigRequired)
                        {
                            // no channels are defined in the configured object list. The ProfileNo element shall not contain any channels
                            XmlNode xProfileNoElement = xEsiDoc.CreateElement("ProfileNo");
                            xProfileNoElement.InnerText = profileNo.ToString();
                            if (xNextElement == null) { xProfile.AppendChild(xProfileNoElement); }
                            else { xProfile.InsertBefore(xProfileNoElement, xNextElement); }

                            // AddInfo is omitted when the upper half is 0. When it is written, it
                            // follows ProfileNo because both are inserted before the same anchor.
                            if (addInfo != 0)
                            {
                                xProfileNoElement = xEsiDoc.CreateElement("AddInfo");
                                xProfileNoElement.InnerText = addInfo.ToString();

                                if (xNextElement == null) { xProfile.AppendChild(xProfileNoElement); }
                                else { xProfile.InsertBefore(xProfileNoElement, xNextElement); }
                            }
                        }
                        else
                        {
                            // The configured OD contains channel. The ESI file shall be conform with the FoE specification
                            ObjectInfo channelObject = objectlist[0xF010];
                            foreach (EntryInfo Ch in channelObject.Entries)
                            {
                                // Subindex 0 of 0xF010 is skipped; every other entry becomes one
                                // ChannelInfo, and all of them carry the same device profile
                                // number.
                                if (Ch.Subindex == 0) { continue; }

                                XmlNode xChannelInfo = xEsiDoc.CreateElement("ChannelInfo");
                                // create ProfileNo element
                                XmlNode xProfileNoElement = xEsiDoc.CreateElement("ProfileNo");
                                xProfileNoElement.InnerText = profileNo.ToString();
                                xChannelInfo.AppendChild(xProfileNoElement);

                                // Only the low 16 bits of each channel value, taken after
                                // uintSwap, are used, and only as the channel's AddInfo when
                                // non-zero; the upper half is not written.
                                uint channelValue = BaseDataTypeHandler.uintSwap(uint.Parse(Ch.DefaultData, NumberStyles.AllowHexSpecifier));
                                if (((ushort)(channelValue & 0xFFFF)) != 0)
                                {
                                    // create AddInfo element
                                    xProfileNoElement = xEsiDoc.CreateElement("AddInfo");
                                    xProfileNoElement.InnerText = ((ushort)(channelValue & 0xFFFF)).ToString();
                                    xChannelInfo.AppendChild(xProfileNoElement);
                                }

                                if (xNextElement == null) { xProfile.AppendChild(xChannelInfo); }
                                else { xProfile.InsertBefore(xChannelInfo, xNextElement); }
                            }
                        }
                    }
                }
            }

            // &&&&&&&&&&&&&&&&     Update RxPdo, TxPdo and SyncManager Elements     &&&&&&&&&&&&&&&&&&

            // delete all existing RxPdo elements
            XmlNodeList oldElements = xDevice.SelectNodes("RxPdo");
            if (oldElements != null)
            {
                // All RxPdo and TxPdo children are dropped and rebuilt from the object list, so
                // PDO elements edited by hand in the file are not kept.
                foreach (XmlNode item in oldElements) { xDevice.RemoveChild(item); }
            }
            // delete all existing TxPdo elements                    
            oldElements = xDevice.SelectNodes("TxPdo");
            if (oldElements != null)
            {
                foreach (XmlNode item in oldElements) { xDevice.RemoveChild(item); }
            }

            // find element that shall come after the RxPdo/TxPdo , so we can insert the new elements before
            XmlNode xNextElement2 = xDevice.SelectSingleNode("Mailbox");
            // New PDOs go before the first existing element among Mailbox, Dc, Slots, ESC and
            // Eeprom, in that order of preference. A Device with none of them throws, but only
            // after the old PDOs have already been removed from the in-memory document.
            if (xNextElement2 == null)
            {
                xNextElement2 = xDevice.SelectSingleNode("Dc");
                if (xNextElement2 == null)
                {
                    xNextElement2 = xDevice.SelectSingleNode("Slots");
                    if (xNextElement2 == null)
                    {
                        xNextElement2 = xDevice.SelectSingleNode("ESC");
                        if (xNextElement2 == null)
                        {
                            xNextElement2 = xDevice.SelectSingleNode("Eeprom");
                        }
                    }
                }
            }
            if (xNextElement2 == null) { throw new XmlException("Failed to get element following the RxPdo/TxPdo Elements"); }

            // PDO elements are built in a separate document, hence ImportNode. Inserting every
            // node before the same anchor keeps list order, giving all RxPdo elements followed by
            // all TxPdo elements.
            foreach (XmlNode item in CreatePdoElements(objectlist, "RxPdo"))
            {
                xDevice.InsertBefore(xEsiDoc.ImportNode(item, true), xNextElement2);
            }
            foreach (XmlNode item in CreatePdoElements(objectlist, "TxPdo"))
            {
                xDevice.InsertBefore(xEsiDoc.ImportNode(item, true), xNextElement2);
            }

            // Update the SyncManager element        

            List<int> nextFreeAddressList = new List<int>(); //sm0...3 startaddress
            // nextFreeAddress starts at 0x1000 and is raised to the end address of each
            // non-process-data Sm. The new Outputs Sm therefore starts after the mailboxes unless
            // an old start address is reused.
            UInt16 nextFreeAddress = 0x1000;
            XmlNodeList xSMs = xDevice.SelectNodes("Sm");
            // smIndexes collects the 0x1C00 type codes in Sm order: 1 and 2 for the mailbox SMs
            // found here, and later 3 and 4 for the generated process-data SMs.
            List<UInt16> smIndexes = new List<UInt16>(); // sm types for the entries of object 0x1C00
            if (xSMs != null)
            {
                foreach (XmlNode xSm in xSMs)
                {
                    String smType = string.Empty;
                    if (xSm.SelectSingleNode("text()") != null)
                    {
                        smType = xSm.SelectSingleNode("text()").InnerText;
                    }
                    // A missing StartAddress reads as 0 through GetUint16.
                    UInt16 startAddress = GetUint16((xSm.Attributes["StartAddress"] != null) ? xSm.Attributes["StartAddress"].Value : null);
                    switch (smType)
                    {
                        // Existing Outputs and Inputs SMs are removed. Their start addresses, or
                        // -1 when absent, are kept in document order so that CreatePdSmElements
                        // can reuse them for the first and second new Sm. These SMs do not move
                        // nextFreeAddress.
                        case "Outputs":
                        case "Inputs":
                            if (xSm.Attributes["StartAddress"] != null) { nextFreeAddressList.Add(startAddress); }
                            else { nextFreeAddressList.Add(-1); }
                            // remove the old element
                            xDevice.RemoveChild(xSm);
                            continue;
                        case "MBoxOut":
                            smIndexes.Add(1); break;
                        case "MBoxIn":
                            smIndexes.Add(2); break;
                    }
                    // The end address uses MaxSize if present, else DefaultSize. Example: MBoxOut
                    // at #x1000 with MaxSize 128 ends at 0x1080, and MBoxIn at #x1080 with MaxSize
                    // 128 ends at 0x1100, leaving nextFreeAddress at 0x1100. An Sm with any other
                    // text also moves the address but adds no type code.
                    if (xSm.Attributes["MaxSize"] != null) { startAddress += GetUint16(xSm.Attributes["MaxSize"].Value); }
                    else if (xSm.Attributes["DefaultSize"] != null) { startAddress += GetUint16(xSm.Attributes["DefaultSize"].Value); }
                    if (nextFreeAddress < startAddress) { nextFreeAddress = startAddress; }
                }
            }

            // The process-data Sm elements are placed before the PDOs, so the first RxPdo just
            // inserted is the preferred anchor. The search falls back along TxPdo, Mailbox, Dc,
            // Slots, ESC and Eeprom.
            XmlNode xRefElem = xDevice.SelectSingleNode("RxPdo");
            if (xRefElem == null)
            {
                xRefElem = xDevice.SelectSingleNode("TxPdo");
                if (xRefElem == null)
                {
                    xRefElem = xDevice.SelectSingleNode("Mailbox");
                    if (xRefElem == null)
                    {
                        xRefElem = xDevice.SelectSingleNode("Dc");
                        if (xRefElem == null)
                        {
                            xRefElem = xDevice.SelectSingleNode("Slots");
                            if (xRefElem == null)
                            {
                                xRefElem = xDevice.SelectSingleNode("ESC");
                                if (xRefElem == null)
                                {
                                    xRefElem = xDevice.SelectSingleNode("Eeprom");
                                }
                            }
                        }
                    }
                }
            }
            if (xRefElem == null) { throw new XmlException("Failed to get element following the RxPdo/TxPdo Elements"); }

            // Each generated Sm appends its type code after the mailbox codes: 3 for Outputs and 4
            // for Inputs.
            foreach (XmlNode item in CreatePdSmElements(objectlist, nextFreeAddress, nextFreeAddressList))
            {
                // decode the sm type and add it to the index list
                switch (item.SelectSingleNode("text()").InnerText)
                {
                    case "Outputs":
                        smIndexes.Add(3);
                        break;
                    case "Inputs":
                        smIndexes.Add(4);
                        break;
                }

                xDevice.InsertBefore(xEsiDoc.ImportNode(item, true), xRefElem);
            }

            //Fill the type of the entries in 0x1C00 depending on the created sm elements
            if (objectlist.Contains(0x1C00))
            {
                // Entry i+1 of 0x1C00 receives smIndexes[i] as a two-digit hex string, and missing
                // entries are added read-only as UINT8. Example: MBoxOut, MBoxIn and the two new
                // SMs give entries 1 to 4 with values 01, 02, 03 and 04. This runs before the
                // dictionary is rebuilt below, so the embedded dictionary carries these values.
                // Nothing happens when 0x1C00 is absent.
                for (int i = 0; i < smIndexes.Count; i++)
                {
                    if (objectlist[0x1C00].Entries.Contains((UInt16)(i + 1)))
                    {
                        objectlist[0x1C00].Entries[(UInt16)(i + 1)].DefaultData = smIndexes[i].ToString("x02");
                    }
                    else
                    {
                        objectlist[0x1C00].AddEntry(
                            new EntryInfo(objectlist[0x1C00], (byte)(i + 1), null, "UINT8", EntryFlags.ronly, smIndexes[i].ToString("x02"))
                            );
                    }
                }
            }

            // Only the first Dictionary in Profile is removed. A new one is generated as a full,
            // non-reduced dictionary without enhanced information and placed before DiagFile,
            // DiagMessages or VendorSpecific, or appended if none exists. A device without a
            // Profile gets no dictionary.
            if (bDonotCreateAnOfflineOD == false)
            {
                // Update the offline OD
                XmlNode xProfile = xDevice.SelectSingleNode("Profile");
                if (xProfile != null)
                {
                    if (xProfile.SelectSingleNode("Dictionary") != null)
                    {
                        xProfile.RemoveChild(xProfile.SelectSingleNode("Dictionary"));
                    }

                    // Search the next element of the xml structure following the offline dictionary.
                    // Inserting before the next element is no problem
                    XmlNode xNextElement = xProfile.SelectSingleNode("DiagFile");
                    if (xNextElement == null)
                    {
                        xNextElement = xProfile.SelectSingleNode("DiagMessages");
                        if (xNextElement == null)
                        {
                            xNextElement = xProfile.SelectSingleNode("VendorSpecific");
                        }
                    }
                    XmlNode xDictionary = xEsiDoc.ImportNode(CreateOfflineDictionary(objectlist, false, false), true);
                    if (xNextElement == null) { xProfile.AppendChild(xDictionary); }
                    else { xProfile.InsertBefore(xDictionary, xNextElement); }
                }
            }

            // An existing PdoAssign attribute is always rewritten to match PdoAssignRequired. A
            // missing one is created only when assignment is required and a CoE element exists, so
            // a false value is never added as a new attribute.
            if ((xDevice.SelectSingleNode("Mailbox/CoE/@PdoAssign") != null))
            {
                if (objectlist.PdoAssignRequired) { xDevice.SelectSingleNode("Mailbox/CoE/@PdoAssign").Value = "true"; }
                else { xDevice.SelectSingleNode("Mailbox/CoE/@PdoAssign").Value = "false"; }
            }
            else if ((objectlist.PdoAssignRequired) && (xDevice.SelectSingleNode("Mailbox/CoE") != null))
            {
                // Create new attribute
                XmlAttribute newAttr = xEsiDoc.CreateAttribute("PdoAssign");
                newAttr.Value = "true";
                xDevice.SelectSingleNode("Mailbox/CoE").Attributes.Append(newAttr);
            }

            // PDO configuration is supported if mapping objects exist and all their entries are writable
            bool bPdoConfig = objectlist.FirstOrDefault(oi => (oi.Index >= 0x1A00 && oi.Index <= 0x1BFF) || (oi.Index >= 0x1600 && oi.Index <= 0x17FF)) != null;
            // PdoConfig starts true if any mapping object exists in 0x1600-0x17FF or
            // 0x1A00-0x1BFF. It turns false at the first entry, subindex 0 included, whose flags
            // match none of rw, wP, wS or wO; HasFlag requires all bits of the value it is given.
            if (bPdoConfig)
            {
                foreach (ObjectInfo oi in objectlist)
                {
                    if ((oi.Index >= 0x1A00 && oi.Index <= 0x1BFF) || (oi.Index >= 0x1600 && oi.Index <= 0x17FF))
                    {
                        foreach (EntryInfo ei in oi.Entries)
                        {
                            if (!ei.Flags.HasFlag(EntryFlags.rw) && !ei.Flags.HasFlag(EntryFlags.wP) && !ei.Flags.HasFlag(EntryFlags.wS) && !ei.Flags.HasFlag(EntryFlags.wO))
                            {
                                bPdoConfig = false;
                                break;
                            }
                        }
                    }
                    // The outer loop stops as soon as one entry without write access has been
                    // found.
                    if (!bPdoConfig) { break; }
                }
            }

            // The same rule applies as for PdoAssign: an existing attribute is overwritten either
            // way, and a new one appears only when the value is true and CoE exists.
            if ((xDevice.SelectSingleNode("Mailbox/CoE/@PdoConfig") != null))
            {
                if (bPdoConfig) { xDevice.SelectSingleNode("Mailbox/CoE/@PdoConfig").Value = "true"; }
                else { xDevice.SelectSingleNode("Mailbox/CoE/@PdoConfig").Value = "false"; }
            }
            else if ((bPdoConfig) && (xDevice.SelectSingleNode("Mailbox/CoE") != null))
            {
                // Create new attribute
                XmlAttribute newAttr = xEsiDoc.CreateAttribute("PdoConfig");
                newAttr.Value = "true";
                xDevice.SelectSingleNode("Mailbox/CoE").Attributes.Append(newAttr);
            }
        }

        /// <summary>
        /// Get PDO list as xml elements
        /// </summary>
        /// <param name="objectlist"></param>
        /// <param name="rxtxPdo">Identify whether Rx or Tx PDO is required</param>
        public List<XmlNode> CreatePdoElements(ObjectInfoCollection objectlist, string rxtxPdo)
        {
            // Elements are created in a throwaway XmlDocument, so callers must import them. Any
            // rxtxPdo other than the exact strings RxPdo or TxPdo returns an empty list.
            List<XmlNode> pdoList = new List<XmlNode>();

            int start = 0;
            int stop = 0;

            if (rxtxPdo == "RxPdo")
            {
                // RxPdo elements are built from objects 0x1600 to 0x17FF and TxPdo elements from
                // 0x1A00 to 0x1BFF, in collection order.
                start = 0x1600;
                stop = 0x17FF;
            }
            else if (rxtxPdo == "TxPdo")
            {
                start = 0x1A00;
                stop = 0x1BFF;
            }
            else
            {
                // Invalid argument
                return pdoList;
            }

            XmlDocument xmlDoc = new XmlDocument();

            foreach (ObjectInfo obj in objectlist)
            {
                if (obj.Index >= start && obj.Index <= stop)
                {
                    XmlNode xnPdo = xmlDoc.CreateElement(rxtxPdo);
                    XmlAttribute xap = xmlDoc.CreateAttribute("Mandatory");

                    // Get the first element
                    EntryInfo topEntry = obj.Entries.First();

                    // The first entry decides the PDO attributes, and First() throws for an object
                    // without entries. Mandatory is false only when that entry is subindex 0 with
                    // category o; any other first entry, including one with no category, gives
                    // true.
                    if (topEntry.Subindex == 0 && topEntry.Required == EntryRequired.o)
                    {
                        // If category attribute present and optional for subindex 0

                        // Update Mandatory flag
                        xap.Value = "false";
                    }
                    else
                    {
                        xap.Value = "true";
                    }

                    // Append element
                    xnPdo.Attributes.Append(xap);

                    // Add new attribute containing fixed flag                               
                    xap = xmlDoc.CreateAttribute("Fixed");
                    // Fixed is false only when subindex 0 is writable in PreOp (wP).
                    // ParsePdoElement sets wP exactly for non-fixed PDOs, so Mandatory and Fixed
                    // survive a parse followed by a write.
                    if (topEntry.Subindex == 0 && topEntry.Flags.HasFlag(EntryFlags.wP))
                    {
                        xap.Value = "false";
                    }
                    else
                    {
                        xap.Value = "true";
                    }
                    xnPdo.Attributes.Append(xap);

                    // The Sm attribute names the first 0x1C1n object that lists this PDO; an
                    // unassigned PDO gets no Sm attribute.
                    int assignedSmIdx = GetAssignedSm(obj.Index, objectlist);
                    if (assignedSmIdx >= 0)
                    {
                        xap = xmlDoc.CreateAttribute("Sm");
                        xap.Value = assignedSmIdx.ToString();
                        xnPdo.Attributes.Append(xap);
                    }

                    // Create the index element
                    XmlNode xnIndex = xmlDoc.CreateElement("Index");
                    // Index is written in ESI hex form, so 0x1A00 becomes #x1A00. A PDO without a
                    // name uses the C-style text 0x1A00 as its Name.
                    xnIndex.InnerText = "#x" + obj.Index.ToString("X");
                    xnPdo.AppendChild(xnIndex);

                    // Create Name element
                    XmlNode xnName = xmlDoc.CreateElement("Name");
                    if (!string.IsNullOrEmpty(obj.Name))
                    {
                        xnName.InnerText = obj.Name;
                    }
                    else
                    {
                        xnName.InnerText = "0x" + obj.Index.ToString("X");
                    }
                    xnPdo.AppendChild(xnName);

                    foreach (EntryInfo entry in obj.Entries)
                    {
                        // Subindex 0 holds the entry count rather than a mapping, so it is
                        // skipped.
                        if (entry.Subindex == 0) { continue; }

                        XmlNode xnEntry = xmlDoc.CreateElement("Entry");
                        XmlElement xmlComment = null;

                        UInt32 mappingInfo = 0;
                        UInt16 mapObjIdx = 0;
                        UInt16 mapSubidx = 0;
                        UInt16 mapBitlen = 0;
                        String mapName = String.Empty;
                        String mapDataType = String.Empty;

                        if (!string.IsNullOrEmpty(entry.DefaultData))
                        {
                            // The default value is normalized by GetDataSscSyntax, and the result
                            // is read as hex when it carries a 0x prefix and as decimal otherwise.
                            // A default that does not parse as UInt32 throws out of this method.
                            string ResultValue = BaseDataTypeHandler.GetDataSscSyntax(entry.DataTypeId, entry.DefaultData);
                            if (ResultValue.StartsWith("0x"))
                            {
                                mappingInfo = UInt32.Parse(ResultValue.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier);
                            }
                            else
                            {
                                mappingInfo = UInt32.Parse(ResultValue);
                            }
                        }
                        if (mappingInfo != 0)
                        {
                            // A mapping value packs the object index in the upper 16 bits, the
                            // subindex in bits 8-15 and the bit length in the low 8 bits. Example:
                            // 0x60000110 gives index 0x6000, subindex 1 and bit length 16.
                            mapObjIdx = (UInt16)(mappingInfo >> 0x10);
                            mapSubidx = (UInt16)((mappingInfo >> 8) & 0xFF);
                            mapBitlen = (UInt16)(mappingInfo & 0xFF);


                            // Name and DataType are filled only when both the referenced object
                            // and its subindex exist. For subindex 0 the name comes from the
                            // object itself, otherwise from the entry.
                            if (objectlist.Contains(mapObjIdx))
                            {
                                ObjectInfo objInfo = objectlist[mapObjIdx];

                                if (objInfo.Entries.Contains(mapSubidx))
                                {
                                    EntryInfo objEnInf = objInfo.Entries[mapSubidx];

                                    // Prepare Name according to FoE spec
                                    if (objEnInf.Subindex == 0) { mapName = objInfo.Name; }
                                    else { mapName = objEnInf.Name; }

                                    // Prepare DataType according to FoE spec
                                    mapDataType = BaseDataTypeHandler.CreateESISyntax(objEnInf);
                                }
                                else
                                {
                                    // A missing reference still writes Index, SubIndex and BitLen,
                                    // plus a Comment element stating which part is absent.
                                    xmlComment = xmlDoc.CreateElement("Comment");
                                    xmlComment.InnerText = String.Format("Referenced object entry '0x{0:X}.{1}' is missing in the OD", mapObjIdx, mapSubidx);
                                }
                            }
                            else if (mapObjIdx > 0)
                            {
                                // Index 0 marks a gap entry, which gets neither a Comment nor a
                                // Name or DataType. Example: 0x00000008 writes #x0, subindex 0 and
                                // an 8-bit length only. An empty default leaves all three values
                                // at 0.
                                xmlComment = xmlDoc.CreateElement("Comment");
                                xmlComment.InnerText = String.Format("Referenced object '0x{0:X}' is missing in the OD", mapObjIdx);
                            }
                        }

                        // Add index element
                        xnIndex = xmlDoc.CreateElement("Index");
                        // SubIndex and BitLen are written in decimal, while Index uses the #x hex
                        // form.
                        xnIndex.InnerText = "#x" + mapObjIdx.ToString("X");
                        xnEntry.AppendChild(xnIndex);

                        // Add subindex element
                        xnIndex = xmlDoc.CreateElement("SubIndex");
                        xnIndex.InnerText = mapSubidx.ToString();
                        xnEntry.AppendChild(xnIndex);

                        // Add bitlength element
                        xnIndex = xmlDoc.CreateElement("BitLen");
                        xnIndex.InnerText = mapBitlen.ToString();
                        xnEntry.AppendChild(xnIndex);

                        if (!string.IsNullOrEmpty(mapName))
                        {
                            // Add name element
                            xnIndex = xmlDoc.CreateElement("Name");
                            xnIndex.InnerText = mapName.ToString();
                            xnEntry.AppendChild(xnIndex);
                        }
                        if (!string.IsNullOrEmpty(mapDataType))
                        {
                            // Add type element
                            xnIndex = xmlDoc.CreateElement("DataType");
                            xnIndex.InnerText = mapDataType.ToString();
                            xnEntry.AppendChild(xnIndex);
                        }

                        // Add comment element if required
                        if (xmlComment != null) { xnEntry.AppendChild(xmlComment); }

                        xnPdo.AppendChild(xnEntry);
                    }
                    pdoList.Add(xnPdo);
                }
            }

            return pdoList;
        }

        /// <summary>
        /// Create Additional Pd-Sm elements to support the FoE
        /// </summary>
        /// <param name="objectlist">the zobject list use to create the sm elements</param>
        /// <param name="nextFreeAddress">The next startaddress to be used</param>
        /// <param name="DefaultPdSmAdressList">list witch sm start shall be used for sm0,sm1,sm2 and sm3</param>
        /// <returns>list of xml element that shall be inserted to the esi file</returns>
        public List<XmlNode> CreatePdSmElements(ObjectInfoCollection objectlist, UInt16 nextFreeAddress, List<int> DefaultPdSmAdressList = null)
        {
            // Builds exactly two Sm elements, Outputs then Inputs, in a private XmlDocument;
            // callers must import them.
            List<XmlNode> smList = new List<XmlNode>();

            XmlDocument xmlDoc = new XmlDocument();

            UInt16 nextAvailableAdr = nextFreeAddress;
            UInt16 smLength = 0x0;

            // Build Sm2 entry first
            XmlNode xnSm = xmlDoc.CreateElement("Sm");
            // Add StartAddress
            XmlAttribute xap = xmlDoc.CreateAttribute("StartAddress");
            // The first recorded process-data start address takes precedence over nextFreeAddress.
            // Either way, the result is raised to at least 0x1000.
            if ((DefaultPdSmAdressList != null) && (DefaultPdSmAdressList.Count >= 1)) { nextAvailableAdr = (UInt16)(DefaultPdSmAdressList[0]); }

            //The first available address is 0x1000.
            if (nextAvailableAdr < 0x1000) { nextAvailableAdr = 0x1000; }
            xap.Value = "#x" + nextAvailableAdr.ToString("X");
            xnSm.Attributes.Append(xap);

            // Add ControlByte
            xap = xmlDoc.CreateAttribute("ControlByte");
            xap.Value = "#x64" /*Write buffered*/;
            xnSm.Attributes.Append(xap);

            // Add DefaultSize
            if (objectlist.Contains(0x1C12))
            {
                // The output size comes from 0x1C12 if present, else 0x1C10, else it stays 0. A
                // zero size still writes the element, but with Enable set to 0.
                smLength = objectlist.GetProcessDataLength(0x1C12);
            }
            else if (objectlist.Contains(0x1C10))
            {
                smLength = objectlist.GetProcessDataLength(0x1C10);
            }

            xap = xmlDoc.CreateAttribute("DefaultSize");
            xap.Value = smLength.ToString();
            xnSm.Attributes.Append(xap);

            // Add Enable
            xap = xmlDoc.CreateAttribute("Enable");
            if (smLength == 0)
            {
                xap.Value = "0";
            }
            else
            {
                xap.Value = "1";
            }
            xnSm.Attributes.Append(xap);

            // Add text
            XmlNode xtnText = xmlDoc.CreateTextNode("Outputs");
            xnSm.AppendChild(xtnText);

            // Append element
            smList.Add(xnSm);

            // Build SM3 entry then
            nextAvailableAdr += (UInt16)(smLength * 3);
            // The Inputs Sm is placed three output sizes past the output start, as computed just
            // above. UInt16 arithmetic is unchecked here, so a sum past 0xFFFF wraps around.
            smLength = 0;
            // A second recorded start address is reused, without alignment, only if it does not
            // fall inside that space. Otherwise the address is rounded up to a multiple of 8.
            // Example: a start of 0x1100 with 6 output bytes gives 0x1112, which rounds up to
            // 0x1118.
            if ((DefaultPdSmAdressList != null) && (DefaultPdSmAdressList.Count >= 2) && (DefaultPdSmAdressList[1] >= nextAvailableAdr)) { nextAvailableAdr = (UInt16)(DefaultPdSmAdressList[1]); }
            else
            {
                // Beginning of new Sm has to be aligned to 8 bytes.
                if ((nextAvailableAdr % 8) > 0) { nextAvailableAdr = (UInt16)(((nextAvailableAdr / 8) + 1) * 8); }
            }

            xnSm = xmlDoc.CreateElement("Sm");
            // Add StartAddress
            xap = xmlDoc.CreateAttribute("StartAddress");
            xap.Value = "#x" + nextAvailableAdr.ToString("X");
            xnSm.Attributes.Append(xap);

            // Add ControlByte
            xap = xmlDoc.CreateAttribute("ControlByte");
            xap.Value = "#x20" /*Read buffered*/;
            xnSm.Attributes.Append(xap);

            // Add DefaultSize
            if (objectlist.Contains(0x1C13))
            {
                // The input size comes from 0x1C13, else 0x1C11, else it stays 0, with the same
                // Enable rule as the outputs.
                smLength = objectlist.GetProcessDataLength(0x1C13);
            }
            else if (objectlist.Contains(0x1C11))
            {
                smLength = objectlist.GetProcessDataLength(0x1C11);
            }
            xap = xmlDoc.CreateAttribute("DefaultSize");
            xap.Value = smLength.ToString();
            xnSm.Attributes.Append(xap);

            // Add Enable
            xap = xmlDoc.CreateAttribute("Enable");
            if (smLength == 0)
            {
                xap.Value = "0";
            }
            else
            {
                xap.Value = "1";
            }
            xnSm.Attributes.Append(xap);

            // Add text
            xtnText = xmlDoc.CreateTextNode("Inputs");
            xnSm.AppendChild(xtnText);

            // Append element
            smList.Add(xnSm);

            return smList;
        }

        /// <summary>
        /// Get index of first sm that PDO is assigned to
        /// </summary>
        /// <param name="PdoIdx">PDO index</param>
        /// <param name="od">Object dictionary</param>
        /// <returns></returns>
        private int GetAssignedSm(UInt16 PdoIdx, ObjectInfoCollection od)
        {
            // Scans objects 0x1C10 to 0x1C1F in collection order and returns the offset of the
            // first one with an entry that lists PdoIdx; for example, it returns 2 when the PDO is
            // found in 0x1C12. If no object lists it, the result is -1.
            foreach (ObjectInfo oi in od)
            {
                // Find 0x1c1n objects
                if ((oi.Index >= 0x1c10) && (oi.Index <= 0x1c1f))
                {
                    // iterate over all entries
                    foreach (EntryInfo ei in oi.Entries)
                    {
                        UInt16 assPdo = 0;

                        // first get Pdo idx (exception other than 1)
                        try
                        {
                            // Empty defaults are skipped, and any parse failure is swallowed,
                            // leaving assPdo at 0. That value never matches the 0x1600-0x1BFF
                            // indexes passed in by CreatePdoElements.
                            if (String.IsNullOrEmpty(ei.DefaultData)) { continue; }

                            string ResultValue = BaseDataTypeHandler.GetDataSscSyntax(ei.DataTypeId, ei.DefaultData);
                            if (ResultValue.StartsWith("0x"))
                            {
                                assPdo = UInt16.Parse(ResultValue.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier);
                            }
                            else
                            {
                                // Both branches parse with the hex specifier, so a value without a
                                // 0x prefix is also read as hex.
                                assPdo = UInt16.Parse(ResultValue, System.Globalization.NumberStyles.AllowHexSpecifier);
                            }
                        }
                        catch { }

                        // check whether PDO is assigned to sm
                        if (assPdo == PdoIdx)
                        {
                            return oi.Index - 0x1c10;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Converts the configured OD offline OD xml input file into a list of <see cref="ObjectInfo"/>
        /// </summary>
        /// <remarks>
        /// Device number shall be 1 based.
        /// </remarks>
        /// <param name="file">File path to be parsed</param>
        /// <param name="devnum">devicenumer within xml file (Starting with 1)</param>
        /// <returns><see cref="ObjectInfoCollection"/></returns>
        public ObjectInfoCollection ParseFile(string file, uint devnum)
        {
            // Validation happens before loading, and loading does not resolve external resources.
            // devnum is 1-based and is passed on to ParseXmlNode, which reads only that device's
            // Profile/Dictionary.
            if (string.IsNullOrEmpty(file)) { throw new ArgumentNullException("\"file\" shall not be null."); }
            if (!File.Exists(file)) { throw new FileNotFoundException("\"file\" doesn't exists."); }

            XmlDocument xFileDoc = new XmlDocument();
            xFileDoc.XmlResolver = null;
            xFileDoc.Load(file);

            return ParseXmlNode(xFileDoc, devnum);
        }

        /// <summary>
        /// Parse an Device element of an ESI file 
        /// </summary>
        /// <param name="xDeviceNode">Device element of an esi file</param>
        /// <returns><see cref="ObjectInfoCollection"/></returns>
        public static ObjectInfoCollection ParseDeviceElement(XmlNode xDeviceNode)
        {
            // A null device node returns null rather than an empty collection; a device without
            // Profile/Dictionary starts from an empty collection.
            ObjectInfoCollection od = null;

            if (xDeviceNode == null) { return od; }

            // Parse the dictionary
            if (xDeviceNode.SelectSingleNode("Profile/Dictionary") != null)
            {
                od = ParseDictionaryElement(xDeviceNode.SelectSingleNode("Profile/Dictionary"));
            }
            else
            {
                od = new ObjectInfoCollection();
            }

            //  Look whether the optional 'PdoAssign' flag exists, and set it accordingly
            XmlNode pdoAssign = xDeviceNode.SelectSingleNode("Mailbox/CoE/@PdoAssign");

            // PdoAssign counts as true for any casing of true or for 1, and a missing attribute
            // means false. The flag later decides whether the 0x1C1n assignment entries are
            // writable.
            bool bPdoAssign = pdoAssign != null && (pdoAssign.Value.ToUpper() == "TRUE" || pdoAssign.Value == "1");

            // special objects 0x1c00, 0x1c10 .... 0x1c23
            // alaiments
            ushort i = 0;
            XmlNodeList xSMs = xDeviceNode.SelectNodes("Sm");
            if (xSMs != null)
            {
                // The 0x1C00 read from the dictionary is discarded and rebuilt from the Sm
                // elements, so a device with no Sm elements ends up without 0x1C00.
                if (od.Contains(0x1C00)) { od.Remove(0x1C00); }

                foreach (XmlNode xSm in xSMs)
                {
                    // The type code goes to subindex position+1: MBoxOut 01, MBoxIn 02, Outputs
                    // 03, Inputs 04. Example: SMs MBoxOut, MBoxIn, Outputs and Inputs give 0x1C00
                    // entries 1-4 and create 0x1C12 (RxPDO assign) and 0x1C13 (TxPDO assign). An
                    // Sm with other text still advances i but adds no entry.
                    if (!od.Contains(0x1C00)) { od.Add(new ObjectInfo(0x1C00, "Sync manager type", ObjectCode.Array)); }
                    if (xSm.InnerText == "MBoxOut")
                    {
                        od[0x1C00].AddEntry(new EntryInfo(od[0x1C00], (byte)(i + 1), null, "UINT8", EntryFlags.ronly, "01"));
                    }
                    else if (xSm.InnerText == "MBoxIn")
                    {
                        od[0x1C00].AddEntry(new EntryInfo(od[0x1C00], (byte)(i + 1), null, "UINT8", EntryFlags.ronly, "02"));
                    }
                    else if (xSm.InnerText == "Outputs")
                    {
                        od[0x1C00].AddEntry(new EntryInfo(od[0x1C00], (byte)(i + 1), null, "UINT8", EntryFlags.ronly, "03"));
                        // Assign objects already in the dictionary are kept as they are; only
                        // missing ones are created, empty, and ParsePdoElement fills them later.
                        if (!od.Contains((ushort)(0x1C10 + i))) { od.Add(new ObjectInfo((ushort)(0x1C10 + i), "RxPDO assign", ObjectCode.Array)); }
                    }
                    else if (xSm.InnerText == "Inputs")
                    {
                        od[0x1C00].AddEntry(new EntryInfo(od[0x1C00], (byte)(i + 1), null, "UINT8", EntryFlags.ronly, "04"));
                        if (!od.Contains((ushort)(0x1C10 + i))) { od.Add(new ObjectInfo((ushort)(0x1C10 + i), "TxPDO assign", ObjectCode.Array)); }
                    }
                    i++;
                }
            }

            // RxPdo elements are parsed before TxPdo elements, and each call restarts its
            // assignment subindex counter at 1.
            ParsePdoElement(xDeviceNode.SelectNodes("RxPdo"), bPdoAssign, ref od);
            ParsePdoElement(xDeviceNode.SelectNodes("TxPdo"), bPdoAssign, ref od);

            //Read Profile Info from 0x1000
            if (od.Contains(0x1000) && od[0x1000].Entries.Count == 1)
            {
                // Profile data is derived only when 0x1000 has exactly one entry. Its hex default
                // is passed through uintSwap; the low 16 bits become DeviceProfile, and the high
                // 16 bits become ModuleProfile only when there is no 0xF010. A default that is not
                // hex throws.
                uint Profile = BaseDataTypeHandler.uintSwap(uint.Parse(od[0x1000].Entries[0x0].DefaultData, NumberStyles.AllowHexSpecifier));

                od.DeviceProfile = (ushort)(Profile & 0xFFFF);
                if (!od.Contains(0xF010))
                {
                    od.ModuleProfile = (ushort)((Profile >> 16) & 0xFFFF);
                }
            }

            return od;
        }

        /// <summary>
        /// Parse an PDO Element (RxPDO and/or TxPDO)
        /// </summary>
        /// <param name="xPdoList">all found xml pdo nodes within the device description</param>
        /// <param name="bPdoAssign">PDO are assigned</param>
        /// <param name="od">object list where to add the pdo informations</param>
        private static void ParsePdoElement(XmlNodeList xPdoList, bool bPdoAssign, ref ObjectInfoCollection od)
        {
            // pdoCount is the next subindex used in the assignment objects. It counts only PDOs
            // that have an Sm attribute and is shared by all SyncManagers within this call.
            int pdoCount = 1;
            if (xPdoList != null)
            {
                foreach (XmlNode xPdoEntry in xPdoList)
                {
                    // A non-numeric Sm attribute makes Convert.ToInt32 throw, and a PDO without an
                    // Index element raises a NullReferenceException. An Index that cannot be
                    // parsed becomes 0.
                    int smidx = (xPdoEntry.Attributes["Sm"] != null) ? Convert.ToInt32(xPdoEntry.Attributes["Sm"].Value) : -1;
                    UInt16 PdoObjIndex = GetUint16(xPdoEntry.SelectSingleNode("Index").InnerText);

                    // Mandatory and Fixed are true for any casing of true or for 1, and false when
                    // absent.
                    bool mandatory = (xPdoEntry.Attributes["Mandatory"] != null) && (xPdoEntry.Attributes["Mandatory"].Value.ToUpper() == "TRUE" || xPdoEntry.Attributes["Mandatory"].Value == "1");
                    bool isFixed = (xPdoEntry.Attributes["Fixed"] != null) && (xPdoEntry.Attributes["Fixed"].Value.ToUpper() == "TRUE" || xPdoEntry.Attributes["Fixed"].Value == "1");

                    // A PDO not yet in the dictionary is created as a record with a UINT8 subindex
                    // 0 and one UINT32 entry per Entry element. A PDO already present only gets
                    // the flags and category of subindex 0 updated; its mapping entries are not
                    // rebuilt.
                    if (!od.Contains(PdoObjIndex))
                    {
                        od.Add(new ObjectInfo(PdoObjIndex, (xPdoEntry.SelectSingleNode("Name") != null) ? xPdoEntry.SelectSingleNode("Name").InnerText : null, ObjectCode.Record));

                        EntryInfo entry = new EntryInfo(od[PdoObjIndex], 0, null, "UINT8", EntryFlags.ronly, null);
                        // Fixed PDOs lose all write flags, while configurable ones are writable in
                        // PreOp only. The mapping entries below copy these flags.
                        if (isFixed)
                        {
                            // process data object shall be read only
                            entry.Flags &= ~(EntryFlags.wP | EntryFlags.wS | EntryFlags.wO);
                        }
                        else
                        {
                            entry.Flags &= ~(EntryFlags.wS | EntryFlags.wO);
                            entry.Flags |= EntryFlags.wP;
                        }
                        entry.Required = mandatory ? EntryRequired.m : EntryRequired.o;
                        od[PdoObjIndex].AddEntry(entry);

                        // look for PDO entries.
                        XmlNodeList pdoEntries = xPdoEntry.SelectNodes("Entry");
                        if (pdoEntries != null)
                        {
                            foreach (XmlNode pEntry in pdoEntries)
                            {
                                UInt16 wIdx = 0;
                                UInt16 wSubIdx = 0;
                                UInt16 wBitLen = 0;
                                string strName = null;
                                string strDataType = null;

                                if (pEntry.SelectSingleNode("Index") != null) { wIdx = GetUint16(pEntry.SelectSingleNode("Index").InnerText); }
                                if (pEntry.SelectSingleNode("SubIndex") != null) { wSubIdx = GetUint16(pEntry.SelectSingleNode("SubIndex").InnerText); }
                                if (pEntry.SelectSingleNode("BitLen") != null) { wBitLen = GetUint16(pEntry.SelectSingleNode("BitLen").InnerText); }
                                strName = (pEntry.SelectSingleNode("Name") != null) ? pEntry.SelectSingleNode("Name").InnerText : null;
                                strDataType = (pEntry.SelectSingleNode("DataType") != null) ? pEntry.SelectSingleNode("DataType").InnerText : null;

                                // Mapping entries get consecutive subindexes after the existing
                                // ones and a packed default value. For example, Index #x6000 with
                                // SubIndex 1 and BitLen 16 becomes 0x60000110.
                                od[PdoObjIndex].AddEntry(new EntryInfo(
                                    od[PdoObjIndex],
                                    (byte)(od[PdoObjIndex].Entries.NumEntries + 1),
                                    null,
                                    "UINT32",
                                    entry.Flags,
                                    string.Format("0x{0:X04}{1:X02}{2:X02}", wIdx, wSubIdx, wBitLen)
                                    ));

                                // Index 0 marks a gap and creates nothing further. A referenced
                                // object or subindex missing from the dictionary is added with the
                                // Name and DataType from the PDO entry and with no access flags.
                                if (wIdx > 0)
                                {
                                    if (!od.Contains(wIdx)) { od.Add(new ObjectInfo(wIdx, null, ObjectCode.NotSet)); }

                                    if (!od[wIdx].Entries.Contains(wSubIdx))
                                    {
                                        od[wIdx].AddEntry(new EntryInfo(od[wIdx], (byte)wSubIdx, strName, strDataType, EntryFlags.none, null));
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // For an existing PDO object, only subindex 0 carries the Fixed and
                        // Mandatory values; that entry is created if missing.
                        if (od[PdoObjIndex].Entries.Contains(0))
                        {
                            if (isFixed)
                            {
                                // process data object shall be read only
                                od[PdoObjIndex].Entries[0].Flags &= ~(EntryFlags.wP | EntryFlags.wS | EntryFlags.wO);
                            }
                            else
                            {
                                // process data object shall only be pre-operational writable
                                od[PdoObjIndex].Entries[0].Flags &= ~(EntryFlags.wS | EntryFlags.wO);
                                od[PdoObjIndex].Entries[0].Flags |= EntryFlags.wP;
                            }

                            od[PdoObjIndex].Entries[0].Required = mandatory ? EntryRequired.m : EntryRequired.o;
                        }
                        else
                        {
                            EntryInfo entry = new EntryInfo(od[PdoObjIndex], 0, null, "UINT8", EntryFlags.ronly, null);
                            if (isFixed)
                            {
                                // process data object shall be read only
                                entry.Flags &= ~(EntryFlags.wP | EntryFlags.wS | EntryFlags.wO);
                            }
                            else
                            {
                                entry.Flags &= ~(EntryFlags.wS | EntryFlags.wO);
                                entry.Flags |= EntryFlags.wP;
                            }

                            entry.Required = mandatory ? EntryRequired.m : EntryRequired.o;
                            od[PdoObjIndex].AddEntry(entry);
                        }
                    }

                    // PDOs with an Sm attribute are listed in object 0x1C10+Sm. Example: 0x1600
                    // and 0x1601, both with Sm 2, give 0x1C12:01 = 0x1600 and 0x1C12:02 = 0x1601.
                    if (smidx > -1)
                    {
                        ushort SmIdx = (ushort)(0x1C10 + smidx);

                        if (!od.Contains(SmIdx)) { od.Add(new ObjectInfo(SmIdx, null, ObjectCode.Array)); }

                        // An existing subindex keeps its entry and only has its default replaced.
                        // A new one is read-write when PdoAssign is set and read-only otherwise.
                        if (!od[SmIdx].Entries.Contains((ushort)pdoCount))
                        {
                            od[SmIdx].AddEntry(new EntryInfo(
                                od[SmIdx],
                                (byte)pdoCount,
                                null,
                                "UINT16",
                                bPdoAssign ? EntryFlags.rw : EntryFlags.ronly,
                                string.Format("0x{0:X}", PdoObjIndex)
                                ));
                        }
                        else
                        {
                            od[SmIdx].Entries[(ushort)pdoCount].DefaultData = DataTable.GetHexString(string.Format("0x{0:X}", PdoObjIndex));
                        }
                        pdoCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Converts the xml data int a <see cref="ObjectInfo"/> collection
        /// </summary>
        /// <param name="xFileDoc"></param>
        /// <param name="devnum">device index, shall be 1 based</param>
        /// <returns></returns>
        public static ObjectInfoCollection ParseXmlNode(XmlDocument xFileDoc, uint devnum)
        {
            // Only an EtherCATInfo root is accepted, and the device is selected by 1-based XPath
            // position. A device without Profile/Dictionary, or a devnum out of range, yields
            // null, which ParseDictionaryElement rejects with ArgumentNullException.
            if (xFileDoc.DocumentElement.Name == "EtherCATInfo")
            {
                return ParseDictionaryElement(xFileDoc.SelectSingleNode("/EtherCATInfo/Descriptions/Devices/Device[" + devnum.ToString() + "]/Profile/Dictionary"));
            }
            throw new XmlException("Invalid xml Document, expect an ESI xml file.");
        }

        /// <summary>
        ///Converts an offline dictionary xml input file into a list of <see cref="ObjectInfo"/>
        /// </summary>
        /// <param name="file">file to be parsed</param>
        /// <returns><see cref="ObjectInfoCollection"/></returns>
        public override ObjectInfoCollection ParseFile(string file)
        {
            if (string.IsNullOrEmpty(file)) { throw new ArgumentNullException("\"file\" shall not be null."); }
            if (!File.Exists(file)) { throw new FileNotFoundException("\"file\" doesn't exists."); }

            XmlDocument xFileDoc = new XmlDocument();
            xFileDoc.XmlResolver = null;
            xFileDoc.Load(file);

            // Only a standalone EtherCATDict root, the kind CreateOfflineDictionary writes, is
            // accepted here. A file with an EtherCATInfo root throws FileLoadException and has to
            // go through ParseFile(file, devnum).
            if (xFileDoc.DocumentElement.Name == "EtherCATDict")
            {
                return ParseDictionaryElement(xFileDoc.SelectSingleNode("/EtherCATDict/Dictionary"));
            }

            throw new FileLoadException("Not supported file \"" + file + "\"");
        }

        /// <summary>
        /// Parse an ESI dictionary and converted into an <see cref="ObjectInfoCollection"/>
        /// </summary>
        /// <param name="xDictionary"></param>
        /// <returns><see cref="ObjectInfoCollection"/></returns>
        public static ObjectInfoCollection ParseDictionaryElement(XmlNode xDictionary)
        {
            // A null element throws ArgumentNullException. Objects are added in file order, while
            // the array and record branches insert enum helper objects sorted by index among those
            // already present.
            ObjectInfoCollection objCol = new ObjectInfoCollection();

            if (xDictionary == null) { throw new ArgumentNullException("'xDictionary' shall not be null"); }

            // create objects and entries
            foreach (XmlNode xObject in xDictionary.SelectNodes("Objects/Object"))
            {
                // Each Object element fills a fresh ObjectInfo that is added to the collection
                // only after all its entries are parsed; any XmlException thrown on the way aborts
                // the whole parse.
                ObjectInfo currentObject = new ObjectInfo();
                XmlNode xTempNode = null;

                // read the object index                
                xTempNode = xObject.SelectSingleNode("Index");
                if (xTempNode == null) { throw new XmlException("Failed to get index node"); }

                // The index must be #x-prefixed hex that fits a UInt16, for example #x6000; a
                // decimal or 0x-prefixed value throws XmlException.
                if (!xTempNode.InnerText.StartsWith("#x")) { throw new XmlException("Invalid index value : " + xTempNode.InnerText); }
                UInt16 wIdx = 0;
                if (!UInt16.TryParse(xTempNode.InnerText.Replace("#x", ""), NumberStyles.AllowHexSpecifier, null, out wIdx))
                {
                    throw new XmlException("Failed to parse index value : " + xTempNode.InnerText);
                }
                currentObject.Index = wIdx;

                // read the object name
                xTempNode = xObject.SelectSingleNode("Name");
                if (xTempNode == null) { throw new XmlException("Failed to get names node"); }
                currentObject.Name = xTempNode.InnerText;

                // read the data type
                xTempNode = xObject.SelectSingleNode("Type");
                if (xTempNode == null) { throw new XmlException("Failed to get data type node"); }
                // The object's Type text is looked up by Name among the dictionary's DataTypes,
                // and an unknown type name throws.
                XmlNode xType = xDictionary.SelectSingleNode("DataTypes/DataType[Name='" + xTempNode.InnerText + "']");
                if (xType == null) { throw new XmlException("Failed to get data type node"); }

                // read the overall storage space size 
                uint totalSize = 0;
                // The type's BitSize must be an unsigned number. For record and array types it is
                // compared at the end with the summed item sizes to decide on padding.
                if (!uint.TryParse(xType.SelectSingleNode("BitSize").InnerText, out totalSize))
                {
                    throw new XmlException("Failed to get complete object bit size");
                }

                // read the complete subitems
                XmlNodeList subitems = xType.SelectNodes("SubItem");

                // no sub items defined
                if (subitems.Count == 0)
                {
                    // this object type is defined as variable type. In this case an object can'b be save with more than 32 Bit.
                    currentObject.ReqObjectCode = ObjectCode.Variable;

                    // create the helper entry
                    EntryInfo entryInfo = new EntryInfo(currentObject);
                    // A type without SubItems yields a single subindex 0 entry that carries the
                    // whole value.
                    entryInfo.Subindex = 0x00;

                    XmlNode xComment = xObject.SelectSingleNode("comment()");
                    if (xComment != null) { entryInfo.Comment = xComment.InnerText; }

                    int bitSize = 0;
                    // The fallback is reachable only for a BitSize that parses as uint but not as
                    // int, since any other value already threw above; such an entry gets length
                    // 65535.
                    if (!int.TryParse(xType.SelectSingleNode("BitSize").InnerText, out bitSize))
                    {
                        // unlimited total size can be indicate id the bitsize parse fail
                        // in this case max length will be used
                        entryInfo.Bitlength = UInt16.MaxValue;
                    }
                    else
                    {
                        entryInfo.Bitlength = bitSize;
                    }

                    entryInfo.DataTypeId = BaseDataTypeHandler.GetDataTypeID(xType.SelectSingleNode("Name").InnerText);

                    // An enum data type gets a helper object whose index is the type id. It is
                    // created once per type and added with Add, not sorted in.
                    if (BaseDataTypeHandler.IsEnumType(entryInfo.DataTypeId) && !objCol.Contains(entryInfo.DataTypeId)) { objCol.Add(CreateEnumObject(xType)); }

                    entryInfo.Flags = GetEntryFlags(xObject);

                    // Category accepts o, m or c in any casing; anything else throws. Without a
                    // Category, the entry keeps the requirement EntryInfo starts with.
                    if (xObject.SelectSingleNode("Flags/Category") != null)
                    {
                        switch (xObject.SelectSingleNode("Flags/Category").InnerText.ToLower())
                        {
                            case "o": entryInfo.Required = EntryRequired.o; break;
                            case "m": entryInfo.Required = EntryRequired.m; break;
                            case "c": entryInfo.Required = EntryRequired.c; break;
                            default: throw new XmlException(string.Format("the entry category '{0}' is not supported", xObject.SelectSingleNode("Flags/Category").InnerText));
                        }
                    }

                    xTempNode = xObject.SelectSingleNode("Info/DefaultData");
                    if (xTempNode != null) { entryInfo.DefaultData = xTempNode.InnerText; }

                    xTempNode = xObject.SelectSingleNode("Info/MinData");
                    if (xTempNode != null) { entryInfo.MinData = xTempNode.InnerText; }

                    xTempNode = xObject.SelectSingleNode("Info/MaxData");
                    if (xTempNode != null) { entryInfo.MaxData = xTempNode.InnerText; }

                    // DefaultValue, MinValue, MaxValue and DefaultString are rejected with an
                    // XmlException that names the object index in decimal; only the Data forms are
                    // read.
                    if (xObject.SelectNodes("Info/DefaultValue | Info/MinValue | Info/MaxValue").Count > 0)
                    {
                        throw new XmlException(currentObject.Index + " : DefaultValue, MinValue,MaxValue not supported");
                    }
                    if (xObject.SelectNodes("Info/DefaultString").Count > 0)
                    {
                        throw new XmlException(currentObject.Index + " : DefaultString not supported");
                    }

                    currentObject.AddEntry(entryInfo);
                }
                else
                {
                    // a sub item is defined, so it is an record likewise type

                    int bitDelta = 0;
                    // bitDelta is the bit offset where the next item is expected, and lastSubIndex
                    // is the last subindex created, or -1 before the first.
                    int lastSubIndex = -1;

                    // parse the complete subitems
                    foreach (XmlNode xSubItem in subitems)
                    {
                        string comment = string.Empty;
                        XmlNode xSubIndex = null;
                        EntryFlags subEntryFlags = GetEntryFlags(xSubItem);
                        int subIndex = -1;
                        int bitoffs = 0;
                        EntryRequired entryCategory = EntryRequired.nd;

                        if (xSubItem.SelectSingleNode("Flags/Category") != null)
                        {
                            switch (xSubItem.SelectSingleNode("Flags/Category").InnerText.ToLower())
                            {
                                case "o": entryCategory = EntryRequired.o; break;
                                case "m": entryCategory = EntryRequired.m; break;
                                case "c": entryCategory = EntryRequired.c; break;
                                default: throw new XmlException(string.Format("the entry category '{0}' is not supported", xSubItem.SelectSingleNode("Flags/Category").InnerText));
                            }
                        }

                        XmlNode xTemp = xSubItem.SelectSingleNode("comment()");
                        if (xTemp != null) { comment = xTemp.InnerText; }

                        xSubIndex = xSubItem.SelectSingleNode("SubIdx");
                        // Only the first item must have a SubIdx. A later item without one leaves
                        // subIndex at -1 and is read as the array element description, so a SubIdx
                        // 0 item followed by an item without SubIdx forms an array.
                        if (xSubIndex == null && lastSubIndex == -1)
                        { throw new XmlException("DT " + xTempNode.InnerText + " : No SubIdx defined."); }

                        if (xSubIndex != null && !int.TryParse(xSubIndex.InnerText, out subIndex))
                        { throw new XmlException("DT " + xTempNode.InnerText + " : Failed to convert SubIdx to INT32"); }

                        // Positive SubIdx values must strictly increase; SubIdx 0 is exempt from
                        // this check.
                        if (subIndex > 0 && lastSubIndex >= subIndex)
                        { throw new XmlException("DT " + xTempNode.InnerText + " SubIdx (" + subIndex + ") less or equal last SubIdx (" + lastSubIndex + ")."); }

                        xSubIndex = xSubItem.SelectSingleNode("BitOffs");
                        if (xSubIndex == null)
                        { throw new XmlException("DT " + xTempNode.InnerText + " : No BitOffs defined."); }

                        if (!int.TryParse(xSubIndex.InnerText, out bitoffs))
                        { throw new XmlException("DT " + xTempNode.InnerText + " : Failed to convert BitOffs to INT32"); ; }

                        // A BitOffs may not point behind the end of the previous item, but it may
                        // leave a gap, which is filled below.
                        if (bitDelta > bitoffs)
                        { throw new XmlException("DT " + xTempNode.InnerText + " : BitOffs invalid (less than calculated bitoffs)"); }

                        if (bitDelta < bitoffs)
                        {
                            // create alignment entries if required
                            int count = bitoffs - bitDelta;

                            while (count > 0)
                            {
                                // Alignment entries take subindex lastSubIndex+1, so a gap before
                                // a SubIdx that directly follows the last one cannot be filled and
                                // throws. The only exception is object 0x10F3 with last SubIdx 4,
                                // where the gap is left unfilled.
                                if ((subIndex > 0) && (lastSubIndex == subIndex - 1))
                                {
                                    if ((currentObject.Index == 0x10F3) && (lastSubIndex == 0x4))
                                    {
                                        // tricky workaround because ESI file invalid                                            
                                        break;
                                    }
                                    else throw new XmlException("DT " + xTempNode.InnerText + " : Additional alignment entry required but can't be added because current Subidx is last SubIdx + 1.");
                                }

                                EntryInfo alignEntry = new EntryInfo(currentObject);
                                alignEntry.Subindex = Convert.ToUInt16(lastSubIndex + 1);
                                // A gap is split into entries of at most 0xFFFE bits. Example: if
                                // SubIdx 1 ends at bit 24 and SubIdx 3 has BitOffs 32, one 8-bit
                                // entry with subindex 2 is added.
                                if (count > 0xFFFE) { alignEntry.Bitlength = 0xFFFE; count -= 0xFFFE; }
                                else { alignEntry.Bitlength = Convert.ToUInt16(count); count = 0; }

                                currentObject.AddEntry(alignEntry);
                                bitDelta += alignEntry.Bitlength;
                                lastSubIndex = alignEntry.Subindex;
                            }
                        }

                        // An item without a SubIdx turns the object into an array. The element
                        // type, element count and total size come from the data type named by the
                        // item's Type.
                        if (subIndex == -1)
                        {
                            // The Object has no SubIndex => it's not a record object, it's an array
                            currentObject.ReqObjectCode = ObjectCode.Array;

                            // read the lowest possible data type (Build-In-Data-type)      
                            XmlNode xBaseDT = xDictionary.SelectSingleNode("DataTypes/DataType[Name='" + xSubItem.SelectSingleNode("Type").InnerText + "']");

                            // create the entries 
                            string baseDataTypeName = string.Empty;
                            int iArrayElements = 0;
                            int iOverallSize = 0;

                            if (xBaseDT == null) { throw new XmlException("Data type : " + xSubItem.SelectSingleNode("Type").InnerText + " not found."); }

                            if (xBaseDT.SelectSingleNode("BaseType") == null)
                            { throw new XmlException("DT " + xBaseDT.SelectSingleNode("Name").InnerText + " BaseType shall be defined."); }

                            baseDataTypeName = xBaseDT.SelectSingleNode("BaseType").InnerText;

                            if (xBaseDT.SelectSingleNode("BitSize") == null)
                            { throw new XmlException("DT " + xBaseDT.SelectSingleNode("Name").InnerText + " BitSize shall be defined."); }

                            if (!int.TryParse(xBaseDT.SelectSingleNode("BitSize").InnerText, out iOverallSize))
                            {
                                throw new XmlException("DT " + xBaseDT.SelectSingleNode("Name").InnerText + " BitSize (" + xBaseDT.SelectSingleNode("BitSize").InnerText + ") is invalid.");
                            }

                            if (xBaseDT.SelectSingleNode("ArrayInfo/Elements") == null)
                            { throw new XmlException("DT " + xBaseDT.SelectSingleNode("Name").InnerText + " ArrayInfo/Elements shall be defined."); }

                            if (!int.TryParse(xBaseDT.SelectSingleNode("ArrayInfo/Elements").InnerText, out iArrayElements))
                            {
                                throw new XmlException("DT " + xBaseDT.SelectSingleNode("Name").InnerText + " ArrayInfo/Elements (" + xBaseDT.SelectSingleNode("ArrayInfo/Elements").InnerText + ") is invalid.");
                            }

                            // create all array entries
                            for (int i = 0; i < iArrayElements; i++)
                            {
                                EntryInfo entry = new EntryInfo(currentObject);
                                entry.Subindex = Convert.ToUInt16(lastSubIndex + 1);
                                entry.Flags = subEntryFlags;
                                entry.Required = entryCategory;
                                entry.Comment = comment;
                                entry.DataTypeId = BaseDataTypeHandler.GetDataTypeID(baseDataTypeName);
                                // Elements are named SubIndex 001, SubIndex 002 and so on; these
                                // names are the keys used to find their default, minimum and
                                // maximum data under Info/SubItem.
                                entry.Name = "SubIndex " + entry.Subindex.ToString().PadLeft(3, '0');
                                // Each element gets the type's BitSize divided by the element
                                // count; for example, 64 bits with 4 elements gives 16 bits each.
                                // Integer division drops any remainder, and with 0 elements the
                                // loop creates nothing.
                                entry.Bitlength = Convert.ToInt32(iOverallSize / iArrayElements);

                                bitDelta += entry.Bitlength;

                                // all entries in an array don't define a possible comment.
                                currentObject.AddEntry(entry);
                                lastSubIndex = entry.Subindex;

                                xTemp = xObject.SelectSingleNode("Info/SubItem[Name='" + entry.Name + "']/Info/DefaultData");
                                if (xTemp != null) { entry.DefaultData = xTemp.InnerText; }

                                xTemp = xObject.SelectSingleNode("Info/SubItem[Name='" + entry.Name + "']/Info/MinData");
                                if (xTemp != null) { entry.MinData = xTemp.InnerText; }

                                xTemp = xObject.SelectSingleNode("Info/SubItem[Name='" + entry.Name + "']/Info/MaxData");
                                if (xTemp != null) { entry.MaxData = xTemp.InnerText; }

                                // The enum object is created once, for the first element.
                                if (BaseDataTypeHandler.IsEnumType(entry.DataTypeId) && !objCol.Contains(entry.DataTypeId))
                                {
                                    // The enum helper object is looked up by the array's base type
                                    // name and inserted before the first object with a larger
                                    // index, which keeps the collection sorted; if there is none,
                                    // it is appended.
                                    ObjectInfo tempOi = CreateEnumObject(xDictionary.SelectSingleNode("DataTypes/DataType[Name='" + baseDataTypeName + "']"));

                                    bool bInserted = false;
                                    for (int ndx = 0; ndx < objCol.Count; ndx++)
                                    {
                                        if (objCol[ndx].Index > tempOi.Index)
                                        {
                                            objCol.Insert(ndx, tempOi);
                                            bInserted = true;
                                            break;
                                        }
                                    }

                                    if (!bInserted) { objCol.Add(tempOi); }
                                }
                            }
                        }
                        else
                        {
                            // Well the Object has a record structure so so the field name has to be used
                            currentObject.ReqObjectCode = ObjectCode.Record;

                            // read the sub type
                            string subDataType = xSubItem.SelectSingleNode("Type").InnerText;
                            // create an entry
                            EntryInfo entry = new EntryInfo(currentObject);
                            // A record item keeps its own SubIdx, and subindex 0 gets data type id
                            // 0.
                            entry.Subindex = Convert.ToUInt16(subIndex);
                            entry.Name = xSubItem.SelectSingleNode("Name").InnerText;
                            entry.Flags = subEntryFlags;
                            entry.Required = entryCategory;

                            // subindex 0 gets no data type id
                            if (entry.Subindex > 0)
                            {
                                entry.DataTypeId = BaseDataTypeHandler.GetDataTypeID(subDataType);
                            }
                            else
                            {
                                entry.DataTypeId = 0;
                            }

                            entry.Comment = comment;

                            int iSize = 0;

                            // BitSize must parse as a non-negative int; otherwise an XmlException
                            // is thrown.
                            if (!int.TryParse(xSubItem.SelectSingleNode("BitSize").InnerText, out iSize) || iSize < 0)
                            {
                                throw new XmlException("DT " + xTempNode.InnerText + " SubItem (" + entry.Name + ") BitSize (" + xSubItem.SelectSingleNode("BitSize").InnerText + ") can't be parsed to UINT16.");
                            }

                            entry.Bitlength = iSize;
                            if (entry.Subindex == 0)
                            {
                                bitDelta = 0x10;  // the first entry has always 16 bits
                            }
                            else
                            {
                                // After any item other than subindex 0, the next expected offset
                                // is its BitOffs plus its length; for example, BitOffs 16 with
                                // length 8 gives 24.
                                bitDelta = bitoffs + entry.Bitlength;
                            }

                            // a comment at the end of the sub item is used as entry comment
                            if (xSubItem.LastChild is XmlComment) { entry.Comment = xSubItem.LastChild.InnerText; }

                            // Info/SubItem data is looked up by entry name, only for subindex 1
                            // and up. GetXpathString quotes the name so that an apostrophe does
                            // not end the XPath literal.
                            if (entry.Subindex > 0)
                            {
                                // Names with an apostrophe are quoted with double quotes in the
                                // XPath filter.
                                string entryName = GetXpathString(entry.Name);

                                xTemp = xObject.SelectSingleNode("Info/SubItem[Name=" + entryName + "]/Info/DefaultData");
                                if (xTemp != null) { entry.DefaultData = xTemp.InnerText; }

                                xTemp = xObject.SelectSingleNode("Info/SubItem[Name=" + entryName + "]/Info/MinData");
                                if (xTemp != null) { entry.MinData = xTemp.InnerText; }

                                xTemp = xObject.SelectSingleNode("Info/SubItem[Name=" + entryName + "]/Info/MaxData");
                                if (xTemp != null) { entry.MaxData = xTemp.InnerText; }

                            }

                            // Unlike in the array branch, an enum helper is built for every enum
                            // item here and then dropped if its index already exists; insertion
                            // keeps index order.
                            if (BaseDataTypeHandler.IsEnumType(entry.DataTypeId))
                            {
                                ObjectInfo tempOi = CreateEnumObject(xDictionary.SelectSingleNode("DataTypes/DataType[Name='" + subDataType + "']"));

                                bool bInserted = false;
                                for (int ndx = 0; ndx < objCol.Count; ndx++)
                                {
                                    if (objCol[ndx].Index > tempOi.Index)
                                    {
                                        if (!objCol.Contains(tempOi.Index)) { objCol.Insert(ndx, tempOi); }
                                        bInserted = true;
                                        break;
                                    }
                                }

                                if (!bInserted && !objCol.Contains(tempOi.Index)) { objCol.Add(tempOi); }
                            }

                            currentObject.AddEntry(entry);
                            lastSubIndex = entry.Subindex;
                        }
                    }

                    // Trailing space of at least 8 bits between the last item and the type's
                    // BitSize is filled with padding entries of at most 15 bits each; a remainder
                    // of 1 to 7 bits gets nothing. Example: BitSize 64 with bitDelta 32 adds
                    // entries of 15, 15 and 2 bits.
                    if (totalSize > bitDelta)
                    {
                        // clean creation
                        if (totalSize - bitDelta > 7)
                        {
                            byte subIndex = (byte)(lastSubIndex + 1);
                            UInt16 remain = (UInt16)(totalSize - bitDelta);
                            while (remain > 15)
                            {
                                currentObject.AddEntry(EntryInfo.CreatePadding(currentObject, subIndex, 15));
                                remain -= 15;
                                subIndex++;
                            }
                            if (remain > 0) { currentObject.AddEntry(EntryInfo.CreatePadding(currentObject, subIndex, remain)); }
                        }
                    }
                }

                // CoeRead and CoeWrite texts are stored unchanged as callback names.
                xTempNode = xObject.SelectSingleNode("CoeRead");
                if (xTempNode != null) { currentObject.CoeReadCallback = xTempNode.InnerText; }

                xTempNode = xObject.SelectSingleNode("CoeWrite");
                if (xTempNode != null) { currentObject.CoeWriteCallback = xTempNode.InnerText; }

                objCol.Add(currentObject);
            }

            return objCol;
        }

        /// <summary>
        /// Quotes the string as an XPath literal: in double quotes when it holds a ', else in '
        /// </summary>
        /// <param name="input">string to be quoted</param>
        /// <returns></returns>
        private static string GetXpathString(string input)
        {
            // Example: Motor's speed becomes "Motor's speed", while speed becomes 'speed'.
            return input.Contains("'") ? "\"" + input + "\"" : "'" + input + "'";
        }

        /// <summary>
        /// Create all enum entries
        /// </summary>
        /// <param name="EnumDtNode">the xml node with the dt</param>
        /// <returns>This enum value entry list</returns>
        private static ObjectInfo CreateEnumObject(XmlNode EnumDtNode)
        {
            // The enum object's index is the data type id and its name is the type name. Each
            // EnumInfo becomes one entry from subindex 1 upward, with the Enum value as its hex
            // default and the Text as its name.
            if (EnumDtNode == null) { throw new ArgumentNullException("EnumDtNode shall not be null"); }

            string enumTypeName = EnumDtNode.SelectSingleNode("Name").InnerText;

            UInt16 enumTypeId = BaseDataTypeHandler.GetDataTypeID(enumTypeName);

            if (!BaseDataTypeHandler.IsEnumType(enumTypeId)) { throw new Exception("Datatype \"" + EnumDtNode.Name + "\" is not en enum data type"); }

            BaseDataTypeInfo BdtInfo = BaseDataTypeHandler.GetDataType(enumTypeId);

            int bitLen = 0;
            // The bit length is read from the named group num of the enum type's ESI pattern;
            // without a match it stays 0.
            Match mBdt = Regex.Match(enumTypeName, BdtInfo._ESIExpression);
            if (mBdt.Success)
            {
                int.TryParse(mBdt.Groups["num"].Value, out bitLen);
            }

            ObjectInfo obj = new ObjectInfo();
            UInt16 subIndex = 1;
            obj.Index = enumTypeId;
            obj.Name = enumTypeName;

            EntryInfo baseEntry = new EntryInfo(obj);
            baseEntry.Bitlength = bitLen;
            obj.AddEntry(baseEntry);

            foreach (XmlNode EnumValNode in EnumDtNode.SelectNodes("EnumInfo"))
            {
                EntryInfo newEntry = new EntryInfo(obj);

                long value = 0;
                // Enum values must parse as Int64. For example, 3 is formatted as 0x3 before
                // DataTable.GetHexString, and a negative value is formatted as 64-bit two's
                // complement hex.
                if (!long.TryParse(EnumValNode.SelectSingleNode("Enum").InnerText, out value))
                {
                    throw new Exception(string.Format("Failed to Convert '{0}' to Int64", EnumValNode.SelectSingleNode("Enum").InnerText));
                }

                newEntry.DefaultData = DataTable.GetHexString(string.Format("0x{0:X}", value));
                newEntry.Name = EnumValNode.SelectSingleNode("Text").InnerText;
                newEntry.Subindex = subIndex;
                obj.AddEntry(newEntry);
                subIndex++;
            }

            return obj;
        }

        /// <summary>
        /// Get the sdo infirmation entry flags from the xml data 
        /// </summary>
        /// <param name="xBaseNode">note from icomm access control can be found</param>
        /// <returns>Entry Flag definition</returns>
        /// <exception cref="System.ArgumentNullException">See Remarks.</exception>
        /// <remarks>Null will Return no flags.</remarks>
        private static EntryFlags GetEntryFlags(XmlNode xBaseNode)
        {
            // Without a Flags/Access node the result has no read or write bits; only the mapping,
            // backup and setting flags can be set.
            EntryFlags retVal = EntryFlags.none;

            if (xBaseNode == null) { return retVal; }

            // first check the access control string
            XmlNode xTempNode = xBaseNode.SelectSingleNode("Flags/Access");
            if (xTempNode != null)
            {
                retVal = EntryFlags.rw;
                // Access starts from rw. The value ro clears the write bits, wo clears the read
                // bits, and any other text keeps full rw.
                switch (xTempNode.InnerText)
                {
                    case "ro":
                        retVal &= ~(EntryFlags.wO | EntryFlags.wS | EntryFlags.wP);
                        break;
                    case "wo":
                        retVal &= ~(EntryFlags.rO | EntryFlags.rS | EntryFlags.rP);
                        break;
                }

                // Check whether read and/or write restrictions are available
                XmlAttribute xAttr = xTempNode.Attributes["ReadRestrictions"];

                if (xAttr != null)
                {
                    string readFlags = xAttr.Value.ToUpper();
                    // A ReadRestrictions list replaces the read bits. PREOP is matched and removed
                    // before SAFEOP, and SAFEOP before OP, so OP counts only when it stands on its
                    // own. Example: PREOP_SAFEOP yields rP and rS but not rO.
                    retVal &= ~(EntryFlags.rP | EntryFlags.rS | EntryFlags.rO);

                    if (readFlags.Contains("PREOP")) { retVal |= EntryFlags.rP; readFlags = readFlags.Replace("PREOP", ""); }
                    if (readFlags.Contains("SAFEOP")) { retVal |= EntryFlags.rS; readFlags = readFlags.Replace("SAFEOP", ""); }
                    if (readFlags.Contains("OP")) { retVal |= EntryFlags.rO; }
                }

                xAttr = xTempNode.Attributes["WriteRestrictions"];
                if (xAttr != null)
                {
                    string writeFlags = xAttr.Value.ToUpper();
                    retVal &= ~(EntryFlags.wP | EntryFlags.wS | EntryFlags.wO);

                    // Write restrictions follow the same removal order; for example, SAFEOP_OP
                    // gives wS and wO.
                    if (writeFlags.Contains("PREOP")) { retVal |= EntryFlags.wP; writeFlags = writeFlags.Replace("PREOP", ""); }
                    if (writeFlags.Contains("SAFEOP")) { retVal |= EntryFlags.wS; writeFlags = writeFlags.Replace("SAFEOP", ""); }
                    if (writeFlags.Contains("OP")) { retVal |= EntryFlags.wO; }
                }
            }

            // check for PDO mapping capability
            xTempNode = xBaseNode.SelectSingleNode("Flags/PdoMapping");
            if (xTempNode != null)
            {
                // Any R in the text sets the RxPDO mapping flag and any T sets the TxPDO flag, so
                // RT sets both.
                if (xTempNode.InnerText.ToUpper().Contains("R")) { retVal |= EntryFlags.mapRxPDO; }
                if (xTempNode.InnerText.ToUpper().Contains("T")) { retVal |= EntryFlags.mapTxPDO; }
            }

            // check for backup flag
            xTempNode = xBaseNode.SelectSingleNode("Flags/Backup");
            if (xTempNode != null)
            {
                string upper = xTempNode.InnerText.ToUpper();
                // Backup and Setting are set only for 1 or for any casing of true.
                if ((upper == "1") || (upper == "TRUE")) { retVal |= EntryFlags.backup; }
            }

            // check for settings flag
            xTempNode = xBaseNode.SelectSingleNode("Flags/Setting");
            if (xTempNode != null)
            {
                string upper = xTempNode.InnerText.ToUpper();
                if ((upper == "1") || (upper == "TRUE")) { retVal |= EntryFlags.setting; }
            }

            return retVal;
        }

        /// <summary>
        /// Parse an ESI input string into an Uint16 value.
        /// </summary>
        /// <param name="str">The ESI string to parse, it's even possible to use the C prefix 0x or the ESI prefix #x</param>
        /// <param name="val">parsed value</param>
        /// <returns><c>true</c> if a uint value seem to be decoded false, parsing  not possible.</returns>
        public static bool TryGetUint16(string str, out UInt16 val)
        {
            // A null or empty string returns false with val set to 0.
            if (string.IsNullOrEmpty(str))
            {
                val = 0;
                return false;
            }

            // The 0x and #x prefixes are case-sensitive and select hex parsing; any other string
            // is parsed as decimal. Example: #x1A00 yields 6656, while 0X1A00 fails.
            if (str.StartsWith("0x"))
            {
                return UInt16.TryParse(str.Substring(2), NumberStyles.HexNumber, null, out val);
            }
            else
            {
                if (str.StartsWith("#x"))
                {
                    return UInt16.TryParse(str.Substring(2), NumberStyles.HexNumber, null, out val);
                }
                else
                {
                    return UInt16.TryParse(str, out val);
                }
            }
        }

        /// <summary>
        /// Parse an ESI input string into an Uint16 value
        /// </summary>
        /// <param name="str">The ESI string to parse, it's even possible to use the C prefix 0x or the ESI prefix #x</param>
        /// <returns>
        /// Return 0 if the string 'str' is null or Empty or parsing fails. <br/>
        /// Return parsed <see cref="UInt16"/> alue if parsing was possible.
        /// </returns>
        public static UInt16 GetUint16(string str)
        {
            // Follows the same rules as TryGetUint16, but every failure returns 0, which cannot be
            // told apart from a real 0. Example: #x10000 does not fit a UInt16 and returns 0.
            if (string.IsNullOrEmpty(str)) { return 0; }

            UInt16 val = 0;
            if (str.StartsWith("0x")) UInt16.TryParse(str.Substring(2), NumberStyles.HexNumber, null, out val);
            else if (str.StartsWith("#x")) UInt16.TryParse(str.Substring(2), NumberStyles.HexNumber, null, out val);
            else UInt16.TryParse(str, out val);

            return val;
        }
    }
}
