/*
 * Keeps a table's rows and stamps the owning DataTable onto each row that is inserted or set.
 */
using System.Collections.ObjectModel;

namespace ET9300Utilities.ApplicationHandler {
	public class DataRowCollection : Collection<DataRow> {
		private DataTable _ParentTable;

		/// <summary>
		/// Left empty, so Remove and Clear do nothing and rows stay once added.
		/// </summary>
		protected override void RemoveItem(int index) {

		}

		protected override void ClearItems() {

		}

		protected override void InsertItem(int index, DataRow item) {
			item._ParentTable = this._ParentTable;
			base.InsertItem(index, item);
		}

		protected override void SetItem(int index, DataRow item) {
			item._ParentTable = this._ParentTable;
			base.SetItem(index, item);
		}

		public DataRowCollection(DataTable parent) {
			this._ParentTable = parent;
		}
	}
}
