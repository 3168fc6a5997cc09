/*
 * Turns chart geometry given in integer 3D coordinates into screen lines, polygons and ellipses
 * painted through IGraphicsEx. The constructor fixes the angles and their sines and cosines;
 * Resize sets the center the points turn around and the perspective distance, and a later
 * SelectView rescales so that the turned box fits the view bounds. SelectColor holds the current
 * brush and derives darker top and side shades, which the solid painters pick by face orientation;
 * EndPaint and Dispose release them. Solids are split into facets, the faces turned away are
 * dropped, and the rest are painted from far to near.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// Projects the chart's 3D points (x right, y down, z into the screen) to the screen and paints solids.
	// Without rotation the view is oblique (depth goes up and right); with rotation the points turn around the
	// center of the box by AngleY and AngleX, optionally with perspective, and the view box is fitted to the plot area (its view bounds).
	public sealed class Renderer3D : IEngine3D, IDisposable
	{
		/// <summary>
		/// In the unrotated view, how far one unit of depth shifts a point right and up: z = 100
		/// moves it about 35 pixels right and 35 up.
		/// </summary>
		private const double ObliqueFactor = 0.35355;
		/// <summary>
		/// Number of side facets that approximate cylinders and cones; pyramids take their own face
		/// count.
		/// </summary>
		private const int RoundSides = 32;

		/// <summary>
		/// Kept in doubles so that rotation and projection round only at the final pixel.
		/// </summary>
		private struct Vec
		{
			public double x, y, z;

			public Vec(double x, double y, double z)
			{
				this.x = x;
				this.y = y;
				this.z = z;
			}
		}

		/// <summary>
		/// One polygon to paint, with its outward world normal (for culling and shading), its brush
		/// and pen, and the view depth of its center used for sorting.
		/// </summary>
		private sealed class Facet
		{
			public Vec[] points;
			public Vec normal;
			public Brush brush;
			public Pen pen;
			public double depth;
		}

		private readonly bool m_rotated;
		private readonly int m_angleX;
		private readonly int m_angleY;
		private readonly int m_perspective;
		/// <summary>
		/// Without rotation these hold the sine and cosine of 0, which makes RotateDirection return
		/// its input unchanged.
		/// </summary>
		private readonly double m_sinX, m_cosX, m_sinY, m_cosY;
		/// <summary>
		/// Set only on the copy made by GetMonochrome; it makes SelectColor use white and turns off
		/// face shading and the sphere gradient.
		/// </summary>
		private bool m_monochrome;

		private double m_cx, m_cy, m_cz;
		/// <summary>
		/// Viewer distance for perspective; 0 means a parallel projection.
		/// </summary>
		private double m_distance;
		/// <summary>
		/// Fit from SelectView: m_scale is used only for sphere radii, and the projection center is
		/// moved to the view center with per-axis scales.
		/// </summary>
		private double m_scale = 1;
		private double m_scaleX = 1, m_scaleY = 1;
		private double m_projCx, m_projCy;
		private double m_viewCx, m_viewCy;

		/// <summary>
		/// m_mainBrush belongs to the caller; the shade brushes and pens below are made by
		/// SelectColor and owned here.
		/// </summary>
		private Brush m_mainBrush;
		private Color m_color;
		private SolidBrush m_topBrush;
		private SolidBrush m_sideBrush;
		private Pen m_topPen;
		private Pen m_sidePen;

		public Renderer3D(Attributes3D attributes)
		{
			// A null argument leaves the view unrotated with zero angles; an unrotated view keeps
			// the angles for AngleX and AngleY but ignores them in the math, and perspective is
			// read only when rotated.
			if (attributes != null && attributes.Rotated)
			{
				m_rotated = true;
				m_angleX = attributes.AngleX;
				m_angleY = attributes.AngleY;
				m_perspective = attributes.Perspective;
			}
			else if (attributes != null)
			{
				m_angleX = attributes.AngleX;
				m_angleY = attributes.AngleY;
			}
			// Degrees to radians.
			double ax = m_rotated ? m_angleX * Math.PI / 180 : 0;
			double ay = m_rotated ? m_angleY * Math.PI / 180 : 0;
			m_sinX = Math.Sin(ax);
			m_cosX = Math.Cos(ax);
			m_sinY = Math.Sin(ay);
			m_cosY = Math.Cos(ay);
		}

		public static Renderer3D CreateDefault()
		{
			// An unrotated, oblique renderer with zero angles.
			return new Renderer3D(null);
		}

		public int AngleX
		{
			get { return m_angleX; }
		}

		public int AngleY
		{
			get { return m_angleY; }
		}

		public bool Rotated
		{
			get { return m_rotated; }
		}

		#region Projection

		/// <summary>
		/// Must run before any projection: it centers the rotation on the middle of bounds and the
		/// z range and resets the fit, so a SelectView from an earlier size does not carry over.
		/// The distance is twice the largest extent times 100 / Perspective: for 400 × 300 bounds,
		/// depth 0..100 and Perspective 50 it is 1600, so a larger Perspective brings the viewer
		/// nearer and the effect grows.
		/// </summary>
		public void Resize(ref Rectangle bounds, int zMin, int zMax, int clusterCount)
		{
			m_cx = (bounds.Left + bounds.Right) / 2.0;
			m_cy = (bounds.Top + bounds.Bottom) / 2.0;
			m_cz = (zMin + zMax) / 2.0;
			m_distance = m_perspective > 0 ? 2.0 * Math.Max(Math.Max(bounds.Width, bounds.Height), zMax - zMin) * 100 / m_perspective : 0;
			m_scale = m_scaleX = m_scaleY = 1;
			m_projCx = m_projCy = 0;
			m_viewCx = m_cx;
			m_viewCy = m_cy;
		}

		/// <summary>
		/// Projects the eight corners of the view box, with bit 0 of i choosing left or right, bit
		/// 1 top or bottom and bit 2 zMin or zMax, and scales each axis so that the projected
		/// extent matches the view bounds; a projected width of 500 for a view width of 400 gives
		/// m_scaleX 0.8. A box that projects to zero width or height keeps the fit from Resize.
		/// </summary>
		public void SelectView(ref Rectangle bounds, ref Rectangle viewBounds, int zMin, int zMax)
		{
			if (!m_rotated)
				return;
			double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
			for (int i = 0; i < 8; i++)
			{
				Vec corner = new Vec((i & 1) == 0 ? viewBounds.Left : viewBounds.Right, (i & 2) == 0 ? viewBounds.Top : viewBounds.Bottom, (i & 4) == 0 ? zMin : zMax);
				double px, py;
				RawProject(corner, out px, out py);
				minX = Math.Min(minX, px);
				maxX = Math.Max(maxX, px);
				minY = Math.Min(minY, py);
				maxY = Math.Max(maxY, py);
			}
			double width = maxX - minX;
			double height = maxY - minY;
			if (width <= 0 || height <= 0)
				return;
			// the box fills the plot area both ways (a top view of any depth fills it too)
			m_scaleX = viewBounds.Width / width;
			m_scaleY = viewBounds.Height / height;
			// The smaller scale keeps spheres round.
			m_scale = Math.Min(m_scaleX, m_scaleY);
			m_projCx = (minX + maxX) / 2;
			m_projCy = (minY + maxY) / 2;
			m_viewCx = (viewBounds.Left + viewBounds.Right) / 2.0;
			m_viewCy = (viewBounds.Top + viewBounds.Bottom) / 2.0;
		}

		/// <summary>
		/// Flips y so that the turn is computed with y up, turns around the vertical axis by AngleY
		/// (mixing x and z), then around the horizontal axis by AngleX (mixing y and z), and flips
		/// y back. With AngleY 90 the direction (1, 0, 0) becomes (0, 0, -1), facing the viewer.
		/// </summary>
		private Vec RotateDirection(Vec v)
		{
			double x = v.x, y = -v.y, z = v.z;
			double x1 = x * m_cosY + z * m_sinY;
			double z1 = z * m_cosY - x * m_sinY;
			double y2 = y * m_cosX + z1 * m_sinX;
			double z2 = z1 * m_cosX - y * m_sinX;
			return new Vec(x1, -y2, z2);
		}

		private Vec Rotate(Vec p)
		{
			// Moving to the box center first keeps that center fixed on the screen.
			return RotateDirection(new Vec(p.x - m_cx, p.y - m_cy, p.z - m_cz));
		}

		/// <summary>
		/// Result is relative to the box center and unscaled; perspective multiplies by d / (d +
		/// z), so with d = 1600 a point at z = -100 grows by 1600 / 1500 ≈ 1.07. The divisor is
		/// held at 1 or more so that points at or behind the viewer do not divide by zero or flip.
		/// </summary>
		private void RawProject(Vec p, out double px, out double py)
		{
			Vec r = Rotate(p);
			double f = 1;
			if (m_distance > 0)
				f = m_distance / Math.Max(m_distance + r.z, 1);
			px = r.x * f;
			py = r.y * f;
		}

		private PointF ProjectF(Vec p)
		{
			// Oblique: depth shifts a point right and up, as y grows downward.
			if (!m_rotated)
				return new PointF((float)(p.x + ObliqueFactor * p.z), (float)(p.y - ObliqueFactor * p.z));
			double px, py;
			RawProject(p, out px, out py);
			// Moves the projected box center onto the view center; after Resize alone this just
			// adds the box center back at scale 1.
			return new PointF((float)(m_viewCx + (px - m_projCx) * m_scaleX), (float)(m_viewCy + (py - m_projCy) * m_scaleY));
		}

		private Point ProjectPoint(Vec p)
		{
			PointF pt = ProjectF(p);
			// Rounds to the nearest pixel.
			return new Point((int)Math.Round(pt.X), (int)Math.Round(pt.Y));
		}

		public Point Project(ref Point3D point)
		{
			return ProjectPoint(new Vec(point.x, point.y, point.z));
		}

		// view-space direction of a world normal; a face is seen when its z is negative
		private Vec ViewNormal(Vec n)
		{
			if (m_rotated)
				return RotateDirection(n);
			// In the oblique view the front (0, 0, -1), right (1, 0, 0) and top (0, -1, 0) normals
			// get z of -1, -0.354 and -0.354, so those faces count as seen and their opposites do
			// not.
			return new Vec(n.x, n.y, -ObliqueFactor * n.x + ObliqueFactor * n.y + n.z);
		}

		/// <summary>
		/// Larger means farther, matching the sign of ViewNormal's z.
		/// </summary>
		private double Depth(Vec p)
		{
			if (m_rotated)
				return Rotate(p).z;
			return -ObliqueFactor * p.x + ObliqueFactor * p.y + p.z;
		}

		/// <summary>
		/// Scales to an integer vector of length about 100, so (3, 4, 0) gives (60, 80, 0); a zero
		/// vector gives the default Point3D.
		/// </summary>
		private static Point3D ToPoint3D(Vec v)
		{
			double length = Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
			if (length == 0)
				return new Point3D();
			return new Point3D((int)Math.Round(v.x * 100 / length), (int)Math.Round(v.y * 100 / length), (int)Math.Round(v.z * 100 / length));
		}

		/// <summary>
		/// The caller passes a world normal and gets it back in view space.
		/// </summary>
		public bool IsVisible(int x, int y, int z, out Point3D normal)
		{
			Vec v = ViewNormal(new Vec(x, y, z));
			normal = ToPoint3D(v);
			return v.z < 0;
		}

		/// <summary>
		/// The sign follows the order of the points, so reversing them flips the normal and with it
		/// the result of IsPlaneVisible and the shade Plane picks.
		/// </summary>
		private static Vec Normal(Vec[] points)
		{
			// Newell's method
			Vec n = new Vec();
			for (int i = 0; i < points.Length; i++)
			{
				Vec a = points[i];
				Vec b = points[(i + 1) % points.Length];
				n.x += (a.y - b.y) * (a.z + b.z);
				n.y += (a.z - b.z) * (a.x + b.x);
				n.z += (a.x - b.x) * (a.y + b.y);
			}
			return n;
		}

		private static Vec[] ToVecs(Point3D[] points, int count)
		{
			Vec[] result = new Vec[count];
			for (int i = 0; i < count; i++)
				result[i] = new Vec(points[i].x, points[i].y, points[i].z);
			return result;
		}

		public bool IsPlaneVisible(Point3D[] points, out Point3D normal)
		{
			Vec v = ViewNormal(Normal(ToVecs(points, points.Length)));
			normal = ToPoint3D(v);
			return v.z < 0;
		}

		#endregion

		#region Colors

		public void BeginPaint()
		{
		}

		/// <summary>
		/// Forgetting the main brush means no later brush matches it, so ShadeBrush passes brushes
		/// through until the next SelectColor.
		/// </summary>
		public void EndPaint()
		{
			ReleaseShades();
			m_mainBrush = null;
		}

		/// <summary>
		/// A shallow copy sharing angles and fit; its brush, shade and pen references are cleared
		/// so that it holds none of the original's GDI objects and never releases them.
		/// </summary>
		public IEngine3D GetMonochrome()
		{
			Renderer3D engine = (Renderer3D)MemberwiseClone();
			engine.m_monochrome = true;
			engine.m_mainBrush = null;
			engine.m_topBrush = engine.m_sideBrush = null;
			engine.m_topPen = engine.m_sidePen = null;
			return engine;
		}

		private void ReleaseShades()
		{
			// Called before each new set of shades is made, so the previous color's brushes and
			// pens are released.
			AlphaColors.DisposeObject(ref m_topBrush, true);
			AlphaColors.DisposeObject(ref m_sideBrush, true);
			AlphaColors.DisposeObject(ref m_topPen, true);
			AlphaColors.DisposeObject(ref m_sidePen, true);
		}

		/// <summary>
		/// Scales RGB and keeps alpha.
		/// </summary>
		private static Color Shade(Color color, double factor)
		{
			return Color.FromArgb(color.A, (int)(color.R * factor), (int)(color.G * factor), (int)(color.B * factor));
		}

		/// <summary>
		/// A solid brush's own color overrides the color argument. Top shade is 85 % and side shade
		/// 70 %: (200, 100, 40) gives a top of (170, 85, 34) and a side of (140, 70, 28).
		/// </summary>
		public void SelectColor(IGraphicsEx g, Brush brush, Color color, BorderEffect effect)
		{
			ReleaseShades();
			m_mainBrush = brush;
			SolidBrush solid = brush as SolidBrush;
			if (solid != null)
				color = solid.Color;
			if (m_monochrome)
				color = Color.White;
			m_color = color;
			Color top = Shade(color, 0.85);
			Color side = Shade(color, 0.7);
			m_topBrush = new SolidBrush(top);
			m_sideBrush = new SolidBrush(side);
			m_topPen = new Pen(top);
			m_sidePen = new Pen(side);
		}

		public void GetShadowGDIObjects(out Brush mainBrush, out Brush shadowBrush, out Pen mainPen, out Pen shadowPen)
		{
			// Before any SelectColor both brushes fall back to the main brush and the pens can be
			// null.
			mainBrush = m_topBrush ?? m_mainBrush;
			shadowBrush = m_sideBrush ?? m_mainBrush;
			mainPen = m_topPen;
			shadowPen = m_sidePen;
		}

		// the brush for a face: faces lying flat take the top shade, upright side faces the side shade
		private Brush ShadeBrush(Vec normal, Brush brush)
		{
			// Only the brush given to SelectColor is shaded; any other brush, such as a separate
			// clip brush, and every brush in monochrome mode is painted as given.
			if (m_monochrome || brush == null || brush != m_mainBrush || m_topBrush == null)
				return brush;
			// The dominant axis of the normal decides, ties going first to top, then to side: y
			// (top or bottom) takes the top shade, x (left or right) the side shade, z (front or
			// back) the unshaded brush; (1, 0, -1) gets the side shade.
			double ax = Math.Abs(normal.x), ay = Math.Abs(normal.y), az = Math.Abs(normal.z);
			if (ay >= ax && ay >= az)
				return m_topBrush;
			if (ax >= az)
				return m_sideBrush;
			return brush;
		}

		#endregion

		#region Lines and planes

		public void DrawLine(IGraphicsEx g, Pen pen, int x1, int y1, int z1, int x2, int y2, int z2)
		{
			if (pen == null)
				return;
			// Unrounded float projection keeps lines smooth.
			PointF a = ProjectF(new Vec(x1, y1, z1));
			PointF b = ProjectF(new Vec(x2, y2, z2));
			g.DrawLine(pen, a.X, a.Y, b.X, b.Y);
		}

		private Point[] ProjectAll(Vec[] points)
		{
			Point[] result = new Point[points.Length];
			for (int i = 0; i < points.Length; i++)
				result[i] = ProjectPoint(points[i]);
			return result;
		}

		public void Polygon3D(IGraphicsEx g, Point3D[] points, int count, Brush brush, Pen pen)
		{
			// Uses only the first count points, with no culling or shading.
			if (count < 2)
				return;
			g.PaintPolygon(brush, pen, ProjectAll(ToVecs(points, count)));
		}

		public void Plane(IGraphicsEx g, Point3D[] points, int count, bool shade, Brush brush, Pen pen)
		{
			if (count < 2)
				return;
			Vec[] vecs = ToVecs(points, count);
			// The shade comes from the world normal of the points as ordered.
			if (shade)
				brush = ShadeBrush(Normal(vecs), brush);
			g.PaintPolygon(brush, pen, ProjectAll(vecs));
		}

		/// <summary>
		/// Extrudes a polyline at depth z through to z + depth into one quad per segment, so four
		/// points give three quads. The quads are not culled, so both sides of the ribbon show;
		/// each is shaded by its orientation and painted far to near.
		/// </summary>
		public void PlaneSequence(IGraphicsEx g, Point[] points, int count, int z, int depth, bool contour, Brush brush, Pen pen)
		{
			List<Facet> facets = new List<Facet>();
			for (int i = 0; i + 1 < count; i++)
			{
				Facet facet = new Facet();
				facet.points = new Vec[]
				{
					new Vec(points[i].X, points[i].Y, z),
					new Vec(points[i + 1].X, points[i + 1].Y, z),
					new Vec(points[i + 1].X, points[i + 1].Y, z + depth),
					new Vec(points[i].X, points[i].Y, z + depth)
				};
				facet.brush = ShadeBrush(Normal(facet.points), brush);
				facet.pen = contour ? pen : null;
				facet.depth = Depth(Center(facet.points));
				facets.Add(facet);
			}
			// Farthest first, so nearer quads cover them.
			facets.Sort((a, b) => b.depth.CompareTo(a.depth));
			foreach (Facet facet in facets)
				g.PaintPolygon(facet.brush, facet.pen, ProjectAll(facet.points));
			// With contour every quad is already outlined; otherwise only the back and then the
			// front polyline are drawn over the fill.
			if (contour || pen == null || count < 2)
				return;
			Point[] front = new Point[count];
			Point[] back = new Point[count];
			for (int i = 0; i < count; i++)
			{
				front[i] = ProjectPoint(new Vec(points[i].X, points[i].Y, z));
				back[i] = ProjectPoint(new Vec(points[i].X, points[i].Y, z + depth));
			}
			g.DrawPolyLine(pen, back);
			g.DrawPolyLine(pen, front);
		}

		#endregion

		#region Solids

		private static Vec Center(Vec[] points)
		{
			Vec c = new Vec();
			foreach (Vec p in points)
			{
				c.x += p.x;
				c.y += p.y;
				c.z += p.z;
			}
			return new Vec(c.x / points.Length, c.y / points.Length, c.z / points.Length);
		}

		// Paints the faces of a convex solid that face the viewer, the farthest first. Each face carries its
		// outward normal, so that a solid without depth (a 2D chart) still shows its front.
		private void PaintFacets(IGraphicsEx g, List<Facet> facets, bool shade)
		{
			List<Facet> visible = new List<Facet>();
			foreach (Facet facet in facets)
			{
				Vec n = facet.normal;
				Vec c = Center(facet.points);
				// Drops faces turned away from the viewer.
				if (ViewNormal(n).z >= 0)
					continue;
				if (shade)
					facet.brush = ShadeBrush(n, facet.brush);
				facet.depth = Depth(c);
				visible.Add(facet);
			}
			visible.Sort((a, b) => b.depth.CompareTo(a.depth));
			foreach (Facet facet in visible)
				g.PaintPolygon(facet.brush, facet.pen, ProjectAll(facet.points));
		}

		private static bool CanShade(Face faces, Flag3D flags)
		{
			// Shading is off when the faces carry NoShadows or the flags carry NoShadow.
			return (faces & Face.NoShadows) == 0 && (flags & Flag3D.NoShadow) == 0;
		}

		/// <summary>
		/// The depth is filled in later by PaintFacets.
		/// </summary>
		private static Facet MakeFacet(Brush brush, Pen pen, Vec normal, params Vec[] points)
		{
			Facet facet = new Facet();
			facet.normal = normal;
			facet.points = points;
			facet.brush = brush;
			facet.pen = pen;
			return facet;
		}

		public void Cuboid(IGraphicsEx g, Point3D from, Point3D to, Brush brush, Pen pen, Brush clipBrush, Face faces, Flag3D flags)
		{
			// Min and max make the order of from and to irrelevant: from (10, 50, 0) and to (30,
			// 20, 20) give x 10..30, y 20..50, z 0..20, with the top face at the smaller y = 20.
			double x1 = Math.Min(from.x, to.x), x2 = Math.Max(from.x, to.x);
			double y1 = Math.Min(from.y, to.y), y2 = Math.Max(from.y, to.y);
			double z1 = Math.Min(from.z, to.z), z2 = Math.Max(from.z, to.z);
			// The top and bottom caps use the clip brush when one is given.
			Brush capBrush = clipBrush ?? brush;
			List<Facet> facets = new List<Facet>();
			if ((faces & Face.Front) != 0)
				facets.Add(MakeFacet(brush, pen, new Vec(0, 0, -1), new Vec(x1, y1, z1), new Vec(x2, y1, z1), new Vec(x2, y2, z1), new Vec(x1, y2, z1)));
			if ((faces & Face.Back) != 0)
				facets.Add(MakeFacet(brush, pen, new Vec(0, 0, 1), new Vec(x1, y1, z2), new Vec(x2, y1, z2), new Vec(x2, y2, z2), new Vec(x1, y2, z2)));
			if ((faces & Face.Left) != 0)
				facets.Add(MakeFacet(brush, pen, new Vec(-1, 0, 0), new Vec(x1, y1, z1), new Vec(x1, y1, z2), new Vec(x1, y2, z2), new Vec(x1, y2, z1)));
			if ((faces & Face.Right) != 0)
				facets.Add(MakeFacet(brush, pen, new Vec(1, 0, 0), new Vec(x2, y1, z1), new Vec(x2, y1, z2), new Vec(x2, y2, z2), new Vec(x2, y2, z1)));
			if ((faces & Face.Top) != 0)
				facets.Add(MakeFacet(capBrush, pen, new Vec(0, -1, 0), new Vec(x1, y1, z1), new Vec(x2, y1, z1), new Vec(x2, y1, z2), new Vec(x1, y1, z2)));
			if ((faces & Face.Bottom) != 0)
				facets.Add(MakeFacet(capBrush, pen, new Vec(0, 1, 0), new Vec(x1, y2, z1), new Vec(x2, y2, z1), new Vec(x2, y2, z2), new Vec(x1, y2, z2)));
			PaintFacets(g, facets, CanShade(faces, flags));
		}

		public void Cylinder(IGraphicsEx g, Point3D from, Point3D to, Brush brush, Pen pen, Brush clipBrush, Face faces, Flag3D flags)
		{
			// No taper; smooth, so the sides get no pen and the outline is drawn afterwards.
			PaintRevolved(g, from, to, brush, pen, clipBrush, faces, flags, RoundSides, 1, 1, true);
		}

		public void Cone(IGraphicsEx g, Point3D from, Point3D to, Brush brush, Pen pen, Brush clipBrush, Face faces, Flag3D flags, int signedHeight, int height)
		{
			double baseScale, tipScale;
			TaperScales(from, to, flags, signedHeight, height, out baseScale, out tipScale);
			PaintRevolved(g, from, to, brush, pen, clipBrush, faces, flags, RoundSides, baseScale, tipScale, true);
		}

		public void Pyramid(IGraphicsEx g, Point3D from, Point3D to, Brush brush, Pen pen, Brush clipBrush, Face faces, Flag3D flags, int signedHeight, int height, int faceCount)
		{
			double baseScale, tipScale;
			TaperScales(from, to, flags, signedHeight, height, out baseScale, out tipScale);
			// At least three faces; flat sides, each outlined with the pen.
			PaintRevolved(g, from, to, brush, pen, clipBrush, faces, flags, Math.Max(3, faceCount), baseScale, tipScale, false);
		}

		// The radius at the base end shrinks by height/signedHeight, at the tip end by (height + length)/signedHeight;
		// without a total height the solid narrows to a point at the tip.
		private static void TaperScales(Point3D from, Point3D to, Flag3D flags, int signedHeight, int height, out double baseScale, out double tipScale)
		{
			if (signedHeight == 0)
			{
				baseScale = 1;
				tipScale = 0;
				return;
			}
			// Along the axis: horizontal takes |to.x - from.x|, vertical the signed to.y - from.y.
			// With signedHeight 200, height 50 and length 100 the base scale is 1 - 50/200 = 0.75
			// and the tip scale 1 - 150/200 = 0.25, both clamped to 0..1.
			int length = (flags & Flag3D.Horizontal) != 0 ? Math.Abs(to.x - from.x) : to.y - from.y;
			baseScale = Math.Max(0, Math.Min(1, 1 - (double)height / signedHeight));
			tipScale = Math.Max(0, Math.Min(1, 1 - (double)(height + length) / signedHeight));
		}

		/// <summary>
		/// Builds base and tip rings of points on an ellipse with half-axes r across and rz in
		/// depth, scaled by the two taper factors; side quads join the rings and optional caps
		/// close them. Vertical solids have their base at to.y (Bottom face) and their tip at
		/// from.y (Top face); horizontal ones have their base at from.x (Left) and their tip at
		/// to.x (Right).
		/// </summary>
		private void PaintRevolved(IGraphicsEx g, Point3D from, Point3D to, Brush brush, Pen pen, Brush clipBrush, Face faces, Flag3D flags, int sides, double baseScale, double tipScale, bool smooth)
		{
			bool horizontal = (flags & Flag3D.Horizontal) != 0;
			double cz = (from.z + to.z) / 2.0;
			double rz = Math.Abs(to.z - from.z) / 2.0;
			double c, r, baseAxis, tipAxis;
			Face baseFace, tipFace;
			if (horizontal)
			{
				c = (from.y + to.y) / 2.0;
				r = Math.Abs(to.y - from.y) / 2.0;
				baseAxis = from.x;
				tipAxis = to.x;
				baseFace = Face.Left;
				tipFace = Face.Right;
			}
			else
			{
				c = (from.x + to.x) / 2.0;
				r = Math.Abs(to.x - from.x) / 2.0;
				baseAxis = to.y;
				tipAxis = from.y;
				baseFace = Face.Bottom;
				tipFace = Face.Top;
			}
			// a polygonal solid has its corners on the diagonals so that its faces line up with the box
			double corner = sides == 4 && !smooth ? Math.Sqrt(2) : 1;
			// With four sides the first corner sits at 45°, and cos 45° × √2 = 1 puts it at (c +
			// r, cz + rz).
			double start = sides == 4 && !smooth ? Math.PI / 4 : 0;
			Vec[] baseRing = new Vec[sides];
			Vec[] tipRing = new Vec[sides];
			for (int i = 0; i < sides; i++)
			{
				double angle = start + 2 * Math.PI * i / sides;
				double u = Math.Cos(angle) * r * corner;
				double w = Math.Sin(angle) * rz * corner;
				if (horizontal)
				{
					baseRing[i] = new Vec(baseAxis, c + u * baseScale, cz + w * baseScale);
					tipRing[i] = new Vec(tipAxis, c + u * tipScale, cz + w * tipScale);
				}
				else
				{
					baseRing[i] = new Vec(c + u * baseScale, baseAxis, cz + w * baseScale);
					tipRing[i] = new Vec(c + u * tipScale, tipAxis, cz + w * tipScale);
				}
			}
			// outward normals: the sides lean toward the tip as the solid narrows, the caps point along the axis
			double length = Math.Abs(tipAxis - baseAxis);
			double toTip = tipAxis >= baseAxis ? 1 : -1;
			// The axial part of each side normal: zero for a cylinder, whose equal scales make the
			// sides perpendicular to the axis.
			double lean = (baseScale - tipScale) * Math.Max(r, rz) * toTip;
			bool shade = CanShade(faces, flags);
			Brush capBrush = clipBrush ?? brush;
			List<Facet> facets = new List<Facet>();
			for (int i = 0; i < sides; i++)
			{
				int j = (i + 1) % sides;
				// The mid-angle of facet i, so that its normal points through the middle of the
				// face.
				double angle = start + 2 * Math.PI * (i + 0.5) / sides;
				double u = Math.Cos(angle) * length;
				double w = Math.Sin(angle) * length;
				Vec normal = horizontal ? new Vec(lean, u, w) : new Vec(u, lean, w);
				// With zero length the radial part would vanish, so the unit radial direction is
				// used and a flat solid still has sides facing the viewer.
				if (length == 0)
					normal = horizontal ? new Vec(0, Math.Cos(angle), Math.Sin(angle)) : new Vec(Math.Cos(angle), 0, Math.Sin(angle));
				// Smooth solids leave the pen off each side facet; their outline is drawn after
				// painting.
				facets.Add(MakeFacet(brush, smooth ? null : pen, normal, baseRing[i], baseRing[j], tipRing[j], tipRing[i]));
			}
			Vec axis = horizontal ? new Vec(toTip, 0, 0) : new Vec(0, toTip, 0);
			// A cap is added only when requested and its ring has size, so a cone whose tip scale
			// is 0 gets no tip cap; the base cap points away from the tip.
			if ((faces & baseFace) != 0 && baseScale > 0)
				facets.Add(MakeFacet(capBrush, pen, new Vec(-axis.x, -axis.y, 0), baseRing));
			if ((faces & tipFace) != 0 && tipScale > 0)
				facets.Add(MakeFacet(capBrush, pen, axis, tipRing));
			bool[] visible = new bool[sides];
			// Taken before painting for the outline below; indices 0..sides-1 are the side facets
			// in ring order, with the caps appended after them.
			for (int i = 0; i < sides; i++)
				visible[i] = ViewNormal(facets[i].normal).z < 0;
			PaintFacets(g, facets, shade);
			if (!smooth || pen == null)
				return;
			// outline: the silhouette edges where a side facet turns away, and the rims of the visible side
			for (int i = 0; i < sides; i++)
			{
				int previous = (i + sides - 1) % sides;
				// Ring point i is the edge shared by facets i-1 and i; when only one of them faces
				// the viewer it lies on the silhouette.
				if (visible[i] != visible[previous])
				{
					PointF a = ProjectF(baseRing[i]);
					PointF b = ProjectF(tipRing[i]);
					g.DrawLine(pen, a.X, a.Y, b.X, b.Y);
				}
				if (visible[i])
				{
					int j = (i + 1) % sides;
					PointF a = ProjectF(baseRing[i]);
					PointF b = ProjectF(baseRing[j]);
					g.DrawLine(pen, a.X, a.Y, b.X, b.Y);
					a = ProjectF(tipRing[i]);
					b = ProjectF(tipRing[j]);
					g.DrawLine(pen, a.X, a.Y, b.X, b.Y);
				}
			}
		}

		public void Sphere(IGraphicsEx g, Point3D center, int radius, Brush brush, Pen pen)
		{
			Point c = Project(ref center);
			// Rotated views scale the radius by the fit; the oblique view keeps it as given, and
			// perspective does not change it.
			int r = m_rotated ? (int)Math.Round(radius * m_scale) : radius;
			// Only the main brush in color mode gets the lit gradient; every other case is a flat
			// ellipse.
			if (m_monochrome || brush != m_mainBrush)
				g.PaintEllipse(brush, pen, c.X - r, c.Y - r, 2 * r, 2 * r);
			else
				PaintGradientEllipse(g, c.X - r, c.Y - r, 2 * r, 2 * r, brush, pen, true, m_color);
		}

		#endregion

		#region Static helpers

		// A ball: light in the upper left, the color at the rim.
		public static void PaintGradientEllipse(IGraphicsEx g, int x, int y, int width, int height, Brush brush, Pen pen, bool highlight, Color color)
		{
			// Nothing is drawn for a zero or negative size.
			if (width <= 0 || height <= 0)
				return;
			SolidBrush solid = brush as SolidBrush;
			if (solid != null)
				color = solid.Color;
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddEllipse(x, y, width, height);
				using (PathGradientBrush gradient = new PathGradientBrush(path))
				{
					gradient.SurroundColors = new Color[] { color };
					if (highlight)
					{
						// The center is three quarters of the way to white and sits a third in
						// from the top-left: (200, 100, 0) gives a center of (241, 216, 191).
						gradient.CenterColor = Color.FromArgb(color.A, color.R + (255 - color.R) * 3 / 4, color.G + (255 - color.G) * 3 / 4, color.B + (255 - color.B) * 3 / 4);
						gradient.CenterPoint = new PointF(x + width / 3f, y + height / 3f);
					}
					else
						gradient.CenterColor = color;
					g.PaintEllipse(gradient, pen, x, y, width, height);
				}
			}
		}

		// Clips the polygon to the band of y between level and low; returns the number of points put in result.
		public static int ClipPolygon(Point3D[] points, Point3D[] result, int level, int low, int count)
		{
			// The order of level and low does not matter; the polygon is clipped first to y ≥ min,
			// then to y ≤ max.
			int min = Math.Min(level, low);
			int max = Math.Max(level, low);
			List<Point3D> current = new List<Point3D>();
			for (int i = 0; i < count; i++)
				current.Add(points[i]);
			current = ClipEdge(current, min, true);
			current = ClipEdge(current, max, false);
			// Fewer than three points left means nothing remains; otherwise the output is cut to
			// result's length. Clipping a square with y from 0 to 100 to the band 20..60 leaves
			// four points at y 20 and 60.
			if (current.Count < 3)
				return 0;
			int n = Math.Min(current.Count, result.Length);
			for (int i = 0; i < n; i++)
				result[i] = current[i];
			return n;
		}

		/// <summary>
		/// One clipping pass against the horizontal line y: keepAbove keeps points with y at or
		/// above the line in value, that is, lower on the screen. Points on the line count as
		/// inside. A crossing is only computed when one end is in and the other out, so the ends' y
		/// differ and the division is never by zero; x and z are interpolated and rounded, and y is
		/// set exactly.
		/// </summary>
		private static List<Point3D> ClipEdge(List<Point3D> input, int y, bool keepAbove)
		{
			List<Point3D> output = new List<Point3D>();
			for (int i = 0; i < input.Count; i++)
			{
				Point3D a = input[i];
				Point3D b = input[(i + 1) % input.Count];
				bool aIn = keepAbove ? a.y >= y : a.y <= y;
				bool bIn = keepAbove ? b.y >= y : b.y <= y;
				if (aIn)
					output.Add(a);
				if (aIn != bIn)
				{
					double t = (double)(y - a.y) / (b.y - a.y);
					output.Add(new Point3D((int)Math.Round(a.x + (b.x - a.x) * t), y, (int)Math.Round(a.z + (b.z - a.z) * t)));
				}
			}
			return output;
		}

		#endregion

		public void Dispose()
		{
			// Releases only the shades made here; the main brush stays with the caller.
			ReleaseShades();
		}
	}
}
