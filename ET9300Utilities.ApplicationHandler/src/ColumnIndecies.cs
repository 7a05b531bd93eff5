/*
 * Maps each ColumnType to the position of its column in a sheet's headline row, found by matching
 * header titles. Update must run before lookups mean anything: until then every position reads 0,
 * and afterwards a column with no matching title reads -1.
 */
using System;

namespace ET9300Utilities.ApplicationHandler {
	public class ColumnIndecies {
		/// <summary>
		/// Has one slot per ColumnType name and is indexed by the enum value cast to int, so the
		/// enum values must run from 0 without gaps.
		/// </summary>
		private int[] _ColumnIndices = new int[Enum.GetNames(typeof(ColumnType)).Length];

		public int this[ColumnType type] {
			get {
				return this._ColumnIndices[(int)type];
			}
		}

		internal void Update(DataRow dr) {
			for (int i = 0; i < this._ColumnIndices.Length; i++) {
				_ColumnIndices[i] = -1;
			}

			// A null row leaves every column at -1.
			if (dr == null)
				return;

			for (int i = 0; i < dr.Length; i++) {
				// Titles are compared upper-cased, so case does not matter; when a title appears
				// twice, the later column wins.
				switch (dr[i].ToUpper()) {
					case "INDEX":
						this._ColumnIndices[(int)ColumnType.Index] = i;
						break;
					case "SI":
						this._ColumnIndices[(int)ColumnType.Subindex] = i;
						break;
					case "NAME":
						this._ColumnIndices[(int)ColumnType.Name] = i;
						break;
					case "DESCRIPTION":
						this._ColumnIndices[(int)ColumnType.Comment] = i;
						break;
					case "M/O/C":
						this._ColumnIndices[(int)ColumnType.Category] = i;
						break;
					case "DATATYPE":
						this._ColumnIndices[(int)ColumnType.DataType] = i;
						break;
					case "ACCESS":
						this._ColumnIndices[(int)ColumnType.Access] = i;
						break;
					case "RX/TX":
					case "TX/RX":
						this._ColumnIndices[(int)ColumnType.RxTxMappable] = i;
						break;

					// Both titles fill Backup and Setting with the same column, so the two types
					// always read the same cell.
					case "NV":
					case "B/S":
						this._ColumnIndices[(int)ColumnType.Backup] = i;
						this._ColumnIndices[(int)ColumnType.Setting] = i;
						break;

					case "DEFAULT":
						this._ColumnIndices[(int)ColumnType.DefaultData] = i;
						break;
					case "MAX":
						this._ColumnIndices[(int)ColumnType.MaxData] = i;
						break;
					case "MIN":
						this._ColumnIndices[(int)ColumnType.MinData] = i;
						break;
					case "OBJECTCODE":
						this._ColumnIndices[(int)ColumnType.ObjectCode] = i;
						break;
					case "COEREAD":
						this._ColumnIndices[(int)ColumnType.CoEReadCallback] = i;
						break;
					case "COEWRITE":
						this._ColumnIndices[(int)ColumnType.CoEWriteCallback] = i;
						break;
					case "TESTFLAGS":
						this._ColumnIndices[(int)ColumnType.TestFlags] = i;
						break;
					default:
						break;
				}
			}
		}
	}
}
