using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml.Linq;
using System.ComponentModel;
using ET9300Utilities.ApplicationHandler.Tests;

namespace ET9300Utilities.ApplicationHandler
{
	/// <summary>
	/// Builds an ObjectInfoCollection from an INI-style .eds file: a section [XXXX] starts an
	/// object and [XXXXsubYY] adds an entry to it.
	/// </summary>
	public class EdsFileHandler : OdFileHandler
	{
		public EdsFileHandler() 
			: base()
		{
			#region - Implementation -
			#endregion - Implementation -
		}

		/// <summary>
		/// Parse an CoE compatible file (eds or xdd)
		/// </summary>
		/// <param name="file">The file to parse.</param>
		/// <returns>The parsing result.</returns>
		public override ObjectInfoCollection ParseFile(string file)
		{
			#region - Implementation -

			#region - Detect eds -
			if (file == null)
				throw new ArgumentNullException("'file' shall not be null.");
			if (File.Exists(file) == false)
				throw new ArgumentException("'file' (" + file + ") shall reference an existing file.");
			if (Path.GetExtension(file).ToLower() != ".eds")
				throw new ArgumentException("'file'(" + file + ") shall reference an *.eds file.");
			#endregion - Detect eds -

			ObjectInfoCollection retVal = new ObjectInfoCollection();

			string[] edsLines = File.ReadAllLines(file);
			// Index is four hex digits and the optional subindex one or two hex digits.
			Regex regexParseIndex = new Regex("\\[(?<Index>[0-9a-fA-F]{4})(?:sub(?<Subindex>[0-9a-fA-F]{1,2}))?\\]");
			for (int n = 0; n < edsLines.Length; n++)
			{
				OnParsingProgressChanged(n, edsLines.Length, String.Empty);
				if (regexParseIndex.IsMatch(edsLines[n]))
				{
					Match m = regexParseIndex.Match(edsLines[n]);
					UInt16 index = UInt16.Parse(m.Groups["Index"].Value, System.Globalization.NumberStyles.AllowHexSpecifier);
					// A subindex section is accepted only after its object's own section. An
					// object section repeated later, or a subindex section whose object has not
					// appeared yet, is handled below.
					if (!retVal.Contains(index))
						// The index was NOT found -> create a new one :
						retVal.Add(CreateNewObject(index, edsLines, n));
					else
					{
						// We have found the index -> get this object :
						if(m.Groups["SubIndex"]==null || String.IsNullOrEmpty(m.Groups["Subindex"].Value))
							throw new Exception("Invalid line " + (n + 1).ToString() + " : Object with the index '" + index + "' already exists in object dictionary.");
						UInt16 subindex = UInt16.Parse(m.Groups["Subindex"].Value, System.Globalization.NumberStyles.AllowHexSpecifier);
						// Add entry to the returned ObjectInfo :
						AddObjectEntry(retVal[index], subindex, edsLines, n);
					}
				}
			}
			return retVal;
			#endregion - Implementation -
		}

