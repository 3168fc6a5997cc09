/*
 * Lays out a chart for drawing by turning its gallery, 3D and series settings into the scale state
 * that painting reads: flags, cluster and side-by-side counts, margins, plot area, 3D projection
 * and drawing signs. The m_pendingUpdates bit set drives the work: each step runs only while its
 * bit is set and clears it, so the constructor sets most bits to force a full first layout.
 * Initialize loads and reorders data and loads personalization. DrawScales then runs
 * UpdateGallery, which copies settings, resolves the cluster, stack and horizontal rules, counts
 * slots per pane in SetupScales, and repeats margin, chart-area and axis sizing until points per
 * page and label room settle. Axes, panes and the 3D renderer are resized inside that loop, so
 * their state follows the order of these calls.
 */
namespace DravoTec.WinForms
{
	using System;
	using System.Drawing;
	using DravoTec.WinForms.Adornments.Internal;
	using DravoTec.WinForms.Internal;
	using SysaVo.WinForms.Internal;

	internal sealed partial class ChartScale : ScaleInfoBase
	{
		/// <summary>
		/// Owning chart, set once in the constructor; every setting, axis and collection is read
		/// through it.
		/// </summary>
		private Chart m_chart;

		/// <summary>
		/// Starts with no logical units, scroll at zero and no 3D depth, and marks all four
		/// margins, size, layout and every command group as pending, so the first DrawScales
		/// measures margins and rebuilds the whole gallery.
		/// </summary>
		internal ChartScale (Chart chart) : base()
		{
			m_chart = chart;
			this.m_logicalUnitsY = this.m_logicalUnitsX = (short) 0;
			this.m_scrollPosition = 0;
			this.m_zMax = 0;
			this.m_pendingUpdates = RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin |
				RepaintFlags.BottomMargin | RepaintFlags.SizeChanged | RepaintFlags.RecalcLayout | 
				RepaintFlags.CommandsOther | RepaintFlags.CommandsGallery | RepaintFlags.Commands3D | RepaintFlags.CommandsAxis;
		}

		/// <summary>
		/// Rebuilds the layout only while SizeChanged is pending; UpdateGallery clears that bit
		/// first, so the second test passes only if something during the first pass set it again.
		/// plotBounds may be replaced by extension or gallery code.
		/// </summary>
		internal void DrawScales (IGraphicsEx g, bool printing, ref System.Drawing.Rectangle plotBounds)
		{
			if ((m_pendingUpdates & RepaintFlags.SizeChanged) != 0)
				UpdateGallery (g, printing, ref plotBounds);

			if ((m_pendingUpdates & RepaintFlags.SizeChanged) != 0)
				UpdateGallery (g, printing, ref plotBounds);
		}

