/*
 * Wraps one Device element of an ESI XML file together with the file path and the vendor Id it was
 * read with, and builds a display string for it. The constructor reads the product code and
 * revision from the attributes of the Type child through
 * EsiSiiHandler.ConvertHexDecValueToByteArray, and stores 0 for either when it is absent. For
 * vendor 2 with a non-zero revision, ToString passes those two numbers to
 * GetPrivalixProductString, which joins them into one 64-bit value and formats it by the layout
 * its low 4 bits select. Other vendors get the name with the revision appended in hex.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;

namespace ET9300Utilities
{
    /// <summary>
    /// EsiSiiHandler.GetDeviceDescriptions creates one instance per Device element. Fields are set
    /// only in the constructor and are exposed through getters only.
    /// </summary>
    public class DeviceDescription
    {
        private string _Name;
        private UInt32 _VendorID;
        /// <summary>
        /// The node is kept so that EsiSiiHandler.GetEEPROMContent can later query its Eeprom, Sm,
        /// Mailbox and Type children.
        /// </summary>
        private XmlNode _DeviceNode;
        private string _ESIFile;
        /// <summary>
        /// Revision and product code both stay 0 when the Type element or its attribute is missing,
        /// and a revision of 0 sends ToString to the plain name.
        /// </summary>
        private UInt32 _Rev;
        private UInt32 _ProductCode;

        public XmlNode DeviceNode { get { return _DeviceNode; } }
        public string Name { get { return _Name; } }

        public string ESIFile { get { return _ESIFile; } }

        /// <summary>
        /// GetEEPROMContent writes this value into the image right after the 16 config bytes.
        /// </summary>
        public UInt32 VendorID { get { return _VendorID; } }

        /// <summary>
        /// With a revision set, vendor 2 gets a decoded product string instead of the name; a
        /// revision of 0 shows the plain name.
        /// </summary>
        public override string ToString()
        {
            // Without a Type child, _Rev is 0 and _Name is null, so ToString returns null.
            if( _Rev > 0 ) 
            {
                string name = Name;
                if( _VendorID == 0x00000002 ) { name = GetPrivalixProductString( _ProductCode, _Rev ); }
                else { name += " (rev 0x" + _Rev.ToString("X")+")";  }
                return name;
            }
            else { return Name; }
        }

        public DeviceDescription( XmlNode node, UInt32 vendorID, string file )
        {
            // Name is the text of the Type child; without one it stays null.
            if( node["Type"] != null ) { _Name = node["Type"].InnerText; }
            _ESIFile = file;
            _VendorID = vendorID;
            _DeviceNode = node;
            _Rev = 0;
            _ProductCode = 0;
            if( _DeviceNode != null )
            {
                XmlNode typeNode = _DeviceNode.SelectSingleNode( "Type" );
                if( typeNode != null && typeNode.Attributes["RevisionNo"] != null )
                {
                    // The swapped byte array is read back as little-endian, so "#x00010002" gives
                    // 0x00010002.
                    _Rev = BitConverter.ToUInt32( EsiSiiHandler.ConvertHexDecValueToByteArray( typeNode.Attributes["RevisionNo"].Value, true, typeof( UInt32 ) ), 0 );
                }
                if( typeNode != null && typeNode.Attributes["ProductCode"] != null )
                {
                    // Decimal text such as "4660" goes through Convert.ToUInt32 and BitConverter,
                    // giving 0x1234. Hex longer than eight digits keeps only its last eight,
                    // because only the first four bytes of the reversed array are read.
                    _ProductCode = BitConverter.ToUInt32( EsiSiiHandler.ConvertHexDecValueToByteArray( typeNode.Attributes["ProductCode"].Value, true, typeof( UInt32 ) ), 0 );
                }
            }
        }

        /// <summary>
        /// Decodes a 64-bit value, revision in the high 32 bits and product code in the low 32,
        /// into a product string chosen by the low 4 bits. Letters are 6-bit codes plus 64, so 1
        /// gives 'A'.
        /// </summary>
        public static string GetPrivalixProductString( UInt32 ProductCode, UInt32 RevisionNumber )
        {
            // Letter codes run up to 63, so 26 gives 'Z' and 0 would give '@'.
            const UInt16 offset = 64;
            StringBuilder productIDbuilder = new StringBuilder();
            // For example, revision 0x1 and product code 0x002A0810 give 0x00000001002A0810.
            UInt64 combinedIds = ( (UInt64)RevisionNumber << 32 ) | ProductCode;

            // Tracing product code 0x002A0810: subsystem 0, letter 0 = 1 ('A'), letter 1 = 2
            // ('B'), digit 0 = 0x2A = 42, so case 0 yields "AB0042".
            UInt16 subsysID = Convert.ToUInt16( combinedIds & 0x000000000000000F );
            UInt16 letter0ID = Convert.ToUInt16( ( combinedIds & 0x00000000000003F0 ) >> 4 );
            UInt16 letter1ID = Convert.ToUInt16( ( combinedIds & 0x000000000000FC00 ) >> 10 );
            // Digit fields are 16 bits wide while d4 only sets a minimum width, so a value such as
            // 65535 prints as five digits.
            UInt16 digit0ID = Convert.ToUInt16( ( combinedIds & 0x00000000FFFF0000 ) >> 16 );
            // A letter 0 code of 0 is left out. Subsystems 7 to 9 reuse that bit range as part of
            // the batch number.
            switch( subsysID )
            {
                // Letter 0 is not set
                case 0x0: case 0x1: case 0x2: case 0x3: case 0x4: case 0x5: case 0x6: { if( letter0ID != 0x0 ) { productIDbuilder.Append( Char.ConvertFromUtf32( letter0ID + offset ) ); } } break;
            }
            // Subsystems 0 to 6 append letter 1 and digit 0, then fields taken from the revision
            // half. Codes 0xA to 0xF match neither switch, so they give an empty string.
            switch( subsysID )
            {
                case 0x0: productIDbuilder.AppendFormat( "{0}{1:d4}", Char.ConvertFromUtf32( letter1ID + offset ), digit0ID ); break;
                // Case 1 adds the low 16 revision bits as a second group, so a value of 7 gives
                // "-0007".
                case 0x1: { UInt16 digit1ID = Convert.ToUInt16( ( combinedIds & 0x0000FFFF00000000 ) >> 32 ); productIDbuilder.AppendFormat( "{0}{1:d4}-{2:d4}", Char.ConvertFromUtf32( letter1ID + offset ), digit0ID, digit1ID ); } break;
                case 0x2: { UInt16 digit1ID = Convert.ToUInt16( ( combinedIds & 0x0000FFFF00000000 ) >> 32 ); UInt16 digit2ID = Convert.ToUInt16( ( combinedIds & 0xFFFF000000000000 ) >> 48 ); productIDbuilder.AppendFormat( "{0}{1:d4}-{2:d4}-{3:d4}", Char.ConvertFromUtf32( letter1ID + offset ), digit0ID, digit1ID, digit2ID ); } break;
                // Letter 2 comes from bits 32 to 37 and digit 3 from bits 38 to 53.
                case 0x3: { UInt16 letter2ID = Convert.ToUInt16( ( combinedIds & 0x0000003F00000000 ) >> 32 ); UInt16 digit3ID = Convert.ToUInt16( ( combinedIds & 0x003FFFC000000000 ) >> 38 ); productIDbuilder.AppendFormat( "{0}{1:d4}-{2}{3:d4}", Char.ConvertFromUtf32( letter1ID + offset ), digit0ID, Char.ConvertFromUtf32( letter2ID + offset ), digit3ID ); } break;
                case 0x4: { UInt16 letter2ID = Convert.ToUInt16( ( combinedIds & 0x0000003F00000000 ) >> 32 ); UInt16 digit3ID = Convert.ToUInt16( ( combinedIds & 0x003FFFC000000000 ) >> 38 ); UInt16 extensionID = Convert.ToUInt16( ( combinedIds & 0xFFFFFF0000000000 ) >> 54 ); productIDbuilder.AppendFormat( "{0}{1:d4}-{2}{3:d3}-{4:d4}", Char.ConvertFromUtf32( letter1ID + offset ), digit0ID, Char.ConvertFromUtf32( letter2ID + offset ), digit3ID, extensionID ); } break;
                case 0x5: { UInt16 digit1ID = Convert.ToUInt16( ( combinedIds & 0x0000FFFF00000000 ) >> 32 ); UInt16 letter2ID = Convert.ToUInt16( ( combinedIds & 0x003F000000000000 ) >> 48 ); UInt16 extensionID = Convert.ToUInt16( ( combinedIds & 0xFFC0000000000000 ) >> 54 ); productIDbuilder.AppendFormat( "{0}{1:d4}-{2:d4}-{3}{4:d3}", Char.ConvertFromUtf32( letter1ID + offset ), digit0ID, digit1ID, Char.ConvertFromUtf32( letter2ID + offset ), extensionID ); } break;
                // Here digit 3 is only bits 38 to 47, so it is printed with three digits.
                case 0x6: { UInt16 letter2ID = Convert.ToUInt16( ( combinedIds & 0x0000003F00000000 ) >> 32 ); UInt16 digit3ID = Convert.ToUInt16( ( combinedIds & 0x0000FFC000000000 ) >> 38 ); UInt16 extension1ID = Convert.ToUInt16( ( combinedIds & 0x003F000000000000 ) >> 48 ); UInt16 extension2ID = Convert.ToUInt16( ( combinedIds & 0xFFC0000000000000 ) >> 54 ); productIDbuilder.AppendFormat( "{0}{1:d4}-{2}{3:d3}-{4}{5:d3}", Char.ConvertFromUtf32( letter1ID + offset ), digit0ID, Char.ConvertFromUtf32( letter2ID + offset ), digit3ID, Char.ConvertFromUtf32( extension1ID + offset ), extension2ID ); } break;
                // The 28-bit batch number splits into 4 digits plus three letters in mixed radix
                // 10000, 26, 26. For example, 0 gives "AAA0000". Values of 26*26*26*10000 =
                // 175760000 or more give an empty string.
                case 0x7:
                    {
                        // Bits 4 to 31 hold the batch number, with the subsystem nibble shifted
                        // out. The largest value, 0x0FFFFFFF = 268435455, is above the limit
                        // checked next.
                        UInt32 batchNumber = Convert.ToUInt32( ( combinedIds & 0x0FFFFFFF0 ) >> 4 );
                        UInt16 bv1;
                        UInt16 bv0 = 0;
                        if( batchNumber < 175760000 )
                        {
                            // For example, 12345 gives bv0 2345 and leaves 1, which yields 'B',
                            // 'A', 'A', so the result is "BAA2345". The least significant letter
                            // prints first.
                            bv0 = Convert.ToUInt16( batchNumber % 10000 );
                            batchNumber /= 10000;
                            // letter0ID is reused here as a plain character code (65 is 'A'), not
                            // as a 6-bit code plus offset.
                            letter0ID = Convert.ToUInt16( ( batchNumber % 26 ) + 65 );
                            batchNumber /= 26;
                            letter1ID = Convert.ToUInt16( ( batchNumber % 26 ) + 65 );
                            batchNumber /= 26;
                            // The limit check guarantees that the quotient left after both
                            // divisions by 26 is below 26, so bv1 stays between 'A' and 'Z'.
                            bv1 = Convert.ToUInt16( batchNumber + 65 );
                            productIDbuilder.AppendFormat( "{0}{1}{2}{3:d4}", Char.ConvertFromUtf32( letter0ID ), Char.ConvertFromUtf32( letter1ID ), Char.ConvertFromUtf32( bv1 ), bv0 );

                        }
                        break;
                    }
                case 0x8:
                    {
                        // Case 8 decodes the batch number the same way as case 7 and adds a date
                        // code taken from the low 16 revision bits.
                        UInt32 batchNumber = Convert.ToUInt32( ( combinedIds & 0x0FFFFFFF0 ) >> 4 );
                        // Date codes under 10000 print as four digits; 10000 to 35999 print as a
                        // letter plus three digits, e.g. 12345 gives "C345". Larger codes are left
                        // out.
                        UInt16 dateCode = Convert.ToUInt16( ( combinedIds & 0x0000FFFF00000000 ) >> 32 );
                        UInt16 bv1;
                        UInt16 bv0 = 0;
                        if( batchNumber < 175760000 )
                        {
                            bv0 = Convert.ToUInt16( batchNumber % 10000 );
                            batchNumber /= 10000;
                            letter0ID = Convert.ToUInt16( ( batchNumber % 26 ) + 65 );
                            batchNumber /= 26;
                            letter1ID = Convert.ToUInt16( ( batchNumber % 26 ) + 65 );
                            batchNumber /= 26;
                            bv1 = Convert.ToUInt16( batchNumber + 65 );
                            productIDbuilder.AppendFormat( "{0}{1}{2}{3:d4}", Char.ConvertFromUtf32( letter0ID ), Char.ConvertFromUtf32( letter1ID ), Char.ConvertFromUtf32( bv1 ), bv0 );
                            // The date suffix sits inside the limit check, so an out-of-range
                            // batch number drops the date code as well.
                            if( dateCode < 10000 ) { productIDbuilder.AppendFormat( "-{0:d4}", dateCode ); }
                            else if( dateCode < 36000 ) { productIDbuilder.AppendFormat( "-{0}{1:d3}", Char.ConvertFromUtf32( dateCode / 1000 - 10 + 65 ), dateCode % 1000 ); }
                        }
                        break;
                    }
                case 0x9: 
                    {
                        UInt32 batchNumber = Convert.ToUInt32( ( combinedIds & 0x0FFFFFFF0 ) >> 4 );
                        UInt16 dateCode = Convert.ToUInt16( ( combinedIds & 0x0000FFFF00000000 ) >> 32 );
                        // The device type is the top 16 revision bits and uses the same rule as
                        // the date code, so 35999 gives "-Z999" (35 - 10 + 65 = 90).
                        UInt16 sscDeviceType = Convert.ToUInt16( ( combinedIds & 0xFFFF000000000000 ) >> 48 );
                        UInt16 bv1;
                        UInt16 bv0 = 0;
                        if( batchNumber < 175760000 )
                        {
                            bv0 = Convert.ToUInt16( batchNumber % 10000 );
                            batchNumber /= 10000;
                            letter0ID = Convert.ToUInt16( ( batchNumber % 26 ) + 65 );
                            batchNumber /= 26;
                            letter1ID = Convert.ToUInt16( ( batchNumber % 26 ) + 65 );
                            batchNumber /= 26;
                            bv1 = Convert.ToUInt16( batchNumber + 65 );
                            productIDbuilder.AppendFormat( "{0}{1}{2}{3:d4}", Char.ConvertFromUtf32( letter0ID ), Char.ConvertFromUtf32( letter1ID ), Char.ConvertFromUtf32( bv1 ), bv0 );
                            if( dateCode < 10000 ) { productIDbuilder.AppendFormat( "-{0:d4}", dateCode ); }
                            else if( dateCode < 36000 ) { productIDbuilder.AppendFormat( "-{0}{1:d3}", Char.ConvertFromUtf32( dateCode / 1000 - 10 + 65 ), dateCode % 1000 ); }
                            if( sscDeviceType < 10000 ) { productIDbuilder.AppendFormat( "-{0:d4}", sscDeviceType ); }
                            else if( sscDeviceType < 36000 ) { productIDbuilder.AppendFormat( "-{0}{1:d3}", Char.ConvertFromUtf32( sscDeviceType / 1000 - 10 + 65 ), sscDeviceType % 1000 ); }
                        }
                        break;
                    }
            }
            // Leaving out letter 0 or matching no subsystem can make the string empty, but
            // StringBuilder never returns null here.
            return productIDbuilder.ToString();
        }
    }
}
