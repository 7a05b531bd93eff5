/*
 * Builds the General category of an SII image from a device description. The description
 * constructor reads the group and name text and sets flag bits from the mailbox, type and info
 * elements. It also derives the CoE, FoE and EoE detail bytes and a per-port physics word. The
 * strings are held until AddStringReferences registers them with the string category and stores
 * the returned indexes. GetRequiredStringCatBytes lets the caller size the string category first.
 * GetSiiData then writes the fixed 32-byte payload after the base header, so the indexes must be
 * assigned before serialization or they are written as 0.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace ET9300Utilities.Sii
{
  class GeneralCategory : Category
  {
    #region Private variables
    /// <summary>
    /// Each Idx byte is an index into the string category, set only by AddStringReferences; its
    /// paired String field holds the text until then, and the index stays 0 when that text is
    /// empty.
    /// </summary>
    private byte _GroupIdx;
    private string _GroupString;
    private byte _ImgIdx;
    private string _ImageString;
    private byte _OrderIdx;
    private string _OrderString;
    private byte _NameIdx;
    private string _NameString;
    private byte _CoEDetails;
    private byte _FoEDetails;
    private byte _EoEDetails;
    private byte _Flags;
    private Int16 _CurrentOnEbus;
    /// <summary>
    /// Holds one 4-bit field per port, with port n at bits 4n to 4n+3.
    /// </summary>
    private UInt16 _PhysicalPorts;

    #endregion
    #region Public Properties
    internal byte GroupIdx { get { return this._GroupIdx; } }
    internal byte ImgIdx { get { return this._ImgIdx; } }
    public byte OrderIdx { get { return this._OrderIdx; } }
    public byte NameIdx { get { return this._NameIdx; } }
    internal byte CoEDetails { get { return this._CoEDetails; } }
    public byte FoEDetails { get { return this._FoEDetails; } }
    public byte EoEDetails { get { return this._EoEDetails; } }
    public byte Flags { get { return this._Flags; } }
    public Int16 CurrentOnEbus { get { return this._CurrentOnEbus; } }
    public UInt16 PhysicalPorts { get { return this._PhysicalPorts; } }
    #endregion

    #region Constructors
    /// <summary>
    /// Empty category with all indexes and details zero; Length is still 0x20 because the payload
    /// size is fixed.
    /// </summary>
    internal GeneralCategory()
      : base(CategoryType.General)
    {
      this.Length = 0x20;
      this._GroupIdx = 0;
      this._GroupString = String.Empty;
      this._ImgIdx = 0;
      this._ImageString = String.Empty;
      this._OrderIdx = 0;
      this._OrderString = String.Empty;
      this._NameIdx = 0;
      this._NameString = String.Empty;
      this._CoEDetails = 0;
      this._FoEDetails = 0;
      this._EoEDetails = 0;
      this._Flags = 0;
      this._CurrentOnEbus = 0;
      this._PhysicalPorts = 0;
    }

    /// <summary>
    /// Starts from the same zero state as the default constructor and fills in only what the XML
    /// provides, so missing elements leave their fields at 0 or empty.
    /// </summary>
    internal GeneralCategory(DeviceDescription description)
      : base(CategoryType.General)
    {
      #region Temp Variables
      this.Length = 0x20;
      this._GroupIdx = 0;
      this._GroupString = String.Empty;
      this._ImgIdx = 0;
      this._ImageString = String.Empty;
      this._OrderIdx = 0;
      this._OrderString = String.Empty;
      this._NameIdx = 0;
      this._NameString = String.Empty;
      this._CoEDetails = 0;
      this._FoEDetails = 0;
      this._EoEDetails = 0;
      this._Flags = 0;
      this._CurrentOnEbus = 0;
      this._PhysicalPorts = 0;
      #endregion

      #region Group String
      XmlNode temp = description.DeviceNode.SelectSingleNode("GroupType");
      if (temp != null)
      {
        _GroupString = temp.InnerText;
      }
      #endregion

      #region Name String
      temp = description.DeviceNode.SelectSingleNode("Name");
      if (temp != null)
      {
        _NameString = temp.InnerText;
        // doesn't matter until the stringcat is built but this is used to match the files exported by EasyCat
        _OrderString = _NameString;
      }
      #endregion

      #region Flags
      // Bit 0x4 is set whenever a Mailbox element exists, whatever it contains.
      temp = description.DeviceNode.SelectSingleNode("Mailbox");
      if (temp != null)
      {
        this._Flags |= 0x4;
      }
      // Bit 0x2 is set when UseLrdLwr reads TRUE or 1; ToUpper makes the comparison ignore case.
      temp = description.DeviceNode.SelectSingleNode("Type/@UseLrdLwr");
      if (temp != null)
      {
        string tempuppercase = temp.InnerText.ToUpper();
        if (tempuppercase == "TRUE" || tempuppercase == "1")
        {
          this._Flags |= 0x2;
        }
      }
      // Bit 0x8 follows the same true-or-1 rule for IdentificationReg134.
      temp = description.DeviceNode.SelectSingleNode("Info/IdentificationReg134");
      if (temp != null)
      {
        string tempuppercase = temp.InnerText.ToUpper();
        if (tempuppercase == "TRUE" || tempuppercase == "1")
        {
          this._Flags |= 0x8;
        }
      }
      #endregion

      #region Mailbox Protocols
      //COE
      temp = description.DeviceNode.SelectSingleNode("Mailbox/CoE");
      // Bit 0x01 marks CoE as present, and each listed attribute that GetBoolean reports true adds
      // its own bit; for example, SdoInfo and PdoAssign both true give 0x07. The continue moves on
      // to the next attribute, with the same effect as break, and unknown attributes are ignored.
      if (temp != null)
      {
        this._CoEDetails = 0x01;
        // check attributes
        foreach (XmlAttribute att in temp.Attributes)
        {
          switch (att.Name)
          {
            case "SdoInfo":
              if (!EsiSiiHandler.GetBoolean(att.Value))
                continue;
              this._CoEDetails |= 0x02;
              break;
            case "PdoAssign":
              if (!EsiSiiHandler.GetBoolean(att.Value))
                continue;
              this._CoEDetails |= 0x04;
              break;
            case "PdoConfig":
              if (!EsiSiiHandler.GetBoolean(att.Value))
                continue;
              this._CoEDetails |= 0x08;
              break;
            case "PdoUpload":
              if (!EsiSiiHandler.GetBoolean(att.Value))
                continue;
              this._CoEDetails |= 0x10;
              break;
            case "CompleteAccess":
              if (EsiSiiHandler.GetBoolean(att.Value))
                this._CoEDetails |= 0x20;
              break;
          }
        }
      }

      // foe (from last settings used by easy cat)
      temp = description.DeviceNode.SelectSingleNode("Mailbox/FoE");
      // Only the element's presence matters; its attributes are not read.
      if (temp != null)
        this._FoEDetails = 1;

      // eoe (from last settings used by easy cat)
      temp = description.DeviceNode.SelectSingleNode("Mailbox/EoE");
      if (temp != null)
        this._EoEDetails = 1;
      #endregion

      #region Physics
      // Each character of Physics describes one port in order: Y writes 0x1 into that port's
      // nibble, K writes 0x3, and any other character leaves 0. For example, "YYK" gives 0x0311. A
      // Y or K at a fifth position shifts past 16 bits, and Convert.ToUInt16 then throws
      // OverflowException.
      XmlAttribute physattr = description.DeviceNode.Attributes["Physics"];
      if (physattr != null)
      {
        char[] tempchararray = physattr.Value.ToCharArray();
        for (int temploop = 0; temploop < tempchararray.Length; temploop++)
        {
          // normal port setting
          if (tempchararray[temploop] == 'Y')
          {
            _PhysicalPorts |= Convert.ToUInt16(0x1 << (temploop * 4));
          }
          // disabled port setting (enable MII managment)
          // when wireshark parses disabled ports it reports them as expected, normal port setting settings, 
          // where 'K' setting ports only report disabled status when the SOEM master tries to enable MII controll
          // SOEM then tries to turn MII controll back on ('not supported' error in slaveinfo.exe)
          else if (tempchararray[temploop] == 'K')
          {
            _PhysicalPorts |= Convert.ToUInt16(0x3 << (temploop * 4));
          }
          // else does nothing, because (X) is *no* comms through port
        }
      }
      #endregion
    }

    #endregion

    #region Class Functions

    /// <summary>
    /// Layout after the base header: the group, image, order and name indexes; a zero byte; the
    /// CoE, FoE and EoE details; three zero bytes; the flags; the 16-bit current; the group index
    /// again; a zero byte; the port word; and 14 zero bytes, totalling 32. The 16-bit values use
    /// the host byte order of BitConverter.
    /// </summary>
    internal override byte[] GetSiiData()
    {
      List<byte> buffer = new List<byte>();
      buffer.AddRange(base.GetSiiData());
      // The properties return the fields directly, so these bytes are only meaningful after
      // AddStringReferences has run.
      buffer.Add(this.GroupIdx);
      buffer.Add(this.ImgIdx);
      buffer.Add(this.OrderIdx);
      buffer.Add(this.NameIdx);
      buffer.Add(0);
      buffer.Add(this._CoEDetails);
      buffer.Add(this._FoEDetails);
      buffer.Add(this._EoEDetails);
      buffer.Add(0);
      buffer.Add(0);
      buffer.Add(0);
      buffer.Add(this._Flags);
      buffer.AddRange(BitConverter.GetBytes(this._CurrentOnEbus));
      buffer.Add(this._GroupIdx);
      buffer.Add(0x0); // not used as per docs
      buffer.AddRange(BitConverter.GetBytes(this._PhysicalPorts));
      buffer.AddRange(new Byte[14]); // reserved
      return buffer.ToArray();
    }

    /// <summary>
    /// Each non-empty string needs its length plus one byte. For example, group "IO" and name
    /// "Box", which the order string copies, give 3 + 4 + 4 = 11.
    /// </summary>
    internal override UInt16 GetRequiredStringCatBytes()
    {
      UInt16 rtnVal = 0;
      if (!String.IsNullOrEmpty(_GroupString))
        rtnVal += Convert.ToUInt16(_GroupString.Length + 1);
      if (!String.IsNullOrEmpty(_ImageString))
        rtnVal += Convert.ToUInt16(_ImageString.Length + 1);
      if (!String.IsNullOrEmpty(_OrderString))
        rtnVal += Convert.ToUInt16(_OrderString.Length + 1);
      if (!String.IsNullOrEmpty(_NameString))
        rtnVal += Convert.ToUInt16(_NameString.Length + 1);
      return rtnVal;
    }

    /// <summary>
    /// Uses the same emptiness checks as GetRequiredStringCatBytes, so the space reserved there
    /// matches the strings added here.
    /// </summary>
    internal override void AddStringReferences(ref StringCategory strcat)
    {
      if (!String.IsNullOrEmpty(_GroupString))
        this._GroupIdx = strcat.AddString(_GroupString);
      if (!String.IsNullOrEmpty(_ImageString))
        this._ImgIdx = strcat.AddString(_ImageString);
      if (!String.IsNullOrEmpty(_OrderString))
        this._OrderIdx = strcat.AddString(_OrderString);
      if (!String.IsNullOrEmpty(_NameString))
        this._NameIdx = strcat.AddString(_NameString);
    }
    #endregion
  }
}
