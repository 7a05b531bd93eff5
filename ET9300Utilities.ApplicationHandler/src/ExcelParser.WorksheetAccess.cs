using Microsoft.Office.Interop.Excel;

namespace ET9300Utilities.ApplicationHandler
{
    /// <summary>
    /// Worksheet access of the Excel parser.
    /// </summary>
    public partial class ExcelParser
    {
        /// <summary>
        /// Gets the worksheet of the open workbook at the given 0-based index.
        /// </summary>
        public Worksheet GetWorksheet(int worksheetIndex)
        {
            return (Worksheet)_Workbook.Worksheets[worksheetIndex + 1];
        }

        /// <summary>
        /// Reads the used range of the worksheet into a table.
        /// </summary>
        public DataTable GetRawData(Worksheet worksheet)
        {
            _wsRangeData = worksheet.UsedRange.Value2 as object[,];
            return GetRawData(_wsRangeData);
        }
    }
}
