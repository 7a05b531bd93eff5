/*
 * Maps CoE data type ids to names, bit lengths and ESI/SSC syntax through one static table,
 * DataTypes, and converts values between file text, hex data and SSC initializer text. Id-based
 * lookups go through GetDataType, which folds ids 2048–4095 onto the ENUM entry (id 40) and gives
 * null for unknown ids; the public callers turn that null into an exception. Name-based lookups
 * take the first table entry whose TypeMatch accepts the name, so table order decides. GetData
 * builds hex OD data from a file value, and GetDataSscSyntax builds SSC initializer text from hex
 * data by reversing its byte order.
 */
using System;
using System.Linq;
using System.Text;

namespace ET9300Utilities.ApplicationHandler
{
#region - Private Classes / Structs -
	/// <summary>
	/// Helper functions for CoE data types.
	/// </summary>
	public static class BaseDataTypeHandler
	{
		#region - Public Interfaces -

		/// <summary>
		/// Get the number of the data type as specified in eds/xdd file syntax.
		/// </summary>
		/// <param name="datatypename">The office name of the data type syntax to convert.</param>
		/// <returns>The data type id.</returns>
		public static UInt16 GetDataTypeID(string datatypename)
		{
			#region - Implementation -
			// Null or empty names give id 0 (NOT_DEFINED) instead of throwing, unlike an unknown
			// name.
			if (String.IsNullOrEmpty(datatypename) == true)
				return 0;
			#region - Data Types -


			// The first entry in table order whose TypeMatch accepts the name wins.
			BaseDataTypeInfo dt = DataTypes.FirstOrDefault(x => x.TypeMatch(datatypename));
			if (dt != null)
			{
				// An ENUM match does not return 40 itself; the id is taken from the name through
				// GetEnumID.
				if (dt.Id == 40)
					return dt.GetEnumID(datatypename);
				else
					return dt.Id;
			}
			throw new ArgumentException("Data type \"" + datatypename + "\" not supported");
			#endregion - Data Types -
			#endregion - Implementation -
		}

		/// <summary>
		/// Get the number of the data type as specified in eds/xdd file syntax.
		/// </summary>
		/// <param name="bitlen">size in bit to search the data type for.</param>
		/// <returns>The data type id.</returns>
		internal static UInt16 GetDataTypeID(int bitlen)
		{
			#region - Implementation -

			// A length of 0 gives NOT_DEFINED at once, without scanning the table.
			if (bitlen == 0)
				return 0;
			#region - Data Types -

			// The scan runs in table order, so where several types share a length the earlier
			// entry wins; if they report their listed lengths, 16 gives INTEGER16 (3) before
			// UNSIGNED16 (6) or WORD (31).
			for (int n = 0; n < DataTypes.Length; n++)
			{
				// An entry whose GetBitLength throws for an empty name is skipped, and the scan
				// goes on to the next entry.
				try
				{
					if (DataTypes[n].GetBitLength(String.Empty) == bitlen)
						return DataTypes[n].Id;
				}
				catch (Exception) { }
			}
			#endregion - Data Types -


			throw new ArgumentException("No data type for bitsize " + bitlen + "found");
			#endregion - Implementation -
		}

		/// <summary>
		/// Create bit length from Entry Info
		/// </summary>
		/// <param name="entryInfo"></param>
		/// <returns><c> Bitlength </c> if it's a static type, <c> 0 </c> if it's a dynamic type (string) or <c> -1 </c> if the number (N) of string can't be interpreted.</returns>
		internal static int GetBitLength(EntryInfo entryInfo)
		{
			#region - Implementation -
			// A null entry gives 0, the same result the summary gives for a dynamic type.
			if (entryInfo == null)
				return 0;
			// Struct and enum ids (2048–4095) resolve to the ENUM entry here.
			BaseDataTypeInfo dt = GetDataType(entryInfo.DataTypeId);

			if (dt != null)
				return dt.GetBitLength(entryInfo);

			throw new ArgumentException("Data type id \"0x" + entryInfo.DataTypeId.ToString("X") + "\" not supported");
			#endregion - Implementation -
		}

