/*
 * Stores cell attributes in a dictionary keyed by row and column packed into one long. A list
 * keeps the keys in first-insertion order, and enumeration follows that order. The indexer creates
 * and stores an empty entry for any unseen key, so reading a cell adds it to Count. GetAttributes
 * layers the row entry (column -1), the column entry (row -1) and the cell's own entry into a
 * target. The IListPersist members save each entry as a Row and Column pair and put loaded entries
 * back with the current ambient.
 */
using System.Collections;
using System.Collections.Generic;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The attributes of data grid cells (DataGrid.Cells): Cells[row, column] for one cell, column -1 for a whole row,
	// row -1 for a whole column. A cell gets the row's, then the column's, then its own attributes.
	public sealed class CellAttributesCollection : IEnumerable<CellAttributes>, IRequiresAmbient, IListPersist
	{
		private IAmbient ambient;
		private readonly Dictionary<long, CellAttributes> cells = new Dictionary<long, CellAttributes>();
		private readonly List<long> order = new List<long>();

		private CellAttributesCollection()
		{
		}

		internal CellAttributesCollection(IAmbient ambient)
		{
			this.ambient = ambient;
		}

		private static long Key(int row, int column)
		{
			// The row fills the high 32 bits. The column fills the low 32, cast to uint so that -1
			// does not sign-extend over the row: row 2, column -1 gives 0x00000002FFFFFFFF.
			return ((long)row << 32) | (uint)column;
		}

		void IRequiresAmbient.SetAmbient(IAmbient ambient)
		{
			this.ambient = ambient;
			foreach (CellAttributes cell in this.cells.Values)
				AmbientUtils.SetAmbient(cell, ambient);
		}

		public int Count
		{
			get { return this.cells.Count; }
		}

		public CellAttributes this[int row, int column]
		{
			get
			{
				CellAttributes cell;
				if (!this.cells.TryGetValue(Key(row, column), out cell))
				{
					cell = new CellAttributes(this.ambient);
					this.Store(row, column, cell);
				}
				return cell;
			}
		}

		private void Store(int row, int column, CellAttributes cell)
		{
			long key = Key(row, column);
			// Only new keys join the order list, so replacing an entry keeps its place in
			// enumeration.
			if (!this.cells.ContainsKey(key))
				this.order.Add(key);
			this.cells[key] = cell;
		}

		public void Clear()
		{
			this.cells.Clear();
			this.order.Clear();
		}

		// Copies into target what applies to the cell. False when nothing does.
		internal bool GetAttributes(CellAttributes target, int row, int column)
		{
			bool found = false;
			CellAttributes cell;
			if (this.cells.TryGetValue(Key(row, -1), out cell))
				found |= target.CopyFrom(cell);
			if (this.cells.TryGetValue(Key(-1, column), out cell))
				found |= target.CopyFrom(cell);
			if (this.cells.TryGetValue(Key(row, column), out cell))
				found |= target.CopyFrom(cell);
			return found;
		}

		public IEnumerator<CellAttributes> GetEnumerator()
		{
			foreach (long key in this.order)
				yield return this.cells[key];
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		int IListPersist.GetIndexes(out string[] indexesNames)
		{
			indexesNames = new string[] { "Row", "Column" };
			return 2;
		}

		void IListPersist.EnumeratedItemToIndex(object enumeratedItem, out int[] index, out object item)
		{
			foreach (KeyValuePair<long, CellAttributes> entry in this.cells)
			{
				if (ReferenceEquals(entry.Value, enumeratedItem))
				{
					// Unpacks the key: the high half is the row, and casting the low half to int
					// gives back negative columns, so 0xFFFFFFFF becomes -1.
					index = new int[] { (int)(entry.Key >> 32), (int)(entry.Key & 0xFFFFFFFF) };
					item = entry.Value;
					return;
				}
			}
			index = new int[] { -1, -1 };
			item = enumeratedItem;
		}

		object IListPersist.ItemFromIndex(int[] index)
		{
			CellAttributes cell;
			this.cells.TryGetValue(Key(index[0], index[1]), out cell);
			return cell;
		}

		void IListPersist.SetItem(int[] index, object item)
		{
			CellAttributes cell = (CellAttributes)item;
			AmbientUtils.SetAmbient(cell, this.ambient);
			this.Store(index[0], index[1], cell);
		}
	}
}