		/// <summary>
		/// Create a new <paramref name="ObjectInfo" /> instance and add a all entries if availible to it.
		/// </summary>
		/// <param name="index">The index value of the object.</param>
		/// <param name="edsLines">
		/// The complete EDS File lines. 
		/// </param>
		/// <param name="curline">
		/// The current line of the EDS File lines to start reading object definition.
		/// </param>
		/// <returns>
		/// A complete <paramref name="ObjectInfo" /> instance.
		/// </returns>
		private ObjectInfo CreateNewObject(UInt16 index, string[] edsLines, int curline)
		{
			#region - Implementation -
			#region - Detect edsFile -
			if (edsLines == null)
				throw new ArgumentNullException("'edsLines' shall not be null");
			if (curline >= edsLines.Length)
				throw new ArgumentException("'curline' shall reference a valid line with the eds file");
			#endregion - Detect edsFile -

			ObjectInfo retVal = new ObjectInfo();

			EntryInfo ent = null;
			string DataTypeString = null;
			string AccessTypeString = null;
			string defString = null;
			string lowString = null;
			string highString = null;
			retVal.Index = index;
			// Reads keys until the next section header. DataType and AccessType may come before
			// ObjectType, so they are held as strings until an entry exists. DefaultValue,
			// LowLimit and HighLimit are held until all keys are read.
			for (int n = curline + 1; n < edsLines.Length; n++)
			{
				if (edsLines[n].StartsWith("[") && edsLines[n].EndsWith("]")) // we reached the next object
					break;
				if (string.IsNullOrEmpty(edsLines[n]))
					continue;
				if (edsLines[n].StartsWith("ParameterName="))
					retVal.Name = edsLines[n].Replace("ParameterName=", "");
				else if (edsLines[n].StartsWith("ObjectType="))
				{
					// Only ObjectType 0x7 creates the object's single entry here. Any other object
					// type stops reading and leaves the entries to the sub sections.
					if (edsLines[n].EndsWith("0x7"))
					{
						ent = new EntryInfo(retVal);
						if (DataTypeString != null)
						{
							ent.DataTypeId = GetDataTypeId(DataTypeString);
							DataTypeString = null;
						}
						if(AccessTypeString!=null)
						{
							// Access rights are cleared before the parsed flags are ORed in, so a
							// later AccessType replaces an earlier one instead of adding to it.
							ent.Flags &= ~EntryFlags.AllAccessRights;
							try
							{
								TestFlags testFlag;
								ent.Flags |= EntryFlagsHandler.GetAccessFlags(AccessTypeString, out testFlag);
								ent.TestFlags = testFlag;
							}
							catch (Exception e)
							{
								throw new Exception(e.Message + " (Line" + n.ToString() + ")");
							}
							AccessTypeString = null;
						}
					}
					else
						break;
				}
				else if (edsLines[n].StartsWith("DataType="))
				{
					if (ent == null)
						DataTypeString = edsLines[n].Replace("DataType=", "");
					else
						ent.DataTypeId = GetDataTypeId(edsLines[n].Replace("DataType=", ""));
				}
				else if (edsLines[n].StartsWith("AccessType="))
				{
					string accessType = GetAccessType(retVal, ent, edsLines[n].Replace("AccessType=", ""));
					if (ent == null)
						AccessTypeString = accessType;
					else
					{
						ent.Flags &= ~EntryFlags.AllAccessRights;
						try
						{
							TestFlags testFlag;
							ent.Flags |= EntryFlagsHandler.GetAccessFlags(accessType, out testFlag);
							ent.TestFlags = testFlag;
						}
						catch (Exception e)
						{
							throw new Exception(e.Message + " (Line" + n.ToString() + ")");
						}
					}
				}
				else if (edsLines[n].StartsWith("PDOMapping="))
				{
					if (ent == null)
						throw new Exception("PDOMapping was set before Object Type was specified (Line " + n.ToString() + ")");
					ent.Flags &= ~EntryFlags.PdoFlags;
					// Any value ending in '1' turns all PDO flags on; every other value clears
					// them.
					if (edsLines[n].EndsWith("1"))
						ent.Flags |= EntryFlags.PdoFlags;
				}
				else if (edsLines[n].StartsWith("DefaultValue="))
					defString = edsLines[n].Replace("DefaultValue=", "");
				else if (edsLines[n].StartsWith("LowLimit="))
					lowString = edsLines[n].Replace("LowLimit=", "");
				else if (edsLines[n].StartsWith("HighLimit="))
					highString = edsLines[n].Replace("HighLimit=", "");
				else
					OnNewMessage("Not supported Information (line " + n + ") : '" + edsLines[n] + "'.");
			}
			// The values and then the bit length (a string's comes from its value) are worked out
			// only after all keys are read, because DataType may appear at any point in the section.
			if (ent != null)
			{
				ent.DefaultData = GetValueData(retVal, ent, defString) ?? ent.DefaultData;
				ent.MinData = GetValueData(retVal, ent, lowString) ?? ent.MinData;
				ent.MaxData = GetValueData(retVal, ent, highString) ?? ent.MaxData;
				ent.Bitlength = BaseDataTypeHandler.GetBitLength(ent);
				retVal.AddEntry(ent);
			}
			return retVal;
 
			#endregion - Implementation -
		}

