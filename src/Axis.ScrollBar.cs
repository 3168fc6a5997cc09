/*
 * Supports the chart axis with scroll layout, hit testing and label-cache upkeep. Paint lays the
 * axis out against the scale margins and measures its labels. It then computes the scroll layout,
 * arranges the labels and, when scrolling applies, sets up an embedded scroll bar. PaintAxis
 * recomputes label bounds only once that scroll bar exists. HitTest runs PaintAxis as a first pass
 * to find the part under a point, and it records a scale hit in HitValue, which LastHitValue reads
 * back.
 */
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;

namespace DravoTec.WinForms {

	public abstract partial class Axis : AxisSectionBase, IRequiresIndex, IDisposable, IPersistable, ILegendItemCollection, ILegendBoxItemCollection, IVisualHitTestElement, IScrollBarContainer, Internal.Highlight.IHighlightObject, IAxisDataContext, IUIObjPaint, ITrackableHitTestElement, IHitTestElement, IHotSpot, ICommandContext, IPropertyManagerContainer {

		/// <summary>
		/// Returns true when either stored margin changed. With adjust, each requested margin
		/// shrinks by the pixel distance the previous range extends past the current one, floored
		/// at zero; for example, minMargin 10 with a 4-pixel offset gives 6.
		/// </summary>
		internal bool TryUpdateScrollRange(ScaleInfoBase scaleInfo, int minMargin, int maxMargin, bool adjust) {
			bool retval = false;
			if (adjust) {
				int minOffset = Math.Max(FirstScale.ValueToPixel(PreviousMinimum) - FirstScale.ValueToPixel(minValue), 0);
				int maxOffset = Math.Max(LastScale.ValueToPixel(maxValue) - LastScale.ValueToPixel(PreviousMaximum), 0);
				minMargin = Math.Max(minMargin - minOffset, 0);
				maxMargin = Math.Max(maxMargin - maxOffset, 0);
			}
			// Margins are stored negated, and a field is rewritten only while it is zero or
			// negative, so a positive stored value is left alone.
			if (marginFromMin <= 0 && -marginFromMin != minMargin) {
				marginFromMin = -minMargin;
				retval = true;
			}
			if (marginFromMax <= 0 && -marginFromMax != maxMargin) {
				marginFromMax = -maxMargin;
				retval = true;
			}
			return retval;
		}

		/// <summary>
		/// Because of the Conditional attribute, calls to this method are compiled only when the
		/// SERVER symbol is defined.
		/// </summary>
		[Conditional("SERVER")]
		private void PaintSections(ChartPainter painter, Rectangle[] bounds, AxisPaintState state) {
			if (sections != null) {
				foreach (AxisSection section in sections) {
					section.PaintSectionBounds(painter);
				}
			}
			if (state.isSelected && !ForceScroll) {
				LayoutAxis(painter, bounds[4], state);
			}
		}

		internal IHitTestElement HitTest(ChartPainter painter, int x, int y, Rectangle[] bounds, ref RepaintFlags flags, bool gridLinesOnly) {
			// Cleared first so that only a scroll-bar hit leaves it set.
			IsScrollActive = false;
			if (gridLinesOnly) {
				if (customGridLines == null) {
					return null;
				}
				return customGridLines.HitTest(painter, this, false);
			}

			AxisSection axisSection;
			AxisScale axisScale;
			// The returned flags tell which part contained the point, and the out-parameters give
			// the section and scale.
			AxisPartFlags parts = PaintAxis(painter, bounds, ref flags, AxisPartFlags.b | AxisPartFlags.c | AxisPartFlags.Labels | AxisPartFlags.Title | AxisPartFlags.CustomGridLines | AxisPartFlags.FirstPass, out axisSection, out axisScale);

			if ((parts & AxisPartFlags.ScaleHit) != 0) {
				// Scrollable axes map the x coordinate, and the others map y.
				int position = IsScrollableFor(painter.m_scaleInfo) ? x : y;
				AxisScale hitScale;
				double value = PixelToValue(Ambient.ScaleInfo, position, out hitScale);
				if (ShouldShowLabels(painter.m_scaleInfo.m_useXData)) {
					value -= 0.5d;
				}
				double step = hitScale.IsAutoMinorStep ? hitScale.CurrentStep : hitScale.CurrentMinorStep;
				// Truncates to a whole number of steps above minValue; for example, value 7.3,
				// minValue 0 and step 2 give (int)3.65 = 3, so 6.
				double snapped = (int)((value - minValue) / step);
				snapped *= step;
				snapped += minValue;
				// The snapped value is kept only if it maps back to the exact hit pixel.
				if (ToAbsolutePosition(painter.m_scaleInfo, hitScale, snapped) == position) {
					value = snapped;
				}
				HitValue = value;
				// A hit section is returned ahead of the scale.
				if (axisSection != null) {
					return axisSection;
				}
				return axisScale;
			}

			if ((parts & AxisPartFlags.TitleHit) != 0) {
				return title;
			}

			if ((parts & AxisPartFlags.ScrollBarHit) != 0) {
				IsScrollActive = true;
				return this;
			}

			return null;
		}

		internal double LastHitValue {
			get {
				return (HitValue);
			}
		}

