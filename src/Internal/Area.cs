using System.Drawing;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// The parts of an area (or curve-area) segment that the Curve gallery leaves to the area painter: the borders
	// between points, the depth of the 3D slab, its end walls and its floor.
	internal static class Area
	{
		// 2D: the borders between the segment's points, when the attributes ask for them.
		internal static void PaintInternalBorders(PaintMarkBase paint, AttributesBase attributes, LogicalItem[] items, int start, int end, Pen pen)
		{
			if (pen == null || !attributes.IsFlag(AttributesFlags.InternalBorder))
				return;
			// Only the inner points get a border. For start 0 and end 3, points 1 and 2 get one.
			// With end <= start + 1 nothing is drawn.
			for (int i = start + 1; i < end; i++)
				paint.m_gx.DrawLine(pen, items[i].xValuePixel, items[i].yValuePixel, items[i].xValuePixel, items[i].yFromValuePixel);
		}

		// 3D: the front (zStart) and back (zEnd) depth of the slab the item's series is painted in.
		internal static void GetDepthRange(IEngine3D engine, ref LogicalItem item, out int zStart, out int zEnd)
		{
			zStart = item.zPixel;
			// The slab runs slotDepth pixels back from the item's z: zPixel 10 and slotDepth 20
			// give 10 to 30.
			zEnd = item.zPixel + item.slotDepth;
		}

		// 3D: the walls that close the slab at the first and last point of the segment.
		internal static void PaintEndWalls(PaintMarkBase paint, LogicalItem[] items, int start, int end, int x1, int y1, int yFrom1, int x2, int y2, int yFrom2)
		{
			int zStart, zEnd;
			// Both walls take the depth of the segment's first item.
			GetDepthRange(paint.m_engine3D, ref items[start], out zStart, out zEnd);
			Brush mainBrush, shadowBrush;
			Pen mainPen, shadowPen;
			// The walls use the shadow brush and pen; the floor uses the main ones.
			paint.m_engine3D.GetShadowGDIObjects(out mainBrush, out shadowBrush, out mainPen, out shadowPen);
			Wall(paint, x1, y1, yFrom1, zStart, zEnd, shadowBrush, shadowPen);
			Wall(paint, x2, y2, yFrom2, zStart, zEnd, shadowBrush, shadowPen);
		}

		private static void Wall(PaintMarkBase paint, int x, int y, int yFrom, int zStart, int zEnd, Brush brush, Pen pen)
		{
			// The four corners go around the wall in order (y to yFrom at the front, then back
			// from yFrom to y), so consecutive points are edges of the quad.
			Point3D[] points = new Point3D[]
			{
				new Point3D(x, y, zStart),
				new Point3D(x, yFrom, zStart),
				new Point3D(x, yFrom, zEnd),
				new Point3D(x, y, zEnd)
			};
			paint.m_engine3D.Plane(paint.m_gx, points, points.Length, false, brush, pen);
		}

		// 3D: the borders between the segment's points on the front face.
		internal static void PaintInternalBorders(PaintMarkBase paint, AttributesBase attributes, LogicalItem[] items, int start, int end, Pen pen, int z)
		{
			if (pen == null || !attributes.IsFlag(AttributesFlags.InternalBorder))
				return;
			// As in 2D, points start + 1 to end - 1 only, all drawn at the one depth z.
			for (int i = start + 1; i < end; i++)
				paint.m_engine3D.DrawLine(paint.m_gx, pen, items[i].xValuePixel, items[i].yValuePixel, z, items[i].xValuePixel, items[i].yFromValuePixel, z);
		}

		// 3D: the floor of the slab, along the from-values between the two x pixels.
		internal static void PaintFloor(PaintMarkBase paint, AttributesBase attributes, LogicalItem[] items, int start, int end, int xStart, int xEnd)
		{
			int zStart, zEnd;
			GetDepthRange(paint.m_engine3D, ref items[start], out zStart, out zEnd);
			Brush mainBrush, shadowBrush;
			Pen mainPen, shadowPen;
			paint.m_engine3D.GetShadowGDIObjects(out mainBrush, out shadowBrush, out mainPen, out shadowPen);
			Point3D[] points = new Point3D[]
			{
				new Point3D(xStart, items[start].yFromValuePixel, zStart),
				new Point3D(xEnd, items[end].yFromValuePixel, zStart),
				new Point3D(xEnd, items[end].yFromValuePixel, zEnd),
				new Point3D(xStart, items[start].yFromValuePixel, zEnd)
			};
			paint.m_engine3D.Plane(paint.m_gx, points, points.Length, true, mainBrush, mainPen);
		}
	}
}
