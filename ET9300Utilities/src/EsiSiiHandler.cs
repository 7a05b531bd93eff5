/*
 * Reads EtherCAT slave description XML files into DeviceDescription objects and turns one
 * description into a binary SII EEPROM image. CreateSscEepromHeader writes such a byte array out
 * as C source. GetEEPROMContent either returns a raw hex Eeprom/Data block as is, or builds a
 * fixed header field by field from the device XML. It then sizes each SII category object against
 * the remaining EEPROM space. Strings are referenced only once that budget shows they fit, so the
 * string category is filled before any category is written. The helpers parse ESI number notation,
 * where "#x" marks hex and anything else is decimal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Globalization;

using ET9300Utilities.Sii;

namespace ET9300Utilities
{
    /// <summary>
    /// Methods for reading and converting ESI and SII files
    /// </summary>
    public class EsiSiiHandler
    {
        #region static ESI handling

        /// <summary>
        /// Concatenates the devices of every file in array order. A null element makes the
        /// single-file overload throw, and a non-.xml file contributes nothing.
        /// </summary>
        public static List<DeviceDescription> GetDeviceDescriptions( string[] ESIFiles )
        {
            if( ESIFiles == null ) { throw new ArgumentNullException( "ESI files array shall not be null" ); }
            List<DeviceDescription> devices = new List<DeviceDescription>();
            for( int i = 0; i < ESIFiles.Length; i++ )
            {
                devices.AddRange( GetDeviceDescriptions( ESIFiles[i] ) );
            }
            return devices;
        }

        /// <summary>
        /// The extension check is exact and case-sensitive, so "device.XML" yields an empty list
        /// without being parsed. A missing Vendor/Id also yields an empty list.
        /// </summary>
        public static List<DeviceDescription> GetDeviceDescriptions( string ESIFile )
        {
            if( ESIFile == null ) { throw new ArgumentNullException( "ESIfile shall not be null" ); }
            if( !File.Exists( ESIFile ) ) { throw new FileNotFoundException( "File \"" + ESIFile + "\" does not exists." ); }

            List<DeviceDescription> devices = new List<DeviceDescription>();
            XmlDocument esixml = new XmlDocument();

            // Check is the ESI file extension is xml
            if( Path.GetExtension( ESIFile ) != ".xml" ) { return devices; }

            // Open ESI
            esixml.Load( ESIFile );

            UInt32 vid;

            // Get vendor ID
            XmlNode NodeVendorID = esixml.SelectSingleNode( "/EtherCATInfo/Vendor/Id" );
            if( NodeVendorID == null ) { return devices; }
            string strVID = NodeVendorID.InnerText;
            // In ESI hex notation "#x1F" becomes 0x1F. If the hex digits do not parse, TryParse
            // leaves vid at 0 and the devices are still built with vendor ID 0. A non-numeric
            // decimal value instead throws from Convert.ToUInt32.
            if( strVID.StartsWith( "#x" ) )
            {
                strVID = strVID.Replace( "#x", "" );
                UInt32.TryParse( strVID, NumberStyles.HexNumber, null, out vid );
            } else
            {
                vid = Convert.ToUInt32( strVID );
            }

            // Collect available device descriptions
            foreach( XmlNode deviceNode in esixml.SelectNodes( "/EtherCATInfo/Descriptions/Devices/Device" ) )
            {
                // Every Device element gets the file's vendor ID and path. An ESI without devices
                // returns an empty list.
                devices.Add( new DeviceDescription( deviceNode, vid, ESIFile ) );
            }

            return devices;
        }

        #endregion

        #region SII EEPROM handling

        /// <summary>
        /// Create ESC SII EEPROM image .bin file. 
        /// </summary>
        /// <param name="description">Description of the slave</param>
        /// <returns>binary SII eeprom file image</returns>
        public static byte[] GetEEPROMContent( DeviceDescription description )
        {
            // Each header field is appended at a fixed position, so adding or dropping bytes
            // shifts every later field and category.
            List<byte> siiData = new List<byte>();

            string configData = string.Empty;
            // 128 is only a starting value; it is overwritten from Eeprom/ByteSize, which must
            // exist.
            ushort ByteSize = 128;

            XmlNode node;
            bool CoE = false;

            node = description.DeviceNode.SelectSingleNode( "Eeprom/Data" );
            if( node != null )
            {
                string value = node.InnerText;
                // A raw image is returned without any 0xFF fill up to ByteSize. An odd digit count
                // gets a trailing '0', so "ABC" yields 0xAB, 0xC0.
                if( value.Length % 2 > 0 ) { value += "0"; }
                while( !string.IsNullOrEmpty( value ) )
                {
                    siiData.Add( Byte.Parse( value.Substring( 0, 2 ), NumberStyles.AllowHexSpecifier ) );
                    value = value.Substring( 2 );
                }

                return siiData.ToArray();
            }

            node = description.DeviceNode.SelectSingleNode( "Eeprom/ConfigData" );
            if( node == null ) { throw new XmlException( "The Element \"Eeprom.ConfigData\" shall be defined" ); }
            configData = node.InnerText;
            // The header starts with 16 bytes: 14 ESC config bytes, then the two-byte CRC field
            // from CalculateESCConfigData.
            siiData.AddRange( CalculateESCConfigData( configData ) );

            node = description.DeviceNode.SelectSingleNode( "Eeprom/ByteSize" );
            if( node != null ) { ByteSize = Convert.ToUInt16( node.InnerText ); }
            else { throw new XmlException( "The Element \"Eeprom.ByteSize\" shall be defined" ); }

            // The vendor ID is written as four bytes in BitConverter's machine byte order.
            siiData.AddRange( BitConverter.GetBytes( description.VendorID ) );

            node = description.DeviceNode.SelectSingleNode( "Type" );
            // A missing Type element yields an empty array, unlike the null returned later when
            // the categories overflow.
            if( node == null ) { return new byte[0]; }
            // Product code and revision take four bytes each. A "#x" value is padded to eight
            // digits and byte-reversed, so "#x1234" becomes 34 12 00 00.
            siiData.AddRange( ConvertHexDecValueToByteArray( node.Attributes["ProductCode"].Value, true, typeof( UInt32 ) ) );
            siiData.AddRange( ConvertHexDecValueToByteArray( node.Attributes["RevisionNo"].Value, true, typeof( UInt32 ) ) );
            // Next come four zero bytes from the constant "0", then eight more zero bytes.
            siiData.AddRange( ConvertHexDecValueToByteArray( "0", true, typeof( UInt32 ) ) );
            siiData.AddRange( new byte[8] );

            node = description.DeviceNode.SelectSingleNode( "Eeprom/BootStrap" );
            if( node != null )
            {
                // BootStrap hex is copied unswapped and without a length check. The fallback is
                // eight zero bytes, so any other length moves all later fields.
                siiData.AddRange( StringToByteArray( node.InnerText, false ) );
            } else { siiData.AddRange( new byte[8] ); }

            XmlAttribute SmAttr = null;
            XmlNode NodeSmOut = null;
            XmlNode NodeSmIn = null;
            // Only direct Sm children are scanned, matched by their text. A later match of the
            // same kind replaces an earlier one until both kinds are found.
            foreach( XmlNode subNode in description.DeviceNode.ChildNodes )
            {
                if( subNode.Name != "Sm" ) { continue; }
                if( subNode.InnerText == "MBoxOut" ) { NodeSmOut = subNode; }
                if( subNode.InnerText == "MBoxIn" ) { NodeSmIn = subNode; }
                if( NodeSmOut != null && NodeSmIn != null ) { break; }
            }

            // For each mailbox Sm, the start address and then the default size are written, two
            // bytes each, in "#x" hex or decimal. A missing attribute writes 0 and a missing Sm
            // writes four zero bytes; the output mailbox comes before the input mailbox.
            if( NodeSmOut != null )
            {
                SmAttr = NodeSmOut.Attributes["StartAddress"];
                if( SmAttr != null )
                {
                    UInt16 startaddr = 0;
                    if( SmAttr.Value.StartsWith( "#x" ) )
                    {
                        startaddr = UInt16.Parse( SmAttr.Value.Replace( "#x", "" ), NumberStyles.AllowHexSpecifier );
                    } else { startaddr = Convert.ToUInt16( SmAttr.Value ); }
                    siiData.AddRange( BitConverter.GetBytes( startaddr ) );
                }
                else { siiData.Add( 0 ); siiData.Add( 0 ); }

                SmAttr = NodeSmOut.Attributes["DefaultSize"];
                if( SmAttr != null )
                {
                    UInt16 defaultsize = 0;
                    if( SmAttr.Value.StartsWith( "#x" ) )
                    {
                        defaultsize = UInt16.Parse( SmAttr.Value.Replace( "#x", "" ), NumberStyles.AllowHexSpecifier );
                    } else { defaultsize = Convert.ToUInt16( SmAttr.Value ); }
                    siiData.AddRange( BitConverter.GetBytes( defaultsize ) );
                }
                else { siiData.Add( 0 ); siiData.Add( 0 ); }
            }
            else { siiData.AddRange( new byte[4] ); }

            if( NodeSmIn != null )
            {
                SmAttr = NodeSmIn.Attributes["StartAddress"];
                if( SmAttr != null )
                {
                    UInt16 startaddr = 0;
                    if( SmAttr.Value.StartsWith( "#x" ) )
                    {
                        startaddr = UInt16.Parse( SmAttr.Value.Replace( "#x", "" ), NumberStyles.AllowHexSpecifier );
                    }
                    else { startaddr = Convert.ToUInt16( SmAttr.Value ); }
                    siiData.AddRange( BitConverter.GetBytes( startaddr ) );
                }
                else { siiData.Add( 0 ); siiData.Add( 0 ); }

                SmAttr = NodeSmIn.Attributes["DefaultSize"];
                if( SmAttr != null )
                {
                    UInt16 defaultsize = 0;
                    if( SmAttr.Value.StartsWith( "#x" ) )
                    {
                        defaultsize = UInt16.Parse( SmAttr.Value.Replace( "#x", "" ), NumberStyles.AllowHexSpecifier );
                    }
                    else { defaultsize = Convert.ToUInt16( SmAttr.Value ); }
                    siiData.AddRange( BitConverter.GetBytes( defaultsize ) );
                }
                else { siiData.Add( 0 ); siiData.Add( 0 ); }
            }
            else { siiData.AddRange( new byte[4] ); }

            // The bit mask is built from the Mailbox child element names, and unknown names are
            // ignored. For example, CoE plus FoE gives 0x0004 | 0x0008 = 0x000C.
            UInt16 MailboxProtocol = 0;
            node = description.DeviceNode.SelectSingleNode( "Mailbox" );
            if( node != null )
            {
                foreach( XmlNode mode in node.ChildNodes )
                {
                    switch( mode.Name )
                    {
                        case "CoE":
                            MailboxProtocol |= 0x0004;
                            CoE = true;
                            break;
                        case "EoE":
                            MailboxProtocol |= 0x0002;
                            break;
                        case "FoE":
                            MailboxProtocol |= 0x0008;
                            break;
                        case "SoE":
                            MailboxProtocol |= 0x0010;
                            break;
                        case "VoE":
                            MailboxProtocol |= 0x0020;
                            break;
                        case "AoE":
                            MailboxProtocol |= 0x0001;
                            break;
                    }
                }
            }
            siiData.AddRange( BitConverter.GetBytes( MailboxProtocol ) );
            // These 66 zero bytes fill the header up to the size word.
            siiData.AddRange( new byte[66] );

            // The size word is kilobits minus one: ByteSize 2048 gives 2048*8/1024 - 1 = 15, and
            // 128 gives 0. Below 128 the quotient is 0, and 0 - 1 makes Convert.ToUInt16 throw
            // OverflowException.
            UInt16 sizeconfigword = Convert.ToUInt16( Convert.ToUInt16( ( ByteSize * 8 ) / 1024 ) - 1 );
            siiData.AddRange( BitConverter.GetBytes( sizeconfigword ) );

            // With eight bootstrap bytes the header now totals 16+4+12+8+8+8+2+66+2+2 = 128 bytes.
            UInt16 version = 1;
            siiData.AddRange( BitConverter.GetBytes( version ) );

            // Each category's GetSiiData runs once for the budget and again when appending.
            // StringCategory undoes its padding of Length, so repeated calls give equal output.
            StringCategory stringCat = new StringCategory();
            GeneralCategory generalCat = new GeneralCategory( description );
            FMMUCategory fmmuCat = new FMMUCategory( description );
            SyncManagerCategory syncMCat = new SyncManagerCategory( description );
            PDOCategory pdoOutCat = new PDOCategory( CategoryType.RxPDO, description );
            PDOCategory pdoInCat = new PDOCategory( CategoryType.TxPDO, description );
            DCCategory dcCat = new DCCategory( description );

            // Two bytes are held back for the end marker, besides the header bytes already in
            // siiData.
            int eepromFreeSpace = ByteSize - 2 - siiData.Count;
            int pdoCatLength = 0;

            eepromFreeSpace -= generalCat.GetSiiData().Length;
            eepromFreeSpace -= fmmuCat.GetSiiData().Length;
            eepromFreeSpace -= syncMCat.GetSiiData().Length;
            eepromFreeSpace -= dcCat.GetSiiData().Length;

            // TxPDO (pdoInCat) and RxPDO are budgeted together, so both are kept or both are left
            // out.
            pdoCatLength = pdoInCat.GetSiiData().Length;
            pdoCatLength += pdoOutCat.GetSiiData().Length;

            bool mailbox = false;
            // PDOs are dropped only when free space is positive but too small for them. With 300
            // bytes free, 350 bytes of PDO are dropped and 300 bytes stay for strings, while 200
            // bytes of PDO are kept and leave 100. With no space left, the PDOs are neither
            // dropped nor subtracted.
            if( eepromFreeSpace > 0 )
            {
                if( pdoCatLength > eepromFreeSpace ) { mailbox = true; }
                else { eepromFreeSpace -= pdoCatLength; }
            }

            // This fails when the fixed categories alone exceed ByteSize, or when PDOs were
            // dropped from a device whose Mailbox lacks CoE.
            if( eepromFreeSpace < 0 || ( mailbox && !CoE ) ) { throw new Exception( "EEPROM too small for calculated data." ); }

            // String references are added by priority (general, DC, then PDO) and each only if its
            // string bytes still fit beside the strings category's header and string count (5
            // bytes). The category is padded to an even length, for which an even free space
            // always leaves room. A skipped group adds no references.
            eepromFreeSpace -= 5 + eepromFreeSpace % 2;
            // As a worked case, 101 bytes free leaves 101 - 5 - 1 = 95 for strings, and 100 free
            // leaves 95 as well. At 0 free the value drops to -5 and no group gets references.
            UInt16 strCatLength = generalCat.GetRequiredStringCatBytes();
            if( eepromFreeSpace >= strCatLength ) { generalCat.AddStringReferences( ref stringCat ); eepromFreeSpace -= strCatLength; }

            strCatLength = dcCat.GetRequiredStringCatBytes();
            if( eepromFreeSpace >= strCatLength ) { dcCat.AddStringReferences( ref stringCat ); eepromFreeSpace -= strCatLength; }

            // PDO strings are skipped whenever the PDO categories themselves are not written.
            if( !mailbox )
            {
                strCatLength = pdoInCat.GetRequiredStringCatBytes();
                if( eepromFreeSpace >= strCatLength ) { pdoInCat.AddStringReferences( ref stringCat ); eepromFreeSpace -= strCatLength; }

                strCatLength = pdoOutCat.GetRequiredStringCatBytes();
                if( eepromFreeSpace >= strCatLength ) { pdoOutCat.AddStringReferences( ref stringCat ); eepromFreeSpace -= strCatLength; }
            }

            // The strings category is written first and only when some group added a string. It is
            // serialized after all AddStringReferences calls because its content is the list they
            // fill.
            if( stringCat.StringList.Count > 0 ) { siiData.AddRange( stringCat.GetSiiData() ); }

            siiData.AddRange( generalCat.GetSiiData() );

            siiData.AddRange( fmmuCat.GetSiiData() );

            siiData.AddRange( syncMCat.GetSiiData() );

            // The final order is strings, general, FMMU, SyncManager, TxPDO, RxPDO, DC.
            if( !mailbox )
            {
                siiData.AddRange( pdoInCat.GetSiiData() );
                siiData.AddRange( pdoOutCat.GetSiiData() );
            }

            siiData.AddRange( dcCat.GetSiiData() );

            // Null is returned when the written data leaves no room for the two end bytes.
            if( siiData.Count > ( ByteSize - 2 ) ) { return null; }

            // Fill up with 0xff up to EOF
            byte[] ffArray = new byte[( ByteSize - siiData.Count )];
            // The fill also covers the two reserved end bytes, so 1500 data bytes in a 2048-byte
            // EEPROM end with 548 bytes of 0xFF.
            for( int i = 0; i < ffArray.Length; i++ ) { ffArray[i] = 0xff; }
            siiData.AddRange( ffArray );

            return siiData.ToArray();
        }

        /// <summary>
        /// Writes the info line, a C array declaration, and the data padded with 0xFF up to
        /// totlength, 16 values per line; longer data is written in full. Every value but the last
        /// ends with a comma, and "};" closes the last line, so 20 bytes give lines of 16 and 4
        /// values. Empty data with totlength 0 writes no values and no closing brace.
        /// </summary>
        public static void CreateSscEepromHeader( byte[] data, string file, int totlength, string infotext )
        {
            if( data == null ) { throw new ArgumentNullException( "data shall not be null" ); }
            List<string> highfile = new List<string>();
            highfile.Add( infotext );
            highfile.Add( "unsigned char aEepromData[] = {" );

            int i = 0;
            string line = string.Empty;

            List<byte> highfiledata = new List<byte>();
            highfiledata.AddRange( data );

            i = highfiledata.Count;

            for( ; i < totlength; i++ ) { highfiledata.Add( 0xff ); }

            for( i = 0; i < highfiledata.Count; i++ )
            {
                if( i > 0 && ( i % 16 == 0 ) )
                {
                    highfile.Add( line );
                    line = string.Empty;
                }
                if( i < highfiledata.Count - 1 )
                {
                    line += ( "0x" + highfiledata[i].ToString( "X2" ) + "," );
                } else
                {
                    line += ( "0x" + highfiledata[i].ToString( "X2" ) );
                }
            }
            if( !string.IsNullOrEmpty( line ) )
            {
                highfile.Add( line + "};" );
                line = string.Empty;
            }

            // This extra entry makes the file end in blank lines.
            highfile.Add( Environment.NewLine );
            File.WriteAllLines( file, highfile.ToArray() );
        }

        #endregion

        #region helpers

        /// <summary>
        /// Only "true" in any case or "1" give true; null, empty, "0" and "yes" give false.
        /// </summary>
        internal static bool GetBoolean( string value )
        {
            if( string.IsNullOrEmpty( value ) ) { return false; }
            if( value.Equals( "true", StringComparison.InvariantCultureIgnoreCase ) ) { return true; }
            if( value == "1" ) { return true; }
            else { return false; }
        }

        /// <summary>
        /// Returns 16 bytes: 14 config bytes from up to 28 hex digits right-padded with '0', then a
        /// CRC-8 and a zero byte. For example, "0C08" gives 0C 08 followed by twelve zero bytes and
        /// the CRC. Empty input gives 16 zero bytes with no CRC, and non-hex digits throw from
        /// Byte.Parse.
        /// </summary>
        public static byte[] CalculateESCConfigData( string configdata )
        {
            if( string.IsNullOrEmpty( configdata ) ) { return new byte[16]; }
            if( configdata.Length > 28 ) { throw new ArgumentException( string.Format( "The ESC config data shall less or equal 14 Byte (see ETG.2010), '{0}'", configdata ) ); }
            List<byte> data = StringToByteArray( configdata.PadRight( 28, '0' ), false ).ToList();

            // This is a CRC-8 with polynomial 0x07 and start value 0xFF, processed most
            // significant bit first. Bits that climb above bit 7 never return to bit 7, so the
            // final mask to 255 gives the 8-bit result.
            UInt16 crc = 0xff;

            // Step trough First 14 bytes
            for( int i = 0; i < 14; i++ )
            {
                crc ^= data[i];
                for( int j = 0; j < 8; j++ )
                {
                    if( ( crc & 0x0080 ) > 0 ) { crc = Convert.ToUInt16( ( ( crc << 1 ) ^ 0x0007 ) & 0xffff ); }
                    else { crc = (UInt16)( crc << 1 ); }
                }
            }
            crc &= 255;

            // Append CRC to data
            data.AddRange( BitConverter.GetBytes( crc ) );
            return data.ToArray();
        }

        /// <summary>
        /// Each byte comes from two hex digits, and an odd trailing digit is dropped. With swapped
        /// set the array fills from the end, so "12345678" gives 78 56 34 12.
        /// </summary>
        private static byte[] StringToByteArray( string str, bool swapped )
        {
            int byteCount = str.Length / 2;
            byte[] bytes = new byte[byteCount];

            for( int i = 0; i < byteCount; i++ )
            {
                if( !swapped ) { bytes[i] = Byte.Parse( str.Substring( 2 * i, 2 ), NumberStyles.HexNumber ); }
                else { bytes[byteCount - i - 1] = Byte.Parse( str.Substring( 2 * i, 2 ), NumberStyles.HexNumber ); }
            }

            return bytes;
        }

        /// <summary>
        /// Convert a Hex '#xXXXX' or decimal string to its byte array representation
        /// </summary>
        /// <param name="value">Hex/dec string to be converted</param>
        /// <param name="swapped">Swap hex bytes</param>
        /// <param name="numtype">Type of the converted data representation ("byte", "word", "dword")</param>
        /// <returns>Converted array</returns>
        internal static byte[] ConvertHexDecValueToByteArray( string value, bool swapped, Type numtype )
        {
            // Hex input gives at least four bytes whatever numtype is; "#x1A" pads to "0000001A"
            // and, swapped, gives 1A 00 00 00. Decimal input is sized by numtype: UInt16 gives two
            // bytes, byte gives one, and any other type gives four.
            if( value.StartsWith( "#x" ) ) { return StringToByteArray( value.Replace( "#x", "" ).PadLeft( 8, '0' ), swapped ); }
            else
            {
                if( numtype == typeof( UInt16 ) ) { return BitConverter.GetBytes( Convert.ToUInt16( value ) ); }
                if( numtype == typeof( byte ) ) { return new byte[] { Convert.ToByte( value ) }; }
                else { return BitConverter.GetBytes( Convert.ToUInt32( value ) ); }
            }
        }

        // Convert a hex or decimal string to 16-bit, hex values optionally byte swapped
        internal static UInt16 ConvertHexDecValueToUint16( string value, bool swapped )
        {
            // Only hex values are swapped: "#x1234" with swapped gives 0x3412, while decimal
            // "4660" stays 0x1234.
            if( value.StartsWith( "#x" ) )
            {
                UInt16 number = UInt16.Parse( value.Replace( "#x", "" ), NumberStyles.HexNumber );
                if( swapped ) { return SwapUInt16( number ); }
                else { return number; }
            } else { return Convert.ToUInt16( value ); }
        }

        /// <summary>
        /// For example, 0x1234 becomes 0x3412.
        /// </summary>
        private static UInt16 SwapUInt16( UInt16 inValue )
        {
            return (UInt16)( ( ( inValue & 0xff00 ) >> 8 ) | ( ( inValue & 0x00ff ) << 8 ) );
        }

        /// <summary>
        /// For example, 0x12345678 becomes 0x78563412.
        /// </summary>
        private static UInt32 SwapUInt32( UInt32 inValue )
        {
            return ( ( ( inValue & 0xff000000 ) >> 24 ) | ( ( inValue & 0x00ff0000 ) >> 8 ) | ( ( inValue & 0x0000ff00 ) << 8 ) | ( ( inValue & 0x000000ff ) << 24 ) );
        }


        #endregion
    }
}