		/// <summary>
		/// Create bit length from CoE syntax.
		/// </summary>
		/// <param name="datatypename">The CoE syntax name to get the datatype for.</param>
		/// <returns>
		///		<c> Bitlength </c> if it's a static type, 
		///		<c> 0 </c> if it's a dynamic type (string) or 
		///		<c> -1 </c> if the number (N) of string can't be interpreted.
		/// </returns>
		public static int GetBitLength(string datatypename)
		{
			#region - Implementation -
			// Null or empty names give 0 instead of throwing.
			if (String.IsNullOrEmpty(datatypename) == true)
				return 0;

			#region - Data Types -


			// Same first-match lookup as GetDataTypeID(string); the name is passed on so the entry
			// can read N from it.
			BaseDataTypeInfo dt = DataTypes.FirstOrDefault(x => x.TypeMatch(datatypename));

			if (dt != null)
				return dt.GetBitLength(datatypename);

			throw new ArgumentException("Data type \"" + datatypename + "\" not supported");
			#endregion - Data Types -
			#endregion - Implementation -
		}

		/// <summary>
		/// Create Coe name for the data type id
		/// </summary>
		/// <param name="DataTypeID">The data type to create coe name for.</param>
		/// <returns>'String.Empty' if data type id not found, else the Coe Name of the data type.</returns>
		public static string GetCoeName(int DataTypeID)
		{
			#region - Implementation -
			// Unlike GetDataType, no range substitution is done, so ids 2048–4095 give
			// String.Empty, as do NOT_DEFINED and the complex types whose CoE name is empty.
			for (int n = 0; n < DataTypes.Length; n++)
				if (DataTypes[n].Id == DataTypeID)
					return DataTypes[n].CoEName;
			return String.Empty;
			#endregion - Implementation -
		}

		/// <summary>
		/// Create a CoE syntax string for a give data type.
		/// </summary>
		/// <param name="id">The data type id to create syntax for</param>
		/// <param name="num">The 'N' value of variable length strings.</param>
		/// <returns>The CoE syntax string.</returns>
		public static string CreateESISyntax(UInt16 id, Int32 num)
		{
			#region - Implementation -
			// Unknown ids throw a plain Exception here, not an ArgumentException as in the bit
			// length lookups.
			BaseDataTypeInfo dt = GetDataType(id);
			if (dt != null)
				return dt.CreateESISyntax(num);
			throw new Exception("Data type with the index \"0x" + id.ToString("X4") + "\" not supported.");
			#endregion - Implementation -
		}

		/// <summary>
		/// Create create a CoE syntax string for a given Entry
		/// </summary>
		/// <param name="ei">The Entry to create syntax for.</param>
		/// <returns>CoE syntax string.</returns>
		public static string CreateESISyntax(EntryInfo ei)
		{
			#region - Implementation -
			// A null entry fails at ei.DataTypeId with a NullReferenceException before any lookup.
			BaseDataTypeInfo dt = GetDataType(ei.DataTypeId);
			if (dt != null)
				return dt.CreateESISyntax(ei);
			throw new Exception("Data type with the index \"0x" + ei.DataTypeId.ToString("X4") + "\" not supported.");
			#endregion - Implementation -
		}

		/// <summary>
		/// For an id in 2048–4095 the result is the id itself as four hex digits, so 2049 gives
		/// "0x0801"; other ids give the table entry's SSCEntryInfoSyntax.
		/// </summary>
		internal static string GetSscEntryInfoSyntax(UInt16 id)
		{
			#region - Implementation -
			// return only index name if index is between 2048 and 4095 because in that case it's a struct
			if (id >= 2048 && id <= 4095)
				return String.Format("0x{0:X4}", id);

			BaseDataTypeInfo dt = GetDataType(id);
			if (dt != null)
				return dt.SSCEntryInfoSyntax;
			throw new ArgumentException("Data type with index \"" + id + "\" not supported");
			#endregion - Implementation -
		}

