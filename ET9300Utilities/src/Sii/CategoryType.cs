/*
 * Numeric 16-bit codes for SII category types; each category class passes one to its base
 * constructor to tag itself.
 */
using System;
using System.Collections.Generic;

namespace ET9300Utilities.Sii
{
  enum CategoryType : UInt16
  {
    NOP = 0x0000,
    STRINGS = 0x000A,
    DataTypes = 0x0014,
    General = 0x001E,
    FMMU = 0x0028,
    SyncM = 0x0029,
    TxPDO = 0x0032,
    RxPDO = 0x0033,
    DC = 0x003C,
    Timeouts = 0x0046,
    Dictionary = 0x0050,
    Hardware = 0x005A,
    VendorInformation = 0x0064,
    Images = 0x0064,
    END = 0xFFFF
  }
}
