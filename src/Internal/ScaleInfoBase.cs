/*
 * Holds the shared fields that measuring and painting read, leaving six data and layout questions
 * for subclasses to answer. The constructor sets a default 3D renderer and sets every direction
 * sign to 1. The helper properties either ask the subclass on each read or test bits in the flag
 * fields, so nothing they return is cached. LogicalToPhysical scales sizes by the vertical
 * resolution whenever one is set.
 */
using System;
using System.Drawing;
using DravoTec.WinForms.Adornments.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// The layout and data state of one chart: what the scales, axes and painters read while measuring and painting.
	public abstract class ScaleInfoBase
	{
		/// <summary>
		/// Divisor in LogicalToPhysical: one logical unit is one pixel at 96 per inch.
		/// </summary>
		internal const int ScreenUnits = 96;

		internal Rectangle m_chartAreaBounds;
		internal Rectangle m_plotAreaBounds;
		internal AreaMargins LayoutMargins;
		internal RepaintFlags m_pendingUpdates;
		internal UsedMargins m_usedMargins;
		internal ScaleFlags m_flags;
		internal ChartStyles m_chartStyleMask;
		internal PaneScaleInfo[] m_paneInfo;
		internal IDataEx m_data;
		internal IDataEx m_dataRaw;
		internal GalleryProp m_dwTypeProp;
		internal AttributesFlags m_attributesFlags;
		internal MultiFlag m_multiMask;
		internal Stacked m_stacked;
		internal bool m_multiStacked;
		/// <summary>
		/// Per-series stacking flags indexed by series number; null means no series is treated as
		/// stacked.
		/// </summary>
		internal SeriesStackedFlags[] m_stackedInfo;
		internal Renderer3D m_engine3D;
		internal bool m_rotatedView;
		internal bool m_horizontalChart;
		internal bool m_useXData;
		internal bool m_hideYAxes;
		internal AllowChanges m_chartAllowChanges;
		internal short m_logicalUnitsX;
		/// <summary>
		/// Zero means no device resolution is set, so LogicalToPhysical returns sizes unchanged;
		/// this vertical value scales both directions.
		/// </summary>
		internal short m_logicalUnitsY;
		internal int m_seriesCount;
		internal int m_visibleSeriesCount;
		internal int m_firstSeries;
		internal int m_lastSeries;
		internal int m_pointCount;
		internal int m_pointsPerPage;
		internal int m_scrollPosition;
		internal int m_clusterCount;
		internal int m_sideBySideCount;
		internal int m_pivotGroupCount;
		internal int m_wallWidth;
		internal int m_depth3D;
		internal int m_3DProyectionWaste;
		internal int m_zMax;
		internal int m_zWall;
		internal int m_xWall;
		internal int m_zSig;
		internal int m_x3DSig;
		internal int m_xSign;
		internal int m_ySign;
		internal int m_pointSign;
		internal int m_seriesSign;
		internal int m_minXPix;
		internal int m_maxXPix;
		internal int m_minYPix;
		internal int m_maxYPix;

		protected ScaleInfoBase()
		{
			m_engine3D = Renderer3D.CreateDefault();
			// The six sign fields start at 1 instead of the default 0.
			m_xSign = m_ySign = m_pointSign = m_seriesSign = 1;
			m_zSig = m_x3DSig = 1;
		}

		public abstract bool HasXyData();

		public abstract Rectangle[] GetMarginsArray();

		public abstract void GetSeriesRange(int seriesNdx, out int start, out int end);

		public abstract bool IsLegendVisible();

		public abstract ILabelCollection GetZAxisLabels();

		public abstract void ScrollDataTo(int position);

		internal bool UseXData
		{
			// Asks the subclass on every read.
			get { return HasXyData(); }
		}

		internal bool IsPrinting
		{
			get { return (m_flags & ScaleFlags.Print) != 0; }
		}

		internal bool HasFloor
		{
			get { return (m_flags & ScaleFlags.Floor) != 0; }
		}

		internal bool LegendBoxVisible
		{
			get { return IsLegendVisible(); }
		}

		// Logical sizes are screen pixels (96 dpi); while printing they are scaled to the device resolution.
		internal int LogicalToPhysical(int value)
		{
			// Example: with m_logicalUnitsY = 600, a value of 10 gives 10 * 600 / 96 = 62.5, which
			// Math.Round (to even) turns into 62.
			if (m_logicalUnitsY == 0)
				return value;
			// Converting to double first keeps value * units from overflowing int and from
			// truncating before the division.
			return (int)Math.Round((double)value * m_logicalUnitsY / ScreenUnits);
		}

		internal bool IsFlag(AttributesFlags flag)
		{
			// True when any bit of the given mask is set, so a combined mask means "any of these".
			return (m_attributesFlags & flag) != 0;
		}

		internal bool IsMulti(MultiFlag flag)
		{
			return (m_multiMask & flag) != 0;
		}

		internal bool IsStyle(ChartStyles style)
		{
			return (m_chartStyleMask & style) != 0;
		}

		internal bool IsSeriesStacked(int series)
		{
			// A null array or an out-of-range index gives false rather than throwing; a flag on
			// either side counts as stacked.
			return m_stackedInfo != null && series >= 0 && series < m_stackedInfo.Length && (m_stackedInfo[series] & (SeriesStackedFlags.SomethingBelow | SeriesStackedFlags.SomethingAbove)) != 0;
		}

		internal bool HasSeriesBelow(int series)
		{
			return m_stackedInfo != null && series >= 0 && series < m_stackedInfo.Length && (m_stackedInfo[series] & SeriesStackedFlags.SomethingBelow) != 0;
		}

		internal bool HasSeriesAbove(int series)
		{
			return m_stackedInfo != null && series >= 0 && series < m_stackedInfo.Length && (m_stackedInfo[series] & SeriesStackedFlags.SomethingAbove) != 0;
		}
	}
}
