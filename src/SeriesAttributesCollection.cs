using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Data;

namespace DravoTec.WinForms
{
	// The per-series attributes of a chart (Chart.Series), one per data series, kept in painting order.
	public sealed class SeriesAttributesCollection : Collection<SeriesAttributes>, IDisposable, IRequiresAmbient, ILegendBoxItemCollection, ILabelCollection, ILegendItemCollection
	{
		// The series are listed in the legend unless the gallery lists points (one series, each bar in its colour) or lists itself.
		bool ILegendItemCollection.ShowInLegend
		{
			get
			{
				// Without an ambient, no series are listed.
				if (this.ambient == null)
					return false;
				ScaleInfoBase scaleInfo = this.ambient.ScaleInfo;
				return (scaleInfo.m_dwTypeProp & (GalleryProp.CustomLegend | GalleryProp.OneSeries)) == 0 && !scaleInfo.IsFlag(AttributesFlags.EachBar);
			}
		}

		bool ILegendItemCollection.HasKeyLegends
		{
			get { return false; }
		}

		IEnumerable<ILegendItem> ILegendItemCollection.GetItems(bool reverse, bool textOnly, bool includeHidden)
		{
			for (int i = 0; i < this.Count; i++)
			{
				// reverse walks from the last series to the first.
				SeriesAttributes series = this[reverse ? this.Count - 1 - i : i];
				if ((includeHidden || series.Visible) && (!textOnly || !string.IsNullOrEmpty(series.Text)))
					yield return series;
			}
		}

		System.Drawing.Size ILegendItemCollection.GetTextExtent(SysaVo.WinForms.Internal.IGraphicsEx gx, System.Drawing.Font font, out bool fixedWidth, out System.Drawing.Size keySize)
		{
			bool rotated;
			fixedWidth = false;
			keySize = System.Drawing.Size.Empty;
			// The result is the widest and the tallest series text, measured as multiline text,
			// with no key size.
			return ((ILabelCollection)this).GetTextExtent(gx, font, true, out rotated);
		}

		bool ILegendItemCollection.GetHighlightArgs(Chart chart, int index, DravoTec.WinForms.Internal.Highlight.HighlightEventArgs args)
		{
			// Point -1 makes the resolver cover the whole series.
			args.Resolver = new DravoTec.WinForms.Internal.Highlight.SeriesPointResolver(chart, index, -1);
			args.Mode |= DravoTec.WinForms.Internal.Highlight.HighlightModes.Immediate;
			return true;
		}

		// The series legends: the text of each series.
		string ILabelCollection.this[int index]
		{
			get { return this[index].Text; }
			set { this[index].Text = value; }
		}

		int ILabelCollection.CountNotEmpty
		{
			get
			{
				int count = 0;
				foreach (SeriesAttributes series in this)
				{
					if (!string.IsNullOrEmpty(series.Text))
						count++;
				}
				return count;
			}
		}

		bool ILabelCollection.IsEmpty
		{
			get { return ((ILabelCollection)this).CountNotEmpty == 0; }
		}

		System.Drawing.Size ILabelCollection.GetTextExtent(SysaVo.WinForms.Internal.IGraphicsEx graphics, System.Drawing.Font font, bool multiline, out bool rotated)
		{
			System.Drawing.Size extent = System.Drawing.Size.Empty;
			rotated = false;
			foreach (SeriesAttributes series in this)
			{
				string text = series.Text;
				if (string.IsNullOrEmpty(text))
					continue;
				if (!multiline)
					text = text.Replace('\n', ' ');
				System.Drawing.Size size = System.Drawing.Size.Ceiling(graphics.MeasureString(text, font, 0, false));
				// Width and height may come from different texts.
				extent.Width = Math.Max(extent.Width, size.Width);
				extent.Height = Math.Max(extent.Height, size.Height);
			}
			return extent;
		}

		private IAmbient ambient;

		internal SeriesAttributesCollection(IAmbient ambient)
		{
			this.ambient = ambient;
		}

		void IRequiresAmbient.SetAmbient(IAmbient ambient)
		{
			this.ambient = ambient;
			foreach (SeriesAttributes series in this)
				series.SetAmbient(ambient);
		}

		protected override void InsertItem(int index, SeriesAttributes item)
		{
			base.InsertItem(index, item);
			this.Prepare(item, index);
		}

		protected override void SetItem(int index, SeriesAttributes item)
		{
			base.SetItem(index, item);
			this.Prepare(item, index);
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			this.Repaint(RepaintFlags.Invalidate | RepaintFlags.RecalcLayout);
		}

