/*
 * Holds a text pattern paired with a 16-bit code, both set by the constructor.
 */
using System;


namespace ET9300Utilities
{
    internal struct CoEDataType
    {
        internal CoEDataType(string pattern, UInt16 code)
        {
            Pattern = pattern;

            Code = code;
        }

        internal string Pattern;

        internal UInt16 Code;
    }
}
