using System;
using System.Collections.Generic;
using System.Linq;

namespace ET9300Utilities.Sii
{
    /// <summary>
    /// Strings are numbered from 1 in the order they are added; a reference of 0 means no string.
    /// </summary>
    internal class StringCategory : Category
    {
        private List<string> _StringList;

        internal byte NumberOfStrings { get { if( _StringList == null ) return 0; else return Convert.ToByte( _StringList.Count ); } }

        internal List<string> StringList { get { return _StringList; } }

        internal StringCategory()
            : base( CategoryType.STRINGS )
        {
            _StringList = new List<string>();
        }

        /// <summary>
        /// Duplicates reuse their existing index. Null, empty or any string past 255 entries gets
        /// 0.
        /// </summary>
        internal byte AddString( string str )
        {
            //If maximal number of string is reached(255 - byte) return 0
            if( _StringList.Count == 0xFF ) { return 0; }

            // Add string to the list
            byte stringAddress = 0;
            if( !string.IsNullOrEmpty( str ) )
            {
                int indexPos = _StringList.IndexOf( str );   // Wenn bereits vorhanden

                // String not already on the list
                if( indexPos < 0 ) 
                {
                    _StringList.Add( str );
                    // The first string also counts the leading count byte; each string adds its
                    // length byte and characters.
                    if( Length == 0 ) { Length = 1; } // 1 Byte new line return character
                    Length += Convert.ToUInt16( str.Length + 1 );    // Count+1: a new line return character 
                    stringAddress = Convert.ToByte( _StringList.Count );
                }
                else
                {
                    // return index of available string
                    stringAddress = Convert.ToByte( indexPos + 1 );
                }
            }
            return stringAddress;
        }

        internal override byte[] GetSiiData()
        {
            List<byte> bytes = new List<byte>();
            int tmpCatLength = Length;
            // Length is raised to an even count only while the header is built, then restored, and
            // a zero pad byte makes the data match.
            if( tmpCatLength % 2 > 0 ) { Length++; }    // Master only reads in whole words, so strings cat shall always even number of byte
            bytes.AddRange( base.GetSiiData() );
            if( NumberOfStrings > 0 )
            {
                bytes.Add( NumberOfStrings );
                for( int i = 0; i < StringList.Count; i++ )
                {
                    bytes.Add( Convert.ToByte( StringList[i].Length ) );
                    // Each character is written as one byte; a character above 255 makes Convert
                    // throw.
                    foreach( char c in StringList[i].ToCharArray() ) { bytes.Add( Convert.ToByte( c ) ); }
                }
            }

            // Reset catLength if one byte was added
            if( tmpCatLength % 2 > 0 ) { Length--; bytes.Add(0); }  // Add last char as 0

            return bytes.ToArray();
        }
    }
}
