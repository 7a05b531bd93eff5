using System;
using System.Collections.Generic;
using ET9300Utilities.ApplicationHandler.Tests;

namespace ET9300Utilities.ApplicationHandler
{
    /// <summary>
    /// Converts between entry flags and their text: the access text of EDS, ESI and tables, and the
    /// access expression of the generated C code.
    /// </summary>
    internal static class EntryFlagsHandler
    {
        /// <summary>
        /// Reads an access text: "ro" and "const" give read access, "wo" write access, "rw" and
        /// EDS's "rwr"/"rww" both.
        /// </summary>
        public static EntryFlags GetAccessFlags(string access, out TestFlags testFlags)
        {
            testFlags = 0;
            switch (access.Trim().ToLower())
            {
                case "ro":
                case "const":
                    return EntryFlags.ronly;
                case "wo":
                    return EntryFlags.wonly;
                case "rw":
                case "rwr":
                case "rww":
                    return EntryFlags.rw;
                default:
                    throw new ArgumentException("Unknown access '" + access + "'");
            }
        }

        /// <summary>
        /// Gives the C access expression of the flags, e.g. "ACCESS_READWRITE | OBJACCESS_RXPDOMAPPING".
        /// </summary>
        public static string GetEntryFlagsCodeSyntax(EntryFlags flags)
        {
            List<string> parts = new List<string>();
            EntryFlags read = flags & EntryFlags.ronly;
            EntryFlags write = flags & EntryFlags.wonly;

            if (read == EntryFlags.ronly && write == EntryFlags.wonly)
            {
                parts.Add("ACCESS_READWRITE");
            }
            else
            {
                AddAccess(parts, read, EntryFlags.ronly, "ACCESS_READ", EntryFlags.rP, EntryFlags.rS, EntryFlags.rO);
                AddAccess(parts, write, EntryFlags.wonly, "ACCESS_WRITE", EntryFlags.wP, EntryFlags.wS, EntryFlags.wO);
            }
            if (parts.Count == 0)
            {
                parts.Add("0");
            }

            if (flags.HasFlag(EntryFlags.mapRxPDO))
            {
                parts.Add("OBJACCESS_RXPDOMAPPING");
            }
            if (flags.HasFlag(EntryFlags.mapTxPDO))
            {
                parts.Add("OBJACCESS_TXPDOMAPPING");
            }
            if ((flags & EntryFlags.PdoFlags) == 0)
            {
                parts.Add("OBJACCESS_NOPDOMAPPING");
            }
            if (flags.HasFlag(EntryFlags.backup))
            {
                parts.Add("OBJACCESS_BACKUP");
            }
            if (flags.HasFlag(EntryFlags.setting))
            {
                parts.Add("OBJACCESS_SETTINGS");
            }
            return String.Join(" | ", parts);
        }

        /// <summary>
        /// Adds the access of one direction: the plain name for all states, else one name per state.
        /// </summary>
        private static void AddAccess(List<string> parts, EntryFlags flags, EntryFlags all, string name, EntryFlags preop, EntryFlags safeop, EntryFlags op)
        {
            if (flags == all)
            {
                parts.Add(name);
                return;
            }
            if (flags.HasFlag(preop))
            {
                parts.Add(name + "_PREOP");
            }
            if (flags.HasFlag(safeop))
            {
                parts.Add(name + "_SAFEOP");
            }
            if (flags.HasFlag(op))
            {
                parts.Add(name + "_OP");
            }
        }
    }
}
