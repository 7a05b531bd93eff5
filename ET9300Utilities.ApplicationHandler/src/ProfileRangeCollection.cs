/*
 * Splits a table into profile column blocks. The IndexColumns of every headline row mark where
 * blocks start. Each block runs to one column before the next start, the last one to ColumnCount,
 * and each copied block becomes a ProfileRange. Any failure inside the loop, including a
 * ProfileRange parse error, is rethrown wrapped, with the original as inner exception.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;

namespace ET9300Utilities.ApplicationHandler
{
    public class ProfileRangeCollection : Collection<ProfileRange>
    {
        public ProfileRangeCollection(DataTable dt)
        {
            if (dt == null)
                throw new ArgumentNullException("dt shall not be null");

            try
            {
                for (int rowCnt = 0; rowCnt < dt.RowCount; rowCnt++)
                {
                    if (dt[rowCnt].IsHeadline)
                    {
                        int[] idxColumns = dt[rowCnt].IndexColumns;
                        for (int colCnt = 0; colCnt < idxColumns.Length; colCnt++)
                        {
                            // Starts [0, 5, 12] give copies 0–4, 5–11 and 12 up to ColumnCount.
                            int curEnd = dt.ColumnCount;
                            if (colCnt < idxColumns.Length - 1)
                                curEnd = idxColumns[colCnt + 1] - 1;
                            this.Add(new ProfileRange(dt.Copy(idxColumns[colCnt], curEnd)));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Failed to Get Profile ranges", e);
            }
        }
    }
}