		private void Prepare(SeriesAttributes item, int index)
		{
			item.SetAmbient(this.ambient);
			// Only negative values are filled in, so a series moved within the collection keeps
			// its data index and original position.
			if (item.Series < 0)
				item.Series = index;
			if (item.OriginalPosition < 0)
				item.OriginalPosition = index;
			this.Repaint(RepaintFlags.Invalidate | RepaintFlags.RecalcLayout);
		}

		private void Repaint(RepaintFlags flags)
		{
			if (this.ambient != null)
				this.ambient.Repaint(flags);
		}

		void IDisposable.Dispose()
		{
			foreach (SeriesAttributes series in this)
			{
				IDisposable disposable = series as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}
		}

		// The series at the index, or null when there is none.
		internal SeriesAttributes FindSeries(int index)
		{
			if (index < 0 || index >= this.Count)
				return null;
			return this[index];
		}

		// Makes sure there is a series for each data series.
		internal void AddMissingSeries(IData data)
		{
			if (data == null)
				return;
			for (int i = this.Count; i < data.Series; i++)
				this.Items.Add(this.NewSeries(i));
		}

		// An attribute was set on all series: no series keeps its own value.
		internal void RemoveAttribute(AttributeCode attributeCode)
		{
			foreach (SeriesAttributes series in this)
				series.RemoveAttribute(attributeCode);
		}

		// Adds the series the data has and drops the ones it no longer has; data with no series (its points given
		// first, or emptied by a read) keeps them, as a template read before the data left them.
		internal void SyncWithData(IData data)
		{
			if (data == null)
				return;
			this.AddMissingSeries(data);
			while (this.Count > data.Series && data.Series > 0)
				this.Items.RemoveAt(this.Count - 1);
		}

		// A data series was removed: its attributes go and the following series move down one index.
		internal void RemoveSeries(int series)
		{
			if (series < 0 || series >= this.Count)
				return;
			// Items bypasses RemoveItem, so the single repaint comes after the indexes are
			// shifted.
			this.Items.RemoveAt(series);
			for (int i = 0; i < this.Count; i++)
			{
				// Matched by Series, not position: removing data series 1 of 0, 1, 2 leaves 0 and
				// 1.
				if (this[i].Series > series)
					this[i].Series--;
				if (this[i].OriginalPosition > series)
					this[i].OriginalPosition--;
			}
			this.Repaint(RepaintFlags.Invalidate | RepaintFlags.RecalcLayout);
		}

		// A data series was inserted: the following series move up one index and the new one has no attribute of its own.
		internal void InsertSeries(int series)
		{
			for (int i = 0; i < this.Count; i++)
			{
				// ">=" also moves the series at the index. Inserting at 1 turns 1 and 2 into 2 and
				// 3, and the new series is 1, inserted at list position series.
				if (this[i].Series >= series)
					this[i].Series++;
				if (this[i].OriginalPosition >= series)
					this[i].OriginalPosition++;
			}
			this.Items.Insert(series, this.NewSeries(series));
			this.Repaint(RepaintFlags.Invalidate | RepaintFlags.RecalcLayout);
		}

		internal void ClearCaches()
		{
			foreach (SeriesAttributes series in this)
				series.Calculator.Reset();
		}

		// With pivoting, the series repeat the same fields once per pivot group: the number of distinct bound
		// fields. Zero when the series are not bound or every series has its own field.
		internal int GetTopLevelCount()
		{
			List<DataField> fields = new List<DataField>();
			int bound = 0;
			foreach (SeriesAttributes series in this)
			{
				if (!series.HasBindings || series.Bindings.Y == null)
					continue;
				bound++;
				if (!fields.Contains(series.Bindings.Y))
					fields.Add(series.Bindings.Y);
			}
			// Six series bound to Y fields A, B, A, B, A, B give two distinct fields, so 2. Three
			// series bound to A, B, C give 3, which equals bound, so 0.
			if (fields.Count == 0 || fields.Count == bound)
				return 0;
			return fields.Count;
		}

		// The number of pivot groups.
		internal int GetPivotGroupCount()
		{
			int topLevel = this.GetTopLevelCount();
			// Integer division over all series, unbound ones included: 6 / 2 = 3 groups.
			return topLevel == 0 ? 0 : this.Count / topLevel;
		}

		private SeriesAttributes NewSeries(int index)
		{
			SeriesAttributes series = new SeriesAttributes(this.ambient, index);
			return series;
		}
	}
}
