/*
 * Object codes: NotSet is 0, the other three are 0x07 to 0x09.
 */
using System;

namespace ET9300Utilities.ApplicationHandler
{
    public enum ObjectCode
    {
        NotSet = 0,
        Variable = 0x07,
        Array = 0x08,
        Record = 0x09
    }
}