		/// <summary>
		/// Copies gallery settings, resolves flags and builds the scales, then loops over margins,
		/// chart area, axis and pane sizing, plot area and rotation signs. Returns false when there
		/// is no data or no axis, when the sized area is empty, or when the gallery type asks for
		/// no further pass. The loop restarts when scrolling lowers the points per page or after
		/// label room has been added to the Y axes once.
		/// </summary>
		private bool UpdateGallery (IGraphicsEx measureGraphics, bool printing, ref Rectangle bounds)
		{
			// Clearing the bit before anything else lets code called below request a fresh layout
			// by setting it again.
			m_pendingUpdates &= ~RepaintFlags.SizeChanged;
			GlobalAttributes allSeries = m_chart.AllSeries;

			m_dwTypeProp = allSeries.TypeProp;
			m_multiMask = allSeries.Attributes.multiMask;
			m_attributesFlags = allSeries.Attributes.flags;
			m_useXData = UseXData;
			m_chartAllowChanges = m_chart.AllowChanges;
			m_wallWidth = m_chart.View3D.BoxThickness;		
			m_seriesCount = m_data.Series;
			m_pointCount = m_data.Points;
			m_stacked = allSeries.Stacked;

			// UpdateAttributes may rewrite m_attributesFlags from View3D, so it must follow the
			// copies above and come before the flag rules below.
			UpdateAttributes ();
			UpdateCommands ();
			m_flags &= ~ScaleFlags.InvalidGallery;
			// Extensions may replace bounds with the frame's inside rectangle before any size is
			// derived from it.
			NotifyExtensions (measureGraphics, ref bounds, printing);

			// A gallery without the Horz property is never drawn horizontal, whatever the
			// attributes ask.
			if ((m_dwTypeProp & GalleryProp.Horz) == 0)
				m_attributesFlags &= ~AttributesFlags.Horizontal;

			Attributes3D attrs3D = Setup3D ();
			bool multiGallery = IsMulti (MultiFlag.Gallery);
			bool axis = (m_dwTypeProp & GalleryProp.Axis) != 0;

			// Cluster is dropped for flat axis charts and for galleries that forbid it; otherwise
			// a gallery that must cluster gets it, but only when nothing is stacked and, with
			// mixed galleries, only when it has no axis.
			if ((!IsFlag (AttributesFlags.Show3D) && axis) || (m_dwTypeProp & GalleryProp.NoCluster) != 0)
				m_attributesFlags &= ~AttributesFlags.Cluster;
			else if ((m_dwTypeProp & GalleryProp.MustCluster) != 0 && (!multiGallery || !axis) &&
				m_stacked == Stacked.No && !m_multiStacked)
				m_attributesFlags |= AttributesFlags.Cluster;

			// These rules apply only when every series shares one gallery.
			if (!multiGallery)
			{
				if ((m_dwTypeProp & GalleryProp.Stacked) == 0)
					m_stacked = Stacked.No;

				if ((m_dwTypeProp & GalleryProp.AlwaysHorz) != 0)
					m_attributesFlags |= AttributesFlags.Horizontal;

				// Contour is forced into a straight-down 3D view (AngleX 90, AngleY 0, no
				// perspective, rotated) with Show3D and Cluster on and Y axes hidden. The depth
				// becomes the chart area height from the previous layout, because
				// m_chartAreaBounds is only assigned later in the loop.
				if (allSeries.Gallery == Gallery.Contour)
				{
					attrs3D = new Attributes3D (null);
					attrs3D.Enabled = true;
					attrs3D.AngleX = 90;
					attrs3D.AngleY = 0;
					attrs3D.Perspective = 0;
					attrs3D.Rotated = m_rotatedView = true;
					m_engine3D = new Renderer3D (attrs3D);
					m_attributesFlags |= AttributesFlags.Show3D | AttributesFlags.Cluster;
					if (m_chartAreaBounds.Height != 0)
						m_depth3D = m_chartAreaBounds.Height;
					m_hideYAxes = true;
				}
				else
					m_hideYAxes = false;
			}

			// Without Show3D the view is flat: a default renderer and no rotation, so
			// CalculateViewSigns takes its 2D branch.
			if ((m_attributesFlags & AttributesFlags.Show3D) == 0)
			{
				m_rotatedView = false;
				m_engine3D = Renderer3D.CreateDefault ();
			}

			CalculateViewSigns ();
			m_visibleSeriesCount = m_seriesCount;

			if (m_chart.SeriesAttributes != null)
				m_pivotGroupCount = m_chart.SeriesAttributes.GetPivotGroupCount ();
			else
				m_pivotGroupCount = 0;

			SetupScales ();
			RecalculateScale ();
			bool ambientDone = false;
			// Starts with every point on one page; a scrolled X axis can lower this inside the
			// loop.
			m_pointsPerPage = m_pointCount;

			while (true)
			{
				// Print is reapplied on every pass because CalculateMargins clears and restores it
				// around measuring.
				if (printing)
					m_flags |= ScaleFlags.Print;
				else
					m_flags &= ~ScaleFlags.Print;

				m_chartAreaBounds = bounds;
				CalculateMargins ();

				// With no Y data or a gallery without an axis, both main axes get a default scale
				// with no scroll, the renderer is sized from the plot width and depth, and layout
				// ends.
				if (!m_data.Y.HasData || (m_dwTypeProp & GalleryProp.Axis) == 0)
				{
					m_chart.AxisX.InitScaleWithoutData (this);
					m_chart.AxisX.ComputeScrollLayout (this, 0, 0);
					m_chart.AxisY.InitScaleWithoutData (this);
					m_chart.AxisY.ComputeScrollLayout (this, 0, 0);
					m_engine3D.Resize (ref m_chartAreaBounds, 0, AlphaColors.MulDiv (m_plotAreaBounds.Width, m_depth3D, 100), m_clusterCount);
					return false;
				}

				// Galleries that draw one series show only the first one.
				if ((m_dwTypeProp & GalleryProp.OneSeries) != 0)
				{
					m_visibleSeriesCount = 1;
					m_lastSeries = m_firstSeries;
				}

				int width = m_plotAreaBounds.Width;
				int height = m_plotAreaBounds.Height;
				// A horizontal chart runs the category axis vertically, so width and height swap
				// before the chart area is sized and the axes resized.
				if (m_horizontalChart)
					AlphaColors.Swap (ref width, ref height);

				CalculateChartArea ((int) allSeries.Attributes.volume, ref width, ref height);
				m_chart.AxisXCollection.Resize (this, measureGraphics, width, height - 1, 0, 0, !ambientDone);
				m_chart.PaneCollection.Resize (this, measureGraphics, width - 1, height - 1, !ambientDone);
				UpdatePaneBounds ();

				// When X is scrolled by point index, the visible X range gives the points per
				// page; min 0 and max 9.5 give Ceiling(9.5) = 10. Only a strict drop restarts the
				// loop, because wider points change the chart area.
				if (!m_useXData && m_chart.AxisX.HasScroll)
				{
					double min, max;
					m_chart.AxisX.GetScaleRange (out min, out max);
					int visiblePoints = (int) Math.Ceiling (max - min);
					bool fewerPoints = visiblePoints < m_pointsPerPage;
					m_pointsPerPage = visiblePoints;
					if (fewerPoints)
						continue;
				}

				// Clamped to at least one and then to at most the point count, so the upper bound
				// wins when they conflict.
				m_pointsPerPage = Math.Max (m_pointsPerPage, 1);
				m_pointsPerPage = Math.Min (m_pointsPerPage, m_pointCount);
				CalculatePlotArea ();
				ApplyImageRotation ();

				// Nothing is left to draw into once 3D waste and the axes have taken the whole
				// area.
				if (height <= 0 || width <= 0)
					return false;

				// Adding label room changes Y ranges, so after the first change the layout runs
				// once more; ambientDone keeps this from repeating.
				if (!ambientDone && CalculateLimitedAmbient (measureGraphics))
				{
					ambientDone = true;
					continue;
				}

				// The gallery type can ask for one more pass by returning true from ScaleResize,
				// possibly with new bounds.
				if (allSeries.GalleryTypeEx == null || !allSeries.GalleryTypeEx.ScaleResize (measureGraphics, ref bounds, printing))
					return false;
			}
		}

		/// <summary>
		/// Copies the same chart settings as the start of UpdateGallery, without the series and
		/// point counts, and returns the all-series attributes.
		/// </summary>
		GlobalAttributes CalculateImplicitGallery ()
		{
			GlobalAttributes allSeries = m_chart.AllSeries;

			m_dwTypeProp = allSeries.TypeProp;
			m_multiMask = allSeries.Attributes.multiMask;
			m_attributesFlags = allSeries.Attributes.flags;
			m_useXData = UseXData;
			m_chartAllowChanges = m_chart.AllowChanges;
			m_wallWidth = m_chart.View3D.BoxThickness;		
			m_stacked = allSeries.Stacked;
			return allSeries;
		}

		/// <summary>
		/// Drops Show3D for galleries that forbid 3D, takes the depth from View3D and builds a
		/// renderer for the chosen view. Galleries that forbid a 3D view get a fresh enabled
		/// attribute set while the view is rotated. Returns the attributes used so the caller can
		/// adjust them further.
		/// </summary>
		Attributes3D Setup3D ()
		{
			Attributes3D attrs3D;

			if ((m_dwTypeProp & GalleryProp.No3D) != 0)
				m_attributesFlags &= ~AttributesFlags.Show3D;

			attrs3D = m_chart.View3D;
			m_depth3D = attrs3D.Depth;

			if ((m_dwTypeProp & GalleryProp.No3DView) != 0 && m_rotatedView)
			{
				attrs3D = new Attributes3D (null);
				attrs3D.Enabled = true;
				m_rotatedView = false;
			}

			m_rotatedView = attrs3D.Rotated;
			m_engine3D = new Renderer3D (attrs3D);
			return attrs3D;
		}

		/// <summary>
		/// Loads data, reorders series and loads personalization in that order, so reordering acts
		/// on freshly loaded data.
		/// </summary>
		internal void Initialize ()
		{
			ProcessData ();
			ReorderSeriesData ();
			AutoLoadPersonalization ();
		}

