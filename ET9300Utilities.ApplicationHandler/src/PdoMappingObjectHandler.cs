/*
 * Generates PDO mapping objects for an object dictionary. The internal CreatePdoMappingObjects
 * gathers the mappable entries for each direction through GetProcessDataEntries.
 * CreateModulePdList and GetModuleIdx then sort them into a device list and per-module lists. Each
 * list is packed into mapping objects by the private overload, and indices in 0x1600–0x17FF (Rx)
 * and 0x1A00–0x1BFF (Tx) are assigned last. The returned objects are newly created and are not
 * added to oD.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ET9300Utilities.ApplicationHandler
{
    class PdoMappingObjectHandler
    {
        /// <summary>
        /// Serves both as the number of module slots and as the cell limit of one mapping object.
        /// It also sets the 254 * 240 bit size cap.
        /// </summary>
        private const int numOfModules = 255;

        #region Create PDO mapping objects

        /// <summary>
        /// Rx lists are built and packed first, then Tx lists. Indices are assigned only after
        /// both, because one shared stride is used for both areas.
        /// </summary>
        internal static List<ObjectInfo> CreatePdoMappingObjects(ObjectInfoCollection oD, ILogger logger, ushort profileNo, ushort objIdxOffset)
        {
            List<ObjectInfo> oiList = new List<ObjectInfo>();
            List<ObjectInfo>[] moduleRxMappingObjects = new List<ObjectInfo>[numOfModules];
            List<ObjectInfo>[] moduleTxMappingObjects = new List<ObjectInfo>[numOfModules];
            List<ObjectInfo> deviceRxMappingObjects = new List<ObjectInfo>();
            List<ObjectInfo> deviceTxMappingObjects = new List<ObjectInfo>();
            // objectIndexIncrement ends as the largest number of mapping objects that any single
            // module produced in either direction, with a minimum of 1. It is the index distance
            // between consecutive modules.
            ushort objectIndexIncrement = 1;
            List<EntryInfo>[] moduleListEntriesRxPdo = new List<EntryInfo>[numOfModules];
            List<EntryInfo> deviceListEntriesRxPdo = null;
            CreateModulePdList(oD, ref moduleListEntriesRxPdo, ref deviceListEntriesRxPdo, "RxPdo", profileNo, objIdxOffset, logger);
            deviceRxMappingObjects = CreatePdoMappingObjects(deviceListEntriesRxPdo, "RxPdo", logger);
            for (int moduleId = 0; moduleId < moduleListEntriesRxPdo.Length; moduleId++)
            {
                // A null module list, meaning a module with no entries, comes back as an empty
                // list, so every slot of the result arrays can be iterated.
                moduleRxMappingObjects[moduleId] = CreatePdoMappingObjects(moduleListEntriesRxPdo[moduleId], "RxPdo", logger);
                if (moduleRxMappingObjects[moduleId].Count > objectIndexIncrement)
                    objectIndexIncrement = (UInt16)moduleRxMappingObjects[moduleId].Count;
            }

            List<EntryInfo>[] moduleListEntriesTxPdo = new List<EntryInfo>[numOfModules];
            List<EntryInfo> deviceListEntriesTxPdo = null;
            CreateModulePdList(oD, ref moduleListEntriesTxPdo, ref deviceListEntriesTxPdo, "TxPdo", profileNo, objIdxOffset, logger);
            deviceTxMappingObjects = CreatePdoMappingObjects(deviceListEntriesTxPdo, "TxPdo", logger);
            for (int moduleId = 0; moduleId < moduleListEntriesTxPdo.Length; moduleId++)
            {
                moduleTxMappingObjects[moduleId] = CreatePdoMappingObjects(moduleListEntriesTxPdo[moduleId], "TxPdo", logger);
                if (moduleTxMappingObjects[moduleId].Count > objectIndexIncrement)
                    objectIndexIncrement = (UInt16)moduleTxMappingObjects[moduleId].Count;
            }

            for (int moduleId = 0; moduleId < moduleRxMappingObjects.Length; moduleId++)
            {
                // With stride 2, module 0 takes 0x1600 and 0x1601 and module 1 starts at 0x1602.
                // [PDO_CNT] becomes the decimal offset from 0x1600, here 0, 1 and 2.
                UInt16 rxModuleIndexStart = (UInt16)(0x1600 + (moduleId * objectIndexIncrement));
                foreach (ObjectInfo oi in moduleRxMappingObjects[moduleId])
                {
                    // Going past 0x17FF stops only the current module. The outer loop continues,
                    // so every later module with objects logs the message again.
                    if (rxModuleIndexStart > 0x17FF)
                    {
                        if (null != logger)
                            logger.NewMessage("Failed to add PDO mapping objects the last index (0x17FF) was reached.");
                        break;
                    }
                    oi.Index = rxModuleIndexStart;
                    if (oi.IsNameDefined)
                        oi.Name = oi.Name.Replace("[PDO_CNT]", (rxModuleIndexStart - 0x1600).ToString());
                    oiList.Add(oi);
                    rxModuleIndexStart++;
                }    
            }
            // Only the first device-level mapping object is placed, at the fixed last index
            // 0x17FF. Its [PDO_CNT] becomes "511", the decimal form of 0x1ff.
            if (deviceRxMappingObjects.Count > 0)
            {
                deviceRxMappingObjects[0].Index = 0x17FF;
                if (deviceRxMappingObjects[0].IsNameDefined)
                    deviceRxMappingObjects[0].Name = deviceRxMappingObjects[0].Name.Replace("[PDO_CNT]", 0x1ff.ToString());
                oiList.Add(deviceRxMappingObjects[0]);
            }

            for (int moduleId = 0; moduleId < moduleTxMappingObjects.Length; moduleId++)
            {
                // Same layout as the Rx loop, but based at 0x1A00, limited by 0x1BFF and using the
                // same stride.
                UInt16 txModuleIndexStart = (UInt16)(0x1A00 + (moduleId * objectIndexIncrement));
                foreach (ObjectInfo oi in moduleTxMappingObjects[moduleId])
                {
                    if (txModuleIndexStart > 0x1BFF)
                    {
                        if (null != logger)
                            logger.NewMessage("Failed to add PDO mapping objects the last index (0x1BFF) was reached.");
                        break;
                    }
                    oi.Index = txModuleIndexStart;
                    if (oi.IsNameDefined)
                        oi.Name = oi.Name.Replace("[PDO_CNT]", (txModuleIndexStart - 0x1A00).ToString());
                    oiList.Add(oi);
                    txModuleIndexStart++;
                }
            }
            if (deviceTxMappingObjects.Count > 0)
            {
                deviceTxMappingObjects[0].Index = 0x1BFF;
                if (deviceTxMappingObjects[0].IsNameDefined)
                    deviceTxMappingObjects[0].Name = deviceTxMappingObjects[0].Name.Replace("[PDO_CNT]", 0x1ff.ToString());
                oiList.Add(deviceTxMappingObjects[0]);
            }

            return oiList;
        }

        /// <summary>
        /// Index 1 is a placeholder that the caller overwrites, and subindex 0 is the only entry
        /// added here. The name is derived from the first mapped entry's object, or else is a
        /// generic name whose [PDO_CNT] is filled in once the index is known.
        /// </summary>
        private static ObjectInfo CreateDummyPdoMapObject(EntryInfo mapentry, string rxtxPdo)
        {
            ObjectInfo oi = new ObjectInfo();
            oi.Index = 1;
            oi.ReqObjectCode = ObjectCode.Record;
            EntryInfo ei = new EntryInfo(oi);
            ei.Subindex = 0;
            ei.Flags = EntryFlags.ronly;
            oi.AddEntry(ei);

            if (mapentry.Object.IsNameDefined)
            {
                oi.Name = string.Format("{0} process data mapping", mapentry.Object.Name);
            }
            else if (rxtxPdo == "RxPdo")
            {
                oi.Name = "Output mapping [PDO_CNT]";
            }
            else if (rxtxPdo == "TxPdo")
            {
                oi.Name = "Input mapping [PDO_CNT]";
            }
            else
            {
                oi.Name = rxtxPdo + " mapping [PDO_CNT]";
            }
            return oi;
        }

        /// <summary>
        /// Packs entries, in order, into mapping objects of at most 255 cells. Each cell is a
        /// 32-bit read-only subindex that describes a reference or padding. A null or empty list
        /// gives an empty result. Otherwise the last object is always appended, so even if every
        /// entry is skipped the result holds one object with only subindex 0.
        /// </summary>
        private static List<ObjectInfo> CreatePdoMappingObjects(List<EntryInfo> entries, string rxtxPdo, ILogger logger)
        {
            List<ObjectInfo> pdoMapList = new List<ObjectInfo>();

            if ((null == entries) || (entries.Count == 0))
                return pdoMapList;

            ObjectInfo curPdoMapObject = CreateDummyPdoMapObject(entries[0], rxtxPdo);
            // lastObjIdx is the source object of the previous entry, used to detect mixing.
            // lastEntryAutoIdx is the next subindex to hand out, and deviceEntryCount is the
            // rollback point when an oversized entry does not fit.
            UInt16 lastObjIdx = 0;
            UInt16 lastEntryAutoIdx = 1;
            bool pdoMappingFailed = false;
            UInt16 deviceEntryCount = 0;
            
            foreach (EntryInfo e in entries)
            {
                // Entries larger than 254 * 240 = 60960 bits are rejected before any cell is
                // written.
                if (e.Bitlength > (numOfModules - 1) * 240)
                {
                    if (null != logger)
                    {
                        logger.NewMessage(
                            MessageType.Error,
                            "0x" + e.Object.Index.ToString("X") + "." + e.Subindex.ToString() +
                            " cannot be referenced (the bitlength '" + e.Bitlength +
                            "' is too large for one PDO mapping object)");
                    }
                    continue;
                }

                // if cur PdoMapObject is going to be to large, start a new one
                bool startNewMapObject = false;
                if (curPdoMapObject.Entries.NumEntries > 0)
                {
                    // numPadEntries estimates how many cells the entry needs: 2 for exactly 240
                    // bits, 1 for up to 248, else Bitlength / 248 + 1, so 500 bits gives 3. When
                    // no room is left it stays at 255, which always forces a new object.
                    int decrEntriesCnt = numOfModules - curPdoMapObject.Entries.NumEntries; 
                    int numPadEntries = numOfModules;
                    if (decrEntriesCnt > 0)
                    {
                        if (e.Bitlength == 240)
                        {
                            numPadEntries = 2;
                        }
                        else if (e.Bitlength <= 248)
                        {
                            numPadEntries = 1;
                        }
                        else
                        {
                            numPadEntries = (e.Bitlength / 248) + 1;
                        }
                    }
                    
                    startNewMapObject = (numPadEntries > decrEntriesCnt);
                }

                if (startNewMapObject)
                {
                    pdoMapList.Add(curPdoMapObject);
                    curPdoMapObject = CreateDummyPdoMapObject(e, rxtxPdo);
                    lastObjIdx = 0;
                    lastEntryAutoIdx = 1;
                }

                // When entries from two different source objects share one mapping object, its
                // derived name is replaced by the generic one. lastObjIdx is 0 right after a new
                // object starts, so the first entry never triggers this.
                if (lastObjIdx > 0)
                {
                    if (lastObjIdx != e.Object.Index)
                    {
                        if (rxtxPdo == "RxPdo")
                        {
                            curPdoMapObject.Name = "Output mapping [PDO_CNT]";
                        }
                        else if (rxtxPdo == "TxPdo")
                        {
                            curPdoMapObject.Name = "Input mapping [PDO_CNT]";
                        }
                        else
                        {
                            curPdoMapObject.Name = rxtxPdo + " mapping [PDO_CNT]";
                        }
                    }
                }

                lastObjIdx = e.Object.Index;
                // Number of cells already in the object before this entry, which is where a failed
                // oversized entry is cut back to.
                deviceEntryCount = (UInt16)(lastEntryAutoIdx - 1); // if the mapping fails -> delete from there (after while-loop)
                
                EntryInfo newPdoMapEntry = new EntryInfo(curPdoMapObject);
                newPdoMapEntry.DataTypeId = 0x7;
                newPdoMapEntry.Bitlength = 32;
                newPdoMapEntry.Flags = EntryFlags.ronly;
                newPdoMapEntry.Subindex = lastEntryAutoIdx;
                
                // max mappingsize for 1 cell = 240 bit
                int mapSizeInBit = e.Bitlength;
                // One cell covers up to 248 bits. Anything longer starts with a 240-bit cell and
                // continues in the loop below.
                if (e.Bitlength > 248)
                {
                    mapSizeInBit = 240;
                }
                
                // Before uintSwap the layout is index in bits 31–16, subindex in bits 15–8 and bit
                // length in bits 7–0, so 0x6000.1 of 16 bits gives 0x60000110. An entry with
                // DataTypeId 0 is padding and carries only the length, e.g. 8 bits gives
                // 0x00000008.
                UInt32 cellData = 0;
                if (e.DataTypeId != 0)
                {
                    cellData = e.Object.Index;
                    cellData <<= 8;
                    cellData |= e.Subindex;
                    cellData <<= 8;
                    newPdoMapEntry.Comment = "Reference to 0x" + e.Object.Index.ToString("X") + "." + e.Subindex.ToString();
                }
                else
                {
                    newPdoMapEntry.Comment = "Padding entry (" + mapSizeInBit + "Bit)";
                }
                cellData |= (UInt32)(mapSizeInBit & 0xFF);
                cellData = BaseDataTypeHandler.uintSwap(cellData);
                newPdoMapEntry.DefaultData = cellData.ToString("X").PadLeft(8, '0');
                curPdoMapObject.AddEntry(newPdoMapEntry);
                lastEntryAutoIdx++;

                if (e.Bitlength > 248)
                {
                    // The remainder after the first 240 bits is split into 240-bit cells plus one
                    // final shorter cell, so 500 bits become 240, 240 and 20. Continuation cells
                    // hold only a bit count, with no index or subindex.
                    mapSizeInBit = e.Bitlength - 240;
                    while (mapSizeInBit >= 0)
                    {
                        cellData = 240;
                        if (mapSizeInBit > 240)
                        {
                            mapSizeInBit -= 240;
                        }
                        else
                        {
                            cellData = (UInt32)mapSizeInBit;
                            mapSizeInBit = 0;
                        }
                        cellData = BaseDataTypeHandler.uintSwap(cellData);

                        // max 255 cells per object
                        if (curPdoMapObject.Entries.NumEntries == numOfModules)
                        {
                            // Reaching the limit partway through an entry abandons that entry
                            // rather than splitting it across two objects.
                            pdoMappingFailed = true;
                            break;
                        }
                        
                        newPdoMapEntry = new EntryInfo(curPdoMapObject);
                        newPdoMapEntry.DataTypeId = 0x7;
                        newPdoMapEntry.Bitlength = 32;
                        newPdoMapEntry.Flags = EntryFlags.ronly;
                        newPdoMapEntry.Subindex = lastEntryAutoIdx;
                        newPdoMapEntry.Comment = "Following bits for 0x" + e.Object.Index.ToString("X") + "." + e.Subindex.ToString();
                        newPdoMapEntry.DefaultData = cellData.ToString("X").PadLeft(8, '0');
                        curPdoMapObject.AddEntry(newPdoMapEntry);
                        lastEntryAutoIdx++;

                        // The cell that took the remainder is the last one.
                        if (mapSizeInBit == 0)
                        {
                            mapSizeInBit = -1;
                        }
                    }
                    if (pdoMappingFailed)
                    {
                        if (null != logger)
                            logger.NewMessage(MessageType.Error, string.Format("Failed to map 0x{0:X}.{1}", e.Object.Index, e.Subindex));
                        // The object is trimmed back to deviceEntryCount cells after subindex 0,
                        // and the subindex counter is reset to the next one.
                        lastEntryAutoIdx = (UInt16)(deviceEntryCount + 1);
                        while (deviceEntryCount < curPdoMapObject.Entries.NumEntries)
                        {
                            curPdoMapObject.Entries.RemoveAt(curPdoMapObject.Entries.Count - 1);
                        }
                        pdoMappingFailed = false;
                    }
                    else
                    {
                        deviceEntryCount = lastEntryAutoIdx;
                    }
                }
            }
            pdoMapList.Add(curPdoMapObject);
        
            return pdoMapList;
        }

        /// <summary>
        /// Entries with a negative module index go to deviceEntries, which is created on first use
        /// and left null when there are none. Module indices of 255 or more are logged and dropped.
        /// A slot in moduleListEntries is likewise created only for a module that has entries.
        /// </summary>
        private static void CreateModulePdList(ObjectInfoCollection oD, ref List<EntryInfo>[] moduleListEntries, ref List<EntryInfo> deviceEntries, string rxtxPdo, ushort profileNo, ushort objIdxOffset, ILogger logger)
        {
            // Only profile 5001 also takes every entry of 0x6000–0x6FFF or 0x7000–0x7FFF
            // regardless of its mapping flag; see GetProcessDataEntries.
            List<EntryInfo> procEntries = GetProcessDataEntries(oD, rxtxPdo, profileNo == 5001);
            foreach (EntryInfo e in procEntries)
            {
                Int16 moduleIdx = GetModuleIdx(profileNo, e.Object.Index, objIdxOffset);
                if (moduleIdx < 0) // Entry belongs to device
                {
                    if (null == deviceEntries)
                        deviceEntries = new List<EntryInfo>();
                    deviceEntries.Add(e);
                }
                else if (moduleIdx >= moduleListEntries.Length)
                {
                    if (null != logger)
                        logger.NewMessage(MessageType.Error, string.Format("The evaluated module index 0x{0:X} for object 0x{1:X} is not valid", moduleIdx, e.Object.Index));
                }
                else
                {
                    if (null == moduleListEntries[moduleIdx])
                        moduleListEntries[moduleIdx] = new List<EntryInfo>();
                    moduleListEntries[moduleIdx].Add(e);
                }
            }
        }

        /// <summary>
        /// Reduces an object index to a module number. Indices outside 0x2000–0xF000, and profiles
        /// other than 5001, 5003 and 402, give -1, meaning the entry belongs to the device.
        /// Otherwise the area base is subtracted and the rest divided by ObjIdxOffset, so profile
        /// 5001 with offset 0x10 maps 0x6020 to 0x20 / 0x10 = 2. ObjIdxOffset must be non-zero, or
        /// the division throws DivideByZeroException.
        /// </summary>
        private static Int16 GetModuleIdx(UInt16 ProfileNo, UInt16 ObjIdx, UInt16 ObjIdxOffset)
        {
            // Limit parsing to supported objects
            if ((ObjIdx < 0x2000) || (ObjIdx > 0xF000))
            {
                return -1;
            }

            // For 5001 and 5003, 0x2000–0x5FFF is one area and each 0x1000 block from 0x6000 to
            // 0xBFFF restarts at 0. From 0xC000 up the index is kept whole, so 0xF000 with offset
            // 0x10 gives 0xF00, which CreateModulePdList rejects. For 402, 0x2000–0x5FFF and
            // 0x6000–0xDFFF are rebased.
            if ((ProfileNo == 5001) ||
                (ProfileNo == 5003))
            {
                // Recalculate index for index offset calculation
                if (ObjIdx < 0x6000)                                // 0x2000 - 0x5FFF
                    ObjIdx -= 0x2000;
                else if (ObjIdx < 0x7000)                           // 0x6000 - 0x6FFF
                    ObjIdx -= 0x6000;
                else if (ObjIdx < 0x8000)                           // 0x7000 - 0x7FFF
                    ObjIdx -= 0x7000;
                else if (ObjIdx < 0x9000)                           // 0x8000 - 0x8FFF
                    ObjIdx = (UInt16)(ObjIdx - 0x8000);
                else if (ObjIdx < 0xA000)                           // 0x9000 - 0x9FFF
                    ObjIdx -= 0x9000;
                else if (ObjIdx < 0xB000)                           // 0xA000 - 0xAFFF
                    ObjIdx -= 0xA000;
                else if (ObjIdx < 0xC000)                           // 0xB000 - 0xBFFF
                    ObjIdx -= 0xB000;
            }
            else if (ProfileNo == 402)
            {
                // Recalculate index for index offset calculation
                if (ObjIdx < 0x6000)
                    ObjIdx -= 0x2000;
                else if (ObjIdx < 0xE000)
                    ObjIdx -= 0x6000;
            }
            else
            {
                return -1;
            }

            return (Int16)(ObjIdx / ObjIdxOffset);
        }

        /// <summary>
        /// Collects entries that have a non-zero bit length and are either a subindex above 0 or
        /// any entry of a Variable object, and that carry the direction's mapping flag. With
        /// is5001, such entries in 0x7000–0x7FFF (Rx) or 0x6000–0x6FFF (Tx) are taken even without
        /// the flag. Any direction other than "RxPdo" or "TxPdo" gives an empty list. The order
        /// follows the iteration order of OD.
        /// </summary>
        private static List<EntryInfo> GetProcessDataEntries(ObjectInfoCollection OD, string rxtxPdo, bool is5001)
        {
            UInt16 manModuleStartRange = 0;
            UInt16 manModuleEndRange = 0;
            EntryFlags mappingFlag;
            List<EntryInfo> procDataList = new List<EntryInfo>();

            if (rxtxPdo == "RxPdo")
            {
                mappingFlag = EntryFlags.mapRxPDO;
                if (is5001)
                {
                    manModuleStartRange = 0x7000;
                    manModuleEndRange = 0x7FFF;
                }
            }
            else if (rxtxPdo == "TxPdo")
            {
                mappingFlag = EntryFlags.mapTxPDO;
                if (is5001)
                {
                    manModuleStartRange = 0x6000;
                    manModuleEndRange = 0x6FFF;
                }
            }
            else
            {
                return procDataList;
            }

            foreach (ObjectInfo oi in OD)
            {
                foreach (EntryInfo ei in oi.Entries)
                {
                    if ((ei.Subindex != 0) || (oi.ObjCode == ObjectCode.Variable))
                    {
                        if (ei.Bitlength != 0)
                        {
                            if (ei.Flags.HasFlag(mappingFlag))
                            {
                                procDataList.Add(ei);
                            }
                            else if (is5001 && (oi.Index >= manModuleStartRange) && (oi.Index <= manModuleEndRange))
                            {
                                procDataList.Add(ei);
                            }
                        }
                    }
                }
            }
            return procDataList;
        }
        #endregion
    }
}
