/*
 * Projects 3D chart points onto the 2D surface, tests the visibility of points and planes, and
 * draws lines, planes and solids through an IGraphicsEx.
 */
using System;
using System.Drawing;
using DravoTec.WinForms.Internal;

namespace SysaVo.WinForms.Internal
{
	public interface IEngine3D
	{
		int AngleX { get; }
		int AngleY { get; }
		bool Rotated { get; }

		/// <summary>
		/// bounds is passed by reference, so an implementation may change the caller's rectangle.
		/// </summary>
		void Resize(ref Rectangle bounds, int zMin, int zMax, int clusterCount);
		/// <summary>
		/// Both rectangles are passed by reference and may come back changed.
		/// </summary>
		void SelectView(ref Rectangle bounds, ref Rectangle viewBounds, int zMin, int zMax);
		Point Project(ref Point3D point);
		/// <summary>
		/// normal is an out parameter, so it is always assigned, whether the result is true or
		/// false.
		/// </summary>
		bool IsVisible(int x, int y, int z, out Point3D normal);
		bool IsPlaneVisible(Point3D[] points, out Point3D normal);

		void BeginPaint();
		void EndPaint();
		/// <summary>
		/// Returns another IEngine3D, which the caller uses in place of this one.
		/// </summary>
		IEngine3D GetMonochrome();
		void SelectColor(IGraphicsEx g, Brush brush, Color color, BorderEffect effect);
		/// <summary>
		/// All four brushes and pens are out parameters, so each is set on return.
		/// </summary>
		void GetShadowGDIObjects(out Brush mainBrush, out Brush shadowBrush, out Pen mainPen, out Pen shadowPen);

		void DrawLine(IGraphicsEx g, Pen pen, int x1, int y1, int z1, int x2, int y2, int z2);
		void Polygon3D(IGraphicsEx g, Point3D[] points, int count, Brush brush, Pen pen);
		void Plane(IGraphicsEx g, Point3D[] points, int count, bool shade, Brush brush, Pen pen);
		/// <summary>
		/// points holds count 2D points, and z and depth give the third dimension of the sequence.
		/// </summary>
		void PlaneSequence(IGraphicsEx g, Point[] points, int count, int z, int depth, bool contour, Brush brush, Pen pen);
		/// <summary>
		/// Each solid is drawn between from and to. faces and flags choose which faces are drawn
		/// and how, and clipBrush is passed beside the main brush and pen.
		/// </summary>
		void Cuboid(IGraphicsEx g, Point3D from, Point3D to, Brush brush, Pen pen, Brush clipBrush, Face faces, Flag3D flags);
		void Cylinder(IGraphicsEx g, Point3D from, Point3D to, Brush brush, Pen pen, Brush clipBrush, Face faces, Flag3D flags);
		void Cone(IGraphicsEx g, Point3D from, Point3D to, Brush brush, Pen pen, Brush clipBrush, Face faces, Flag3D flags, int signedHeight, int height);
		void Pyramid(IGraphicsEx g, Point3D from, Point3D to, Brush brush, Pen pen, Brush clipBrush, Face faces, Flag3D flags, int signedHeight, int height, int faceCount);
		void Sphere(IGraphicsEx g, Point3D center, int radius, Brush brush, Pen pen);
	}
}
