/*
 * Holds one slave's auto-increment address, which only the constructor sets, along with its vendor
 * ID, product code and revision number. These three start at 0 and are set through properties, and
 * ToString builds a label from whichever of them are known.
 */
using System;

namespace ET9300Utilities
{
    public class cEcatSlave
    {
        private ushort _AutoIncAddress;
        private uint   _VendorID;
        private uint   _ProductCode;
        private uint   _RevisionNumber;

        public override string ToString()
        {
            // For these two vendor IDs the product code is decoded into letters and a number.
            // Otherwise a non-zero product code is printed in hex, and if there is neither, the
            // auto-increment address is shown.
            if (_VendorID == 0x2 
                || _VendorID == 0xE0000002)
            {
                return (GetProductCodeString() + " rev: 0x" + _RevisionNumber.ToString("X"));
            }
            else if (_ProductCode != 0)
            {
                return "0x" + _ProductCode.ToString("X") + " 0x" + _RevisionNumber.ToString("X");               
            }
            return ("ADP 0x" + _AutoIncAddress.ToString("X"));
        }

        public cEcatSlave(ushort autoincaddress)
        {
            _AutoIncAddress = autoincaddress;
            _VendorID = 0;
            _ProductCode = 0;
            _RevisionNumber = 0;
        }

        public UInt16 AutoIncAddress
        {
            get { return _AutoIncAddress; }
        } 

        public uint VendorID
        {
            get { return _VendorID; }
            set { _VendorID = value; }
        }

        public uint ProductCode
        {
            get { return _ProductCode; }
            set { _ProductCode = value; }
        }

        public uint RevisionNumber
        {
            get { return _RevisionNumber; }
            set { _RevisionNumber = value; }
        }

        /// <summary>
        /// The name of this slave's product code.
        /// </summary>
        private string GetProductCodeString()
        {
            return GetProductCodeString(_ProductCode);
        }

        private static string GetProductCodeString(uint ProductCode)
        {
            UInt16 number;
            UInt16 letter0;
            UInt16 letter1;

            UInt16 supp = 0x40;

            // The upper 16 bits give a decimal number, bits 4–9 and 10–15 each give a letter by
            // ORing with 0x40, and bits 0–3 are ignored; e.g. 0x00640810 gives letter0 1 → 'A',
            // letter1 2 → 'B' and number 100, so "AB100".
            number = Convert.ToUInt16((ProductCode >> 0x10) & 0xFFFF);
            letter0 = Convert.ToUInt16((ProductCode >> 0x4) & 0x3F);
            letter1 = Convert.ToUInt16((ProductCode >> 0xA) & 0x3F);

            return (char.ConvertFromUtf32(letter0 | supp) + char.ConvertFromUtf32(letter1 | supp) + number);
        }
    }

}
