/*
 * Finds which chart element lies under a pixel by rendering into a 1x1 white bitmap whose origin
 * is shifted onto the tested point, so any shape drawn over that point leaves a non-white pixel.
 * CreateHitTestGraphics sets up that bitmap. Painting code then calls HitTestCheck and the
 * HitTestPoint-style callbacks, which record the hit in m_hitPointObject. ResetHitTest repaints
 * the pixel white between candidates. FindHitElement and HitTestSeries use this state. Titles,
 * axes and panes are tested through their collections' own HitTest calls. ReleaseResources
 * disposes the bitmap and graphics afterwards.
 */
using SysaVo.WinForms;
using SysaVo.WinForms.Internal;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DravoTec.WinForms;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Internal;
using System.Drawing.Imaging;

namespace DravoTec.WinForms
{
	internal sealed partial class ChartPainter : PaintMarkBase
	{
		/// <summary>
		/// Returns a title hit first. When seriesOnly is set, it looks for the series under (x,y),
		/// using a per-cell grid when each visible series draws in its own cell.
		/// </summary>
		private IHitTestElement FindHitElement(bool seriesOnly, int x, int y)
		{
			IHitTestElement element = this.HitTestDecorations(seriesOnly, x, y, false);
			if (element != null)
			{
				return element;
			}
			if (!seriesOnly)
			{
				return null;
			}
			int seriesCount = this.m_scaleInfo.m_seriesCount;
			int columns;
			int cellIndex;
			if (this.m_scaleInfo.m_visibleSeriesCount > 1 && ((this.m_scaleInfo.m_dwTypeProp & GalleryProp.OneSeries) != 0 || IsMulti(MultiFlag.Gallery)))
			{
				// For example, 5 visible series and 1 cluster give 5 cells. With 2 columns that is
				// 3 rows. In a 400-pixel-wide plot each cell is 200 wide, so an x 250 pixels past
				// the left edge falls in column 1, and row 1 then gives cellIndex 3.
				int cellCount = this.m_scaleInfo.m_visibleSeriesCount - this.m_scaleInfo.m_clusterCount + 1;
				columns = this.GetCellColumnCount();
				int rows = (cellCount + columns - 1) / columns;
				int cellWidth = this.m_scaleInfo.m_plotAreaBounds.Width / columns;
				int cellHeight = this.m_scaleInfo.m_plotAreaBounds.Height / rows;
				int column = (x - this.m_scaleInfo.m_plotAreaBounds.Left) / cellWidth;
				int row = (y - this.m_scaleInfo.m_plotAreaBounds.Top) / cellHeight;
				cellIndex = row * columns + column;
				int series = 0;
				if (!IsMulti(MultiFlag.Gallery) && this.m_scaleInfo.m_visibleSeriesCount == seriesCount)
				{
					// When every series is visible and no gallery flag is set, each cell holds
					// GetReqSeries() consecutive series, so the first series index is a simple
					// multiple.
					series = cellIndex * this.m_attributesGlobal.GetReqSeries();
				}
				else
				{
					// Otherwise this walks the series, counting only visible ones, and steps by
					// each series' RequiredSeries until the visible count reaches cellIndex.
					int visibleIndex = 0;
					while (series < seriesCount)
					{
						SeriesAttributes seriesAttributes = this.Chart.GetSeries(series);
						if (seriesAttributes.Visible)
						{
							if (visibleIndex >= cellIndex)
							{
								break;
							}
							visibleIndex++;
						}
						series += seriesAttributes.RequiredSeries;
					}
				}
				// With a single cell, everything from the found series to the last series is
				// tested together; otherwise only the found series is tested.
				if (cellCount != 1)
				{
					this.m_firstSeries = this.m_lastSeries = series;
				}
				else
				{
					this.m_firstSeries = series;
					this.m_lastSeries = seriesCount - 1;
				}
				if (series >= seriesCount)
				{
					return null;
				}
			}
			else
			{
				this.m_firstSeries = this.m_scaleInfo.m_firstSeries;
				this.m_lastSeries = this.m_scaleInfo.m_lastSeries;
				columns = 1;
				cellIndex = -1;
			}
			// The attributes array is indexed relative to m_firstSeries.
			AttributesBase[] array = new AttributesBase[Math.Abs(this.m_lastSeries - this.m_firstSeries) + 1];
			int index = this.m_firstSeries;
			while (index <= this.m_lastSeries)
			{
				array[index - this.m_firstSeries] = this.GetSeriesAttributes(index);
				index++;
			}
			IGalleryType galleryType = array[0].galleryType;
			IGalleryTypeHitTest galleryTypeHitTest = galleryType as IGalleryTypeHitTest;
			// A gallery type without its own hit test is painted onto the hit-test graphics
			// instead. Axis galleries are skipped. Plot-area bounds are saved and restored because
			// painting may change them, and the paint callbacks set m_hitPointObject.
			if (galleryTypeHitTest == null)
			{
				this.m_hasAxes = false;
				this.SavePlotAreaBounds();
				if (galleryType != null && (array[0].typeProp & GalleryProp.Axis) == 0)
				{
					galleryType.Paint(this, array, null);
				}
				this.RestorePlotAreaBounds();
			}
			else
			{
				for (int i = 0; i < array.Length; i++)
				{
					AttributesBase attributesBase = array[i];
					// Each series gets its own cell bounds, taken from its volume, before being
					// tested alone. The first non-null hit wins.
					this.SetCellBounds(columns, cellIndex, (int)attributesBase.volume);
					IHitTestElement result = galleryTypeHitTest.HitTest(this, new AttributesBase[]
					{
						attributesBase
					}, x, y);
					if (result != null)
					{
						return result;
					}
				}
			}
			return this.m_hitPointObject;
		}