		#region SetupScales ()
		/// <summary>
		/// Counts, per pane, the series, cluster depth slots and side-by-side slots, fills the
		/// stacking neighbour flags, and checks that each multi-series gallery has enough series of
		/// its own kind. The mixed branch walks series in steps of each gallery's RequiredSeries;
		/// the uniform branch derives everything from the totals.
		/// </summary>
		private void SetupScales ()
		{
			m_visibleSeriesCount = m_seriesCount;

			int paneCount;
			// Panes count only for axis galleries whose chart has panes set up; otherwise the
			// single entry 0 collects every series.
			if ((m_dwTypeProp & GalleryProp.Axis) != 0 && m_chart.ShouldSerializePanes ())
				paneCount = m_chart.Panes.Count;
			else
				paneCount = 0;
			bool hasPanes = paneCount > 0;

			m_paneInfo = new PaneScaleInfo [hasPanes ? paneCount : 1];
			GlobalAttributes allSeries = m_chart.AllSeries;
			m_multiStacked = IsMulti (MultiFlag.Stacked);
			m_horizontalChart = allSeries.IsHorizontal ();
			bool valid = true;

			// One stacking flag entry per series, allocated only when stacking is on.
			m_stackedInfo = (m_stacked != Stacked.No) ? new SeriesStackedFlags [m_seriesCount] : null;

			// Per-series rules are needed when stacking, Y axis, gallery or visibility differ
			// between series, or when panes exist.
			if (m_multiStacked || IsMulti (MultiFlag.AxisY | MultiFlag.Gallery | MultiFlag.Visible) || hasPanes)
			{
				Gallery lastGallery = default(Gallery);
				int depth = 0;
				int sideBySide = 0;
				int lastPane = -1;
				AxisY lastAxisY = null;

				m_multiStacked = m_multiStacked || (IsMulti (MultiFlag.Gallery) && m_stacked != Stacked.No);

				int neededSeries;
				for (int series = 0; series < m_seriesCount; series += neededSeries)
				{
					SeriesAttributes s = m_chart.GetSeries (series);
					Gallery gallery = s.Gallery;
					GalleryProp galleryProp = s.TypeProp;
					neededSeries = s.RequiredSeries;

					// Under GalleryCheck, a gallery needing N series must have N series left, all
					// of its own gallery. For example, a 3-series gallery starting at index 4 of 6
					// gives end 7 > 6, so the gallery is invalid.
					if ((m_pendingUpdates & RepaintFlags.GalleryCheck) != 0)
					{
						int end = series + neededSeries;
						if (end > m_seriesCount)
						{
							valid = false;
							break;
						}

						for (int i = series + 1; i < end; ++i)
						{
							if (m_chart.GetSeries (i).Gallery != gallery)
							{
								valid = false;
								break;
							}
						}
					}

					// A hidden series removes its whole group from the visible count and takes no
					// pane slot.
					if (!s.Visible)
					{
						m_visibleSeriesCount -= neededSeries;
						continue;
					}

					AxisY axisY = s.AxisY;
					int paneIndex = axisY.Pane.Index;

					// A series stacks on the previous one only when the chart and the series are
					// stacked, its gallery supports stacking, and gallery, pane and Y axis all
					// match the previous visible series; the axis is compared by reference.
					bool stackedOnPrevious = m_stacked != Stacked.No && s.Stacked && (galleryProp & GalleryProp.Stacked) != 0 &&
						gallery == lastGallery && paneIndex == lastPane && (object) lastAxisY == axisY;

					// A series that starts a new stack adds a depth slot when clustering,
					// otherwise a side-by-side slot if its gallery supports that. The count goes
					// to this series' pane below and is then reset.
					if (!stackedOnPrevious)
					{
						if (IsFlag (AttributesFlags.Cluster))
							depth++;
						else if ((galleryProp & GalleryProp.SideBySide) != 0)
							sideBySide++;
					}
					else
					{
						// On an axis that grows upward, this series has something below it and its
						// predecessor has something above; an inverted axis swaps the two.
						SeriesStackedFlags upDown = SeriesStackedFlags.SomethingBelow;
						SeriesStackedFlags lowUp = SeriesStackedFlags.SomethingAbove;

						if (axisY.Inverted)
						{
							upDown = SeriesStackedFlags.SomethingAbove;
							lowUp = SeriesStackedFlags.SomethingBelow;
						}

						m_stackedInfo[series] |= upDown | SeriesStackedFlags.Counted;
						if (series > 0)
							m_stackedInfo[series - 1] |= lowUp;
					}

					lastGallery = gallery;
					lastPane = paneIndex;
					lastAxisY = axisY;

					// Without panes, every series goes to entry 0 whatever its axis's pane index.
					if (!hasPanes)
						paneIndex = 0;

					m_paneInfo[paneIndex].seriesCount++;
					m_paneInfo[paneIndex].depth += depth;
					m_paneInfo[paneIndex].sideBySide += sideBySide;
					depth = 0;
					sideBySide = 0;
				}

				// Each pane gets at least one depth and one side-by-side slot, and the chart-wide
				// counts are the largest over all panes. Panes with depths 2 and 0 become 2 and 1,
				// giving a cluster count of 2.
				m_sideBySideCount = m_clusterCount = 1;
				for (int i = 0; i < m_paneInfo.Length; i++)
				{
					m_paneInfo[i].depth = Math.Max (m_paneInfo[i].depth, 1);
					m_paneInfo[i].sideBySide = Math.Max (m_paneInfo[i].sideBySide, 1);
					m_clusterCount = Math.Max (m_clusterCount, m_paneInfo[i].depth);
					m_sideBySideCount = Math.Max (m_sideBySideCount, m_paneInfo[i].sideBySide);
				}
			}
			else
			{
				int required = allSeries.RequiredSeries;

				if ((m_pendingUpdates & RepaintFlags.GalleryCheck) != 0)
				{
					int totalRequired = m_seriesCount;
					// Under GalleryCheck the series count must be a whole multiple of the
					// gallery's required series; 5 series with a 2-series gallery is invalid.
					if (required > totalRequired || totalRequired % required != 0)
						valid = false;
					m_chart.AllSeries.UpdateGalleryProperties ();
				}

				// Groups are rounded up: 5 series with required 2 give (5 + 1) / 2 = 3.
				int clusters = (m_seriesCount + required - 1) / required;
				m_paneInfo[0].seriesCount = m_seriesCount;

				// Clustered and unstacked, each group is a depth slot. Otherwise there is one
				// depth slot, and groups sit side by side only for unstacked side-by-side
				// galleries, with at least 1.
				if (IsFlag (AttributesFlags.Cluster) && m_stacked == Stacked.No)
				{
					m_clusterCount = m_paneInfo[0].depth = clusters;
					m_sideBySideCount = m_paneInfo[0].sideBySide = 1;
				}
				else
				{
					m_clusterCount = m_paneInfo[0].depth = 1;
					m_sideBySideCount = m_paneInfo[0].sideBySide =
						(m_stacked != Stacked.No || (m_dwTypeProp & GalleryProp.SideBySide) == 0) ? 1 : Math.Max (clusters, 1);
				}

				// Every series after the first stacks on its predecessor: each is Counted with
				// something below (above on an inverted axis), and its predecessor gets the
				// opposite flag.
				if (m_stacked != Stacked.No && m_seriesCount > 0)
				{
					SeriesStackedFlags upDown = SeriesStackedFlags.SomethingBelow;
					SeriesStackedFlags lowUp = SeriesStackedFlags.SomethingAbove;

					if (allSeries.AxisY.Inverted)
					{
						upDown = SeriesStackedFlags.SomethingAbove;
						lowUp = SeriesStackedFlags.SomethingBelow;
					}

					m_stackedInfo[0] = SeriesStackedFlags.None;
					for (int i = 1; i < m_seriesCount; ++i)
					{
						m_stackedInfo[i] = upDown | SeriesStackedFlags.Counted;
						m_stackedInfo[i - 1] |= lowUp;
					}
				}
			}

			// The range covers all series here; ApplyImageRotation may swap its ends to set the
			// draw order.
			m_firstSeries = 0;
			m_lastSeries = m_seriesCount - 1;

			// With no points, GalleryCheck stays pending and no invalid flag is set, so the check
			// runs again once data arrives.
			if (m_pointCount == 0)
				return;

			if (valid)
				m_pendingUpdates &= ~RepaintFlags.GalleryCheck;
			else
				m_flags |= ScaleFlags.InvalidGallery;
		}
		#endregion

