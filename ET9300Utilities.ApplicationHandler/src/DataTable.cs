/*
 * Turns a two-dimensional array of cell values into DataRow objects, storing whitespace-only cells
 * as empty text. It also offers column slices of the table plus helpers for hex and UInt16
 * strings. Each table owns one ColumnIndecies map that its rows read through their ColumnType
 * indexer.
 */
using System;
using System.Linq;

namespace ET9300Utilities.ApplicationHandler {
	public class DataTable {
		private DataRowCollection _Rows;
		private ColumnIndecies _HeaderColumns;

		public DataRow this[int row] {
			get {
				return this._Rows[row];
			}
		}

		public int RowCount {
			get {
				if (this._Rows == null)
					return 0;
				return this._Rows.Count;
			}
		}

		public int ColumnCount {
			get {
				if (this._Rows == null || this._Rows.Count == 0 || this._Rows[0] == null)
					return 0;
				return this._Rows[0].Length;
			}
		}

		internal ColumnIndecies HeaderColumns {
			get {
				return this._HeaderColumns;
			}
		}

		public DataTable(object[,] data) {
			this._HeaderColumns = new ColumnIndecies();
			if (data == null)
				throw new ArgumentNullException("'data' shall not be null");
			this._Rows = new DataRowCollection(this);

			int rows = data.GetLength(0), columns = data.GetLength(1);
			for (int r = 0; r < rows; r++) {
				DataRow nrow = new DataRow((uint)columns);

				for (int c = 0; c < columns; c++) {
					// Reads data[r+1, c+1], so the array must have indices starting at 1 in both
					// dimensions; non-string values are turned into text with ToString.
					string content = (data[r + 1, c + 1] as string);
					if (content == null && data[r + 1, c + 1] != null)
						content = data[r + 1, c + 1].ToString();

					if (this.StringIsEmpty(content))
						content = string.Empty;

					nrow[c] = content;
				}
				this._Rows.Add(nrow);
			}
		}

		public DataTable(string[,] data) {
			this._HeaderColumns = new ColumnIndecies();
			if (data == null)
				throw new ArgumentNullException("'data' shall not be null");
			this._Rows = new DataRowCollection(this);

			int rows = data.GetLength(0), columns = data.GetLength(1);
			for (int r = 0; r < rows; r++) {
				DataRow nrow = new DataRow((uint)columns);

				for (int c = 0; c < columns; c++) {
					if (this.StringIsEmpty(data[r, c]))
						nrow[c] = string.Empty;
					else
						nrow[c] = data[r, c];
				}
				this._Rows.Add(nrow);
			}
		}

		/// <summary>
		/// Adds a full copy of each row, so the new table shares no cell arrays with the source;
		/// its header map starts fresh.
		/// </summary>
		private DataTable(DataRow[] rows) {
			this._HeaderColumns = new ColumnIndecies();
			if (rows == null)
				throw new ArgumentNullException("rows shall not be null");
			this._Rows = new DataRowCollection(this);

			for (int i = 0; i < rows.Length; i++) {
				this._Rows.Add(rows[i].Copy(-1, -1));
			}
		}

		/// <summary>
		/// Slices every row the same way, using the clamping in DataRow.Copy.
		/// </summary>
		public DataTable Copy(int startcolumn, int length) {
			DataRow[] rows = new DataRow[this.RowCount];
			for (int r = 0; r < rows.Length; r++) {
				rows[r] = this[r].Copy(startcolumn, length);
			}
			return new DataTable(rows);
		}

		private bool StringIsEmpty(string input) {
			if (string.IsNullOrEmpty(input))
				return true;

			return input.ToCharArray().All((c) => {
				return "\t\r\n ".Contains(c);
			});
		}

		public static bool TryToConvertStringToUint16(string str, out UInt16 val) {
			val = 0;
			// A 0x prefix means hex, and a bad hex string returns false instead of throwing;
			// anything else goes through decimal TryParse.
			if (str.StartsWith("0x")) {
				// remove prefix
				try {
					val = UInt16.Parse(str.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier);
					return true;
				} catch {
					return false;
				}
			} else {
				if (str == "-1") // this value is displayed as -1 in ESI files, but equals 65535 (2^16-1) inside the file.
					str = "65535";
				return UInt16.TryParse(str, out val);
			}
		}

		/// <summary>
		/// Strips 0x, pads an odd digit count with a leading 0 and reverses the byte order: 0x1234
		/// gives 3412 and 0x123 gives 2301. Values without the prefix come back unchanged.
		/// </summary>
		public static string GetHexString(string value) {
			string retval = value;

			if (value.StartsWith("0x")) {
				value = value.Substring(2);

				// ensure no single character
				if (value.Length % 2 > 0)
					value = value.PadLeft(value.Length + 1, '0');


				retval = string.Empty;
				char[] digits = value.ToCharArray();
				for (int i = digits.Length - 1; i >= 1; i -= 2) {
					retval += digits[i - 1] + "" + digits[i];
				}
			}

			return retval;
		}
	}
}
