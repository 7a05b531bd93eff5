/*
 * Builds and parses a datagram laid out as a 2-byte header, command and index bytes, a 4-byte
 * address, a 2-byte length field, a 2-byte irq, the data bytes and a 2-byte trailing counter. The
 * constructor or SetData sizes the data buffer and writes that size plus 12 into the header's low
 * bits, keeping bit 0x1000. SetDatagramHeader fills in command and address, GetBytes writes the
 * fields in that order, and GetStruct reads the same layout back.
 */
using System;
using System.Collections.Generic;

namespace ET9300Utilities
{

    internal struct _ECAT_DATAGRAM
    {
        internal _ECAT_DATAGRAM(int length)
        {
            EcatHeader = 0x1000;
            LengthFlags = 0;
            Command = 0;
            Index = 0x97;
            Address = 0;
            Irq = 0;
            Wc = 0;
            int dataLength = length;
            // Data is capped at 0x5B2 bytes, but LengthFlags still gets the requested length; e.g.
            // length 2000 gives 1458 data bytes, header 0x1000|1470 = 0x15BE and LengthFlags 2000.
            if (length > 0x5B2)
            {
                dataLength = 0x5B2;
            }
            Data = new byte[dataLength];
            // Only the header size is raised to 20; the buffer keeps the shorter length, so length
            // 10 gives a 10-byte Data and header 0x1000|32 = 0x1020.
            if (length < 20)
            {
                dataLength = 20;
            }
            EcatHeader |= Convert.ToUInt16(dataLength + 12);
            LengthFlags = Convert.ToUInt16(length);
        }

        /// <summary>
        /// Data of another length than the buffer gets a new buffer of at least 48 bytes; data
        /// longer than 0x5B2 bytes returns false. Only _Data.Length bytes are copied in.
        /// </summary>
        internal bool SetData(byte[] _Data)
        {
            int bufferLength = _Data.Length;           
            if (((Data == null) || (bufferLength != Data.Length)) && (bufferLength <= 0x5B2))
            {
                if (bufferLength < 48)
                {
                    bufferLength = 48;
                }
                Data = new byte[bufferLength];
            }
            if (bufferLength == Data.Length)
            {
                Int32 copyLength = bufferLength;

                if (_Data.Length < bufferLength)
                    copyLength = _Data.Length;

                Array.Copy(_Data, Data, copyLength); 
                // Clears every header bit except 0x1000 before writing the new size; e.g. 10 bytes
                // into a null buffer give a 48-byte Data and header 0x1000|60.
                EcatHeader &= 0x1000;
                EcatHeader |= Convert.ToUInt16(bufferLength + 12);
                LengthFlags = Convert.ToUInt16(_Data.Length);
                return true;
            }
            return false;
        }

        internal void SetDatagramHeader(byte cmd, ushort Address, ushort Offset)
        {
            Command = cmd;
            // Address keeps Address in its low 16 bits and Offset in its high 16 bits.
            this.Address = Address | (uint)(Offset << 0x10);
        }

        internal byte[] GetBytes()
        {
            // Multi-byte fields use BitConverter's machine byte order, and the output is
            // Data.Length + 14 bytes long.
            List<byte> list = new List<byte>();
            list.AddRange(BitConverter.GetBytes(EcatHeader));
            list.Add(Command);
            list.Add(Index);
            list.AddRange(BitConverter.GetBytes(Address));
            list.AddRange(BitConverter.GetBytes(LengthFlags));
            list.AddRange(BitConverter.GetBytes(Irq));
            list.AddRange(Data);
            list.AddRange(BitConverter.GetBytes(Wc));
            return list.ToArray();
        }

        internal _ECAT_DATAGRAM GetStruct(byte[] Bytes)
        {
            if (Bytes.Length < 15)
            {
                throw new ArgumentOutOfRangeException("Bytes", Bytes, "The byte array need at least 15 bytes");
            }
            // The 14 bytes of header fields and trailing counter are subtracted, and the values
            // the constructor set are then overwritten from the input.
            _ECAT_DATAGRAM _ecat_datagram = new _ECAT_DATAGRAM(Bytes.Length - 14);
            _ecat_datagram.EcatHeader = BitConverter.ToUInt16(Bytes, 0);
            _ecat_datagram.Command = Bytes[2];
            _ecat_datagram.Index = Bytes[3];
            _ecat_datagram.Address = BitConverter.ToUInt32(Bytes, 4);
            _ecat_datagram.LengthFlags = BitConverter.ToUInt16(Bytes, 8);
            _ecat_datagram.Irq = BitConverter.ToUInt16(Bytes, 10);
            Array.Copy(Bytes, 12, _ecat_datagram.Data, 0, Bytes.Length - 14);
            // Any non-zero counter is taken as a slave having processed the datagram.
            _ecat_datagram.Wc = BitConverter.ToUInt16(Bytes, Bytes.Length - 2);
            return _ecat_datagram;
        }


        internal ushort EcatHeader;
        internal byte Command;
        internal byte Index;
        internal uint Address;
        internal ushort LengthFlags;
        internal ushort Irq;
        internal byte[] Data;
        internal ushort Wc;
    }
}