		/// <summary>
		/// Stores each pane's plot bounds and whether any of its Y axes has more than one scale;
		/// CalculateLimitedAmbient skips panes with several scales. Entry i is read from chart pane
		/// i, including the single entry used when there are no panes.
		/// </summary>
		private void UpdatePaneBounds ()
		{
			for (int i = 0; i < m_paneInfo.Length; i++)
			{
				Pane pane = m_chart.Panes[i];
				m_paneInfo[i].bounds = pane.GetPlotBounds (this);
				m_paneInfo[i].multipleScales = false;
				foreach (AxisY axisY in pane.AxisCollection)
				{
					if (axisY.Scales.Count > 1)
					{
						m_paneInfo[i].multipleScales = true;
						break;
					}
				}
			}
		}

		/// <summary>
		/// In a rotated 3D view, Z runs backward (sign -1) when AngleY is strictly between 90 and
		/// 270, and the side wall moves right (sign 1) when AngleY exceeds 180; AngleY 200 gives -1
		/// and 1. Flat and unrotated views keep 1 and -1.
		/// </summary>
		private void CalculateViewSigns ()
		{
			if (IsFlag (AttributesFlags.Show3D))
			{
				int angleY = m_engine3D.AngleY;

				if (m_rotatedView && angleY > 90 && angleY < 270)
					m_zSig = -1;
				else
					m_zSig = 1;

				if (m_rotatedView && angleY > 180)
					m_x3DSig = 1;
				else
					m_x3DSig = -1;
			}
			else
			{
				m_zSig = 1;
				m_x3DSig = -1;
			}

			// A rotated view with AngleX above 180 is seen from below, so it has no floor; flat
			// views are never rotated and always get Floor.
			int angleX = m_engine3D.AngleX;
			if (m_rotatedView && angleX > 180)
				m_flags &= ~ScaleFlags.Floor;
			else
				m_flags |= ScaleFlags.Floor;
		}

		/// <summary>
		/// Finds the per-point width and the oblique band the 3D projection needs, removes that
		/// band from the plot area and from width and height, then sets Z depth and wall positions
		/// and sizes the 3D renderer. Width and height are the category and value extents, already
		/// swapped for horizontal charts.
		/// </summary>
		private void CalculateChartArea (int volume, ref int width, ref int height)
		{
			double depthRatio = 0;
			double depthFactor = 1;

			if (IsFlag (AttributesFlags.Show3D))
			{
				// Depth percent becomes a factor; with one cluster it is shared by the
				// side-by-side slots and scaled by volume. Depth 50, 2 slots and volume 99 give
				// 0.5 / (2 × 100 / 100) = 0.25.
				depthFactor = m_depth3D / 100.0;
				if (m_clusterCount == 1)
					depthFactor /= m_sideBySideCount * (100.0 / (volume + 1));
				// Only an unrotated view adds oblique depth, measured in point widths; factor 0.25
				// with 2 clusters gives 0.25 × 0.7071 ≈ 0.177.
				if (!m_rotatedView)
					depthRatio = depthFactor * (0.35355 * m_clusterCount);
			}

			int pointWidth;
			if (m_useXData)
				pointWidth = LogicalToPhysical (40);
			else
			{
				// Width is shared among the page points plus the oblique depth: width 600, 10
				// points and ratio 0.2 give 600 / 10.2 = 58.
				pointWidth = (int) (width / (m_pointsPerPage + depthRatio));
				// Mixed single-cluster galleries and connected galleries never get points narrower
				// than 40 logical units.
				if ((m_clusterCount == 1 && IsMulti (MultiFlag.Gallery)) ||
					(m_chart.AllSeries.TypeProp & GalleryProp.Connected) != 0)
					pointWidth = Math.Max (pointWidth, LogicalToPhysical (40));
			}

			// The oblique band is capped at 90% of the height; with height 100 the cap is 90, and
			// a larger band shrinks the point width until the band fits that cap.
			int waste = (int) (pointWidth * depthRatio);
			int maxWaste = 9 * height / 10;
			if (waste != 0 && waste > maxWaste)
			{
				int totalWidth = (int) (maxWaste * (m_pointsPerPage + depthRatio) / depthRatio);
				pointWidth = (int) (totalWidth / (m_pointsPerPage + depthRatio));
				waste = (int) (pointWidth * depthRatio);
			}

			// The oblique band comes off the top and the right of the plot area.
			m_plotAreaBounds.Y += waste;
			m_plotAreaBounds.Height -= waste;
			m_plotAreaBounds.Width -= waste;
			m_3DProyectionWaste = waste;
			height -= waste;
			width -= waste;

			// Flat charts have no depth, and the side wall sits at the left plot edge.
			if (!IsFlag (AttributesFlags.Show3D))
			{
				m_zMax = 0;
				m_xWall = m_plotAreaBounds.Left;
				m_zWall = 1;
				return;
			}

			// Z depth is point width × depth factor × clusters. The back wall sits at the far end
			// (at least 1) when Z runs forward, otherwise at 0.
			m_zMax = (int) (pointWidth * depthFactor * m_clusterCount);
			if (m_zSig >= 0)
				m_zWall = Math.Max (m_zMax, 1);
			else
				m_zWall = 0;

			if (m_x3DSig >= 0)
				m_xWall = m_plotAreaBounds.Right;
			else
				m_xWall = m_plotAreaBounds.Left;

			// setup the 3D engine
			int wallWidth = LogicalToPhysical (m_wallWidth);
			// The renderer's Z range reaches one wall width in front and behind so the walls fit;
			// the view grows by the wall width on the wall side and, with a floor, at the bottom.
			m_engine3D.Resize (ref m_chartAreaBounds, -wallWidth, m_zMax + wallWidth, 1);
			Rectangle viewBounds = m_plotAreaBounds;
			if (HasFloor)
				viewBounds.Height += wallWidth;
			viewBounds.Width += wallWidth;
			if (m_x3DSig < 0)
				viewBounds.X -= wallWidth;
			m_engine3D.SelectView (ref m_chartAreaBounds, ref viewBounds, -wallWidth, m_zMax + wallWidth);
		}

