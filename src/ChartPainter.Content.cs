/*
 * Paints the chart's content area. ResolveStatusText decides whether there is anything to draw
 * and, for the UI, which status message to show. PaintContent then prepares the graphics and the
 * data range, raises OnPrePaint, and draws in two layers: PaintBackgroundLayers first, then the
 * series, then PaintAxes. It finishes with FinishPaint, OnPostPaint, an optional bottom text strip
 * and a watermark. PrepareDataRange and FinishPaint work as a pair, sharing m_markerResources,
 * m_labelArranger and m_engine3D, and FinishPaint runs only when PrepareDataRange returned true.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	internal sealed partial class ChartPainter : PaintMarkBase
	{
		/// <summary>
		/// Checks run in a fixed order: license, no data, gallery inconsistency, read error. The
		/// first failure returns false and, when fUI is set, picks the message from the string
		/// table. With fUI false, message stays null.
		/// </summary>
		bool ResolveStatusText(bool fUI, out string message)
		{
			string argument = null;

			message = null;

			if(!Chart.IsValidLicense)
			{
				if(fUI)
				{
					// The chart supplies both the table key and a format argument; the text is
					// formatted with the ambient culture only if the table has an entry.
					string key = Chart.GetRenderingErrorMessage(out argument);

					message = ((IStringAmbient)Ambient).GetStringFromTable(key);

					if(message != null)
						message = String.Format(((IStringAmbient)Ambient).Culture, message, argument);
				}

				return false;
			}

			// A null attribute list counts as having visible series; otherwise at least one
			// attribute must be Visible.
			bool points = Chart.SeriesAttributes == null;

			if(!points)
			{
				foreach(SeriesAttributes a in Chart.SeriesAttributes)
					points |= a.Visible;
			}

			// While the chart is serializing it also reports NoData, so no content is painted.
			if(Chart.IsSerializing || m_scaleInfo.m_seriesCount == 0 || !points || m_scaleInfo.m_pointCount == 0)
			{
				if(fUI)
					message = ((IStringAmbient)Ambient).GetStringFromTable("NoData");

				return false;
			}

			if((m_scaleInfo.m_flags & ScaleFlags.InvalidGallery) != 0)
			{
				if(fUI)
					message = ((IStringAmbient)Ambient).GetStringFromTable("GalleryInconsistency");

				return false;
			}

			if(Chart.DataSourceSettings.ReadError)
			{
				if(fUI)
					message = ((IStringAmbient)Ambient).GetStringFromTable("ReadError");

				return false;
			}

			return true;
		}

		/// <summary>
		/// Runs the same checks as ResolveStatusText but skips the string lookups; PrepareDataRange
		/// uses it.
		/// </summary>
		bool CheckStatusText()
		{
			string mess;

			return ResolveStatusText(false, out mess);
		}

		internal void PaintContent()
		{
			string mess;
			// hasData and mess are resolved before the style and bounds exits, so the status-text
			// path below has its message ready.
			bool hasData = ResolveStatusText(true, out mess);

			if(IsStyle(ChartStyles.PaintNoChart))
				return;

			// A plot area with zero or negative width or height leaves nothing to paint, so
			// graphics are not even prepared.
			if(m_scaleInfo.m_plotAreaBounds.Width <= 0 || m_scaleInfo.m_plotAreaBounds.Height <= 0)
				return;

			Ambient.PrepareGraphics(m_gx);

			foreach(KeyValuePair<string, IGraphicsEx> p in m_graphicStore)
				Ambient.PrepareGraphics(p.Value);

			//-- inner properties:
			AxisPartFlags nMask = AxisPartFlags.a;
			bool fRetainScaleValues = (m_scaleInfo.m_dwTypeProp & GalleryProp.Axis) != 0;
			bool fRetainZeroValue = IsFlag(AttributesFlags.Show3D);
			bool bPaintAxes = false;
			// Short-circuits when there is no data; the range is then not prepared and FinishPaint
			// is skipped at the end.
			bool fRangePrepared = hasData && PrepareDataRange(fRetainScaleValues);

			string licenseText = Chart.License.p();
			CustomPaintEventArgs e = new CustomPaintEventArgs(m_gx.Graphics, m_scaleInfo.m_chartAreaBounds.Width, m_scaleInfo.m_chartAreaBounds.Height);

			// A handler that sets Handled suppresses the background, series and status text;
			// bPaintAxes stays false so axes are skipped, but FinishPaint and OnPostPaint still
			// run.
			Chart.OnPrePaint(e);

			if(!e.Handled)
			{
				if(hasData)
				{
					// The returned mask tells PaintAxes which axis parts still need their second
					// pass.
					nMask = PaintBackgroundLayers(fRetainZeroValue, fRetainScaleValues);
					bPaintAxes = true;

					if(fRetainScaleValues)
						ApplyLayoutChanges();
					else
						PaintWithoutAxes();
				}
				else if(Chart.CanShowStatusText(m_gx) && !Chart.License.t())
				{
					// Clearing licenseText here stops the bottom strip below from being drawn over
					// the status text.
					DrawChartAreaText(Chart.Font, mess);
					licenseText = null;
				}
			}

			//-- draw axes:
			if(bPaintAxes)
				PaintAxes(fRetainZeroValue, fRetainScaleValues, nMask);

			if(fRangePrepared)
				FinishPaint();

			Chart.OnPostPaint(e);

			if(licenseText != null && !Chart.License.d(true))
			{
				Font font = ((IDisplayAmbient)Ambient).AmbientFont;
				Brush brush = new SolidBrush(((IDisplayAmbient)Ambient).GetElementColor(ElementColor.TitlesFore));
				// Example: a chart area at Y=0 with height 300 and a font height of 15 gives a
				// strip from Y=285 to 300, with the text centered horizontally.
				Rectangle rc = m_scaleInfo.m_chartAreaBounds;
				int height = font.Height;

				rc.Y = rc.Bottom - height;
				rc.Height = height;

				StringFormat sf = new StringFormat();
				sf.Alignment = StringAlignment.Center;

				// CurrentObject is set to null only for this draw and then restored, so later
				// drawing sees the earlier value.
				object currentObject = m_gx.CurrentObject;
				m_gx.CurrentObject = null;
				m_gx.DrawString(licenseText, font, brush, rc, sf);
				m_gx.CurrentObject = currentObject;

				brush.Dispose();
			}

			if((Chart.License.o() & RenderFlags.Flag25) != 0)
				WatermarkPainter.DrawWatermark(m_gx, Chart, 0f);
		}

		/// <summary>
		/// Axis work runs only when axes are wanted and the OnlyChart style is off; otherwise
		/// AxisPartFlags.a is returned. Titles and the PaintBefore extension hook run in both
		/// cases.
		/// </summary>
		AxisPartFlags PaintBackgroundLayers(bool fShow3D, bool fHasAxes)
		{
			AxisPartFlags retVal;
			Rectangle[] markers = m_scaleInfo.GetMarginsArray();

			if(fHasAxes && !IsStyle(ChartStyles.OnlyChart))
			{
				// inner background
				Chart.PaneCollection.PaintBackground(this, Chart.PlotAreaBackground as IAdornment, !m_scaleInfo.m_hideYAxes);
				Chart.AxisXCollection.PaintBackground(this);

				retVal = Chart.PaneCollection.Paint(this, markers, (AxisPartFlags)(m_scaleInfo.m_hideYAxes ? 2048 : 2079));
				retVal |= Chart.AxisXCollection.Paint(this, markers, AxisPartFlags.b | AxisPartFlags.c | AxisPartFlags.Labels | AxisPartFlags.Title | AxisPartFlags.CustomGridLines | AxisPartFlags.FirstPass);

				if(fShow3D && IsFlag(AttributesFlags.Cluster))
					DrawZAxisLabels();

				PaintAxisGridLines(fShow3D, true);
			}
			else
				retVal = AxisPartFlags.a;

			//-- draw the titles:
			if(Chart.TitleCollection != null)
				Chart.TitleCollection.PaintTitles(this, markers);

			//-- call extension-point:
			if(Chart.ShouldSerializeExtensions())
			{
				Chart.Extensions.InvokeExtensions(ExtensionEvents.Paint, IPaintXMethod.PaintBefore,
										new object[] {
													 m_gx,
													 m_scaleInfo.m_chartAreaBounds,
													 m_scaleInfo.IsPrinting,
													 m_scaleInfo.m_logicalUnitsX,
													 m_scaleInfo.m_logicalUnitsY});
			}

			return retVal;
		}

		/// <summary>
		/// Front grid lines, the second-pass axis parts and the data lines need axes. The
		/// PaintAfter extension hook runs even without them.
		/// </summary>
		void PaintAxes(bool fShow3D, bool fHasAxes, AxisPartFlags mask)
		{
			if(fHasAxes)
			{
				PaintAxisGridLines(fShow3D, false);

				if((mask & AxisPartFlags.SecondPass) != 0)
				{
					Rectangle[] markers = m_scaleInfo.GetMarginsArray();

					Chart.AxisXCollection.Paint(this, markers, mask);
					// When Y axes are hidden the panes get an empty mask, so only the X axes
					// repaint.
					Chart.PaneCollection.Paint(this, markers, m_scaleInfo.m_hideYAxes ? 0 : mask);
				}

				DrawDataLines();
			}

			//-- call extension-point:
			if(Chart.ShouldSerializeExtensions())
			{
				Chart.Extensions.InvokeExtensions(ExtensionEvents.Paint, IPaintXMethod.PaintAfter,
										new object[] {
													 m_gx,
													 m_scaleInfo.m_chartAreaBounds,
													 m_scaleInfo.IsPrinting,
													 m_scaleInfo.m_logicalUnitsX,
													 m_scaleInfo.m_logicalUnitsY});
			}
		}

		/// <summary>
		/// An empty color falls back to the ambient color for that element.
		/// </summary>
		internal Color ResolveElementColor(ElementColor element, Color color)
		{
			if(color.IsEmpty)
				return ((IDisplayAmbient)Ambient).GetElementColor(element);

			return color;
		}

		/// <summary>
		/// Without axes, the whole page from point 0 to pointsPerPage-1 is used in forward order,
		/// and true is returned without the status checks.
		/// </summary>
		public bool PrepareDataRange(bool fHasAxes)
		{
			m_markerResources = new MarkerResources();

			if(m_engine3D != null)
				m_engine3D.BeginPaint();

			m_hasAxes = fHasAxes;
			m_plotAreaBounds = m_scaleInfo.m_plotAreaBounds;

			if(!fHasAxes)
			{
				m_firstSeries = m_scaleInfo.m_firstSeries;
				m_lastSeries = m_scaleInfo.m_lastSeries;
				m_firstPoint = 0;
				m_lastPoint = m_scaleInfo.m_pointsPerPage - 1;
				m_pointSign = 1;
				m_seriesSign = 1;

				return true;
			}

			if(m_scaleInfo.m_pointsPerPage == 0 || m_scaleInfo.m_visibleSeriesCount == 0 || !CheckStatusText())
				return false;

			// Example: 100 points, scroll 95 and 10 per page give count 5, first 95 and last 99.
			// Because scroll is above 0, first becomes 94, and since 5+95 is not below 100, last
			// stays 99.
			int count = Math.Min(m_scaleInfo.m_pointsPerPage, m_scaleInfo.m_pointCount - m_scaleInfo.m_scrollPosition);

			m_pointSign = m_scaleInfo.m_pointSign;
			m_seriesSign = m_scaleInfo.m_seriesSign;
			m_firstSeries = m_scaleInfo.m_firstSeries;
			m_lastSeries = m_scaleInfo.m_lastSeries;
			m_firstPoint = m_scaleInfo.m_scrollPosition;
			m_lastPoint = m_firstPoint + (count - 1);

			// The range extends one point past each page edge that has more data beyond it.
			if(m_scaleInfo.m_scrollPosition > 0)
				m_firstPoint--;

			if(count + m_scaleInfo.m_scrollPosition < m_scaleInfo.m_pointCount)
				m_lastPoint++;

			if(m_pointSign < 0)
				AlphaColors.Swap(ref m_firstPoint, ref m_lastPoint);

			// Hit testing walks opposite to the drawing order. Points are always reversed; series
			// are reversed only when nothing is stacked.
			if(m_hitTesting)
			{
				AlphaColors.Swap(ref m_firstPoint, ref m_lastPoint);
				m_pointSign = -m_pointSign;

				if(m_attributesGlobal.stacked == 0 && !m_scaleInfo.m_multiStacked)
				{
					m_seriesSign = -m_seriesSign;
					AlphaColors.Swap(ref m_firstSeries, ref m_lastSeries);
				}

				m_brushClipped = BlackBrush;
			}
			else
				m_brushClipped = Brushes.Gray;

			m_labelArranger = Chart.AllSeries.PointLabelOrganizer;

			// The arranger is kept only when enabled. Its label list is reset for this paint and
			// released in FinishPaint.
			if(m_labelArranger.Enabled)
				m_labelArranger.ResetLabelList();
			else
				m_labelArranger = null;

			return true;
		}

		/// <summary>
		/// This must follow a successful PrepareDataRange, because it disposes the marker resources
		/// created there and ends the 3D pass begun there.
		/// </summary>
		public void FinishPaint()
		{
			if(m_engine3D != null)
				m_engine3D.EndPaint();

			if(m_labelArranger != null)
			{
				m_labelArranger.ReleaseLabels();
				m_labelArranger = null;
			}

			m_markerResources.Dispose();
		}

		public bool HasHighlight()
		{
			return m_modeHighlight != Internal.Highlight.HighlightModes.None;
		}
	}
}
