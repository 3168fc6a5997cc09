/*
 * Holds the chart's Y, X and YFrom arrays with their shared series and point counts, and reports
 * size, value and scale changes to the ambient chart. While updateLevel is above zero those
 * reports are held back, and ResumeUpdate sends them. Until the user writes or resizes data,
 * RandomIfNeeded fills generated or file-based sample data, and the first user change
 * (TakeUserData) discards it. Compaction builds a second DataValues grouped by an interval, hands
 * it to the ambient with SetData, and rebuilds it in CommitChanges whenever values change. Save
 * and Load persist only user data, never the sample data.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The chart data (Chart.Data): series and point counts, Y, X and "from" values,
	// the random sample data shown until real data is given, and compaction by a DataUnit.
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class DataValues : IDataEx, IRequiresAmbient, IPersistable
	{
		private const int DefaultRandomSeries = 3;
		private const int DefaultRandomPoints = 10;
		/// <summary>
		/// Three months; GroupKey and GroupX treat Month, this and Year as calendar intervals
		/// rather than fixed spans.
		/// </summary>
		private const double Quarter = 3 * DataUnit.Month;

		private IDataAmbient ambient;
		private readonly DataArray y;
		private readonly DataArray x;
		private readonly DataArray yFrom;
		private int series;
		private int points;
		/// <summary>
		/// Nesting depth of SuspendUpdate and BeginFill; while it is above zero, the three changed
		/// flags below collect notifications for ResumeUpdate.
		/// </summary>
		private int updateLevel;
		private bool valuesChanged;
		private bool sizeChanged;
		private bool scaleChanged;
		private bool interpolateHidden;
		private DataUnit compactedBy;
		private DataValues compactedData;
		private string randomDataFile;
		private int randomSeries = DefaultRandomSeries;
		private int randomPoints = DefaultRandomPoints;
		/// <summary>
		/// True once data came from the user or from a non-random fill; while it is set, no random
		/// sample data is filled in.
		/// </summary>
		private bool hasUserData;
		/// <summary>
		/// True while the arrays hold random sample data, which TakeUserData clears before the
		/// first user change.
		/// </summary>
		private bool randomActive;
		private bool randomDirty = true;
		/// <summary>
		/// Above zero during a DataSourceSettings fill, so writes made by the fill do not count as
		/// user data in TakeUserData.
		/// </summary>
		private int filling;
		private RealTimeSettings realTime;

		public DataValues() : this(null)
		{
		}

		public DataValues(IDataAmbient ambient)
		{
			this.ambient = ambient;
			this.y = new DataArray(this, false);
			this.x = new DataArray(this, true);
			this.yFrom = new DataArray(this, false);
		}

		#region Public properties

		[Browsable(false)]
		public IDataAmbient Ambient
		{
			get { return this.ambient; }
		}

		// The Y value of a point.
		public double this[int series, int point]
		{
			get { return ((IDataElement)this.y)[series, point]; }
			set { ((IDataElement)this.y)[series, point] = value; }
		}

		public DataArray Y
		{
			get { return this.y; }
		}

		public DataArray X
		{
			get { return this.x; }
		}

		public DataArray YFrom
		{
			get { return this.yFrom; }
		}

		public int Series
		{
			get { return this.series; }
			set
			{
				// Random sample data is dropped first, so setting Series resizes only the user's
				// own data.
				this.TakeUserData();
				this.Resize(value, this.points);
			}
		}

		public int Points
		{
			get { return this.points; }
			set
			{
				this.TakeUserData();
				int before = this.points;
				this.Resize(this.series, value);
				// The real-time buffer depends on the point count, so it is reset only when the
				// count actually changes.
				if (this.realTime != null && value != before)
					this.realTime.ResetBufferState();
			}
		}

		// Hidden values are joined over by the line galleries instead of breaking the line.
		[DefaultValue(false)]
		public bool InterpolateHidden
		{
			get { return this.interpolateHidden; }
			set
			{
				this.interpolateHidden = value;
				this.Repaint(RepaintFlags.Invalidate);
			}
		}

		public bool Compacted
		{
			get { return this.compactedData != null; }
		}

		// The interval the data is compacted by (Hidden when not compacted).
		public DataUnit CompactedBy
		{
			get { return this.compactedBy ?? new DataUnit(); }
			set
			{
				// Null, Hidden, zero or negative intervals all undo compaction instead of
				// grouping.
				if (value == null || value.IsHidden || (double)value <= 0)
					this.UndoCompact();
				else
					this.Compact(value);
			}
		}

		[Browsable(false)]
		public string RandomDataFile
		{
			get { return this.randomDataFile; }
			set
			{
				this.randomDataFile = value;
				this.randomDirty = true;
				// Without user data the new file is shown right away; otherwise randomDirty only
				// marks it for a later refill.
				if (this.ambient != null && !this.hasUserData)
					((IDataEx)this).RandomIfNeeded(true);
			}
		}

		#endregion

		#region Public methods

		public void Clear()
		{
			this.TakeUserData();
			this.y.Clear();
			this.x.Clear();
			this.yFrom.Clear();
			this.series = 0;
			this.points = 0;
			this.OnSizeChanged();
		}

		public void RemoveSeries(int series)
		{
			if (series < 0 || series >= this.series)
			{
				// attributes kept beyond the data's series (a template's, or data emptied by a read) go as well
				if (this.ambient != null)
					this.ambient.RemoveSeriesAttributes(series);
				return;
			}
			this.y.RemoveSeries(series);
			// A shared X array holds one series for all series, so it loses nothing here.
			if (!this.x.Shared)
				this.x.RemoveSeries(series);
			this.yFrom.RemoveSeries(series);
			this.series--;
			if (this.ambient != null)
				this.ambient.RemoveSeriesAttributes(series);
			this.OnSizeChanged();
		}

		// Groups the points by the given interval of their X values (calendar months, quarters and years for
		// Month, 3 Months and Year, the point index when there are no X values) and shows the compacted data.
		public void Compact(DataUnit interval)
		{
			// compactedBy must be set before Compact() runs, because Compact() reads its interval
			// from that field.
			this.compactedBy = interval;
			this.compactedData = this.Compact();
			if (this.ambient != null)
			{
				this.ambient.SetData(this.compactedData);
				this.ambient.ResetAxesScale();
				// The compacted copy can have fewer points, so the margins, the scale and the
				// layout are all recomputed.
				this.Repaint(RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin | RepaintFlags.BottomMargin | RepaintFlags.RecalcScale | RepaintFlags.RecalcLayout | RepaintFlags.Invalidate);
			}
		}

		// Returns a copy of the data compacted by CompactedBy (a plain copy when not compacted).
		public DataValues Compact()
		{
			// The copy is built with no ambient, so its resizes and writes notify nobody, and
			// hasUserData keeps it from ever filling random data.
			DataValues result = new DataValues(null);
			result.hasUserData = true;
			// An interval of 0 makes GetGroups put each point in its own group, so the copy
			// matches the original point for point.
			double interval = this.compactedBy == null ? 0 : (double)this.compactedBy;
			int[] groupStart = this.GetGroups(interval);
			int groups = groupStart.Length;
			result.Resize(this.series, groups);
			result.y.CompactFormula = this.y.CompactFormula;
			result.yFrom.CompactFormula = this.yFrom.CompactFormula;
			for (int g = 0; g < groups; g++)
			{
				int first = groupStart[g];
				// A group runs up to the point before the next group's start, and the last group
				// runs to the final point. Example: starts {0, 3, 7} with 10 points give groups
				// 0–2, 3–6 and 7–9.
				int last = g + 1 < groups ? groupStart[g + 1] - 1 : this.points - 1;
				for (int s = 0; s < this.series; s++)
				{
					result.y[s, g] = this.CompactValue(this.y, s, first, last);
					if (this.yFrom.HasData)
						result.yFrom[s, g] = this.CompactValue(this.yFrom, s, first, last);
				}
				if (this.x.HasData)
				{
					// A shared X array has a single series of X values.
					int xSeries = this.x.Shared ? 1 : this.series;
					for (int s = 0; s < xSeries; s++)
						result.x[s, g] = this.GroupX(s, first, interval);
				}
			}
			// The ambient is attached only after filling, so it receives no notifications from the
			// build.
			result.ambient = this.ambient;
			return result;
		}

		public void UndoCompact()
		{
			// Notification happens only when there was compacted data, so undoing on an
			// uncompacted chart repaints nothing.
			bool wasCompacted = this.compactedData != null;
			this.compactedBy = null;
			this.compactedData = null;
			if (wasCompacted && this.ambient != null)
			{
				this.ambient.SetData(this);
				this.ambient.ResetAxesScale();
				this.Repaint(RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin | RepaintFlags.BottomMargin | RepaintFlags.RecalcScale | RepaintFlags.RecalcLayout | RepaintFlags.Invalidate);
			}
		}

		/// <summary>
		/// Designer serialization finds ShouldSerialize methods by property name; CompactedBy is
		/// written only while the data is compacted.
		/// </summary>
		public bool ShouldSerializeCompactedBy()
		{
			return this.compactedData != null;
		}

		// Writes the values as text, one point a line, series separated by tabs.
		public void Write(Stream stream, Encoding encoding, bool exportXValues)
		{
			// The writer is flushed but not disposed, so the caller's stream stays open after the
			// call.
			StreamWriter writer = new StreamWriter(stream, encoding);
			// X columns are written only when they are asked for and X values exist.
			bool writeX = exportXValues && this.x.HasData;
			// the first line names the columns, as TextProvider reads them back
			StringBuilder header = new StringBuilder();
			for (int s = 0; s < this.series; s++)
			{
				if (s > 0)
					header.Append('\t');
				if (writeX)
					header.Append("X").Append(s + 1).Append('\t');
				// With X values and two series, the header reads X1, Series1, X2, Series2,
				// separated by tabs.
				header.Append("Series").Append(s + 1);
			}
			writer.WriteLine(header.ToString());
			for (int p = 0; p < this.points; p++)
			{
				StringBuilder line = new StringBuilder();
				for (int s = 0; s < this.series; s++)
				{
					if (s > 0)
						line.Append('\t');
					if (writeX)
					{
						line.Append(FormatValue(((IDataElement)this.x)[s, p]));
						line.Append('\t');
					}
					// Hidden values become empty cells and other values use the invariant culture,
					// so the text is the same on any locale.
					line.Append(FormatValue(((IDataElement)this.y)[s, p]));
				}
				writer.WriteLine(line.ToString());
			}
			writer.Flush();
		}

		public override string ToString()
		{
			return "Data";
		}

		#endregion

		#region Internal

		// Sets the size of the random sample data (0 keeps the current size) and shows it again.
		internal void SetRandom(int series, int points, bool reset)
		{
			// reset restores the default size of 3 series by 10 points and drops user data, so
			// random data can show again.
			if (reset)
			{
				this.hasUserData = false;
				this.randomSeries = DefaultRandomSeries;
				this.randomPoints = DefaultRandomPoints;
			}
			// Zero or negative sizes leave the current random size unchanged.
			if (series > 0)
				this.randomSeries = series;
			if (points > 0)
				this.randomPoints = points;
			this.randomDirty = true;
			if (this.ambient != null && !this.hasUserData)
				((IDataEx)this).RandomIfNeeded(true);
		}

		internal RealTimeSettings RealTime
		{
			get
			{
				// Created on first use; the point-index mappings below treat a null realTime as no
				// buffering.
				if (this.realTime == null)
					this.realTime = new RealTimeSettings(this);
				return this.realTime;
			}
		}

		// DataSourceSettings fills the values between BeginFill and EndFill.
		internal void BeginFill()
		{
			this.filling++;
			// A fill also counts as a suspension, which EndFill's ResumeUpdate balances, so
			// BeginFill and EndFill must come in pairs.
			this.updateLevel++;
		}

		internal void EndFill(bool random)
		{
			this.filling--;
			// A random fill marks the sample data as current; any other fill makes the data the
			// user's.
			if (random)
			{
				this.randomActive = true;
				this.randomDirty = false;
			}
			else
			{
				this.hasUserData = true;
				this.randomActive = false;
			}
			this.valuesChanged = true;
			this.ResumeUpdate();
		}

		#endregion

		#region Private

		private void TakeUserData()
		{
			// Writes made during a fill, and every call after the first user change, leave the
			// data alone.
			if (this.filling > 0 || this.hasUserData)
				return;
			this.hasUserData = true;
			if (this.randomActive)
			{
				this.randomActive = false;
				this.y.Clear();
				this.x.Clear();
				this.yFrom.Clear();
				this.series = 0;
				this.points = 0;
			}
		}

		private void Resize(int series, int points)
		{
			if (series < 0 || points < 0)
				throw new ArgumentOutOfRangeException(series < 0 ? "series" : "points");
			// An unchanged size returns without notifying.
			if (series == this.series && points == this.points)
				return;
			this.series = series;
			this.points = points;
			// A zero count on either side empties all three arrays rather than keeping zero-sized
			// storage.
			if (series == 0 || points == 0)
			{
				this.y.Clear();
				this.x.Clear();
				this.yFrom.Clear();
			}
			else
			{
				this.y.SetSize(series, points, true);
				// X and YFrom are sized only once they hold data; Y is always sized.
				if (this.x.HasData)
					this.x.SetSize(series, points, true);
				if (this.yFrom.HasData)
					this.yFrom.SetSize(series, points, true);
			}
			this.OnSizeChanged();
		}

		private void OnSizeChanged()
		{
			this.sizeChanged = true;
			this.valuesChanged = true;
			// While updates are suspended or no ambient is set, sizeChanged stays true for
			// ResumeUpdate to report.
			if (this.updateLevel > 0 || this.ambient == null)
				return;
			this.sizeChanged = false;
			this.ambient.DataSizeChanged(this);
		}

		private void Repaint(RepaintFlags flags)
		{
			if (this.ambient != null)
				this.ambient.Repaint(flags);
		}

		// The first point of each group of the compaction.
		private int[] GetGroups(double interval)
		{
			System.Collections.Generic.List<int> starts = new System.Collections.Generic.List<int>();
			double lastKey = double.NaN;
			for (int p = 0; p < this.points; p++)
			{
				double key = this.GroupKey(p, interval);
				// NaN never equals NaN, so each point with a hidden X value starts a new group,
				// and so does the point after it.
				if (p == 0 || key != lastKey)
					starts.Add(p);
				lastKey = key;
			}
			return starts.ToArray();
		}

		private double GroupKey(int point, double interval)
		{
			// With no interval, every point has its own key and forms its own group.
			if (interval <= 0)
				return point;
			// Without X values the point index is grouped: an interval of 5 puts points 0–4 in
			// group 0 and points 5–9 in group 1.
			if (!this.x.HasData)
				return Math.Floor(point / interval);
			// Only the first series' X values decide the groups, even when X is not shared.
			double value = ((IDataElement)this.x)[0, point];
			if (DataUnit.IsValueHidden(value))
				return double.NaN;
			if (interval == DataUnit.Month || interval == Quarter || interval == DataUnit.Year)
			{
				DateTime date = DataUnit.DoubleToDate(value);
				// Months are counted from year zero and divided by the interval in months. Quarter
				// example: May 2020 gives floor((24240 + 4) / 3) = 8081, as do April and June,
				// while July gives 8082.
				return interval == DataUnit.Year ? date.Year : Math.Floor((date.Year * 12 + date.Month - 1) / (interval / DataUnit.Month));
			}
			// Other intervals sort the X value into fixed-size bins.
			return Math.Floor(value / interval);
		}

		private double GroupX(int series, int first, double interval)
		{
			double value = ((IDataElement)this.x)[series, first];
			if (interval == DataUnit.Month || interval == Quarter || interval == DataUnit.Year)
			{
				DateTime date = DataUnit.DoubleToDate(value);
				// A quarter's label date moves to its first month: May gives 5 - (4 % 3) = 4,
				// which is April.
				int month = interval == Quarter ? date.Month - (date.Month - 1) % 3 : date.Month;
				date = interval == DataUnit.Year ? new DateTime(date.Year, 1, 1) : new DateTime(date.Year, month, 1);
				return DataUnit.DateToDouble(date);
			}
			// For non-calendar intervals, the group's label is the X value of its first point.
			return value;
		}

		private double CompactValue(DataArray array, int series, int first, int last)
		{
			// Arrays without their own formula fall back to CompactFormulas.Last.
			CompactFormulaHandler formula = array.CompactFormula ?? CompactFormulas.Last;
			return formula(array, series, first, last);
		}

		private static string FormatValue(double value)
		{
			return DataUnit.IsValueHidden(value) ? string.Empty : value.ToString(CultureInfo.InvariantCulture);
		}

		private static double Total(double value, ref double total, ref double min, ref double max)
		{
			// Hidden values add nothing to the total and do not change min or max.
			if (DataUnit.IsValueHidden(value))
				return total;
			// min and max start as Hidden, so the first visible value sets both of them.
			if (DataUnit.IsValueHidden(min) || value < min)
				min = value;
			if (DataUnit.IsValueHidden(max) || value > max)
				max = value;
			total += value;
			return total;
		}

		#endregion

		#region IData / IDataEx

		IDataElement IData.Y
		{
			get { return this.y; }
		}

		IDataElement IData.X
		{
			get { return this.x; }
		}

		IDataElement IData.YFrom
		{
			get { return this.yFrom; }
		}

		public double GetSeriesTotal(int series, out double min, out double max)
		{
			double total = 0;
			// With no Y data or no visible values, min and max stay Hidden and the total is 0.
			min = max = DataUnit.Hidden;
			if (!this.y.HasData)
				return total;
			for (int p = 0; p < this.points; p++)
				Total(((IDataElement)this.y)[series, p], ref total, ref min, ref max);
			return total;
		}

		public double GetPointTotal(int point, out double min, out double max)
		{
			double total = 0;
			min = max = DataUnit.Hidden;
			if (!this.y.HasData)
				return total;
			for (int s = 0; s < this.series; s++)
				Total(((IDataElement)this.y)[s, point], ref total, ref min, ref max);
			return total;
		}

		public ILabelCollection GetSeriesLegend()
		{
			return this.ambient == null ? null : this.ambient.GetSeriesLegend(this);
		}

		public ILabelCollection GetValuesLegend(bool keyLabels)
		{
			return this.ambient == null ? null : this.ambient.GetValuesLegend(this, keyLabels);
		}

		// Logical point (as the chart shows it) to its place in the arrays (they turn in real-time loops).
		public int GetPointIndex(int point)
		{
			if (this.realTime == null || this.realTime.BufferSize == 0)
				return point;
			// Turns a logical index into a buffer slot; whether the mode is Loop is passed on so
			// the buffer can wrap.
			return this.realTime.ToBufferIndex(point, this.realTime.Mode == RealTimeMode.Loop);
		}

		public int GetPointIndexFromOffset(int point)
		{
			if (this.realTime == null || !this.realTime.AddingValues)
				return point;
			// Points are mapped only while real-time values are being added; otherwise the index
			// comes back unchanged.
			return this.realTime.MapIndex(point);
		}

		public int GetIndexFromPoint(int index)
		{
			if (this.realTime == null || this.realTime.BufferSize == 0)
				return index;
			int logical = this.realTime.ToLogicalIndex(index, this.realTime.Mode == RealTimeMode.Loop);
			// A negative logical index is wrapped by adding the buffer size.
			return logical < 0 ? logical + this.realTime.BufferSize : logical;
		}

		IData IDataEx.CompactedData
		{
			get { return this.compactedData; }
		}

		int IDataEx.RealTimeHeadPosition
		{
			get { return this.realTime == null ? 0 : this.realTime.BufferHead; }
		}

		int IDataEx.RealTimeDataOffset
		{
			get { return this.realTime == null ? 0 : this.realTime.DataOffset; }
		}

		int IDataEx.RealTimeLabelOffset
		{
			get { return this.realTime == null ? 0 : this.realTime.LabelOffset; }
		}

		// A value is being written at (series, point): grow the arrays to hold it.
		void IDataEx.AdjustSize(IDataElement element, int series, int point)
		{
			this.TakeUserData();
			// The size only grows: with 2 series by 5 points, writing at (3, 1) gives 4 series by
			// 5 points.
			int newSeries = Math.Max(this.series, series + 1);
			int newPoints = Math.Max(this.points, point + 1);
			if (newSeries != this.series || newPoints != this.points)
				this.Resize(newSeries, newPoints);
			DataArray array = (DataArray)element;
			// The array being written is sized when it has no data yet, and X is always sized
			// again, because Resize skips X until it holds data.
			if (!array.HasData || array == this.x)
				array.SetSize(this.series, this.points, true);
			this.valuesChanged = true;
			// new values: the scale, the studies and the conditions are computed again at the next paint
			if (this.updateLevel == 0 && this.ambient != null)
				this.ambient.Repaint(RepaintFlags.RecalcScale | RepaintFlags.Invalidate);
		}

		void IDataEx.ScaleChanged()
		{
			// Same deferral as OnSizeChanged: while updates are suspended, the axes are reset
			// later in ResumeUpdate.
			this.scaleChanged = true;
			if (this.updateLevel > 0 || this.ambient == null)
				return;
			this.scaleChanged = false;
			this.ambient.ResetAxesScale();
		}

		void IDataEx.ShiftData(int offset)
		{
			this.y.ShiftData(offset);
			if (this.x.HasData)
				this.x.ShiftData(offset);
			if (this.yFrom.HasData)
				this.yFrom.ShiftData(offset);
		}

		public void SuspendUpdate()
		{
			this.updateLevel++;
		}

		public void ResumeUpdate()
		{
			// Extra calls never push the level below zero.
			if (this.updateLevel > 0)
				this.updateLevel--;
			if (this.updateLevel > 0 || this.ambient == null)
				return;
			// Only the outermost ResumeUpdate sends the collected notifications, and it then
			// always invalidates.
			if (this.sizeChanged)
			{
				this.sizeChanged = false;
				this.ambient.DataSizeChanged(this);
			}
			if (this.scaleChanged || this.valuesChanged)
			{
				this.scaleChanged = false;
				this.ambient.ResetAxesScale();
			}
			this.ambient.Repaint(RepaintFlags.Invalidate);
		}

		// Tells the chart about the values changed since the last paint.
		bool IDataEx.CommitChanges()
		{
			if (!this.valuesChanged)
				return false;
			this.valuesChanged = false;
			if (this.compactedData != null && this.ambient != null)
			{
				// The compacted copy is rebuilt from the changed values, so the compacted view
				// follows them.
				this.compactedData = this.Compact();
				this.ambient.SetData(this.compactedData);
			}
			if (this.ambient != null)
				this.ambient.DataChanged(this);
			return true;
		}

		// Fills the random sample data while the chart has no data of its own.
		bool IDataEx.RandomIfNeeded(bool dataBind)
		{
			if (this.hasUserData || this.ambient == null)
				return false;
			// Random data that is already current is kept unless a data bind forces a refill.
			if (this.randomActive && !this.randomDirty && !dataBind)
				return false;
			// An empty file name generates randomSeries by randomPoints values; otherwise the file
			// is read.
			IDataProvider provider = string.IsNullOrEmpty(this.randomDataFile) ?
				new RandomDataProvider(this.ambient, this.randomSeries, this.randomPoints, null) : ReadFile(this.randomDataFile);
			this.ambient.ReadFromDataProvider(provider);
			this.randomActive = true;
			this.randomDirty = false;
			return true;
		}

		// The sample data of a tab separated text file (RandomData.File).
		private static IDataProvider ReadFile(string path)
		{
			// The reader is closed as soon as the TextProvider constructor returns.
			using (StreamReader reader = new StreamReader(path))
				return new TextProvider(reader);
		}

		public void RecalculateScale()
		{
			if (this.ambient != null)
				this.ambient.AdjustAxesScale();
		}

		void IDataEx.ReorderSeries(int[] order)
		{
			this.y.ReorderSeries(order);
			// All three arrays take the same order, so the series stay aligned across Y, X and
			// YFrom.
			this.x.ReorderSeries(order);
			this.yFrom.ReorderSeries(order);
		}

		#endregion

		#region IRequiresAmbient / IPersistable

		void IRequiresAmbient.SetAmbient(IAmbient ambient)
		{
			// An ambient that is not an IDataAmbient leaves the data detached, with a null
			// ambient.
			this.ambient = ambient as IDataAmbient;
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			// Sample data is saved as 0 by 0 with no arrays, so Load shows random data again.
			writer.Write("Series", this.hasUserData ? this.series : 0);
			writer.Write("Points", this.hasUserData ? this.points : 0);
			if (!this.hasUserData || this.series == 0 || this.points == 0)
				return;
			writer.WriteObject("Y", this.y, typeof(DataArray));
			if (this.x.HasData)
				writer.WriteObject("X", this.x, typeof(DataArray));
			if (this.yFrom.HasData)
				writer.WriteObject("YFrom", this.yFrom, typeof(DataArray));
			if (this.compactedData != null)
				writer.Write("CompactedBy", (double)this.compactedBy);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			int series = 0;
			int points = 0;
			bool read;
			reader.Read("Series", ref series);
			reader.Read("Points", ref points);
			// Clear runs TakeUserData, which sets hasUserData; the empty case below sets it back
			// to false.
			this.Clear();
			// compacted as the state read was (undo of a compaction, redo of it)
			this.compactedBy = null;
			this.compactedData = null;
			// An empty saved state goes back to random sample data, marked dirty so that it is
			// generated again.
			if (series == 0 || points == 0)
			{
				this.hasUserData = false;
				this.randomDirty = true;
				return;
			}
			// The series and point counts are set before the arrays are read into.
			this.Resize(series, points);
			reader.ReadObject("Y", this.y, typeof(DataArray), out read);
			reader.ReadObject("X", this.x, typeof(DataArray), out read);
			reader.ReadObject("YFrom", this.yFrom, typeof(DataArray), out read);
			double compacted = 0;
			if (reader.Read("CompactedBy", ref compacted) && compacted > 0)
			{
				// The double converts to a DataUnit, and the compacted copy is rebuilt from the
				// values just read.
				this.compactedBy = compacted;
				this.compactedData = this.Compact();
			}
		}

		#endregion
	}
}