		/// <summary>
		/// Maps the value and category axes to pixel ends. A vertical chart has values rising from
		/// bottom to top (Y sign -1) and categories running left to right. A horizontal chart has
		/// values running left to right and categories running bottom to top (X sign -1).
		/// </summary>
		private void CalculatePlotArea ()
		{			
			if (m_horizontalChart) {
				m_ySign = 1;
				m_xSign = -1;
				m_minYPix = m_plotAreaBounds.Left;
				m_maxYPix = m_plotAreaBounds.Right;
				m_minXPix = m_plotAreaBounds.Bottom;
				m_maxXPix = m_plotAreaBounds.Top;
			} else {
				m_ySign = -1;
				m_xSign = +1;
				m_minYPix = m_plotAreaBounds.Bottom;
				m_maxYPix = m_plotAreaBounds.Top;
				m_minXPix = m_plotAreaBounds.Left;
				m_maxXPix = m_plotAreaBounds.Right;
			}
		}

		#region LoadData ()
		/// <summary>
		/// Caches both the chart's raw and its processed data, and returns the raw one so
		/// ProcessData can commit changes to it.
		/// </summary>
		internal IDataEx LoadData ()
		{
			IDualData source_data = m_chart;
			IDataEx data = source_data.RawData;
			m_dataRaw = data;
			m_data = source_data.Data;
			return data;
		}
		#endregion

		#region CalculateMargins () 
		/// <summary>
		/// When margins are pending, sets a provisional 3D depth and wall so walls are measured,
		/// then measures margins. The plot area is always rebuilt as the chart area minus the
		/// layout margins converted to physical units.
		/// </summary>
		private void CalculateMargins ()
		{
			int angleY = m_engine3D.AngleY;

			if ((m_pendingUpdates & RepaintFlags.Margins) != 0)
			{
				if (IsFlag (AttributesFlags.Show3D))
				{
					m_zMax = 1;
					if (m_rotatedView && angleY > 90 && angleY < 270)
						m_zWall = 0;
					else
						m_zWall = 1;
				}
				else
				{
					m_zWall = 1;
					m_zMax = 0;
				}

				// Margins are measured with Print cleared, and the flag is restored afterwards if
				// it was set.
				bool printing = IsPrinting;
				m_flags &= ~ScaleFlags.Print;
				MeasureMargins ();
				if (printing)
					m_flags |= ScaleFlags.Print;
			}

			// Chart area left 0 and width 500 with margins of 35 left and 30 right give plot X =
			// LogicalToPhysical(35) and width 500 − LogicalToPhysical(65).
			m_plotAreaBounds.X = (m_chartAreaBounds.Left + LogicalToPhysical(LayoutMargins.Left));
			m_plotAreaBounds.Y = (m_chartAreaBounds.Top + LogicalToPhysical(LayoutMargins.Top));
			m_plotAreaBounds.Width = (m_chartAreaBounds.Width - LogicalToPhysical(LayoutMargins.Right + LayoutMargins.Left));
			m_plotAreaBounds.Height = (m_chartAreaBounds.Height - LogicalToPhysical(LayoutMargins.Bottom + LayoutMargins.Top));
		}
		#endregion

		/// <summary>
		/// Hands the pending flags to the chart's repaint when any command group is pending, then
		/// clears those groups so they are sent once.
		/// </summary>
		private void UpdateCommands ()
		{
			if ((m_pendingUpdates & RepaintFlags.CommandsAll) != 0)
			{
				m_chart.RequestRepaint (m_pendingUpdates);
				m_pendingUpdates &= ~RepaintFlags.CommandsAll;
			}
		}

		/// <summary>
		/// Loads data, then tries data binding (outside design mode and only with a provider),
		/// random data and committing changes, stopping at the first that reports a change. It then
		/// adds missing series attributes, recounts, and clears a selection that now points past
		/// the data. Returns whether data changed.
		/// </summary>
		private bool ProcessData ()
		{
			IDataEx raw_data = LoadData ();
			bool changed = false;

			if (!m_chart.IsDesignMode && (m_pendingUpdates & RepaintFlags.DataBind) != 0)
			{
				// DataBind is cleared before reading, so RandomIfNeeded then receives false; in
				// design mode the bit stays set and it receives true.
				m_pendingUpdates &= ~RepaintFlags.DataBind;
				if (m_chart.DataSourceSettings.DataProvider != null)
				{
					m_chart.DataSourceSettings.ReadData ();
					changed = true;
				}
			}

			if (!changed)
				changed = raw_data.RandomIfNeeded ((m_pendingUpdates & RepaintFlags.DataBind) != 0);

			if (!changed)
				changed = raw_data.CommitChanges ();

			if (m_chart.SeriesAttributes != null)
				m_chart.SeriesAttributes.AddMissingSeries (m_data);

			m_seriesCount = m_data.Series;
			m_pointCount = m_data.Points;

			if (m_chart.Selection.SelectedPoint >= m_pointCount || m_chart.Selection.SelectedSeries >= m_seriesCount)
				m_chart.Selection.ClearSelection ();

			return changed;
		}

		/// <summary>
		/// Loads saved personalization at most once per scale, only with AutoLoad on and outside
		/// design mode, after saving current settings as the default. PersLoading marks only the
		/// Load call; AutoLoaded stays set so later calls return false.
		/// </summary>
		internal bool AutoLoadPersonalization ()
		{
			if (!m_chart.Personalize.AutoLoad)
				return false;
			if ((m_flags & ScaleFlags.AutoLoaded) != 0)
				return false;
			if (m_chart.IsDesignMode)
				return false;

			m_chart.Personalize.SetAsDefault ();
			m_flags |= ScaleFlags.AutoLoaded | ScaleFlags.PersLoading;
			m_chart.Personalize.Load ();
			m_flags &= ~ScaleFlags.PersLoading;
			return true;
		}

		/// <summary>
		/// Runs the extensions' paint-recalc with graphics, bounds and printing while
		/// IgnoreInvalDraw is set. When an extension reports it handled the event, bounds becomes
		/// the frame's inside rectangle. Always returns false.
		/// </summary>
		private bool NotifyExtensions (IGraphicsEx g, ref Rectangle bounds, bool printing)
		{
			if (m_chart.ShouldSerializeExtensions ())
			{
				m_flags |= ScaleFlags.IgnoreInvalDraw;
				object[] args = new object[3];
				args[0] = g;
				args[1] = bounds;
				args[2] = printing;
				if (m_chart.Extensions.InvokeExtensions (ExtensionEvents.Paint, IPaintXMethod.PaintRecalc, args))
				{
					Rectangle inside = m_chart.Frame.InsideRectangle;
					AlphaColors.CopyRectangle (out bounds, ref inside);
				}
				m_flags &= ~ScaleFlags.IgnoreInvalDraw;
			}
			return false;
		}