		/// <summary>
		/// The final false asks the axis and pane collections for their non-exclusive test;
		/// HitTestAxisAndPane passes true. Titles are checked only when seriesOnly is false and a
		/// title collection exists.
		/// </summary>
		private IHitTestElement HitTestDecorations(bool seriesOnly, int x, int y, bool includeAxes)
		{
			Rectangle[] marginsArray = this.m_scaleInfo.GetMarginsArray();
			if (includeAxes && !IsStyle(ChartStyles.OnlyChart))
			{
				IHitTestElement iHitTestElement = this.Chart.AxisXCollection.HitTest(this, marginsArray, x, y, false);
				if (iHitTestElement != null)
				{
					return iHitTestElement;
				}
				iHitTestElement = this.Chart.PaneCollection.HitTest(this, marginsArray, x, y, false);
				if (iHitTestElement != null)
				{
					return iHitTestElement;
				}
			}
			if (seriesOnly || this.Chart.TitleCollection == null)
			{
				return null;
			}
			return this.Chart.TitleCollection.HitTest(this, marginsArray);
		}

		private IHitTestElement HitTestAxisAndPane(int x, int y, bool enabled)
		{
			Rectangle[] marginsArray = this.m_scaleInfo.GetMarginsArray();
			if (!enabled || IsStyle(ChartStyles.OnlyChart))
			{
				return null;
			}
			IHitTestElement iHitTestElement = this.Chart.AxisXCollection.HitTest(this, marginsArray, x, y, true);
			if (iHitTestElement == null)
			{
				iHitTestElement = this.Chart.PaneCollection.HitTest(this, marginsArray, x, y, true);
			}
			return iHitTestElement;
		}

		/// <summary>
		/// Checks, in order, axes and panes, then the all-series gallery hit test, then any point
		/// recorded during painting, and finally titles, axes and panes through HitTestDecorations.
		/// </summary>
		private IHitTestElement HitTestSeries(bool seriesOnly, int x, int y)
		{
			IHitTestElement iHitTestElement = this.HitTestAxisAndPane(x, y, true);
			if (iHitTestElement != null)
			{
				return iHitTestElement;
			}
			this.m_isStacked = this.m_attributesGlobal.stacked != 0 || this.m_scaleInfo.m_multiStacked;
			GlobalAttributes allSeries = this.Chart.AllSeries;
			IGalleryTypeHitTest galleryTypeHitTest = allSeries.GalleryType as IGalleryTypeHitTest;
			if (galleryTypeHitTest != null)
			{
				// Builds m_seriesCount entries starting at m_firstSeries and stepping by
				// m_seriesSign, so the order can run downward when the sign is negative.
				AttributesBase[] array = new AttributesBase[this.m_scaleInfo.m_seriesCount];
				int series = this.m_firstSeries;
				for (int i = 0; i < this.m_scaleInfo.m_seriesCount; i++)
				{
					array[i] = this.GetSeriesAttributes(series);
					series += this.m_seriesSign;
				}
				iHitTestElement = galleryTypeHitTest.HitTest(this, array, x, y);
				if (iHitTestElement != null)
				{
					return iHitTestElement;
				}
			}
			if (seriesOnly && (this.m_attributesGlobal.typeProp & GalleryProp.NoDetect) == 0)
			{
				this.ClearGraphics();
			}
			if (this.m_hitPointObject != null)
			{
				return this.m_hitPointObject;
			}
			return this.HitTestDecorations(seriesOnly, x, y, true);
		}

