using System.Collections.Generic;
using System.Drawing;
using DravoTec.WinForms.Adornments.Internal;
using SysaVo.WinForms.Internal;
using System.Diagnostics;
using DravoTec.WinForms.Internal.Highlight;

namespace DravoTec.WinForms.Internal
{
	/// <summary>
	/// This contains all the common painting properties of painting.
	/// </summary>
	public abstract partial class PaintMarkBase
	{
        /// <summary>
        /// Name of the default graphic.
        /// </summary>
        protected const string DefaultText = "DEFAULT";

        abstract public bool HitTestCheck();
		abstract public void ResetHitTest();

		public ScaleInfoBase m_scaleInfo;
		public IHighlightManager m_highlightManager;
		public HighlightModes m_modeHighlight;
		public HighlightState m_highlightState;
		public int m_highlightedSeries;
		public bool m_hasAxes;
		public PaintBar m_paintBarFlags;
		public Rectangle m_plotAreaBounds;
        public IGraphicsEx m_gx;
        public Dictionary<string, IGraphicsEx> m_graphicStore;
		public bool m_hitTesting;
		public Brush m_brushClipped;

        protected Stack<IGraphicsEx> GraphicsStack;

		public int m_firstSeries;
		public int m_lastSeries;
		public int m_seriesSign;

		public int m_firstPoint;
		public int m_lastPoint;
		public int m_pointSign;

		public IEngine3D m_engine3D;

		public bool m_measureOnly;
		public PaintMarkFlags m_flags;

		public AttributesBase m_attributesGlobal;

		public AxesStyle m_axesStyle;

		public Point m_hitTestPoint;

		public ChartStyles m_dwTypeExVal;
		abstract public void InitPercentageLabel(AttributesBase attributes, out PercLabelInfo percLabel);
		abstract public string GetPercentageLabel (AttributesBase attributes, PercLabelInfo percLabel, double relativeValue, int pointIndex);
		abstract public Color BackColor { get;}
		abstract public Color InsideColor { get;}

		abstract public string GetPointLabelFromEvent (Axis axis, string label, int series, int point);
		abstract public string GetAxisLabelFromEvent(Axis axis, string label);

		/// <summary>
		/// Selects a Series object in the ChartArea.
		/// </summary>
		/// <param name="nSeries">The index of the series.</param>
        [Conditional("SERVER")]
		abstract public void SelectSeriesUIObject(int nSeries);

		/// <summary>
		/// Selects a Point object in the ChartArea.
		/// </summary>
		/// <param name="nPoint">The index of the point.</param>
        [Conditional("SERVER")]
		abstract public void SelectPointUIObject(int nPoint);

		/// <summary>
		/// Selects a point object in the ChartArea.
		/// </summary>
		/// <param name="series">The index of the series.</param>
		/// <param name="point">The index of the point.</param>
        [Conditional("SERVER")]
		abstract public void SelectSeriesPointUIObject(int series, int point);

		/// <summary>
		/// Selects a Series/Point object combination that was previously hit tested (<see cref="ResetHitTest"/>) 
		/// </summary>
		/// <param name="series">The series index to select.</param>
		/// <param name="point">The point index to select.</param>
		/// <param name="inBetween">Whether a point between 2 indices should be selected.</param>
        [Conditional("SERVER")]
		abstract public void SelectSeriesPointUIObject(int series, int point, bool inBetween);

		abstract public IHitTestElement SetHitPoint( int seriesIndex, int pointIndex, bool inPoint, GalleryProp galleryProperties);
		abstract public bool HitTestPoint( int seriesIndex, int pointIndex);
		abstract public bool HitTestPointSegment( int seriesIndex, int pointIndex, bool hasMarkers);

		abstract public AttributesBase GetSeriesAttributes( int seriesIndex);
		abstract public AttributesBase GetPointAttributes( AttributesBase seriesAttributes, int pointIndex);

		abstract public Brush GetFillBrush(AttributesBase attributes);
		abstract public Brush GetMarkerBrush(AttributesBase attributes);
		abstract public Pen GetBorderPen(AttributesBase attributes);
		abstract public Pen GetMarkerPen(AttributesBase attributes);

		abstract public void EnumerateSegments(LogicalItem[] logicalItems, AttributesBase seriesAttributes, SegmentPainterDelegate enumerator, SegmentBreakTestDelegate comparer);
		abstract public void EnumerateLogicalItems(LogicalItem[] logicalItems, AttributesBase seriesAttributes, LogicalItemPainterDelegate enumerator);

		abstract public double GetXValue(int seriesIndex, int pointIndex, AxisX axisX, GalleryProp galleryProperties);

		abstract public void ApplyHighlight(HighlightState highlightState, AttributesBase attributes);

		abstract public bool DimOrHighlight(AttributesBase attributes, int seriesIndex, int pointIndex, bool inBetween);
		abstract public Pen CreatePenWithDimming(Line line, HighlightState highlightState);

		abstract public void PaintPointLabelAtLocation(AttributesBase attributes, StringAlignment alignment, StringAlignment lineAlignment, string label, Point location);
		abstract public void PaintPointMarkerAtLocation(AttributesBase attributes, Point location);

		/// <summary>
		/// True when any bit of the mask is set, not only when all of them are. m_attributesGlobal
		/// must be assigned before this or IsFlag is called.
		/// </summary>
		public bool IsMulti( MultiFlag dwMultiMask)
		{
			return (m_attributesGlobal.multiMask & dwMultiMask) != 0;
		}

		/// <summary>
		/// As with IsMulti, a value combining several styles matches if any one of them is set.
		/// </summary>
		public bool IsStyle( ChartStyles style)
		{
			return (m_dwTypeExVal & style) != 0;
		}

		public bool IsFlag( AttributesFlags flags)
		{
			return (m_attributesGlobal.flags & flags) != 0;
		}

		public bool ShouldCompressEqualXPixels()
		{
			// True only when all four conditions hold: the CompressEqualX style is set, the view
			// is not rotated, no hit test is running, and there are more points per page than
			// pixels across the chart area. For example, 2000 points in 800 pixels gives true,
			// while 800 points in 800 pixels gives false. The style check comes first, so
			// m_scaleInfo is read only when that style is set.
			return IsStyle(ChartStyles.CompressEqualX) &&
				   !m_scaleInfo.m_rotatedView &&
				   !m_hitTesting &&
				   m_scaleInfo.m_pointsPerPage > m_scaleInfo.m_chartAreaBounds.Width;
		}
	}
}
