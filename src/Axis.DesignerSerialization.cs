/*
 * Designer-serialization half of the partial Axis class. A static constructor fills propertyNames,
 * and each ShouldSerializeX/ResetX pair uses the slot number that matches its name's position in
 * that array. ShouldSerialize asks propertyManager whether the slot is set, and Reset writes back
 * into the backing field whatever propertyManager.Reset returns for the given default. Private
 * helpers set label orientation through SetStyle and labelAngle, format one-based legend and label
 * numbers with the ambient culture, and choose a default axis position. A nested AxisLegendItem
 * keeps its index, two label levels and owning collection for legend display.
 */
#pragma warning disable 1591

namespace DravoTec.WinForms
{
	public abstract partial class Axis : DravoTec.WinForms.AxisSectionBase, DravoTec.WinForms.Internal.IRequiresIndex, System.IDisposable, SysaVo.WinForms.Internal.IPersistable, DravoTec.WinForms.Internal.ILegendItemCollection, DravoTec.WinForms.ILegendBoxItemCollection, DravoTec.WinForms.Internal.IVisualHitTestElement, DravoTec.WinForms.Internal.IScrollBarContainer, DravoTec.WinForms.Internal.Highlight.IHighlightObject, DravoTec.WinForms.IAxisDataContext, DravoTec.WinForms.Internal.IUIObjPaint, DravoTec.WinForms.Internal.ITrackableHitTestElement, DravoTec.WinForms.Internal.IHitTestElement, SysaVo.WinForms.Internal.IHotSpot, SysaVo.WinForms.Internal.ICommandContext, SysaVo.WinForms.Internal.IPropertyManagerContainer
	{
		#region Other Members

		static Axis()
		{
			// Each name's index is the slot used below, e.g. "Style" is 1, "LabelAngle" is 10,
			// "Position" is 12 and "Baseline" is 31, so inserting or reordering names shifts every
			// slot after it.
			propertyNames = new string[] { "Index", "Style", "Notify", "Visible", "ForceBaseline", "Staggered", "Inverted", "Scales", "LabelsFormat", "DataFormat", "LabelAngle", "Line", "Position", "Separation", "LineSpacing", "MaxSizePercentage", "LabelTrimming", "Labels", "KeyLabels", "Font", "Zoomed", "ScrollPositionPixel", "PixelsPerUnit", "TotalSizeInPixels", "Title", "Sections", "CustomGridLines", "MarginFromMin", "MarginFromMax", "DataMin", "DataMax", "Baseline" };
		}

		private void SetHorizontalLabels()
		{
			// The horizontal, diagonal and vertical helpers make the same SetStyle call and differ
			// only in the angle, 0, 45 or 90. Only the staggered variant passes true for
			// Show2Levels.
			SetStyle(DravoTec.WinForms.AxisStyles.Show2Levels, false, false);
			labelAngle = 0;
		}

		private void SetHorizontalLabelsStaggered()
		{
			// Same as SetHorizontalLabels except that true is passed for Show2Levels, with the
			// angle still 0.
			SetStyle(DravoTec.WinForms.AxisStyles.Show2Levels, true, false);
			labelAngle = 0;
		}

		private void SetDiagonalLabels()
		{
			SetStyle(DravoTec.WinForms.AxisStyles.Show2Levels, false, false);
			labelAngle = 45;
		}

		private void SetVerticalLabels()
		{
			SetStyle(DravoTec.WinForms.AxisStyles.Show2Levels, false, false);
			labelAngle = 90;
		}

		private System.String FormatLegendMask(System.Int32 index)
		{
			// Ambient is cast without a check, so it must implement IStringAmbient or this throws
			// InvalidCastException.
			SysaVo.WinForms.Internal.IStringAmbient ambient = (SysaVo.WinForms.Internal.IStringAmbient)Ambient;
			System.Globalization.CultureInfo culture = ambient.Culture;
			System.String mask = ambient.GetStringFromTable("LegMask.Values");
			// The mask from the string table gets a one-based number, so index 0 fills the
			// placeholder with 1, formatted by the ambient culture.
			return System.String.Format(culture, mask, index + 1);
		}

