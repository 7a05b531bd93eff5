// Stand-in for Excel's interop assembly (Excel is a host program these machines lack).
// Only the members that ExcelParser calls; the workbooks are read for real through ExcelDataReader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using ExcelDataReader;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Origin of a text file opened as a workbook.
    /// </summary>
    public enum XlPlatform
    {
        xlWindows = 2
    }

    /// <summary>
    /// The application: holds the open workbooks.
    /// </summary>
    [ProgId("Excel.Application")]
    public class Application
    {
        private Workbooks _Workbooks = new Workbooks();

        public bool Visible { get; set; }

        public Workbooks Workbooks { get { return _Workbooks; } }

        /// <summary>
        /// The workbook opened last.
        /// </summary>
        public Workbook ActiveWorkbook { get { return _Workbooks.Active; } }

        public void Quit()
        {
            _Workbooks.Active = null;
        }
    }

    /// <summary>
    /// Opens workbooks.
    /// </summary>
    public class Workbooks
    {
        internal Workbook Active { get; set; }

        /// <summary>
        /// Reads every sheet of the file; the arguments beside the file name are accepted as Excel takes them.
        /// </summary>
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            Sheets sheets = new Sheets();
            using (FileStream stream = File.Open(Filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    List<object[]> rows = new List<object[]>();
                    int columns = 0;
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        for (int c = 0; c < row.Length; c++)
                        {
                            row[c] = reader.GetValue(c);
                        }
                        rows.Add(row);
                        columns = Math.Max(columns, row.Length);
                    }
                    sheets.Add(new Worksheet(reader.Name, rows, columns));
                }
                while (reader.NextResult());
            }

            Active = new Workbook(Path.GetFullPath(Filename), sheets);
            return Active;
        }
    }

    /// <summary>
    /// An open workbook.
    /// </summary>
    public class Workbook
    {
        internal Workbook(string fullName, Sheets sheets)
        {
            FullName = fullName;
            Worksheets = sheets;
        }

        public string FullName { get; private set; }

        public Sheets Worksheets { get; private set; }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
        }
    }

    /// <summary>
    /// The sheets of a workbook, indexed from 1 as in Excel.
    /// </summary>
    public class Sheets : IEnumerable
    {
        private List<Worksheet> _Sheets = new List<Worksheet>();

        internal void Add(Worksheet sheet)
        {
            _Sheets.Add(sheet);
        }

        public object this[object Index] { get { return _Sheets[Convert.ToInt32(Index) - 1]; } }

        public IEnumerator GetEnumerator()
        {
            return _Sheets.GetEnumerator();
        }
    }

    /// <summary>
    /// A sheet with the cells it uses.
    /// </summary>
    public class Worksheet
    {
        internal Worksheet(string name, List<object[]> rows, int columns)
        {
            Name = name;
            object[,] cells = (object[,])Array.CreateInstance(typeof(object), new int[] { rows.Count, columns }, new int[] { 1, 1 });
            for (int r = 0; r < rows.Count; r++)
            {
                for (int c = 0; c < rows[r].Length; c++)
                {
                    cells[r + 1, c + 1] = rows[r][c];
                }
            }
            UsedRange = new Range(cells);
        }

        public string Name { get; private set; }

        public Range UsedRange { get; private set; }
    }

    /// <summary>
    /// A block of cells; Value2 is the 1-based object[,] of their values.
    /// </summary>
    public class Range
    {
        internal Range(object[,] cells)
        {
            Value2 = cells;
        }

        public object Value2 { get; private set; }
    }
}
