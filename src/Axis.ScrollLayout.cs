/*
 * Holds the axis's identity checks and range predicates, and the scroll layout that turns a pixel
 * budget into scale sizes and a visible value window. ComputeScrollLayout sets totalPixels,
 * availableSize and labelPadding, sizes each scale, and then derives MinimumValue and MaximumValue
 * from the scroll offset. HasScroll and ScrollPageSize read the pixel totals it leaves behind. On
 * label axes it also scrolls the point data to match, and it repaints when the scroll bar appears
 * or disappears.
 */
namespace DravoTec.WinForms
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using SysaVo.WinForms.Internal;
	using System.Drawing.Drawing2D;
	using DravoTec.WinForms.Internal;

	/// <summary>
	/// <para>Axes are used to depict any dimension on a chart.</para>
	/// </summary>
	public abstract partial class Axis: AxisSectionBase
	{
		protected internal virtual Pane GetPaneIfPossible()
		{
			return null;
		}

		/// <summary>
		/// IsY mirrors isMainAxis, while IsMainAxis means index 0. So the main X axis is the non-Y
		/// axis at index 0, and only secondary Y axes can be sent to a new pane.
		/// </summary>
		internal bool IsY
		{
			get
			{
				return isMainAxis;
			}
		}

		bool IsMainAxis
		{
			get
			{
				return axisIndex == 0;
			}
		}

		bool IsMainXAxis
		{
			get
			{
				return !isMainAxis && IsMainAxis;
			}
		}

		bool SentToNewPaneVisible
		{
			get
			{
				return IsY && !IsMainAxis;
			}
		}

		#region " --- Scales --- "
		internal AxisScaleCollection Scales
		{
			get
			{
				return scales;
			}
 		}
		#endregion

		/// <summary>
		/// FirstScale and LastScale assume scales holds at least one entry; with one scale they are
		/// the same object.
		/// </summary>
		AxisScale FirstScale
		{
			get
			{
				return scales[0];
			}
		}

		AxisScale LastScale
		{
			get
			{
				return scales[scales.Count-1];
			}
		}

		internal bool HasFixedMin
		{
			get
			{
				return FirstScale.ShouldSerializeFrom ();
			}
		}
		
		internal bool HasFixedMax
		{
			get
			{
				return LastScale.ShouldSerializeTo ();
			}
		}

		#region " --- labels & unique labels --- "
		bool HasLabels
		{
			get
			{
				return labels != null && labels.Count != 0;
			}
		}

		bool HasKeyLabels
		{
			get
			{
				return keyLabels != null && keyLabels.Count != 0;
			}
		}
		#endregion

		static bool IsSharedData (ScaleInfoBase scaleInfo)
		{
			return scaleInfo.m_data.X.HasData && scaleInfo.m_data.X.Shared;
		}

		protected internal int Index
		{
			get
			{
				return axisIndex;
			}
		}

		void UpdateLayout (Rectangle[] bounds, AxisPaintState state)
		{
			// 100 percent means no cap. Otherwise the label width is capped at a share of the axis
			// extent: at 25 percent of a 400-pixel extent, labels wider than 100 are cut to 100
			// and stacked unless NotClipped is set.
			if (maxSizePercentage == 100)
				return;

			Rectangle axisBounds = bounds[5];
			int size = state.isInside ? axisBounds.Height : axisBounds.Width;
			int maxSize = size*maxSizePercentage/100;
			if (state.labelSize.Width > maxSize) {
				state.labelSize.Width = maxSize;
				state.isStacked = (styles&AxisStyles.NotClipped) == 0;
			}

			// An empty axis rectangle asks the ambient for another paint with this axis's repaint
			// flags.
			if (axisBounds.IsEmpty && Ambient != null)
				Ambient.Repaint (repaintFlags);
		}

		bool HasValidRange ()
		{
			// minValue and maxValue still at their opposite extremes mean that no range has been
			// gathered.
			if ((styles&AxisStyles.Hide) != 0)
				return false;
			if (minValue == double.MaxValue)
				return false;
			return maxValue != double.MinValue;
		}

		internal int MeasureSize (ScaleInfoBase scaleInfo, IGraphicsEx graphics, bool measureOnly, Rectangle[] bounds)
		{
			AxisPaintState state = BuildLayout (scaleInfo, graphics, measureOnly, bounds);
			return state.rowIndex;
		}

		#region " --- scrolling --- "
		internal bool HasScroll
		{
			get
			{
				// A scroll bar shows when the content is wider than the window, or when
				// ForceScroll asks for one.
				if (totalPixels <= availableSize)
					return ForceScroll;
				return true;
			}
		}

		internal double ScrollPageSize
		{
			get
			{
				// The page size is visible pixels over hidden ones: 300 visible of 900 gives
				// (1/3)/(2/3) = 0.5.
				double ratio = availableSize/((double) totalPixels);
				return (ratio/(1 - ratio));
			}
		}
		#endregion

#region " --- source --- "
		internal bool IsScrollableFor (ScaleInfoBase scaleInfo)
		{
			// In a horizontal chart the Y axis scrolls; otherwise the X axis does.
			return scaleInfo.m_horizontalChart ? isMainAxis : !isMainAxis;
		}

		internal bool FreezeCurrentView
		{
			get
			{
				return ScaleInfoDirty;
			}
			set
			{
				ScaleInfoDirty = value;
			}
		}

		bool ShouldDrawAxis (ScaleInfoBase scaleInfo)
		{
			if ((scaleInfo.m_dwTypeProp & GalleryProp.Axis) == 0)
				return false;
			if (!scaleInfo.IsStyle (ChartStyles.AllowScroll) && !hasPendingZoom)
				return false;
			return propertyManager.IsSet (23);
		}

		internal int ComputeScrollLayout (ScaleInfoBase scaleInfo, int availablePixels, int labelExtent)
		{
			// A pixel total is derived from pixelsPerUnit when none exists yet: 20 pixels per unit
			// over a range of 50 gives 1000. It goes into the same property slot, 23, that
			// ShouldDrawAxis checks.
			if (totalPixels == 0 && propertyManager.IsSet (22))
				totalPixels = propertyManager.Set<int> ((int)(pixelsPerUnit*(maxValue-minValue)), 23);

			// hadScroll is read before availableSize changes, so the comparison at the end catches
			// the scroll bar appearing or vanishing.
			bool hadScroll = HasScroll;
			availableSize = availablePixels;
			int size = availablePixels;

			// Dirty scale info means a zoom: the chosen value window is stretched to fill
			// availablePixels. With size 1000, availablePixels 400 and a window 200 pixels wide,
			// totalPixels becomes 2000. A window start at 300 then sets labelPadding to
			// 300*2000/1000 = 600.
			if (ScaleInfoDirty) {
				if (totalPixels != 0)
					size = totalPixels;
				double start = ValueToOffset (scaleInfo, MinimumValue);
				double end = ValueToOffset (scaleInfo, MaximumValue);
				double range = Math.Abs (end - start);
				if (range > 0 && availablePixels > 0) {
					// the layout asks for no other paint: a chart that paints no axes lays the zoom out again on every paint
					totalPixels = propertyManager.Set<int> ((int)Math.Round (size*availablePixels/range), 23);
					labelPadding = propertyManager.Set<int> (Math.Max (0, (int)Math.Round (start*totalPixels/size)), 21);
					// the scroll position kept from before an earlier pull-back belongs to the old pixel total
					drawOrder = -1;
					size = totalPixels;
				}
			}
			else if (totalPixels > availablePixels)
				size = totalPixels;
			else {
				// Everything fits, so the view resets to the full data range with no padding.
				MinimumValue = minValue;
				MaximumValue = maxValue;
				labelPadding = 0;
			}

			// Scales share what remains after the gaps. A size of 1000, two equal scales and
			// labelExtent 30 give gaps of 40, 480 pixels per scale and offsets 0 and 520. The
			// margins shrink only the range used to recalculate the end scales, not their stored
			// Size.
			ScaleSeparation = labelExtent + 10;
			size -= (scales.Count-1)*ScaleSeparation;
			double offset = 0;
			for (int i = 0; i < scales.Count; i++) {
				AxisScale current = scales[i];
				int scaleSize = (int)(size*(current.Proportion/proportionBase));
				current.Size = scaleSize;
				if (i == 0)
					scaleSize -= MarginFromMin;
				if (i == scales.Count-1)
					scaleSize -= MarginFromMax;
				current.Recalculate (scaleInfo, minValue, maxValue, scaleSize);
				current.Offset = (int)offset;
				offset += (current.Size + ScaleSeparation);
			}
			size -= (MarginFromMin + MarginFromMax);

			if (!ScaleInfoDirty && totalPixels > availablePixels) {
				// drawOrder keeps a scroll position that was pulled back, and it is restored once
				// it fits again. Otherwise a position running past the end is saved there and
				// pulled back: a total of 1000, a window of 400 and padding 700 give padding 600.
				if (drawOrder > -1 && drawOrder + availablePixels <= totalPixels) {
					labelPadding = drawOrder;
					UpdateScrollPosition ();
				}
				else if (labelPadding + availablePixels > totalPixels) {
					drawOrder = labelPadding;
					labelPadding = totalPixels - availablePixels;
				}

				// The pixel window is mapped back to values. FindScaleByOffset takes the pixel by
				// reference and may rewrite it before PixelToValue converts it.
				int pixel = labelPadding + availablePixels;
				AxisScale scale = FindScaleByOffset (scaleInfo, ref pixel);
				MaximumValue = scale.PixelToValue (pixel);
				pixel = labelPadding;
				scale = FindScaleByOffset (scaleInfo, ref pixel);
				MinimumValue = scale.PixelToValue (pixel);
			}

			// Label axes scroll the point data itself. At 50 percent, with 100 points and a
			// 20-point window, the data starts at floor(0.5*80 + 0.5) = 40.
			if (ShouldShowLabels (scaleInfo.m_useXData)) {
				if (!HasScroll || ForceScroll)
					scaleInfo.ScrollDataTo (0);
				else
					scaleInfo.ScrollDataTo ((int)Math.Floor (ScrollPositionPercentage*(scaleInfo.m_pointCount - (MaximumValue-MinimumValue))+0.5));
			}

			if (HasScroll != hadScroll)
				Repaint (repaintFlags);
			return size;
		}
		#endregion

		internal bool ShouldBreakZero (ScaleInfoBase scaleInfo)
		{
			if ((styles&AxisStyles.BreakZero) == 0)
				return false;
			if (ShouldShowLabels (scaleInfo.m_useXData))
				return false;
			// BreakZero applies only to value axes whose range starts below the baseline and
			// reaches it. A range starting at 0 with a baseline of 0 does not break.
			return minValue < baseline && maxValue >= baseline;
		}

		internal double GetBaseValue (ScaleInfoBase scaleInfo)
		{
			return ShouldBreakZero (scaleInfo) ? baseline : minValue;
		}

		/// <summary>
		/// reverse an axis if necessary
		/// </summary>
		bool IsFarSideAligned (ScaleInfoBase scaleInfo)
		{
			// An axis that does not scroll flips to the other side when the depth sign is
			// negative.
			bool far = Position == AxisPosition.Far;
			if (!IsScrollableFor (scaleInfo) && scaleInfo.m_zSig < 0)
				far = !far;
			return far;
		}

		internal bool ShouldShowLabels (bool useXData)
		{
			// Charts that use X data never show labels. The main X axis always does, Y axes never
			// do, and other X axes do only when they hold labels.
			if (useXData)
				return false;
			if (IsMainXAxis)
				return true;
			if (isMainAxis)
				return false;
			return HasLabels;
		}
	}
}