		/// <summary>
		/// Add an entry to an existing object
		/// </summary>
		/// <param name="oi">The object info where the entry shall be added</param>
		/// <param name="subindex">A subindex for the new entry</param>
		/// <param name="edsLines">The full eds file lines to read the entry from</param>
		/// <param name="curline">The line number where the entry stars</param>
		private void AddObjectEntry(ObjectInfo oi, UInt16 subindex, string[] edsLines, int curline)
		{
			#region - Implementation -
			#region - Detect edsFile -
			if (edsLines == null)
				throw new ArgumentNullException("'edsLines' shall not be null");
			if (curline >= edsLines.Length)
				throw new ArgumentException("'curline' shall reference a valid line with the eds file");
			if (oi == null)
				throw new ArgumentNullException("'oi' shall not be null");
			#endregion - Detect edsFile -

			EntryInfo entry = new EntryInfo(oi);
			entry.Subindex = subindex;
			// A repeated subindex section throws instead of overwriting the existing entry.
			if (oi.Entries != null && oi.Entries.Contains(subindex))
				throw new Exception("Object 0x" + oi.Index.ToString("X") + " already contains an entry with subindex '" + subindex + "'.");
			for (int n = curline + 1; n < edsLines.Length; n++)
			{
				if (edsLines[n].StartsWith("[") && edsLines[n].EndsWith("]")) // we reached the next object
					break;
				if (string.IsNullOrEmpty(edsLines[n]))
					continue;

				if (edsLines[n].StartsWith("ParameterName="))
					entry.Name = edsLines[n].Replace("ParameterName=", "");
				else if (edsLines[n].StartsWith("ObjectType="))
				{
					// do nothing for subindex entry
				}
				else if (edsLines[n].StartsWith("DataType="))
					entry.DataTypeId = GetDataTypeId(edsLines[n].Replace("DataType=", ""));
				else if (edsLines[n].StartsWith("AccessType="))
				{
					string accessType = GetAccessType(oi, entry, edsLines[n].Replace("AccessType=", ""));
					entry.Flags &= ~EntryFlags.AllAccessRights;
					try
					{
						TestFlags testFlag;
						entry.Flags |= EntryFlagsHandler.GetAccessFlags(accessType, out testFlag);
						entry.TestFlags = testFlag;
					}
					catch (Exception e)
					{
						throw new Exception(e.Message + " (Line" + n.ToString() + ")");
					}
				}
				else if (edsLines[n].StartsWith("PDOMapping="))
				{
					entry.Flags &= ~EntryFlags.PdoFlags;
					if (edsLines[n].EndsWith("1"))
						entry.Flags |= EntryFlags.PdoFlags;
				}
				else if (edsLines[n].StartsWith("DefaultValue="))
					entry.DefaultData = GetValueData(oi, entry, edsLines[n].Replace("DefaultValue=", "")) ?? entry.DefaultData;
				else if (edsLines[n].StartsWith("LowLimit="))
					entry.MinData = GetValueData(oi, entry, edsLines[n].Replace("LowLimit=", "")) ?? entry.MinData;
				else if (edsLines[n].StartsWith("HighLimit="))
					entry.MaxData = GetValueData(oi, entry, edsLines[n].Replace("HighLimit=", "")) ?? entry.MaxData;
				else 
					OnNewMessage("Not supported Information (line " + n + ") : '" + edsLines[n] + "'.");
			}
			// Unknown data type ids throw here and stop the whole parse.
			entry.Bitlength = BaseDataTypeHandler.GetBitLength(entry);
			oi.AddEntry(entry);
			#endregion - Implementation -
		}

		/// <summary>
		/// Gives the access type for the flag parser: const, rww and rwr are downgraded to the
		/// nearest access type it is given, and the conversion is reported.
		/// </summary>
		private static string GetAccessType(ObjectInfo oi, EntryInfo entry, string accessType)
		{
			if (accessType == "const")
			{
				OdFileHandler.OnNewMessage(oi, entry, "Convert access type 'const' to 'ro'.");
				accessType = "ro";
			}
			if (accessType == "rww")
			{
				OdFileHandler.OnNewMessage(oi, entry, "Convert access type 'rww' to 'rw'.");
				accessType = "rw";
			}
			if (accessType == "rwr")
			{
				OdFileHandler.OnNewMessage(oi, entry, "Convert access type 'rwr' to 'rw'.");
				accessType = "rw";
			}
			return accessType;
		}

		/// <summary>
		/// Gives the data of a DefaultValue, LowLimit or HighLimit value. A plain "0" becomes one
		/// zero byte directly, with no type conversion; other values are converted to the entry's
		/// data type. An empty value gives null, as does one that fails to convert, which is
		/// reported; the field then keeps what it held.
		/// </summary>
		private static string GetValueData(ObjectInfo oi, EntryInfo entry, string value)
		{
			if (string.IsNullOrEmpty(value))
				return null;
			if (value == "0")
				return "00";
			try
			{
				return BaseDataTypeHandler.GetData(entry.DataTypeId, value);
			}
			catch (Exception e)
			{
				OnNewMessage(MessageType.Error, oi, entry, e.Message);
				return null;
			}
		}

		/// <summary>
		/// Reads a DataType value: hex after a "0x" prefix, else decimal; other text throws.
		/// </summary>
		private static UInt16 GetDataTypeId(string dataType)
		{
			if (dataType.StartsWith("0x"))
				return UInt16.Parse(dataType.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier);
			return UInt16.Parse(dataType);
		}
	}
}
