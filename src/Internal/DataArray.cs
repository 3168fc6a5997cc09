using System;

using DravoTec.WinForms.Compatibility;

namespace DravoTec.WinForms.Internal
{
    /// <summary>
    /// <b>DataArray</b> represents an array of datapoints.
    /// </summary>
    /// <exclude />
    public class DataArray : IDataElementEx, IDataElement, IDataArray, SysaVo.WinForms.Internal.IPersistable
    {
        private IDataEx data;
        private DataSeries[] seriesArray;
        private CompactFormulaHandler compactFormula;
        private int allocatedSeries;
        private int allocatedPoints;
        private bool shared;

        void SysaVo.WinForms.Internal.IPersistable.Save(SysaVo.WinForms.Internal.IPersistWriter writer)
        {
            Save(writer);
        }

        /// <summary>
        /// To persist.
        /// </summary>
        [System.CLSCompliant(false)]
        protected virtual void Save(SysaVo.WinForms.Internal.IPersistWriter writer)
        {
            SysaVo.WinForms.Internal.IPersistWriter persistWriter = writer;
            System.Int32 style = (System.Int32)((SysaVo.WinForms.Internal.IPersistBase)persistWriter).Style;
            writer.Write("Shared", shared);
            WriteSeries(writer);
        }

        void SysaVo.WinForms.Internal.IPersistable.Load(SysaVo.WinForms.Internal.IPersistReader reader)
        {
            Load(reader);
        }

        /// <summary>
        /// To restore persistent data.
        /// </summary>
        [System.CLSCompliant(false)]
        protected virtual void Load(SysaVo.WinForms.Internal.IPersistReader reader)
        {
            SysaVo.WinForms.Internal.IPersistReader persistReader = reader;
            System.Int32 style = (System.Int32)((SysaVo.WinForms.Internal.IPersistBase)persistReader).Style;
            // Only when bit 0 of the style is clear does a missing "Shared" entry reset the flag.
            // Otherwise the current value is kept.
            System.Boolean flag2 = ((style & 1) == 0);
            System.Boolean flag3 = false;
            System.Boolean flag4 = reader.Read("Shared", ref flag3);
            if ((flag4))
            {
                shared = flag3;
            }
            else if (flag2)
            {
                shared = false;
            }
            ReadSeries(reader);
        }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref='DravoTec.WinForms.Internal.DataArray'/> class with default settings.</para>
        /// </summary>
        /// <remarks>
        /// <para>
        /// When the data array has changed, it fires an event. Since the array is shared amongst all IDataElement, each IDataElement needs
        /// to listen to this <see cref='System.EventHandler'/> event.
        /// </para>
        /// </remarks>
        public DataArray() : this(null, false)
        {
        }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref='DravoTec.WinForms.Internal.DataArray'/> class with reference to an IDataEx object.</para>
        /// </summary>
        protected internal DataArray(IDataEx data, bool isXValue)
        {
            this.compactFormula = CompactFormulas.Last;
            this.data = data;
            // The second argument only sets the initial shared state.
            this.shared = isXValue;
        }

        private void WriteSeries(SysaVo.WinForms.Internal.IPersistWriter writer)
        {
            // Written as the count followed by each series. ReadSeries reads them back in this
            // same order.
            System.Int32 length = (seriesArray != null) ? seriesArray.Length : 0;
            writer.Write(null, length);

            for (System.Int32 j = 0; j < length; j++)
            {
                seriesArray[j].WriteState(writer);
            }
        }

