/*
 * Reads the distributed-clock settings from the device's Dc/OpMode element and writes them as a DC
 * category: the base header followed by a fixed 24-byte body. Name and Desc use a three-step
 * string protocol. GetRequiredStringCatBytes sizes their space, then AddStringReferences registers
 * them and stores the returned indices. GetSiiData must run after that, or both index bytes are
 * written as 0.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace ET9300Utilities.Sii
{
  /// <summary>
  /// Distributed-clock settings from the Dc/OpMode element, written as a 24-byte body.
  /// </summary>
  class DCCategory : Category
  {
    #region Vars
    private UInt32 _CycleTime0;
    private UInt32 _ShiftTime0;
    private UInt32 _ShiftTime1;
    private Int16 _Sync1CycleFactor;
    private UInt16 _AssignActivate;
    private Int16 _Sync0CycleFactor;
    private String _Name;
    private byte _NameIdx;
    private String _Desc;
    private byte _DescIdx;
    #endregion

    #region Constructors

    /// <summary>
    /// An empty distributed-clock category.
    /// </summary>
    internal DCCategory()
      : base(CategoryType.DC)
    {
      this._CycleTime0 = 0;
      this._ShiftTime0 = 0;
      this._ShiftTime1 = 0;
      this._Sync1CycleFactor = 0;
      this._AssignActivate = 0;
      this._Sync0CycleFactor = 0;
      this._Name = String.Empty;
      this._Desc = String.Empty;
      this._NameIdx = 0;
      this._DescIdx = 0;
    }

    /// <summary>
    /// Every field starts at zero or empty. A missing Dc/OpMode element, or any missing child,
    /// therefore still gives a body of 24 bytes with those values at 0.
    /// </summary>
    internal DCCategory(DeviceDescription description)
      : base(CategoryType.DC)
    {
      this._CycleTime0 = 0;
      this._ShiftTime0 = 0;
      this._ShiftTime1 = 0;
      this._Sync1CycleFactor = 0;
      this._AssignActivate = 0;
      this._Sync0CycleFactor = 0;
      this._Name = String.Empty;
      this._Desc = String.Empty;
      this._NameIdx = 0;
      this._DescIdx = 0;
      XmlNode node = description.DeviceNode.SelectSingleNode("Dc/OpMode");
      if (node != null)
      {
        XmlNode tempNode = node.SelectSingleNode("CycleTimeSync0");
        if (tempNode != null)
        {
          // When TryParse fails it leaves the field at 0, so non-decimal text such as hex becomes
          // 0.
          UInt32.TryParse(tempNode.InnerText, out this._CycleTime0);
        }
        tempNode = node.SelectSingleNode("ShiftTimeSync0");
        if (tempNode != null)
        {
          UInt32.TryParse(tempNode.InnerText, out this._ShiftTime0);
        }
        tempNode = node.SelectSingleNode("ShiftTimeSync1");
        if (tempNode != null)
        {
          UInt32.TryParse(tempNode.InnerText, out this._ShiftTime1);
        }
        // Only the Factor attribute of CycleTimeSync1 is read here. Int16.TryParse accepts a
        // signed value, so a negative factor such as "-2" is kept.
        tempNode = node.SelectSingleNode("CycleTimeSync1");
        if (tempNode != null)
        {
          if (tempNode.Attributes["Factor"] != null)
            Int16.TryParse(tempNode.Attributes["Factor"].Value, out _Sync1CycleFactor);
        }
        tempNode = node.SelectSingleNode("AssignActivate");
        if (tempNode != null)
        {
          // This value goes through EsiSiiHandler.ConvertHexDecValueToUint16 rather than TryParse,
          // so its accepted text formats are that helper's.
          this._AssignActivate = EsiSiiHandler.ConvertHexDecValueToUint16(tempNode.InnerText, false);
        }
        // CycleTimeSync0 is looked up a second time for its Factor attribute, which fills the last
        // 2-byte value field of the body.
        tempNode = node.SelectSingleNode("CycleTimeSync0");
        if (tempNode != null)
        {
          if (tempNode.Attributes["Factor"] != null)
            Int16.TryParse(tempNode.Attributes["Factor"].Value, out this._Sync0CycleFactor);
        }
        tempNode = node.SelectSingleNode("Name");
        if (tempNode != null)
        {
          this._Name = tempNode.InnerText;
        }
        tempNode = node.SelectSingleNode("Desc");
        if (tempNode != null)
        {
          this._Desc = tempNode.InnerText;
        }
      }
      // 4+4+4+2+2+2+1+1 = 20 data bytes, plus 4 reserved bytes written by GetSiiData.
      this.Length = 20 + 4; // padded to 24 bytes
    }

    #endregion

    #region Class Functions

    /// <summary>
    /// Body offsets after the header: cycle time 0-3, shift times 4-7 and 8-11, Sync1 factor 12-13,
    /// AssignActivate 14-15, Sync0 factor 16-17, name index 18, description index 19, reserved
    /// 20-23. Multi-byte values use BitConverter's host byte order.
    /// </summary>
    internal override byte[] GetSiiData()
    {
      List<byte> buffer = new List<byte>();
      buffer.AddRange(base.GetSiiData());
      buffer.AddRange(BitConverter.GetBytes(this._CycleTime0));
      buffer.AddRange(BitConverter.GetBytes(this._ShiftTime0));
      buffer.AddRange(BitConverter.GetBytes(this._ShiftTime1));
      buffer.AddRange(BitConverter.GetBytes(this._Sync1CycleFactor));
      buffer.AddRange(BitConverter.GetBytes(this._AssignActivate));
      buffer.AddRange(BitConverter.GetBytes(this._Sync0CycleFactor));
      buffer.Add(this._NameIdx);
      buffer.Add(this._DescIdx);
      buffer.AddRange(new byte[4]); // reserved 4 bytes, SOEM slaveinfo thinks it should be there so just add it here for precautions
      return buffer.ToArray();
    }

    /// <summary>
    /// Counts the same non-empty strings that AddStringReferences adds.
    /// </summary>
    internal override UInt16 GetRequiredStringCatBytes()
    {
      // For example, a Name of "DC" and an empty Desc give 3. This must cover the same strings
      // AddStringReferences adds, or the string category size and the indices fall out of step.
      UInt16 retVal = 0;
      if (!String.IsNullOrEmpty(_Name))
        retVal += Convert.ToUInt16(_Name.Length + 1);
      if (!String.IsNullOrEmpty(_Desc))
        retVal += Convert.ToUInt16(_Desc.Length + 1);
      return retVal;
    }

    /// <summary>
    /// An empty Name or Desc is skipped and keeps index 0.
    /// </summary>
    internal override void AddStringReferences(ref StringCategory strcat)
    {
      if (!String.IsNullOrEmpty(_Name))
        this._NameIdx = strcat.AddString(_Name);
      if (!String.IsNullOrEmpty(_Desc))
        this._DescIdx = strcat.AddString(_Desc);
    }
    #endregion

  }
}
