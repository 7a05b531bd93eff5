/*
 * Describes one data type at three naming levels: a CoE name, an SSC source code type and a
 * regular expression for the ESI syntax. It also holds a fixed bit length, which is negative when
 * the length depends on the entry. GetBitLength turns an ESI type string or an entry's default
 * data into a bit count. CreateESISyntax goes the other way, from a bit count or element number to
 * ESI text, and GetSscDataTypeVariable renders a C declaration for the source code. TypeMatch and
 * GetEnumID test or parse a type string against the stored pattern, and several methods treat ids
 * 0x800 to 0xFFF like the enum id 0x28.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace ET9300Utilities.ApplicationHandler {
	internal class BaseDataTypeInfo {
		private UInt16 _DtIndex;
		/// <summary>
		/// Holds a regular expression, not literal text; it is matched against ESI type strings and
		/// may define the named groups num and ID.
		/// </summary>
		internal string _ESIExpression;
		private string _CoEName;
		private string _SSCEntryInfoSyntax;
		private string _SscSourceCodeType;
		/// <summary>
		/// Negative means the length is not fixed and must be derived from an entry or a type
		/// string.
		/// </summary>
		private int _BitLength;

		internal UInt16 Id {
			get {
				return this._DtIndex;
			}
		}

		internal string CoEName {
			get {
				return this._CoEName;
			}
		}

		internal string SSCEntryInfoSyntax {
			get {
				return this._SSCEntryInfoSyntax;
			}
		}

		internal string SscSourceCodeType {
			get {
				return this._SscSourceCodeType;
			}
		}

		internal bool IsArrayType {
			get {
				// Compares the pattern text itself, escaped bracket included, so only patterns
				// written as ARRAY \[0.. count as arrays.
				return this._ESIExpression.StartsWith(@"ARRAY \[0..");
			}
		}

		internal BaseDataTypeInfo(UInt16 id, string name, string coename, string ecatName, string ecathelperdefaulttype, int bitlen) {
			this._DtIndex = id;
			// The coename argument becomes the ESI pattern and name becomes CoEName, so callers
			// must pass them in this order.
			this._ESIExpression = coename;
			this._SSCEntryInfoSyntax = ecatName;
			this._CoEName = name;
			this._SscSourceCodeType = ecathelperdefaulttype;
			this._BitLength = bitlen;
		}

		public override string ToString() {
			return "0x" + this.Id.ToString("X4") + " - " + this._SSCEntryInfoSyntax;
		}

		internal int GetBitLength(EntryInfo entryInfo) {
			if (this._BitLength >= 0)
				return this._BitLength;

			// With no fixed length, each character of the default data counts as four bits, so an
			// eight-character default gives 32.
			if (string.IsNullOrEmpty(entryInfo.DefaultData))
				return 0;

			return entryInfo.DefaultData.Length * 4;
		}

		internal int GetBitLength(string datatype) {
			if (this._BitLength >= 0)
				return this._BitLength;
			int elements = 0;
			if (!string.IsNullOrEmpty(datatype)) {
				// The pattern is not anchored here, so a match anywhere in the string counts; the
				// num group gives the upper array bound or the string length.
				Match dtmatch = Regex.Match(datatype, this._ESIExpression);
				if (dtmatch.Success) {
					string num = dtmatch.Groups["num"].Value.ToUpper();
					// An open length written as N, or no number at all, yields -1 to tell the
					// caller no length is set.
					if (num == "N" || string.IsNullOrEmpty(num))
						return -1;

					if (!int.TryParse(num, out elements))
						throw new Exception("Failed to get bit length from '" + datatype + "' (num value : " + num + ").");
				}
			}
			// ARRAY [0..n] holds n+1 elements, hence the +1: num 3 for id 608 gives (3+1)*16 = 64.
			// If the pattern did not match, elements stays 0, so arrays count one element and
			// STRING counts 0.
			switch (this.Id) {
				case 608: // ARRAY_OF_INT
					return (elements + 1) * 16;
				case 609: // ARRAY_OF_SINT
					return (elements + 1) * 8;
				case 610: // ARRAY_OF_DINT
					return (elements + 1) * 32;
				case 611: // ARRAY_OF_UDINT
					return (elements + 1) * 32;

				case 40: // ENUM
					return elements;
				case 9: // STRING
					return elements * 8;
				case 10: // OCTET_ARRAY
					return (elements + 1) * 8;
				case 11: // UNICODE_STRING
					return (elements + 1) * 16;

				default:
					// Reached only with a negative stored length, which is returned unchanged.
					return this._BitLength;
			}
		}

		internal string CreateESISyntax(int num) {
			// Enum-range ids are written with the id in four hex digits and num in two decimals:
			// id 0x0801 with num 5 gives DT0801EN05.
			if (this.Id >= 0x800 && this.Id <= 0xFFF)
				return string.Format("DT{0:X4}EN{1:d2}", Id, num);

			// The plain enum id 0x28 throws, so callers must not ask for its ESI syntax by number.
			if (Id == 0x28)
				throw new Exception("No ESI Syntax for Enums shall be defined manually.");

			switch (this.Id) {
				case 608: // ARRAY_OF_INT
					return string.Format("ARRAY [0..{0}] OF INT", num);
				case 609: // ARRAY_OF_SINT
					return string.Format("ARRAY [0..{0}] OF SINT", num);
				case 610: // ARRAY_OF_DINT
					return string.Format("ARRAY [0..{0}] OF DINT", num);
				case 611: // ARRAY_OF_UDINT
					return string.Format("ARRAY [0..{0}] OF UDINT", num);

				case 0x28:
					return string.Format("DT{0:X4}EN{1:d2}", Id, num);
				case 0x09:
					return string.Format("STRING({0})", num);
				case 0x0A:
					return string.Format("ARRAY [0..{0}] OF BYTE", num);
				case 0x0B:
					return string.Format("ARRAY [0..{0}] OF UINT", num);

				default:
					// Fixed-size types return the stored pattern as their ESI name.
					return this._ESIExpression;
			}
		}

		/// <summary>
		/// Inverts GetBitLength by turning the entry's bit length back into an upper bound or
		/// length before formatting; for example, id 608 with 64 bits gives 64/16-1 = 3 and ARRAY
		/// [0..3] OF INT.
		/// </summary>
		internal string CreateESISyntax(EntryInfo ei) {
			if (this.Id == 0x00)
				return string.Empty;
			int num = 0;
			switch (this.Id) {
				case 608: // ARRAY_OF_INT
					num = (ei.Bitlength / 16) - 1;
					break;
				case 609: // ARRAY_OF_SINT
					num = (ei.Bitlength / 8) - 1;
					break;
				case 610: // ARRAY_OF_DINT
					num = (ei.Bitlength / 32) - 1;
					break;
				case 611: // ARRAY_OF_UDINT
					num = (ei.Bitlength / 32) - 1;
					break;

				case 0x28:
					num = ei.Bitlength;
					break;
				case 0x09:
					num = ei.Bitlength / 8;
					break;
				case 0x0A:
					num = ei.Bitlength / 8 - 1;
					break;
				case 0x0B:
					num = ei.Bitlength / 16 - 1;
					break;
			}
			// An array type whose entry has fewer bits than one element yields -1 and fails here.
			if (num < 0)
				throw new Exception("Array length not specified.");

			// Entries whose own data type id is in the enum range use that id and their bit
			// length, not this type's id.
			if (ei.DataTypeId >= 0x800 && ei.DataTypeId <= 0xFFF)
				return string.Format("DT{0:X4}EN{1:d2}", ei.DataTypeId, ei.Bitlength);
			return this.CreateESISyntax(num);
		}

		/// <summary>
		/// Builds one C declaration for name: scalars give type and name, arrays add [elements],
		/// and bit types are packed into UINT8 bytes. Zero elements means a single value, not an
		/// empty array.
		/// </summary>
		internal string GetSscDataTypeVariable(EntryInfo ei, string name, int elements, ILogger logger = null) {
			UInt16 id = Id;
			string dt = string.Empty;
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException("name shall not be null or empty");

			// Ids in the enum range fall into the ENUM branch below and throw.
			if (id >= 0x800 && id <= 0xFFF)
				id = 0x28; // ENUM

			if (id == 0x01) { // Boolean
				// A single Boolean is written as the SSC type applied to the name; arrays need
				// whole bytes, so 16 elements become UINT8 name[2].
				if (elements == 0)
					dt = string.Format("{0}({1})", this.SscSourceCodeType, name);
				else if (elements % 8 == 0)
					dt = "UINT8 " + name + "[" + (elements / 8).ToString() + "] /*Boolean arrays handled in 8Bit Blocks*/";
				else
					throw new Exception("Boolean array with an uneven Byte length not supported");
			} else if (id == 0x02 ||
				id == 0x03 ||
				id == 0x04 ||
				id == 0x05 ||
				id == 0x06 ||
				id == 0x07 ||
				id == 0x08 ||
				id == 0x11 ||
				id == 0x15 ||
				id == 0x1B) {
				if (elements > 0)
					dt = string.Format("{0} {1}[{2}]", this.SscSourceCodeType, name, elements);
				else
					dt = string.Format("{0} {1}", this.SscSourceCodeType, name);
			} else if (id == 9) { // Visible String
				// The bit length is converted to characters, and a zero length still reserves one
				// CHAR.
				if (ei.Bitlength == 0)
					dt = string.Format("CHAR {0}[1]", name);
				else
					dt = string.Format("CHAR {0}[{1}]", name, ei.Bitlength / 8);
				if (elements > 0)
					throw new Exception("VISIBLE_STRING arrays not supported");
			} else if (id == 10) { // Octett String
				dt = string.Format("UINT8 {0}[{1}]", name, ei.Bitlength / 8);
				if (elements > 0)
					throw new Exception("OCTET_STRING arrays not supported");
			} else if (id == 11) { // Unicode String
				dt = string.Format("UINT16 {0}[{1}]", name, ei.Bitlength / 16);
				if (elements > 0)
					throw new Exception("UNICODE_STRING arrays not supported");
			} else if (id == 0x1E) { // BYTE
				dt = string.Format("UINT8 {0}", name);
				if (elements > 0)
					dt = string.Format("{0}[{1}] /*UINT8 type is used for BYTE entries*/", dt, elements);
			} else if (id == 0x1F) { // WORD
				dt = string.Format("UINT16 {0}", name);
				if (elements > 0)
					dt = string.Format("{0}[{1}] /*UINT16 type is used for WORD entries*/", dt, elements);
			} else if (id == 0x20) { // DWORD
				dt = string.Format("UINT32 {0}", name);
				if (elements > 0)
					dt = string.Format("{0}[{1}] /*UINT32 type is used for DWORD entries*/", dt, elements);
			} else if (id == 0x28) { // Enum - no varibales are relevant, as enumeration is global and re-used
				throw new NotImplementedException("ENUM not variables not supported");
			} else if (id == 0x2D) { // Bitarray 8
				dt = string.Format("UINT8 {0}", name);
				if (elements > 0)
					dt = string.Format("{0}[{1}] /*UINT8 type is used for BITARR8 entries*/", dt, elements);
			} else if (id == 0x2E) { // Bitarray 16
				dt = string.Format("UINT16 {0}", name);
				if (elements > 0)
					dt = string.Format("{0}[{1}] /*UINT16 type is used for BITARR16 entries*/", dt, elements);
			} else if (id == 0x2F) { // Bitarray 32
				dt = string.Format("UINT32 {0}", name);
				if (elements > 0)
					dt = string.Format("{0}[{1}] /*UINT32 type is used for BITARR32 entries*/", dt, elements);
			} else if (id == 0x30) { // Vit 1
				// Packing per byte depends on the bit width: eight BIT1, four BIT2 or two BIT4
				// values fit in one UINT8, and BIT8 takes one byte each.
				if (elements == 0)
					dt = string.Format("{0}({1})", this.SscSourceCodeType, name);
				else if (elements % 8 == 0)
					dt = string.Format("UINT8 {0}[{1}] /*BIT1 arrays handled in 8Bit Blocks*/", name, elements / 8);
				else
					throw new Exception("BIT1 array with an uneven Byte length not supported");
			} else if (id == 0x31) { // Vit 2
				if (elements == 0)
					dt = string.Format("{0}({1})", this.SscSourceCodeType, name);
				else if (elements % 4 == 0)
					dt = string.Format("UINT8 {0}[{1}] /*BIT2 arrays handled in 8Bit Blocks*/", name, elements / 4);
				else
					throw new Exception("BIT2 array with an uneven Byte length not supported");
			} else if (id == 0x32) { // Vit 3
				if (elements == 0)
					dt = string.Format("{0}({1})", this.SscSourceCodeType, name);
				else
					throw new Exception("BIT3 arrays not supported.");
			} else if (id == 0x33) { // Vit 4
				if (elements == 0)
					dt = string.Format("{0}({1})", this.SscSourceCodeType, name);
				else if (elements % 2 == 0)
					dt = string.Format("UINT8 {0}[{1}] /*BIT4 arrays handled in 8Bit Blocks*/", name, elements / 2);
				else
					throw new Exception("BIT4 array with an uneven Byte length not supported");
			} else if (id == 0x34) { // Vit 5
				if (elements == 0)
					dt = string.Format("{0}({1})", this.SscSourceCodeType, name);
				else
					throw new Exception("BIT5 arrays not supported.");
			} else if (id == 0x35) { // vit 6
				if (elements == 0)
					dt = string.Format("{0}({1})", this.SscSourceCodeType, name);
				else
					throw new Exception("BIT6 arrays not supported.");
			} else if (id == 0x36) { // vit 7
				if (elements == 0)
					dt = string.Format("{0}({1})", this.SscSourceCodeType, name);
				else
					throw new Exception("BIT7 arrays not supported.");
			} else if (id == 0x37) { // vit 8
				if (elements == 0)
					dt = string.Format("{0}({1})", this.SscSourceCodeType, name);
				else
					dt = string.Format("UINT8 {0}[{1}] /*BIT8 arrays handled in 8Bit Blocks*/", name, elements);
			} else if (id == 0x260) { // ARRAY_OF_INT
				// The C array size comes from the entry's bit length, so 64 bits give INT16
				// name[4]; elements must be zero.
				dt = string.Format("INT16 {0}[{1}]", name, ei.Bitlength / 16);
				if (elements > 0)
					throw new Exception("ARRAY_OF_INT arrays not supported");
			} else if (id == 0x261) { // ARRAY_OF_SINT
				dt = string.Format("INT8 {0}[{1}]", name, ei.Bitlength / 8);
				if (elements > 0)
					throw new Exception("ARRAY_OF_SINT arrays not supported");
			} else if (id == 0x262) { // ARRAY_OF_DINT
				dt = string.Format("INT32 {0}[{1}]", name, ei.Bitlength / 32);
				if (elements > 0)
					throw new Exception("ARRAY_OF_DINT arrays not supported");
			} else if (id == 0x263) { // ARRAY_OF_UDINT
				dt = string.Format("UINT32 {0}[{1}]", name, ei.Bitlength / 32);
				if (elements > 0)
					throw new Exception("ARRAY_OF_UDINT arrays not supported");
			} else
				throw new NotImplementedException("Source code variable for \"" + this.CoEName + "\" not supported.");

			if (string.IsNullOrEmpty(dt))
				throw new Exception("Failed to create a syntax for the data type (ID : " + Id + " ; name : " + name + " ; elements : " + elements + ")");
			return dt;
		}

		/// <summary>
		/// Accepts a type string at any of the three levels, tried in order: exact SSC type,
		/// whole-string match of the ESI pattern, then exact CoE name.
		/// </summary>
		internal bool TypeMatch(string dtstring) {
			if (!string.IsNullOrEmpty(this.SscSourceCodeType)) {
				if (this.SscSourceCodeType.Equals(dtstring))
					return true; //DT on SSC level
			}
			if (!string.IsNullOrEmpty(this._ESIExpression)) {
				if (Regex.IsMatch(dtstring, string.Format("^{0}$", this._ESIExpression)))
					return true; //DT on ESI level
			}
			return this.CoEName.Equals(dtstring); // DT on CoE Level
		}

		/// <summary>
		/// Returns 0 unless this is an enum type and the whole string matches the pattern. The ID
		/// group is then read as hex, so a capture of 0800 gives 0x0800, and an unparsable capture
		/// also leaves 0.
		/// </summary>
		internal UInt16 GetEnumID(string dtSting) {
			UInt16 retval = 0;
			if (this.Id == 0x28 || (this.Id >= 0x800 && this.Id <= 0xFFF)) {
				Match dtmatch = Regex.Match(dtSting, string.Format("^{0}$", this._ESIExpression));
				if (dtmatch.Success) {
					UInt16.TryParse(dtmatch.Groups["ID"].Value, System.Globalization.NumberStyles.AllowHexSpecifier, null, out retval);
				}
			}
			return retval;
		}
	}
}
