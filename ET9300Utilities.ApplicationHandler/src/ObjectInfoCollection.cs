/*
 * Holds an object dictionary as a collection keyed by 16-bit object index, and InsertItem keeps it
 * sorted in ascending index order. One constructor builds the dictionary row by row from a profile
 * table. A headline row sets the column positions. A row with an index cell opens a pending
 * object, and the rows after it add entries to that object. The pending object is committed when a
 * different index appears or the table ends. ParseOdFile instead picks a reader by file extension.
 * Later calls can generate mapping and assignment objects, remove objects that break layout rules,
 * and compute a process data length in bytes.
 */
using ET9300Utilities.ApplicationHandler.Tests;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace ET9300Utilities.ApplicationHandler
{
	/// <summary>
	/// The key of each item is its Index, so Contains, Remove and the indexer taking a UInt16 all
	/// work by object index. KeyedCollection rejects a second item with an index that is already
	/// present by throwing ArgumentException.
	/// </summary>
	public class ObjectInfoCollection:KeyedCollection<UInt16,ObjectInfo>
	{
		public UInt16 DeviceProfile { get; set; }
		public UInt16 ModuleProfile { get; set; }

		/// <summary>
		/// increment for object index PDO mapping objects starts at 0x1600 and has an increment of 0x200 according to the ET9300 standard.
		/// </summary>
		public UInt16 ObjectIndexIncrement { get; set; }

		/// <summary>
		/// increment for subindex in PDO mapping objects.
		/// Subindex0 => number of objects, Subindex1 => Object1, Subindex2 => Object2
		/// </summary>
		public UInt16 PdoMappingObjectIndexIncrement { get; set; }

		public bool PdoAssignRequired {
			get{
				// True when any assignment object from 0x1C10 to 0x1C1F has at least one entry
				// that carries the wP access flag.
				return (this.FirstOrDefault(x => x.Index >= 0x1C10 && x.Index <= 0x1C1F && x.Entries.FirstOrDefault(e => e.Flags.HasFlag(EntryFlags.wP)) != null) != null);
			}
		}
		/// <summary>
		/// True when any mapping object in 0x1600–0x17FF or 0x1A00–0x1BFF has at least one entry
		/// with the wP access flag. It is false for an empty collection.
		/// </summary>
		public bool PdoConfigRequired{
			get{
				return (this.FirstOrDefault(x => ((x.Index >= 0x1600 && x.Index <= 0x17FF) || (x.Index >= 0x1A00 && x.Index <= 0x1BFF)) && x.Entries.FirstOrDefault(e => e.Flags.HasFlag(EntryFlags.wP)) != null) != null);
			}
		}
		#region Constructor

		/// <summary>
		/// Leaves the collection empty and all four profile numbers at zero.
		/// </summary>
		public ObjectInfoCollection()
		{
			DeviceProfile = 0x0000;
			ModuleProfile = 0x0000;
			ObjectIndexIncrement = 0x0000;
			PdoMappingObjectIndexIncrement = 0x0000;
		}

		/// <summary>
		/// Exceptions inside the outer try are reported through OdFileHandler and are not rethrown,
		/// so the caller always gets a collection, which may be partial. For example, an
		/// unsupported category throws XmlException. That exception ends the row loop, keeps the
		/// objects already added and drops the pending object.
		/// </summary>
		public  ObjectInfoCollection(ProfileRange profile)
		{
			if (profile == null)
			{
				throw new ArgumentNullException("'profile' shall not be null");
			}
			DeviceProfile = profile.DeviceProfile;
			ModuleProfile = profile.ModuleProfile;
			ObjectIndexIncrement = profile.IndexIncrement;
			PdoMappingObjectIndexIncrement = profile.PdoIndexIncrement;
			try
			{
				if (!string.IsNullOrEmpty(profile.Name))
				{
					OdFileHandler.OnNewMessage(">>>> " + profile.Name);
				}
				// lastObject is the object whose rows are still being read. endObjIndex is the
				// last index of its index range, or 0 when it covers a single index. headlineFound
				// stays false until the first headline row, and every row before that is ignored.
				ObjectInfo lastObject = null;
				UInt16 endObjIndex = 0;
				bool headlineFound = false;
				for (int r = 0; r < profile.Table.RowCount; r++)
				{
					if (profile.Table[r].IsHeadline)
					{
						// A headline row re-maps which column each ColumnType reads, so later rows
						// are read by the newest headline.
						profile.Table.HeaderColumns.Update(profile.Table[r]);
						headlineFound = true;
						continue;
					}
					if (!headlineFound || profile.Table[r].IsDisabledOrEmpty)
					{
						continue;
					}
					string cell = profile.Table[r][ColumnType.Index];

					// An empty index cell marks an entry row of the pending object. Any other text
					// without the 0x prefix rejects the row.
					if (!cell.StartsWith("0x") && !string.IsNullOrEmpty(cell))
					{
						OdFileHandler.OnNewMessage("Invalid line : '" + cell + "' (Comment lines shall marked with // in the Index cell)");
						continue;
					}
					UInt16 objectIndex = 0;
					if (cell.StartsWith("0x"))
					{
						UInt16 objEnd = 0;
						cell = cell.Replace("0x", "");
						// Example: "0x1A00-0x1A03" becomes "1A00-1A03" and splits into
						// ["1A00","1A03"]. "..." is listed before "..", so "1600...1603" also
						// gives two parts. A cell like "1-2-3" gives three parts and is rejected.
						string[] range = cell.Split(new string[] { "...", "..", "-" }, StringSplitOptions.None);
						if (range == null || range.Length == 0 || range.Length > 2)
						{
							OdFileHandler.OnNewMessage(MessageType.Warning, "Invalid Object Index : " + cell + "Row " + (r + 1));
							objectIndex = 0;
						}
						else
						{
							// Each 'n' placeholder counts as 0, so a start of "60n0" parses as
							// 0x6000.
							cell = range[0].Replace('n', '0');
							int xpow = range[0].LastIndexOf('n');
							if (xpow >= 0)
							{
								UInt16 basemult = Convert.ToUInt16(16 * (range[0].Length - (xpow + 1)));
							}
							if (range.Length == 2)
							{
								if (!UInt16.TryParse(range[1].Replace('n', '0'), NumberStyles.AllowHexSpecifier, null, out objEnd))
								{
									OdFileHandler.OnNewMessage(MessageType.Warning, "Failed to parse \"" + range[1] + "\" to UINT16. Row " + (r + 1));
									objectIndex = 0;
								}
							}
						}
						if (!UInt16.TryParse(cell.Trim(), NumberStyles.AllowHexSpecifier, null, out objectIndex))
						{
							OdFileHandler.OnNewMessage(MessageType.Warning, "Failed to parse \"" + cell.Trim() + "\" to UINT16. Row " + (r + 1));
							objectIndex = 0;
						}
						// A different index, or one that could not be parsed, commits the pending
						// object and its range copies. Repeating the same index keeps the object
						// open, and the row is then read only as another entry row.
						if (lastObject != null && (objectIndex == 0 || objectIndex != lastObject.Index))
						{
							if (!base.Contains(lastObject))
							{
								Add(lastObject);
							}
							else
							{
								OdFileHandler.OnNewMessage(MessageType.Error, "Object 0x" + lastObject.Index.ToString("X") + " already exists in the object dictionary.");
							}
							if (endObjIndex > 0)
							{
								AddRangeCopies(lastObject, endObjIndex);
							}
							lastObject = null;
						}
						// An unparsable index leaves no pending object, so the entry rows that
						// follow are skipped at the lastObject null check below.
						if (objectIndex == 0)
						{
							lastObject = null;
							continue;
						}
						if (lastObject == null)
						{
							// Name and object code are taken only from the row that opens the
							// object. The code text is upper-cased, so "record" and "Record" are
							// both accepted.
							lastObject = new ObjectInfo();
							lastObject.Index = objectIndex;
							endObjIndex = objEnd;
							lastObject.Name = profile.Table[r][ColumnType.Name];
							string objType = profile.Table[r][ColumnType.ObjectCode].ToUpper();
							switch (objType)
							{
								case "RECORD":
									lastObject.ReqObjectCode = ObjectCode.Record;
									break;
								case "ARRAY":
									lastObject.ReqObjectCode = ObjectCode.Array;
									break;
								case "VAR":
									lastObject.ReqObjectCode = ObjectCode.Variable;
									break;
								case "VARIABLE":
									lastObject.ReqObjectCode = ObjectCode.Variable;
									break;
								default:
									if (!string.IsNullOrEmpty(objType))
									{
										OdFileHandler.OnNewMessage(MessageType.Error, "Invalid object code '" + objType + "' defined.");
									}
									lastObject.ReqObjectCode = ObjectCode.NotSet;
									break;
							}
							// Example: "0x2005-0x2001" ends below its start, so the range is
							// dropped and only 0x2005 is created.
							if (endObjIndex > 0 && endObjIndex < objectIndex)
							{
								OdFileHandler.OnNewMessage("ObjectIndex " + endObjIndex + " < " + objectIndex + ". Only object " + objectIndex + " will be added to OD");
								endObjIndex = 0;
							}
							cell = profile.Table[r][ColumnType.DataType];
							// An object row that also names a data type holds the object's own
							// entry. Its subindex must be empty, "0", or an open-ended form such
							// as 0x01...0xnn or 0xnn+. Otherwise the row is skipped, but the
							// object stays pending.
							if (!string.IsNullOrEmpty(cell))
							{
								cell = profile.Table[r][ColumnType.Subindex];
								if (!(string.IsNullOrEmpty(cell) || cell == "0" || Regex.IsMatch(cell, "0x01[/./-/…]+0xnn") || cell.Contains("0xnn+")))
								{
									OdFileHandler.OnNewMessage(MessageType.Warning, "Invalid SubIndex for variable object. Row " + (r + 1));
									continue;
								}
							}
						}
					}
					// Reached by entry rows and by object rows alike. Without a pending object
					// there is nothing to attach the entry to.
					if (lastObject == null)
					{
						OdFileHandler.OnNewMessage("Row " + (r + 1) + " skipped because parent object could not be parsed.");
						continue;
					}
					EntryInfo entry = new EntryInfo(lastObject);
					entry.Bitlength = 0;
					// endSubIndex is the number of subindices this row covers. It stays 1 unless
					// the subindex cell holds a range.
					int endSubIndex = 1;
					try
					{
						string dataType = profile.Table[r][ColumnType.DataType].ToUpper();
						// A padding type such as "PAD_4" gives data type 0 with a bit length of 4.
						// A bad number after PAD_ skips the row.
						if (dataType.StartsWith("PAD_"))
						{
							UInt16 padbitlen = 0;
							if (!UInt16.TryParse(dataType.Replace("PAD_", ""), out padbitlen))
							{
								OdFileHandler.OnNewMessage(MessageType.Warning, "Failed to get padding BitLen. Row " + (r + 1));
								continue;
							}
							entry.DataTypeId = 0;
							entry.Bitlength = padbitlen;
						}
						else
						{
							entry.DataTypeId = BaseDataTypeHandler.GetDataTypeID(dataType);
							entry.Bitlength = BaseDataTypeHandler.GetBitLength(dataType);
						}
					}
					catch (ArgumentException eNoDataType)
					{
						OdFileHandler.OnNewMessage(MessageType.Warning, eNoDataType.Message + ". Row " + (r + 1));
						continue;
					}
					catch (Exception eAll)
					{
						OdFileHandler.OnNewMessage(MessageType.Warning, "Exception while parsing DataType " + eAll.Message + ". Row " + (r + 1));
						continue;
					}
					cell = profile.Table[r][ColumnType.Name].ToUpper().Trim();
					// A RESERVED row becomes an unnamed entry only when it has a bit length, such
					// as padding. Rows with zero length are dropped.
					if (cell == "RESERVED")
					{
						if (entry.Bitlength <= 0)
						{
							continue;
						}
						entry.Name = string.Empty;
					}
					else
					{
						entry.Name = profile.Table[r][ColumnType.Name];
					}
					entry.Comment = profile.Table[r][ColumnType.Comment];
					cell = profile.Table[r][ColumnType.Subindex];
					// The exact text "partial" marks the whole object as partial. Replacing it
					// leaves an empty cell, so no subindex is parsed from the row.
					if (cell == "partial")
					{
						lastObject.TestFlags |= TestFlags.PartialObject;
						cell = cell.Replace("partial", "");
					}
					if (!string.IsNullOrEmpty(cell))
					{
						objectIndex = 0;
						// Example: "0xnn+1" keeps only "1" and sets ModuleInc. Any other text
						// containing 'n' also sets ModuleInc, with each n read as 0.
						if (cell.Contains("0xnn+"))
						{
							entry.ModuleInc = 1;
							cell = cell.Substring(cell.IndexOf("+") + 1);
						}
						else if (cell.Contains("n"))
						{
							entry.ModuleInc = 1;
							cell = cell.Replace("n", "0");
						}

						// Unlike the index split, this one also accepts "…" and drops empty parts.
						// Example: "1-4" gives ["1","4"].
						string[] range = cell.Split(new string[] { "…", "-", "...", ".." }, StringSplitOptions.RemoveEmptyEntries);
						if (!EsiFileHandler.TryGetUint16(range[0], out objectIndex))
						{
							OdFileHandler.OnNewMessage(MessageType.Warning, "Failed to parse \"" + range[0] + "\" to UINT16. Row " + (r + 1));
							continue;
						}
						// A subindex is one byte, so values above 255 reject the row.
						if (objectIndex > 255)
						{
							OdFileHandler.OnNewMessage(MessageType.Warning, "Invalid Subindex value \"" + range[0] + "\" (shall be less 255). Row " + (r + 1));
							continue;
						}
						// Example: "1-4" gives start 1, end 4 and endSubIndex 4. "1-0" keeps a
						// single entry. Any other end not above the start is reported, and only
						// the first subindex is created.
						if (range.Length > 1)
						{
							UInt16 temp = objectIndex;
							if (!EsiFileHandler.TryGetUint16(range[1], out temp))
							{
								OdFileHandler.OnNewMessage(MessageType.Warning, "Failed to parse \"" + range[1] + "\" to UINT16. Row " + (r + 1) + " only the first subindex will be created.");
							}
							else if (temp > objectIndex)
							{
								endSubIndex = temp - objectIndex + 1;
							}
							else if (temp == 0 && objectIndex == 1)
							{
								endSubIndex = 1;
							}
							else
							{
								OdFileHandler.OnNewMessage(MessageType.Warning, "Invalid SubIndex range (" + objectIndex + " to " + temp + " ). Row " + (r + 1));
							}
						}
						entry.Subindex = objectIndex;
					}
					if (!string.IsNullOrEmpty(profile.Table[r][ColumnType.TestFlags]))
					{
						// Flags are separated by '|' or line breaks. CA_SUPPORT and
						// OPTIONAL_PADDING match in any case, while the Alt_Name prefix is matched
						// case-sensitively.
						string[] testflags = profile.Table[r][ColumnType.TestFlags].Split(new string[] { "|", "\n", "\r\n", "\r", Environment.NewLine }, StringSplitOptions.None);
						foreach (string flag in testflags)
						{
							switch (flag.ToUpper())
							{
								case "CA_SUPPORT":
									lastObject.TestFlags |= TestFlags.CompleteAccessMandatory;
									// Inside the switch, continue moves on to the next flag, so
									// recognised flags skip the Alt_Name handling below.
									continue;
								case "OPTIONAL_PADDING":
									lastObject.TestFlags |= TestFlags.PaddingOrDefined;
									continue;
							}
							string altnamedef = "Alt_Name : ";
							if (flag.StartsWith(altnamedef))
							{
								// An alternative name on a subindex entry belongs to that entry.
								// On subindex 0 it belongs to the object.
								if (entry.Subindex != 0)
								{
									if (entry.AlternativeNames == null)
									{
										entry.AlternativeNames = new List<string>();
									}
									entry.AlternativeNames.Add(flag.Substring(altnamedef.Length));
								}
								else
								{
									if (lastObject.AlternativeNames == null)
									{
										lastObject.AlternativeNames = new List<string>();
									}
									lastObject.AlternativeNames.Add(flag.Substring(altnamedef.Length));
								}
							}
							else
							{
								OdFileHandler.OnNewMessage(MessageType.Error, "Row " + (r + 1) + " unsupported test flag '" + flag + "'");
							}
						}
					}
					// For an enum object, the subindex 0 name must match the type's ESI
					// expression, and its "num" group gives the bit length. A mismatch drops the
					// pending object, so it and its later rows are never added.
					if (BaseDataTypeHandler.IsEnumType(lastObject.Index) && entry.Subindex == 0)
					{
						BaseDataTypeInfo enumInfo = BaseDataTypeHandler.GetDataType(lastObject.Index);
						Match enumNameInfo = Regex.Match(entry.Name, enumInfo._ESIExpression);
						if (enumNameInfo.Success)
						{
							int enumbitlen = 0;
							int.TryParse(enumNameInfo.Groups["num"].Value, out enumbitlen);
							entry.Bitlength = enumbitlen;
						}
						else
						{
							lastObject = null;
							OdFileHandler.OnNewMessage(MessageType.Error, "The Enum name shall be in the format \"DT[0-9a-fA-F]{4}EN[0-9]{2}\".");
							continue;
						}
					}
					cell = profile.Table[r][ColumnType.DefaultData];
					if (!string.IsNullOrEmpty(cell))
					{
						// Square brackets mark a default that must be read online. They are
						// stripped before conversion, so "[5]" is converted as "5".
						if (cell.StartsWith("[") && cell.EndsWith("]"))
						{
							entry.TestFlags |= TestFlags.DefaultShallBeOnline;
							cell = cell.Substring(1, cell.Length - 2);
						}
						entry.DefaultData = DataTable.GetHexString(cell);
						// Only for objects above 0x1000, a converted value with non-hex characters
						// is reported and replaced by "00".
						if (lastObject != null && lastObject.Index > 0x1000 && Regex.IsMatch(entry.DefaultData, @"([^0-9a-fA-FxX])"))
						{
							OdFileHandler.OnNewMessage(MessageType.Warning, lastObject, entry, "The string \"" + cell + "\" is not a valid hex string. Row " + (r + 1));
							entry.DefaultData = "00";
						}
						// The value is right-padded with '0' to one digit per 4 bits. Example:
						// "12" for a 32-bit entry becomes "12000000".
						if ((entry.Bitlength / 4) > entry.DefaultData.Length)
						{
							entry.DefaultData = entry.DefaultData.PadRight(entry.Bitlength / 4, '0');
						}
					}
					cell = profile.Table[r][ColumnType.MinData];
					if (!string.IsNullOrEmpty(cell))
					{
						// Handled like the default value, with the same hex check and padding, but
						// without the bracket marker.
						entry.MinData = DataTable.GetHexString(cell);
						if (lastObject != null && lastObject.Index > 0x1000 && Regex.IsMatch(entry.MinData, @"([^0-9a-fA-FxX])"))
						{
							OdFileHandler.OnNewMessage(MessageType.Warning, lastObject, entry, "The string \"" + cell + "\" is not a valid hex string. Row " + (r + 1));
							entry.MinData = "00";
						}
						if ((entry.Bitlength / 4) > entry.MinData.Length)
						{
							entry.MinData = entry.MinData.PadRight(entry.Bitlength / 4, '0');
						}
					}
					cell = profile.Table[r][ColumnType.MaxData];
					if (!string.IsNullOrEmpty(cell))
					{
						// Handled like the minimum value.
						entry.MaxData = DataTable.GetHexString(cell);
						if (lastObject != null && lastObject.Index > 0x1000 && Regex.IsMatch(entry.MaxData, @"([^0-9a-fA-FxX])"))
						{
							OdFileHandler.OnNewMessage(MessageType.Warning, lastObject, entry, "The string \"" + cell + "\" is not a valid hex string. Row " + (r + 1));
							entry.MaxData = "00";
						}
						if ((entry.Bitlength / 4) > entry.MaxData.Length)
						{
							entry.MaxData = entry.MaxData.PadRight(entry.Bitlength / 4, '0');
						}
					}
					entry.Flags = EntryFlags.none;
					cell = profile.Table[r][ColumnType.Access];
					if (!string.IsNullOrEmpty(cell))
					{
						try
						{
							TestFlags tflags;
							// The access text sets the entry flags and may add test flags. An
							// error is reported, the flags stay none, and the row continues.
							entry.Flags = EntryFlagsHandler.GetAccessFlags(cell, out tflags);
							entry.TestFlags |= tflags;
						}
						catch (Exception eFlag)
						{
							OdFileHandler.OnNewMessage(MessageType.Warning, eFlag.Message + " | At Row " + (r + 1));
						}
					}
					else if (entry.Subindex == 0 || entry.Bitlength > 0 && entry.DataTypeId > 0)
					{
						entry.Flags = EntryFlags.ronly;
					}
					cell = profile.Table[r][ColumnType.RxTxMappable];
					if (!string.IsNullOrEmpty(cell))
					{
						bool knownSyntax = false;
						// Both tests run, so "RX/TX" sets both mapping flags.
						string mapDef = cell.ToUpper().Trim();
						// knownSyntax becomes true when RX or TX is found; if neither
						// appears, the row is rejected.
						if (mapDef.Contains("RX"))
						{
							entry.Flags |= EntryFlags.mapRxPDO;
							knownSyntax = true;
						}
						if (mapDef.Contains("TX"))
						{
							entry.Flags |= EntryFlags.mapTxPDO;
							knownSyntax = true;
						}
						if (!knownSyntax)
						{
							OdFileHandler.OnNewMessage(MessageType.Warning, "Unsupported Mapping Syntax \"" + cell + "\". Row " + (r + 1));
							continue;
						}
					}
					string fullflags = profile.Table[r][ColumnType.Backup];
					// The Backup column can hold several letters. b or x sets backup and s sets
					// setting, so "BS" sets both.
					if (fullflags.Contains("b") || fullflags.Contains("B") || fullflags.Contains("X") || fullflags.Contains("x"))
					{
						entry.Flags |= EntryFlags.backup;
					}
					fullflags = profile.Table[r][ColumnType.Backup];
					if (fullflags.Contains("s") || fullflags.Contains("S"))
					{
						entry.Flags |= EntryFlags.setting;
					}
					cell = profile.Table[r][ColumnType.Category];
					if (!string.IsNullOrEmpty(cell))
					{
						// Only o, m and c are accepted, in any case. Any other text throws, which
						// ends parsing of the whole table in the constructor's catch.
						switch (cell.ToLower())
						{
							case "o":
								entry.Required = EntryRequired.o;
								break;
							case "m":
								entry.Required = EntryRequired.m;
								break;
							case "c":
								entry.Required = EntryRequired.c;
								break;
							default:
								throw new XmlException(string.Format("the entry category '{0}' is not supported", cell));
						}
					}
					cell = profile.Table[r][ColumnType.CoEReadCallback];
					if (!string.IsNullOrEmpty(cell))
					{
						// A callback must come from a single row for subindex 0, because it is
						// stored on the object and not on the entry. Other rows are skipped.
						if (entry.Subindex > 0 || endSubIndex > 1)
						{
							OdFileHandler.OnNewMessage(MessageType.Error, lastObject, entry, "A CoE callback shall only be registered for an object");
							continue;
						}
						lastObject.CoeReadCallback = cell;
					}
					cell = profile.Table[r][ColumnType.CoEWriteCallback];
					if (!string.IsNullOrEmpty(cell))
					{
						if (entry.Subindex > 0 || endSubIndex > 1)
						{
							OdFileHandler.OnNewMessage(MessageType.Error, lastObject, entry, "A CoE callback shall only be registered for an object");
							continue;
						}
						lastObject.CoeWriteCallback = cell;
					}
					// entryNamePrefix keeps the name before any numbering. counter numbers the
					// entries of a named range in order.
					string entryNamePrefix = entry.Name;
					int counter = 1;
					if (!lastObject.Entries.Contains(entry))
					{
						if (endSubIndex > 1 && entry.IsNameDefined)
						{
							//check if name contains the placeholder '{_SI_}'
							if (Regex.IsMatch(entry.Name, "{_SI_.*}"))
							{
								if (entry.AlternativeNames == null)
								{
									entry.AlternativeNames = new List<string>();
								}
								entry.AlternativeNames.Add(entry.Name);
							}
							EntryInfo copyInfo = entry.Copy();
							if (!Regex.IsMatch(entry.Name, "{_SI_.*}"))
							{
								OdFileHandler.OnNewMessage(MessageType.Warning,
									"The entry 0x" + lastObject.Index.ToString("X") + "." +
									entry.Subindex +
									" is defined within a range and a name is specified. In that case a counter value is added to the entry name.");
								// Without the placeholder, a counter is appended. Example: "Value"
								// over 1-3 gives "Value1", "Value2" and "Value3".
								copyInfo.Name += counter;
							}
							else
							{
								copyInfo.Name = string.Format(copyInfo.Name.Replace("{_SI_", "{0"), copyInfo.Subindex);
							}
							counter++;
							lastObject.AddEntry(copyInfo);
						}
						else
						{
							lastObject.AddEntry(entry);
						}
					}
					else
					{
						OdFileHandler.OnNewMessage(MessageType.Error, "Object 0x" + lastObject.Index.ToString("X") + " already contains an entry with subindex " +
							entry.Subindex);
					}
					// From here on, endSubIndex counts the extra copies. Example: range 1-4 leaves
					// 3 copies, at subindices 2, 3 and 4.
					if (endSubIndex > 0)
					{
						endSubIndex--;
					}
					try
					{
						for (int i = 1; i <= endSubIndex; i++)
						{
							EntryInfo temp = entry.Copy();
							temp.Subindex = Convert.ToUInt16(entry.Subindex + i);
							if (!lastObject.Entries.Contains(temp))
							{
								if (temp.IsNameDefined)
								{
									if (!Regex.IsMatch(entry.Name, "{_SI_.*}"))
									{
										OdFileHandler.OnNewMessage(MessageType.Warning,
											"The entry 0x" + lastObject.Index.ToString("X") + "." +
											temp.Subindex + " is defined within a range and a name is specified. In that case a counter value is added to the entry name.");

										// temp is a copy that still carries the unnumbered name,
										// so the prefix plus the running counter gives the next
										// number.
										temp.Name = entryNamePrefix + counter;
									}
									else
									{
										temp.Name = string.Format(temp.Name.Replace("{_SI_", "{0"), temp.Subindex);
									}
									counter++;
								}
								lastObject.AddEntry(temp);
							}
							else
							{
								OdFileHandler.OnNewMessage( "Object 0x" + lastObject.Index.ToString("X") +
									" already contains an entry with subindex " + temp.Subindex);
							}
						}
					}
					catch (Exception eSi)
					{
						// Any failure while creating copies drops the pending object, so it is
						// never committed.
						OdFileHandler.OnNewMessage(string.Format("Failed to create entries for 0x{0:X}, {1}", lastObject.Index, eSi.Message));
						lastObject = null;
					}
				}
				// The last pending object, and the copies of its index range, are added here
				// because no following row closes it.
				if (lastObject != null && !Contains(lastObject))
				{
					Add(lastObject);
					// With endObjIndex 0 the copy loop does not run, because its bound 0 minus the
					// start index is not positive.
					AddRangeCopies(lastObject, endObjIndex);
					lastObject = null;
				}
				OdFileHandler.OnNewMessage("<<<< " + profile.Name);
				// The error is raised only when nothing was added and no headline was ever seen.
				if (this.Count == 0 && !headlineFound)
				{
					OdFileHandler.OnNewMessage(MessageType.Error, "No Headline found (cell 'Index' is missing)");
				}
			}
			catch (Exception ePar)
			{
				OdFileHandler.OnNewMessage(MessageType.Error, "Failed to parse Excel file : " + ePar.Message);
			}
		}

		/// <summary>
		/// Returns null when the file does not exist. An unknown extension throws
		/// FileLoadException. A parser exception is rethrown after any ExcelParser instance has
		/// been disposed.
		/// </summary>
		public static ObjectInfoCollection ParseOdFile(string file)
		{
			OdFileHandler odSourceFile = null;
			ObjectInfoCollection odData = null;
			if (File.Exists(file))
			{
				string extension = Path.GetExtension(file);
				switch (extension.ToLower())
				{
					case ".xlsx": //Office 2007 or higher file format
						try
						{
							// For .xlsx, the static reader is tried first. If it throws or returns
							// null, the ExcelParser instance below reads the file instead.
							odData = ExcelParser.ParseOdFile(file);
							odSourceFile = null;
						}
						catch
						{
							//Old excel format is not a zip archive
							//so just do nothing and try to parse the xlsx with the excelparser
						}
						if (odData == null)
						{
							odSourceFile = new ExcelParser();
						}
						break;
					case ".xlsm":
					case ".xls":
					case ".xlm": //Excel parser to open old excel format also
						odSourceFile = new ExcelParser();
						break;
					case ".eds":
						odSourceFile = new EdsFileHandler();
						break;
					case ".xml":
						odSourceFile = new EsiFileHandler();
						break;
					default:
						throw new FileLoadException(string.Format("Invalid OD file type '{0}'. Expect '.xlsx','.xlsm','.xls','.xlm','.eds','.xml'", Path.GetExtension(file)));
				}
				if (odSourceFile != null)
				{
					Exception parseException = null;
					try
					{
						odData = odSourceFile.ParseFile(file);
					}
					catch (Exception ePar)
					{
						parseException = ePar;
						odData = null;
					}
					if (odSourceFile is ExcelParser)
					{
						((ExcelParser)odSourceFile).Dispose();
					}
					if (parseException != null) { throw parseException; }
				}
			}
			return odData;
		}

		protected override ushort GetKeyForItem(ObjectInfo item)
		{
			return item.Index;
		}

		/// <summary>
		/// The requested position is ignored. The item goes before the first item with a larger
		/// index, so every Add keeps ascending order. Example: with 0x1000 and 0x1600 present,
		/// 0x1018 is inserted at position 1.
		/// </summary>
		protected override void InsertItem(int index, ObjectInfo item)
		{
			int insertIndex = this.Count;
			for (int i = 0; i < this.Count; i++)
			{
				if (this.Items[i].Index > item.Index)
				{
					insertIndex = i;
					break;
				}
			}
			base.InsertItem(insertIndex, item);
		}

		/// <summary>
		/// Adds a copy of the object at every following index up to the end index of its range;
		/// an index that already holds an object is reported and skipped.
		/// </summary>
		private void AddRangeCopies(ObjectInfo first, int endObjIndex)
		{
			// Example: a first object at 0x1600 with end 0x1603 adds copies at 0x1601, 0x1602 and
			// 0x1603. An end at or below the start adds none.
			int startObjIndex = first.Index;
			for (int i = 1; i <= endObjIndex - startObjIndex; i++)
			{
				ObjectInfo obj = first.Copy();
				obj.Index = Convert.ToUInt16(startObjIndex + i);
				if (!base.Contains(obj))
				{
					Add(obj);
				}
				else
				{
					OdFileHandler.OnNewMessage(MessageType.Error, "Object 0x" + obj.Index.ToString("X") + " already exists in object dictionary.");
				}
			}
		}

		/// <summary>
		/// Counts objects whose index lies in the range, with both ends included.
		/// </summary>
		internal int GetNumberOfObjects(ushort start, ushort stop)
		{
			int count = 0;

			for (int i = 0; i < this.Items.Count; i++)
			{
				if ((this.Items[i].Index >= start) && (this.Items[i].Index <= stop)) count++;
			}
			return count;
		}
		#endregion
		#region Functions
		/// <summary>
		/// If any mapping object exists and OverwriteExisting is false, the method returns with
		/// nothing changed. Otherwise every object in both mapping ranges is removed, and the
		/// objects from PdoMappingObjectHandler are added in sorted order.
		/// </summary>
		public void AutoCreatePdoMappingObjects(UInt16 ProfileNo, UInt16 ObjIdxOffset,UInt16 PdoIdxOffset, ILogger logger, bool OverwriteExisting)
		{
			if (logger != null)
			{
				logger.NewMessage(MessageType.Info, "Create PDO mapping objects.");
			}
			List<ObjectInfo> objs;

			for (UInt16 i = 0x1600; i <= 0x17FF; i++)
			{
				if (Contains(i))
				{
					if (OverwriteExisting)
					{
						Remove(i);
					}
					else
					{
						
						return;
					}
				}
			}
			for (UInt16 i = 0x1A00; i <= 0x1BFF; i++)
			{
				if (Contains(i))
				{
					if (OverwriteExisting)
					{
						Remove(i);
					}
					else
					{
						return;
					}
				}
			}

			objs = PdoMappingObjectHandler.CreatePdoMappingObjects(this,logger, ProfileNo, ObjIdxOffset);
			for (int i = 0; i < objs.Count; i++)
			{
				Add(objs[i]);
			}
		}
		/// <summary>
		/// Each assignment object is built only when OverwriteExisting is set or it is missing.
		/// Removing an absent index simply returns false. Example: mapping objects 0x1600 and
		/// 0x1601 give subindices 1 and 2 with the values "0016" and "0116".
		/// </summary>
		public void AutoCreateSmAssignObjects(ILogger logger, bool OverwriteExisting)
		{
			// Rebuilds assignment objects 0x1C12 and 0x1C13 from the mapping objects currently
			// present. Subindex 0 is UINT8, and each following subindex holds a mapping index,
			// byte-swapped and written as 4 hex digits.
			if (OverwriteExisting || !Contains(0x1C12))
			{

				if (OverwriteExisting)
				{
					Remove(0x1C12);
				}
				ObjectInfo smAssignObj = new ObjectInfo(0x1C12, "SyncManager 2 assignment", ObjectCode.Array);
				smAssignObj.AddEntry(new EntryInfo(smAssignObj, 0, "UINT8", EntryFlags.ronly));
				// Subindices are numbered from 1 in ascending index order, because the loop scans
				// the range upward.
				UInt16 cnt = 1;
				for (UInt16 i = 0x1600; i <= 0x17FF; i++)
				{
					if (Contains(i))
					{
						smAssignObj.AddEntry(new EntryInfo(smAssignObj, (byte)cnt, "UINT16",
						EntryFlags.ronly, BaseDataTypeHandler.ushortSwap(i).ToString("X").PadLeft(4, '0')));
						cnt++;
					}
				}
				Add(smAssignObj);
			}
			if (OverwriteExisting || !Contains(0x1C13))
			{
				if (OverwriteExisting)
				{
					Remove(0x1C13);
				}
				ObjectInfo smAssignObj = new ObjectInfo(0x1C13, "SyncManager 3 assignment", ObjectCode.Array);
				smAssignObj.AddEntry(new EntryInfo(smAssignObj, 0, "UINT8", EntryFlags.ronly));
				UInt16 cnt = 1;
				for (UInt16 i = 0x1A00; i <= 0x1BFF; i++)
				{
					if (Contains(i))
					{
						smAssignObj.AddEntry(new EntryInfo(smAssignObj, (byte)cnt, "UINT16",
							EntryFlags.ronly, BaseDataTypeHandler.ushortSwap(i).ToString("X").PadLeft(4, '0')));
						cnt++;
					}
				}
				Add(smAssignObj);
			}
		}
		/// <summary>Remove all objects with incorrect values which cause problems</summary> 
		/// <param name="bCheckAlsoSscRules">Check also the 'ET9300 - Slave Stack Code.pdf' rules</param>
		/// <param name="logger">Instance of the object data logger</param>
		/// <returns>Returns 'True' of all objects could passed the validation tests, 'False' if some objects had to be removed.</returns>
		public bool ValidateObjects(bool bCheckAlsoSscRules, ILogger logger)
		{
			// Invalid indices are collected and removed only after the loop, because removing
			// during the foreach would break the enumeration.
			bool ret = true;
			List<UInt16> invalidentries = new List<UInt16>();
			foreach (ObjectInfo obj in this)
			{
				// Arrays and records start at bit 16, which counts the subindex 0 they hold.
				// Variables start at 0.
				int bitoffset = 16;
				if (obj.ObjCode == ObjectCode.Variable)
				{
					bitoffset = 0;
				}
				foreach (EntryInfo entry in obj.Entries)
				{
					//Skip entry name could not be set within enems
					if (!BaseDataTypeHandler.IsEnumType(obj.Index) && entry.DataTypeId == 0)
					{
						if (entry.Subindex > 0 || obj.ObjCode == ObjectCode.Variable)
						{
							if (entry.IsNameDefined && entry.Name.ToUpper() != "RESERVED")
							{
								if (logger != null) { logger.NewMessage(MessageType.Error, "Skip object 0x" + obj.Index.ToString("X") + ", Entry " + entry.Subindex.ToString() + " has the data type 0 (reserved entry) but the entry name is defined.."); }
								if (!invalidentries.Contains(obj.Index))
								{
									invalidentries.Add(obj.Index);
								}
							}
						}
					}
					if (bCheckAlsoSscRules)
					{
						try
						{
							if (entry.DataTypeId > 0)
							{
								// The variable is built only to probe support.
								// NotImplementedException marks the data type as unsupported for
								// these rules.
								BaseDataTypeHandler.GetSscDataTypeVariable(entry, "test", 0);
							}
						}
						catch (NotImplementedException)
						{
							if (logger != null) { logger.NewMessage(MessageType.Error, string.Format("Skip object 0x{0:X} (Entry {1} has a not supported data type '{2}').", obj.Index, entry.Subindex, BaseDataTypeHandler.CreateESISyntax(entry))); }
							invalidentries.Add(obj.Index);
						}
						catch { }

						//Skip object if it's not a record and it contains sub entries with bit length < 8
						if (obj.Index > 0x1000 && obj.ObjCode != ObjectCode.Record && entry.Bitlength < 8 && entry.Bitlength > 0)
						{
							if (logger != null) { logger.NewMessage(MessageType.Error, "Skip object 0x" + obj.Index.ToString("X") + " Bit data types are only allowed in record objects."); }
							invalidentries.Add(obj.Index);
						}
					}
					// Padding entries (data type 0) only advance the offset; they are never
					// checked for alignment themselves. A subindex 0 without data type (as read
					// from an offline dictionary) is no padding: its width is in the start value.
					if (entry.DataTypeId == 0 && entry.Subindex > 0)
					{
						bitoffset += entry.Bitlength;
					}
					else
					{
						// Alignment is enforced only when the object has no CoE read or write
						// callback.
						if (string.IsNullOrEmpty(obj.CoeReadCallback) && string.IsNullOrEmpty(obj.CoeWriteCallback))
						{
							if (!invalidentries.Contains(obj.Index) && entry.Bitlength > 8)
							{
								// Example: in a record, subindex 0 puts the offset at 16 and an
								// 8-bit entry moves it to 24. A following 16-bit entry then starts
								// at 24, and 24 % 16 is 8, so the object is rejected.
								if (bCheckAlsoSscRules && (bitoffset % 16) > 0)
								{
									if (logger != null) { logger.NewMessage(MessageType.Error, "Skip object 0x" + obj.Index.ToString("X") + ", Entry " + entry.Subindex.ToString() + " doesn't start at an word offset add a padding entry before (Entries equal or larger 16Bit shall start at an word offset) or register CoE read and write callback functions."); }
									invalidentries.Add(obj.Index);
								}
							}
							else if (!invalidentries.Contains(obj.Index) && entry.Bitlength >= 8 && (bitoffset % 8) > 0)
							{
								if (bCheckAlsoSscRules && ((bitoffset % 8) > 0))
								{
									if (logger != null) { logger.NewMessage(MessageType.Error, "Skip object 0x" + obj.Index.ToString("X") + ", Entry " + entry.Subindex.ToString() + " doesn't start at an byte offset add a padding entry before (Entries equal or larger 8Bit shall start at an byte offset) or register CoE read and write callback functions."); }
									invalidentries.Add(obj.Index);
								}
							}
						}
						if (!invalidentries.Contains(obj.Index) && entry.Bitlength <= 8)
						{
							// Example: at offset 22, a 4-bit entry has 2 bits left before the next
							// byte, and 2 < 4, so it overlaps. At a byte border the value is 8,
							// never 0, so entries up to 8 bits pass.
							int nextbytestart = (8 - (bitoffset % 8));
							if (bCheckAlsoSscRules && (nextbytestart > 0 && nextbytestart < entry.Bitlength))
							{
								if (logger != null) { logger.NewMessage(MessageType.Error, "Skip object 0x" + obj.Index.ToString("X") + ", Entry " + entry.Subindex.ToString() + " overlap a byte border add a padding entry before  (Entries less or equal 8Bit shall shall not overlap byte borders)."); }
								invalidentries.Add(obj.Index);
							}
						}
						// Subindex 0 does not advance the offset, because its width is already
						// counted in the start value.
						if (entry.Subindex != 0)
						{
							bitoffset += entry.Bitlength;
						}
					}
				}
			}
			// The method returns false when at least one object is listed, and those objects are
			// removed below.
			if (invalidentries.Count > 0) { ret = false; }
			foreach (UInt16 index in invalidentries)
			{
				this.Remove(index);
			}
			return ret;
		}

        /// <summary>
        /// Only indices 0x1C00–0x1C2F are accepted, and any other gives 0. Each assignment value is
        /// byte-swapped back into a mapping index. The lowest byte of each swapped mapping value is
        /// summed as bits. Default data that is not hex makes Parse throw to the caller.
        /// </summary>
        public ushort GetProcessDataLength(ushort SmAssignObj)
        {
            if (SmAssignObj < 0x1C00 || SmAssignObj > 0x1C2F)
            {
                return 0;
            }
            ushort ret = 0;
            if (Contains(SmAssignObj))
            {
                foreach (var entry in this[SmAssignObj].Entries.Where(x=>x.Subindex>0 && !string.IsNullOrEmpty(x.DefaultData)).ToArray())
                {
                    ushort objIndex = UInt16.Parse(entry.DefaultData, NumberStyles.AllowHexSpecifier);
                    objIndex = BaseDataTypeHandler.ushortSwap(objIndex);
                    if (Contains(objIndex))
                    {
                        foreach (var mapEntry in this[objIndex].Entries.Where(x => x.Subindex > 0 && !string.IsNullOrEmpty(x.DefaultData)).ToArray())
                        {
                            ushort bitLen = (ushort)(BaseDataTypeHandler.uintSwap(UInt32.Parse(mapEntry.DefaultData, NumberStyles.AllowHexSpecifier)) & 0xFF);
                            ret += bitLen;
                        }
                    }
                }
            }
            // The bit total is rounded up to whole bytes. Example: 12 bits gives 2, and 16 bits
            // gives 2.
            if ((ret % 8) > 0)
            {
                ret = (ushort)((ret / 8) + 1);
            }
            else
            {
                ret = (ushort)(ret / 8);
            }
            return ret;
        }
		#endregion
	}
}
