/*
 * Builds one RxPDO or TxPDO category from the device node's RxPdo or TxPdo children. The category
 * holds a list of PDOCategoryData, and each of those holds a list of EntryData. All three levels
 * share one protocol. GetRequiredStringCatBytes sums string bytes down the tree, and
 * AddStringReferences registers each non-empty name and stores its index. GetSiiData then
 * concatenates the category header, each PDO's 8-byte header and each entry's 8-byte record.
 * Length grows by each parsed PDO's size, so it matches the bytes written after the header.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace ET9300Utilities.Sii
{
  /// <summary>
  /// One RxPDO or TxPDO category. Each PDO adds an 8-byte header plus 8 bytes per entry.
  /// </summary>
  class PDOCategory : Category
  {
    #region Vars

    /// <summary>
    /// PDOs are held in document order, which is also the order they are written and registered.
    /// </summary>
    private List<PDOCategoryData> _PDOList;

    #endregion

    #region Properties

    internal List<PDOCategoryData> PDOList { get { return this._PDOList; } }

    #endregion

    #region Constructors

    /// <summary>
    /// Accepts only RxPDO and TxPDO and throws for any other type. The list starts empty and Length
    /// is not changed.
    /// </summary>
    internal PDOCategory(CategoryType pdoType)
      : base(pdoType)
    {
      if (pdoType != CategoryType.RxPDO && pdoType != CategoryType.TxPDO)
      {
        throw new System.Exception("Invalid Category \"" + pdoType.ToString() + "\" selected for a PDO category");
      }
      this._PDOList = new List<PDOCategoryData>();
    }

    internal PDOCategory(CategoryType pdoType, DeviceDescription devicedescription)
      : base(pdoType)
    {
      if (pdoType != CategoryType.RxPDO && pdoType != CategoryType.TxPDO)
      {
        throw new System.Exception("Invalid Category \"" + pdoType.ToString() + "\" selected for a PDO category");
      }
      // Selects children named RxPdo, or TxPdo when the type is TxPDO. The names are compared
      // exactly, case included.
      string NodeName = "RxPdo";
      // Type is the value set by the base constructor from pdoType.
      if (Type == CategoryType.TxPDO)
      {
        NodeName = "TxPdo";
      }
      this._PDOList = new List<PDOCategoryData>();
      // Only direct children of the device node are scanned. Deeper elements with the same name
      // are ignored.
      foreach (XmlNode node in devicedescription.DeviceNode.ChildNodes)
      {
        if (node.Name == NodeName)
        {
          // A PDO whose constructor throws, for example one without an Sm attribute, is dropped.
          // It is not added to the list or to Length.
          try
          {
            PDOCategoryData pdotemp = new PDOCategoryData(node);
            this._PDOList.Add(pdotemp);
            Length += pdotemp.Length;
          }
          catch
          {
            //do nothing
          }
        }
      }
    }

    #endregion

    #region Class Functions

    /// <summary>
    /// For example, one PDO with 2 entries gives 4 + 8 + 16 = 28 bytes. A category with no PDOs
    /// returns an empty array, so not even its header is emitted.
    /// </summary>
    internal override byte[] GetSiiData()
    {
      List<byte> buffer = new List<byte>();
      buffer.AddRange(base.GetSiiData());
      for (int i = 0; i < this._PDOList.Count; i++)
      {
        buffer.AddRange(this._PDOList[i].GetSiiData());
      }
      // check for "Empty Category", where cat header = 4 bytes & PDOs = 0 bytes
      if (buffer.Count == 4)
        return new byte[0];
      return buffer.ToArray();
    }

    /// <summary>
    /// Sums each PDO's name bytes and entry name bytes, in the same order AddStringReferences walks
    /// them.
    /// </summary>
    internal override UInt16 GetRequiredStringCatBytes()
    {
      ushort rtnVal = 0;
      for (int i = 0; i < this._PDOList.Count; i++)
      {
        rtnVal += this._PDOList[i].GetRequiredStringCatBytes();
      }
      return rtnVal;
    }

    /// <summary>
    /// Must run before GetSiiData, because each PDO's index bytes stay 0 until then. Each PDO name
    /// is added before its entries' names.
    /// </summary>
    internal override void AddStringReferences(ref StringCategory strcat)
    {
      for (int i = 0; i < this._PDOList.Count; i++)
      {
        this._PDOList[i].AddStringReferences(ref strcat);
      }
    }
    #endregion
  }

  /// <summary>
  /// One PDO: an 8-byte header followed by its entries. The entry count is taken from the list.
  /// </summary>
  class PDOCategoryData
  {

    #region Vars

    private UInt16 _Index;
    // num entries is calculated
    private byte _SyncM;
    private byte _Synchronization;
    private byte _NameIdx;
    private String _Name;
    private UInt16 _Flags;
    private List<EntryData> _Entries;

    private UInt16 _Length;
    #endregion

    #region Properties

    internal UInt16 Index { get { return this._Index; } }
    /// <summary>
    /// The count is written as one byte. Convert.ToByte throws an OverflowException above 255
    /// entries.
    /// </summary>
    internal byte NumberOfEntries
    {
      get
      {
        if (this._Entries == null)
        {
          return 0;
        }
        return Convert.ToByte(this._Entries.Count);
      }
    }

    internal byte SyncM { get { return this._SyncM; } }
    internal byte Synchronization { get { return this._Synchronization; } }
    internal byte NameIdx { get { return this._NameIdx; } }
    internal UInt16 Flags { get { return this._Flags; } }
    internal List<EntryData> Entries { get { return this._Entries; } }
    public UInt16 Length { get { return this._Length; } }
    #endregion

    #region Constructors

    /// <summary>
    /// Synchronization and Flags are never read from the node, so they are always written as 0.
    /// </summary>
    internal PDOCategoryData(XmlNode Node)
    {
      this._Index = 0;
      // Stays 0xFF only if the value is never assigned. A missing Sm attribute throws below
      // instead.
      this._SyncM = 0xFF;
      this._Synchronization = 0;
      this._NameIdx = 0;
      this._Name = String.Empty;
      this._Flags = 0;
      this._Entries = new List<EntryData>();
      XmlNode tempnode = Node.SelectSingleNode("Index");
      if (tempnode != null)
      {
        this._Index = EsiSiiHandler.ConvertHexDecValueToUint16(tempnode.InnerText, false);
      }
      if (Node.Attributes["Sm"] != null)
      {
        // A value over 255 makes Convert.ToByte throw. Like the missing-Sm exception, this escapes
        // to PDOCategory, which drops the PDO.
        this._SyncM = Convert.ToByte(EsiSiiHandler.ConvertHexDecValueToUint16(Node.Attributes["Sm"].Value, false));
      }
      else
        throw new Exception("PDO is not assigned to a SyncManager");
      tempnode = Node.SelectSingleNode("Name");
      if (tempnode != null)
      {
        this._Name = tempnode.InnerText;
      }

      // SelectNodes("Entry") takes direct Entry children in document order. An exception from any
      // EntryData constructor also escapes, so one bad entry drops the whole PDO.
      foreach (XmlNode entrynode in Node.SelectNodes("Entry"))
      {
        this._Entries.Add(new EntryData(entrynode));
      }
      // For example 3 entries give 8 + 24 = 32 bytes.
      this._Length = Convert.ToUInt16(8 + this._Entries.Count * 8);
    }

    #endregion

    #region Class Functions

    /// <summary>
    /// Header: 2-byte index, entry count, sync manager, synchronization, name index, 2-byte flags.
    /// </summary>
    internal byte[] GetSiiData()
    {
      // Writes 8 + 8 × entries bytes, matching _Length. For example, 2 entries give 24 bytes.
      List<byte> buffer = new List<byte>();
      buffer.AddRange(BitConverter.GetBytes(Index));
      buffer.Add(NumberOfEntries);
      buffer.Add(SyncM);
      buffer.Add(Synchronization);
      buffer.Add(NameIdx);
      buffer.AddRange(BitConverter.GetBytes(Flags));
      foreach (EntryData en in Entries)
      {
        buffer.AddRange(en.GetSiiData());
      }
      return buffer.ToArray();
    }

    /// <summary>
    /// For example, a name "RxPDO" needs 6 bytes, plus whatever its entries need.
    /// </summary>
    internal UInt16 GetRequiredStringCatBytes()
    {
      UInt16 rtnVal = 0;
      if (!String.IsNullOrEmpty(_Name))
        rtnVal += Convert.ToUInt16(_Name.Length + 1);
      for (int i = 0; i < _Entries.Count; i++)
      {
        rtnVal += _Entries[i].GetRequiredStringCatBytes();
      }
      return rtnVal;
    }

    internal void AddStringReferences(ref StringCategory strcat)
    {
      if (!String.IsNullOrEmpty(_Name))
        _NameIdx = strcat.AddString(_Name);
      for (int i = 0; i < _Entries.Count; i++)
      {
        _Entries[i].AddStringReferences(ref strcat);
      }
    }
    #endregion
  }

  /// <summary>
  /// One 8-byte PDO entry record.
  /// </summary>
  class EntryData
  {

    #region Private
    private UInt16 _Index;
    private byte _SubIndex;
    private byte _NameIdx;
    private String _Name;
    private byte _DataType;
    private byte _BitLength;
    #endregion

    #region Properties

    internal UInt16 Index { get { return this._Index; } }
    internal byte SubIndex { get { return this._SubIndex; } }
    internal byte NameIdx { get { return this._NameIdx; } }

    public byte DataType { get { return this._DataType; } }

    public byte BitLength { get { return this._BitLength; } }
    #endregion

    #region Constructors

    /// <summary>
    /// The node must be an element named "Entry", or an XmlException is thrown before any field is
    /// set.
    /// </summary>
    internal EntryData(XmlNode EntryNode)
    {
      if (EntryNode == null || EntryNode.Name != "Entry")
      {
        throw new XmlException("Invalid Xml Node passed to EntryData Constructor");
      }
      this._Index = 0;
      this._SubIndex = 0;
      this._NameIdx = 0;
      this._Name = String.Empty;
      this._DataType = 0;
      this._BitLength = 0;

      // datatype lookup table
      CoEDataType[] CoETable = new CoEDataType[]
      {
        new CoEDataType("^BOOL$", 0x0001), new CoEDataType("^BIT$", 0x0001), new CoEDataType("^SINT$", 0x0002), new CoEDataType("^INT$", 0x0003), 
        new CoEDataType("^DINT$", 0x0004), new CoEDataType("^USINT$", 0x0005), new CoEDataType("^UINT$", 0x0006), new CoEDataType("^UDINT$", 0x0007), 
        new CoEDataType("^REAL$", 0x0008), new CoEDataType("^STRING\\([0-9]+\\)$", 0x0009), new CoEDataType("^ARRAY \\[0..[0-9]+\\] OF BYTE$", 0x000A), 
        new CoEDataType("^ARRAY \\[0..[0-9]+\\] OF UINT$", 0x000B), new CoEDataType("^INT24$", 0x0010), new CoEDataType("^LREAL$", 0x0011), 
        new CoEDataType("^INT40$", 0x0012), new CoEDataType("^INT48$", 0x0013), new CoEDataType("^INT56$", 0x0014), new CoEDataType("^LINT$", 0x0015), 
        new CoEDataType("^UINT24$", 0x0016), new CoEDataType("^UINT40$", 0x0018), new CoEDataType("^UINT48$", 0x0019), new CoEDataType("^UINT56$", 0x001A), 
        new CoEDataType("^ULINT$", 0x001B), new CoEDataType("^GUID$", 0x001D), new CoEDataType("^BYTE$", 0x001E), new CoEDataType("^WORD$", 0x001F), 
        new CoEDataType("^DWORD$", 0x0020), new CoEDataType("^BITARR8$", 0x002D), new CoEDataType("^BITARR16$", 0x002E), new CoEDataType("^BITARR32$", 0x002F), 
        new CoEDataType("^BIT1$", 0x0030), new CoEDataType("^BIT2$", 0x0031), new CoEDataType("^BIT3$", 0x0032), new CoEDataType("^BIT4$", 0x0033), 
        new CoEDataType("^BIT5$", 0x0034), new CoEDataType("^BIT6$", 0x0035), new CoEDataType("^BIT7$", 0x0036), new CoEDataType("^BIT8$", 0x0037), 
        new CoEDataType("^ARRAY \\[0..[0-9]+\\] OF INT$", 0x0260), new CoEDataType("^ARRAY \\[0..[0-9]+\\] OF SINT$", 0x0261), 
        new CoEDataType("^ARRAY \\[0..[0-9]+\\] OF DINT$", 0x0262), new CoEDataType("^ARRAY \\[0..[0-9]+\\] OF UDINT$", 0x0263)
      };

      XmlNode Node = EntryNode.SelectSingleNode("Index");
      if (Node != null)
      {
        this._Index = EsiSiiHandler.ConvertHexDecValueToUint16(Node.InnerText, false);
      }
      Node = EntryNode.SelectSingleNode("SubIndex");
      if (Node != null)
      {
        // Convert.ToByte throws for a sub-index above 255. That exception makes the enclosing PDO
        // be dropped.
        this._SubIndex = Convert.ToByte(EsiSiiHandler.ConvertHexDecValueToUint16(Node.InnerText, false));
      }
      Node = EntryNode.SelectSingleNode("Name");
      if (Node != null)
      {
        this._Name = Node.InnerText;
      }
      Node = EntryNode.SelectSingleNode("DataType");
      if (Node != null)
      {
        // The first matching pattern wins. Each pattern is anchored with ^ and $, so "UINT"
        // matches only ^UINT$ and gives 0x06, not the code for UINT24. Regex.IsMatch is
        // case-sensitive here, so "uint" matches nothing and stays 0. "ARRAY [0..7] OF BYTE" gives
        // 0x0A.
        for (uint i = 0; i < CoETable.Length; i++)
        {
          if(System.Text.RegularExpressions.Regex.IsMatch(Node.InnerText, CoETable[i].Pattern))
          {
            // Codes above 0xFF are cut to their low byte by unchecked, so for example 0x0260 is
            // written as 0x60. Unmatched types stay 0.
            this._DataType = unchecked((byte)CoETable[i].Code);
            break;
          }
        }
      }
      Node = EntryNode.SelectSingleNode("BitLen");
      if (Node != null)
      {
        // Convert.ToByte throws when the bit length is over 255.
        this._BitLength = Convert.ToByte(EsiSiiHandler.ConvertHexDecValueToUint16(Node.InnerText, true));
      }
    }

    #endregion

    #region Class Functions

    /// <summary>
    /// Gives 8 bytes: 2-byte index, sub-index, name index, data type, bit length and 2 reserved
    /// zeros. For example, index 0x7000, sub-index 1, UINT and 16 bits give 00 70 01 nn 06 10 00 00
    /// on a little-endian host, where nn is the name index.
    /// </summary>
    internal byte[] GetSiiData()
    {
      List<byte> buffer = new List<byte>();
      buffer.AddRange(BitConverter.GetBytes(this._Index));
      buffer.Add(this._SubIndex);
      buffer.Add(this._NameIdx);
      buffer.Add(this._DataType);
      buffer.Add(this._BitLength);
      buffer.AddRange(new byte[2]);// reserved 2 bytes
      return buffer.ToArray();
    }

    internal UInt16 GetRequiredStringCatBytes()
    {
      UInt16 rtnVal = 0;
      if (!String.IsNullOrEmpty(_Name))
        rtnVal += Convert.ToUInt16(_Name.Length + 1);
      return rtnVal;
    }

    /// <summary>
    /// An empty name is not registered, so its index stays 0.
    /// </summary>
    internal void AddStringReferences(ref StringCategory strcat)
    {
      if (!String.IsNullOrEmpty(_Name))
        this._NameIdx = strcat.AddString(_Name);
    }
    #endregion
  }
}
