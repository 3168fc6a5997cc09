/*
 * Keeps the style bits of an axis, works out the range of the data an axis shows and the scale
 * range around it, and sets up its label text format. InitScaleLines calls GetDataRange over the
 * series bound to this axis. It then snaps the range, adjusts it and pads it, writes it into the
 * first and last scales and then into MinimumValue and MaximumValue. InitScaleWithoutData covers
 * the case with no data. double.MaxValue as the minimum and double.MinValue as the maximum serve
 * as the empty range throughout. Many explicit IAxisDataContext members only forward, under
 * several names, to a few other members.
 */
using System;
using System.Collections;
using System.Drawing;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	public abstract partial class Axis
	{
		#region styles

		internal RepaintFlags AffectedMargins
		{
			// When no repaint flags are recorded, Margins is reported instead.
			get { return repaintFlags != 0 ? repaintFlags : RepaintFlags.Margins; }
		}

		internal bool GetStyle(AxisStyles style)
		{
			return (styles & style) != 0;
		}

		internal void SetStyle(AxisStyles style, bool value)
		{
			SetStyle(style, value, true);
		}

		// Turns style bits on or off; the layout passes use it without repainting.
		internal void SetStyle(AxisStyles style, bool value, bool repaint)
		{
			// Unchanged bits return early, so nothing is stored or repainted.
			AxisStyles newStyles = value ? (styles | style) : (styles & ~style);
			if (newStyles == styles)
				return;
			// With repaint the new bits go through the Style property; otherwise only the field
			// changes.
			if (repaint)
			{
				Style = newStyles;
				return;
			}
			styles = newStyles;
		}

		// The styles the current data adds for the time of a paint: grouped labels, and labels in the middle of
		// their category on an axis of point indexes (point p sits at p + 1, see AxisX.GetPointValue).
		private void ApplyDataStyles()
		{
			ApplyGroupingStyle();
			// Centered is only added here, never cleared.
			if (Ambient != null && Ambient.ScaleInfo != null && ShouldShowLabels(Ambient.ScaleInfo.m_useXData))
				styles |= AxisStyles.Centered;
		}

		#endregion

		#region range

		// Widens [min, max] to hold the value; true when it did.
		internal static bool ExpandRange(double value, ref double min, ref double max)
		{
			bool changed = false;
			// The empty sentinels let the first value set both ends: with min MaxValue and max
			// MinValue, the value 5 makes both 5 and returns true.
			if (min == double.MaxValue || value < min)
			{
				min = value;
				changed = true;
			}
			if (max == double.MinValue || value > max)
			{
				max = value;
				changed = true;
			}
			return changed;
		}

		internal static bool IsValueSet(double value)
		{
			// NaN is rejected here; any other value must also pass IsValidLimit.
			return !double.IsNaN(value) && IsValidLimit(value);
		}

		internal bool HasData
		{
			// The range recorded by the last InitScaleLines that found data or had both ends
			// fixed, valid and not inverted.
			get { return IsValidLimit(PreviousMinimum) && IsValidLimit(PreviousMaximum) && PreviousMinimum <= PreviousMaximum; }
		}

		internal double DataMax
		{
			get { return PreviousMaximum; }
		}

		public int TotalSizeInPixels
		{
			get { return totalPixels; }
			set
			{
				totalPixels = propertyManager.Set<int>(value, 23);
				Repaint(RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
			}
		}

		internal bool Zoomed
		{
			get { return hasPendingZoom; }
			set { hasPendingZoom = propertyManager.Set<bool>(value, 20); }
		}

		private void UpdateScrollPosition()
		{
			if (scrollBar != null)
				scrollBar.Position = ScrollPositionPercentage;
		}

		// Finds the range of the data this axis shows and, unless From and To are fixed, the scale range around it.
		internal void InitScaleLines(ScaleInfoBase scaleInfo)
		{
			UpdateRepaintFlags(scaleInfo);
			UpdateProportionBase();
			double dataMin, dataMax;
			bool category = ShouldShowLabels(scaleInfo.m_useXData);
			bool found = GetDataRange(scaleInfo, category, out dataMin, out dataMax);
			// Without data and without both ends fixed, the empty sentinel range is kept, and
			// PreviousMinimum, PreviousMaximum, MinimumValue and MaximumValue are left as they
			// were.
			if (!found)
			{
				if (!HasFixedMin || !HasFixedMax)
				{
					minValue = double.MaxValue;
					maxValue = double.MinValue;
					return;
				}
				dataMin = FirstScale.MinValue;
				dataMax = LastScale.MaxValue;
			}
			PreviousMinimum = dataMin;
			PreviousMaximum = dataMax;

			double min = dataMin;
			double max = dataMax;
			if (!category)
			{
				IAxisScale layout = CreateScale(scaleInfo, null);
				LogarithmicAxisScale log = FirstScale as LogarithmicAxisScale;
				if (log != null)
				{
					// A logarithmic range runs from a power of the base to a power of the base, zero left out.
					min = min > 0.0 ? log.Map(Math.Floor(log.Unmap(min) + 1e-9)) : 1.0;
					max = Math.Max(log.Map(Math.Ceiling(log.Unmap(max) - 1e-9)), min);
				}
				else if ((styles & AxisStyles.ForceZero) != 0 || (styles & AxisStyles.RoundStep) != 0)
					layout.AdjustRange(ref min, ref max);
				// On a 100% stacked Y axis the range is fixed in place of the data range. With a
				// percentage format it runs 0 to 1, otherwise 0 to 100, and it reaches down to -1
				// or -100 only when the data go below zero.
				if (scaleInfo.m_stacked == Stacked.Stacked100 && IsY)
				{
					double total = LabelsFormat.IsPercentage ? 1.0 : 100.0;
					min = dataMin < 0.0 ? -total : 0.0;
					max = total;
				}
			}
			// An empty-width range is widened: 50..50 becomes 45..55 (a tenth either way), 0..0
			// becomes -1..1, and on a category axis max becomes min + 1.
			if (min == max)
			{
				if (category)
					max = min + 1.0;
				else
				{
					double pad = min == 0.0 ? 1.0 : Math.Abs(min) / 10.0;
					min -= pad;
					max += pad;
				}
			}
			// Only the ends that are not fixed are overwritten; fixed ends keep the user's values.
			if (FirstScale.MinValue != min && !HasFixedMin)
				FirstScale.MinValue = min;
			if (LastScale.MaxValue != max && !HasFixedMax)
				LastScale.MaxValue = max;
			minValue = FirstScale.MinValue;
			maxValue = LastScale.MaxValue;
			// Reversed scale limits are swapped, so minValue is never above maxValue after this
			// point.
			if (minValue > maxValue)
				AlphaColors.Swap(ref minValue, ref maxValue);
			// While the scale info is dirty or a zoom is pending, MinimumValue and MaximumValue
			// keep their values.
			if (!ScaleInfoDirty && !hasPendingZoom)
			{
				MinimumValue = minValue;
				MaximumValue = maxValue;
			}
		}

		// Values of the series this axis shows (stacked series add up); point positions on a category axis.
		private bool GetDataRange(ScaleInfoBase scaleInfo, bool category, out double min, out double max)
		{
			min = double.MaxValue;
			max = double.MinValue;
			IData data = scaleInfo.m_data;
			// No data or no points returns false with the empty sentinel range.
			if (data == null || scaleInfo.m_pointCount <= 0)
				return false;
			int points = scaleInfo.m_pointCount;
			// Each point takes a unit slot centered on its position, so 4 points give 0.5..4.5.
			if (category)
			{
				min = 0.5;
				max = points + 0.5;
				return true;
			}
			bool useX = !IsY;
			if (useX && !data.X.HasData)
				return false;
			double[] positive = null;
			double[] negative = null;
			for (int series = 0; series < scaleInfo.m_seriesCount; series++)
			{
				// With an ambient, hidden series and series bound to another axis are skipped;
				// without one, every series counts.
				if (Ambient != null)
				{
					if (!Ambient.IsSeriesVisible(series))
						continue;
					AxisX axisX;
					AxisY axisY;
					Ambient.GetSeriesAxes(series, out axisX, out axisY);
					if ((object)(useX ? (Axis)axisX : (Axis)axisY) != (object)this)
						continue;
				}
				bool stacked = !useX && scaleInfo.m_stacked != Stacked.No && scaleInfo.IsSeriesStacked(series);
				// The running totals restart at the first stacked series and at any stacked series
				// whose flags lack Counted.
				if (stacked && (positive == null || (scaleInfo.m_stackedInfo[series] & SeriesStackedFlags.Counted) == 0))
				{
					positive = new double[points];
					negative = new double[points];
				}
				// on an accumulated scale (pareto) the values of a series add up along its points
				bool accumulated = !useX && (scaleInfo.m_dwTypeProp & GalleryProp.AcumScale) != 0;
				double sum = 0.0;
				for (int point = 0; point < points; point++)
				{
					double value = useX ? data.X[series, point] : data.Y[series, point];
					if (DataUnit.IsValueHidden(value))
						continue;
					// Values 3, 4 and 5 become 3, 7 and 12.
					if (accumulated)
					{
						sum += value;
						value = sum;
					}
					// Positive and negative values pile up separately for each point: 5 then 3
					// reach 8, while -2 goes to the negative stack. Zero is always inside a
					// stacked range.
					if (stacked)
					{
						if (value >= 0.0)
						{
							positive[point] += value;
							value = positive[point];
						}
						else
						{
							negative[point] += value;
							value = negative[point];
						}
						ExpandRange(0.0, ref min, ref max);
					}
					ExpandRange(value, ref min, ref max);
					// On a Y axis, the YFrom values of a point also widen the range.
					if (!useX && data.YFrom.HasData)
					{
						double from = data.YFrom[series, point];
						if (!DataUnit.IsValueHidden(from))
							ExpandRange(from, ref min, ref max);
					}
				}
			}
			// True only when at least one value was not hidden.
			return min != double.MaxValue;
		}

		// The scales share the axis length in proportion to their Proportion.
		private void UpdateProportionBase()
		{
			double total = 0.0;
			foreach (AxisScale scale in scales)
				total += scale.Proportion;
			// Proportions 1 and 3 give a base of 4; a total of zero or less falls back to 1.
			proportionBase = total > 0.0 ? total : 1.0;
		}

		// Without data the axis has no range and is not drawn.
		internal void InitScaleWithoutData(ScaleInfoBase scaleInfo)
		{
			UpdateRepaintFlags(scaleInfo);
			UpdateProportionBase();
			// Unlike InitScaleLines, MinimumValue and MaximumValue are always written here, even
			// while a zoom is pending.
			if (HasFixedMin && HasFixedMax)
			{
				minValue = FirstScale.MinValue;
				maxValue = LastScale.MaxValue;
			}
			else
			{
				minValue = double.MaxValue;
				maxValue = double.MinValue;
			}
			MinimumValue = minValue;
			MaximumValue = maxValue;
		}

		// Brings the repaint margins up to date before painting.
		private void a9()
		{
			if (Ambient != null && Ambient.ScaleInfo != null)
				UpdateRepaintFlags(Ambient.ScaleInfo);
		}

		#endregion

		#region pixels and values

		/// <summary>
		/// These three methods only forward; GetValueAtPixel and PixelToScaleValue are the same
		/// call under two names.
		/// </summary>
		internal double GetValueAtPixel(ScaleInfoBase scaleInfo, int pixel, out AxisScale scale)
		{
			return PixelToValue(scaleInfo, pixel, out scale);
		}

		internal double PixelToScaleValue(ScaleInfoBase scaleInfo, int pixel, out AxisScale scale)
		{
			return PixelToValue(scaleInfo, pixel, out scale);
		}

		internal int ValueToPixel(ScaleInfoBase scaleInfo, double value)
		{
			return GetPixelPosition(scaleInfo, value);
		}

		// The widest of the values the axis shows as labels (x values shared by all series).
		private Size GetMaxLabelExtent(IGraphicsEx graphics, Font font, bool useDataFormat)
		{
			ScaleInfoBase scaleInfo = Ambient.ScaleInfo;
			ValueFormat format = useDataFormat ? GetValueFormat() : LabelsFormat;
			Size result = Size.Empty;
			IData data = scaleInfo.m_data;
			// The widest and the tallest label are taken separately, so the result can pair the
			// width of one label with the height of another. With no points it stays Size.Empty.
			for (int point = 0; point < scaleInfo.m_pointCount; point++)
			{
				double value = data.X[point];
				if (DataUnit.IsValueHidden(value))
					continue;
				Size size = Size.Ceiling(graphics.MeasureString(format.FormatNumber(value), font, 0, false));
				result.Width = Math.Max(result.Width, size.Width);
				result.Height = Math.Max(result.Height, size.Height);
			}
			return result;
		}

		private Size MeasureDefaultLabel(IGraphicsEx graphics, Font labelFont, bool raw)
		{
			return GetMaxLabelSize(graphics, labelFont, raw);
		}

		private void ComputeMargins(ScaleInfoBase scaleInfo, IGraphicsEx graphics, int length, ILabelCollection labelCollection, Size labelSize)
		{
			ArrangeLabels(scaleInfo, graphics, length, labelCollection, labelSize);
		}

		// Alignment, styles and angle of the label text, from the side the labels are on.
		private int GetLabelTextFormat(ChartPainter painter, Rectangle[] bounds, AxisPaintState state, out DrawTextStyles textStyles)
		{
			textStyles = (DrawTextStyles)0;
			// LabelAngle is in degrees; the text is drawn in tenths of a degree
			int angle = labelAngle * 10;
			if (state.isInside)
			{
				// Inside labels are centered only when they are not turned; when turned, they
				// start or end at their point depending on isVisible.
				state.horizontalAlign = angle == 0 ? StringAlignment.Center : (state.isVisible ? StringAlignment.Near : StringAlignment.Far);
				state.verticalAlign = state.isVisible ? StringAlignment.Far : StringAlignment.Near;
			}
			else
			{
				// seen from behind, labels turned to the far side are laid a label further out (ComputeLabelBounds) and end at their point
				state.horizontalAlign = state.isVisible && painter.m_scaleInfo.m_zSig > 0 ? StringAlignment.Near : StringAlignment.Far;
				state.verticalAlign = StringAlignment.Center;
			}
			// SingleLine is the only style set here; otherwise textStyles stays 0.
			if ((styles & AxisStyles.SingleLine) != 0)
				textStyles |= DrawTextStyles.SingleLine;
			// LabelAngle 45 is returned as 450.
			return angle;
		}

		private void InitializeTitle()
		{
			InitializeTitleDefaults();
		}

		#endregion

		#region interfaces

		void IRequiresIndex.SetIndex(int index)
		{
			axisIndex = index;
			// Both label sets take their text from the data only when this is the main X axis.
			if (labels != null)
				labels.UseData = IsMainXAxis;
			if (keyLabels != null)
				keyLabels.UseData = IsMainXAxis;
		}

		void IDisposable.Dispose()
		{
			DisposeSections();
			DisposeHitTester();
			scrollBar = null;
			// The title is disposed only when it implements IDisposable; the scroll bar reference
			// is only dropped.
			if (title != null)
			{
				IDisposable disposable = title as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}
		}

		/// <summary>
		/// CommandMenus, a and GetCommands all return Commands; the members that follow likewise
		/// map two or three names onto one of GetDataField, Bounds, Direction or GetCommandContext.
		/// </summary>
		int[] IAxisDataContext.CommandMenus
		{
			get { return ((IAxisDataContext)this).Commands; }
		}

		int[] IAxisDataContext.a()
		{
			return ((IAxisDataContext)this).Commands;
		}

		int[] IAxisDataContext.GetCommands()
		{
			return ((IAxisDataContext)this).Commands;
		}

		DataField IAxisDataContext.b()
		{
			return ((IAxisDataContext)this).GetDataField();
		}

		DataField IAxisDataContext.GetField()
		{
			return ((IAxisDataContext)this).GetDataField();
		}

		Rectangle IAxisDataContext.SelectionBounds
		{
			get { return ((IAxisDataContext)this).Bounds; }
		}

		Rectangle IAxisDataContext.c()
		{
			return ((IAxisDataContext)this).Bounds;
		}

		Rectangle IAxisDataContext.GetBounds()
		{
			return ((IAxisDataContext)this).Bounds;
		}

		/// <summary>
		/// IsScrollable, IsMultiField, d and IsActive all return IsSeries.
		/// </summary>
		bool IAxisDataContext.IsScrollable
		{
			get { return ((IAxisDataContext)this).IsSeries; }
		}

		bool IAxisDataContext.IsMultiField
		{
			get { return ((IAxisDataContext)this).IsSeries; }
		}

		bool IAxisDataContext.d()
		{
			return ((IAxisDataContext)this).IsSeries;
		}

		bool IAxisDataContext.IsActive()
		{
			return ((IAxisDataContext)this).IsSeries;
		}

		AxisDirection IAxisDataContext.e()
		{
			return ((IAxisDataContext)this).Direction;
		}

		AxisDirection IAxisDataContext.GetDirection()
		{
			return ((IAxisDataContext)this).Direction;
		}

		/// <summary>
		/// UpdateData, a and SetField all forward to SetDataField with the same arguments, and the
		/// two members after them both forward to BindData.
		/// </summary>
		void IAxisDataContext.UpdateData(DataField field, IDataAnalysisTransformer transformer)
		{
			((IAxisDataContext)this).SetDataField(field, transformer);
		}

		void IAxisDataContext.a(DataField field, IDataAnalysisTransformer transformer)
		{
			((IAxisDataContext)this).SetDataField(field, transformer);
		}

		void IAxisDataContext.SetField(DataField field, IDataAnalysisTransformer transformer)
		{
			((IAxisDataContext)this).SetDataField(field, transformer);
		}

		void IAxisDataContext.a(ICollection items, FieldChooserForm chooser)
		{
			((IAxisDataContext)this).BindData(items, chooser);
		}

		void IAxisDataContext.PrepareItems(ICollection items, FieldChooserForm chooser)
		{
			((IAxisDataContext)this).BindData(items, chooser);
		}

		ICommandContext IAxisDataContext.a(Point location)
		{
			return ((IAxisDataContext)this).GetCommandContext(location);
		}

		#endregion
	}
}
