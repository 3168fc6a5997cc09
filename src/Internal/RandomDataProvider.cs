/*
 * Generates synthetic chart data for design mode, where each row is a point index and each column
 * is a property descriptor whose values come from a bounded random walk. The constructor reads the
 * random-data style flags and the X and Y axis settings, then fixes the series and point counts,
 * which a gallery design object may override. GetItemProperties builds the columns, and GetUsages
 * then assigns or records each column's usage. Each descriptor's GetValue later reads that usage
 * to choose between a sorted X value, a from value, a Y value or a label. Each descriptor keeps
 * its own seeded Random and its last value, so a column's output depends on the order in which
 * rows are read.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using SysaVo.WinForms.Data.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
    // This datasource provides datasource for GalleryType to generate random data for
    // design mode.
    internal class RandomDataProvider : DataProviderBase, IRandomAccessDataProvider, IDataProvider, IIndexableEnumerable, IEnumerable
    {
        internal RandomDataProvider(IAmbient ambient, int series, int points, IDataProvider dataProvider)
        {
            this.dataProvider = dataProvider;

            this.series = series;
            this.points = points;

            // The ambient object must be a Chart, or this cast throws.
            randomDataStyles = ((Chart)ambient).RandomData.Style;
            randomDataExFrom = (randomDataStyles & RandomDataStyles.FromValues) != 0;

            AttributesBase attributes = ambient.GlobalAttributes;
            yTraits = new AxisRange();
            // Y is set up as a plain random walk, while X (isXAxis true) precomputes a sorted
            // sequence that is indexed by row.
            yTraits.Configure((Axis)attributes.axisY, points, false,
                (randomDataStyles & RandomDataStyles.NegativeValues) != 0);
            xTraits = new AxisRange();
            xTraits.Configure((Axis)attributes.axisX, points, true,
                (randomDataStyles & RandomDataStyles.NegativeValues) != 0);

            if (attributes.galleryType != null)
                design = (IGalleryDesign)attributes.galleryType.GetAttr((int)attributes.gallery, GalleryAttribute.DesignObject, 0, null);
            // When the gallery supplies a design object, its desired counts replace the requested
            // ones, and -1 means it has no preference.
            if (design != null)
            {
                int desiredSeries = design.DesiredSeries;
                if (desiredSeries != -1)
                    this.series = desiredSeries;
                else
                {
                    int subseriesCount = attributes.galleryType.GetNumSeries((int)attributes.gallery);
                    // Rounds the series count up to a multiple of the gallery's subseries count,
                    // so that 5 series with 3 subseries becomes (5+2)/3*3 = 6.
                    this.series = ((this.series + subseriesCount - 1) / subseriesCount) * subseriesCount;
                }

                // Passes the Y range to the design before any data is requested, so that its
                // generated values can fit the axis.
                design.SetRange(yTraits.GetLowerBound(), yTraits.GetUpperBound());

                int desiredPoints = design.DesiredPoints;
                if (desiredPoints != -1)
                    this.points = desiredPoints;
            }
        }

        /// <summary>
        /// Builds the column descriptors that consumers bind to, and each descriptor pulls its
        /// values back through this provider's GetValue, GetLabel and GetDate.
        /// </summary>
        ItemProperties IDataProvider.GetItemProperties()
        {
            PropertyDescriptor[] pdlist;
            ItemProperties itemProps;
            int i;

            // When wrapping another provider, its field names and types are copied, but the values
            // still come from random generation, with index i as the field number.
            if (dataProvider != null)
            {
                itemProps = dataProvider.GetItemProperties();
                pdlist = new PropertyDescriptor[itemProps.Count];
                for (i = 0; i < pdlist.Length; i++)
                {
                    PropertyDescriptor pd = itemProps[i];
                    pdlist[i] = new FieldPropertyDescriptor(this, pd.Name, pd.PropertyType, i);
                }
            }
            else
            {
                // Capacity is one column per series, doubled for FromValues, plus one for X values
                // and one for a label; for example, 3 series with FromValues and Labels gives
                // 3*2+1 = 7.
                int capacity = series;
                if ((randomDataStyles & RandomDataStyles.FromValues) != 0)
                    capacity *= 2;
                if ((randomDataStyles & RandomDataStyles.XValues) != 0)
                    ++capacity;
                if ((randomDataStyles & RandomDataStyles.Labels) != 0)
                    ++capacity; // for Label

                pdlist = new PropertyDescriptor[capacity];

                i = 0;
                // The label takes slot 0, so the numeric fields start at i = 1 and are named from
                // "Field 2" onward, with i also serving as their seed and field index.
                if ((randomDataStyles & RandomDataStyles.Labels) != 0)
                    pdlist[i++] = new FieldPropertyDescriptor(this, "Label", typeof(string), 0);
                for (; i < pdlist.Length; i++)
                    pdlist[i] = new FieldPropertyDescriptor(this, GetYName(i), typeof(double), i);
            }

            return new ItemProperties(pdlist);
        }

        /// <summary>
        /// Reconciles the usages bound to the mappings with the descriptors' usages, which GetValue
        /// later reads to decide how to generate each column.
        /// </summary>
        void DataProviderBase.GetUsages(DataFieldMappingCollection usageMappings)
        {
            FieldPropertyDescriptor o;
            FieldUsageCount fieldUsageCount;

            // With no random-data styles, a usage already stored on a descriptor wins; otherwise
            // the descriptor adopts the mapping's usage.
            if (randomDataStyles == 0)
            {
                foreach (DataFieldMapping dataFieldMapping in usageMappings)
                {
                    o = dataFieldMapping.PropertyDescriptor as FieldPropertyDescriptor;
                    if (o == null)
                        continue;
                    if (o.GetUsage() != 0)
                        dataFieldMapping.Usage = o.GetUsage();
                    else
                        o.SetUsage(dataFieldMapping.Usage);
                }
                return;
            }

            // j counts only measure fields, so the "every other measure" rule below ignores
            // non-measure fields in between.
            int j = 0;
            bool xValueFound = false;
            DataFieldMapping lastMeasure = null;

            foreach (DataFieldMapping dataFieldMapping in usageMappings)
            {
                if (dataFieldMapping.DataField.IsMeasure)
                {
                    // Under FromValues, the 1st, 3rd, 5th and later measures become FromValue
                    // fields, each pairing with the measure after it.
                    if ((randomDataStyles & RandomDataStyles.FromValues) != 0 && j % 2 == 0 &&
                        dataFieldMapping.Usage != DataFieldUsage.FromValue)
                    {
                        // Moves one count from the old usage category to fromValues and then
                        // assigns the adjusted counts back to the collection.
                        fieldUsageCount = usageMappings.UsageCount;
                        DataFieldUsage usage = dataFieldMapping.Usage;
                        switch (usage)
                        {
                            case DataFieldUsage.Label:
                                fieldUsageCount.labels--;
                                break;
                            case DataFieldUsage.YValue:
                                fieldUsageCount.yValues--;
                                break;
                            case DataFieldUsage.XValue:
                                fieldUsageCount.xValues--;
                                break;
                            case DataFieldUsage.KeyLabel:
                                fieldUsageCount.keyLabels--;
                                break;
                        }
                        dataFieldMapping.Usage = DataFieldUsage.FromValue;
                        fieldUsageCount.fromValues++;
                        usageMappings.UsageCount = fieldUsageCount;
                    }
                    j++;
                    lastMeasure = dataFieldMapping;
                }

                if (dataFieldMapping.Usage == DataFieldUsage.XValue)
                    xValueFound = true;

                o = dataFieldMapping.PropertyDescriptor as FieldPropertyDescriptor;
                if (o != null)
                    o.SetUsage(dataFieldMapping.Usage);
            }

            // If X values are requested but no field ended up as XValue, the last measure seen is
            // converted to one.
            if (!xValueFound && (randomDataStyles & RandomDataStyles.XValues) != 0 && lastMeasure != null)
            {
                fieldUsageCount = usageMappings.UsageCount;
                DataFieldUsage usage = lastMeasure.Usage;
                switch (usage)
                {
                    case DataFieldUsage.Label:
                        fieldUsageCount.labels--;
                        break;
                    case DataFieldUsage.YValue:
                        fieldUsageCount.yValues--;
                        break;
                    case DataFieldUsage.KeyLabel:
                        fieldUsageCount.keyLabels--;
                        break;
                    case DataFieldUsage.FromValue:
                        fieldUsageCount.fromValues--;
                        break;
                }
                lastMeasure.Usage = DataFieldUsage.XValue;
                // The binding index is the current X-value count taken before the increment, so
                // the first X field gets index 0.
                lastMeasure.BindingIndex = fieldUsageCount.xValues;
                fieldUsageCount.xValues++;
                usageMappings.UsageCount = fieldUsageCount;
                o = lastMeasure.PropertyDescriptor as FieldPropertyDescriptor;
                if (o != null)
                    o.SetUsage(DataFieldUsage.XValue);
            }
        }

        private static string GetYName(int i)
        {
            return string.Format(CultureInfo.InvariantCulture, "Field {0}", i+1);
        }

        /// <summary>
        /// Returns one generated value for a field and row, where n is that field's previous value
        /// (NaN on the first call).
        /// </summary>
        internal double GetValue(int fieldIndex, int rowIndex, double n, Random rand, DataFieldUsage usage)
        {
            double d;
            if (usage == DataFieldUsage.XValue)
                d = xTraits.NextValue(rand, n, rowIndex, false, false);
            else
                d = yTraits.NextValue(rand, n, rowIndex, randomDataExFrom, usage == DataFieldUsage.FromValue);

            // Only Y values go through the gallery design, and everything else returns the raw
            // walk or X value.
            if (design == null || usage != DataFieldUsage.YValue)
                return d;

            if (yData == null)
                yData = new double[series];

            // Field 0 seeds the row and asks the design to fill values for every series, while
            // other fields read their slot from that shared buffer. This relies on field 0 being
            // read before the others in each row, and their own walk value d is discarded.
            if (fieldIndex == 0)
            {
                yData[0] = d;
                design.GetRandomData(yData, rand, series, rowIndex, points);
            }

            // The modulo maps field indices beyond the series count back into the buffer; for
            // example, field 5 with 3 series reads slot 2.
            return yData[fieldIndex%series];
        }

        /// <summary>
        /// Uses the design's label when it has a non-empty one; otherwise it returns the field name
        /// plus the 1-based row number, so row 2 of "Label" gives "Label 3".
        /// </summary>
        internal string GetLabel(string label, int rowIndex)
        {
            string result = string.Empty;
            if (design != null)
                result = design.GetLabel(rowIndex);
            if (string.IsNullOrEmpty(result))
                result = label + " " + (rowIndex+1).ToString(CultureInfo.CurrentCulture);
            return result;
        }

        /// <summary>
        /// Advances the previous date by one day per call regardless of rowIndex, so the dates
        /// follow the number of reads rather than the row.
        /// </summary>
        internal DateTime GetDate(DateTime date, int rowIndex)
        {
            return date.AddDays(1);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // State 0 marks a fresh enumerator, which the first MoveNext turns into index 0.
            RandomDataEnumerator enumerator = new RandomDataEnumerator(0);
            enumerator.owner = this;
            return enumerator;
        }

        /// <summary>
        /// The row "component" is just the boxed row index, which FieldPropertyDescriptor.GetValue
        /// casts back to int.
        /// </summary>
        object IIndexableEnumerable.this[int index]
        {
            get
            {
                return index;
            }
        }

        int IIndexableEnumerable.Count
        {
            get
            {
                return points;
            }
        }

        private int series;
        private int points;
        private AxisRange xTraits, yTraits;
        private IGalleryDesign design;
        private double[] yData;
        private RandomDataStyles randomDataStyles;
        private bool randomDataExFrom;
        private IDataProvider dataProvider;

        /// <summary>
        /// Holds the value range for one axis and produces random values within it.
        /// </summary>
        private struct AxisRange
        {
            internal void Configure(Axis axis, int points, bool isXAxis, bool negativeValues)
            {
                double d1, d2;

                // Unless the axis has a fixed min or max, the defaults are 0..100, or -100..100
                // when negative values are allowed, giving unit 100 or 200.
                DataUnit minValue = axis.HasFixedMin ? axis.Min : (DataUnit)(negativeValues ? -100.0 : 0.0);
                DataUnit maxValue = axis.HasFixedMax ? axis.Max : (DataUnit)100.0;

                d1 = (double)minValue;
                d2 = (double)maxValue;

                // Swapping keeps rangeMin <= rangeMax even for an axis with reversed fixed bounds.
                if (d2 < d1)
                    RangeAdjuster.Swap(ref d1, ref d2);

                unit = d2 - d1;
                rangeMax = d2;
                rangeMin = d1;

                this.points = points;
                this.isXAxis = isXAxis;
            }

            /// <summary>
            /// For Y, each call takes one more step of the walk. For X, the first call computes the
            /// whole sequence once, and because xTraits is a non-readonly struct field, the cached
            /// array stays on the provider.
            /// </summary>
            internal double NextValue(Random rd, double n, int index, bool fromValues, bool fromValue)
            {
                if (!isXAxis)
                    return ComputeRandomWalk(rd, n, fromValues, fromValue);

                if (yData == null)
                {
                    yData = new double[points];
                    for (int i = 0; i < points; i++)
                    {
                        n = ComputeRandomWalk(rd, n, fromValues, fromValue);
                        yData[i] = n;
                    }
                    // Pins the ends just inside the range (1 and 99 for 0..100) before sorting, so
                    // the X values ascend and span almost the whole axis.
                    yData[0] = rangeMin + unit/100;
                    if (!fromValue)
                        yData[points-1] = rangeMax - unit/100;
                    Array.Sort(yData);
                }

                return yData[index];
            }

            /// <summary>
            /// Returns a starting value when val is NaN; otherwise it returns val plus a random
            /// step.
            /// </summary>
            internal double ComputeRandomWalk(Random rd, double val, bool fromValues, bool fromValue)
            {
                double range = unit;
                double min = rangeMin;

                // With FromValues, the start band is a third of the span: from values start in the
                // lowest third and the other fields in the top third, so for 0..100 these are
                // 0..33.3 and 66.7..100.
                if (fromValues)
                {
                    range /= 3;
                    if (!fromValue)
                        min = rangeMin + range * 2;
                }

                if (double.IsNaN(val))
                    return rd.NextDouble() * range + min;

                // The step is r - d, with each part up to a fifth of the span, so one move lies
                // within ±unit/5.
                double r = unit/5 * rd.NextDouble();
                double d = unit/5 * rd.NextDouble();

                val = val + r - d;

                // An overshoot is pulled back by d; for example, in 0..100, 95 with r = 15 and d =
                // 5 gives 105, which becomes 100.
                if (val < rangeMin)
                    val += d;
                else if (val > rangeMax)
                    val -= d;

                return val;
            }

            internal double GetLowerBound()
            {
                return rangeMin;
            }

            internal double GetUpperBound()
            {
                return rangeMax;
            }

            private double rangeMin, rangeMax, unit;
            private bool isXAxis;
            private int points;
            private double[] yData;
        }

        private class FieldPropertyDescriptor : TypedPropertyDescriptor
        {
            private RandomDataProvider owner;
	        /// <summary>
	        /// lastYData starts as NaN so that the first value comes from the start band, and later
	        /// values walk from the previous one.
	        /// </summary>
	        private double lastYData;
	        private Random rand;
            private TypeCode ptypeCode;
            private int num;
            private DateTime lastDate = new DateTime(2011, 12, 30);
            private DataFieldUsage m_usage;

            internal DataFieldUsage GetUsage()
            {
                return m_usage;
            }

            internal void SetUsage(DataFieldUsage value)
            {
                m_usage = value;
            }

            public FieldPropertyDescriptor(RandomDataProvider owner, string name, Type type, int number) : base(name, type)
            {
	            this.owner = owner;
                this.num = number;
	            lastYData = double.NaN;
	            // Seeding with the field number makes each column repeat the same sequence for the
	            // same read order.
	            rand = new Random(number);
                ptypeCode = Type.GetTypeCode(PropertyType);
            }

            /// <summary>
            /// The component must be an int row index, as supplied by the enumerator or the
            /// indexer.
            /// </summary>
            public override object GetValue(object component)
            {
	            int rowIndex = (int)component;
	            TypeCode typeCode = ptypeCode;

                // A Label usage forces string output unless the column is a DateTime column.
                if (GetUsage() == DataFieldUsage.Label && typeCode != TypeCode.DateTime)
                    typeCode = TypeCode.String;

                // Only numeric columns advance the walk, so string and date columns never touch
                // lastYData.
                if (typeCode != TypeCode.String && typeCode != TypeCode.DateTime)
                    lastYData = owner.GetValue(num, rowIndex, lastYData, rand, GetUsage());

	            switch (typeCode)
	            {
                    case TypeCode.DateTime:
			            lastDate = owner.GetDate(lastDate, rowIndex);
			            return lastDate;
                    case TypeCode.Double:
			            return lastYData;	

                    case TypeCode.Single:
			            return (float)lastYData;	
                    case TypeCode.Int64:
			            return (long)lastYData;	
                    case TypeCode.Int32:
			            return (int)lastYData;	
                    case TypeCode.Boolean:
			            // Booleans alternate on the parity of the truncated value; for example,
			            // 42.7 gives true.
			            return (int)lastYData % 2 == 0;	
                    case TypeCode.String:
			            return owner.GetLabel(Name, rowIndex);

                    case TypeCode.Char:
                    default:
			            return null;

                    case TypeCode.Byte:
			            return (byte)lastYData;	
                    case TypeCode.SByte:
			            return (sbyte)lastYData;	

                    case TypeCode.Decimal:
			            return (decimal)lastYData;	
                    case TypeCode.Int16:
			            return (short)lastYData;	
                    case TypeCode.UInt16:
			            return (ushort)lastYData;	
                    case TypeCode.UInt32:
			            return (uint)lastYData;	
                    case TypeCode.UInt64:
			            return (ulong)lastYData;	
	            }
            }
            public override string ToString()
            {
	            return Name + ":" + PropertyType;
            }

	        /// <summary>
	        /// A display name is given only when the columns mirror a wrapped provider's fields.
	        /// </summary>
	        public override string DisplayName
	        {
		        get
		        {
			        if (owner.dataProvider != null)
				        return base.DisplayName;
			        return null;
		        }
	        }

        }

        private sealed class RandomDataEnumerator : IEnumerator<object>, IEnumerator, IDisposable
        {
            private object current;
            /// <summary>
            /// State 0 means not started, 1 means an index has been yielded, and -1 is set during a
            /// move and stays once the sequence is exhausted.
            /// </summary>
            private int state;
            public RandomDataProvider owner;
            public int index;

            bool IEnumerator.MoveNext()
            {
                switch (this.state)
                {
                    case 0:
                        this.state = -1;
                        this.index = 0;
                        break;

                    case 1:
                        this.state = -1;
                        this.index++;
                        break;

                    default:
                        return false;
                }

                // Yields row indices 0 through points-1, and once the index reaches points, every
                // later call returns false.
                if (index < owner.points)
                {
                    this.current = index;
                    this.state = 1;
                    return true;
                }
                return false;
            }

            object IEnumerator<object>.Current
            {
                [DebuggerHidden]
                get
                {
                    return this.current;
                }
            }

            [DebuggerHidden]
            void IEnumerator.Reset()
            {
                // Reset is unsupported, so a new enumeration needs a new enumerator from
                // GetEnumerator.
                throw new NotSupportedException();
            }

            void IDisposable.Dispose()
            {
            }

            object IEnumerator.Current
            {
                [DebuggerHidden]
                get
                {
                    return current;
                }
            }

            [DebuggerHidden]
            public RandomDataEnumerator(int state)
            {
                this.state = state;
            }
        }
    }
}
