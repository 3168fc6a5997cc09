/*
 * Turns drawing calls into geometry and grows Bounds to the smallest integer rectangle around each
 * shape, image and string passed in. Each override reduces its input to a rectangle or a point
 * list. The private Include helpers then widen that by half the pen width, map its corners through
 * the current Graphics transform and union the result into Bounds. A 1×1 bitmap backs the
 * graphics, so text measuring and transforms work without a visible surface.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace SysaVo.WinForms.Internal
{
	// A graphics that draws nothing: it only collects the bounds of what would have been drawn.
	public class MeasureBoundsGraphics : GraphicsEx
	{
		/// <summary>
		/// Device-space union of everything included so far; it stays empty until the first drawing
		/// call.
		/// </summary>
		private Rectangle bounds;

		/// <summary>
		/// The tiny bitmap is needed only so a real Graphics exists for MeasureString and
		/// Transform; nothing is ever seen.
		/// </summary>
		public MeasureBoundsGraphics() : base(Graphics.FromImage(new Bitmap(1, 1)), true)
		{
		}

		public Rectangle Bounds
		{
			get { return this.bounds; }
		}

		/// <summary>
		/// Moves the anchor point by the alignment, the same way DrawString places text. For
		/// example, point (100, 50), size (40, 20), Center and Far give x = 100 − 20 = 80, y = 50 −
		/// 20 = 30, so rect = (80, 30, 40, 20). Odd widths lose the half pixel through integer
		/// division.
		/// </summary>
		public static void GetTextBoundingRectangle(Point point, Size size, StringAlignment alignment, StringAlignment lineAlignment, out Rectangle rect)
		{
			int x = point.X;
			if (alignment == StringAlignment.Center)
				x -= size.Width / 2;
			else if (alignment == StringAlignment.Far)
				x -= size.Width;
			int y = point.Y;
			if (lineAlignment == StringAlignment.Center)
				y -= size.Height / 2;
			else if (lineAlignment == StringAlignment.Far)
				y -= size.Height;
			rect = new Rectangle(x, y, size.Width, size.Height);
		}

		/// <summary>
		/// Half the pen width is added on every side because a stroke is centred on the outline:
		/// (10, 10, 20, 10) with a 2-pixel pen becomes (9, 9, 22, 12). All four corners are
		/// transformed, so under a rotation the axis-aligned box still encloses the shape.
		/// </summary>
		private void Include(RectangleF rect, Pen pen)
		{
			if (pen != null)
				rect.Inflate(pen.Width / 2, pen.Width / 2);
			PointF[] corners = new PointF[]
			{
				new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top),
				new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom)
			};
			using (Matrix transform = this.Graphics.Transform)
				transform.TransformPoints(corners);
			float left = corners[0].X, top = corners[0].Y, right = left, bottom = top;
			foreach (PointF p in corners)
			{
				left = Math.Min(left, p.X);
				top = Math.Min(top, p.Y);
				right = Math.Max(right, p.X);
				bottom = Math.Max(bottom, p.Y);
			}
			// Floor and ceiling push partial pixels outward so the integer bounds never clip the
			// shape.
			Rectangle r = Rectangle.FromLTRB((int)Math.Floor(left), (int)Math.Floor(top), (int)Math.Ceiling(right), (int)Math.Ceiling(bottom));
			// The first rectangle replaces the empty start value instead of being united with the
			// origin.
			this.bounds = this.bounds.IsEmpty ? r : Rectangle.Union(this.bounds, r);
		}

		/// <summary>
		/// An empty point array adds nothing; otherwise the box around the points is included
		/// together with the pen.
		/// </summary>
		private void Include(PointF[] points, Pen pen)
		{
			if (points.Length == 0)
				return;
			float left = points[0].X, top = points[0].Y, right = left, bottom = top;
			foreach (PointF p in points)
			{
				left = Math.Min(left, p.X);
				top = Math.Min(top, p.Y);
				right = Math.Max(right, p.X);
				bottom = Math.Max(bottom, p.Y);
			}
			Include(RectangleF.FromLTRB(left, top, right, bottom), pen);
		}

		private static PointF[] ToPointF(Point[] points)
		{
			PointF[] result = new PointF[points.Length];
			for (int i = 0; i < points.Length; i++)
				result[i] = points[i];
			return result;
		}

		public override void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
		{
			Include(new PointF[] { new PointF(x1, y1), new PointF(x2, y2) }, pen);
		}

		public override void DrawPolyLine(Pen pen, Point[] points)
		{
			Include(ToPointF(points), pen);
		}

		public override void DrawPolyLine(Pen pen, PointF[] points)
		{
			Include(points, pen);
		}

		/// <summary>
		/// Fewer than one segment draws nothing. The path's bounds cover where the curve bulges
		/// past its control points, which the points alone would miss.
		/// </summary>
		public override void DrawCurve(Pen pen, Point[] points, int offset, int numberOfSegments, float tension)
		{
			if (numberOfSegments < 1)
				return;
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddCurve(points, offset, numberOfSegments, tension);
				Include(path.GetBounds(), pen);
			}
		}

		/// <summary>
		/// The brush does not matter here; only the outline and the pen width count.
		/// </summary>
		public override void PaintRectangle(Brush brush, Pen pen, RectangleF rect)
		{
			Include(rect, pen);
		}

		public override void PaintEllipse(Brush brush, Pen pen, RectangleF rect)
		{
			Include(rect, pen);
		}

		public override void PaintPolygon(Brush brush, Pen pen, Point[] points)
		{
			Include(ToPointF(points), pen);
		}

		public override void PaintPolygon(Brush brush, Pen pen, PointF[] points)
		{
			Include(points, pen);
		}

		public override void PaintPath(Brush brush, Pen pen, GraphicsPath path)
		{
			Include(path.GetBounds(), pen);
		}

		/// <summary>
		/// The image counts at its Width and Height, with no pen.
		/// </summary>
		public override void DrawImage(Image image, float x, float y)
		{
			Include(new RectangleF(x, y, image.Width, image.Height), null);
		}

		public override void DrawImage(Image image, RectangleF rect)
		{
			Include(rect, null);
		}

		public override void DrawImage(Image image, Rectangle destination, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit unit, ImageAttributes attributes)
		{
			Include(destination, null);
		}

		/// <summary>
		/// The anchor is truncated to whole pixels and the measured size to an integer size. A null
		/// format counts as Near/Near, so the text's top-left corner is (x, y).
		/// </summary>
		public override void DrawString(string text, Font font, Brush brush, float x, float y, StringFormat format)
		{
			Size size = MeasureString(text, font, 0, false).ToSize();
			Rectangle rect;
			GetTextBoundingRectangle(new Point((int)x, (int)y), size, format == null ? StringAlignment.Near : format.Alignment, format == null ? StringAlignment.Near : format.LineAlignment, out rect);
			Include(rect, null);
		}

		/// <summary>
		/// The whole layout rectangle is counted, not just the part the text fills.
		/// </summary>
		public override void DrawString(string text, Font font, Brush brush, RectangleF rect, StringFormat format)
		{
			Include(rect, null);
		}
	}
}