		/// <summary>
		/// Swaps collections: the caller's become this axis's labels and key labels, and the ref
		/// parameters receive the previous ones.
		/// </summary>
		internal void ExchangeLabelCollections(ref LabelCollection newLabels, ref LabelCollection newKeyLabels) {
			LabelCollection oldLabels = newLabels;
			LabelCollection oldKeyLabels = newKeyLabels;
			newLabels = Labels as LabelCollection;
			newKeyLabels = KeyLabels as LabelCollection;
			labels = oldLabels;
			keyLabels = oldKeyLabels;
		}

		/// <summary>
		/// Nulling after disposal makes repeated calls do nothing.
		/// </summary>
		internal void DisposeSections() {
			if (sections != null) {
				((IDisposable)sections).Dispose();
				sections = null;
			}
		}

		internal void DisposeHitTester() {
			if (customGridLines != null) {
				((IDisposable)customGridLines).Dispose();
				customGridLines = null;
			}
		}

		/// <summary>
		/// Empties and drops both cached label collections, then repaints; the main X axis also
		/// requests legend box, layout and command refreshes.
		/// </summary>
		internal void ClearLabelCaches() {
			RepaintFlags flags;
			if (labels != null) {
				((Collection<string>)labels).Clear();
				labels = null;
			}
			if (keyLabels != null) {
				((Collection<string>)keyLabels).Clear();
				keyLabels = null;
			}
			flags = RepaintFlags.Invalidate;
			if (IsMainXAxis) {
				flags |= RepaintFlags.LegendBox | RepaintFlags.RecalcLayout | RepaintFlags.CommandsOther;
			}
			Repaint(flags);
		}

		internal int ResolveOffset(int offset, int limit) {
			return offset;
		}

		internal AttributesBase ResolveAttributes(AttributesBase attributes) {
			return null;
		}

		/// <summary>
		/// Returns false when printing, without the ScrollBars style or without HasScroll; a
		/// non-main axis also needs IndependentScrollBars.
		/// </summary>
		private bool NeedsScrollBar(ScaleInfoBase scaleInfo) {
			if (scaleInfo.IsPrinting) {
				return false;
			}
			if (!scaleInfo.IsStyle(ChartStyles.ScrollBars)) {
				return false;
			}
			if (!HasScroll) {
				return false;
			}
			if (IsMainAxis) {
				return true;
			}
			return scaleInfo.IsStyle(ChartStyles.IndependentScrollBars);
		}

		internal void Paint(ScaleInfoBase scaleInfo, IGraphicsEx gx, int width, int height) {
			// The main axis runs along the height, and the others along the width.
			int length = isMainAxis ? height : width;
			Rectangle[] margins = scaleInfo.GetMarginsArray();
			LayoutLabelBounds(margins, BuildLayout(scaleInfo, gx, scaleInfo.IsFlag(AttributesFlags.Show3D), margins));
			Size labelSize;
			ILabelCollection labelCollection = MeasureLabelExtent(gx, false, out labelSize);
			int labelExtent = IsScrollableFor(scaleInfo) ? labelSize.Width : labelSize.Height;
			ComputeScrollLayout(scaleInfo, length, labelExtent);
			// Scroll layout is computed even for hidden axes, but label arrangement and scroll bar
			// setup are skipped.
			if (!Visible) {
				return;
			}
			ArrangeLabels(scaleInfo, gx, length, labelCollection, labelSize);
			if (NeedsScrollBar(scaleInfo)) {
				InitializeScrollBar(scaleInfo, length, this);
			}
		}

		internal void SetOrigin(int x, int y) {
			origin = new Point(x, y);
		}

		internal void PaintAxis(ScaleInfoBase scaleInfo, IGraphicsEx gx, Rectangle[] bounds) {
			// Does nothing until Paint has created a scroll bar.
			if (scrollBar == null) {
				return;
			}
			AxisPaintState state = BuildLayout(scaleInfo, gx, scaleInfo.IsFlag(AttributesFlags.Show3D), bounds);
			ComputeLabelBounds(bounds[4], state, scaleInfo, gx);
		}

		private void InitializeScrollBar(ScaleInfoBase scaleInfo, int length, IScrollBarContainer container) {
			if (scrollBar == null) {
				// The owner is fixed at creation: with independent scroll bars it is this axis,
				// and otherwise the given container; later calls only re-initialize.
				IScrollBarContainer owner = scaleInfo.IsStyle(ChartStyles.IndependentScrollBars) ? this : container;
				scrollBar = new EmbeddedScrollBar(owner);
			}
			EmbeddedScrollBar.Flags flags = EmbeddedScrollBar.Flags.DrawBox;
			if (IsScrollableFor(scaleInfo)) {
				flags |= EmbeddedScrollBar.Flags.Horz;
			}
			if (Inverted) {
				flags |= EmbeddedScrollBar.Flags.Inverted;
			}
			// Position is set before Initialize receives the length, page size, step and
			// orientation flags.
			scrollBar.Position = ScrollPositionPercentage;
			scrollBar.Initialize(length, ScrollPageSize, ScrollStep, flags);
		}

		private void LayoutAxis(ChartPainter painter, Rectangle bounds, AxisPaintState state) {
			ScaleInfoBase scaleInfo;
			IGraphicsEx gx;
			scaleInfo = painter.m_scaleInfo;
			gx = painter.m_gx;
			bounds = ComputeLabelBounds(bounds, state, scaleInfo, gx);
		}
	}
}
