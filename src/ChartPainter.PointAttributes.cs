/*
 * Works out the effective drawing attributes of each data point and supplies the brushes and pens
 * drawn with them, with a measure-only mode that forces black, solid drawing.
 * ResolvePointAttributes starts from the series attributes and applies, in order, each-bar color,
 * stored per-point attributes, conditional attributes, highlight dimming and selection. Each of
 * these goes onto one lazily made clone, so the series object passed in is not changed by them.
 * The brush and pen getters hand off to m_markerResources unless m_measureOnly is set, and the
 * measure-only pen getters overwrite fields of the caller's attributes. The chart-based
 * constructor copies the global attributes and reads the highlight resolver once for the whole
 * painter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	internal sealed partial class ChartPainter : PaintMarkBase
	{
        /// <summary>
        /// Returns either the passed-in attributes or a changed clone of them; callers should not
        /// assume which. The incoming point is mapped through the data's GetPointIndex before any
        /// per-point lookup.
        /// </summary>
        private AttributesBase ResolvePointAttributes(AttributesBase attributes, int point, bool highlightFlag)
        {
            AttributesBase attributesBase = attributes;
            // The unmapped index is kept because DimOrHighlight is given the original point, while
            // every other lookup below uses the mapped one.
            int originalPoint = point;
            point = this.m_scaleInfo.m_data.GetPointIndex(point);
            // True for one-series galleries or when EachBar is set; it gives each point its own
            // color and, when points are not serialized, also turns on highlight handling below.
            bool flag = (attributes.typeProp & GalleryProp.OneSeries) != 0 || attributes.IsFlag(AttributesFlags.EachBar);
            if (flag)
            {
                attributesBase = attributesBase.Clone();
                this.ApplyEachBarColor(attributesBase, point);
            }
            bool flag2 = false;
            // With serialized points, any active highlight mode enables dimming; otherwise dimming
            // needs the point or marker highlight flags set in the constructor, or the per-point
            // color case.
            if (this.m_chart.ShouldSerializePoint())
            {
                if (this.m_chart.Points.HasPointAttributes(attributes.seriesIndex, point))
                {
                    // Each change below checks ReferenceEquals first, so there is at most one
                    // clone per call and the shared series attributes are left as they were.
                    if (ReferenceEquals(attributesBase, attributes))
                    {
                        attributesBase = attributes.Clone();
                    }
                    this.m_chart.Points.ApplyPointAttributes(attributes.seriesIndex, point, attributesBase);
                }
                if (this.m_modeHighlight != HighlightModes.None)
                {
                    flag2 = true;
                }
            }
            else if (this.m_modeHighlight != HighlightModes.None)
            {
                flag2 = (this.m_flags & (PaintMarkFlags.HighlightPoint | PaintMarkFlags.HighlightMarker)) != PaintMarkFlags.None || flag;
            }
            // A clone is made whenever the collection has entries, even if no condition matches
            // this point.
            if (this.m_chart.ConditionalAttributesCollection != null && this.m_chart.ConditionalAttributesCollection.Count > 0)
            {
                if (ReferenceEquals(attributesBase, attributes))
                {
                    attributesBase = attributes.Clone();
                }
                PointAttributes conditionalAttributes = this.m_chart.ConditionalAttributesCollection.GetConditionalAttributes(this.m_scaleInfo.m_data, attributes.seriesIndex, point);
                if (conditionalAttributes != null)
                {
                    conditionalAttributes.Apply(attributesBase);
                }
            }
            // Highlighting runs after the conditional attributes and before selection, so
            // selection attributes are applied last and override what the earlier steps set.
            if (flag2)
            {
                if (ReferenceEquals(attributesBase, attributes))
                {
                    attributesBase = attributes.Clone();
                }
                this.DimOrHighlight(attributesBase, attributes.seriesIndex, originalPoint, highlightFlag);
            }
            if (this.m_chart.Selection.IsSelected(attributes.seriesIndex, point))
            {
                if (ReferenceEquals(attributesBase, attributes))
                {
                    attributesBase = attributes.Clone();
                }
                this.m_chart.Selection.Attributes.Apply(attributesBase);
            }
            // Only a clone gets the mapped point index and color adjustment, and only colors that
            // differ from the input's are passed to AdjustColor. For example, if selection changed
            // color, the new color is adjusted, while an unchanged alternate color is left as it
            // was.
            if (!ReferenceEquals(attributesBase, attributes))
            {
                attributesBase.pointIndex = point;
                if (attributesBase.color != attributes.color)
                {
                    attributesBase.color = this.AdjustColor(attributesBase.color);
                }
                if (attributesBase.alternateColor != attributes.alternateColor)
                {
                    attributesBase.alternateColor = this.AdjustColor(attributesBase.alternateColor);
                }
            }
            // Runs on both paths, so when nothing needed a clone it acts on the caller's
            // attributes directly.
            this.CompleteAttributes(attributesBase);
            return attributesBase;
        }

        public override System.Drawing.Brush GetFillBrush(DravoTec.WinForms.Internal.AttributesBase attributes)
        {
            // Measuring needs shape only, so the shared black brush stands in for any fill.
            if (m_measureOnly)
            {
                return m_blackBrush;
            }
            return m_markerResources.GetFillBrush2(m_scaleInfo, attributes);
        }

        public override System.Drawing.Brush GetMarkerBrush(DravoTec.WinForms.Internal.AttributesBase attributes)
        {
            if (m_measureOnly)
            {
                return m_blackBrush;
            }
            // Counts as a marker only when the gallery is both connected and marked; a marker-only
            // gallery passes false.
            bool marker = (attributes.typeProp & GalleryProp.Connected) != 0 && (attributes.typeProp & GalleryProp.Marker) != 0;
            HighlightState highlightState = this.GetHighlightState(attributes.seriesIndex, attributes.pointIndex, false, marker);
            // A dimmed hollow marker is filled with white carrying the point color's alpha, e.g.
            // alpha 128 gives half-transparent white. Unlike the other paths, this creates a new
            // brush on each call.
            if (highlightState == HighlightState.Dimmed && (MarkerStyle)attributes.GetAttribute(AttributeCode.MarkerStyle) == MarkerStyle.Hollow)
            {
                return new System.Drawing.SolidBrush(Color.FromArgb((int)attributes.color.A, Color.White));
            }
            return m_markerResources.GetMarkerBrush2(m_scaleInfo, attributes);
        }

        public override System.Drawing.Pen GetBorderPen(DravoTec.WinForms.Internal.AttributesBase attributes)
        {
            // Measure mode edits the caller's attributes in place: a solid line, width 1 raised to
            // 2 (other widths kept), black colors, solid fill and no border effect.
            if (m_measureOnly)
            {
                attributes.line.dashStyle = DashStyle.Solid;
                if (attributes.line.width == 1)
                {
                    attributes.line.width = 2;
                }
                attributes.color = Color.Black;
                attributes.border.color = Color.Black;
                attributes.fillMode = FillMode.Solid;
                attributes.borderEffect = BorderEffect.None;
            }
            return m_markerResources.GetBorderPen2(attributes);
        }

        public override System.Drawing.Pen GetMarkerPen(DravoTec.WinForms.Internal.AttributesBase attributes)
        {
            // Same in-place measure-mode edits as the border pen, except the line dash style and
            // width are left as they are.
            if (m_measureOnly)
            {
                attributes.color = Color.Black;
                attributes.border.color = Color.Black;
                attributes.fillMode = FillMode.Solid;
                attributes.borderEffect = BorderEffect.None;
            }
            return m_markerResources.GetLinePen(attributes);
        }

        public System.Drawing.Brush GetAlternateBrush(DravoTec.WinForms.Internal.AttributesBase attributes)
        {
            // Returns the label background brush from the marker resources despite the method's
            // name.
            if (m_measureOnly)
            {
                return m_blackBrush;
            }
            return m_markerResources.GetLabelBackBrush(attributes);
        }

        public System.Drawing.Pen GetPointLabelPen(DravoTec.WinForms.Internal.AttributesBase attributes)
        {
            if (m_measureOnly)
            {
                // Only the label border color is forced to black; the rest of the label settings
                // stay as given.
                attributes.pointLabels.borderColor = Color.Black;
            }
            return m_markerResources.GetLabelBorderPen(attributes);
        }

        /// <summary>
        /// Compares only the border flag, border effect, main color, line, border and gallery
        /// properties; fill mode, alternate color and image are not checked here.
        /// </summary>
        public static bool AreAttributesEqual(DravoTec.WinForms.Internal.AttributesBase first, DravoTec.WinForms.Internal.AttributesBase second)
        {
            if (first.IsFlag(AttributesFlags.NoBorders) != second.IsFlag(AttributesFlags.NoBorders))
            {
                return false;
            }
            if (first.borderEffect != second.borderEffect)
            {
                return false;
            }
            if (first.color != second.color)
            {
                return false;
            }
            if (!first.line.Equals(ref second.line))
            {
                return false;
            }
            if (!first.border.Equals(ref second.border))
            {
                return false;
            }
            return first.typeProp == second.typeProp;
        }

        /// <summary>
        /// Which fields count depends on the fill mode: solid compares color only, monochrome and
        /// pattern add the alternate color and image, and gradient adds the alternate color and the
        /// Y axis pane index.
        /// </summary>
        public static bool AreFillAttributesEqual(DravoTec.WinForms.Internal.AttributesBase first, DravoTec.WinForms.Internal.AttributesBase second)
        {
            if (first.fillMode != second.fillMode)
            {
                return false;
            }
            switch (first.fillMode)
            {
            case FillMode.Solid:
                return first.color == second.color;
            case FillMode.Monochrome:
            case FillMode.Pattern:
                if (second.color != first.color)
                {
                    return false;
                }
                if (second.alternateColor != first.alternateColor)
                {
                    return false;
                }
                return second.image == first.image;
            case FillMode.Gradient:
                if (second.color != first.color)
                {
                    return false;
                }
                if (second.alternateColor != first.alternateColor)
                {
                    return false;
                }
                return second.axisY.Pane.Index == first.axisY.Pane.Index;
            }
            // Any other fill mode counts as unequal even when both sides match.
            return false;
        }

        public override double GetXValue(int series, int point, AxisX axis, GalleryProp galleryProp)
        {
            double num;
            // Uses the stored X value of the point when X data is on; otherwise asks the axis for
            // the point's position, centered when the gallery sets Centered.
            if (m_scaleInfo.m_useXData)
            {
                num = m_scaleInfo.m_data.X[series, point];
            }
            else
            {
                num = axis.GetPointValue(point, (galleryProp & GalleryProp.Centered) != 0);
            }
            return num;
        }

        /// <summary>
        /// Sets up only the graphics, stack and store; the chart, scale info and highlight fields
        /// are not assigned here.
        /// </summary>
        public ChartPainter(SysaVo.WinForms.Internal.IGraphicsEx graphics)
        {
            m_gx = graphics;
            GraphicsStack = new Stack<IGraphicsEx>();
            m_graphicStore = new Dictionary<string, IGraphicsEx>();
            RegisterGraphics(m_gx, null);
            m_highlightState = HighlightState.Normal;
            m_paintBarFlags = PaintBar.Normal;
        }

        /// <summary>
        /// Runs the full chart setup with measuring off, then registers the given graphics and
        /// replaces the default paint-bar flags.
        /// </summary>
        public ChartPainter(DravoTec.WinForms.Chart chart, SysaVo.WinForms.Internal.IGraphicsEx graphics, DravoTec.WinForms.Adornments.Internal.PaintBar paintBar) : this(chart, false)
        {
            m_gx = graphics;
            RegisterGraphics(m_gx, null);
            m_paintBarFlags = paintBar;
        }

        public ChartPainter(DravoTec.WinForms.Chart chart, bool measureOnly)
        {
            GraphicsStack = new Stack<IGraphicsEx>();
            m_graphicStore = new Dictionary<string, IGraphicsEx>();
            m_paintBarFlags = PaintBar.Normal;
            m_chart = chart;
            m_chartOwner = chart;
            m_scaleInfo = m_chartOwner.ScaleInfo;
            if (m_scaleInfo.m_engine3D != null)
            {
                m_engine3D = m_scaleInfo.m_engine3D;
            }
            else
            {
                m_engine3D = new Renderer3D(m_chart.View3D);
            }
            // Hit testing and measure-only mode are driven by the same argument.
            m_measureOnly = (m_hitTesting = measureOnly);
            m_highlightManager = chart.Highlight;
            m_highlightState = HighlightState.Normal;
            if (measureOnly)
            {
                m_modeHighlight = HighlightModes.None;
            }
            else
            {
                m_modeHighlight = m_highlightManager.Mode;
                // Highlighting stays on only when the mode includes the On bit; any other mode is
                // cleared to None.
                if ((m_modeHighlight & HighlightModes.On) == HighlightModes.None)
                {
                    m_modeHighlight = HighlightModes.None;
                }
                else
                {
                    IHighlightResolver resolver = m_highlightManager.Resolver;
                    // One SeriesPointInfo is shared by all three queries; the highlighted series
                    // is read from it right after the series query.
                    SeriesPointInfo seriesPointInfo = new SeriesPointInfo();
                    if (resolver.CanHighlight(HighlightType.Series, seriesPointInfo) != Highlightable.No)
                    {
                        m_flags |= PaintMarkFlags.HighlightSeries;
                        m_highlightedSeries = seriesPointInfo.Series;
                    }
                    if (resolver.CanHighlight(HighlightType.Point, seriesPointInfo) != Highlightable.No)
                    {
                        m_flags |= PaintMarkFlags.HighlightPoint;
                    }
                    if (resolver.CanHighlight(HighlightType.SeriesPoint, seriesPointInfo) != Highlightable.No)
                    {
                        m_flags |= PaintMarkFlags.HighlightMarker;
                    }
                }
            }
            MultiFlag multiMask = m_chartOwner.GlobalAttributes.multiMask;
            // The global attributes are cloned so the painter's flag, stacking, size and color
            // changes do not touch the chart's own copy; multiMask is read first and set again on
            // the clone.
            m_attributesGlobal = m_chartOwner.GlobalAttributes.Clone();
            m_attributesGlobal.flags = m_scaleInfo.m_attributesFlags;
            m_attributesGlobal.multiMask = multiMask;
            m_attributesGlobal.stacked = m_scaleInfo.m_stacked;
            // Marker size is held in logical units and converted to physical units once here,
            // narrowed to short.
            m_attributesGlobal.markerSize = (short)m_scaleInfo.LogicalToPhysical((int)m_attributesGlobal.markerSize);
            m_attributesGlobal.pointLabels.textColor = ResolveElementColor(ElementColor.PointLabels, m_attributesGlobal.pointLabels.textColor);
            m_dwTypeExVal = m_chart.ExtraStyle;
            if (m_measureOnly)
            {
                // Measure mode also switches the 3D renderer and chart style to monochrome and
                // clears SingleColor from the mask.
                m_engine3D = m_engine3D.GetMonochrome();
                m_attributesGlobal.multiMask &= ~MultiFlag.SingleColor;
                m_dwTypeExVal |= ChartStyles.Monochrome;
            }
            m_axesStyle = chart.AxesStyle;
            m_blackBrush = Brushes.Black;
            m_blackPen = Pens.Black;
        }
	}
}