        private void ReadSeries(SysaVo.WinForms.Internal.IPersistReader reader)
        {
            System.Int32 length = 0;
            reader.Read(null, ref length);

            if (length > 0)
            {
                System.Int32 i;
                DataSeries[] temp = new DataSeries[length];
                for (i = 0; i < temp.Length; i++)
                {
                    // DataSeries is a struct, so indexing the array reaches the element's own
                    // storage. ReadState and AddChangedHandler therefore fill the default elements
                    // in place rather than a copy.
                    temp[i].ReadState(reader);
                    temp[i].AddChangedHandler(new EventHandler(this.OnSeriesChanged));
                }
                seriesArray = temp;
                allocatedSeries = seriesArray.Length;
                // All series are taken to have the same length, so the point count comes from the
                // first one.
                allocatedPoints = seriesArray[0].GetPointCount();
            }
            else
            {
                seriesArray = null;
                allocatedPoints = allocatedSeries = 0;
            }
        }

        /// <summary>
        /// <para>Sets size of array. (Maximum of points and series allowed is 65536.)</para>
        /// </summary>
        /// <param name="seriesCount"> New number of Series in array.</param>
        /// <param name="pointCount">New number of Points in each Series.</param>
        /// <param name="allocHidden">When true, array stores hidden values.</param>
        /// <remarks>
        /// 	<para>If <i>seriesCount</i> and <i>pointCount</i> are the same as the current size, this means
        /// the array is not resized.</para>
        /// </remarks>
        public void SetSize(int seriesCount, int pointCount, bool allocHidden)
        {
            // A shared array holds a single series that every series index reads from.
            if (this.shared)
            {
                seriesCount = 1;
            }

            // Same size means no change. The existing series and their cached min and max are
            // kept.
            if ((allocatedSeries == seriesCount) && (pointCount == allocatedPoints))
            {
                return;
            }

            int i;
            int copyCount = 0;
            DataSeries[] oldArray = seriesArray;
            seriesArray = new DataSeries[seriesCount];
            if (oldArray != null)
            {
                copyCount = Math.Min(seriesCount, allocatedSeries);
                // When only the series count changes, the kept series are moved as they are and
                // are not resized.
                if (pointCount == allocatedPoints)
                {
                    for (i = 0; i < copyCount; i++)
                    {
                        seriesArray[i] = oldArray[i];
                    }
                }
                else
                {
                    for (i = 0; i < copyCount; i++)
                    {
                        seriesArray[i] = oldArray[i];
                        seriesArray[i].AddChangedHandler(new EventHandler(this.OnSeriesChanged));
                        seriesArray[i].Resize(pointCount, allocHidden);
                    }
                }
            }
            for (i = copyCount; i < seriesCount; i++)
            {
                // New slots hold default DataSeries values with no handler and no storage. Each
                // one gets the change handler and a point buffer here.
                seriesArray[i].AddChangedHandler(new EventHandler(this.OnSeriesChanged));
                seriesArray[i].Resize(pointCount, allocHidden);
            }
            allocatedSeries = seriesCount;
            allocatedPoints = pointCount;
        }

        /// <summary>
        /// Any series change makes the owning IDataEx recompute its scale.
        /// </summary>
        private void OnSeriesChanged(System.Object sender, System.EventArgs e)
        {
            data.ScaleChanged();
        }

        /// <summary>
        /// <para>Changes display order of Series.</para>
        /// </summary>
        /// <param name="order">Order for display of Series in chart.</param>
        /// <remarks>
        /// <para>Series will be displayed in the order specified.</para>
        /// 	<para>
        /// The first number given in the array designates which Series is first.
        /// </para>
        /// 	<para>
        /// The next number designates which Series is displayed second, etc.
        /// </para>
        /// </remarks>
        public void ReorderSeries(System.Int32[] order)
        {
            if ((seriesArray != null) && !this.shared)
            {
                // The order must have at least allocatedSeries entries, each a valid series index.
                // Entry j names the old series placed at position j.
                DataSeries[] tmp = seriesArray;
                seriesArray = new DataSeries[allocatedSeries];
                for (System.Int32 j = 0; j < allocatedSeries; j++)
                {
                    seriesArray[j] = tmp[order[j]];
                }
            }
        }

