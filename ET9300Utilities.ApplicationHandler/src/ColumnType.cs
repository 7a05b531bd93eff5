/*
 * Names the columns of an object dictionary table as unsigned values counted up from Index 0, so
 * each member's value is its place in this order.
 */
using System;

namespace ET9300Utilities.ApplicationHandler
{
    /// <summary>
    /// An enumerator of the columns types
    /// </summary>
    public enum ColumnType : uint
    {
        Index = 0,
        Subindex,
        Name,
        Comment,
        Category,
        DataType,
        Access,
        RxTxMappable,
        Backup,
        Setting,
        DefaultData,
        MaxData,
        MinData,
        ObjectCode,
        CoEReadCallback,
        CoEWriteCallback,
        /// <summary>
        /// Last member, so TestFlags has value 16.
        /// </summary>
        TestFlags
    }
}
