/*
 * Delegate signature for callbacks that receive two 64-bit counters, rx and tx.
 */
using System;

namespace ET9300Utilities
{
  public delegate void PacketCounterUpdateHandler(UInt64 rx, UInt64 tx);
}
