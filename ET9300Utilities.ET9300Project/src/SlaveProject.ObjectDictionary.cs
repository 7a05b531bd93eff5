/*
 * Builds the slave's object dictionary from the SlaveSettings values in a single pass. It first
 * reads the device and module profile from the 0x1000 setting. It then adds the communication
 * objects, whose presence depends on settings such as mailbox, backup, diagnosis, controller type
 * and process data sizes. At most one application block follows, tried in this order: EL9800,
 * CiA402, sample, sample interface and test application; if none is set, objects are merged from
 * the Applications entry named by SelectedApplication. Finally, the PDO assign objects are
 * re-indexed when no mailbox is configured, and objects parsed from user ESI fragments are merged
 * in, while matching fragments are removed from _EsiFragments as a side effect of every call.
 */
namespace ET9300Utilities.ET9300Project
{
  using ET9300Utilities.ApplicationHandler;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Xml;

  /// <summary>
  /// Derived ET9000 xml project Slave including handling of object dictionary
  /// </summary>
  public partial class SlaveProject : AdminInstanceCheck
  {
    #region [--- Methods ---]
    /// <summary>
    /// Get the object dictionary of the slave
    /// </summary>
    /// <returns>Return a copy of the slave object dictionary</returns>
    public ObjectInfoCollection GetObjectDictionary()
    {
      // create an object dictionary depending on the variant
      ObjectInfoCollection rObjectDictionary = new ObjectInfoCollection();

      // The 32-bit value of the DeviceProfile0x1000 setting has two uses: its two halves set the
      // profile fields below, and it is read again later as the default of object 0x1000.
      // Convert.ToUInt32 accepts numbers or decimal strings; non-numeric text throws
      // FormatException and negative or too-large values throw OverflowException, which aborts the
      // whole build.
      uint uiDeviceProfile = Convert.ToUInt32(SlaveSettings[SettingNames.DeviceProfile0x1000].FormattedValue);

      // Only a nonzero half overwrites the value the collection starts with. Example: a setting of
      // 0x00030ABC gives DeviceProfile 0x0ABC and ModuleProfile 0x0003, while 0x00000ABC leaves
      // ModuleProfile as ObjectInfoCollection initialised it.
      if ((ushort)(uiDeviceProfile & 0xffff) > 0)
      {
        // The cast to ushort is safe after the mask, because the masked value never exceeds
        // 0xFFFF.
        rObjectDictionary.DeviceProfile = (ushort)(uiDeviceProfile & 0xffff);
      }

      // Shifting right by 16 brings bits 16 to 31 down to the low half, so 0x00030ABC yields 3 for
      // the module profile.
      if ((ushort)((uiDeviceProfile >> 16) & 0xffff) > 0)
      {
        rObjectDictionary.ModuleProfile = (ushort)((uiDeviceProfile >> 16) & 0xffff);
      }

      // This compares DeviceProfile after the assignment above, so it matches only when the low
      // half of the setting is 5001 (0x1389). Any other profile keeps the increments the
      // collection starts with. A selected application later in this method can overwrite both
      // increments again.
      if (rObjectDictionary.DeviceProfile == 5001)
      {
        rObjectDictionary.ObjectIndexIncrement = 0x10;
        rObjectDictionary.PdoMappingObjectIndexIncrement = 0x01;
      }

      // These three locals are reused by every object block below. Each block assigns a fresh
      // ObjectInfo and EntryInfo before filling them, so no instance is shared between two
      // objects. DataType holds the type string from which BaseDataTypeHandler derives the type id
      // and the bit length.
      ObjectInfo oiObject = null;
      EntryInfo eiEntry = null;
      string DataType = string.Empty;
      
      // Object 0x1000 is built with the variable-object constructor, which takes index, name,
      // type, flags and default in one call. The default is the full 32-bit setting passed through
      // uintSwap and formatted with "X". That format writes uppercase hex without leading zeros,
      // so the string can be shorter than eight digits.
      rObjectDictionary.Add(new ObjectInfo(0x1000, "Device type", "UINT32", EntryFlags.Read, BaseDataTypeHandler.uintSwap(Convert.ToUInt32(SlaveSettings[SettingNames.DeviceProfile0x1000].FormattedValue)).ToString("X")));
      
      // Error register 0x1001 is built field by field. The type id and the bit length are both
      // derived from the same DataType string, so changing the type in one place keeps them
      // consistent.
      oiObject = new ObjectInfo();
      eiEntry = new EntryInfo(oiObject);
      oiObject.Index = 0x1001;
      oiObject.ReqObjectCode = ObjectCode.Variable;
      oiObject.Name = "Error register";
      eiEntry.Subindex = 0;
      DataType = "UINT8";
      eiEntry.DataTypeId = BaseDataTypeHandler.GetDataTypeID(DataType);
      eiEntry.Bitlength = BaseDataTypeHandler.GetBitLength(DataType);
      // DefaultData is a hex string; two digits match the one-byte UINT8 type.
      eiEntry.DefaultData = "00";
      eiEntry.Flags = EntryFlags.Read;
      // The entry is created with its parent object and then also registered through AddEntry;
      // both steps are needed for every field-by-field object in this method.
      oiObject.AddEntry(eiEntry);
      // The finished object is added only after its entry is complete.
      rObjectDictionary.Add(oiObject);

      oiObject = new ObjectInfo();
      eiEntry = new EntryInfo(oiObject);
      oiObject.Index = 0x1008;
      oiObject.ReqObjectCode = ObjectCode.Variable;
      oiObject.Name = "Device name";
      eiEntry.Subindex = 0;
      // The string type is sized to the current setting: a device name "ABCD" yields STRING(4),
      // and GetBitLength receives that sized type. An empty name gives STRING(0). If
      // FormattedValue is not a string, the as-cast returns null and .Length throws
      // NullReferenceException.
      DataType = string.Format("STRING({0})", (SlaveSettings[SettingNames.DeviceName].FormattedValue as string).Length);
      eiEntry.DataTypeId = BaseDataTypeHandler.GetDataTypeID(DataType);
      eiEntry.Bitlength = BaseDataTypeHandler.GetBitLength(DataType);
      // GetAsciiString turns the same setting text into the default data, so the declared length
      // and the default both come from the one setting value.
      eiEntry.DefaultData = BaseDataTypeHandler.GetAsciiString(SlaveSettings[SettingNames.DeviceName].FormattedValue as string);
      eiEntry.Flags = EntryFlags.Read;
      oiObject.AddEntry(eiEntry);
      // The device name object is read-only; its length changes whenever the DeviceName setting
      // changes, so two calls can give different bit lengths.
      rObjectDictionary.Add(oiObject);

      oiObject = new ObjectInfo();
      eiEntry = new EntryInfo(oiObject);
      oiObject.Index = 0x1009;
      oiObject.ReqObjectCode = ObjectCode.Variable;
      oiObject.Name = "Hardware version";
      eiEntry.Subindex = 0;
      // Hardware version follows the same sizing rule as the device name: STRING(n), with n taken
      // from the setting's current length.
      DataType = string.Format("STRING({0})", (SlaveSettings[SettingNames.HardwareVersion].FormattedValue as string).Length);
      eiEntry.DataTypeId = BaseDataTypeHandler.GetDataTypeID(DataType);
      eiEntry.Bitlength = BaseDataTypeHandler.GetBitLength(DataType);
      eiEntry.DefaultData = BaseDataTypeHandler.GetAsciiString(SlaveSettings[SettingNames.HardwareVersion].FormattedValue as string);
      eiEntry.Flags = EntryFlags.Read;
      oiObject.AddEntry(eiEntry);
      rObjectDictionary.Add(oiObject);

      oiObject = new ObjectInfo();
      eiEntry = new EntryInfo(oiObject);
      oiObject.Index = 0x100A;
      oiObject.ReqObjectCode = ObjectCode.Variable;
      oiObject.Name = "Software version";
      eiEntry.Subindex = 0;
      // Software version is sized the same way; all three string objects 0x1008 to 0x100A have one
      // subindex-0 entry and are read-only.
      DataType = string.Format("STRING({0})", (SlaveSettings[SettingNames.SoftwareVersion].FormattedValue as string).Length);
      eiEntry.DataTypeId = BaseDataTypeHandler.GetDataTypeID(DataType);
      eiEntry.Bitlength = BaseDataTypeHandler.GetBitLength(DataType);
      eiEntry.DefaultData = BaseDataTypeHandler.GetAsciiString(SlaveSettings[SettingNames.SoftwareVersion].FormattedValue as string);
      eiEntry.Flags = EntryFlags.Read;
      oiObject.AddEntry(eiEntry);
      rObjectDictionary.Add(oiObject);

      // Sync manager type 0x1C00 is an array whose subindices are counted by cSubindex, so they
      // stay consecutive. With mailbox support the entries are 1→"01", 2→"02", 3→"03", 4→"04".
      // Without it only two entries exist, 1→"03" and 2→"04", because the default values are fixed
      // while the subindex counter starts at 1 either way.
      oiObject = new ObjectInfo(0x1C00, "Sync manager type", ObjectCode.Array);
      byte cSubindex = 0x01;
      // add only sub index 01 and 02 for mailbox if enabled
      if (Convert.ToBoolean(SlaveSettings[SettingNames.MailboxSupported].FormattedValue))
      {
        // This object adds its entries straight to the Entries list instead of calling AddEntry,
        // as the other objects in this method do.
        oiObject.Entries.Add(new EntryInfo(oiObject, cSubindex, null, "UINT8", EntryFlags.Read, "01"));
        cSubindex++;
        oiObject.Entries.Add(new EntryInfo(oiObject, cSubindex, null, "UINT8", EntryFlags.Read, "02"));
        cSubindex++;
      }
      
      // add sub index for outputs and inputs
      oiObject.Entries.Add(new EntryInfo(oiObject, cSubindex, null, "UINT8", EntryFlags.Read, "03"));
      // cSubindex is advanced between the last two entries, so they always follow the mailbox
      // entries directly, or start at 1 when there are none.
      cSubindex++;
      oiObject.Entries.Add(new EntryInfo(oiObject, cSubindex, null, "UINT8", EntryFlags.Read, "04"));

      // The array object is added only once all its entries exist.
      rObjectDictionary.Add(oiObject);

      oiObject = new ObjectInfo();

      // Identity 0x1018 is a record with four UINT32 entries at subindices 1 to 4. Each entry is
      // read-only and takes its default from a separate setting.
      oiObject.Index = 0x1018;
      oiObject.ReqObjectCode = ObjectCode.Record;
      oiObject.Name = "Identity";

      eiEntry = new EntryInfo(oiObject);
      eiEntry.Name = "Vendor ID";
      eiEntry.Subindex = 0x01;
      DataType = "UINT32";
      eiEntry.DataTypeId = BaseDataTypeHandler.GetDataTypeID(DataType);
      eiEntry.Bitlength = BaseDataTypeHandler.GetBitLength(DataType);
      // Each identity default is the setting converted to UInt32, passed through uintSwap and
      // written as uppercase hex without padding. A setting that is not numeric throws at
      // Convert.ToUInt32 and aborts the whole build.
      eiEntry.DefaultData = BaseDataTypeHandler.uintSwap(Convert.ToUInt32(SlaveSettings[SettingNames.VendorID].FormattedValue)).ToString("X");
      eiEntry.Flags = EntryFlags.Read;
      oiObject.AddEntry(eiEntry);

      eiEntry = new EntryInfo(oiObject);
      eiEntry.Name = "Product code";
      eiEntry.Subindex = 0x02;
      DataType = "UINT32";
      eiEntry.DataTypeId = BaseDataTypeHandler.GetDataTypeID(DataType);
      eiEntry.Bitlength = BaseDataTypeHandler.GetBitLength(DataType);
      // The product code uses the same conversion chain as the vendor id, taking the ProductCode
      // setting.
      eiEntry.DefaultData = BaseDataTypeHandler.uintSwap(Convert.ToUInt32(SlaveSettings[SettingNames.ProductCode].FormattedValue)).ToString("X");
      eiEntry.Flags = EntryFlags.Read;
      oiObject.AddEntry(eiEntry);

      eiEntry = new EntryInfo(oiObject);
      eiEntry.Name = "Revision";
      eiEntry.Subindex = 0x03;
      DataType = "UINT32";
      eiEntry.DataTypeId = BaseDataTypeHandler.GetDataTypeID(DataType);
      eiEntry.Bitlength = BaseDataTypeHandler.GetBitLength(DataType);
      // The revision uses the same conversion chain, taking the RevisionNumber setting.
      eiEntry.DefaultData = BaseDataTypeHandler.uintSwap(Convert.ToUInt32(SlaveSettings[SettingNames.RevisionNumber].FormattedValue)).ToString("X");
      eiEntry.Flags = EntryFlags.Read;
      oiObject.AddEntry(eiEntry);

      eiEntry = new EntryInfo(oiObject);
      eiEntry.Name = "Serial number";
      eiEntry.Subindex = 0x04;
      DataType = "UINT32";
      eiEntry.DataTypeId = BaseDataTypeHandler.GetDataTypeID(DataType);
      eiEntry.Bitlength = BaseDataTypeHandler.GetBitLength(DataType);
      // The serial number uses the same conversion chain, taking the SerialNumber setting.
      eiEntry.DefaultData = BaseDataTypeHandler.uintSwap(Convert.ToUInt32(SlaveSettings[SettingNames.SerialNumber].FormattedValue)).ToString("X");
      eiEntry.Flags = EntryFlags.Read;
      oiObject.AddEntry(eiEntry);
      
      // Identity is always added, whatever the other settings are.
      rObjectDictionary.Add(oiObject);

      // check if store params is supported
      if (Convert.ToBoolean(SlaveSettings[SettingNames.BackupSupported].FormattedValue))
      {
        // Store parameters 0x1010 gets one readable and writable UINT32 entry at subindex 1. No
        // DefaultData is assigned, so the entry keeps whatever EntryInfo starts with.
        oiObject = new ObjectInfo();
        oiObject.Index = 0x1010;
        oiObject.ReqObjectCode = ObjectCode.Array;
        oiObject.Name = "Store parameters";
        eiEntry = new EntryInfo(oiObject);
        eiEntry.Subindex = 0x01;
        DataType = "UINT32";
        eiEntry.DataTypeId = BaseDataTypeHandler.GetDataTypeID(DataType);
        eiEntry.Bitlength = BaseDataTypeHandler.GetBitLength(DataType);
        eiEntry.Flags = (EntryFlags.Write | EntryFlags.Read);
        oiObject.AddEntry(eiEntry);
        // Objects 0x1010, 0x1011 and 0x10F0 are added together or not at all, depending on the
        // BackupSupported setting read through Convert.ToBoolean.
        rObjectDictionary.Add(oiObject);

        oiObject = new ObjectInfo();
        oiObject.Index = 0x1011;
        oiObject.ReqObjectCode = ObjectCode.Array;
        // Restore default parameters 0x1011 has the same shape as 0x1010: one read-write UINT32 at
        // subindex 1 with no default.
        oiObject.Name = "Restore default parameters";
        eiEntry = new EntryInfo(oiObject);
        eiEntry.Subindex = 0x01;
        DataType = "UINT32";
        eiEntry.DataTypeId = BaseDataTypeHandler.GetDataTypeID(DataType);
        eiEntry.Bitlength = BaseDataTypeHandler.GetBitLength(DataType);
        eiEntry.Flags = (EntryFlags.Write | EntryFlags.Read);
        oiObject.AddEntry(eiEntry);
        rObjectDictionary.Add(oiObject);

        // Backup parameter handling 0x10F0 holds one read-only checksum entry at subindex 1, with
        // a default of eight zero hex digits.
        oiObject = new ObjectInfo(0x10F0, "Backup parameter handling", ObjectCode.Record);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Checksum", "UINT32", EntryFlags.Read, "00000000"));
        rObjectDictionary.Add(oiObject);
      }
      
      // Error settings 0x10F1 is added unless PIC18uController is true. Convert.ToBoolean also
      // accepts the strings "True" and "False", so this setting may be stored as text.
      if (!Convert.ToBoolean(SlaveSettings[SettingNames.PIC18uController].FormattedValue))
      {
        oiObject = new ObjectInfo();
        oiObject.Index = 0x10F1;
        oiObject.ReqObjectCode = ObjectCode.Record;
        oiObject.Name = "Error Settings";
        eiEntry = new EntryInfo(oiObject);
        eiEntry.Name = "Local Error Reaction";
        eiEntry.Subindex = 0x01;
        DataType = "UINT32";
        eiEntry.DataTypeId = BaseDataTypeHandler.GetDataTypeID(DataType);
        eiEntry.Bitlength = BaseDataTypeHandler.GetBitLength(DataType);
        // The defaults are fixed hex strings as wide as their types: eight digits for the UINT32
        // entry and four for the UINT16 entry below.
        eiEntry.DefaultData = "01000000";
        eiEntry.Flags = (EntryFlags.Write | EntryFlags.Read);
        oiObject.AddEntry(eiEntry);

        eiEntry = new EntryInfo(oiObject);
        eiEntry.Name = "Sync Error Counter Limit";
        eiEntry.Subindex = 0x02;
        DataType = "UINT16";
        eiEntry.DataTypeId = BaseDataTypeHandler.GetDataTypeID(DataType);
        eiEntry.Bitlength = BaseDataTypeHandler.GetBitLength(DataType);
        eiEntry.DefaultData = "0400";
        eiEntry.Flags = (EntryFlags.Write | EntryFlags.Read);
        oiObject.AddEntry(eiEntry);
        
        // Both entries of 0x10F1 are writable; the object is added only after the second entry.
        rObjectDictionary.Add(oiObject);
      }

      // Here the setting is unboxed with a direct (bool) cast instead of Convert.ToBoolean, so
      // FormattedValue must hold a bool. A string throws InvalidCastException and null throws
      // NullReferenceException.
      if ((bool)SlaveSettings[SettingNames.DiagnosisSupported].FormattedValue)
      {
        oiObject = new ObjectInfo();
        oiObject.Index = 0x10F3;
        oiObject.ReqObjectCode = ObjectCode.Record;
        oiObject.Name = "Diagnosis History";
        // (byte) is an unboxing cast, so MaxDiagMessages must be stored as a byte; a boxed int
        // throws InvalidCastException. ToString("X") adds no padding: 20 becomes "14" and 5
        // becomes "5".
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Maximum Messages", "UINT8", EntryFlags.Read, ((byte)SlaveSettings[SettingNames.MaxDiagMessages].FormattedValue).ToString("X")));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "Newest Message", "UINT8", EntryFlags.Read, "00"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x03, "Newest Acknowledged Message", "UINT8", (EntryFlags.Write | EntryFlags.Read), "00"));
        // Subindex 4 is the only entry of this object flagged ReadPdo. Subindices 3 and 5 are the
        // writable ones, and subindex 1 is the only default taken from settings.
        oiObject.AddEntry(new EntryInfo(oiObject, 0x04, "New Messages Available", "BOOL", (EntryFlags.Read | EntryFlags.ReadPdo), "00"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x05, "Flags", "UINT16", (EntryFlags.Write | EntryFlags.Read), "0000"));
        // Diagnosis history is added only when DiagnosisSupported is true.
        rObjectDictionary.Add(oiObject);
      }
      
      // Timestamp 0x10F8 is always added, as a UINT64 variable with a null default that is
      // readable, writable and flagged ReadPdo.
      rObjectDictionary.Add(new ObjectInfo(0x10F8, "Timestamp Object", "UINT64", (EntryFlags.Write | EntryFlags.Read | EntryFlags.ReadPdo), null));

      // SM output parameter will only be added if max output size is greater zero
      if (Convert.ToUInt16(SlaveSettings[SettingNames.MaxPdOutSize].FormattedValue) > 0)
      {
        // SM output parameter 0x1C32 is added only when MaxPdOutSize converts to a nonzero UInt16.
        // A value above 65535 makes Convert.ToUInt16 throw OverflowException.
        oiObject = new ObjectInfo();
        oiObject.Index = 0x1C32;
        oiObject.ReqObjectCode = ObjectCode.Record;
        oiObject.Name = "SM output parameter";
        // Synchronization type gets WritePreop when DcSupported or AlEventEnabled is true; it is
        // read-only only when both are false. The default is the same in both cases. Both settings
        // are unboxed with (bool), so both must hold bools.
        if (!((bool)SlaveSettings[SettingNames.DcSupported].FormattedValue || (bool)SlaveSettings[SettingNames.AlEventEnabled].FormattedValue))
        {
          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Synchronization Type", "UINT16", EntryFlags.Read, "0100"));
        }
        else
        {
          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Synchronization Type", "UINT16", (EntryFlags.Read | EntryFlags.WritePreop), "0100"));
        }
        
        // Subindices 3 and 7 are 32-bit paddings made by CreatePadding, so the numbering stays
        // continuous around the real entries.
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "Cycle Time", "UINT32", EntryFlags.Read, null));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x03, 32));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x04, "Synchronization Types supported", "UINT16", EntryFlags.Read, "0780"));

        // A zero in a timing setting means no default: the entry gets null instead of "0". Any
        // other value goes through uintSwap and uppercase hex, like the identity values. Example:
        // MinPdCycleTime 0 gives a null default at subindex 5.
        uint uiValue = Convert.ToUInt32(SlaveSettings[SettingNames.MinPdCycleTime].FormattedValue);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x05, "Minimum Cycle Time", "UINT32", EntryFlags.Read, uiValue == 0 ? null : BaseDataTypeHandler.uintSwap(uiValue).ToString("X")));
        
        uiValue = Convert.ToUInt32(SlaveSettings[SettingNames.OutputCalcAndCopyTime].FormattedValue);
        // Calc and copy time follows the same zero-means-null rule, taking the
        // OutputCalcAndCopyTime setting.
        oiObject.AddEntry(new EntryInfo(oiObject, 0x06, "Calc and Copy Time", "UINT32", EntryFlags.Read, uiValue == 0 ? null : BaseDataTypeHandler.uintSwap(uiValue).ToString("X")));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x07, 32));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x08, "Get Cycle Time", "UINT16", (EntryFlags.Write | EntryFlags.Read), null));
        
        uiValue = Convert.ToUInt32(SlaveSettings[SettingNames.OutputDelayTime].FormattedValue);
        // Delay time follows the same zero-means-null rule, taking the OutputDelayTime setting.
        oiObject.AddEntry(new EntryInfo(oiObject, 0x09, "Delay Time", "UINT32", EntryFlags.Read, uiValue == 0 ? null : BaseDataTypeHandler.uintSwap(uiValue).ToString("X")));
        
        // Sync0 cycle time and get cycle time are the only writable entries of this object; every
        // other entry is read-only or padding.
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0A, "Sync0 Cycle Time", "UINT32", (EntryFlags.Write | EntryFlags.Read), null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0B, "SM-Event Missed", "UINT16", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0C, "Cycle Time Too Small", "UINT16", EntryFlags.Read, null));
        // Subindices 0x0D to 0x12 are all padding: two of 16 bits and four of 32 bits. Numbering
        // then jumps to 0x20 for Sync Error, so 0x13 to 0x1F are never created.
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x0D, 16));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x0E, 16));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x0F, 32));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x10, 32));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x11, 32));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x12, 32));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x20, "Sync Error", "BOOL", EntryFlags.Read, null));
        
        // The output parameter object is added only after its last entry at 0x20.
        rObjectDictionary.Add(oiObject);
      }

      // SM input parameter 0x1C33 matches 0x1C32 entry for entry and is gated by MaxPdInSize
      // instead. Its timing defaults read the same MinPdCycleTime, OutputCalcAndCopyTime and
      // OutputDelayTime settings as the output object.
      if (Convert.ToUInt16(SlaveSettings[SettingNames.MaxPdInSize].FormattedValue) > 0)
      {
        oiObject = new ObjectInfo();
        oiObject.Index = 0x1C33;
        oiObject.ReqObjectCode = ObjectCode.Record;
        oiObject.Name = "SM input parameter";
        // The condition is written the other way round from 0x1C32 but has the same result:
        // DcSupported or AlEventEnabled makes subindex 1 writable in PreOp. Only the default
        // differs from the output object.
        if ((bool)SlaveSettings[SettingNames.DcSupported].FormattedValue || (bool)SlaveSettings[SettingNames.AlEventEnabled].FormattedValue)
        {
          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Synchronization Type", "UINT16", (EntryFlags.Read | EntryFlags.WritePreop), "2200"));
        }
        else
        {
          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Synchronization Type", "UINT16", EntryFlags.Read, "2200"));
        }
        
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "Cycle Time", "UINT32", EntryFlags.Read, null));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x03, 32));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x04, "Synchronization Types supported", "UINT16", EntryFlags.Read, "0780"));

        // A new uiValue is declared here; the earlier one is scoped to the output block, so each
        // block can declare its own.
        uint uiValue = Convert.ToUInt32(SlaveSettings[SettingNames.MinPdCycleTime].FormattedValue);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x05, "Minimum Cycle Time", "UINT32", EntryFlags.Read, uiValue == 0 ? null : BaseDataTypeHandler.uintSwap(uiValue).ToString("X")));
        
        uiValue = Convert.ToUInt32(SlaveSettings[SettingNames.OutputCalcAndCopyTime].FormattedValue);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x06, "Calc and Copy Time", "UINT32", EntryFlags.Read, uiValue == 0 ? null : BaseDataTypeHandler.uintSwap(uiValue).ToString("X")));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x07, 32));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x08, "Get Cycle Time", "UINT16", (EntryFlags.Write | EntryFlags.Read), null));
        
        uiValue = Convert.ToUInt32(SlaveSettings[SettingNames.OutputDelayTime].FormattedValue);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x09, "Delay Time", "UINT32", EntryFlags.Read, uiValue == 0 ? null : BaseDataTypeHandler.uintSwap(uiValue).ToString("X")));
        
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0A, "Sync0 Cycle Time", "UINT32", (EntryFlags.Write | EntryFlags.Read), null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0B, "SM-Event Missed", "UINT16", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0C, "Cycle Time Too Small", "UINT16", EntryFlags.Read, null));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x0D, 16));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x0E, 16));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x0F, 32));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x10, 32));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x11, 32));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x12, 32));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x20, "Sync Error", "BOOL", EntryFlags.Read, null));
        
        // Both SM parameter objects can exist together, or neither does when both sizes are zero.
        rObjectDictionary.Add(oiObject);
      }

      // if EL9800 is enabled add all objects and data types for this application
      if ((bool)SlaveSettings[SettingNames.El9800Application].FormattedValue)
      {
        // The EL9800 branch is tried first. If El9800Application is true, none of the later
        // application branches run, even if their settings are also true. Object 0x0800 gets no
        // ReqObjectCode; its two entries have a bit length of 3 and the defaults "00" and "01",
        // but no type string.
        oiObject = new ObjectInfo();
        oiObject.Index = 0x0800;
        oiObject.Name = "DT0800EN03";

        eiEntry = new EntryInfo(oiObject);
        eiEntry.Subindex = 0x01;
        eiEntry.Bitlength = 3;
        eiEntry.DefaultData = "00";
        eiEntry.Name = "Signed presentation";
        oiObject.AddEntry(eiEntry);

        eiEntry = new EntryInfo(oiObject);
        eiEntry.Subindex = 0x02;
        eiEntry.Bitlength = 3;
        eiEntry.DefaultData = "01";
        eiEntry.Name = "Unsigned presentation";
        oiObject.AddEntry(eiEntry);

        // Object 0x0800 is added whether or not the PIC24 check below passes.
        rObjectDictionary.Add(oiObject);

        // Every further EL9800 object, including the PDO maps, the assigns, the process data and
        // the MDP objects, is created only when PIC24uController is true. Otherwise this branch
        // yields just the 0x0800 type.
        if ((bool)SlaveSettings[SettingNames.PIC24uController].FormattedValue)
        {
          oiObject = new ObjectInfo();
          // The RxPDO map 0x1601 lists nine fixed read-only UINT32 strings. Nothing in this method
          // ties them to the objects defined further down, so editing those objects does not
          // update these strings.
          oiObject.Index = 0x1601;
          oiObject.ReqObjectCode = ObjectCode.Record;
          oiObject.Name = "DO RxPDO-Map";

          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT32", EntryFlags.Read, "01011070"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x02, string.Empty, "UINT32", EntryFlags.Read, "01021070"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x03, string.Empty, "UINT32", EntryFlags.Read, "01031070"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x04, string.Empty, "UINT32", EntryFlags.Read, "01041070"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x05, string.Empty, "UINT32", EntryFlags.Read, "01051070"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x06, string.Empty, "UINT32", EntryFlags.Read, "01061070"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x07, string.Empty, "UINT32", EntryFlags.Read, "01071070"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x08, string.Empty, "UINT32", EntryFlags.Read, "01081070"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x09, string.Empty, "UINT32", EntryFlags.Read, "08000000"));

          rObjectDictionary.Add(oiObject);

          oiObject = new ObjectInfo();
          // TxPDO Parameter 0x1802 defines only subindices 7 and 9; no lower subindices are
          // created for it.
          oiObject.Index = 0x1802;
          oiObject.ReqObjectCode = ObjectCode.Record;
          oiObject.Name = "TxPDO Parameter";
          oiObject.AddEntry(new EntryInfo(oiObject, 0x07, "TxPDOState", "BOOL", (EntryFlags.Read | EntryFlags.ReadPdo), null));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x09, "TxPDO Toggle", "BOOL", (EntryFlags.Read | EntryFlags.ReadPdo), null));

          rObjectDictionary.Add(oiObject);

          // DI-Map Inputs 1
          oiObject = new ObjectInfo();
          // The DI TxPDO map 0x1A00 has the same nine-entry shape as 0x1601, with fixed read-only
          // UINT32 strings.
          oiObject.Index = 0x1A00;
          oiObject.ReqObjectCode = ObjectCode.Record;
          oiObject.Name = "DI TxPDO-Map";

          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT32", EntryFlags.Read, "01010060"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x02, string.Empty, "UINT32", EntryFlags.Read, "01020060"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x03, string.Empty, "UINT32", EntryFlags.Read, "01030060"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x04, string.Empty, "UINT32", EntryFlags.Read, "01040060"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x05, string.Empty, "UINT32", EntryFlags.Read, "01050060"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x06, string.Empty, "UINT32", EntryFlags.Read, "01060060"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x07, string.Empty, "UINT32", EntryFlags.Read, "01070060"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x08, string.Empty, "UINT32", EntryFlags.Read, "01080060"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x09, string.Empty, "UINT32", EntryFlags.Read, "08000000"));

          rObjectDictionary.Add(oiObject);

          // AI-Map Inputs 1
          oiObject = new ObjectInfo();
          // The AI TxPDO map 0x1A02 holds eight fixed read-only mapping strings at subindices 1 to
          // 8.
          oiObject.Index = 0x1A02;
          oiObject.ReqObjectCode = ObjectCode.Record;
          oiObject.Name = "AI TxPDO-Map";

          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT32", EntryFlags.Read, "01012060"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x02, string.Empty, "UINT32", EntryFlags.Read, "01022060"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x03, string.Empty, "UINT32", EntryFlags.Read, "02032060"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x04, string.Empty, "UINT32", EntryFlags.Read, "02052060"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x05, string.Empty, "UINT32", EntryFlags.Read, "08000000"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x06, string.Empty, "UINT32", EntryFlags.Read, "01070218"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x07, string.Empty, "UINT32", EntryFlags.Read, "01090218"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x08, string.Empty, "UINT32", EntryFlags.Read, "10112060"));

          rObjectDictionary.Add(oiObject);

          // RxPDO assign
          oiObject = new ObjectInfo();
          // RxPDO assign holds one UINT16 entry. When MailboxSupported is false, this object is
          // re-indexed to 0x1C10 near the end of the method.
          oiObject.Index = 0x1C12;
          oiObject.ReqObjectCode = ObjectCode.Array;
          oiObject.Name = "RxPDO assign";
          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT16", EntryFlags.Read, "0116"));

          rObjectDictionary.Add(oiObject);

          // TxPDO assign
          oiObject = new ObjectInfo();
          // TxPDO assign holds two UINT16 entries, one for each TxPDO map above. It is re-indexed
          // to 0x1C11 when no mailbox is supported.
          oiObject.Index = 0x1C13;
          oiObject.ReqObjectCode = ObjectCode.Array;
          oiObject.Name = "TxPDO assign";
          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT16", EntryFlags.Read, "001A"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x02, string.Empty, "UINT16", EntryFlags.Read, "021A"));

          rObjectDictionary.Add(oiObject);

          // DI Inputs 1
          oiObject = new ObjectInfo();
          // DI Inputs 0x6000 holds eight BOOL entries flagged ReadPdo, each with the default "00".
          oiObject.Index = 0x6000;
          oiObject.ReqObjectCode = ObjectCode.Record;
          oiObject.Name = "DI Inputs";
          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Switch 1", "BOOL", (EntryFlags.Read | EntryFlags.ReadPdo), "00"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "Switch 2", "BOOL", (EntryFlags.Read | EntryFlags.ReadPdo), "00"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x03, "Switch 3", "BOOL", (EntryFlags.Read | EntryFlags.ReadPdo), "00"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x04, "Switch 4", "BOOL", (EntryFlags.Read | EntryFlags.ReadPdo), "00"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x05, "Switch 5", "BOOL", (EntryFlags.Read | EntryFlags.ReadPdo), "00"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x06, "Switch 6", "BOOL", (EntryFlags.Read | EntryFlags.ReadPdo), "00"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x07, "Switch 7", "BOOL", (EntryFlags.Read | EntryFlags.ReadPdo), "00"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x08, "Switch 8", "BOOL", (EntryFlags.Read | EntryFlags.ReadPdo), "00"));

          rObjectDictionary.Add(oiObject);

          // AI Inputs 1
          oiObject = new ObjectInfo();
          // AI Inputs 0x6020 mixes BOOL, BIT2 and padding entries before the INT16 value. After
          // the BIT2 Limit 1 at subindex 3, the next entry is 5. Paddings of 2 and 6 bits fill
          // subindices 6 and 7, and numbering then resumes at 0x0F.
          oiObject.Index = 0x6020;
          oiObject.ReqObjectCode = ObjectCode.Record;
          oiObject.Name = "AI Inputs";
          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Underrange", "BOOL", (EntryFlags.Read | EntryFlags.ReadPdo), "00"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "Overrange", "BOOL", (EntryFlags.Read | EntryFlags.ReadPdo), "00"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x03, "Limit 1", "BIT2", (EntryFlags.Read | EntryFlags.ReadPdo), "00"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x05, "Limit 2", "BIT2", (EntryFlags.Read | EntryFlags.ReadPdo), "00"));
          oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x06, 2));
          oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x07, 6));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x0F, "TxPDO State", "BOOL", (EntryFlags.Read | EntryFlags.ReadPdo), null));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x10, "TxPDO Toggle", "BOOL", (EntryFlags.Read | EntryFlags.ReadPdo), null));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x11, "Analog input", "INT16", (EntryFlags.Read | EntryFlags.ReadPdo), null));

          rObjectDictionary.Add(oiObject);

          // DO Outputs 1
          oiObject = new ObjectInfo();
          // DO Outputs 0x7020 holds eight BOOL entries flagged WritePdo instead of ReadPdo, each
          // with the default "00".
          oiObject.Index = 0x7020;
          oiObject.ReqObjectCode = ObjectCode.Record;
          oiObject.Name = "DO Outputs";
          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "LED 1", "BOOL", (EntryFlags.Read | EntryFlags.WritePdo), "00"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "LED 2", "BOOL", (EntryFlags.Read | EntryFlags.WritePdo), "00"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x03, "LED 3", "BOOL", (EntryFlags.Read | EntryFlags.WritePdo), "00"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x04, "LED 4", "BOOL", (EntryFlags.Read | EntryFlags.WritePdo), "00"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x05, "LED 5", "BOOL", (EntryFlags.Read | EntryFlags.WritePdo), "00"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x06, "LED 6", "BOOL", (EntryFlags.Read | EntryFlags.WritePdo), "00"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x07, "LED 7", "BOOL", (EntryFlags.Read | EntryFlags.WritePdo), "00"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x08, "LED 8", "BOOL", (EntryFlags.Read | EntryFlags.WritePdo), "00"));

          rObjectDictionary.Add(oiObject);

          // AI Settings Outputs 1
          oiObject = new ObjectInfo();
          // AI Settings 0x8020 entries carry the Backup and Setting flags on top of Read and
          // Write. Subindex 2 uses the type name DT0800EN03, which is the name given to object
          // 0x0800 above, so the two must be kept in step.
          oiObject.Index = 0x8020;
          oiObject.ReqObjectCode = ObjectCode.Record;
          oiObject.Name = "AI Settings";
          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Enable user scale", "BOOL", EntryFlags.Write | EntryFlags.Read | EntryFlags.Backup | EntryFlags.Setting, "00"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "Presentation", "DT0800EN03", EntryFlags.Write | EntryFlags.Read | EntryFlags.Backup | EntryFlags.Setting, "00"));
          // Subindices 3, 4 and 6 are not created. Paddings of 2 and 8 bits sit at 5 and 9, and
          // the numbering then jumps to 0x11 for the numeric settings.
          oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x05, 2));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x07, "Enable limit 1", "BOOL", EntryFlags.Write | EntryFlags.Read | EntryFlags.Backup | EntryFlags.Setting, "00"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x08, "Enable limit 2", "BOOL", EntryFlags.Write | EntryFlags.Read | EntryFlags.Backup | EntryFlags.Setting, "00"));
          oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x09, 8));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x11, "Offset", "INT16", EntryFlags.Write | EntryFlags.Read | EntryFlags.Backup | EntryFlags.Setting, "0000"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x12, "Gain", "INT32", EntryFlags.Write | EntryFlags.Read | EntryFlags.Backup | EntryFlags.Setting, "00000000"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x13, "Limit 1", "INT16", EntryFlags.Write | EntryFlags.Read | EntryFlags.Backup | EntryFlags.Setting, "0000"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x14, "Limit 2", "INT16", EntryFlags.Write | EntryFlags.Read | EntryFlags.Backup | EntryFlags.Setting, "0000"));

          rObjectDictionary.Add(oiObject);

          oiObject = new ObjectInfo();
          // Modular Device Profile 0xF000 and Module Profile List 0xF010 get fixed defaults in
          // each application branch, and the values differ from branch to branch.
          oiObject.Index = 0xf000;
          oiObject.ReqObjectCode = ObjectCode.Record;
          oiObject.Name = "Modular Device Profile";
          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Index distance", "UINT16", EntryFlags.Read, "1000"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "Maximum number of modules", "UINT16", EntryFlags.Read, "0300"));
          // This is the only branch whose MDP object has a module count of "0300" and whose
          // profile list has three entries.
          rObjectDictionary.Add(oiObject);

          oiObject = new ObjectInfo();
          oiObject.Index = 0xf010;
          oiObject.ReqObjectCode = ObjectCode.Array;
          oiObject.Name = "Module Profile List";
          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT32", EntryFlags.Read, "00000000"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x02, string.Empty, "UINT32", EntryFlags.Read, "00000000"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x03, string.Empty, "UINT32", EntryFlags.Read, "00000000"));
          rObjectDictionary.Add(oiObject);
        }
      }
      else if ((bool)SlaveSettings[SettingNames.Cia402Device].FormattedValue)
      {
        // RxPdos(Sm2) Assign
        oiObject = new ObjectInfo();
        // In the CiA402 branch, both assign objects get an explicit UINT8 entry at subindex 0, and
        // every entry is flagged WritePreop, unlike the EL9800 and sample branches.
        oiObject.Index = 0x1c12;
        oiObject.ReqObjectCode = ObjectCode.Array;
        oiObject.Name = "RxPDO assign";
        oiObject.AddEntry(new EntryInfo(oiObject, 0x00, string.Empty, "UINT8", EntryFlags.Read | EntryFlags.WritePreop, "0000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT16", EntryFlags.Read | EntryFlags.WritePreop, "0000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, string.Empty, "UINT16", EntryFlags.Read | EntryFlags.WritePreop, "0000"));
        // Like the other assign objects, this one is moved to 0x1C10 later if no mailbox is
        // supported.
        rObjectDictionary.Add(oiObject);

        // TxPdos(Sm3) Assign
        oiObject = new ObjectInfo();
        oiObject.Index = 0x1c13;
        oiObject.ReqObjectCode = ObjectCode.Array;
        oiObject.Name = "TxPDO assign";
        oiObject.AddEntry(new EntryInfo(oiObject, 0x00, string.Empty, "UINT8", EntryFlags.Read | EntryFlags.WritePreop, "0000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT16", EntryFlags.Read | EntryFlags.WritePreop, "0000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, string.Empty, "UINT16", EntryFlags.Read | EntryFlags.WritePreop, "0000"));
        // Moved to 0x1C11 later under the same condition.
        rObjectDictionary.Add(oiObject);

        // Modular Device Profile
        oiObject = new ObjectInfo();
        oiObject.Index = 0xf000;
        oiObject.ReqObjectCode = ObjectCode.Record;
        oiObject.Name = "Modular Device Profile";
        // The index distance and module count here differ from the EL9800 and sample values.
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Index distance", "UINT16", EntryFlags.Read, "0080"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "Maximum number of modules", "UINT16", EntryFlags.Read, "0200"));
        rObjectDictionary.Add(oiObject);

        // Module Profile List
        oiObject = new ObjectInfo();
        // Module Profile List gets two entries: a fixed first value and a second value of zero.
        oiObject.Index = 0xf010;
        oiObject.ReqObjectCode = ObjectCode.Array;
        oiObject.Name = "Module Profile List";
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT32", EntryFlags.Read, "02000000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, string.Empty, "UINT32", EntryFlags.Read, "00000000"));
        rObjectDictionary.Add(oiObject);

        // Module detected list
        oiObject = new ObjectInfo();
        // Module detected list 0xF0F0 is created only in the CiA402 branch, with two fixed
        // read-only UINT32 defaults.
        oiObject.Index = 0xf0f0;
        oiObject.ReqObjectCode = ObjectCode.Array;
        oiObject.Name = "Module detected list";
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT32", EntryFlags.Read, "319800"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, string.Empty, "UINT32", EntryFlags.Read, "00000000"));
        rObjectDictionary.Add(oiObject);
      }
      else if ((bool)SlaveSettings[SettingNames.SampleApplication].FormattedValue)
      {
        // RxPdos
        oiObject = new ObjectInfo();
        // The sample application builds a minimal layout: one RxPDO map, one TxPDO map, their two
        // assigns, a UINT32 input counter at 0x6000 and a UINT32 output counter at 0x7020.
        oiObject.Index = 0x1601;
        oiObject.ReqObjectCode = ObjectCode.Record;
        oiObject.Name = "RxPDO-Map";
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT32", EntryFlags.Read, "20001070"));
        // The map holds a single fixed mapping string, so adding process data means editing this
        // default too.
        rObjectDictionary.Add(oiObject);

        // TxPdos
        oiObject = new ObjectInfo();
        oiObject.Index = 0x1A00;
        oiObject.ReqObjectCode = ObjectCode.Record;
        oiObject.Name = "TxPDO-Map";
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT32", EntryFlags.Read, "20000060"));
        // The TxPDO map likewise holds one fixed mapping string.
        rObjectDictionary.Add(oiObject);
        
        // RxPdos Assign
        oiObject = new ObjectInfo();
        oiObject.Index = 0x1C12;
        oiObject.ReqObjectCode = ObjectCode.Array;
        oiObject.Name = "RxPDO assign";
        // Each assign lists one map with a fixed UINT16 string and has no explicit subindex 0.
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT16", EntryFlags.Read, "0116"));
        rObjectDictionary.Add(oiObject);

        // TxPdos Assign
        oiObject = new ObjectInfo();
        oiObject.Index = 0x1C13;
        oiObject.ReqObjectCode = ObjectCode.Array;
        oiObject.Name = "TxPDO assign";
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT16", EntryFlags.Read, "001A"));
        rObjectDictionary.Add(oiObject);

        // Status Inputs 1
        rObjectDictionary.Add(new ObjectInfo(0x6000, "InputCounter", "UINT32", (EntryFlags.Read | EntryFlags.ReadPdo), null));

        // Control Outputs 1 
        rObjectDictionary.Add(new ObjectInfo(0x7020, "OutputCounter", "UINT32", (EntryFlags.Write | EntryFlags.Read | EntryFlags.WritePdo), null));

        // In the sample MDP objects, the index distance and module count are fixed strings, and
        // the profile list holds two zero entries.
        oiObject = new ObjectInfo();
        oiObject.Index = 0xf000;
        oiObject.ReqObjectCode = ObjectCode.Record;
        oiObject.Name = "Modular Device Profile";
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Index distance", "UINT16", EntryFlags.Read, "1000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "Maximum number of modules", "UINT16", EntryFlags.Read, "0200"));
        rObjectDictionary.Add(oiObject);

        oiObject = new ObjectInfo();
        oiObject.Index = 0xf010;
        oiObject.ReqObjectCode = ObjectCode.Array;
        oiObject.Name = "Module Profile List";
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT32", EntryFlags.Read, "00000000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, string.Empty, "UINT32", EntryFlags.Read, "00000000"));
        rObjectDictionary.Add(oiObject);
      }
      else if ((bool)SlaveSettings[SettingNames.SampleApplicationInterface].FormattedValue)
      {
        // RxPdos
        oiObject = new ObjectInfo();
        // The sample interface branch uses the same PDO map and assign layout as the sample
        // application. Only the process data objects differ: they are four-byte arrays with zero
        // defaults instead of UINT32 counters.
        oiObject.Index = 0x1601;
        oiObject.ReqObjectCode = ObjectCode.Record;
        oiObject.Name = "RxPDO-Map";
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT32", EntryFlags.Read, "20001070"));
        rObjectDictionary.Add(oiObject);

        // TxPdos
        oiObject = new ObjectInfo();
        oiObject.Index = 0x1A00;
        oiObject.ReqObjectCode = ObjectCode.Record;
        oiObject.Name = "TxPDO-Map";
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT32", EntryFlags.Read, "20000060"));
        rObjectDictionary.Add(oiObject);
        
        // RxPdos Assign
        oiObject = new ObjectInfo();
        oiObject.Index = 0x1C12;
        oiObject.ReqObjectCode = ObjectCode.Array;
        oiObject.Name = "RxPDO assign";
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT16", EntryFlags.Read, "0116"));
        rObjectDictionary.Add(oiObject);

        // TxPdos Assign
        oiObject = new ObjectInfo();
        oiObject.Index = 0x1C13;
        oiObject.ReqObjectCode = ObjectCode.Array;
        oiObject.Name = "TxPDO assign";
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT16", EntryFlags.Read, "001A"));
        rObjectDictionary.Add(oiObject);

        // Status Inputs 1
        rObjectDictionary.Add(new ObjectInfo(0x6000, "Input Data", "ARRAY [0..3] OF BYTE", (EntryFlags.Read | EntryFlags.ReadPdo), "00000000"));

        // Control Outputs 1
        rObjectDictionary.Add(new ObjectInfo(0x7020, "Output Data", "ARRAY [0..3] OF BYTE", (EntryFlags.Write | EntryFlags.Read | EntryFlags.WritePdo), "00000000"));

        // The MDP values in this branch are identical to those of the sample application.
        oiObject = new ObjectInfo();
        oiObject.Index = 0xf000;
        oiObject.ReqObjectCode = ObjectCode.Record;
        oiObject.Name = "Modular Device Profile";
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Index distance", "UINT16", EntryFlags.Read, "1000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "Maximum number of modules", "UINT16", EntryFlags.Read, "0200"));
        rObjectDictionary.Add(oiObject);

        oiObject = new ObjectInfo();
        oiObject.Index = 0xf010;
        oiObject.ReqObjectCode = ObjectCode.Array;
        oiObject.Name = "Module Profile List";
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT32", EntryFlags.Read, "00000000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, string.Empty, "UINT32", EntryFlags.Read, "00000000"));
        rObjectDictionary.Add(oiObject);
      }
      else if ((bool)SlaveSettings[SettingNames.TestApplication].FormattedValue)
      {
        // The test application first defines three enum data types. Each uses the three-argument
        // constructor with 0 as its third argument, and their entries carry no type and no access
        // flags, only a name and a value string.
        oiObject = new ObjectInfo(0x0800, "DT0800EN03", 0);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Signed presentation", null, 0, "0"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "Unsigned presentation", null, 0, "1"));
        rObjectDictionary.Add(oiObject);

        oiObject = new ObjectInfo(0x0801, "DT0801EN03", 0);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "FALSE", null, 0, "0"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "TRUE", null, 0, "1"));
        rObjectDictionary.Add(oiObject);

        // DT0802EN16 writes its values with a 0x prefix, and entry 0x3005:04 uses the same
        // spelling for its default.
        oiObject = new ObjectInfo(0x0802, "DT0802EN16", 0);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Two hunderd", null, 0, "0xC8"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "One thousand", null, 0, "0x03E8"));
        rObjectDictionary.Add(oiObject);

        // RxPDO-Map Outputs 0
        if (Convert.ToUInt16(SlaveSettings[SettingNames.MaxPdOutSize].FormattedValue) > 0)
        {
          // The output map objects appear only when MaxPdOutSize is nonzero; this reads the
          // setting again rather than reusing an earlier result.
          oiObject = new ObjectInfo(0x1601, "RxPDO-Map", ObjectCode.Record);
          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT32", EntryFlags.Read, "20001070"));
          rObjectDictionary.Add(oiObject);

          // Map 0x1603 starts with a default-constructed entry marked optional (EntryRequired.o),
          // whose flags have Read ORed onto their initial value. One mapping entry follows at
          // subindex 1.
          oiObject = new ObjectInfo(0x1603, "RxPDO-Map", ObjectCode.Record);
          eiEntry = new EntryInfo(oiObject);
          eiEntry.Required = EntryRequired.o;
          eiEntry.Flags |= EntryFlags.Read;
          oiObject.AddEntry(eiEntry);
          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT32", EntryFlags.Read, "20003070"));
          rObjectDictionary.Add(oiObject);
        }

        // TxPDO-Map Inputs 0
        if (Convert.ToUInt16(SlaveSettings[SettingNames.MaxPdInSize].FormattedValue) > 0)
        {
          // The TxPDO maps mirror the RxPDO maps and depend on MaxPdInSize.
          oiObject = new ObjectInfo(0x1A00, "TxPDO-Map", ObjectCode.Record);
          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT32", EntryFlags.Read, "20000060"));
          rObjectDictionary.Add(oiObject);

          oiObject = new ObjectInfo(0x1A02, "TxPDO-Map", ObjectCode.Record);
          eiEntry = new EntryInfo(oiObject);
          eiEntry.Required = EntryRequired.o;
          eiEntry.Flags |= EntryFlags.Read;
          oiObject.AddEntry(eiEntry);
          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT32", EntryFlags.Read, "10002060"));
          rObjectDictionary.Add(oiObject);

          // Map 0x1AFF is nested inside the MaxPdInSize check, so it exists only when inputs and
          // DC are both enabled; DcSupported alone does not create it.
          if ((bool)SlaveSettings[SettingNames.DcSupported].FormattedValue)
          {
            oiObject = new ObjectInfo(0x1AFF, "TxPDO-Map Esm variables", ObjectCode.Record);
            eiEntry = new EntryInfo(oiObject);
            eiEntry.Required = EntryRequired.o;
            eiEntry.Flags |= EntryFlags.Read;
            oiObject.AddEntry(eiEntry);
            // The defaults in this map carry a 0x prefix, while most other defaults in this method
            // are bare hex digits.
            oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT32", EntryFlags.Read, "0xA0000110"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x02, string.Empty, "UINT32", EntryFlags.Read, "0xA0000210"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x03, string.Empty, "UINT32", EntryFlags.Read, "0xA0000310"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x04, string.Empty, "UINT32", EntryFlags.Read, "0xA0000410"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x05, string.Empty, "UINT32", EntryFlags.Read, "0xA0000510"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x06, string.Empty, "UINT32", EntryFlags.Read, "0xA0000601"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x07, string.Empty, "UINT32", EntryFlags.Read, "0xA0000701"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x08, string.Empty, "UINT32", EntryFlags.Read, "0xA0000801"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x09, string.Empty, "UINT32", EntryFlags.Read, "0xA0000901"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x0A, string.Empty, "UINT32", EntryFlags.Read, "0xA0000A01"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x0B, string.Empty, "UINT32", EntryFlags.Read, "0xA0000B01"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x0C, string.Empty, "UINT32", EntryFlags.Read, "0x00000002"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x0D, string.Empty, "UINT32", EntryFlags.Read, "0xA0001101"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x0E, string.Empty, "UINT32", EntryFlags.Read, "0xA0001201"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x0F, string.Empty, "UINT32", EntryFlags.Read, "0xA0001301"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x10, string.Empty, "UINT32", EntryFlags.Read, "0xA0001401"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x11, string.Empty, "UINT32", EntryFlags.Read, "0xA0001501"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x12, string.Empty, "UINT32", EntryFlags.Read, "0x00000003"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x13, string.Empty, "UINT32", EntryFlags.Read, "0xA0002110"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x14, string.Empty, "UINT32", EntryFlags.Read, "0xA0002210"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x15, string.Empty, "UINT32", EntryFlags.Read, "0xA0002310"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x16, string.Empty, "UINT32", EntryFlags.Read, "0xA0002410"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x17, string.Empty, "UINT32", EntryFlags.Read, "0xA0002510"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x18, string.Empty, "UINT32", EntryFlags.Read, "0xA0002610"));
            oiObject.AddEntry(new EntryInfo(oiObject, 0x19, string.Empty, "UINT32", EntryFlags.Read, "0xA0002710"));

            // The default of the last entry is one of two fixed strings, chosen by MaxPdOutSize: a
            // nonzero output size takes the first, zero takes the second.
            if (Convert.ToUInt16(SlaveSettings[SettingNames.MaxPdOutSize].FormattedValue) > 0)
            {
              oiObject.AddEntry(new EntryInfo(oiObject, 0x1A, string.Empty, "UINT32", EntryFlags.Read, "0x1C320B10"));
            }
            else
            {
              oiObject.AddEntry(new EntryInfo(oiObject, 0x1A, string.Empty, "UINT32", EntryFlags.Read, "0x1C330B10"));
            }
            
            rObjectDictionary.Add(oiObject);
          }
        }

        // RxPDO assign 0x1C12: with outputs present, subindex 0 holds "02", followed by two UINT16
        // entries; with no outputs, only subindex 0 exists, holding "00". Example: MaxPdOutSize 0
        // gives one entry, and any nonzero size gives three.
        oiObject = new ObjectInfo(0x1C12, "RxPDO assign", ObjectCode.Array);
        if (Convert.ToUInt16(SlaveSettings[SettingNames.MaxPdOutSize].FormattedValue) > 0)
        {
          oiObject.AddEntry(new EntryInfo(oiObject, 0x00, string.Empty, "UINT8", (EntryFlags.Read | EntryFlags.WritePreop), "02"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT16", (EntryFlags.Read | EntryFlags.WritePreop), "0116"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x02, string.Empty, "UINT16", (EntryFlags.Read | EntryFlags.WritePreop), "0000"));
        }
        else
        {
          oiObject.AddEntry(new EntryInfo(oiObject, 0x00, string.Empty, "UINT8", (EntryFlags.Read | EntryFlags.WritePreop), "00"));
        }

        rObjectDictionary.Add(oiObject);
        
        // TxPDO assign 0x1C13 follows the same rule, driven by MaxPdInSize.
        oiObject = new ObjectInfo(0x1C13, "TxPDO assign", ObjectCode.Array);
        if (Convert.ToUInt16(SlaveSettings[SettingNames.MaxPdInSize].FormattedValue) > 0)
        {
          oiObject.AddEntry(new EntryInfo(oiObject, 0x00, string.Empty, "UINT8", (EntryFlags.Read | EntryFlags.WritePreop), "02"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT16", (EntryFlags.Read | EntryFlags.WritePreop), "001A"));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x02, string.Empty, "UINT16", (EntryFlags.Read | EntryFlags.WritePreop), "0000"));
        }
        else
        {
          oiObject.AddEntry(new EntryInfo(oiObject, 0x00, string.Empty, "UINT8", (EntryFlags.Read | EntryFlags.WritePreop), "00"));
        }

        rObjectDictionary.Add(oiObject);

        // Object 0x1C14 is also named TxPDO assign and has only a subindex 0 entry with "00". The
        // later renaming handles only 0x1C12 and 0x1C13, so this index never changes.
        oiObject = new ObjectInfo(0x1C14, "TxPDO assign", ObjectCode.Array);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x00, null, "UINT8", (EntryFlags.Read | EntryFlags.WritePreop), "00"));

        rObjectDictionary.Add(oiObject);

        oiObject = new ObjectInfo();
        // Objects 0x2000 to 0x2030 hold behaviour switches: one UINT16 per subindex, all writable,
        // flagged Setting and defaulting to "0000". The entry names describe each switch.
        oiObject.Index = 0x2000;
        oiObject.ReqObjectCode = ObjectCode.Record;
        oiObject.Name = "ESM behaviour group 01";
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "IP 0x0016 (invalid mailbox SyncManger)", "UINT16", (EntryFlags.Write | EntryFlags.Read | EntryFlags.Setting), "0000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "PS 0x001D (invalid process data OUTPUT SyncManger)", "UINT16", (EntryFlags.Write | EntryFlags.Read | EntryFlags.Setting), "0000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x03, "PS 0x001E (invalid process data INPUT SyncManger)", "UINT16", (EntryFlags.Write | EntryFlags.Read | EntryFlags.Setting), "0000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x04, "Do not unlock the SM3 buffer during PS", "UINT16", (EntryFlags.Write | EntryFlags.Read | EntryFlags.Setting), "0000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x05, "Pending ESM transitions", "UINT16", (EntryFlags.Write | EntryFlags.Read | EntryFlags.Setting), "0000"));
        rObjectDictionary.Add(oiObject);

        oiObject = new ObjectInfo();
        oiObject.Index = 0x2010;
        oiObject.ReqObjectCode = ObjectCode.Record;
        oiObject.Name = "Mailbox behaviour group 01";
        // Mailbox behaviour has two switches with the same type, flags and default as the ESM
        // group.
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Master mailbox counter shall be incremented by one", "UINT16", (EntryFlags.Write | EntryFlags.Read | EntryFlags.Setting), "0000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "Change the mailbox counter in alternating order", "UINT16", (EntryFlags.Write | EntryFlags.Read | EntryFlags.Setting), "0000"));
        rObjectDictionary.Add(oiObject);

        oiObject = new ObjectInfo();
        oiObject.Index = 0x2020;
        oiObject.ReqObjectCode = ObjectCode.Record;
        oiObject.Name = "CoE behaviour group 01";
        // The CoE behaviour group has nine switches at subindices 1 to 9.
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Limit SDO upload size to 16Byte", "UINT16", (EntryFlags.Write | EntryFlags.Read | EntryFlags.Setting), "0000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "Create diagnosis message on state change", "UINT16", (EntryFlags.Write | EntryFlags.Read | EntryFlags.Setting), "0000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x03, "Create diag messages with each application cycle", "UINT16", (EntryFlags.Write | EntryFlags.Read | EntryFlags.Setting), "0000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x04, "Creates a dummy object dictionary with 1000 entries (DUMMY_OD_LENGTH)", "UINT16", (EntryFlags.Write | EntryFlags.Read | EntryFlags.Setting), "0000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x05, "SDO upload Complete Access returns always #Bytes based on MAX Subindex (ignore SI)", "UINT16", (EntryFlags.Write | EntryFlags.Read | EntryFlags.Setting), "0000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x06, "Send an emergency on any SDO request in SafeOP", "UINT16", (EntryFlags.Write | EntryFlags.Read | EntryFlags.Setting), "0000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x07, "Lock SDO response on object 0x3006 (unlocked by FoE upload request)", "UINT16", (EntryFlags.Write | EntryFlags.Read | EntryFlags.Setting), "0000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x08, "Send an EoE ARP on all SDO access (upload/info/download) on 0x1009", "UINT16", (EntryFlags.Write | EntryFlags.Read | EntryFlags.Setting), "0000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x09, "Send an invalid mailbox data on all SDO access (upload/info/download) on 0x1009", "UINT16", (EntryFlags.Write | EntryFlags.Read | EntryFlags.Setting), "0000"));
        rObjectDictionary.Add(oiObject);

        oiObject = new ObjectInfo();
        oiObject.Index = 0x2030;
        oiObject.ReqObjectCode = ObjectCode.Record;
        oiObject.Name = "FoE behaviour group 01";
        // The FoE group has a single switch at subindex 1.
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Return a Busy on a received read request", "UINT16", (EntryFlags.Write | EntryFlags.Read | EntryFlags.Setting), "0000"));
        rObjectDictionary.Add(oiObject);

        oiObject = new ObjectInfo();
        // TestControl 0x2FFF is an array of sixteen writable UINT32 entries at subindices 0x01 to
        // 0x10, all with the same default string and no names.
        oiObject.Index = 0x2FFF;
        oiObject.ReqObjectCode = ObjectCode.Array;
        oiObject.Name = "TestControl";
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, null, "UINT32", (EntryFlags.Write | EntryFlags.Read), "00010020"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, null, "UINT32", (EntryFlags.Write | EntryFlags.Read), "00010020"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x03, null, "UINT32", (EntryFlags.Write | EntryFlags.Read), "00010020"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x04, null, "UINT32", (EntryFlags.Write | EntryFlags.Read), "00010020"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x05, null, "UINT32", (EntryFlags.Write | EntryFlags.Read), "00010020"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x06, null, "UINT32", (EntryFlags.Write | EntryFlags.Read), "00010020"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x07, null, "UINT32", (EntryFlags.Write | EntryFlags.Read), "00010020"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x08, null, "UINT32", (EntryFlags.Write | EntryFlags.Read), "00010020"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x09, null, "UINT32", (EntryFlags.Write | EntryFlags.Read), "00010020"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0A, null, "UINT32", (EntryFlags.Write | EntryFlags.Read), "00010020"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0B, null, "UINT32", (EntryFlags.Write | EntryFlags.Read), "00010020"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0C, null, "UINT32", (EntryFlags.Write | EntryFlags.Read), "00010020"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0D, null, "UINT32", (EntryFlags.Write | EntryFlags.Read), "00010020"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0E, null, "UINT32", (EntryFlags.Write | EntryFlags.Read), "00010020"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0F, null, "UINT32", (EntryFlags.Write | EntryFlags.Read), "00010020"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x10, null, "UINT32", (EntryFlags.Write | EntryFlags.Read), "00010020"));
        rObjectDictionary.Add(oiObject);

        // Object 0x3001 covers 32-bit and 64-bit types. The default lengths match the widths:
        // eight hex digits for REAL32 and sixteen for the three 64-bit types.
        oiObject = new ObjectInfo(0x3001, "Real and 64Bit entries object", ObjectCode.Record);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "real32 entry", "REAL32", (EntryFlags.Write | EntryFlags.Read), "babababa"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "real64 entry", "REAL64", (EntryFlags.Write | EntryFlags.Read), "babababababababa"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x03, "uint64 entry", "UINT64", (EntryFlags.Write | EntryFlags.Read), "babababababababa"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x04, "int64 entry", "INT64", (EntryFlags.Write | EntryFlags.Read), "babababababababa"));
        rObjectDictionary.Add(oiObject);

        // 0x3002 is a single writable UINT32 variable built with the one-call variable
        // constructor.
        rObjectDictionary.Add(new ObjectInfo(0x3002, "UINT32 object", "UINT32", (EntryFlags.Write | EntryFlags.Read), "babababa"));

        // Object 0x3003 packs bit-sized entries with paddings so that each pair closes on 8 bits:
        // BIT4 + 4 at 6/7, BIT5 + 3 at 8/9, BIT6 + 2 at 0x0A/0x0B, and BIT7 + 1 at 0x0C/0x0D. Each
        // default fits its width, for example "1a" in five bits.
        oiObject = new ObjectInfo(0x3003, "ByteAndLessEntryObject", ObjectCode.Record);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Boolean(def TRUE)", "BOOL", (EntryFlags.Write | EntryFlags.Read), "01"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "Bit1(def 0x00)", "BIT1", (EntryFlags.Write | EntryFlags.Read), "01"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x03, "Bit2(def 0x3)", "BIT2", (EntryFlags.Write | EntryFlags.Read), "03"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x04, "Bit3(def 0x5)", "BIT3", (EntryFlags.Write | EntryFlags.Read), "05"));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x05, 1));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x06, "Bit4(def 0xA)", "BIT4", (EntryFlags.Write | EntryFlags.Read), "0a"));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x07, 4));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x08, "Bit5(def 0x1A)", "BIT5", (EntryFlags.Write | EntryFlags.Read), "1a"));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x09, 3));
        // Entries 0x0A, 0x0E, 0x0F and 0x10 carry state-specific write flags (WritePreop,
        // WriteSafeop, WriteOp) instead of plain Write.
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0A, "Bit6(def 0x2A)", "BIT6", (EntryFlags.Read | EntryFlags.WritePreop | EntryFlags.WriteOp), "2a"));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x0B, 2));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0C, "Bit7(def 0x6A)", "BIT7", (EntryFlags.Write | EntryFlags.Read), "6a"));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x0D, 1));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0E, "Bit8(def 0xFF)", "BIT8", (EntryFlags.Read | EntryFlags.WritePreop), "ff"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0F, "UnsignedByte(def 0xAA)", "UINT8", (EntryFlags.Read | EntryFlags.WriteSafeop), "aa"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x10, "SignedByte(def 0xBB)", "INT8", (EntryFlags.Read | EntryFlags.WriteOp), "bb"));
        rObjectDictionary.Add(oiObject);

        // Alignment test 0x3004 begins with a writable subindex 0 that has a null default. Each
        // entry name embeds its subindex and a value; the 16-bit defaults give the two bytes of
        // that value in reverse order, for example 0x1122 with the default "2211".
        oiObject = new ObjectInfo(0x3004, "Alignment and Access Test Object", ObjectCode.Record);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x00, null, "UINT8", (EntryFlags.Write | EntryFlags.Read), null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "/*SI1*/UINT16_ro(0x1122)", "UINT16", EntryFlags.Read, "2211"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "/*SI2*/UINT16_rw(0x3344)", "UINT16", (EntryFlags.Write | EntryFlags.Read), "4433"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x03, "/*SI3*/UINT16_wo(0x5566)", "UINT16", EntryFlags.Write, "6655"));
        // Subindex 4 pairs Write with ReadPreop, and subindices 0x0A and 0x0E pair Write with
        // ReadSafeop and ReadOp, so read access is tied to a state while write access is not.
        oiObject.AddEntry(new EntryInfo(oiObject, 0x04, "/*SI4*/UINT8_rw(0x77)", "UINT8", (EntryFlags.Write | EntryFlags.ReadPreop), "77"));
        // After the UINT8 at 4, 8-bit paddings sit at subindices 5 and 7; subindex 6 is never
        // created.
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x05, 8));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x07, 8));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x08, "/*SI8*/UINT8_ro(0x88)", "UINT8", EntryFlags.Read, "88"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x09, "/*SI9*/2BIT_wo(0x01)", "BIT2", EntryFlags.Write, "01"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0A, "/*SI10*/2BIT_rw(0x2)", "BIT2", (EntryFlags.Write | EntryFlags.ReadSafeop), "02"));
        // A 2-bit padding at 0x0B sits between the BIT2 entries at 0x0A and 0x0C.
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x0B, 2));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0C, "/*SI12*/2BIT_ro(0x03)", "BIT2", EntryFlags.Read, "03"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0D, "/*SI13*/BOOLEAN_rw(TRUE)", "BOOL", (EntryFlags.Write | EntryFlags.Read), "01"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0E, "/*SI14*/Block Entry", "BIT7", (EntryFlags.Write | EntryFlags.ReadOp), "01"));
        rObjectDictionary.Add(oiObject);

        // Enum Test Object uses the three enum types defined at the start of this branch, by name.
        // A 10-bit padding at subindex 3 sits before the Numbers entry.
        oiObject = new ObjectInfo(0x3005, "Enum Test Object", ObjectCode.Record);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Presentation", "DT0800EN03", EntryFlags.Write | EntryFlags.Read | EntryFlags.Backup | EntryFlags.Setting, "00"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "Boolean", "DT0801EN03", EntryFlags.Write | EntryFlags.Read | EntryFlags.Backup | EntryFlags.Setting, "00"));
        oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x03, 10));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x04, "Numbers", "DT0802EN16", EntryFlags.Write | EntryFlags.Read | EntryFlags.Backup | EntryFlags.Setting, "0xC8"));
        rObjectDictionary.Add(oiObject);

        // Huge VAR Object 0x3006 is one variable of ARRAY [0..348] OF BYTE, which is 349 elements,
        // with its full default given as one hex string.
        rObjectDictionary.Add(new ObjectInfo(0x3006, "Huge VAR Object", "ARRAY [0..348] OF BYTE", EntryFlags.Write | EntryFlags.Read, "000102030405060708090a0b0c0d0e0f101112131415161718191a1b1c1d1e1f202122232425262728292a2b2c2d2e2f303132333435363738393a3b3c3d3e3f404142434445464748494a4b4c4d4e4f505152535455565758595a5b5c5d5e5f606162636465666768696a6b6c6d6e6f707172737475767778797a7b7c7d7e7f808182838485868788898a8b8c8d8e8f909192939495969798999a9b9c9d9e9fa0a1a2a3a4a5a6a7a8a9aaabacadaeafb0b1b2b3b4b5b6b7b8b9babbbcbdbebfc0c1c2c3c4c5c6c7c8c9cacbcccdcecfd0d1d2d3d4d5d6d7d8d9dadbdcdddedfe0e1e2e3e4e5e6e7e8e9eaebecedeeeff0f1f2f3f4f5f6f7f8f9fafbfcfdfeff000102030405060708090a0b0c0d0e0f101112131415161718191a1b1c1d1e1f202122232425262728292a2b2c2d2e2f303132333435363738393a3b3c3d3e3f404142434445464748494a4b4c4d4e4f505152535455565758595a5b5c"));
        // Object 0x3007 is built with the array constructor, using element type BIT3 and 5 as the
        // count. A writable subindex 0 entry with no type is then added explicitly.
        oiObject = new ObjectInfo(0x3007, "Bit3 Array Object", "BIT3", 5, (EntryFlags.Write | EntryFlags.Read), null);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x00, null, null, (EntryFlags.Write | EntryFlags.Read), null));
        rObjectDictionary.Add(oiObject);

        oiObject = new ObjectInfo(0x3008, "Basedatatype Arrays Object", ObjectCode.Record);

        // Object 0x3008 is a record of array-typed and bit-array entries, each with a default as
        // wide as the type, for example eight hex digits for ARRAY [0..3] OF BYTE.
        oiObject.AddEntry(new EntryInfo(oiObject, 0x00, null, null, (EntryFlags.Write | EntryFlags.Read), null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "ByteArr", "ARRAY [0..3] OF BYTE", (EntryFlags.Write | EntryFlags.Read), "aaaaaaaa"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "UintArr", "ARRAY [0..1] OF UINT", (EntryFlags.Write | EntryFlags.Read), "bbbbbbbb"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x03, "IntArr", "ARRAY [0..1] OF INT", (EntryFlags.Write | EntryFlags.Read), "cccccccc"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x04, "SintArr", "ARRAY [0..3] OF SINT", (EntryFlags.Write | EntryFlags.Read), "dddddddd"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x05, "DintArr", "ARRAY [0..0] OF DINT", (EntryFlags.Write | EntryFlags.Read), "eeeeeeee"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x06, "UdintArr", "ARRAY [0..0] OF UDINT", (EntryFlags.Write | EntryFlags.Read), "ffffffff"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x07, "BitArr32", "BITARR32", (EntryFlags.Write | EntryFlags.Read), "11111111"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x08, "BitArr16", "BITARR16", (EntryFlags.Write | EntryFlags.Read), "dddd"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x09, "BitArr8", "BITARR8", (EntryFlags.Write | EntryFlags.Read), "ee"));
        rObjectDictionary.Add(oiObject);

        // The huge array and huge record objects shrink on PIC24: elements of ARRAY [0..1] OF BYTE
        // (2 bytes) with 0xFF (255) as the count argument. Otherwise the elements are ARRAY
        // [0..127] OF BYTE (128 bytes) with 0xFE (254).
        if ((bool)SlaveSettings[SettingNames.PIC24uController].FormattedValue)
        {
          oiObject = new ObjectInfo(0x3009, "Huge Array Object", "ARRAY [0..1] OF BYTE", 0xFF, (EntryFlags.Write | EntryFlags.Read), null);
          oiObject.AddEntry(new EntryInfo(oiObject, 0x00, null, null, (EntryFlags.Write | EntryFlags.Read), null));
          rObjectDictionary.Add(oiObject);
          oiObject = new ObjectInfo(0x300A, "Huge Record Object", "ARRAY [0..1] OF BYTE", 0xFF, (EntryFlags.Write | EntryFlags.Read), null);
          oiObject.AddEntry(new EntryInfo(oiObject, 0x00, null, null, (EntryFlags.Write | EntryFlags.Read), null));
          // ReqObjectCode is set after construction, which makes 0x300A a record although it is
          // built with the same constructor as the array 0x3009.
          oiObject.ReqObjectCode = ObjectCode.Record;
          rObjectDictionary.Add(oiObject);
        }
        else
        {
          oiObject = new ObjectInfo(0x3009, "Huge Array Object", "ARRAY [0..127] OF BYTE", 0xFE, (EntryFlags.Write | EntryFlags.Read), null);
          oiObject.AddEntry(new EntryInfo(oiObject, 0x00, null, null, (EntryFlags.Write | EntryFlags.Read), null));
          rObjectDictionary.Add(oiObject);
          oiObject = new ObjectInfo(0x300A, "Huge Record Object", "ARRAY [0..127] OF BYTE", 0xFE, (EntryFlags.Write | EntryFlags.Read), null);
          oiObject.AddEntry(new EntryInfo(oiObject, 0x00, null, null, (EntryFlags.Write | EntryFlags.Read), null));
          // In the non-PIC24 case the same override turns 0x300A into a record.
          oiObject.ReqObjectCode = ObjectCode.Record;
          rObjectDictionary.Add(oiObject);
        }

        // The defaults here have exact widths: STRING(5) gets ten hex digits (five bytes), the
        // five-element byte array gets ten digits, and each USINT entry gets two.
        oiObject = new ObjectInfo(0x300B, "Byte Arrays with odd word length", ObjectCode.Record);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "String (def: 12345)", "STRING(5)", (EntryFlags.Write | EntryFlags.Read), "3132333435"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "SubIndex2 (def: 0x66)", "USINT", EntryFlags.Read, "66"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x03, "ByteArray (def: 0x778899AABB)", "ARRAY [0..4] OF BYTE", (EntryFlags.Write | EntryFlags.Read), "778899AABB"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x04, "SubIndex4 (def: 0xCC)", "USINT", (EntryFlags.Write | EntryFlags.Read), "CC"));
        rObjectDictionary.Add(oiObject);

        // Max entry size object 0x300C, an ARRAY [0..8193] OF BYTE of 8194 bytes, is left out when
        // PIC24uController is true.
        if (!(bool)SlaveSettings[SettingNames.PIC24uController].FormattedValue)
        {
          rObjectDictionary.Add(new ObjectInfo(0x300C, "Max entry size object", "ARRAY [0..8193] OF BYTE", EntryFlags.Read, null));
        }

        // Slave-to-slave test object 0x300D has two writable command fields and two read-only
        // status fields, all with null defaults.
        oiObject = new ObjectInfo(0x300D, "Slave-to-Slave test object", ObjectCode.Record);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Destination slave address", "UINT", (EntryFlags.Write | EntryFlags.Read), null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "Command", "USINT", (EntryFlags.Write | EntryFlags.Read), null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x03, "Status", "USINT", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x04, "IdentValue", "UDINT", EntryFlags.Read, null));
        rObjectDictionary.Add(oiObject);

        // Objects 0x300E, 0x300F and 0x3012 each pair a writable subindex 0 with read-only data
        // entries. 0x300F is an array of three UINT16 values built with the array constructor,
        // while the other two are records.
        oiObject = new ObjectInfo(0x300E, "si0_rw sin_ro test object", ObjectCode.Record);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x00, null, null, (EntryFlags.Write | EntryFlags.Read), null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "RO SI1", "UINT", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "RO SI2", "UINT", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x03, "RO SI3", "UINT", EntryFlags.Read, null));
        rObjectDictionary.Add(oiObject);

        oiObject = new ObjectInfo(0x300F, "si0_rw sin_ro test object", "UINT16", 3, EntryFlags.Read, null);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x00, null, null, (EntryFlags.Write | EntryFlags.Read), null));
        rObjectDictionary.Add(oiObject);

        // 0x3010 works the other way round: it has no explicit subindex 0, and all three data
        // entries are write-only.
        oiObject = new ObjectInfo(0x3010, "si0_ro sin_wo test object", ObjectCode.Record);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "WO SI1", "UINT", EntryFlags.Write, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "WO SI2", "UINT", EntryFlags.Write, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x03, "WO SI3", "UINT", EntryFlags.Write, null));
        rObjectDictionary.Add(oiObject);

        oiObject = new ObjectInfo(0x3012, "si0_rw sin_ro test object", ObjectCode.Record);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x00, null, null, (EntryFlags.Write | EntryFlags.Read), null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "RO SI1", "UINT", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "RO SI2", "UINT", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x03, "RO SI3", "UINT", EntryFlags.Read, null));
        rObjectDictionary.Add(oiObject);

        // The bit-array variables 0x3013 to 0x3015 add the 32-bit, 16-bit and 8-bit bit-array
        // types as plain variables, alongside the record entries of 0x3008.
        rObjectDictionary.Add(new ObjectInfo(0x3013, "BitArr32 Variable Object", "BITARR32", (EntryFlags.Write | EntryFlags.Read), null));
        rObjectDictionary.Add(new ObjectInfo(0x3014, "BitArr16 Variable Object", "BITARR16", (EntryFlags.Write | EntryFlags.Read), null));
        rObjectDictionary.Add(new ObjectInfo(0x3015, "BitArr8 Variable Object", "BITARR8", (EntryFlags.Write | EntryFlags.Read), null));

        // Empty record object 0x3016 has only a writable subindex 0, with the default "00".
        oiObject = new ObjectInfo(0x3016, "empty record object", ObjectCode.Record);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x00, null, null, (EntryFlags.Write | EntryFlags.Read), "00"));
        rObjectDictionary.Add(oiObject);

        rObjectDictionary.Add(new ObjectInfo(0x3017, "EoE send data", "ARRAY [0..0] OF BYTE", EntryFlags.Write | EntryFlags.Read, string.Empty));

        rObjectDictionary.Add(new ObjectInfo(0x3018, "string object", "STRING(30)", (EntryFlags.Write | EntryFlags.Read), null));
        // Process data for the test application: an input counter and an overrun value at 0x6000
        // and 0x6020 flagged ReadPdo, and two writable output counters at 0x7020 and 0x7030
        // flagged WritePdo.
        rObjectDictionary.Add(new ObjectInfo(0x6000, "InputCounter", "UINT32", (EntryFlags.Read | EntryFlags.ReadPdo), null));
        rObjectDictionary.Add(new ObjectInfo(0x6020, "Counter Overrun", "UINT16", (EntryFlags.Read | EntryFlags.ReadPdo), null));
        rObjectDictionary.Add(new ObjectInfo(0x7020, "OutputCounter", "UINT32", (EntryFlags.Write | EntryFlags.Read | EntryFlags.WritePdo), null));
        rObjectDictionary.Add(new ObjectInfo(0x7030, "Output Counter 1", "UINT32", (EntryFlags.Write | EntryFlags.Read | EntryFlags.WritePdo), null));

        // StackConfiguration 0x8000 lists forty-eight read-only BOOL entries at subindices 0x01 to
        // 0x30, with no gaps, named after configuration switches. All defaults are null, so no
        // value is filled in from SlaveSettings here.
        oiObject = new ObjectInfo(0x8000, "StackConfiguration", ObjectCode.Record);
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "ESC_EEPROM_EMULATION", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "EL9800_HW", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x03, "MCI_HW", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x04, "FC1100_HW", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x05, "CONTROLLER_16BIT", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x06, "CONTROLLER_32BIT", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x07, "_PIC18", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x08, "_PIC24", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x09, "ESC_16BIT_ACCESS", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0a, "ESC_32BIT_ACCESS", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0b, "MBX_16BIT_ACCESS", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0c, "BIG_ENDIAN_16BIT", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0d, "BIG_ENDIAN_FORMAT", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0e, "EXT_DEBUGER_INTERFACE", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x0f, "UC_SET_ECAT_LED", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x10, "ESC_SUPPORT_ECAT_LED", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x11, "AL_EVENT_ENABLED", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x12, "DC_SUPPORTED", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x13, "ECAT_TIMER_INT", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x14, "INTERRUPTS_SUPPORTED", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x15, "TEST_APPLICATION", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x16, "EL9800_APPLICATION", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x17, "CiA402_DEVICE", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x18, "SAMPLE_APPLICATION", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x19, "SAMPLE_APPLICATION_INTERFACE", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x1a, "MAILBOX_QUEUE", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x1b, "AOE_SUPPORTED", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x1c, "COE_SUPPORTED", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x1d, "COMPLETE_ACCESS_SUPPORTED", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x1e, "SEGMENTED_SDO_SUPPORTED", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x1f, "SDO_RES_INTERFACE", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x20, "BACKUP_PARAMETER_SUPPORTED", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x21, "STORE_BACKUP_PARAMETER_IMMEDIATELY", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x22, "DIAGNOSIS_SUPPORTED", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x23, "EMERGENCY_SUPPORTED", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x24, "VOE_SUPPORTED", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x25, "SOE_SUPPORTED", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x26, "EOE_SUPPORTED", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x27, "STATIC_ETHERNET_BUFFER", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x28, "FOE_SUPPORTED", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x29, "MAILBOX_SUPPORTED", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x2a, "BOOTSTRAPMODE_SUPPORTED", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x2b, "OP_PD_REQUIRED", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x2c, "ESC_SM_WD_SUPPORTED", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x2d, "STATIC_OBJECT_DIC", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x2e, "ESC_EEPROM_ACCESS_SUPPORT", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x2f, "EXPLICIT_DEVICE_ID", "BOOL", EntryFlags.Read, null));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x30, "CHECK_SM_PARAM_ALIGNMENT", "BOOL", EntryFlags.Read, null));
        // Adding an entry here means using the next free subindex after 0x30 to keep the list
        // gapless.
        rObjectDictionary.Add(oiObject);

        // ESM variables 0xA000 appears only with DcSupported. Like map 0x1AFF it depends on DC,
        // but unlike that map it does not depend on MaxPdInSize.
        if ((bool)SlaveSettings[SettingNames.DcSupported].FormattedValue)
        {
          oiObject = new ObjectInfo(0xA000, "ESM variables", ObjectCode.Record);
          oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "nEcatStateTrans", "UINT", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "EsmTimeoutCounter", "INT", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x03, "i16WaitForPllRunningTimeout", "INT", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x04, "i16WaitForPllRunningCnt", "INT", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x05, "u16LocalErrorCode", "UINT", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x06, "bApplEsmPending", "BOOL", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x07, "bEcatWaitForAlControlRes", "BOOL", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x08, "bEcatOutputUpdateRunning", "BOOL", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x09, "bEcatInputUpdateRunning", "BOOL", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x0A, "bEcatFirstOutputsReceived", "BOOL", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x0B, "bLocalErrorFlag", "BOOL", EntryFlags.Read, string.Empty));
          // Paddings sit at 0x0C (2 bits) and 0x16 (3 bits); subindices 0x0D to 0x10 and 0x17 to
          // 0x20 are never created.
          oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x0C, 2));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x11, "WdTrigger", "BOOL", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x12, "bDcSyncActive", "BOOL", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x13, "bEscIntEnabled", "BOOL", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x14, "bDcRunning", "BOOL", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x15, "bSmSyncSequenceValid", "BOOL", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(EntryInfo.CreatePadding(oiObject, 0x16, 3));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x21, "EcatWdValue", "UINT", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x22, "EcatWdCounter", "UINT", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x23, "Sync0WdCounter", "UINT", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x24, "Sync0WdValue", "UINT", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x25, "Sync1WdCounter", "UINT", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x26, "Sync1WdValue", "UINT", EntryFlags.Read, string.Empty));
          oiObject.AddEntry(new EntryInfo(oiObject, 0x27, "LatchInputSync0Value", "UINT", EntryFlags.Read, string.Empty));
          // All entries of 0xA000 are read-only with an empty default string.
          rObjectDictionary.Add(oiObject);
        }

        // The test application's MDP object has a module count default of "0000", and its profile
        // list has a single zero entry.
        oiObject = new ObjectInfo();
        oiObject.Index = 0xf000;
        oiObject.ReqObjectCode = ObjectCode.Record;
        oiObject.Name = "Modular Device Profile";
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, "Index distance", "UINT16", EntryFlags.Read, "1000"));
        oiObject.AddEntry(new EntryInfo(oiObject, 0x02, "Maximum number of modules", "UINT16", EntryFlags.Read, "0000"));
        rObjectDictionary.Add(oiObject);

        oiObject = new ObjectInfo();
        oiObject.Index = 0xf010;
        oiObject.ReqObjectCode = ObjectCode.Array;
        oiObject.Name = "Module Profile List";
        oiObject.AddEntry(new EntryInfo(oiObject, 0x01, string.Empty, "UINT32", EntryFlags.Read, "00000000"));
        rObjectDictionary.Add(oiObject);
      }
      else if (!string.IsNullOrEmpty(SelectedApplication))
      {
        // When no built-in application flag is set but SelectedApplication names something, that
        // application's objects are merged. An unknown name is logged as an error, and the
        // dictionary keeps only the communication objects built above.
        if (Applications.Contains(SelectedApplication))
        {
          SlaveApplication application = Applications[SelectedApplication];

          // Objects whose index is already in the dictionary are skipped, so the communication
          // objects built above win over application objects with the same index. Each remaining
          // object is added as the enumeration yields it.
          foreach (ObjectInfo od in application.ObjectDictionary)
          {
            if (!rObjectDictionary.Contains(od.Index))
            {
              // The lookup here is by index, which is different from the fragment merge at the
              // end.
              rObjectDictionary.Add(od);
            }
          }

          // The four profile values are then taken from the application without any check,
          // replacing the values derived from the 0x1000 setting and the 5001 test at the start,
          // even when the application's values are zero.
          rObjectDictionary.DeviceProfile = application.ObjectDictionary.DeviceProfile;
          rObjectDictionary.ModuleProfile = application.ObjectDictionary.ModuleProfile;
          rObjectDictionary.ObjectIndexIncrement = application.ObjectDictionary.ObjectIndexIncrement;
          rObjectDictionary.PdoMappingObjectIndexIncrement = application.ObjectDictionary.PdoMappingObjectIndexIncrement;
        }
        else
        {
          // An unknown application name does not throw; the method logs the error and continues
          // with the renaming and fragment steps.
          ProjectLogger.AppendToLogger(LogLevel.Error, "Selected application '" + SelectedApplication + "' is not available in the application list.");
        }
      }

      // if mailbox is not supported indices for Rxpdo and Txpdo assign must be 0x1C10 and 0x1C11
      if (!(bool)SlaveSettings[SettingNames.MailboxSupported].FormattedValue)
      {
        // rename index 0x1C12 to 0x1C10
        if (rObjectDictionary.Contains(0x1C12))
        {
          // The object is re-indexed in place through its Index setter after being found by its
          // old index. The Contains check skips branches that never create the object, for example
          // EL9800 without PIC24.
          rObjectDictionary[0x1C12].Index = 0x1C10;
        }

        // rename index 0x1C13 to 0x1C11
        if (rObjectDictionary.Contains(0x1C13))
        {
          // The same in-place re-indexing applies to TxPDO assign; 0x1C14 from the test
          // application keeps its index.
          rObjectDictionary[0x1C13].Index = 0x1C11;
        }
      }
      
      // if additional esi fragments are available, transfer fragment values to the slave settings and add loaded object dictionary
      if (_EsiFragments != null)
      {
        // Both the null and the empty case skip fragment processing. The FirstOrDefault test below
        // also requires at least one fragment with bUserFragment set.
        if (_EsiFragments.Count > 0)
        {
          if (_EsiFragments.FirstOrDefault(x => x.bUserFragment) != null)
          {
            // the user fragments are copied, because fragments are removed from the list inside the loop
            EsiFragment[] userFragments = _EsiFragments.Where(x => x.bUserFragment).ToArray();
            // A scratch XmlDocument with only an EtherCATInfo root collects the user fragments.
            // This method does not store it anywhere; it serves only as input for
            // ParseDeviceElement.
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("EtherCATInfo"));

            foreach (EsiFragment fragment in userFragments)
            {
              // Each fragment is written into the scratch document before the removal checks, so a
              // fragment removed from _EsiFragments still contributes its objects to this call's
              // result.
              fragment.AddDeviceFragment(doc.DocumentElement, this);

              // if device description datatypes has changed, delete fragment
              if (fragment.Path == @"/EtherCATInfo/Descriptions/Devices/Device/Profile/Dictionary/DataTypes")
              {
                // Fragments whose path is the dictionary data types or objects are dropped from
                // _EsiFragments, so the next call of this method no longer sees or parses them.
                _EsiFragments.Remove(fragment);
              }

              // if object dictionary contains changes or objects delete the fragment
              if (fragment.Path == @"/EtherCATInfo/Descriptions/Devices/Device/Profile/Dictionary/Objects")
              {
                _EsiFragments.Remove(fragment);
              }

              // A device-level fragment is dropped when any of its values, resolved through
              // GetValue against SlaveSettings, yields a node named Sm, RxPdo or TxPdo. Other
              // device fragments stay in _EsiFragments.
              if (fragment.Path == @"/EtherCATInfo/Descriptions/Devices/Device")
              {
                bool bDeleteFragment = false;

                foreach (EsiFragmentValue fragmentValue in fragment.FragmentValues)
                {
                  // GetValue may return null, which is skipped; an empty list leaves
                  // bDeleteFragment false for that value.
                  List<XmlNode> nodes = fragmentValue.GetValue(SlaveSettings);

                  if (nodes != null)
                  {
                    foreach (XmlNode node in nodes)
                    {
                      // Node names are compared exactly and case-sensitively, so only "Sm",
                      // "RxPdo" and "TxPdo" count.
                      if (node.Name == @"Sm")
                      {
                        bDeleteFragment = true;
                        break;
                      }

                      if (node.Name == @"RxPdo")
                      {
                        bDeleteFragment = true;
                        break;
                      }

                      if (node.Name == @"TxPdo")
                      {
                        bDeleteFragment = true;
                        break;
                      }
                    }
                  }

                  // The inner break leaves only the node loop; this check also leaves the value
                  // loop, so the scan stops at the first matching node.
                  if (bDeleteFragment)
                  {
                    break;
                  }
                }

                if (bDeleteFragment)
                {
                  // Removal uses the fragment reference taken from the copied array, so it removes
                  // this exact instance from _EsiFragments.
                  _EsiFragments.Remove(fragment);
                }
              }
            }

            // create temporary object dictionary from esi file handler to get additional objects from esi fragments
            ObjectInfoCollection odc = EsiFileHandler.ParseDeviceElement(doc.SelectSingleNode(@"/EtherCATInfo/Descriptions/Devices/Device"));

            // ParseDeviceElement receives the Device node built from all user fragments, including
            // those just removed; a null result adds nothing.
            if (odc != null)
            {
              foreach (ObjectInfo od in odc)
              {
                // This check passes the ObjectInfo itself, not its index as the application merge
                // does, so duplicate detection follows that Contains overload's own rule in
                // ObjectInfoCollection.
                if (!rObjectDictionary.Contains(od))
                {
                  rObjectDictionary.Add(od);
                }
              }
            }
          }
        }
      }

      // A new collection is returned on every call, and every call repeats all setting reads. A
      // wrongly typed setting makes a cast or conversion throw before anything is returned, and no
      // partial dictionary is handed out.
      return rObjectDictionary;
    }
    #endregion [--- Methods ---]
  }
}