		private System.String FormatLabelNumber(System.Int32 index)
		{
			// Labels count from one, so index 4 yields "5" in the ambient culture's number format.
			System.Int32 number = index + 1;
			return number.ToString(((SysaVo.WinForms.Internal.IStringAmbient)Ambient).Culture);
		}

		private DravoTec.WinForms.AxisPosition GetDefaultPosition()
		{
			// A main axis defaults to Near, any other axis to Far. ResetPosition below still
			// resets to Near whatever this returns.
			if (!IsMainAxis)
			{
				return DravoTec.WinForms.AxisPosition.Far;
			}
			return DravoTec.WinForms.AxisPosition.Near;
		}

		#endregion

		#region Public Properties

		[SysaVo.WinForms.Internal.HiddenAPIAttribute]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public bool ShouldSerializeStyle()
		{
			// True only when propertyManager records slot 1 ("Style") as set, which is what makes
			// the designer write the property out.
			return propertyManager.IsSet(1);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetStyle()
		{
			// Replaces the whole styles value with AxisStyles.Default, so any flag bits set
			// through Notify, Visible, ForceBaseline, Staggered or Inverted are dropped too.
			styles = propertyManager.Reset<DravoTec.WinForms.AxisStyles>(1, DravoTec.WinForms.AxisStyles.Default);
		}
		private bool ShouldSerializeNotify()
		{
			return propertyManager.IsSet(2);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetNotify()
		{
			// Clears only the Notify bit and leaves the other flags in styles as they are.
			styles = propertyManager.Reset<DravoTec.WinForms.AxisStyles>(2, styles & ~DravoTec.WinForms.AxisStyles.Notify);
		}
		private bool ShouldSerializeVisible()
		{
			return propertyManager.IsSet(3);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetVisible()
		{
			// Clearing the Hide bit is what resets Visible, so the axis shows again after this
			// reset.
			styles = propertyManager.Reset<DravoTec.WinForms.AxisStyles>(3, styles & ~DravoTec.WinForms.AxisStyles.Hide);
		}
		private bool ShouldSerializeForceBaseline()
		{
			return propertyManager.IsSet(4);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetForceBaseline()
		{
			// Unlike the other flag resets, this one sets a bit: ForceZero is turned on, so the
			// default keeps the baseline forced.
			styles = propertyManager.Reset<DravoTec.WinForms.AxisStyles>(4, styles | DravoTec.WinForms.AxisStyles.ForceZero);
		}
		private bool ShouldSerializeStaggered()
		{
			return propertyManager.IsSet(5);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetStaggered()
		{
			// Clears only the Staggered bit and keeps the rest of styles.
			styles = propertyManager.Reset<DravoTec.WinForms.AxisStyles>(5, styles & ~DravoTec.WinForms.AxisStyles.Staggered);
		}
		private bool ShouldSerializeInverted()
		{
			return propertyManager.IsSet(6);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetInverted()
		{
			// Clears only the Inverted bit and keeps the rest of styles.
			styles = propertyManager.Reset<DravoTec.WinForms.AxisStyles>(6, styles & ~DravoTec.WinForms.AxisStyles.Inverted);
		}
		private bool ShouldSerializeLabelAngle()
		{
			return propertyManager.IsSet(10);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetLabelAngle()
		{
			// The angle is a short and defaults to 0, the horizontal angle set by
			// SetHorizontalLabels.
			labelAngle = propertyManager.Reset<short>(10, 0);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[SysaVo.WinForms.Internal.HiddenAPIAttribute]
		public bool ShouldSerializePosition()
		{
			return propertyManager.IsSet(12);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetPosition()
		{
			position = propertyManager.Reset<DravoTec.WinForms.AxisPosition>(12, DravoTec.WinForms.AxisPosition.Near);
		}
		private bool ShouldSerializeSeparation()
		{
			return propertyManager.IsSet(13);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetSeparation()
		{
			// Slot 13 defaults to 4 and slot 14 below to 1.5.
			separation = propertyManager.Reset<int>(13, 4);
		}
		private bool ShouldSerializeLineSpacing()
		{
			return propertyManager.IsSet(14);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetLineSpacing()
		{
			lineSpacing = propertyManager.Reset<double>(14, 1.5);
		}
		private bool ShouldSerializeMaxSizePercentage()
		{
			return propertyManager.IsSet(15);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetMaxSizePercentage()
		{
			// The default of 100 lets the axis use its full maximum share.
			maxSizePercentage = propertyManager.Reset<int>(15, 100);
		}
		private bool ShouldSerializeLabelTrimming()
		{
			return propertyManager.IsSet(16);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetLabelTrimming()
		{
			labelTrimming = propertyManager.Reset<System.Drawing.StringTrimming>(16, System.Drawing.StringTrimming.None);
		}
		private bool ShouldSerializeFont()
		{
			return propertyManager.IsSet(19);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetFont()
		{
			// A null font is the stored default for slot 19.
			font = propertyManager.Reset<System.Drawing.Font>(19, null);
		}
		private bool ShouldSerializeZoomed()
		{
			return propertyManager.IsSet(20);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetZoomed()
		{
			// Slot 20 ("Zoomed") is kept in hasPendingZoom and defaults to false.
			hasPendingZoom = propertyManager.Reset<bool>(20, false);
		}
		private bool ShouldSerializeScrollPositionPixel()
		{
			return propertyManager.IsSet(21);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetScrollPositionPixel()
		{
			labelPadding = propertyManager.Reset<int>(21, 0);
		}
		private bool ShouldSerializePixelsPerUnit()
		{
			return propertyManager.IsSet(22);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetPixelsPerUnit()
		{
			// Slots 22 and 23 both default to zero.
			pixelsPerUnit = propertyManager.Reset<double>(22, 0d);
		}
		private bool ShouldSerializeTotalSizeInPixels()
		{
			return propertyManager.IsSet(23);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetTotalSizeInPixels()
		{
			totalPixels = propertyManager.Reset<int>(23, 0);
		}
		private bool ShouldSerializeMarginFromMin()
		{
			return propertyManager.IsSet(27);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetMarginFromMin()
		{
			// Both margins, slots 27 and 28, default to 0.
			marginFromMin = propertyManager.Reset<int>(27, 0);
		}
		private bool ShouldSerializeMarginFromMax()
		{
			return propertyManager.IsSet(28);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetMarginFromMax()
		{
			marginFromMax = propertyManager.Reset<int>(28, 0);
		}
		private bool ShouldSerializeBaseline()
		{
			return propertyManager.IsSet(31);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetBaseline()
		{
			// Slot 31 ("Baseline") defaults to 0.0.
			baseline = propertyManager.Reset<double>(31, 0d);
		}
		#endregion

		internal sealed partial class AxisLegendItem : DravoTec.WinForms.Internal.ILegendItem, SysaVo.WinForms.Internal.ICommandContext
		{
			/// <summary>
			/// Position of this entry. It is kept together with the two label levels and the owning
			/// collection passed to the constructor.
			/// </summary>
			private System.Int32 itemIndex;

			private DravoTec.WinForms.Axis.AxisLabelLevel legendTextGetter;

			private DravoTec.WinForms.Axis.AxisLabelLevel endLevel;

			private DravoTec.WinForms.Internal.ILegendItemCollection collection;

			/// <summary>
			/// Stores its four arguments unchanged and does no validation, so null levels or a null
			/// collection are accepted here.
			/// </summary>
			public AxisLegendItem(System.Int32 itemIndex, DravoTec.WinForms.Axis.AxisLabelLevel legendTextGetter, DravoTec.WinForms.Axis.AxisLabelLevel endLevel, DravoTec.WinForms.Internal.ILegendItemCollection collection)
			{
				this.itemIndex = itemIndex;
				this.legendTextGetter = legendTextGetter;
				this.endLevel = endLevel;
				this.collection = collection;
			}

			DravoTec.WinForms.Internal.LegendItemReference DravoTec.WinForms.Internal.ILegendItem.Parent
			{
				get
				{
					// Always null, so this legend item reports no parent reference.
					return null;
				}
			}
		}
	}
}