        /// <summary>
        /// <para>Removes Series from data arrays regardless of Series.</para>
        /// </summary>
        /// <param name="seriesIndex">Index to Series removed.</param>
        /// <remarks>
        /// <para>This method should only be called from within IDataUser.RemoveSeries.</para>
        /// </remarks>
        public void RemoveSeries(System.Int32 seriesIndex)
        {
            if (seriesIndex < allocatedSeries)
            {
                DataSeries[] tmp = seriesArray;
                // Later series move down one slot. Removing index 1 of four leaves the old series
                // 0, 2 and 3.
                seriesArray = new DataSeries[allocatedSeries - 1];
                for (System.Int32 j = 0; j < seriesIndex; j++)
                {
                    seriesArray[j] = tmp[j];
                }
                for (System.Int32 j = seriesIndex + 1; j < allocatedSeries; j++)
                {
                    seriesArray[j - 1] = tmp[j];
                }
                allocatedSeries--;
            }
        }

        IDataEx IDataElementEx.Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }

        /// <summary>
        /// <para>Changes the datapoints start position in the array.</para>
        /// </summary>
        /// <param name="offset"><para>Amount to shift.</para></param>
        /// <remarks>
        /// 	<para>This method should be used in stepping techniques for data acquisition.</para>
        /// </remarks>
        public void ShiftData(System.Int32 offset)
        {
            if (seriesArray != null)
            {
                // The shift covers the point count reported by IDataEx, which must not exceed each
                // series' length.
                System.Int32 points = data.Points;
                for (System.Int32 j = 0; j < allocatedSeries; j++)
                {
                    seriesArray[j].ShiftValues(offset, points);
                }
            }
        }

        /// <summary>
        /// <para>Gets or sets value of specified datapoint by series.</para>
        /// </summary>
        /// <param name="series"><para> Series of datapoint.</para></param>
        /// <param name="point"> Datapoint value is to be obtained from or set to.</param>
        /// <value>The data value, Y1 is represented by a <see cref='System.Double'/> type.</value>
        /// <remarks>
        /// 	<para>Each series has an accompanying array.</para>
        /// 	<para>NULL values are not supported. Getting a Point that is out of range will
        /// return NaN.</para>
        /// </remarks>
        double IDataElement.this[int series, int point]
        {
            get
            {
                // With no data this throws instead of returning NaN like the other out-of-range
                // cases.
                if (seriesArray == null)
                {
                    throw new ArgumentOutOfRangeException("series");
                }
                if (this.shared)
                {
                    series = 0;
                }
                if ((series < 0) || (series >= allocatedSeries))
                {
                    return double.NaN;
                }
                if (point >= allocatedPoints)
                {
                    return double.NaN;
                }
                // The caller's point is a logical position. IDataEx maps it to the storage slot,
                // and a slot outside the series yields NaN from GetValue.
                point = data.GetPointIndex(point);
                return seriesArray[series].GetValue(point);
            }
            set
            {
                // Writing to any series beyond the first makes the array unshared.
                if (series > 0)
                {
                    this.shared = false;
                }
                // The storage index is resolved first so that AdjustSize can grow the array to
                // cover it before the write.
                point = data.GetPointIndexFromOffset(point);
                data.AdjustSize(this, series, point);
                // If the array still has no series after AdjustSize, the value is discarded.
                if (seriesArray != null)
                {
                    seriesArray[series].SetValue(point, value);
                }
            }
        }

        /// <summary>
        /// <para>Gets or sets the value of the specified datapoint in the Series.</para>
        /// </summary>
        /// <param name="point"><para>Datapoint value is to be obtained from or set to.</para></param>
        /// <value>The data point value, of type double.</value>
        /// <remarks>
        /// <para>Each series has an accompanying array.</para>
        /// <para>NULL values are not supported.</para>
        /// <para>Getting a Point that is out of range will return NaN.</para>
        /// </remarks>
        double IDataElement.this[int point]
        {
            get
            {
                // The single-index form always addresses series 0.
                return ((IDataElement)this)[0, point];
            }
            set
            {
                ((IDataElement)this)[0, point] = value;
            }
        }

