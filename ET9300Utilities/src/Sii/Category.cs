/*
 * Base for SII EEPROM categories, whose serialized form starts with a four-byte header: the type
 * word, then the length in 16-bit words. Derived categories override GetSiiData and the
 * string-reference hooks, which here report zero bytes and add nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ET9300Utilities.Sii
{
    /// <summary>
    /// ESC EEPROM category
    /// </summary>
    internal class Category
    {
        private CategoryType _Type;
        private bool _VendorSpecific;
        private UInt16 _Length;
        internal CategoryType Type { get { return _Type; } }
        internal bool VendorSpecific { get { return _VendorSpecific; } }
        internal UInt16 Length { get { return _Length; } set { _Length = value; } }

        internal Category() 
        {
            _Type = CategoryType.NOP;
            _VendorSpecific = false;
            _Length = 0;
        }

        internal Category( CategoryType type )
        {
            _Type = type;
            _VendorSpecific = false;
            _Length = 0;
        }

        internal virtual byte[] GetSiiData()
        {
            List<byte> catbytes = new List<byte>();
            catbytes.AddRange( BitConverter.GetBytes( Convert.ToUInt16( Type ) ) );
            // Clears the top bit of the second type byte.
            if( VendorSpecific ) { catbytes[1] &= 0x7F; }
            // Length is kept in bytes and halved here, rounding down, so 9 bytes give 4 words.
            // StringCategory pads odd lengths before this runs.
            UInt16 length = Convert.ToUInt16( Length / 2 );
            catbytes.AddRange( BitConverter.GetBytes( length ) );
            return catbytes.ToArray();
        }

        internal virtual UInt16 GetRequiredStringCatBytes()
        {
            // General category with zero data not required
            return 0;
        }

        internal virtual void AddStringReferences(ref StringCategory strcat)
        {
            // General category with zero data not required
        }
    }
}
