/*
 * Builds the SyncManager category of an SII image. The description constructor turns every direct
 * Sm child of the device node into a SyncManagerCategoryData entry, and each entry serializes to a
 * fixed 8-byte record. Length is set to eight times the entry count, which matches what GetSiiData
 * writes after the base header.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace ET9300Utilities.Sii

{
  class SyncManagerCategory : Category
  {
    #region Vars

    private List<SyncManagerCategoryData> _SmList;

    #endregion

    #region Properties

    internal List<SyncManagerCategoryData> SmList { get { return this._SmList; } }

    #endregion

    #region Constructors

    internal SyncManagerCategory()
      : base(CategoryType.SyncM)
    {
      this._SmList = new List<SyncManagerCategoryData>();
      // An empty category carries no records, so its payload length is 0.
      Length = 0;
    }

    internal SyncManagerCategory(DeviceDescription devicedescription)
      : base(CategoryType.SyncM)
    {
      this._SmList = new List<SyncManagerCategoryData>();
      // Only direct children are scanned, in document order, so the record order follows the XML;
      // four Sm elements give a Length of 32.
      foreach (XmlNode node in devicedescription.DeviceNode.ChildNodes)
      {
        if (node.Name == "Sm")
          this._SmList.Add(new SyncManagerCategoryData(node));
      }
      this.Length = Convert.ToUInt16(this._SmList.Count * 8);
    }

    #endregion

    #region Class Functions

    internal override byte[] GetSiiData()
    {
      List<byte> buffer = new List<byte>();
      buffer.AddRange(base.GetSiiData());
      for (int i = 0; i < this._SmList.Count; i++)
      {
        buffer.AddRange(this._SmList[i].GetSiiData());
      }
      return buffer.ToArray();
    }
    #endregion
  }

  /// <summary>
  /// Parses a single Sm element into an address, a size, a control byte, enable bits and a type
  /// code, and serializes them as one record.
  /// </summary>
  class SyncManagerCategoryData
  {
    #region Private Vars
    private UInt16 _StartAddress;
    private UInt16 _SmLength;
    private byte _ControlReg;
    private byte _Enable;
    private byte _SmType;
    #endregion

    #region Public Properties
    internal UInt16 StartAddress { get { return this._StartAddress; } }
    internal UInt16 SmLength { get { return this._SmLength; } }
    internal byte ControlReg { get { return this._ControlReg; } }
    internal byte Enable { get { return this._Enable; } }

    internal byte SmType { get { return this._SmType; } }
    #endregion

    #region Constructors

    internal SyncManagerCategoryData()
    {
      this._StartAddress = 0;
      this._SmLength = 0;
      this._ControlReg = 0;
      this._Enable = 0;
      this._SmType = 0;
    }

    /// <summary>
    /// Throws XmlException for a null or non-Sm node; any absent attribute leaves its field at 0.
    /// </summary>
    internal SyncManagerCategoryData(XmlNode Node)
    {
      this._StartAddress = 0;
      this._SmLength = 0;
      this._ControlReg = 0;
      this._Enable = 0;
      this._SmType = 0;
      if (Node == null || Node.Name != "Sm")
      {
        throw new XmlException("Invalid Xml Node passed to SyncManager Category constructor.");
      }
      if (Node.Attributes["StartAddress"] != null)
      {
        this._StartAddress = EsiSiiHandler.ConvertHexDecValueToUint16(Node.Attributes["StartAddress"].Value, false);
      }
      if (Node.Attributes["DefaultSize"] != null)
      {
        this._SmLength = EsiSiiHandler.ConvertHexDecValueToUint16(Node.Attributes["DefaultSize"].Value, false);
      }
      if (Node.Attributes["ControlByte"] != null)
      {
        // The value is parsed as 16-bit and then narrowed, so Convert.ToByte throws
        // OverflowException above 255.
        this._ControlReg = Convert.ToByte(EsiSiiHandler.ConvertHexDecValueToUint16(Node.Attributes["ControlByte"].Value, false));
      }
      // Enable adds 0x1, Virtual adds 0x4 and OpOnly adds 0x8, each at most once, so Enable and
      // OpOnly both true give 0x09.
      if (Node.Attributes["Enable"] != null && EsiSiiHandler.GetBoolean(Node.Attributes["Enable"].Value) == true)
      {
        this._Enable += 0x1;
      }
      if (Node.Attributes["Virtual"] != null && EsiSiiHandler.GetBoolean(Node.Attributes["Virtual"].Value) == true)
      {
        this._Enable += 0x4;
      }
      if (Node.Attributes["OpOnly"] != null && EsiSiiHandler.GetBoolean(Node.Attributes["OpOnly"].Value) == true)
      {
        this._Enable += 0x8;
      }
      // The type code comes from the exact element text; unrecognised text, including text with
      // surrounding whitespace, maps to 0.
      switch (Node.InnerText)
      {
        case "MBoxOut":
          this._SmType = 0x1;
          break;
        case "MBoxIn":
          this._SmType = 0x2;
          break;
        case "Outputs":
          this._SmType = 0x3;
          break;
        case "Inputs":
          this._SmType = 0x4;
          break;
        default:
          this._SmType = 0x0;
          break;
      }
    }

    #endregion

    #region Class Functions
    /// <summary>
    /// Record layout: start address and length as 16-bit values in host byte order, then the
    /// control byte, a zero byte, the enable byte and the type byte, giving the 8 bytes counted in
    /// Length.
    /// </summary>
    internal byte[] GetSiiData()
    {
      List<byte> buffer = new List<byte>();
      buffer.AddRange(BitConverter.GetBytes(this._StartAddress));
      buffer.AddRange(BitConverter.GetBytes(this._SmLength));
      buffer.Add(this._ControlReg);
      buffer.Add(0);
      buffer.Add(this._Enable);
      buffer.Add(this._SmType);
      return buffer.ToArray();
    }
    #endregion
  }
}