        /// <summary>
        /// <para>Gets the datapoint index of the lowest value in the specified series, ignoring hidden values.</para>
        /// </summary>
        /// <param name="series"><para> The series to inspect.</para></param>
        /// <returns> The index in the DataArray of the lowest value in the series.</returns>
        /// <remarks>
        /// <para>The DataArray implements the IDataElement interface.</para>
        /// </remarks>
        /// <seealso cref='DravoTec.WinForms.Internal.IDataElement'/>
        public System.Int32 GetMinIndex(System.Int32 series)
        {
            if (this.shared)
            {
                series = 0;
            }
            // Requires data to be present. The storage index of the minimum is mapped back to a
            // logical point index.
            return data.GetIndexFromPoint(seriesArray[series].GetMinPointIndex());
        }

        /// <summary>
        /// <para>Gets the datapoint index of the highest value in the specified series, ignoring hidden values.</para>
        /// </summary>
        /// <param name="series"><para> The series to inspect.</para></param>
        /// <returns> The index in the DataArray of the highest value in the series.</returns>
        /// <remarks>
        /// <para>The DataArray implements the IDataElement interface.</para>
        /// </remarks>
        /// <seealso cref='DravoTec.WinForms.Internal.IDataElement'/>
        public System.Int32 GetMaxIndex(System.Int32 series)
        {
            if (this.shared)
            {
                series = 0;
            }
            // Requires data to be present. The storage index of the maximum is mapped back to a
            // logical point index.
            return data.GetIndexFromPoint(seriesArray[series].GetMaxPointIndex());
        }

        /// <summary>
        /// <para>Gets or sets value of specified datapoint by series.</para>
        /// </summary>
        /// <param name="series"><para> Series of datapoint.</para></param>
        /// <param name="point"> Datapoint value is to be obtained from or set to.</param>
        /// <value>The data value, Y1 <see cref="DataUnit"/> type.</value>
        /// <remarks>
        /// 	<para>Each series has an accompanying array.</para>
        /// 	<para>Getting a Point that is out of range will return NaN.</para>
        /// </remarks>
        public DataUnit this[int series, int point]
        {
            get
            {
                return (DataUnit)((IDataElement)this)[series, point];
            }
            set
            {
                ((IDataElement)this)[series, point] = (double)value;
            }
        }

        /// <summary>
        /// <para>Gets or sets value of the Y1 DataArray at specified datapoint.</para>
        /// </summary>
        /// <param name="point"> Datapoint value is to be obtained from or set to.</param>
        /// <value>The DataArray value at the specified data point.</value>
        /// <remarks>
        /// 	<para>Getting a Point that is out of range will return NaN.</para>
        /// </remarks>
        public DataUnit this[int point]
        {
            get
            {
                return (DataUnit)((IDataElement)this)[0, point];
            }
            set
            {
                ((IDataElement)this)[0, point] = (double)value;
            }
        }

        /// <summary>
        /// <para>Clears all data in the DataArray.</para>
        /// </summary>
        /// <remarks>
        /// <para>After calling Clear, the array holds no data.</para>
        /// </remarks>
        public void Clear()
        {
            // Afterwards HasData is false and the indexers throw until data is set again.
            seriesArray = null;
            this.allocatedPoints = allocatedSeries = 0;
        }

        /// <summary>
        /// <para>Gets a value indicating whether the array contains any data.</para>
        /// </summary>
        /// <value><para>If <b>true</b>, the array contains data.</para></value>
        public bool HasData
        {
            get
            {
                return seriesArray != null;
            }
        }

        /// <summary>
        /// <para>Gets or sets a compact formula reference for the data array.</para>
        /// </summary>
        public CompactFormulaHandler CompactFormula
        {
            get
            {
                return this.compactFormula;
            }
            set
            {
                this.compactFormula = value;
            }
        }