		/// <summary>
		/// Enums and structs are given the SSC variable type of a plain type of the same bit
		/// length.
		/// </summary>
		internal static string GetSscDataTypeVariable(EntryInfo ei, string name, int elements)
		{
			#region - Implementation -
			BaseDataTypeInfo dt = null;


			// enum
			if (ei.DataTypeId == 40 ||
			// or Structs
				(ei.DataTypeId >= 2048 && ei.DataTypeId <= 4095)
				)
			{
				// The copy receives the substitute id, so ei keeps its own DataTypeId; only dt is
				// taken from the copy.
				EntryInfo newei = ei.Copy();
				// This throws if no table type has the entry's bit length, and a length of 0 gives
				// NOT_DEFINED.
				newei.DataTypeId = GetDataTypeID(ei.Bitlength);
				dt = GetDataType(newei.DataTypeId);
			}
			else
				dt = GetDataType(ei.DataTypeId);


			// The original entry, not the copy, is passed to the type entry's formatter.
			if (dt != null)
				return dt.GetSscDataTypeVariable(ei, name, elements, null);
			throw new ArgumentException("Data type with index \"" + ei.DataTypeId + "\" not supported");
			#endregion - Implementation -
		}

		/// <summary>
		/// Builds SSC initializer text from hex data: VISIBLE_STRING (9) becomes a quoted string,
		/// arrays become a braced list, and other types a single 0x literal.
		/// </summary>
		public static string GetDataSscSyntax(UInt16 id, string data)
		{
			#region - Implementation -
			string strRet = String.Empty;

			#region - fill up with '0' if odd number of digits -
			// An odd digit count gets a leading '0' so the data splits into whole bytes, e.g.
			// "ABC" becomes "0ABC"; a null data fails here.
			if (data.Length % 2 > 0)
				data = String.Format("0{0}", data);
			#endregion - fill up with '0' if odd number of digits -

			// Strings keep their byte order and are only decoded.
			if (id == 9)
			{
				if (String.IsNullOrEmpty(data) == true)
					return String.Empty;

				// Each digit pair is one byte, so "414243" gives the three bytes 0x41, 0x42 and
				// 0x43.
				byte[] bytes = new byte[data.Length / 2];
				if (data.Length == 2)
					bytes[0] = Convert.ToByte(data, 16);
				else
					for (int n = 0; n < data.Length; n += 2)
						bytes[n / 2] = Convert.ToByte(data.Substring(n, 2), 16);
				// Encoding.Default is the system's default code page, so bytes above 0x7F decode
				// differently between machines.
				strRet = String.Format("\"{0}\"", Encoding.Default.GetString(bytes));
			}
			else
			{
				#region - reverse byte order -
				// Each pair is prepended, which reverses the whole byte sequence: "0A0B0C" becomes
				// "0C0B0A".
				for (int n = 0; n < data.Length; n += 2)
				{
					strRet = String.Format("{0}{1}", data.Substring(n, 2), strRet);
				}
				#endregion - reverse byte order -


				#region - add brackets -
				// subLength is the element width in hex digits: 2 for OCTET_STRING and
				// ARRAY_OF_SINT, 4 for UNICODE_STRING and ARRAY_OF_INT, 8 for ARRAY_OF_DINT and
				// ARRAY_OF_UDINT.
				int subLength = 0;
				if (id == 10 || id == 609)
					subLength = 2;
				else if (id == 11 || id == 608)
					subLength = 4;
				else if (id == 610 || id == 611)
					subLength = 8;

				// Non-array types become one literal, so empty data gives just "0x".
				if (subLength == 0)
					strRet = String.Format("0x{0}", strRet);
				else
				{
					string tmpstr = strRet;
					strRet = String.Empty;
					// Because the whole sequence was reversed, elements come out last-first, each
					// with its bytes swapped: id 11 with "41004200" reverses to "00420041" and
					// gives "{0x0042,0x0041}".
					while (String.IsNullOrEmpty(tmpstr) == false)
					{
						if (String.IsNullOrEmpty(strRet))
							strRet = "{";
						else
							strRet = String.Format("{0},", strRet);
						// A trailing piece shorter than one element is taken as it is.
						if (subLength <= tmpstr.Length)
						{
							strRet = String.Format("{0}0x{1}", strRet, tmpstr.Substring(0, subLength));
							tmpstr = tmpstr.Substring(subLength);
						}
						else
						{
							strRet = String.Format("{0}0x{1}", strRet, tmpstr);
							tmpstr = String.Empty;
						}
					}
					strRet = String.Format("{0}{1}", strRet, "}");
				}
				#endregion - add brackets -
			}


			return strRet;
			#endregion - Implementation -
		}