		/// <summary>
		/// Recalculates the data scale once per pending request and reports whether it ran.
		/// </summary>
		private bool RecalculateScale ()
		{
			if ((m_pendingUpdates & RepaintFlags.RecalcScale) != 0)
			{
				((IDataEx) m_data).RecalculateScale();
				m_pendingUpdates &= ~RepaintFlags.RecalcScale;
				return true;
			}
			return false;
		}

		/// <summary>
		/// When Update3D is pending, copies View3D's enabled and cluster settings into the shared
		/// attributes and refreshes the cached flags from them.
		/// </summary>
		private void UpdateAttributes ()
		{
			if ((m_pendingUpdates & RepaintFlags.Update3D) != 0)
			{
				AttributesBase attributesBase = m_chart.AllSeries.Attributes;
				attributesBase.SetFlag(AttributesFlags.Show3D, m_chart.View3D.Enabled);
				attributesBase.SetFlag(AttributesFlags.Cluster, m_chart.View3D.Cluster);
				m_attributesFlags = attributesBase.flags;
				m_pendingUpdates &= ~RepaintFlags.Update3D;
			}
		}

		/// <summary>
		/// Renumbers series attributes to their order in the collection and passes each slot's old
		/// index to the data reorder. Attributes with Series 1, 0 give newPositions [1, 0] and are
		/// renumbered 0, 1. SeriesOrder is set after a reorder and cleared only when all series are
		/// in order and at their original positions.
		/// </summary>
		internal void ReorderSeriesData ()
		{
			if ((m_pendingUpdates & RepaintFlags.ReorderSeries) == 0)
				return;
			if (m_chart.SeriesAttributes == null)
				return;

			m_pendingUpdates &= ~RepaintFlags.ReorderSeries;
			int[] newPositions = new int[m_chart.SeriesAttributes.Count];
			int count = 0;
			bool inOrder = true;
			bool atOriginal = true;
			foreach (SeriesAttributes attrs in m_chart.SeriesAttributes)
			{
				int position = attrs.Series;
				if (position != count)
				{
					attrs.Series = count;
					inOrder = false;
				}
				newPositions[count++] = position;
				if (position != attrs.OriginalPosition)
					atOriginal = false;
			}

			if (!inOrder)
			{
				m_chart.AllSeries.Attributes.multiMask |= MultiFlag.SeriesOrder;
				((IDataEx) m_data).ReorderSeries(newPositions);
			}
			else if (atOriginal)
				m_chart.AllSeries.Attributes.multiMask &= ~MultiFlag.SeriesOrder;
		}

		#region HasXyData 
		/// <summary>
		/// XY layout only when data-driven is not forced, X data exists and the gallery supports
		/// XY.
		/// </summary>
		public override bool HasXyData ()
		{
			if ((m_chart.ExtraStyle & ChartStyles.ForceDataDriven) != 0)
				return false;
			if (!m_data.X.HasData)
				return false;
			return (m_chart.AllSeries.TypeProp & GalleryProp.XY) != 0;
		}
		#endregion

		#region GetMarginsArray()
		/// <summary>
		/// Splits the chart area around the plot area into margin rectangles, leaving room for the
		/// nag message height; the fields are copied into locals because they are passed by ref.
		/// </summary>
		public override Rectangle[] GetMarginsArray()
		{
			Rectangle pfrParent = m_chartAreaBounds, prParent = m_plotAreaBounds;
			return RectangleLayout.SplitAroundInner(ref pfrParent, ref prParent, m_chart.NagMessageHeight);
		}
		#endregion GetMarginsArray()

		#region GetSeriesRange ()
		public override void GetSeriesRange (int seriesNdx, out int start, out int end)
		{
			m_chart.GetSeriesRange (seriesNdx, out start, out end);
		}
		#endregion

