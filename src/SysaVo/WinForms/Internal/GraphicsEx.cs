/*
 * Wraps a System.Drawing.Graphics behind IGraphicsEx. Each drawing call first sets the shared
 * Graphics' smoothing, text-rendering or interpolation mode from the Smooth flags, then forwards
 * to the wrapped Graphics. Shapes are filled and then outlined in two passes, each with its own
 * flag check, so a fill and its border can differ in anti-aliasing. Text calls clone the format to
 * add MeasureTrailingSpaces when needed. The angled text calls save the transform, rotate, draw
 * and restore it. Instances made from an image own their Graphics, the measuring instance also
 * owns its bitmap, and Dispose releases both.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using DravoTec.WinForms;
using DravoTec.WinForms.Adornments.Internal;

namespace SysaVo.WinForms.Internal
{
	// IGraphicsEx over a System.Drawing.Graphics: each call draws with the smoothing that Smooth asks for.
	public class GraphicsEx : IGraphicsEx
	{
		/// <summary>
		/// Set to null by Dispose, whether or not it was owned.
		/// </summary>
		private Graphics graphics;
		/// <summary>
		/// When true, Dispose also disposes the Graphics; FromImage sets it, and the one-argument
		/// constructor leaves it false.
		/// </summary>
		private bool ownsGraphics;
		/// <summary>
		/// Only CreateMeasuringGraphics sets this; Dispose frees it after the Graphics that draws
		/// on it.
		/// </summary>
		private Image ownedImage;
		/// <summary>
		/// Starts as None, so nothing is anti-aliased until Smooth is set.
		/// </summary>
		private SmoothFlags smooth;
		/// <summary>
		/// Stored for callers only: no drawing call here reads currentObject or extraClass, and
		/// ReleaseObject clears only currentObject.
		/// </summary>
		private object currentObject;
		private string extraClass;

		/// <summary>
		/// The caller keeps ownership of graphics; Dispose leaves it undisposed.
		/// </summary>
		public GraphicsEx(Graphics graphics) : this(graphics, false)
		{
		}

		public GraphicsEx(Graphics graphics, bool ownsGraphics)
		{
			this.graphics = graphics;
			this.ownsGraphics = ownsGraphics;
		}

		/// <summary>
		/// The new instance owns the Graphics it creates but not the image.
		/// </summary>
		public static GraphicsEx FromImage(Image image)
		{
			return new GraphicsEx(Graphics.FromImage(image), true);
		}

		/// <summary>
		/// smooth true turns on Lines, Fill and Text but not Border or Transform; outlines are
		/// still smoothed, because SmoothFor accepts either of Lines or Border. smooth false leaves
		/// Smooth at None.
		/// </summary>
		public static GraphicsEx FromImage(Image image, bool smooth)
		{
			GraphicsEx g = FromImage(image);
			if (smooth)
				g.Smooth = SmoothFlags.Graphics | SmoothFlags.Text;
			return g;
		}

		// a graphics on a one pixel bitmap, for measuring text and layouts
		public static GraphicsEx CreateMeasuringGraphics()
		{
			Bitmap bitmap = new Bitmap(1, 1);
			GraphicsEx g = FromImage(bitmap);
			// Keeping the bitmap in ownedImage lets Dispose free it along with the Graphics.
			g.ownedImage = bitmap;
			return g;
		}

		/// <summary>
		/// Static and independent of any instance's Graphics; the result is whatever
		/// AlphaColors.Scale returns for value.
		/// </summary>
		public static int LogicalToScreen(int value)
		{
			return AlphaColors.Scale(value);
		}

		public Graphics Graphics
		{
			get { return this.graphics; }
			set { this.graphics = value; }
		}

		public SmoothFlags Smooth
		{
			get { return this.smooth; }
			set { this.smooth = value; }
		}

		public object CurrentObject
		{
			get { return this.currentObject; }
			set { this.currentObject = value; }
		}

		public string ExtraClass
		{
			get { return this.extraClass; }
			set { this.extraClass = value; }
		}

		public void ReleaseObject()
		{
			this.currentObject = null;
		}

		public GraphicsRegion Clip
		{
			// Each read wraps the Region that Graphics.Clip returns in a new GraphicsRegion.
			// Changing that region has no effect until it is assigned back.
			get { return new GraphicsRegion(this.graphics.Clip); }
			set
			{
				// A null value, or one with no Region, removes clipping entirely instead of
				// clipping to nothing.
				if (value == null || value.Region == null)
					this.graphics.ResetClip();
				else
					this.graphics.Clip = value.Region;
			}
		}

		public Matrix Transform
		{
			get { return this.graphics.Transform; }
			set { this.graphics.Transform = value; }
		}

		public void ScaleTransform(float sx, float sy, MatrixOrder order)
		{
			this.graphics.ScaleTransform(sx, sy, order);
		}

		public void TranslateTransform(float dx, float dy, MatrixOrder order)
		{
			this.graphics.TranslateTransform(dx, dy, order);
		}

		/// <summary>
		/// The region is only created; it limits drawing only after it is assigned to Clip.
		/// </summary>
		public GraphicsRegion CreateRegion(RectangleF rect)
		{
			return new GraphicsRegion(new Region(rect));
		}

		public GraphicsRegion CreateRegion(GraphicsPath path)
		{
			return new GraphicsRegion(new Region(path));
		}

		#region Smoothing

		/// <summary>
		/// part may hold several flags, and any one of them set in Smooth turns anti-aliasing on.
		/// Example: with Smooth = Border, a fill (Fill) is drawn with None, while an outline (Lines
		/// | Border) gets AntiAlias. The mode stays on the shared Graphics, so every drawing call
		/// sets it again first.
		/// </summary>
		private void SmoothFor(SmoothFlags part)
		{
			this.graphics.SmoothingMode = (this.smooth & part) != 0 ? SmoothingMode.AntiAlias : SmoothingMode.None;
		}

		private void SmoothText()
		{
			// With Text off, the hint goes to SystemDefault, not back to whatever the Graphics had
			// before.
			this.graphics.TextRenderingHint = (this.smooth & SmoothFlags.Text) != 0 ? TextRenderingHint.AntiAliasGridFit : TextRenderingHint.SystemDefault;
		}

		private void SmoothImages()
		{
			// The Transform flag, not Fill, chooses bicubic image scaling; otherwise the
			// interpolation mode is Default.
			this.graphics.InterpolationMode = (this.smooth & SmoothFlags.Transform) != 0 ? InterpolationMode.HighQualityBicubic : InterpolationMode.Default;
		}

		#endregion

		#region Lines

		public virtual void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
		{
			// A null pen draws nothing and leaves the smoothing mode untouched.
			if (pen == null)
				return;
			SmoothFor(SmoothFlags.Lines);
			this.graphics.DrawLine(pen, x1, y1, x2, y2);
		}

		public virtual void DrawPolyLine(Pen pen, Point[] points)
		{
			// Fewer than two points is skipped rather than passed to DrawLines.
			if (pen == null || points.Length < 2)
				return;
			SmoothFor(SmoothFlags.Lines);
			this.graphics.DrawLines(pen, points);
		}

		public virtual void DrawPolyLine(Pen pen, PointF[] points)
		{
			if (pen == null || points.Length < 2)
				return;
			SmoothFor(SmoothFlags.Lines);
			this.graphics.DrawLines(pen, points);
		}

		public virtual void DrawCurve(Pen pen, Point[] points, int offset, int numberOfSegments, float tension)
		{
			// offset is the index of the first point, and numberOfSegments counts the segments
			// drawn from it, as in Graphics.DrawCurve.
			if (pen == null || numberOfSegments < 1)
				return;
			SmoothFor(SmoothFlags.Lines);
			this.graphics.DrawCurve(pen, points, offset, numberOfSegments, tension);
		}

		#endregion

		#region Shapes

		public void PaintRectangle(Brush brush, Pen pen, float x, float y, float width, float height)
		{
			PaintRectangle(brush, pen, new RectangleF(x, y, width, height));
		}

		public virtual void PaintRectangle(Brush brush, Pen pen, RectangleF rect)
		{
			// Either brush or pen may be null, and with both null nothing is drawn. The fill comes
			// first so the pen's line lies on top of the fill's edge.
			if (brush != null)
			{
				SmoothFor(SmoothFlags.Fill);
				this.graphics.FillRectangle(brush, rect);
			}
			if (pen != null)
			{
				SmoothFor(SmoothFlags.Lines | SmoothFlags.Border);
				// Passing the float parts keeps fractional bounds, which the integer overloads
				// would round.
				this.graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
			}
		}

		public void PaintEllipse(Brush brush, Pen pen, float x, float y, float width, float height)
		{
			PaintEllipse(brush, pen, new RectangleF(x, y, width, height));
		}

		public virtual void PaintEllipse(Brush brush, Pen pen, RectangleF rect)
		{
			if (brush != null)
			{
				SmoothFor(SmoothFlags.Fill);
				this.graphics.FillEllipse(brush, rect);
			}
			if (pen != null)
			{
				SmoothFor(SmoothFlags.Lines | SmoothFlags.Border);
				this.graphics.DrawEllipse(pen, rect);
			}
		}

		public virtual void PaintPolygon(Brush brush, Pen pen, Point[] points)
		{
			// With fewer than two points, neither the fill nor the outline is drawn.
			if (points.Length < 2)
				return;
			if (brush != null)
			{
				SmoothFor(SmoothFlags.Fill);
				this.graphics.FillPolygon(brush, points);
			}
			if (pen != null)
			{
				SmoothFor(SmoothFlags.Lines | SmoothFlags.Border);
				this.graphics.DrawPolygon(pen, points);
			}
		}

		public virtual void PaintPolygon(Brush brush, Pen pen, PointF[] points)
		{
			if (points.Length < 2)
				return;
			if (brush != null)
			{
				SmoothFor(SmoothFlags.Fill);
				this.graphics.FillPolygon(brush, points);
			}
			if (pen != null)
			{
				SmoothFor(SmoothFlags.Lines | SmoothFlags.Border);
				this.graphics.DrawPolygon(pen, points);
			}
		}

		/// <summary>
		/// Same fill-then-outline order and null rules as PaintRectangle, with no point-count
		/// check.
		/// </summary>
		public virtual void PaintPath(Brush brush, Pen pen, GraphicsPath path)
		{
			if (brush != null)
			{
				SmoothFor(SmoothFlags.Fill);
				this.graphics.FillPath(brush, path);
			}
			if (pen != null)
			{
				SmoothFor(SmoothFlags.Lines | SmoothFlags.Border);
				this.graphics.DrawPath(pen, path);
			}
		}

		#endregion

		#region Images

		public virtual void DrawImage(Image image, float x, float y)
		{
			// Interpolation is set even when the image is drawn at its own size.
			SmoothImages();
			this.graphics.DrawImage(image, x, y);
		}

		public virtual void DrawImage(Image image, RectangleF rect)
		{
			SmoothImages();
			this.graphics.DrawImage(image, rect);
		}

		/// <summary>
		/// Copies the srcX, srcY, srcWidth, srcHeight part of image, measured in unit, into
		/// destination, with attributes applied.
		/// </summary>
		public virtual void DrawImage(Image image, Rectangle destination, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit unit, ImageAttributes attributes)
		{
			SmoothImages();
			this.graphics.DrawImage(image, destination, srcX, srcY, srcWidth, srcHeight, unit, attributes);
		}

		#endregion

		#region Text

		public virtual void DrawString(string text, Font font, Brush brush, float x, float y, StringFormat format)
		{
			SmoothText();
			StringFormat layout = WithTrailingSpaces(text, format);
			this.graphics.DrawString(text, font, brush, x, y, layout);
			// The layout differs from format only when WithTrailingSpaces cloned it, so only that
			// clone is disposed; the caller's format is never disposed here.
			if (layout != format)
				layout.Dispose();
		}

		public virtual void DrawString(string text, Font font, Brush brush, RectangleF rect, StringFormat format)
		{
			SmoothText();
			StringFormat layout = WithTrailingSpaces(text, format);
			this.graphics.DrawString(text, font, brush, rect, layout);
			if (layout != format)
				layout.Dispose();
		}

		// text that ends in spaces is laid out with them, as MeasureString counts them
		private static StringFormat WithTrailingSpaces(string text, StringFormat format)
		{
			// The caller's format is returned as it is when it is null, when text is null or
			// empty, when text does not end in a space, or when the flag is already set. Only
			// otherwise is a clone made, so the caller's StringFormat is never changed. Example:
			// "Total " with a format lacking the flag gets a clone with MeasureTrailingSpaces
			// added.
			if (format == null || string.IsNullOrEmpty(text) || text[text.Length - 1] != ' ' || (format.FormatFlags & StringFormatFlags.MeasureTrailingSpaces) != 0)
				return format;
			StringFormat layout = (StringFormat)format.Clone();
			layout.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			return layout;
		}

		// angles are in degrees, clockwise
		public virtual void DrawStringAngle(string text, Font font, Brush brush, Point point, StringFormat format, float angle)
		{
			// Graphics.Transform is read into saved before the origin moves, and it is put back
			// and disposed after drawing. Later drawing therefore does not inherit the rotation.
			Matrix saved = this.graphics.Transform;
			this.graphics.TranslateTransform(point.X, point.Y);
			this.graphics.RotateTransform(angle);
			// Drawn at the new origin, so the text turns about point.
			DrawString(text, font, brush, 0f, 0f, format);
			this.graphics.Transform = saved;
			saved.Dispose();
		}

		// the text is turned around the center of rect, which holds the turned text
		public virtual void DrawStringAngle(string text, Font font, Brush brush, Rectangle rect, StringFormat format, float angle)
		{
			float width = rect.Width;
			float height = rect.Height;
			// Brings any angle into [0, 360): -90 gives ((-90 % 360) + 360) % 360 = 270.
			float turn = ((angle % 360) + 360) % 360;
			// Near 90 or 270 degrees the text runs along the rect's height, so the layout box
			// swaps width and height. Example: a 40x100 rect at angle 90 lays the text out in a
			// 100x40 box that, once turned, fills the rect. Exactly 45, 135, 225 or 315 keeps the
			// unswapped size.
			if ((turn > 45 && turn < 135) || (turn > 225 && turn < 315))
			{
				width = rect.Height;
				height = rect.Width;
			}
			Matrix saved = this.graphics.Transform;
			this.graphics.TranslateTransform(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
			this.graphics.RotateTransform(angle);
			// The box is centered on the rotation origin, so it stays centered in rect at any
			// angle.
			DrawString(text, font, brush, new RectangleF(-width / 2, -height / 2, width, height), format);
			this.graphics.Transform = saved;
			saved.Dispose();
		}

		// the text laid out in rect is turned around center
		public virtual void DrawStringAngle(string text, Font font, Brush brush, Rectangle rect, StringFormat format, float angle, Point center)
		{
			Matrix saved = this.graphics.Transform;
			this.graphics.TranslateTransform(center.X, center.Y);
			this.graphics.RotateTransform(angle);
			// rect is in the untransformed coordinates, so center is subtracted to place it
			// relative to the rotation origin; at angle 0 the text lands exactly in rect. Example:
			// rect at (100,50) with center (100,60) becomes a box at (0,-10).
			DrawString(text, font, brush, new RectangleF(rect.X - center.X, rect.Y - center.Y, rect.Width, rect.Height), format);
			this.graphics.Transform = saved;
			saved.Dispose();
		}

		public SizeF MeasureString(string text, Font font, int width, bool wrap)
		{
			// A copy of GenericDefault, so the shared default format is not changed.
			using (StringFormat format = new StringFormat(StringFormat.GenericDefault))
			{
				// a text run's trailing spaces take room before the run that follows it
				format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
				if (!wrap)
					format.FormatFlags |= StringFormatFlags.NoWrap;
				// A width of 0 or below measures with no width limit, from PointF.Empty. No
				// smoothing is set here, so the result uses whatever TextRenderingHint the last
				// text draw left.
				if (width > 0)
					return this.graphics.MeasureString(text, font, width, format);
				return this.graphics.MeasureString(text, font, PointF.Empty, format);
			}
		}

		public float GetFontHeight(Font font)
		{
			// The line spacing of font at this Graphics' resolution, in its page unit.
			return font.GetHeight(this.graphics);
		}

		#endregion

		public void Dispose()
		{
			// The Graphics is disposed before the bitmap it draws on. A second Dispose does
			// nothing, because both fields are already null.
			if (this.ownsGraphics && this.graphics != null)
				this.graphics.Dispose();
			this.graphics = null;
			if (this.ownedImage != null)
			{
				this.ownedImage.Dispose();
				this.ownedImage = null;
			}
		}
	}
}
