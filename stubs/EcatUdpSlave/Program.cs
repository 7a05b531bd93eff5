// Stand-in for an EtherCAT slave device (a device is a host these machines lack).
// One slave that answers EtherCAT datagrams over UDP port 0x88A4 as its controller would: a register
// space, the EEPROM behind the EEPROM control/address/data registers (0x0502..0x050F), auto-increment
// read and write (APRD, APWR) with the working counter incremented. The EEPROM is loaded from an
// image file (for example the output of EsiSiiHandler.GetEEPROMContent).
// Usage: mono EcatUdpSlave.exe "EEPROM image file"
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace EcatUdpSlave
{
    class Program
    {
        private static byte[] _Registers = new byte[0x1000];
        private static byte[] _Eeprom;

        static void Main(string[] args)
        {
            _Eeprom = File.ReadAllBytes(args[0]);
            // 0x0502 bit 6: the EEPROM interface reads 8 bytes at a time.
            _Registers[0x502] = 0x40;
            EepromCommand(0x04);

            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.Bind(new IPEndPoint(IPAddress.Any, 0x88A4));
            Console.WriteLine("EtherCAT slave stand-in on UDP port 0x88A4, EEPROM " + _Eeprom.Length + " bytes");
            byte[] frame = new byte[1514];
            while (true)
            {
                EndPoint master = new IPEndPoint(IPAddress.Any, 0);
                int length = socket.ReceiveFrom(frame, ref master);
                ProcessFrame(frame, length);
                socket.SendTo(frame, length, SocketFlags.None, master);
            }
        }

        /// <summary>
        /// Frame: 2-byte EtherCAT header, then datagrams of command, index, 4-byte address, 2-byte
        /// length/flags (bit 15: another datagram follows), 2-byte IRQ, data and 2-byte working counter.
        /// </summary>
        private static void ProcessFrame(byte[] frame, int length)
        {
            int offset = 2;
            while (offset + 12 <= length)
            {
                byte command = frame[offset];
                ushort adp = BitConverter.ToUInt16(frame, offset + 2);
                ushort ado = BitConverter.ToUInt16(frame, offset + 4);
                ushort lengthFlags = BitConverter.ToUInt16(frame, offset + 6);
                int dataLength = Math.Min(lengthFlags & 0x7FF, length - offset - 12);
                int data = offset + 10;
                // Auto-increment addressing: the slave at position 0 is addressed, and every slave
                // increments the position field.
                if ((command == 1 || command == 2) && adp == 0 && ado + dataLength <= _Registers.Length)
                {
                    if (command == 1)
                    {
                        Array.Copy(_Registers, ado, frame, data, dataLength);
                    }
                    else
                    {
                        Array.Copy(frame, data, _Registers, ado, dataLength);
                        if (ado <= 0x503 && ado + dataLength > 0x503)
                        {
                            EepromCommand(_Registers[0x503] & 0x07);
                        }
                    }
                    ushort wc = (ushort)(BitConverter.ToUInt16(frame, data + dataLength) + 1);
                    Array.Copy(BitConverter.GetBytes(wc), 0, frame, data + dataLength, 2);
                }
                if (command == 1 || command == 2)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(adp + 1)), 0, frame, offset + 2, 2);
                }
                offset = data + dataLength + 2;
                if ((lengthFlags & 0x8000) == 0)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Runs an EEPROM command at once (never busy). 0x0503 then holds the status: bit 3 checksum
        /// error of the ESC configuration area, bit 4 not loaded, bit 5 missing acknowledge (address
        /// out of range), bit 6 write without the write enable bit (0x0502 bit 0). Every command,
        /// command 0 too, clears bits 5 and 6 first.
        /// </summary>
        private static void EepromCommand(int command)
        {
            byte status = (byte)(_Registers[0x503] & 0x18);
            int address = (int)BitConverter.ToUInt32(_Registers, 0x504) * 2;
            if (command == 0x01)
            {
                if (address < _Eeprom.Length)
                {
                    // Words past the image read as an erased EEPROM (0xFF).
                    for (int i = 0; i < 8; i++)
                        _Registers[0x508 + i] = address + i < _Eeprom.Length ? _Eeprom[address + i] : (byte)0xFF;
                }
                else
                {
                    status |= 0x20;
                }
            }
            else if (command == 0x02)
            {
                if ((_Registers[0x502] & 0x01) == 0)
                {
                    status |= 0x40;
                }
                else if (address + 2 <= _Eeprom.Length)
                {
                    Array.Copy(_Registers, 0x508, _Eeprom, address, 2);
                }
                else
                {
                    status |= 0x20;
                }
            }
            else if (command == 0x04)
            {
                // Reload: the CRC-8 (polynomial 0x07, start 0xFF) of words 0..6 must match word 7;
                // then the configured station alias (word 4) goes to 0x0012.
                byte crc = 0xFF;
                for (int i = 0; i < 14 && i < _Eeprom.Length; i++)
                {
                    crc ^= _Eeprom[i];
                    for (int j = 0; j < 8; j++)
                    {
                        crc = (byte)((crc & 0x80) != 0 ? (crc << 1) ^ 0x07 : crc << 1);
                    }
                }
                status = 0;
                if (_Eeprom.Length < 16 || crc != _Eeprom[14])
                {
                    status = 0x18;
                }
                else
                {
                    Array.Copy(_Eeprom, 8, _Registers, 0x12, 2);
                }
            }
            _Registers[0x502] = 0x40;
            _Registers[0x503] = status;
        }
    }
}
