using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The attributes a series and its points are painted with, their highlight state and the labels the painter asks for.
	internal sealed partial class ChartPainter
	{
		// the alpha of what is dimmed while something else is highlighted (DimColorEffect's default)
		private const int DimmedAlpha = 32;

		// The element the hit test found among the titles: the title whose painting covered the point.
		internal IHitTestElement HitTestElement { get; set; }

		#region Series and point attributes

		// The global attributes, with what the series sets over them, completed with the chart's defaults.
		public override AttributesBase GetSeriesAttributes(int seriesIndex)
		{
			// The series works on a clone, so what it sets never reaches the global attributes
			// shared by the next series.
			AttributesBase attributes = this.m_attributesGlobal.Clone();
			attributes.multiMask = this.m_attributesGlobal.multiMask;
			SeriesAttributes series = this.m_chart.GetSeries(seriesIndex);
			if (series != null)
			{
				series.Apply(attributes);
				// Only a marker size the series sets itself is converted to physical units here.
				// The short cast truncates.
				if (series.IsAttributeSet(AttributeCode.MarkerSize))
					attributes.markerSize = (short)this.m_scaleInfo.LogicalToPhysical(attributes.markerSize);
				// The series' gallery fills in only when the globals name none, and typeProp is
				// recomputed so its flags match that gallery.
				if (attributes.galleryType == null)
				{
					attributes.galleryType = series.GalleryType;
					attributes.galleryTypeEx = series.GalleryTypeEx;
					if (attributes.galleryType != null)
						attributes.typeProp = attributes.galleryType.GetProperties((int)attributes.gallery);
				}
			}
			attributes.seriesIndex = seriesIndex;
			// -1 marks these as series-level attributes.
			attributes.pointIndex = -1;
			if (attributes.axisX == null)
				attributes.axisX = this.m_chart.AxisX;
			if (attributes.axisY == null)
				attributes.axisY = this.m_chart.AxisY;
			// Series attributes always use the first scale of their Y axis.
			attributes.scaleY = attributes.axisY.Scales[0];
			// A series that isn't stacked gets Stacked.No even when the chart stacks.
			attributes.stacked = this.IsStackedSeries(attributes) ? this.m_scaleInfo.m_stacked : Stacked.No;
			attributes.bounds = this.m_plotAreaBounds;
			// These colors are adjusted here. CompleteAttributes adjusts the palette color it
			// fills in, so every color ends adjusted.
			attributes.color = this.AdjustColor(attributes.color);
			attributes.alternateColor = this.AdjustColor(attributes.alternateColor);
			this.CompleteAttributes(attributes);
			// Series-level dimming or highlight happens only when neither point nor marker
			// highlighting is on.
			if (this.m_modeHighlight != HighlightModes.None && (this.m_flags & (PaintMarkFlags.HighlightPoint | PaintMarkFlags.HighlightMarker)) == PaintMarkFlags.None)
				this.DimOrHighlight(attributes, seriesIndex, -1, false);
			return attributes;
		}

		public override AttributesBase GetPointAttributes(AttributesBase seriesAttributes, int pointIndex)
		{
			return this.ResolvePointAttributes(seriesAttributes, pointIndex, false);
		}

		// Galleries of one series (pie, pyramid) and "each bar" charts color every point with its own palette color.
		private void ApplyEachBarColor(AttributesBase attributes, int point)
		{
			attributes.color = this.Ambient.GetDefaultSeriesColor(point);
		}

		// What is still unset takes the chart's defaults: the series color of the palette, the point labels' color and
		// font, the font of character markers.
		private void CompleteAttributes(AttributesBase attributes)
		{
			// A negative series index still takes the first palette color.
			if (attributes.color.IsEmpty)
				attributes.color = this.AdjustColor(this.Ambient.GetDefaultSeriesColor(Math.Max(attributes.seriesIndex, 0)));
			if (attributes.pointLabels.textColor.IsEmpty)
				attributes.pointLabels.textColor = this.ResolveElementColor(ElementColor.PointLabels, Color.Empty);
			if (attributes.pointLabels.font == null)
				attributes.pointLabels.font = ((IDisplayAmbient)this.Ambient).AmbientFont;
			if (attributes.markerFont == null)
				attributes.markerFont = ((IDisplayAmbient)this.Ambient).AmbientFont;
		}

		private bool IsStackedSeries(AttributesBase attributes)
		{
			// All four must hold. The null check on m_stackedInfo comes before IsSeriesStacked.
			return this.m_scaleInfo.m_stacked != Stacked.No && this.m_scaleInfo.m_stackedInfo != null &&
				(attributes.typeProp & GalleryProp.Stacked) != 0 && this.m_scaleInfo.IsSeriesStacked(attributes.seriesIndex);
		}

		#endregion

		#region Highlight

		// The state of a series (point < 0) or of one of its points under the highlight the resolver holds:
		// highlighted wins over dimmed, which wins over normal.
		internal HighlightState GetHighlightState(int series, int point, bool inBetween, bool connectedMarkers)
		{
			if (this.m_modeHighlight == HighlightModes.None || this.m_highlightManager == null)
				return HighlightState.Normal;
			SeriesPointInfo info = new SeriesPointInfo();
			info.Series = series;
			info.Point = point;
			info.InBetween = inBetween;
			info.ConnectedMarkers = connectedMarkers;
			HighlightState state = HighlightState.Normal;
			// Each enabled highlight kind adds its state. Point and marker kinds count only for a
			// point, so a series query (point < 0) consults only the series highlight.
			if ((this.m_flags & PaintMarkFlags.HighlightSeries) != PaintMarkFlags.None)
				state = CombineStates(state, this.m_highlightManager.GetState(HighlightType.Series, info));
			if (point >= 0 && (this.m_flags & PaintMarkFlags.HighlightPoint) != PaintMarkFlags.None)
				state = CombineStates(state, this.m_highlightManager.GetState(HighlightType.Point, info));
			if (point >= 0 && (this.m_flags & PaintMarkFlags.HighlightMarker) != PaintMarkFlags.None)
				state = CombineStates(state, this.m_highlightManager.GetState(HighlightType.SeriesPoint, info));
			return state;
		}

		/// <summary>
		/// The order of the arguments doesn't matter. The result is Normal only when both states
		/// are Normal.
		/// </summary>
		private static HighlightState CombineStates(HighlightState first, HighlightState second)
		{
			if (first == HighlightState.Highlighted || second == HighlightState.Highlighted)
				return HighlightState.Highlighted;
			if (first == HighlightState.Dimmed || second == HighlightState.Dimmed)
				return HighlightState.Dimmed;
			return HighlightState.Normal;
		}

		// Highlighted: the chart's highlight attributes and the gallery's own highlight (a wider line...);
		// dimmed: every color of the attributes turns translucent.
		public override void ApplyHighlight(HighlightState highlightState, AttributesBase attributes)
		{
			if (highlightState == HighlightState.Highlighted)
			{
				// With NoHighlightAttr the state stays Highlighted, but the attributes are left
				// unchanged.
				if ((this.m_flags & PaintMarkFlags.NoHighlightAttr) != PaintMarkFlags.None)
					return;
				this.m_highlightManager.ApplyHighlight(attributes);
				// The gallery's highlight is applied after the chart's, so it wins where both set
				// the same attribute.
				if (attributes.galleryType != null)
				{
					PointAttributes galleryHighlight = attributes.galleryType.GetAttr((int)attributes.gallery, GalleryAttribute.Highlight, null, this) as PointAttributes;
					if (galleryHighlight != null)
						galleryHighlight.Apply(attributes);
				}
			}
			else if (highlightState == HighlightState.Dimmed)
			{
				DimColorEffect.ApplyAlphaToAttributes(attributes, DimmedAlpha, true);
			}
		}

		public override bool DimOrHighlight(AttributesBase attributes, int seriesIndex, int pointIndex, bool inBetween)
		{
			// True only when both the Connected and the Marker bits are set.
			bool connectedMarkers = (attributes.typeProp & (GalleryProp.Connected | GalleryProp.Marker)) == (GalleryProp.Connected | GalleryProp.Marker);
			HighlightState state = this.GetHighlightState(seriesIndex, pointIndex, inBetween, connectedMarkers);
			// The state is stored even when Normal, so m_highlightState always reflects the last
			// query.
			this.m_highlightState = state;
			// Returns true for any highlighted or dimmed state, even when NoHighlightAttr left the
			// attributes unchanged.
			if (state == HighlightState.Normal)
				return false;
			this.ApplyHighlight(state, attributes);
			return true;
		}

		internal Color GetHighlightColor(Color color, HighlightState state)
		{
			if (state == HighlightState.Dimmed)
				return DimColorEffect.ApplyDefaultAlpha(color);
			return color;
		}

		public override Pen CreatePenWithDimming(Line line, HighlightState highlightState)
		{
			return line.CreatePen(this.GetHighlightColor(line.Color, highlightState));
		}

		#endregion

		#region Labels

		// Percentage galleries label a point with its share: the point labels' format when one is set (its macros
		// expand), otherwise the point's axis label (when the X axis has labels) and the percentage.
		public override void InitPercentageLabel(AttributesBase attributes, out PercLabelInfo percLabel)
		{
			percLabel = new PercLabelInfo();
			percLabel.format = attributes.pointLabels.format;
			percLabel.showPercentage = true;
			percLabel.showValue = false;
			// showValue starts false, so the value part of GetPercentageLabel stays off unless a
			// caller sets it.
			percLabel.showText = attributes.axisX != null && attributes.axisX.Labels.Count > 0;
			// Without a Y axis the percentage has no decimals.
			percLabel.decimals = attributes.axisY != null ? attributes.axisY.LabelsFormat.Decimals : 0;
		}

		public override string GetPercentageLabel(AttributesBase attributes, PercLabelInfo percLabel, double relativeValue, int pointIndex)
		{
			// When a format is set, the expanded format is the whole label and nothing else is
			// appended.
			if (!string.IsNullOrEmpty(percLabel.format))
				return this.m_chart.ExpandMacros(percLabel.format, HitType.Point, attributes.seriesIndex, pointIndex, ExpandMacroStyles.None);
			StringBuilder text = new StringBuilder();
			if (percLabel.showText)
			{
				IList<string> labels = attributes.axisX.Labels;
				// A missing or empty axis label adds nothing, and so no separating space follows.
				if (pointIndex >= 0 && pointIndex < labels.Count && !string.IsNullOrEmpty(labels[pointIndex]))
					text.Append(labels[pointIndex]);
			}
			if (percLabel.showValue)
			{
				if (text.Length > 0)
					text.Append(' ');
				double value = this.m_scaleInfo.m_data.Y[attributes.seriesIndex, pointIndex];
				text.Append(attributes.axisY.GetValueFormat().FormatNumber(value));
			}
			if (percLabel.showPercentage)
			{
				if (text.Length > 0)
					text.Append(' ');
				// With decimals 1 and relativeValue 0.256 the format is "F1", giving "25.6%" (the
				// decimal separator follows the current culture). Negative decimals clamp to "F0".
				string format = "F" + Math.Max(percLabel.decimals, 0).ToString(CultureInfo.InvariantCulture);
				text.Append((relativeValue * 100.0).ToString(format, CultureInfo.CurrentCulture));
				text.Append('%');
			}
			return text.ToString();
		}

		public override string GetAxisLabelFromEvent(Axis axis, string label)
		{
			// Only axes with the Notify style raise the event. The label is replaced only when the
			// handler changed the text.
			if (axis != null && (axis.Style & AxisStyles.Notify) != 0)
			{
				AxisLabelEventArgs e = new AxisLabelEventArgs(axis, label);
				this.m_chart.OnGetAxisLabel(e);
				if (e.TextChanged)
					label = e.Text;
			}
			return label;
		}

		public override void SelectSeriesPointUIObject(int series, int point)
		{
		}

		#endregion

		#region Segment breaks

		// Lines: a new segment where the pen changes or where the line crosses an edge of the plot.
		public static bool IsClippedBreak(PaintMarkBase paint, AttributesBase previous, AttributesBase current, LogicalItem[] items, int previousIndex, int currentIndex)
		{
			if (ChartPainter.IsCurveBreak(paint, previous, current, items, previousIndex, currentIndex))
				return true;
			if (currentIndex <= 0)
				return false;
			// The predecessor here is always the item just before currentIndex, not previousIndex.
			// A break occurs when the two items lie in different vertical zones, e.g. one inside
			// and one above the top edge.
			return GetVerticalZones(ref items[currentIndex - 1]) != GetVerticalZones(ref items[currentIndex]);
		}

		// Curves: a new segment only where the pen changes (the spline runs through clipped points).
		public static bool IsCurveBreak(PaintMarkBase paint, AttributesBase previous, AttributesBase current, LogicalItem[] items, int previousIndex, int currentIndex)
		{
			// The same instance means the same pen, so no comparison is needed.
			if (ReferenceEquals(previous, current))
				return false;
			return !ChartPainter.AreAttributesEqual(previous, current);
		}

		private static ClippingZones GetVerticalZones(ref LogicalItem item)
		{
			ClippingInfo info = item.GetClippingInfo(ClippingMember.YValues);
			if (info == null)
				return ClippingZones.None;
			// Horizontal zone bits are masked out. An item without clipping info counts as inside.
			return info.zones & (ClippingZones.Top | ClippingZones.Bottom);
		}

		#endregion
	}
}
