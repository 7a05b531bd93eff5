/*
 * Reads and writes slave registers and EEPROM over UDP. Each operation builds an _ECAT_DATAGRAM,
 * using command 1 for reads and 2 for writes, addressed by a slave's AutoIncAddress and a register
 * address. It broadcasts the datagram from a socket bound to port 0x88A4 and accepts one reply of
 * the same size. The EEPROM routines chain register helpers into claim, command, busy-poll and
 * data-register steps on registers 0x500 to 0x508, and ScanNetwork reads each slave's identity
 * through them. The socket, receive buffer, counters and LastError are shared by every call, and
 * nothing serializes them, so exchanges run one at a time on the caller's thread. Most failures
 * give false or null, but busy timeouts throw out of the EEPROM methods.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net;

using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Threading;


namespace ET9300Utilities
{
    /// <summary>
    /// Master that talks to slaves via UDP broadcast on port 0x88A4; every exchange is one send and
    /// one awaited reply.
    /// </summary>
    public class cEcatUdpMaster
    {
        /// <summary>
        /// Raised with the receive count first, then the send count, synchronously on the calling
        /// thread after every send and after every received reply.
        /// </summary>
        public event PacketCounterUpdateHandler PacketRxTxEvent;

        /// <summary>
        /// Totals since construction; RxCounter grows once per exchange that got a reply, even when
        /// a looped-back copy of the request was skipped before it.
        /// </summary>
        private UInt64 RxCounter;
        private UInt64 TxCounter;

        private NetworkInterface _networkcard;
        private Socket _LocalSocket;

        /// <summary>
        /// One receive buffer shared by every exchange; SyncCommunicate copies the reply out of it
        /// before returning.
        /// </summary>
        private byte[] _RxBuffer;

        /// <summary>
        /// ScanNetwork clears and refills this one list and returns the same instance, so a list
        /// kept from an earlier scan changes on the next scan.
        /// </summary>
        private List<cEcatSlave> _SlaveList;

        /// <summary>
        /// Set by most failure paths and cleared only by the constructor and by a successful word
        /// write, so it can still hold an older message after a later success.
        /// </summary>
        public string LastError
        {
            get { return _LastError; }
        }
        private string _LastError;

        public NetworkInterface Networkcard
        {
            get { return _networkcard; }
        }

        /// <summary>
        /// Subnet broadcast address that every datagram is sent to; CreateLocalBroadcast gives null
        /// when the adapter has no IPv4 address with a mask.
        /// </summary>
        IPAddress _Broadcast;

        public  cEcatUdpMaster(NetworkInterface nic)
        {
            // Checks run in order: null, then no multicast addresses, then not up. The socket is
            // created only after all of them pass, so a rejected adapter leaves nothing to close.
            if (nic == null)
                throw new ArgumentNullException("\"nic\" shall not be null");
            // Adapters with no multicast addresses are rejected as unusable.
            var multcast = nic.GetIPProperties().MulticastAddresses;
            if (!multcast.Any())
            {
                throw new ArgumentException("Invalid Adapter");
            }
            else if (OperationalStatus.Up != nic.OperationalStatus)
            {
                throw new ArgumentException("Adapter is disabled or not connected");
            }

            _Broadcast = CreateLocalBroadcast(nic.GetIPProperties());

            _networkcard = nic;
            _LocalSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            IPAddress ip = GetIpv4Address(nic);

            // The TTL option affects multicast sends only; the Broadcast option is what allows
            // SendTo to a broadcast address at all.
            _LocalSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 2);
            _LocalSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
            // Binds to the adapter's first IPv4 address on the same port as the broadcast target;
            // a failed bind closes the socket again. The 500 ms timeout turns lost replies into
            // exceptions.
            try
            {
                _LocalSocket.Bind(new IPEndPoint(ip, 0x88A4));
            }
            catch (SocketException)
            {
                _LocalSocket.Close();
                throw;
            }
            _LocalSocket.ReceiveTimeout = 500;

            // 1514 bytes is room for a full Ethernet frame.
            _RxBuffer = new byte[1514];
            _SlaveList = new List<cEcatSlave>();
            _LastError = "";
            RxCounter = 0;
            TxCounter = 0;
        }

        /// <summary>
        /// Closes and disposes the socket. Any later exchange throws, and the register helpers turn
        /// that into false or null with LastError set.
        /// </summary>
        public void Disconnect()
        {
            if (_LocalSocket.Connected)
                _LocalSocket.Disconnect(true);
            _LocalSocket.Close();
            _LocalSocket.Dispose();
        }

        /// <summary>
        /// Handlers run inline inside SyncCommunicate, so their time adds to every exchange.
        /// </summary>
        private void OnPacketRxTxEvent()
        {
            if (PacketRxTxEvent != null)
            {
                PacketRxTxEvent(RxCounter, TxCounter);
            }

        }

        /// <summary>
        /// Reads position 0 first; the address field of its reply is used as the slave count, then
        /// positions 0xFFFF, 0xFFFE... are visited downward.
        /// </summary>
        public List<cEcatSlave> ScanNetwork()
        {
            // Clearing first means a failed scan never returns slaves left over from an earlier
            // scan.
            _SlaveList.Clear();
            ushort adrcntr = 0;
            ushort slavesLeft = 0;    
            // Probe datagrams carry 32 data bytes; only the reply's working counter and address
            // field are used.
            _ECAT_DATAGRAM testFrame = new _ECAT_DATAGRAM(32);
            _ECAT_DATAGRAM rxFrame = new _ECAT_DATAGRAM(32);

            // Probes position 0 with a read (command 1) of register 0.
            testFrame.SetDatagramHeader(1, adrcntr, 0);

            byte[] tx = testFrame.GetBytes();

            try
            {
                // A wrong-sized first reply makes this false and leaves slavesLeft at 0, so the
                // empty list comes back without LastError. A receive timeout throws instead and
                // lands in the catch below.
                if (SyncCommunicate(ref tx))
                {
                    rxFrame = rxFrame.GetStruct(tx);
                    if (rxFrame.Wc > 0)
                    {
                        cEcatSlave slv = new cEcatSlave(adrcntr);
                        // Each identity value costs a full EEPROM read sequence, and a failed read
                        // yields 0. A busy timeout throws here, which drops this slave because it
                        // is added only after all three reads.
                        slv.VendorID = GetSIIVendorID(slv);
                        slv.ProductCode = GetSIIProductCode(slv);
                        slv.RevisionNumber = GetSIIRevisionNumber(slv);
                        _SlaveList.Add(slv);
                        // The reply's address field gives how many slaves remain to visit, not a
                        // register value.
                        slavesLeft = Convert.ToUInt16(rxFrame.Address);
                    }
                    else
                    {
                        throw new Exception("Initial EtherCAT frame was not processed.");
                    }
                }
            }
            catch (Exception e)
            {
                _LastError = e.Message;
                // Failure on the first slave returns the list empty; failure later returns null.
                return _SlaveList;
            }

            // Worked example: a count of 3 visits position 0, then 0xFFFF and 0xFFFE, and the
            // third pass drops slavesLeft to 0 without sending. A count of 0 or 1 visits position
            // 0 only.
            if (slavesLeft > 1)
            {
                do
                {
                    slavesLeft -= 1;
                    // Unsigned wrap: 0 minus 1 becomes 0xFFFF, so the positions after the first
                    // are addressed counting down from 0xFFFF.
                    adrcntr = (ushort)(adrcntr - 1);
                    if (slavesLeft > 0)
                    {
                        testFrame.SetDatagramHeader(1, adrcntr, 0);
                        tx = testFrame.GetBytes();

                        try
                        {
                            if (SyncCommunicate(ref tx))
                            {
                                rxFrame = rxFrame.GetStruct(tx);
                                // A reply with working counter 0 adds nothing and, through the
                                // loop condition, ends the scan.
                                if (rxFrame.Wc > 0)
                                {
                                    cEcatSlave slv = new cEcatSlave(adrcntr);
                                    slv.VendorID = GetSIIVendorID(slv);
                                    slv.ProductCode = GetSIIProductCode(slv);
                                    slv.RevisionNumber = GetSIIRevisionNumber(slv);
                                    _SlaveList.Add(slv);
                                }
                            }
                            else
                            {
                                // A lost or wrong-sized reply ends the scan and keeps the slaves
                                // found so far.
                                break;
                            }

                        }
                        catch (Exception e)
                        {
                            _LastError = e.Message;
                            return null;
                        }
                    }
                } while (slavesLeft > 0 && rxFrame.Wc > 0);
            }

            return _SlaveList;
        }

        /// <summary>
        /// Writes one 16-bit word: claim the EEPROM, clear old errors, set address then data, issue
        /// the write command, and poll until idle.
        /// </summary>
        public bool WriteEEPROMContent(cEcatSlave Slv, UInt16 Data, UInt16 WordAddress)
        {
            // 0xFF marks the status as unread until IsEepromBusy fills it, and it also appears in
            // the busy message if that read fails.
            byte status = 0xFF;         
            if (!IsEepromBusy(ref status, Slv))
            {
                if (!GetEepromEcatControlled(Slv))
                {
                    _LastError = "Failed to get EEROM access control.";
                    return false;
                }

                // The return value is ignored; this call only resets error bits left over from an
                // earlier command before the new one.
                EepromError(Slv, true);

                // Address and data go out as two bytes each in BitConverter order; on a
                // little-endian host, word address 0x0012 is sent as 0x12, 0x00.
                if (WriteRegister(BitConverter.GetBytes(WordAddress), 0x504, Slv))
                {
                    if (WriteRegister(Data, 0x508, Slv))
                    {
                        // Up to 4 attempts, since the loop runs while retry >= 0.
                        int retry = 3;
                        do
                        {
                            // On a little-endian host 0x0201 writes 0x01 to 0x502 and 0x02 to
                            // 0x503, the register that reads set to 0x01 and reload sets to 0x04.
                            // Only this command write repeats on retry; the address and data are
                            // not rewritten.
                            if (WriteRegister((ushort)0x0201, 0x502, Slv))
                            {
                                // 100 polls of 100 ms bound the wait at about 10 seconds before an
                                // exception.
                                int waitbusy = 100;
                                do
                                {
                                    if (!IsEepromBusy(ref status, Slv))
                                    {
                                        break;
                                    }
                                    waitbusy--;
                                    if (waitbusy == 0)
                                    {
                                        // Not caught in this method, so the timeout reaches the
                                        // caller as an exception rather than false.
                                        throw new Exception("Write failed, EEPROM is busy for 10sec.");
                                    }
                                    Thread.Sleep(100);
                                } while (waitbusy > 0);
                                // Only bits 0x60 of the status count as a write failure.
                                status = (byte)(status & 0x60);
                                if (status == 0)
                                {
                                    _LastError = string.Empty;
                                    break;
                                }
                                _LastError = "Failed set EEPROM write cmd (reg 0x503 : 0x" + status.ToString("X") + ")";
                                retry--;
                            }
                            else
                            {
                                _LastError = "Failed set EEPROM write command";
                                retry--;
                            }
                            // The 10 ms pause runs only between attempts; a success breaks out
                            // before reaching it.
                            Thread.Sleep(10);
                        } while (retry >= 0);
                        // retry reaches -1 only after the fourth failed attempt, and LastError
                        // then holds that attempt's message.
                        if (retry < 0)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        _LastError = "Failed to write EEPROM data to register";
                        return false;
                    }
                }
                else
                {
                    _LastError = "Failed to set address " + WordAddress.ToString();
                    return false;
                }
            }
            else
            {
                _LastError = "EEPROM Interface is busy (0x" + status.ToString("X") + ")";
                return false;
            }
            return true;

        }

        /// <summary>
        /// Writes little-endian words from word address 0; a trailing odd byte is never written.
        /// Stops at the first failed word.
        /// </summary>
        public bool WriteEEPROMContent(cEcatSlave Slv, byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data shall not be null");

            ushort WordAddress = 0;
            ushort _idx = 0;
            // Length - 1 makes the loop skip a trailing odd byte and an empty array. For example,
            // 5 bytes write words 0 and 1 from indexes 0 and 2 and leave byte 4 out, while an
            // empty array returns true with no exchange.
            while (_idx < (data.Length - 1))
            {
                // Each word repeats the whole busy check, claim, clear, address, data and command
                // sequence.
                if (!WriteEEPROMContent(Slv, BitConverter.ToUInt16(data, _idx), WordAddress))
                {
                    return false;
                }
                WordAddress = (ushort)(WordAddress + 1);
                _idx += 2;
            }

            return true;
        }

        /// <summary>
        /// Issues reload command 0x04 and checks the status after the busy flag clears.
        /// </summary>
        public bool ReloadEEPROM(cEcatSlave Slv)
        {
            byte status = 0xFF;
            // One byte, command 0x04, is written directly to 0x503.
            if (WriteRegister((byte)0x04, 0x503, Slv))
            {
                int timeout = 100;
                do
                {
                    if (!IsEepromBusy(ref status, Slv))
                    {
                        break;
                    }
                    timeout--;
                    if (timeout == 0)
                    {
                        // Thrown out of the method rather than turned into false.
                        throw new Exception("Reload failed, EEPROM is busy for 10sec.");
                    }
                    Thread.Sleep(100);
                } while (timeout > 0);
                // The status is compared as a whole byte. 0x08 or 0x10 alone get their own
                // messages, while 0x18 or any other non-zero value falls to the generic error.
                if (status == 0x08)
                {
                    _LastError = "EEPROM CRC Error 0x" + status.ToString("x");
                    return false;
                }
                if (status == 0x10)
                {
                    _LastError = "EEPROM not loaded 0x" + status.ToString("x");
                    return false;
                }
                if (status != 0)
                {
                    _LastError = "EEPROM error after reload 0x" + status.ToString("x");
                    return false;
                }
            }
            else
            {
                _LastError = "Failed to write EEPROM reload command";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads from word 0 until at least 256 bytes are read and the last two bytes are 0xFF.
        /// An EEPROM with no such bytes is read forever.
        /// </summary>
        public Byte[] ReadEEPROMContent(cEcatSlave Slv)
        {
            ushort WordAddress = 0;
            byte bErrStatus = 0xFF;
            ushort DatagramLength = 4;
            List<byte> lstrb = new List<byte>();

            byte eepSize = 0;
            // The result of this read is ignored; if it fails, eepSize stays 0 and 4-byte reads
            // are used.
            ReadRegister(ref eepSize, 0x502, Slv);
            // Status bit 6 selects 8-byte reads instead of 4; the address step is half the byte
            // count.
            if ((eepSize & (1 << 6)) > 1)
            {
                DatagramLength = 8;
            }

            // A busy EEPROM returns null before any command, and this path does not set LastError.
            if (IsEepromBusy(ref bErrStatus, Slv))
                return null;

            // EepromError already keeps only 0xE8, so masking with 0xE7 leaves bits 5 to 7. A
            // failed read returns 0xFF, which masks to 0xE7 and stops the read.
            bErrStatus = EepromError(Slv, true);
            bErrStatus = (byte)(bErrStatus & 0xE7);
            if (bErrStatus > 0)
            {
                _LastError = "EEROM Error : 0x" + bErrStatus.ToString("X");
                return null;
            }

            if (!GetEepromEcatControlled(Slv))
            {
                _LastError = "Failed to get EEROM access control.";
                return null;
            }

            do
            {
                // The ushort address goes out as two bytes, and 0x503 then gets the read command
                // 0x01.
                if (!WriteRegister(WordAddress, 0x504, Slv))
                    return null;

                if (!WriteRegister((byte)0x01, 0x503, Slv))
                {
                    return null;
                }

                int retrycntr = 100;
                do
                {
                    if (!IsEepromBusy(ref bErrStatus, Slv))
                    {
                        break;
                    }
                    retrycntr--;
                    if (retrycntr == 0)
                    {
                        // Not caught here; the exception leaves the method and reaches the caller.
                        throw new Exception("Read failed, EEPROM is busy for 10sec.");
                    }
                    Thread.Sleep(100);
                } while (retrycntr > 0);
                // Masking with 0xE7 ignores bits 3 and 4 of the status.
                bErrStatus = (byte)(bErrStatus & 0xE7);
                if (bErrStatus > 0)
                {
                    _LastError = "EEROM Error after read command : 0x" + bErrStatus.ToString("X");
                    return null;
                }
                // Fetches the 4 or 8 bytes the command loaded; the address then advances by half
                // that count because EEPROM addresses count 16-bit words, so 4 bytes advance 2
                // words.
                byte[] data = ReadRegister(DatagramLength, 0x508, Slv);
                if (data == null)
                    return null;
                // The loop ends only once at least 256 bytes are gathered and the last two are
                // both 0xFF; with 4-byte reads that takes at least 64 commands.
                lstrb.AddRange(data);
                WordAddress = (ushort)(WordAddress + DatagramLength / 2);

            } while ((lstrb.Count < 256) || ((lstrb[(lstrb.Count - 1)] != 255) || (lstrb[(lstrb.Count - 2)] != 255)));


            return lstrb.ToArray();
        }

        /// <summary>
        /// Reads whole 4- or 8-byte blocks, so the result may be longer than Len.
        /// </summary>
        public Byte[] ReadEEPROMContent(cEcatSlave Slv, UInt16 WordAddress, UInt16 Len)
        {
            List<byte> lstrb = new List<byte>();
            byte bErrStatus = 0xFF;
            ushort DatagramLength = 4;
            byte eepSize = 0;
            ReadRegister(ref eepSize, 0x502, Slv);
            if ((eepSize & (1 << 6)) > 1)
            {
                DatagramLength = 8;
            }

            if (IsEepromBusy(ref bErrStatus, Slv))
                return null;

            bErrStatus = EepromError(Slv, true);
            bErrStatus = (byte)(bErrStatus & 0xE7);
            if (bErrStatus > 0)
            {
                _LastError = "EEROM Error : 0x" + bErrStatus.ToString("X");
                return null;
            }

            if (!GetEepromEcatControlled(Slv))
            {
                _LastError = "Failed to get EEROM access control.";
                return null;
            }

            // Len counts bytes and is checked before each block. With 4-byte reads, Len 14 takes 4
            // blocks and returns 16 bytes; Len 0 returns an empty array after the busy, error and
            // access checks.
            while (lstrb.Count < Len)
            {
                if (!WriteRegister(WordAddress, 0x504, Slv))
                    return null;

                if (!WriteRegister((byte)0x01, 0x503, Slv))
                {
                    return null;
                }

                int retrycntr = 100;
                do
                {
                    if (!IsEepromBusy(ref bErrStatus, Slv))
                    {
                        break;
                    }
                    retrycntr--;
                    if (retrycntr == 0)
                    {
                        throw new Exception("Read failed, EEPROM is busy for 10sec.");
                    }
                    Thread.Sleep(100);
                } while (retrycntr > 0);
                bErrStatus = (byte)(bErrStatus & 0xE7);
                if (bErrStatus > 0)
                {
                    _LastError = "EEROM Error after read command : 0x" + bErrStatus.ToString("X");
                    return null;
                }
                byte[] data = ReadRegister(DatagramLength, 0x508, Slv);
                if (data == null)
                    return null;
                lstrb.AddRange(data);
                WordAddress = (ushort)(WordAddress + DatagramLength / 2);

            }

            return lstrb.ToArray();
        }

        /// <summary>
        /// Returns a little-endian 32-bit value; 0 also means the read failed.
        /// </summary>
        public uint ReadEEPROMContent(cEcatSlave Slv, UInt16 WordAddress)
        {
            // WordAddress counts words, so word 0x08 starts at byte 0x10. With 8-byte blocks only
            // the first 4 bytes are used, and busy timeouts from the read pass through as
            // exceptions.
            Byte[] tmp = ReadEEPROMContent(Slv, WordAddress, 4);

            if (tmp != null)
            {
                return BitConverter.ToUInt32(tmp, 0);
            }
            return 0;
        }

        /// <summary>
        /// Reads the first 14 bytes, or 16 with the CRC word.
        /// </summary>
        public Byte[] ReadEEPROM_ESCCfg(cEcatSlave Slv, bool bInclCrc)
        {
            // Either branch returns 16 bytes with 4- or 8-byte blocks, because 14 rounds up to
            // whole blocks.
            if (bInclCrc)
                return this.ReadEEPROMContent(Slv, 0x00, 0x10);
            else
                return this.ReadEEPROMContent(Slv, 0x00, 0x0E);

        }

        /// <summary>
        /// Register 0x500 gives access to the master when bit 0 of both bytes is clear; otherwise
        /// writes 0x02 and checks once more.
        /// </summary>
        private bool GetEepromEcatControlled(cEcatSlave slv)
        {
            // Reads two bytes from 0x500; access counts as granted only when bit 0 of each byte is
            // 0.
            byte[] status = ReadRegister(2, 0x500, slv);
            if (status == null)
            {
                _LastError = "Failed to get EEPROM access status";
                return false;
            }
            if ((status[0] & 0x1) == 0 && (status[1] & 0x1) == 0)
                return true;

            byte Data = 0x02;

            // Only the byte at 0x500 is written. The single re-read decides the result, and a
            // false from that re-read sets no message.
            if (!WriteRegister(Data, 0x500, slv))
            {
                _LastError = "Failed to reset EEPROM access.";
                return false;
            }

            status = ReadRegister(2, 0x500, slv);
            if (status == null)
            {
                _LastError = "Failed to get EEPROM access status";
                return false;
            }
            if ((status[0] & 0x1) == 0 && (status[1] & 0x1) == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Each identity value spans two SII words: vendor ID at 0x08, product code at 0x0A and
        /// revision at 0x0C, with 0 returned when the read fails.
        /// </summary>
        public UInt32 GetSIIVendorID(cEcatSlave Slv)
        {
            return ReadEEPROMContent(Slv, 0x08);
        }

        public UInt32 GetSIIProductCode(cEcatSlave Slv)
        {
            return ReadEEPROMContent(Slv, 0x0A);
        }

        public UInt32 GetSIIRevisionNumber(cEcatSlave Slv)
        {
            return ReadEEPROMContent(Slv, 0x0C);
        }

        /// <summary>
        /// A failed read counts as busy, so callers wait instead of going on with a stale status.
        /// </summary>
        private Boolean IsEepromBusy(ref byte Status, cEcatSlave Slv)
        {
            // Reset to 0xFF so that a failed read leaves no earlier value behind for the caller.
            Status = 0xFF;
            if (!ReadRegister(ref Status, 0x503, Slv))
                return true;
            // Bit 7 is the busy flag: 0x80 reads as busy, while 0x60 reads as idle with error bits
            // set.
            return Convert.ToBoolean(Status & 0x80);
        }

        /// <summary>
        /// Returns status bits 0xE8, writing 0 to 0x503 to clear them when asked; a failed read
        /// returns 0xFF.
        /// </summary>
        private Byte EepromError(cEcatSlave Slv, bool bClearIfError)
        {
            byte Status = 0xFF;
            if (!ReadRegister(ref Status, 0x503, Slv))
            {
                return Status;
            }
            // 0xE8 keeps bits 3, 5, 6 and 7. For example, status 0x4A gives 0x48, followed, when
            // clearing is asked, by a write of 0 to 0x503 whose result is ignored.
            Status = (byte)(Status & 0xE8);
            if ((Status > 0) && bClearIfError)
            {
                WriteRegister((byte)0, 0x503, Slv);
            }
            return Status;
        }

        /// <summary>
        /// Reads one byte; false means no reply, a size mismatch or a zero working counter.
        /// </summary>
        public bool ReadRegister(ref byte Data, UInt16 Address, cEcatSlave Slv)
        {
            // Data is assigned only on success, so callers preset it and read it only after a true
            // result.
            _ECAT_DATAGRAM datagram = new _ECAT_DATAGRAM(1);
            datagram.SetDatagramHeader(1, Slv.AutoIncAddress, Address);
            byte[] tx = datagram.GetBytes();

            try
            {
                // An exception, such as the receive timeout, is stored in LastError. A size
                // mismatch or a zero working counter returns false and leaves LastError unchanged.
                if (SyncCommunicate(ref tx))
                {
                    _ECAT_DATAGRAM rx = datagram.GetStruct(tx);
                    if (rx.Wc > 0)
                    {
                        Data = rx.Data[0];
                        return true;
                    }
                }

            }
            catch (Exception e)
            {
                _LastError = e.Message;
                return false;
            }
            return false;
        }
        /// <summary>
        /// Returns the reply's data bytes, or null when the exchange throws, the reply size differs
        /// or the working counter is 0.
        /// </summary>
        byte[] ReadRegister(UInt16 Length, UInt16 Address, cEcatSlave Slv)
        {
            _ECAT_DATAGRAM datagram = new _ECAT_DATAGRAM(Length);
            datagram.SetDatagramHeader(1, Slv.AutoIncAddress, Address);
            byte[] tx = datagram.GetBytes();

            try
            {
                if (SyncCommunicate(ref tx))
                {
                    _ECAT_DATAGRAM rx = datagram.GetStruct(tx);
                    if (rx.Wc > 0)
                    {
                        return rx.Data;
                    }
                }

            }
            catch (Exception e)
            {
                _LastError = e.Message;
                return null;
            }
            return null;
        }
        /// <summary>
        /// Command 2 is the write, where reads use command 1.
        /// </summary>
        public bool WriteRegister(byte Data, UInt16 Address, cEcatSlave Slv)
        {
            byte[] _data = { Data };
            return WriteRegister(_data, Address, Slv);
        }
        /// <summary>
        /// Sends Data's two bytes in BitConverter order, low byte first on a little-endian host.
        /// </summary>
        public bool WriteRegister(UInt16 Data, UInt16 Address, cEcatSlave Slv)
        {
            return WriteRegister(BitConverter.GetBytes(Data), Address, Slv);
        }

        public bool WriteRegister(byte[] Data, UInt16 Address, cEcatSlave Slv)
        {
            // A null array throws here, outside the try, and reaches the caller. Success requires
            // only a non-zero working counter; the reply data is not checked.
            _ECAT_DATAGRAM datagram = new _ECAT_DATAGRAM(Data.Length);
            datagram.SetData(Data);
            datagram.SetDatagramHeader(2, Slv.AutoIncAddress, Address);
            byte[] tx = datagram.GetBytes();
            try
            {
                if (SyncCommunicate(ref tx))
                {
                    _ECAT_DATAGRAM rx = datagram.GetStruct(tx);
                    if (rx.Wc > 0)
                        return true;
                }
            }
            catch (Exception e)
            {
                _LastError = e.Message;
                return false;
            }
            return false;
        }

        private bool SyncCommunicate(ref byte[] Data)
        {
            // Sends the whole array, so the reply must match its full length.
            return SyncCommunicate(ref Data, Data.Length);
        }

        /// <summary>
        /// A first packet equal to the sent frame is the system handing back the own broadcast
        /// (Windows does, Linux does not); it is skipped and the next one taken as the reply.
        /// </summary>
        private bool SyncCommunicate(ref byte[] Data, Int32 Length)
        {
            bool retval = false;

            try
            {
                // Every request goes to the subnet broadcast on port 0x88A4. The 500 ms receive
                // timeout makes Receive throw when nothing returns, and the exception passes
                // through to the caller.
                _LocalSocket.SendTo(Data, Length, SocketFlags.None, new IPEndPoint(_Broadcast, 0x88A4));
                TxCounter++;
                OnPacketRxTxEvent();
       
                int len = 0;
                try
                {
                    len = _LocalSocket.Receive(_RxBuffer);
                    // The looped-back copy is recognized only by identical bytes. Any packet that
                    // differs is taken as the reply, and the size check below is the only match
                    // against the request.
                    if (_RxBuffer.Take(len).SequenceEqual(Data.Take(Length)))
                        len = _LocalSocket.Receive(_RxBuffer);
                    RxCounter++;
                    OnPacketRxTxEvent();
                }
                catch (Exception e)
                {
                    throw e;
                }

                // A reply is accepted only when its size equals the sent size; the reply
                // overwrites Data in place.
                if (len == Length)
                {
                    // On success Data holds the reply; on a size mismatch Data keeps the request
                    // and false is returned.
                    Array.Copy(_RxBuffer, Data, Length);
                    retval = true;
                }

                Array.Clear(_RxBuffer, 0, Length);
                return retval;
            }
            catch (Exception e)
            {
                throw e;
            }
           
        }

        /// <summary>
        /// Returns the first IPv4 unicast address of an adapter that is up; the constructor binds
        /// the socket to it.
        /// </summary>
        private IPAddress GetIpv4Address(NetworkInterface networkcard)
        {
            if (networkcard.OperationalStatus == OperationalStatus.Up)
            {
                IPInterfaceProperties properties = networkcard.GetIPProperties();
                foreach (UnicastIPAddressInformation unicast in properties.UnicastAddresses)
                {
                    if ((unicast.Address.AddressFamily == AddressFamily.InterNetwork) && (unicast.Address != IPAddress.Loopback))
                    {
                        return unicast.Address;
                    }
                }
            }
            // With no IPv4 address, falls back to 255.255.255.255.
            return new IPAddress(new byte[] { 0xff, 0xff, 0xff, 0xff });
        }

        private IPAddress CreateLocalBroadcast(IPInterfaceProperties Prop)
        {
            if (Prop.UnicastAddresses.Count > 0)
            {
                byte[] _unicast = null;
                int _idx = 0;
                foreach (var item in Prop.UnicastAddresses)
                {
                    if (item.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        _unicast = item.Address.GetAddressBytes();
                        break;
                    }
                    _idx++;
                }

                // _idx still points at the entry the loop broke on, so the mask read belongs to
                // that same address; with no IPv4 address or no mask the method returns null.
                if ((_unicast != null) && (_idx < Prop.UnicastAddresses.Count) && (Prop.UnicastAddresses[_idx].IPv4Mask != null))
                {
                    byte[] _mask = Prop.UnicastAddresses[_idx].IPv4Mask.GetAddressBytes();

                    for (int b = 0; b < _unicast.Length; b++)
                    {
                        if (_mask[b] == 0)
                            _unicast[b] = 0xFF;
                    }
                    return new IPAddress(_unicast);
                }
            }
            return null;
        }
    }
}
