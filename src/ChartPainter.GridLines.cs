/*
 * Draws axis grid lines and shaded value bands in every pane rectangle of the plot area, either
 * flat through m_gx or as 3D lines and planes through m_engine3D. DrawMark turns an axis value
 * into a pixel position, rejects positions outside the plot bounds by returning -1, and otherwise
 * hands the position to the horizontal-line or vertical-line routine. FillBand clamps a value
 * range to the axis scale, turns both ends into pixels and fills the strip between them on the
 * wall, adding a side or floor plane in 3D. Pane rectangles come from GetPaneRectangles, which
 * gets the pane list for one orientation and null for the other, chosen by m_horizontalChart.
 */
using System.Collections.Generic;
using System.Drawing;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	internal sealed partial class ChartPainter : PaintMarkBase
	{
		/// <summary>
		/// Returns the pixel position of value, or -1 when it falls outside the plot area; with
		/// draw false, it only computes the position.
		/// </summary>
		public int DrawMark(bool back, double value, Axis axis, bool vertical, Line line, bool draw, HighlightState highlight)
		{
			Pen pen = CreatePenWithDimming(line, highlight);
			int position = axis.GetPixelPosition(this.m_scaleInfo, value);

			if (vertical)
			{
				// The bounds test is inclusive, so a position exactly on Left or Right still
				// counts as inside and is drawn.
				if (position < this.m_scaleInfo.m_plotAreaBounds.Left || position > this.m_scaleInfo.m_plotAreaBounds.Right)
				{
					position = -1;
				}
				else if (draw)
				{
					this.DrawDepthGridLines(pen, position, back);
				}
			}
			else
			{
				if (position < this.m_scaleInfo.m_plotAreaBounds.Top || position > this.m_scaleInfo.m_plotAreaBounds.Bottom)
				{
					position = -1;
				}
				else if (draw)
				{
					this.DrawGridLines(pen, position, back);
				}
			}

			// The pen is created for each call, so it is disposed here before the position is
			// returned.
			pen.Dispose();
			return position;
		}

		public void DrawGridLines(Pen pen, int position, bool back)
		{
			// Picks the side edge that carries the depth segment: with m_x3DSig at zero or above,
			// back lines go on the right; otherwise the choice is flipped.
			bool rightSide = (this.m_scaleInfo.m_x3DSig >= 0 ? back : !back);
			IEnumerable<Pane> panes = (this.m_scaleInfo.m_horizontalChart ? PointLabelHost.Panes : null);

			using (IEnumerator<Rectangle> enumerator = GetPaneRectangles(panes, this.m_scaleInfo).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Rectangle bounds = enumerator.Current;

					if (this.IsFlag(AttributesFlags.Show3D))
					{
						// Back lines sit at the wall depth; front lines go on the opposite face,
						// which is 0 unless the wall itself is at 0, in which case it is m_zMax.
						int z = (back ? this.m_scaleInfo.m_zWall : (this.m_scaleInfo.m_zWall != 0 ? 0 : this.m_scaleInfo.m_zMax));

						this.m_engine3D.DrawLine(this.m_gx, pen, bounds.Left, position, z, bounds.Right - 1, position, z);

						int x = (rightSide ? bounds.Right - 1 : bounds.Left);

						// Runs the line through the full depth, from z 0 to m_zMax, along the
						// chosen edge of the pane.
						this.m_engine3D.DrawLine(this.m_gx, pen, x, position, 0, x, position, this.m_scaleInfo.m_zMax);
						continue;
					}

					this.m_gx.DrawLine(pen, bounds.Left, position, bounds.Right, position);
				}
			}
		}

		public void DrawDepthGridLines(Pen pen, int position, bool back)
		{
			IEnumerable<Pane> panes = (this.m_scaleInfo.m_horizontalChart ? null : PointLabelHost.Panes);

			using (IEnumerator<Rectangle> enumerator = GetPaneRectangles(panes, this.m_scaleInfo).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Rectangle bounds = enumerator.Current;

					if (this.IsFlag(AttributesFlags.Show3D))
					{
						int z = (back ? this.m_scaleInfo.m_zWall : (this.m_scaleInfo.m_zWall != 0 ? 0 : this.m_scaleInfo.m_zMax));

						this.m_engine3D.DrawLine(this.m_gx, pen, position, bounds.Bottom, z, position, bounds.Top, z);

						// With a floor, back lines run their depth segment along the bottom edge;
						// otherwise the choice is reversed.
						bool bottom = (this.m_scaleInfo.HasFloor ? back : !back);
						int y = (bottom ? bounds.Bottom : bounds.Top);

						this.m_engine3D.DrawLine(this.m_gx, pen, position, y, 0, position, y, this.m_scaleInfo.m_zMax);
						continue;
					}

					this.m_gx.DrawLine(pen, position, bounds.Top, position, bounds.Bottom);
				}
			}
		}

		public void FillBand(Brush brush, Color color, double from, double to, Axis axis)
		{
			axis.GetScaleRange(out double min, out double max);

			// For example, with a scale of 0 to 100, a band from 80 to 150 becomes 80 to 100.
			from = AlphaColors.Clamp(from, min, max);
			to = AlphaColors.Clamp(to, min, max);

			// A band lying wholly beyond one end clamps to equal values, so nothing is drawn and
			// no colour is selected.
			if (from == to) return;

			this.m_engine3D.SelectColor(this.m_gx, brush, color, BorderEffect.None);

			// The pixel for to comes first and the pixel for from is pulled in by one, and they
			// are passed to the plane routines in that order.
			int first = axis.GetPixelPosition(this.m_scaleInfo, to),
				second = axis.GetPixelPosition(this.m_scaleInfo, from) - 1;

			if (!axis.IsScrollableFor(this.m_scaleInfo))
			{
				this.DrawFloorPlanes(brush, first, second);
				return;
			}

			this.DrawBackWallPlanes(brush, first, second);
		}

		private void DrawFloorPlanes(Brush brush, int top, int bottom)
		{
			Point3D[] wall = new Point3D[4],
				side = new Point3D[4];

			// The wall quad lies at the wall depth and spans top to bottom; its x edges are set
			// per pane below. The side quad lies at m_xWall and spans the full depth.
			wall[0].z = wall[1].z = wall[2].z = wall[3].z = this.m_scaleInfo.m_zWall;
			side[0].x = side[1].x = side[2].x = side[3].x = this.m_scaleInfo.m_xWall;
			side[1].z = side[2].z = 0; side[0].z = side[3].z = this.m_scaleInfo.m_zMax;
			side[0].y = side[1].y = wall[0].y = wall[1].y = top;
			side[2].y = side[3].y = wall[2].y = wall[3].y = bottom;

			using (Pen pen = new Pen(brush))
			{
				IEnumerable<Pane> panes = (this.m_scaleInfo.m_horizontalChart ? PointLabelHost.Panes : null);

				using (IEnumerator<Rectangle> enumerator = GetPaneRectangles(panes, this.m_scaleInfo).GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						Rectangle bounds = enumerator.Current;

						// Insets the quad by one pixel on each side of the pane.
						wall[0].x = wall[3].x = bounds.Left + 1;
						wall[1].x = wall[2].x = bounds.Right - 1;
						this.m_engine3D.Polygon3D(this.m_gx, wall, 4, brush, pen);
					}
				}
			}

			// The side plane is drawn once after all panes, only in 3D, with no outline pen.
			if (this.IsFlag(AttributesFlags.Show3D))
			{
				this.m_engine3D.Plane(this.m_gx, side, 4, true, brush, null);
			}
		}

		private void DrawBackWallPlanes(Brush brush, int left, int right)
		{
			Point3D[] wall = new Point3D[4],
				floor = new Point3D[4];

			wall[0].z = wall[1].z = wall[2].z = wall[3].z = this.m_scaleInfo.m_zWall;
			// The floor quad sits on the bottom of this.m_plotAreaBounds and spans the full depth
			// between left and right.
			floor[0].y = floor[1].y = floor[2].y = floor[3].y = this.m_plotAreaBounds.Bottom;
			floor[0].z = floor[1].z = 0; floor[2].z = floor[3].z = this.m_scaleInfo.m_zMax;
			floor[0].x = floor[3].x = wall[0].x = wall[3].x = left;
			floor[1].x = floor[2].x = wall[1].x = wall[2].x = right;

			using (Pen pen = new Pen(brush))
			{
				IEnumerable<Pane> panes = (this.m_scaleInfo.m_horizontalChart ? null : PointLabelHost.Panes);

				using (IEnumerator<Rectangle> enumerator = GetPaneRectangles(panes, this.m_scaleInfo).GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						Rectangle bounds = enumerator.Current;

						wall[0].y = wall[1].y = bounds.Top + 1;
						wall[2].y = wall[3].y = bounds.Bottom - 1;
						this.m_engine3D.Polygon3D(this.m_gx, wall, 4, brush, pen);
					}
				}
			}

			if (this.IsFlag(AttributesFlags.Show3D) && this.m_scaleInfo.HasFloor)
			{
				this.m_engine3D.Plane(this.m_gx, floor, 4, true, brush, null);
			}
		}
	}
}