		#region MeasureMargins ()
		/// <summary>
		/// With a temporary measuring graphics, collects the room needed by axes, 3D walls, Z
		/// labels and titles into plotAreaMargin (X left, Y top, Width right, Height bottom). It
		/// then sets each pending margin to at least that room plus the frame margin. The pending
		/// margin flags are captured first and cleared before measuring.
		/// </summary>
		private void MeasureMargins ()
		{
			IGraphicsEx measureGraphics = SysaVo.WinForms.Internal.GraphicsEx.CreateMeasuringGraphics();

			RepaintFlags repaintFlags = this.m_pendingUpdates;
			this.m_pendingUpdates &= ~RepaintFlags.Margins;
			Rectangle plotAreaMargin = new Rectangle (0, 0, 0, 0);
			bool axis = ((m_chart.AllSeries.TypeProp & GalleryProp.Axis) != 0);

			if (axis)
			{
				if (!m_hideYAxes)
					m_chart.PaneCollection.AdjustMargins (this, measureGraphics, repaintFlags, ref plotAreaMargin);

				m_chart.AxisXCollection.AdjustMargins (this, measureGraphics, repaintFlags, ref plotAreaMargin);

				if (IsFlag (AttributesFlags.Show3D))
				{
					int explicitWidth = LogicalToPhysical(m_wallWidth);
					int wallWidth = explicitWidth;
					if (IsStyle (ChartStyles.ScrollBars))
						wallWidth = Math.Max(explicitWidth, 8);
					// The Y-side wall goes left or right by the 3D X sign; autoscrolling axes
					// under the ScrollBars style reserve at least 8.
					if (m_x3DSig < 0)
						plotAreaMargin.X += m_chart.AxisY.AutoScroll ? wallWidth : explicitWidth;
					else
						plotAreaMargin.Width += m_chart.AxisY.AutoScroll ? wallWidth : explicitWidth;
					if (HasFloor)
						plotAreaMargin.Height += m_chart.AxisX.AutoScroll ? wallWidth : explicitWidth;
					// An unrotated oblique view also needs 0.35355 of the wall width at top and
					// right; wall width 10 gives 3.
					if (!m_rotatedView)
					{
						int incX = (int)(explicitWidth * 0.35355);
						plotAreaMargin.Y += incX;
						plotAreaMargin.Width += incX;
					}

					// Cluster labels along Z add their width to the right margin.
					ILabelCollection labels = GetZAxisLabels();
					if (labels != null)
					{
						bool bEmpty;
						Size pixels = labels.GetTextExtent(measureGraphics, m_chart.AxisX.Font, false, out bEmpty);
						if (!bEmpty)
							pixels.Width = LogicalToPhysical(pixels.Width);
						plotAreaMargin.Width += pixels.Width;
					}
				}
			}

			if (m_chart.TitleCollection != null)
			{
				m_chart.TitleCollection.LayoutTitles(measureGraphics, repaintFlags, ref plotAreaMargin);
			}

			#region we determine Left, Right, Top, Bottom here

			AreaMargins frameMargins = m_chart.Frame.Margins;
			AreaMargins defaultMargins;
			// A chart with axes gets a wider default left margin, 35 instead of 30.
			if (axis)
				defaultMargins = new AreaMargins (35, 30, 30, 30);
			else
				defaultMargins = new AreaMargins (30, 30, 30, 30);
			int percentX;
			int percentY;
			#region Left
			// An explicit layout margin wins; otherwise the frame margin plus the needed room, or
			// the default when the frame margin is 0. With layout 0, frame 0 and room 20, the
			// default 35 gives max(35, 20) = 35.
			if ((repaintFlags & RepaintFlags.LeftMargin) != 0)
			{
				percentX = LayoutMargins.Left;
				if (percentX == 0)
				{
					percentX = frameMargins.Left;
					if (percentX != 0)
						percentX += plotAreaMargin.X;
					else
						percentX = defaultMargins.Left;
				}
				LayoutMargins.Left = Math.Max(percentX, plotAreaMargin.X + frameMargins.Left);
			}
			#endregion
			#region Top
			if ((repaintFlags & RepaintFlags.TopMargin) != 0)
			{
				percentY = LayoutMargins.Top;
				if (percentY == 0)
				{
					percentY = frameMargins.Top;
					if (percentY != 0)
						percentY += plotAreaMargin.Y;
					else
						percentY = defaultMargins.Top;
				}
				LayoutMargins.Top = Math.Max(percentY, plotAreaMargin.Y + frameMargins.Top);
			}
			#endregion
			#region Right
			if ((repaintFlags & RepaintFlags.RightMargin) != 0)
			{
				percentX = LayoutMargins.Right;
				if (percentX == 0)
				{
					percentX = frameMargins.Right;
					if (percentX != 0)
						percentX += plotAreaMargin.Width;
					else
						percentX = defaultMargins.Right;
				}
				LayoutMargins.Right = Math.Max(percentX, plotAreaMargin.Width + frameMargins.Right);
			}
			#endregion
			#region Bottom
			if ((repaintFlags & RepaintFlags.BottomMargin) != 0)
			{
				// The bottom's needed room also includes the nag message height.
				plotAreaMargin.Height += m_chart.NagMessageHeight;
				percentY = LayoutMargins.Bottom;
				if (percentY == 0)
				{
					percentY = frameMargins.Bottom;
					if (percentY != 0)
						percentY += plotAreaMargin.Height;
					else
						percentY = defaultMargins.Bottom;
				}
				LayoutMargins.Bottom = Math.Max(percentY, plotAreaMargin.Height + frameMargins.Bottom);				
			}
			#endregion
			#endregion //we determine Left, Right, Top, Bottom here
			((IDisposable) measureGraphics).Dispose();
		}
		#endregion

		/// <summary>
		/// Measures margins first if they are pending, then reports left and top as inner and right
		/// and bottom as outer.
		/// </summary>
		internal void GetAreaMargins (IGraphicsEx g, ref Size inner, ref Size outer)
		{
			if ((m_pendingUpdates & RepaintFlags.Margins) != 0)
				MeasureMargins ();

			inner.Width = LayoutMargins.Left;
			inner.Height = LayoutMargins.Top;

			outer.Width = LayoutMargins.Right;
			outer.Height = LayoutMargins.Bottom;
		}

		/// <summary>
		/// Chooses the drawing direction of points and series so that back items are drawn first.
		/// In a rotated view, points reverse when the renderer reports the point 100 units back
		/// along the category axis visible. Series reverse when clustered and the Z-forward point
		/// is hidden, or follow the point sign when side by side. Unrotated views reverse series
		/// for clusters or for flat unstacked charts.
		/// </summary>
		private void ApplyImageRotation ()
		{
			m_seriesSign = m_pointSign = 1;
			Point3D point;

			if (m_rotatedView)
			{
				if (m_horizontalChart)
				{
					if (m_engine3D.IsVisible (0, -100, 0, out point))
						m_pointSign = -1;
				}
				else
				{
					if (m_engine3D.IsVisible (-100, 0, 0, out point))
						m_pointSign = -1;
				}

				if (m_clusterCount > 1 && !m_engine3D.IsVisible (0, 0, 100, out point))
					m_seriesSign = -1;
				else if (m_clusterCount == 1 && m_sideBySideCount > 1)
					m_seriesSign = m_pointSign;
			}
			else if (m_clusterCount > 1 ||
				(!IsFlag (AttributesFlags.Show3D) && m_stacked == Stacked.No && !m_multiStacked))
			{
				m_seriesSign = -1;
			}

			// The series range is made to run in the series sign's direction: first 0, last 4 and
			// sign -1 swap to first 4, last 0.
			if ((m_firstSeries < m_lastSeries) != (m_seriesSign > 0))
			{
				AlphaColors.Swap (ref m_firstSeries, ref m_lastSeries);
			}

			// An inverted X axis flips the point order after the view has set it.
			if (m_chart.AxisX.Inverted)
				m_pointSign = (short) (-m_pointSign);
		}

