using System;

namespace ET9300Utilities.ApplicationHandler
{
    /// <summary>
    /// Access and mapping flags of an entry
    /// </summary>
    [Flags]
    public enum EntryFlags
    {
        none = 0,
        /// <summary>
        /// Read bits come first: P, S and O each take one bit, and ronly combines all three.
        /// </summary>
        rP = 1,
        rS = rP << 1,
        rO = rS << 1,
        ronly = rP | rS | rO,
        /// <summary>
        /// Write bits follow the read bits in the same P, S, O order; rw is all six read and write
        /// bits.
        /// </summary>
        wP = rO << 1,
        wS = wP << 1,
        wO = wS << 1,
        wonly = wP | wS | wO,
        rw = ronly | wonly,
        /// <summary>
        /// Mapping, backup and setting bits sit above the access bits and combine freely with them.
        /// </summary>
        mapRxPDO = wO << 1,
        mapTxPDO = mapRxPDO << 1,
        backup = mapTxPDO << 1,
        setting = backup << 1,
        /// <summary>
        /// Set on subindex 0 of a PDO mapping object whose mapping may be changed (the PDO is not
        /// written as fixed).
        /// </summary>
        NonVariableSubIndex = setting << 1,

        /// <summary>
        /// Names the project model and the EDS parser use for the same bits.
        /// </summary>
        Read = ronly,
        ReadPreop = rP,
        ReadSafeop = rS,
        ReadOp = rO,
        Write = wonly,
        WritePreop = wP,
        WriteSafeop = wS,
        WriteOp = wO,
        AllAccessRights = rw,
        WritePdo = mapRxPDO,
        ReadPdo = mapTxPDO,
        PdoFlags = mapRxPDO | mapTxPDO,
        Backup = backup,
        Setting = setting
    }
}

namespace ET9300Utilities.ApplicationHandler.Tests
{
    [Flags]
    public enum TestFlags : UInt64
    {
        /// <summary>
        /// The object is not necessary when the SDO object is in "read" and Profile Partial
        /// </summary>
        rP_optional = 1,
        /// <summary>
        /// The object is not necessary when the SDO object is in "read" and Slave Partial
        /// </summary>
        rS_optional = rP_optional << 1,
        /// <summary>
        /// The object is not necessary when the SDO object is in "read" and Object Partial
        /// </summary>
        rO_optional = rS_optional << 1,

        /// <summary>
        /// The object is not necessary when the SDO object is in "write" and Profile Partial
        /// </summary>
        wP_optional = rO_optional << 1,
        /// <summary>
        /// The object is not necessary when the SDO object is in "write" and Slave Partial
        /// </summary>
        wS_optional = wP_optional << 1,
        /// <summary>
        /// The object is not necessary when the SDO object is in "write" and Object Partial
        /// </summary>
        wO_optional = wS_optional << 1,

        PartialObject = wO_optional << 1,           // The entry has not to be checked completely (PDO).

        /// <summary>
        /// Domain see ConformanceTest.TestData.OnlineBaudrate.FirmwareFilename
        /// </summary>
        DefaultShallBeOnline = PartialObject << 1,

        /// <summary>
        /// Do not apply test for bit length.
        /// </summary>
        IgnoreBitLength = DefaultShallBeOnline << 1,

        /// <summary>
        /// Each flag is one bit above the previous one, so adding one at the end keeps existing
        /// values.
        /// </summary>
        CompleteAccessMandatory = IgnoreBitLength << 1,

        /// <summary>
        /// Padding entries should be defined in the Object Dictionary (for visibility during configuration).
        /// </summary>
        PaddingOrDefined = CompleteAccessMandatory << 1
    }
}
