/*
 * Wraps a data buffer in a 2-byte header that has 0x1000 as a flag bit and, after SetData, the
 * data length in its low bits. GetBytes writes the header and then the data, and GetStruct reads
 * the same layout back.
 */
using System;
using System.Collections.Generic;

namespace ET9300Utilities
{
    internal struct _ECAT_FRAME
    {
        internal _ECAT_FRAME(int length)
        {
            EcatHeader = 0x1000;
            // Requests over 0x5BE (1470) bytes are capped at 1470 and those under 20 are raised to
            // 20; the header holds no length yet.
            if (length > 0x5BE)
            {
                Data = new byte[1470];
            }
            else if (length < 20)
            {
                Data = new byte[20];
            }
            else
            {
                Data = new byte[length];
            }
        }

        internal bool SetData(byte[] _Data)
        {
            // This succeeds only when the new data is strictly shorter than the buffer, and Data
            // is then replaced by an exact-size copy. Data of equal or greater length returns
            // false and leaves the frame unchanged.
            if (_Data.Length <= Data.Length)
            {
                if (_Data.Length < Data.Length)
                {
                    this.Data = new byte[_Data.Length];
                    Array.Copy(_Data, this.Data, _Data.Length);
                    this.EcatHeader &= 0x1000;
                    this.EcatHeader = (ushort)(this.EcatHeader | Convert.ToUInt16(_Data.Length));
                    return true;
                }
            }
            return false;
        }

        internal byte[] GetBytes()
        {
            List<byte> list = new List<byte>();
            list.AddRange(BitConverter.GetBytes(this.EcatHeader));
            list.AddRange(this.Data);
            return list.ToArray();
        }
        internal _ECAT_FRAME GetStruct(byte[] Bytes)
        {
            if (Bytes.Length < 3)
            {
                throw new ArgumentOutOfRangeException("Bytes", Bytes, "The byte array need at least 3 bytes");
            }
            _ECAT_FRAME _ecat_frame = new _ECAT_FRAME(Bytes.Length - 2);
            _ecat_frame.EcatHeader = BitConverter.ToUInt16(Bytes, 0);
            Array.Copy(Bytes, 2, _ecat_frame.Data, 0, Bytes.Length - 2);
            return _ecat_frame;
        }

        internal ushort EcatHeader;
        internal byte[] Data;
    }
}
