using System;

namespace ET9300Utilities.ApplicationHandler
{
    [Flags]
    public enum EntryRequired
    {
        /// <summary>
        /// Values are 0 to 3, so o equals m | c even though the enum is marked Flags.
        /// </summary>
        nd = 0,
        /// <summary>
        /// Mandatory
        /// </summary>
        m,
        /// <summary>
        /// Optional
        /// </summary>
        o,
        /// <summary>
        /// Conditional
        /// </summary>
        c
    }
}
