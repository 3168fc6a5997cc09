using System;
using System.Collections;
using System.Collections.Generic;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The attributes set on single points (Chart.Points): Points[point] applies to the point in every series,
	// Points[series, point] to one series. A point is stored once something is set on it.
	public sealed class PointAttributesCollection : IEnumerable, IDisposable, IRequiresAmbient, IListPersist
	{
		private IAmbient ambient;
		private readonly Dictionary<long, PointAttributes> points = new Dictionary<long, PointAttributes>();

		private PointAttributesCollection()
		{
		}

		internal PointAttributesCollection(IAmbient ambient)
		{
			this.ambient = ambient;
		}

		private static long Key(int series, int point)
		{
			// Series in the high 32 bits, point in the low 32. The point is cast to uint so that a
			// negative point cannot sign-extend over the series bits. Series -1 with point 5 gives
			// 0xFFFFFFFF00000005; series 0 with point 5 gives 5.
			return ((long)series << 32) | (uint)point;
		}

		void IRequiresAmbient.SetAmbient(IAmbient ambient)
		{
			this.ambient = ambient;
			foreach (PointAttributes attributes in this.points.Values)
				attributes.SetAmbient(ambient);
		}

		public int Count
		{
			get { return this.points.Count; }
		}

		// The attributes of the point in all series.
		public PointAttributes this[int point]
		{
			get { return this[-1, point]; }
		}

		// The attributes of the point of one series (series -1: all series).
		public PointAttributes this[int series, int point]
		{
			get
			{
				PointAttributes attributes;
				if (this.points.TryGetValue(Key(series, point), out attributes))
					return attributes;
				// An unstored point gets a fresh object on each read; it joins the dictionary only
				// through Register, when something is first set on it.
				attributes = new PointAttributes(this.ambient);
				attributes.Series = series;
				attributes.point = point;
				attributes.owner = this;
				return attributes;
			}
		}

		// Stores a point when its first attribute is set.
		internal void Register(PointAttributes attributes)
		{
			long key = Key(attributes.Series, attributes.point);
			// Only the first registration stores and repaints; later sets on a stored point find
			// its key present.
			if (!this.points.ContainsKey(key))
			{
				this.points[key] = attributes;
				if (this.ambient != null)
					this.ambient.Repaint(RepaintFlags.Invalidate);
			}
		}

		// The stored attributes of a point, or null.
		internal PointAttributes FindPointAttributes(int series, int point)
		{
			PointAttributes attributes;
			this.points.TryGetValue(Key(series, point), out attributes);
			return attributes;
		}

		public PointAttributes GetPointAttributes(int series, int point)
		{
			return this.FindPointAttributes(series, point);
		}

		internal bool HasPointAttributes(int series, int point)
		{
			return this.points.ContainsKey(Key(-1, point)) || this.points.ContainsKey(Key(series, point));
		}

		// Applies what the point sets for all series, then what it sets for this series.
		internal void ApplyPointAttributes(int series, int point, AttributesBase attributes)
		{
			// The series-specific attributes are applied last, so they override what the point
			// sets for all series.
			PointAttributes all = this.FindPointAttributes(-1, point);
			if (all != null)
				all.Apply(attributes);
			if (series >= 0)
			{
				PointAttributes one = this.FindPointAttributes(series, point);
				if (one != null)
					one.Apply(attributes);
			}
		}

		// An attribute was set on all series: no point keeps its own value.
		internal void RemoveAttribute(AttributeCode attributeCode)
		{
			foreach (PointAttributes attributes in this.points.Values)
				attributes.RemoveAttribute(attributeCode);
		}

		// Drops the points the data no longer has.
		internal void SyncWithData(IData data)
		{
			if (data == null)
				return;
			List<long> gone = new List<long>();
			foreach (KeyValuePair<long, PointAttributes> entry in this.points)
			{
				// Entries for all series (-1) are dropped only when their point is out of range.
				if (entry.Value.Series >= data.Series || entry.Value.point >= data.Points)
					gone.Add(entry.Key);
			}
			foreach (long key in gone)
				this.points.Remove(key);
		}

		public void Clear()
		{
			this.points.Clear();
			if (this.ambient != null)
				this.ambient.Repaint(RepaintFlags.Invalidate);
		}

		public IEnumerator GetEnumerator()
		{
			return this.points.Values.GetEnumerator();
		}

		void IDisposable.Dispose()
		{
			foreach (PointAttributes attributes in this.points.Values)
			{
				IDisposable disposable = attributes as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}
		}

		#region IListPersist

		int IListPersist.GetIndexes(out string[] indexesNames)
		{
			indexesNames = new string[] { "Series", "Point" };
			return 2;
		}

		void IListPersist.EnumeratedItemToIndex(object enumeratedItem, out int[] index, out object item)
		{
			PointAttributes attributes = (PointAttributes)enumeratedItem;
			index = new int[] { attributes.Series, attributes.point };
			item = attributes;
		}

		object IListPersist.ItemFromIndex(int[] index)
		{
			return this[index[0], index[1]];
		}

		void IListPersist.SetItem(int[] index, object item)
		{
			PointAttributes attributes = (PointAttributes)item;
			attributes.Series = index[0];
			attributes.point = index[1];
			attributes.owner = this;
			attributes.SetAmbient(this.ambient);
			// Replaces any entry at that key. SetAmbient also resolves the axes that were loaded
			// as places.
			this.points[Key(index[0], index[1])] = attributes;
		}

		#endregion
	}
}
