/*
 * Holds the text cells of one sheet row and answers whether it is a headline, which columns
 * contain index, and whether it is disabled or blank. Cells can be read by position or by
 * ColumnType. The ColumnType lookup goes through the parent table's header column map, which
 * DataRowCollection sets when the row is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ET9300Utilities.ApplicationHandler {
	public class DataRow {
		protected internal DataTable _ParentTable;
		private string[] _Cells;

		public int Length {
			get {
				if (this._Cells == null)
					return 0;
				return this._Cells.Length;
			}
		}

		public bool IsHeadline {
			get {
				try {
					// All four titles must be present as whole cells, ignoring case; a null cell
					// array makes the check throw and return false.
					return this._Cells.Contains("index", StringComparer.InvariantCultureIgnoreCase) &&
						this._Cells.Contains("si", StringComparer.InvariantCultureIgnoreCase) &&
						this._Cells.Contains("datatype", StringComparer.InvariantCultureIgnoreCase) &&
						this._Cells.Contains("name", StringComparer.InvariantCultureIgnoreCase);
				} catch {
					return false;
				}
			}
		}

		public int[] IndexColumns {
			get {
				List<int> columns = new List<int>();
				try {
					// Matches any cell containing index, so both Index and SubIndex columns count.
					// Positions come back in ascending order, and a null cell stops the search
					// with what was found so far.
					int index = Array.FindIndex(this._Cells, (t) => {
						return t.IndexOf("index", StringComparison.InvariantCultureIgnoreCase) >= 0;
					});
					while (index >= 0) {
						columns.Add(index);
						index = Array.FindIndex(this._Cells, index + 1, (t) => {
							return t.IndexOf("index", StringComparison.InvariantCultureIgnoreCase) >= 0;
						});
					}
				} catch {
				}
				return columns.ToArray();
			}
		}

		public bool IsDisabledOrEmpty {
			get {
				// A first cell starting with // marks the row as commented out.
				if (this._Cells == null || this._Cells.Length == 0 ||
					this._Cells[0].StartsWith("//"))
					return true;
				string content = string.Join("", this._Cells);
				if (string.IsNullOrEmpty(content))
					return true;
				if (content.ToArray().All((c) => {
					return "\t\r\n ".Contains(c);
				}))
					return true;
				return false;
			}
		}

		public string this[int cell] {
			get {
				return this._Cells[cell];
			}
			set {
				this._Cells[cell] = value;
			}
		}

		public string this[ColumnType type] {
			get {
				if (this._ParentTable == null)
					return string.Empty;

				// Returns empty text when the row has no table, or the column is absent (-1) or
				// lies beyond this row.
				int index = this._ParentTable.HeaderColumns[type];
				if (index < 0 || index >= this._Cells.Length)
					return string.Empty;

				return this._Cells[index];
			}
		}

		public DataRow(uint columns) {
			this._Cells = new string[(int)columns];
		}

		/// <summary>
		/// Clamps its arguments: with 5 cells, Copy(2, 10) copies cells 2 to 4, and Copy(-1, -1)
		/// copies all of them. The copy has no parent table until it is added to a collection.
		/// </summary>
		public DataRow Copy(int startcolumn, int length) {
			if (startcolumn < 0)
				startcolumn = 0;
			if (startcolumn > this._Cells.Length)
				startcolumn = this._Cells.Length;
			if (length < 0 ||
				(length + startcolumn) > this._Cells.Length)
				length = (this._Cells.Length - startcolumn);

			DataRow copy = new DataRow((uint)length);
			Array.Copy(this._Cells, startcolumn, copy._Cells, 0, length);

			return copy;
		}

		public override string ToString() {
			if (this._Cells == null || this._Cells.Length == 0)
				return string.Empty;

			return string.Join(" | ", this._Cells);
		}
	}
}
