/*
 * Builds the FMMU category of an SII image from a device description. Each Fmmu element's text
 * becomes one usage byte. The list is padded to an even count, and its size is stored in Length so
 * the header matches the payload. GetSiiData appends those bytes after the header produced by the
 * base Category.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace ET9300Utilities.Sii
{
  class FMMUCategory : Category
  {
    #region Vars

    private List<byte> _FMMUInfo;

    #endregion

    #region Public Properties

    public List<byte> FMMUInfo { get { return this._FMMUInfo; } }

    #endregion

    #region Constructors

    internal FMMUCategory()
      : base(CategoryType.FMMU)
    {
      _FMMUInfo = new List<byte>();
    }

    internal FMMUCategory(DeviceDescription description)
      : base(CategoryType.FMMU)
    {
      _FMMUInfo = new List<byte>();
      // Elements whose text matches none of the three known values add no byte.
      foreach (XmlNode node in description.DeviceNode.SelectNodes("Fmmu"))
      {
        if (node.Name != "Fmmu")
          continue;
        if (node.InnerText == "Outputs")
        {
          _FMMUInfo.Add(0x01);
        }
        else if (node.InnerText == "Inputs")
        {
          _FMMUInfo.Add(0x02);
        }
        else if (node.InnerText == "MBoxState")
        {
          _FMMUInfo.Add(0x03);
        }
      }

      // For example, Outputs, Inputs and MBoxState give 01 02 03 FF with Length 4.
      if (_FMMUInfo.Count % 2 == 1) // it must be an even count
        _FMMUInfo.Add(0xFF); // empty filler

      this.Length = Convert.ToByte(_FMMUInfo.Count); 
    }

    #endregion

    #region Class Functions

    internal override byte[] GetSiiData()
    {
      List<byte> buffer = new List<byte>();
      buffer.AddRange(base.GetSiiData());
      for (int i = 0; i < _FMMUInfo.Count; i++)
      {
        buffer.Add(_FMMUInfo[i]);
      }
      return buffer.ToArray();
    }

    #endregion
  }
}