		/// <summary>
		/// Struct and enum ids answer as the ENUM entry does; unknown ids throw.
		/// </summary>
		public static bool IsArrayType(UInt16 id)
		{
			#region - Implementation -
			BaseDataTypeInfo dt = GetDataType(id);

			if (dt != null)
				return dt.IsArrayType;
			throw new Exception("Data type with the index \"0x" + id.ToString("X4") + "\" not supported.");
			#endregion - Implementation -
		}

		/// <summary>
		/// This is the same range that GetDataType and GetSscEntryInfoSyntax treat specially.
		/// </summary>
		internal static bool IsEnumType(UInt16 id)
		{
			#region - Implementation -
			return id >= 2048 && id <= 4095;
			#endregion - Implementation -
		}
		#endregion - Public Interfaces -


		#region - Internal Interfaces -

		/// <summary>
		/// Converts a file value to an even-length hex string in little-endian byte order, as the
		/// OD data is kept (VISIBLE_STRING keeps its character order). Values with a "0x" prefix
		/// are taken as hex, whatever the type. Parse and lookup failures are rethrown as one
		/// Exception that carries the value and the type id.
		/// </summary>
		internal static string GetData(UInt16 id, string value)
		{
			#region - Implementation -
			string strRet = String.Empty;

			// The '$' check is made before the try block, so this NotImplementedException reaches
			// the caller unwrapped.
			if (value.StartsWith("$"))
				throw new NotImplementedException("Value syntax '$' (" + value + ") not supported");

			string valUpper = value.ToUpper();
			try
			{
				// The digits after the prefix are taken from the original value, so their case is
				// kept; any type, REAL32 and REAL64 included, is accepted this way.
				if (valUpper.StartsWith("0X"))
					strRet = value.Substring(2);
				else
					switch (id)
					{
						// NOT_DEFINED gives empty data, which stays empty through the padding
						// below.
						case 0: break;
						case 1:
							// Any other text is passed on uppercased without a check, e.g. "1"
							// stays "1".
							if (valUpper == "TRUE")
								strRet = "1";
							else if (valUpper == "FALSE")
								strRet = "0";
							else
								strRet = valUpper;
							break;
						// Negative values give their two's complement in the width of the parse
						// type, so -1 gives "FFFF" here and -5 as DINT gives "FFFFFFFB".
						case 2: // SINT
							strRet = Int16.Parse(valUpper).ToString("X");
							break;
						case 3: // INT
							strRet = Int16.Parse(valUpper).ToString("X");
							break;
						case 4: // DINT
							strRet = Int32.Parse(valUpper).ToString("X");
							break;
						case 5://USINT
							strRet = UInt16.Parse(valUpper).ToString("X");
							break;
						case 6://UINT
							strRet = UInt16.Parse(valUpper).ToString("X");
							break;
						case 7://UDINT
							strRet = UInt32.Parse(valUpper).ToString("X");
							break;
						case 9://VISIBLE_STRING
							{
							// Each character's code is written in hex, e.g. "AB" gives "4142"; the
							// raw value is used, not valUpper, so case is kept.
							char[] chars = value.ToCharArray();
							for (int n = 0; n < chars.Length; n++)
								strRet += ((byte)chars[n]).ToString("X");
							}
							break;
						// Octet and unicode strings are taken verbatim as hex, without
						// uppercasing.
						case 10: //OCTET_STRING
								strRet = value;
							break;
						case 11: //UNICODE_STRING
							strRet = value;
							break;
						case 16: // INT24
							strRet = int.Parse(valUpper).ToString("X");
							break;
						case 18: // INT40
							strRet = Int64.Parse(valUpper).ToString("X");
							break;
						case 19: // INT48
							strRet = Int64.Parse(valUpper).ToString("X");
							break;
						case 20: // INT56
							strRet = Int64.Parse(valUpper).ToString("X");
							break;
						case 21: // INT64
							strRet = Int64.Parse(valUpper).ToString("X");
							break;
						case 22:// UINT24
							strRet = UInt32.Parse(valUpper).ToString("X");
							break;
						case 24:// UINT40
							strRet = UInt64.Parse(valUpper).ToString("X");
							break;
						case 25:// UINT48
							strRet = UInt64.Parse(valUpper).ToString("X");
							break;
						case 26:// UINT56
							strRet = UInt64.Parse(valUpper).ToString("X");
							break;
						case 27:// UINT64
							strRet = UInt64.Parse(valUpper).ToString("X");
							break;
						case 30: // BYTE
							strRet = valUpper;
							break;
						case 31: // WORD
							strRet = valUpper;
							break;
						case 32: // DWORD
							strRet = valUpper;
							break;
						case 45: //bitarr8
							strRet = valUpper;
							break;
						case 46: //bitarr16
							strRet = valUpper;
							break;
						case 47: //bitarr32
							strRet = valUpper;
							break;
						case 48: //bit1
							strRet = valUpper;
							break;
						case 49: //bit2
							strRet = valUpper;
							break;
						case 50: //bit3
							strRet = valUpper;
							break;
						case 51: //bit4
							strRet = valUpper;
							break;
						case 52: //bit5
							strRet = valUpper;
							break;
						case 53: //bit6
							strRet = valUpper;
							break;
						case 54: //bit7
							strRet = valUpper;
							break;
						case 55: //bit8
							strRet = valUpper;
							break;
						case 608: //ARRAY_OF_INT
							strRet = valUpper;
							break;
						case 609: //ARRAY_OF_SINT
							strRet = valUpper;
							break;
						case 610: //ARRAY_OF_DINT
							strRet = valUpper;
							break;
						case 611: //ARRAY_OF_UDINT
							strRet = valUpper;
							break;
						// Types without a case, such as REAL32 (8) and REAL64 (17), throw here
						// unless the value had a 0x prefix.
						default:
							throw new NotImplementedException("GetData : data type id 0x" + id.ToString("X") + " not supported.");
					}
			}
			catch (Exception ex)
			{
				// Parse failures (FormatException, OverflowException, e.g. "70000" as USINT) and
				// unsupported ids are rewrapped with the value and the type id; only the message
				// of the first error is kept.
				throw new Exception("Failed to convert '" + value + "' to DataType '" + id + "' : " + ex.Message);
			}
			// Padding gives whole bytes: 256 parses to "100" and becomes "0100".
			if (strRet.Length % 2 > 0)
				strRet = "0" + strRet;
			if (id != 9)
				strRet = DataTable.GetHexString("0x" + strRet);
			return strRet; 
			#endregion - Implementation -
		}