        /// <summary>
        /// <para>Use shared data values for all data series.</para>
        /// </summary>
        public bool Shared
        {
            get
            {
                return this.shared;
            }
            set
            {
                this.shared = value;
                // Switching sharing on keeps only the first series, at the current point count.
                // Switching it off does not restore the removed series.
                if (value && seriesArray != null)
                {
                    SetSize(1, allocatedPoints, true);
                }
            }
        }

        [
            System.Diagnostics.CodeAnalysis.SuppressMessage(
                "Microsoft.Performance",
                "CA1812:AvoidUninstantiatedInternalClasses")
        ]
        private struct DataSeries
        {
            private System.Int32 minIndex;
            private System.Int32 maxIndex;
            private System.Double[] values;
            private System.EventHandler changedHandler;

            /// <summary>
            /// Lock-free add: if another thread replaced the handler between the read and the
            /// exchange, the loop retries with the newer delegate.
            /// </summary>
            public void AddChangedHandler(System.EventHandler handler)
            {
                System.EventHandler current = changedHandler;
                System.EventHandler previous;
                do
                {
                    previous = current;
                    System.EventHandler combined = (System.EventHandler)(System.Delegate.Combine(previous, handler));
                    current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref changedHandler, combined, previous);
                }
                while (current != previous);
            }