		/// <summary>
		/// Returns true when a point is already recorded in a non-stacked chart. In stacked charts
		/// it instead clears the pixel and returns false, while the recorded hit is kept.
		/// </summary>
		private bool ShouldResetHitTest()
		{
			if (!this.m_hitTesting || this.m_hitPointObject == null)
			{
				return false;
			}
			if (!this.m_isStacked)
			{
				return true;
			}
			this.ResetHitTest();
			return false;
		}

		public override bool HitTestPoint(int series, int point)
		{
			if (this.m_hitTesting)
			{
				if (this.HitTestCheck())
				{
					this.m_hitPointObject = new PointAttributesUIObject(this.Chart, series, point, true, false);
					return true;
				}
			}
			return false;
		}

		public override bool HitTestPointSegment(int series, int point, bool connected)
		{
			if (this.m_hitTesting)
			{
				if (this.HitTestCheck())
				{
					// A segment reported at the first point while points advance upward is
					// recorded against the previous index. For example, a first point of 10 is
					// recorded as point 9.
					if (point == this.m_firstPoint && this.m_pointSign > 0)
					{
						point--;
					}
					this.m_hitPointObject = new PointAttributesUIObject(this.Chart, series, point, false, connected);
					return true;
				}
			}
			return false;
		}

		public override IHitTestElement SetHitPoint(int series, int point, bool marker, GalleryProp galleryProp)
		{
			// The connected flag is set only when both Connected and Marker bits are present in
			// galleryProp.
			this.m_hitPointObject = new PointAttributesUIObject(this.Chart, series, point, marker, (galleryProp & (GalleryProp.Connected | GalleryProp.Marker)) == (GalleryProp.Connected | GalleryProp.Marker));
			return this.m_hitPointObject;
		}

		private bool HitTestMarker(AttributesBase attributes, int point, Point center, bool force)
		{
			if (this.m_hitTesting)
			{
				// The force flag records the marker even when the pixel test has not found a hit.
				if (!force && !this.HitTestCheck())
				{
					return false;
				}
				this.m_hitPointObject = new PointAttributesUIObject(this.Chart, attributes.seriesIndex, point, true, (attributes.typeProp & (GalleryProp.Connected | GalleryProp.Marker)) != (GalleryProp.Connected | GalleryProp.Marker));
				short markerSize = attributes.markerSize;
				int height = (int)markerSize;
				int num = (int)markerSize;
				// The marker bounds are a square of twice markerSize centred on the point. For
				// example, size 4 at (100,50) gives the rectangle (96,46,8,8).
				Rectangle markerBounds = new Rectangle(center.X - num, center.Y - height, num * 2, height * 2);
				this.m_hitPointObject.PrepareMarkerForDragging(markerBounds, attributes.typeProp, attributes.markerSize);
				return true;
			}
			return false;
		}

		public override void SelectSeriesPointUIObject(int series, int point, bool marker)
		{
		}

		public override void SelectSeriesUIObject(int series)
		{
		}

		public override void SelectPointUIObject(int point)
		{
		}

		private IGraphicsEx CreateHitTestGraphics(int hitX, int hitY)
		{
			this.m_hitTestBitmap = new Bitmap(1, 1);
			this.m_hitTestBitmap.SetPixel(0, 0, Color.White);
			this.m_gx = GraphicsEx.FromImage(this.m_hitTestBitmap, false);
			// Prepending the translation maps the tested point (hitX,hitY) onto the bitmap's only
			// pixel. Smoothing is off so antialiased edges do not tint that pixel.
			this.m_gx.TranslateTransform((float)(-hitX), (float)(-hitY), MatrixOrder.Prepend);
			this.m_gx.Smooth = SmoothFlags.None;
			this.m_hitTestPoint = new Point(hitX, hitY);
			return this.m_gx;
		}

		private void ReleaseResources()
		{
			// Both objects are created anew by CreateHitTestGraphics, so this must follow each
			// hit-test pass before another one starts.
			this.m_hitTestBitmap.Dispose();
			((IDisposable)this.m_gx).Dispose();
		}

		public override bool HitTestCheck()
		{
			// Any colour channel below 255 means something was drawn over the white pixel. Alpha
			// is not examined.
			Color pixel = this.m_hitTestBitmap.GetPixel(0, 0);
			if (pixel.R != 255)
			{
				return true;
			}
			if (pixel.G != 255)
			{
				return true;
			}
			return pixel.B != 255;
		}

		public override void ResetHitTest()
		{
			// Restores the white pixel so the next candidate shape is tested on its own.
			this.m_hitTestBitmap.SetPixel(0, 0, Color.White);
		}

		private sealed partial class MarkerResources : IDisposable
		{
			public MarkerResources()
			{
				// The entry array always has two slots.
				this.entries = new MarkerResourceEntry[2];
			}
		}
	}
}
