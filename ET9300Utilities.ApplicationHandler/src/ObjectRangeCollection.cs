/*
 * Builds the list of object index ranges that a profile table declares. Each row that
 * IsObjectRangeHeadline accepts is split by GetObjectRangeStartString and GetObjectRangeName into
 * an index pattern and a name. The pattern is parsed into Start and Stop, and an index increment
 * is chosen. The range is then added unless one with the same Start and Stop is already present.
 * Parse failures are reported through the static OdFileHandler.OnNewMessage and that row is
 * skipped. All work happens in the constructor, so the collection is complete once it is
 * constructed.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Data;
using System.Globalization;

namespace ET9300Utilities.ApplicationHandler
{
    public class ObjectRangeCollection : Collection<ObjectRange>
    {
        /// <summary>
        /// DumpErrorOnMultipleHeadlineDefinition only decides whether a skipped duplicate is
        /// reported; duplicates are dropped either way.
        /// </summary>
        public ObjectRangeCollection(ProfileRange profileRange, bool DumpErrorOnMultipleHeadlineDefinition)
        {
            if (profileRange == null)
                throw new ArgumentNullException("profileRange shall not be null");
            if (profileRange.Table == null)
                throw new ArgumentNullException("No data table is assigned to the profile");

            ObjectRange currentRange = null;
            string objectRangeIndex = string.Empty;
            string objectRangeName = string.Empty;

            for (int rowCnt = 0; rowCnt < profileRange.Table.RowCount; rowCnt++)
            {
                // Both strings are cleared on every row, so a non-headline row leaves them empty
                // and fails the check below.
                objectRangeIndex = string.Empty;
                objectRangeName = string.Empty;
                
                if (IsObjectRangeHeadline(profileRange.Table[rowCnt]))
                {
                    objectRangeIndex = GetObjectRangeStartString(profileRange.Table[rowCnt]).Trim();
                    objectRangeName = GetObjectRangeName(profileRange.Table[rowCnt]).Trim();
                }

                // currentRange is reset to null after every headline, so each accepted headline
                // starts a fresh range. A headline whose marker or name is empty after trimming is
                // ignored.
                if ((!string.IsNullOrEmpty(objectRangeIndex)) && (!string.IsNullOrEmpty(objectRangeName)) && (null == currentRange))
                {
                    currentRange = new ObjectRange();
                    // A trailing parenthesised part is cut off the name, e.g. "Inputs (0x6000 -
                    // 0x6FFF)" becomes "Inputs". A "(" at position 0 leaves the name whole.
                    if (objectRangeName.IndexOf("(") > 0)
                    {
                        currentRange.Name = objectRangeName.Substring(0, objectRangeName.IndexOf("(")).Trim();
                    }
                    else
                    {
                        currentRange.Name = objectRangeName;
                    }

                    // Matches patterns that carry two four-digit values, e.g. "0x1600 - 0x17FF"
                    // gives Start 0x1600 and Stop 0x17FF. The n or N placeholders are read as 0
                    // before parsing.
                    Match rangeMatch = Regex.Match(objectRangeIndex, @"0x(?<Start>[a-fA-F0-9xXnN]{4}).+0x(?<Stop>[a-fA-F0-9xXnN]{4})");

                    currentRange.IndexString = objectRangeIndex;
                    if (rangeMatch.Success)
                    {
                        try
                        {
                            currentRange.Start = UInt16.Parse(rangeMatch.Groups["Start"].Value.Replace("n","0").Replace("N", "0"), System.Globalization.NumberStyles.AllowHexSpecifier);
                            currentRange.Stop = UInt16.Parse(rangeMatch.Groups["Stop"].Value.Replace("n", "0").Replace("N", "0"), System.Globalization.NumberStyles.AllowHexSpecifier);
                        }
                        catch
                        {
                            // Any parse failure reports the raw pattern and moves on to the next
                            // row without adding a range.
                            OdFileHandler.OnNewMessage(MessageType.Error, "Failed to parse object range '" + objectRangeIndex + "'");
                            currentRange = null;
                            continue;
                        }
                    }
                    else
                    {
                        try
                        {
                            // For a single-value pattern, Substring(2) drops the leading "0x" and
                            // both placeholders n and x become 0 for Start, so "0x60xx" gives
                            // 0x6000.
                            currentRange.Start = UInt16.Parse(
                                objectRangeIndex.Substring(2).Replace("n", "0").Replace("x", "0"),
                                NumberStyles.AllowHexSpecifier);
                            currentRange.Stop = currentRange.Start;
                            // When an n is present, Stop keeps n as 0 but turns x into F, so
                            // "0x8nxx" gives Start 0x8000 and Stop 0x80FF. Only a lowercase n is
                            // checked here.
                            if (objectRangeIndex.Contains('n'))
                            {
                                currentRange.Stop = UInt16.Parse(
                                    objectRangeIndex.Substring(2).Replace("n", "0").Replace("x", "F"),
                                    NumberStyles.AllowHexSpecifier);
                            }
                            else
                            {
                                // Without an n, a name ending in "(0x6000 - 0x6FFF)" supplies Stop
                                // 0x6FFF. This reads objectRangeName, which still holds the
                                // parenthesised part that was cut from currentRange.Name.
                                Match subRangeMatch = Regex.Match(objectRangeName, @"\(0x(?<Start>[0-9A-Fa-f]{1,4}) - 0x(?<Stop>[0-9A-Fa-f]{1,4})\)$");
                                if (subRangeMatch.Success)
                                {
                                    currentRange.Stop = int.Parse(subRangeMatch.Groups["Stop"].Value, NumberStyles.AllowHexSpecifier);
                                }
                                else
                                {
                                    // Otherwise x becomes F, so "0x60xx" spans 0x6000 to 0x60FF,
                                    // and a pattern without x gives a Stop equal to Start.
                                    currentRange.Stop = UInt16.Parse(
                                        objectRangeIndex.Substring(2).Replace("x", "F"),
                                        NumberStyles.AllowHexSpecifier);
                                }
                            }
                        }
                        catch
                        {
                            OdFileHandler.OnNewMessage(MessageType.Error, "Failed to parse object range '" + objectRangeIndex + "'");
                            currentRange = null;
                            continue;
                        }                        
                    }
                    // -1 marks the increment as not yet chosen. PdoIndexIncrement and
                    // IndexIncrement are UInt16, so both checks below always pass. The fallback is
                    // therefore reached only for starts outside 0x1400–0x1BFF and 0x2000–0xBFFF.
                    currentRange.IndexIncr = -1;
                    if ((currentRange.Start >= 0x1400) && (currentRange.Start <= 0x1bff))
                    {
                        // Rx/TxPDO -> Increment defined by profile
                        if (profileRange.PdoIndexIncrement >= 0)
                            currentRange.IndexIncr = profileRange.PdoIndexIncrement;
                    }
                    else if ((currentRange.Start >= 0x2000) && (currentRange.Start <= 0xbfff))
                    {
                        // Profile field increment defined 
                        if (profileRange.IndexIncrement >= 0)
                            currentRange.IndexIncr = profileRange.IndexIncrement;
                    }
                    if (currentRange.IndexIncr < 0)
                    {
                        // Not defined, guess validity
                        if (objectRangeIndex.Contains('n'))
                        {
                            // numOfN counts the characters after the last n: "0xFn00" gives 6 - 4
                            // = 2 and an increment of 1 << 8 = 0x100.
                            int numOfN = (objectRangeIndex.Length - (objectRangeIndex.LastIndexOf("n") + 1));
                            currentRange.IndexIncr = 1 << (4 * numOfN);
                        }
                        else
                        {
                            // Without an n, a range lying fully inside 0x2000–0xEFFF gets its own
                            // width as increment, e.g. 0xC000–0xC0FF gives 0xFF. Anything else
                            // gets 0.
                            if (((currentRange.Start < 0xf000) && (currentRange.Stop < 0xf000) &&
                                (currentRange.Start > 0x1fff) && (currentRange.Stop > 0x1fff)))
                            {
                                currentRange.IndexIncr = currentRange.Stop - currentRange.Start;
                            }
                            else
                            {
                                currentRange.IndexIncr = 0;
                            }
                        }
                    }

                    bool doubleIndex = false;
                    // Duplicates are found by a linear scan that compares only Start and Stop. The
                    // first definition wins and later ones are dropped.
                    for (int cnt = 0; cnt < this.Count; cnt++)
                    {
                        if ((this[cnt].Start == currentRange.Start) && (this[cnt].Stop == currentRange.Stop))
                        {
                            // Object range index doppelt
                            doubleIndex = true;
                            break;   
                        }  
                    }
                    if (doubleIndex)
                    {
                        if (DumpErrorOnMultipleHeadlineDefinition)
                            OdFileHandler.OnNewMessage(
                                MessageType.Error, 
                                "Object Range 0x" + currentRange.Start.ToString("X") + 
                                    " - 0x" + currentRange.Stop.ToString("X") + " defined multiple times in the table (new range will be skipped).");
                    }
                    else
                    {
                        Add(currentRange);
                    }
                    currentRange = null;

                }
            }   
        }

        /// <summary>
        /// Accepts a row whose "//0x" marker sits in column 0 or 1 and is followed by a non-empty
        /// cell within the next three columns. For example, ["", "//0x6000", "", "Inputs"] passes,
        /// while a row that ends right after the marker fails. A null or empty row is rejected.
        /// </summary>
        private bool IsObjectRangeHeadline(DataRow row)
        {
            int cnt = 0;

            if ((null == row) || (row.Length == 0))
                return false;
            if (!row[cnt].StartsWith("//0x"))
            {
                cnt++;
                if ((row.Length - 1 < cnt) || (!row[cnt].StartsWith("//0x")))
                    return false;
            }
            cnt++;
            if (row.Length - 1 < cnt)
                return false;
            if (string.IsNullOrEmpty(row[cnt]))
            {
                // Handle special 402 object range headings
                cnt++;
                if (row.Length - 1 < cnt)
                    return false;
                if (string.IsNullOrEmpty(row[cnt]))
                {
                    cnt++;
                    if (row.Length - 1 < cnt)
                        return false;
                    if (string.IsNullOrEmpty(row[cnt]))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the first marker cell without its leading "//", so "//0x6000" yields "0x6000".
        /// The constructor's Substring(2) depends on this "0x" prefix.
        /// </summary>
        private string GetObjectRangeStartString(DataRow row)
        {
            if (row != null)
            {
                for (int col = 0; col < row.Length; col++)
                {
                    if (row[col].StartsWith("//0x"))
                        return row[col].Substring(2);
                }    
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the first non-empty cell that is not a marker. This can be a cell to the left of
        /// the marker column.
        /// </summary>
        private string GetObjectRangeName(DataRow row)
        {
            if (row != null)
            {
                for (int col = 0; col < row.Length; col++)
                {
                    if ((!row[col].StartsWith("//0x")) && (!string.IsNullOrEmpty(row[col])))
                        return row[col];
                }
            }
            return string.Empty;
        }

    }
}