            public void RemoveChangedHandler(System.EventHandler handler)
            {
                System.EventHandler current = changedHandler;
                System.EventHandler previous;
                do
                {
                    previous = current;
                    System.EventHandler remaining = (System.EventHandler)(System.Delegate.Remove(previous, handler));
                    current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref changedHandler, remaining, previous);
                }
                while (current != previous);
            }

            public System.Int32 GetPointCount()
            {
                return values == null ? 0 : values.Length;
            }

            public System.Int32 GetMinPointIndex()
            {
                if (minIndex < 0)
                {
                    this.ComputeMinMax();
                }

                return minIndex;
            }

            public System.Int32 GetMaxPointIndex()
            {
                if (maxIndex < 0)
                {
                    this.ComputeMinMax();
                }

                return maxIndex;
            }

            /// <summary>
            /// Any index outside the stored values returns NaN rather than throwing.
            /// </summary>
            public System.Double GetValue(System.Int32 index)
            {
                if ((index >= 0) && (index < this.GetPointCount()))
                {
                    return values[index];
                }
                return System.Double.NaN;
            }

            /// <summary>
            /// Keeps the cached min and max indices current without a full rescan. An index of -1
            /// means "unknown" and is recomputed on the next query. Example: values {3, 1, 5} with
            /// min at 1. Writing 4 at index 1 clears the min. Writing 0 at index 0 moves the min to
            /// 0.
            /// </summary>
            public void SetValue(System.Int32 index, System.Double value)
            {
                System.Boolean changed = false;

                if (minIndex >= 0)
                {
                    if (index == minIndex)
                    {
                        if (DataUnit.IsValueHidden(value) || (value > values[minIndex]))
                        {
                            minIndex = -1;
                        }
                        changed = true;
                    }
                    else if (!DataUnit.IsValueHidden(value) && (value < values[minIndex]))
                    {
                        minIndex = index;
                        changed = true;
                    }
                }

                if (maxIndex >= 0)
                {
                    if (index == maxIndex)
                    {
                        if (DataUnit.IsValueHidden(value) || (value < values[maxIndex]))
                        {
                            maxIndex = -1;
                        }
                        changed = true;
                    }
                    else if (!DataUnit.IsValueHidden(value) && (value > values[maxIndex]))
                    {
                        maxIndex = index;
                        changed = true;
                    }
                }

                // The store must come after the checks above, because they compare against the old
                // value at minIndex and maxIndex, which may be this same slot.
                values[index] = value;

                if (changed)
                {
                    this.OnChanged();
                }
            }

            private void ComputeMinMax()
            {
                // An empty series leaves both indices at -1.
                if (GetPointCount() == 0)
                {
                    return;
                }

                if (minIndex < 0)
                {
                    System.Double val = System.Double.MaxValue;
                    for (System.Int32 i = 0; i < values.Length; i++)
                    {
                        if (DataUnit.IsValueHidden(values[i]))
                        {
                            continue;
                        }
                        if (values[i] < val)
                        {
                            minIndex = i;
                            val = values[i];
                        }
                    }
                }

                if (maxIndex < 0)
                {
                    // Defaulting to 0 means an all-hidden series reports point 0 as its max. The
                    // min stays -1 in that case and is recomputed on every query.
                    maxIndex = 0;
                    System.Double val = System.Double.MinValue;
                    for (System.Int32 i = 0; i < values.Length; i++)
                    {
                        if (DataUnit.IsValueHidden(values[i]))
                        {
                            continue;
                        }
                        if (values[i] > val)
                        {
                            maxIndex = i;
                            val = values[i];
                        }
                    }
                }

                // Raised after a recompute as well, so the owning array's scale is refreshed.
                this.OnChanged();
            }

            internal void Resize(System.Int32 count, System.Boolean allocHidden)
            {
                System.Double[] tmp = new System.Double[count];
                System.Int32 copyCount = System.Math.Min(count, this.GetPointCount());
                System.Boolean invalidateMinMax = false;

                if (this.GetPointCount() <= 0)
                {
                    minIndex = -1;
                    maxIndex = -1;
                    invalidateMinMax = true;
                }
                else
                {
                    // Shrinking drops any cached extreme that lies past the kept points. Growing
                    // keeps both, since the new slots are NaN or zero.
                    if (minIndex >= copyCount)
                    {
                        minIndex = -1;
                        invalidateMinMax = true;
                    }
                    if (maxIndex >= copyCount)
                    {
                        maxIndex = -1;
                        invalidateMinMax = true;
                    }
                    for (System.Int32 i = 0; i < copyCount; i++)
                    {
                        tmp[i] = values[i];
                    }
                }

                // Without allocHidden the new slots stay at zero.
                if (allocHidden)
                {
                    for (System.Int32 i = copyCount; i < count; i++)
                    {
                        tmp[i] = System.Double.NaN;
                    }
                }

                values = tmp;

                if (invalidateMinMax)
                {
                    this.OnChanged();
                }
            }

            internal void ShiftValues(System.Int32 offset, System.Int32 count)
            {
                // The cached extremes move with the data. They are dropped when the shift carries
                // them to count or beyond.
                if (minIndex >= 0 && minIndex + offset < count)
                    minIndex += offset;
                else
                    minIndex = -1;

                if (maxIndex >= 0 && maxIndex + offset < count)
                    maxIndex += offset;
                else
                    maxIndex = -1;

                // Walks downward so each source slot is read before it is overwritten. Example:
                // offset 2, count 5 copies 2→4, 1→3, 0→2, and slots 0 and 1 keep their old values.
                for (System.Int32 j = (count - 1); j >= offset; j--)
                {
                    values[j] = values[j - offset];
                }
                this.OnChanged();
            }

            private void OnChanged()
            {
                if (changedHandler != null)
                {
                    changedHandler(this, System.EventArgs.Empty);
                }
            }

            internal void WriteState(SysaVo.WinForms.Internal.IPersistWriter writer)
            {
                // The cached min and max are stored with the values, so a loaded series uses them
                // without rescanning.
                writer.WriteArray(null, values, typeof(System.Double[]), typeof(System.Double));
                writer.Write(null, minIndex);
                writer.Write(null, maxIndex);
            }

            internal void ReadState(SysaVo.WinForms.Internal.IPersistReader reader)
            {
                System.Boolean flag = false;

                values = (System.Double[])(reader.ReadArray(null, null, typeof(System.Double[]), typeof(System.Double), out flag));
                reader.Read(null, ref minIndex);
                reader.Read(null, ref maxIndex);
            }
        }
    }
}