		/// <summary>
		/// Returns null for unknown ids; every caller in this class turns that null into an
		/// exception.
		/// </summary>
		internal static BaseDataTypeInfo GetDataType(UInt16 id)
		{
			#region - Implementation -
			// The substitution works on the local copy of id only, so callers keep their own
			// value.
			if (id >= 2048 && id <= 4095) // substitute enumerations with ushort
				id = 40; // enum / CoE 0x28:0x00

			for (int n = 0; n < DataTypes.Length; n++)
				if (DataTypes[n].Id == id)
					return DataTypes[n];
			return null;
			#endregion - Implementation -
		}

		/// <summary>
		/// Trace for 0x11223344: byte1 is 0x44, byte2 0x4433, byte3 0x443322, and the result is
		/// 0x44332211.
		/// </summary>
		public static UInt32 uintSwap(UInt32 a)
		{
			#region - Implementation -
			UInt32 byte1 = (a) & 0xff;
			a >>= 8;
			UInt32 byte2 = (byte1 << 8) + ((a) & 0xff);
			a >>= 8;
			UInt32 byte3 = (byte2 << 8) + ((a) & 0xff);
			a >>= 8;
			return (byte3 << 8) + (a);
			#endregion - Implementation -
		}

		public static UInt16 ushortSwap(UInt16 a)
		{
			#region - Implementation -
			// The shift is done in int, so 0x1234 gives 0x123400 + 0x12 = 0x123412, and the cast
			// to ushort keeps the low 16 bits, 0x3412.
			return (ushort)((a << 8) + (a >> 8));
			#endregion - Implementation -
		}

		public static string GetAsciiString(string inputstring)
		{
			#region - Implementation -
			// Encoding.ASCII turns characters outside ASCII into '?', so each of them gives "3F";
			// "Hi" gives "4869".
			byte[] stringbytes = Encoding.ASCII.GetBytes(inputstring);
			string retstr = string.Empty;
			for (int i = 0; i < stringbytes.Length; i++)
			{
				retstr += stringbytes[i].ToString("X");
			}
			return retstr;
			#endregion - Implementation -
		}
		#endregion - Internal Interfaces -