		#region CalculateLimitedAmbient ()
		/// <summary>
		/// Widens Y axis ranges so point labels and markers fit. The simple case estimates label
		/// and marker size per axis; otherwise, when not 3D and X is not scrolled, a measure-only
		/// paint per pane finds how far drawing spills past each pane. Returns true when any axis
		/// range changed, which makes UpdateGallery run once more.
		/// </summary>
		private bool CalculateLimitedAmbient (IGraphicsEx g)
		{
			bool changed = false;
			int distance = LogicalToPhysical (1);
			AttributesBase attributes = m_chart.AllSeries.Attributes;

			// The estimate is used only when all series share markers, labels, axis and gallery,
			// nothing is stacked, labels are not auto-arranged, no custom label format is set and
			// the gallery needs at most one series.
			bool simpleLabels = m_stacked == Stacked.No && !m_multiStacked &&
				(attributes.multiMask & (MultiFlag.MarkerShape | MultiFlag.MarkerSize | MultiFlag.PointLabelAlignment |
					MultiFlag.PointLabelAngle | MultiFlag.AxisY | MultiFlag.Gallery | MultiFlag.PointLabels |
					MultiFlag.PointLabelBorderWidth | MultiFlag.PointLabelFont | MultiFlag.MarkerFont)) == 0 &&
				!m_chart.AllSeries.PointLabelOrganizer.AutoArrange &&
				attributes.pointLabels.format == null &&
				attributes.GetReqSeries () <= 1;

			if (simpleLabels)
			{
				Axis[] axes = m_chart.GetAllAxes (false);
				for (int i = 0; i < axes.Length; i++)
				{
					AxisY axisY = (AxisY) axes[i];
					// Axes that scroll, have no data, or have a fixed min or max keep their range.
					if (axisY.HasScroll || !axisY.HasData || axisY.HasFixedMin || axisY.HasFixedMax)
						continue;

					int lowMargin = 0;
					int highMargin = 0;

					if (attributes.pointLabels.visible)
					{
						Point offset = ChartPainter.ComputeLabelOffset (attributes, false, (int) m_ySign, false);
						StringAlignment alignment, lineAlignment;
						ChartPainter.ComputeLabelAlignment (attributes, false, out alignment, out lineAlignment);
						// The label measured is the data maximum divided by the last scale's unit,
						// formatted with the axis's value format.
						string text = attributes.axisY.GetValueFormat ().FormatNumber (attributes.axisY.DataMax / attributes.axisY.Scales[attributes.axisY.Scales.Count - 1].ScaleUnit);
						DrawText drawText = new DrawText (attributes.pointLabels.textColor, alignment, lineAlignment, DrawTextStyles.NoClipping, attributes.pointLabels.angle * 10);
						Font font = (attributes.pointLabels.font != null) ? attributes.pointLabels.font : m_chart.Font;
						Rectangle textBounds;
						drawText.GetTextBounds (g, font, text, Point.Empty, out textBounds);
						drawText.Dispose ();
						textBounds.Offset (offset);

						// Each extent is how far the label reaches past its point plus one gap. If
						// ShouldBreakZero returns false, both sides are kept separately; otherwise
						// both margins take one side, left or bottom on an inverted axis, else
						// right or top.
						if (m_horizontalChart)
						{
							int left = -textBounds.Left + distance;
							int right = textBounds.Right + distance;
							if (!axisY.ShouldBreakZero (this))
							{
								highMargin = right;
								lowMargin = left;
							}
							else
								highMargin = lowMargin = axisY.Inverted ? left : right;
						}
						else
						{
							int top = -textBounds.Top + distance;
							int bottom = textBounds.Bottom + distance;
							if (!axisY.ShouldBreakZero (this))
							{
								highMargin = top;
								lowMargin = bottom;
							}
							else
								highMargin = lowMargin = axisY.Inverted ? bottom : top;
						}
					}

					// Galleries that draw markers reserve the marker size plus two gaps; size 8
					// with gap 1 gives 10.
					if ((attributes.galleryType.GetProperties ((int) attributes.gallery) & GalleryProp.Marker) != 0 &&
						attributes.markerShape != default(MarkerShape))
					{
						highMargin = Math.Max (highMargin, attributes.markerSize + distance * 2);
						lowMargin = Math.Max (lowMargin, attributes.markerSize + distance * 2);
					}

					changed |= axisY.TryUpdateScrollRange (this, lowMargin, highMargin, true);
				}
				return changed;
			}

			if (IsFlag (AttributesFlags.Show3D) || m_chart.AxisX.HasScroll)
				return false;

			// The painter only measures, recording drawn bounds per pane so the spill can be
			// compared with each pane's bounds.
			ChartPainter painter = new ChartPainter (m_chart, null, default(PaintBar));
			painter.m_measureOnly = true;
			MeasureBoundsGraphics[] measureGraphics = new MeasureBoundsGraphics[m_paneInfo.Length];
			for (int i = 0; i < measureGraphics.Length; i++)
				measureGraphics[i] = new MeasureBoundsGraphics ();

			if (painter.PrepareDataRange (true))
			{
				painter.PaintBars (measureGraphics);
				painter.FinishPaint ();
			}

			foreach (AxisY axisY in m_chart.GetAllAxes (false))
			{
				if (axisY.HasScroll || !axisY.HasData || axisY.HasFixedMin || axisY.HasFixedMax)
					continue;

				int paneIndex = axisY.Pane.Index;
				// Panes holding several scales are skipped, since one spill cannot be assigned to
				// one scale.
				if (m_paneInfo[paneIndex].multipleScales)
					continue;

				Rectangle paneBounds = m_paneInfo[paneIndex].bounds;
				Rectangle measuredBounds = measureGraphics[paneIndex].Bounds;
				int lowExcess, highExcess;
				// Excess is how far the drawing reaches past the pane on the low and high value
				// sides; negative values become 0, then one gap is added.
				if (m_horizontalChart)
				{
					lowExcess = paneBounds.Left - measuredBounds.Left;
					highExcess = measuredBounds.Right - paneBounds.Right;
				}
				else
				{
					lowExcess = measuredBounds.Bottom - paneBounds.Bottom;
					highExcess = paneBounds.Top - measuredBounds.Top;
				}

				lowExcess = Math.Max (0, lowExcess);
				highExcess = Math.Max (0, highExcess);
				changed |= axisY.TryUpdateScrollRange (this, lowExcess + distance, highExcess + distance, false);
			}
			return changed;
		}
		#endregion

		/// <summary>
		/// The legend counts as visible only when the legend box is set up on the chart and
		/// visible.
		/// </summary>
		public override bool IsLegendVisible ()
		{
			if (!m_chart.ShouldSerializeLegendBox ())
				return false;
			return m_chart.LegendBox.Visible;
		}

		/// <summary>
		/// Z labels exist only with more than one cluster, Z labels not hidden, no visible legend,
		/// a multi mask set, and a non-empty Series collection that is an ILabelCollection.
		/// </summary>
		public override ILabelCollection GetZAxisLabels ()
		{
			if (!IsFlag (AttributesFlags.Cluster) || m_clusterCount <= 1 ||
				IsStyle (ChartStyles.HideZLabels) || LegendBoxVisible)
				return null;

			ILabelCollection labels = null;
			if (m_chart.IsMultiMaskSet ())
				labels = m_chart.Series as ILabelCollection;

			if (labels == null || labels.Count == 0)
				return null;
			return labels;
		}

		/// <summary>
		/// Ignores a repeat of the stored position and stores 0 when X data drives the axis. It
		/// passes the absolute position to a data grid sized with the chart, and repaints the
		/// legend when the X axis shows in it.
		/// </summary>
		public override void ScrollDataTo (int position)
		{
			if (position == m_scrollPosition)
				return;

			m_scrollPosition = m_useXData ? 0 : position;

			if (position < 0)
				position = -position;

			if (m_chart.ShouldSerializeDataGrid () && m_chart.DataGrid.UseChartSize)
				m_chart.DataGrid.ScrollPosition = position;

			if (m_chart.ShouldSerializeLegendBox () && ((ILegendItemCollection) m_chart.AxisX).ShowInLegend)
				m_chart.Repaint (RepaintFlags.LegendBox);
		}
	}
}
