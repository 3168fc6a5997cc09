/*
 * Declares the drawing operations chart painters call: transform and clip control, lines, filled
 * and outlined shapes, images, rotated text, and text measuring. Shape calls take a brush and a
 * pen together so one call fills and outlines; GraphicsEx skips either one when it is null.
 * GraphicsEx also sets anti-aliasing for each part from Smooth before drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using DravoTec.WinForms.Adornments.Internal;

namespace SysaVo.WinForms.Internal
{
	// The drawing surface every painter of the chart draws through.
	public interface IGraphicsEx : IDisposable
	{
		/// <summary>
		/// Gives direct access to the wrapped Graphics, so drawing through it bypasses the Smooth
		/// handling.
		/// </summary>
		Graphics Graphics { get; set; }
		/// <summary>
		/// Each flag governs one kind of drawing: lines, fills, borders, image scaling or text.
		/// </summary>
		SmoothFlags Smooth { get; set; }
		/// <summary>
		/// In GraphicsEx, setting null removes clipping.
		/// </summary>
		GraphicsRegion Clip { get; set; }
		Matrix Transform { get; set; }

		// the object being painted and the class name it is painted with, for exports and hot spots
		object CurrentObject { get; set; }
		string ExtraClass { get; set; }
		void ReleaseObject();

		void ScaleTransform(float sx, float sy, MatrixOrder order);
		void TranslateTransform(float dx, float dy, MatrixOrder order);
		GraphicsRegion CreateRegion(RectangleF rect);
		GraphicsRegion CreateRegion(GraphicsPath path);

		void DrawLine(Pen pen, float x1, float y1, float x2, float y2);
		void DrawPolyLine(Pen pen, Point[] points);
		void DrawPolyLine(Pen pen, PointF[] points);
		void DrawCurve(Pen pen, Point[] points, int offset, int numberOfSegments, float tension);

		/// <summary>
		/// Brush and pen are each optional.
		/// </summary>
		void PaintRectangle(Brush brush, Pen pen, RectangleF rect);
		void PaintRectangle(Brush brush, Pen pen, float x, float y, float width, float height);
		void PaintEllipse(Brush brush, Pen pen, RectangleF rect);
		void PaintEllipse(Brush brush, Pen pen, float x, float y, float width, float height);
		void PaintPolygon(Brush brush, Pen pen, Point[] points);
		void PaintPolygon(Brush brush, Pen pen, PointF[] points);
		void PaintPath(Brush brush, Pen pen, GraphicsPath path);

		void DrawImage(Image image, float x, float y);
		void DrawImage(Image image, RectangleF rect);
		void DrawImage(Image image, Rectangle destination, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit unit, ImageAttributes attributes);

		void DrawString(string text, Font font, Brush brush, float x, float y, StringFormat format);
		void DrawString(string text, Font font, Brush brush, RectangleF rect, StringFormat format);
		/// <summary>
		/// The three overloads differ in what the text turns about: a point, the center of rect, or
		/// a given center.
		/// </summary>
		void DrawStringAngle(string text, Font font, Brush brush, Point point, StringFormat format, float angle);
		void DrawStringAngle(string text, Font font, Brush brush, Rectangle rect, StringFormat format, float angle);
		void DrawStringAngle(string text, Font font, Brush brush, Rectangle rect, StringFormat format, float angle, Point center);
		/// <summary>
		/// In GraphicsEx, a width of 0 or less means no width limit, and trailing spaces are always
		/// counted.
		/// </summary>
		SizeF MeasureString(string text, Font font, int width, bool wrap);
		float GetFontHeight(Font font);
	}
}