		#region - Data -
		/// <summary>
		/// Ids are not contiguous, and table order decides which entry wins in the name and
		/// bit-length lookups. A bitlen of -1 marks variable or complex types. The string, array
		/// and enum CoE names are regular expressions with a num group, and ENUM has an ID group as
		/// well.
		/// </summary>
		static private BaseDataTypeInfo[] DataTypes = new BaseDataTypeInfo[]{
			new BaseDataTypeInfo(id: 0, name:"NOT_DEFINED", coename: String.Empty, ecatName: "DEFTYPE_NULL", ecathelperdefaulttype: String.Empty, bitlen: 0),
			new BaseDataTypeInfo(id: 1, name: "BOOLEAN", coename: "BOOL", ecatName: "DEFTYPE_BOOLEAN", ecathelperdefaulttype: "BOOLEAN", bitlen: 1),
			new BaseDataTypeInfo(id: 2, name: "INTEGER8", coename: "SINT", ecatName: "DEFTYPE_INTEGER8",  ecathelperdefaulttype: "INT8",  bitlen: 8),
			new BaseDataTypeInfo(id: 3, name: "INTEGER16", coename: "INT", ecatName: "DEFTYPE_INTEGER16", ecathelperdefaulttype: "INT16", bitlen: 16),
			new BaseDataTypeInfo(id: 4, name: "INTEGER32", coename: "DINT", ecatName: "DEFTYPE_INTEGER32", ecathelperdefaulttype: "INT32", bitlen: 32),
			new BaseDataTypeInfo(id: 5, name: "UNSIGNED8", coename: "USINT",  ecatName: "DEFTYPE_UNSIGNED8",  ecathelperdefaulttype: "UINT8", bitlen: 8),
			new BaseDataTypeInfo(id: 6, name: "UNSIGNED16", coename: "UINT", ecatName: "DEFTYPE_UNSIGNED16", ecathelperdefaulttype: "UINT16",bitlen: 16),
			new BaseDataTypeInfo(id: 7, name: "UNSIGNED32", coename: "UDINT", ecatName: "DEFTYPE_UNSIGNED32", ecathelperdefaulttype: "UINT32",bitlen: 32),
			new BaseDataTypeInfo(id: 8, name: "REAL32", coename: "REAL", ecatName: "DEFTYPE_REAL32", ecathelperdefaulttype: "REAL32",bitlen: 32),
			new BaseDataTypeInfo(id: 9, name: "VISIBLE_STRING", coename: "STRING\\((?<num>[Nn0-9]+)\\)", ecatName: "DEFTYPE_VISIBLESTRING", ecathelperdefaulttype: string.Empty, bitlen: -1),
			new BaseDataTypeInfo(id: 10, name: "OCTET_STRING", coename: "ARRAY \\[0..(?<num>[Nn0-9]+)\\] OF BYTE", ecatName: "DEFTYPE_OCTETSTRING", ecathelperdefaulttype: string.Empty, bitlen: -1),
			new BaseDataTypeInfo(id: 11, name: "UNICODE_STRING", coename: "ARRAY \\[0..(?<num>[Nn0-9]+)\\] OF UINT", ecatName: "DEFTYPE_UNICODE_STRING", ecathelperdefaulttype: string.Empty, bitlen: -1),
			new BaseDataTypeInfo(id: 16, name: "INTEGER24", coename: "INT24", ecatName: "DEFTYPE_INTEGER24", ecathelperdefaulttype: string.Empty, bitlen: 24),
			new BaseDataTypeInfo(id: 17, name: "REAL64", coename: "LREAL", ecatName: "DEFTYPE_REAL64", ecathelperdefaulttype: "REAL64", bitlen: 64),
			new BaseDataTypeInfo(id: 18, name: "INTEGER40", coename: "INT40", ecatName: "DEFTYPE_INTEGER40", ecathelperdefaulttype: string.Empty, bitlen: 40),
			new BaseDataTypeInfo(id: 19, name: "INTEGER48", coename: "INT48", ecatName: "DEFTYPE_INTEGER48", ecathelperdefaulttype: string.Empty, bitlen: 48),
			new BaseDataTypeInfo(id: 20, name: "INTEGER56", coename: "INT56", ecatName: "DEFTYPE_INTEGER56", ecathelperdefaulttype: string.Empty, bitlen: 56),
			new BaseDataTypeInfo(id: 21, name: "INTEGER64", coename: "LINT", ecatName: "DEFTYPE_INTEGER64", ecathelperdefaulttype: "INT64", bitlen: 64),
			new BaseDataTypeInfo(id: 22, name: "UNSIGNED24", coename: "UINT24", ecatName: "DEFTYPE_UNSIGNED24", ecathelperdefaulttype: string.Empty, bitlen: 24),
			new BaseDataTypeInfo(id: 24, name: "UNSIGNED40", coename: "UINT40", ecatName: "DEFTYPE_UNSIGNED40", ecathelperdefaulttype: string.Empty, bitlen: 40),
			new BaseDataTypeInfo(id: 25, name: "UNSIGNED48", coename: "UINT48", ecatName: "DEFTYPE_UNSIGNED48", ecathelperdefaulttype: string.Empty, bitlen: 48),
			new BaseDataTypeInfo(id: 26, name: "UNSIGNED56", coename: "UINT56", ecatName: "DEFTYPE_UNSIGNED56", ecathelperdefaulttype: string.Empty, bitlen: 56),
			new BaseDataTypeInfo(id: 27, name: "UNSIGNED64", coename: "ULINT", ecatName: "DEFTYPE_UNSIGNED64", ecathelperdefaulttype: "UINT64", bitlen: 64),
			new BaseDataTypeInfo(id: 30, name: "BYTE", coename: "BYTE", ecatName: "DEFTYPE_BYTE", ecathelperdefaulttype: string.Empty, bitlen: 8),
			new BaseDataTypeInfo(id: 31, name: "WORD", coename: "WORD", ecatName: "DEFTYPE_WORD", ecathelperdefaulttype: string.Empty, bitlen: 16),
			new BaseDataTypeInfo(id: 32, name: "DWORD", coename: "DWORD", ecatName: "DEFTYPE_DWORD", ecathelperdefaulttype: string.Empty, bitlen: 32),
			new BaseDataTypeInfo(id: 33, name: "PDO_MAPPING", coename: string.Empty, ecatName: "DEFTYPE_PDOMAPPING", ecathelperdefaulttype: string.Empty, bitlen: -1),
			new BaseDataTypeInfo(id: 35, name: "IDENTITY", coename: string.Empty, ecatName: "DEFTYPE_IDENTITY", ecathelperdefaulttype: string.Empty, bitlen: -1),
			new BaseDataTypeInfo(id: 37, name: "COMMAND_PAR", coename: string.Empty, ecatName: "DEFTYPE_COMMAND", ecathelperdefaulttype: string.Empty, bitlen: -1),
			new BaseDataTypeInfo(id: 39, name: "PDO_PARAMETER", coename: string.Empty, ecatName: "DEFTYPE_PDOCOMPAR", ecathelperdefaulttype: string.Empty, bitlen: -1),
			new BaseDataTypeInfo(id: 40, name: "ENUM", coename: "DT(?<ID>[0-9a-fA-F]{4})EN(?<num>[0-9]{2})", ecatName: "DEFTYPE_ENUM", ecathelperdefaulttype: string.Empty, bitlen: -1),
			new BaseDataTypeInfo(id: 41, name: "SM_SYNCHRONISATION", coename: string.Empty, ecatName: "DEFTYPE_SMPAR", ecathelperdefaulttype: string.Empty, bitlen: -1),
			new BaseDataTypeInfo(id: 42, name: "RECORD", coename: string.Empty, ecatName: "DEFTYPE_RECORD", ecathelperdefaulttype: string.Empty, bitlen: -1),
			new BaseDataTypeInfo(id: 43, name: "BACKUP_PARAMETER", coename: string.Empty, ecatName: "DEFTYPE_BACKUP", ecathelperdefaulttype: string.Empty, bitlen: -1),
			new BaseDataTypeInfo(id: 44, name: "MODULAR_DEVICE_PROFILE", coename: string.Empty, ecatName: "DEFTYPE_MDP", ecathelperdefaulttype: string.Empty, bitlen: -1),
			new BaseDataTypeInfo(id: 45, name: "BITARR8", coename: "BITARR8", ecatName: "DEFTYPE_BITARR8", ecathelperdefaulttype: string.Empty, bitlen: 8),
			new BaseDataTypeInfo(id: 46, name: "BITARR16", coename: "BITARR16", ecatName: "DEFTYPE_BITARR16", ecathelperdefaulttype: string.Empty, bitlen: 16),
			new BaseDataTypeInfo(id: 47, name: "BITARR32", coename: "BITARR32", ecatName: "DEFTYPE_BITARR32", ecathelperdefaulttype: string.Empty, bitlen: 32),
			new BaseDataTypeInfo(id: 48, name: "BIT1", coename: "BIT1", ecatName: "DEFTYPE_BIT1", ecathelperdefaulttype: "BIT1", bitlen: 1),
			new BaseDataTypeInfo(id: 49, name: "BIT2", coename: "BIT2", ecatName: "DEFTYPE_BIT2", ecathelperdefaulttype: "BIT2", bitlen: 2),
			new BaseDataTypeInfo(id: 50, name: "BIT3", coename: "BIT3", ecatName: "DEFTYPE_BIT3", ecathelperdefaulttype: "BIT3", bitlen: 3),
			new BaseDataTypeInfo(id: 51, name: "BIT4", coename: "BIT4", ecatName: "DEFTYPE_BIT4", ecathelperdefaulttype: "BIT4", bitlen: 4),
			new BaseDataTypeInfo(id: 52, name: "BIT5", coename: "BIT5", ecatName: "DEFTYPE_BIT5", ecathelperdefaulttype: "BIT5", bitlen: 5),
			new BaseDataTypeInfo(id: 53, name: "BIT6", coename: "BIT6", ecatName: "DEFTYPE_BIT6", ecathelperdefaulttype: "BIT6", bitlen: 6),
			new BaseDataTypeInfo(id: 54, name: "BIT7", coename: "BIT7", ecatName: "DEFTYPE_BIT7", ecathelperdefaulttype: "BIT7", bitlen: 7),
			new BaseDataTypeInfo(id: 55, name: "BIT8", coename: "BIT8", ecatName: "DEFTYPE_BIT8", ecathelperdefaulttype: "BIT8", bitlen: 8),
			new BaseDataTypeInfo(id: 608, name: "ARRAY_OF_INT", coename: "ARRAY \\[0..(?<num>[Nn0-9]+)\\] OF INT", ecatName: "DEFTYPE_ARRAY_OF_INT", ecathelperdefaulttype: string.Empty, bitlen: -1),
			new BaseDataTypeInfo(id: 609, name: "ARRAY_OF_SINT", coename: "ARRAY \\[0..(?<num>[Nn0-9]+)\\] OF SINT", ecatName: "DEFTYPE_ARRAY_OF_SINT", ecathelperdefaulttype: string.Empty, bitlen: -1),
			new BaseDataTypeInfo(id: 610, name: "ARRAY_OF_DINT", coename: "ARRAY \\[0..(?<num>[Nn0-9]+)\\] OF DINT", ecatName: "DEFTYPE_ARRAY_OF_DINT", ecathelperdefaulttype: string.Empty, bitlen: -1),
			new BaseDataTypeInfo(id: 611, name: "ARRAY_OF_UDINT", coename: "ARRAY \\[0..(?<num>[Nn0-9]+)\\] OF UDINT", ecatName: "DEFTYPE_ARRAY_OF_UDINT", ecathelperdefaulttype: string.Empty, bitlen: -1),
			new BaseDataTypeInfo(id: 641, name: "ERROR_SETTING", coename: string.Empty, ecatName: "DEFTYPE_ERRORHANDLING", ecathelperdefaulttype: string.Empty, bitlen: -1),
			new BaseDataTypeInfo(id: 642, name: "DIAGNOSIS_HISTORY", coename: string.Empty, ecatName: "DEFTYPE_DIAGHISTORY", ecathelperdefaulttype: string.Empty, bitlen: -1),
			};
		#endregion - Data -
	} 
#endregion - Private Classes / Structs -
}
