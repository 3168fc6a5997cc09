/*
 * Draws and measures a text string as a vector shape, taking text, font and color from an attached
 * Title when one is set and otherwise from values parsed from the shape's description. ParseValue
 * fills in the default text, brush, font family and size. Paint and Measure resolve the font the
 * same way: a font name or size set on the shape overrides that part of the Title's font, the
 * other part comes from the Title's font, and anything still unset falls back to Arial 12.
 */
using System;
using System.Drawing;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Internal.Vector;
using DravoTec.WinForms.Adornments.Internal;

namespace DravoTec.WinForms.Internal.Vector
{
	/// <summary>
	/// A shape that represents an adornment.
	/// </summary>
	internal class TextShape : SysaVo.WinForms.Internal.Vector.Shape
	{
		/// <summary>
		/// A null fontName or a zero fontSize means the value is not set; if either is set, a new
		/// font is built instead of using the Title's font.
		/// </summary>
		string defaultText;
		string fontName;
		float fontSize;
		internal Title Title;
		internal DravoTec.WinForms.Adornments.Internal.IAdornmentHost AdornmentHost;

		public TextShape() : base(Flags.None)
		{
			defaultText = "ABC";
			fontName = null;
			fontSize = 0;
		}

		/// <summary>
		/// Creates the font used to display the string.
		/// </summary>
		/// <param name="name">The default font name if the adornment does not contain one.</param>
		/// <param name="size">The default font size if the adornment does not contain one.</param>
		/// <returns>A new font.</returns>
		private Font CreateFont(String name, float size)
		{
			// For example, CreateFont(null, 0) yields Arial 12. The caller owns the returned font
			// and must dispose it.
			if (name == null)
				name = "Arial";
			if (size == 0)
				size = 12;
			return(new Font(name, size));
		}

        public override void Paint(SysaVo.WinForms.Internal.IGraphicsEx g, ref RectangleF rect, Brush drawBrush, Pen drawPen, ShapePaintInfo info)
        {
			if (g == null)
				return;

			Brush brush = drawBrush;
			Font font = null;
			bool fontCreated = false;
			String fontName = null;
			float fontSize = 0;
			String text = defaultText;
			bool createdBrush = false;
			Object prevObject = null;
			if (this.Title != null)
			{
				// A rich-text Title paints itself into the rectangle truncated to integers and
				// returns early, skipping the brush, font and alignment handling below.
				if (this.Title.RichText)
				{
					Rectangle rc = new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
					SeriesValueSource gs = new SeriesValueSource(g);
					this.Title.Paint(gs, null, ref rc, true, HighlightState.Normal);
					this.Title.Flags |= TitleOptions.NeedsRender;
					return;
				}
				font = this.Title.Font;
				text = this.Title.Text;
				if (brush == null)
				{
					brush = new System.Drawing.SolidBrush(this.Title.TextColor);
					createdBrush = true;
				}
				// For example, with a Title font of Tahoma 9 and a shape fontSize of 14, the name
				// comes from the Title and the size from the shape. The Title's own font is
				// dropped rather than disposed.
				if (this.fontName != null || this.fontSize != 0)
				{
					fontName = font.Name;
					fontSize = font.Size;
					font = null;
				}
				// CurrentObject is switched to the Title while drawing and restored at the end of
				// Paint.
				prevObject = g.CurrentObject;
				g.CurrentObject = this.Title;
			}
			// With no brush passed in and no Title to supply a color, nothing is drawn.
			if (brush == null)
				return;
			if (this.fontName != null)
				fontName = this.fontName;
			if (this.fontSize != 0)
				fontSize = this.fontSize;
			if (font == null)
			{
				font = CreateFont(fontName, fontSize);
				fontCreated = true;
			}

			StringFormat format = new StringFormat();
			StringAlignment vAlign = StringAlignment.Near;
			StringAlignment hAlign = StringAlignment.Near;
			VerticalAlignment vertAlignment = VerticalAlignment;
			// Top and Left keep Near; Center maps to Center, and Bottom or Right map to Far.
			switch (vertAlignment)
			{
				case VerticalAlignment.Center: vAlign = StringAlignment.Center; break;
				case VerticalAlignment.Bottom: vAlign = StringAlignment.Far; break;
			}
			HorizontalAlignment horzAlignment = HorizontalAlignment;
			switch (horzAlignment)
			{
				case HorizontalAlignment.Center: hAlign = StringAlignment.Center; break;
				case HorizontalAlignment.Right: hAlign = StringAlignment.Far; break;
			}
			format.Alignment = hAlign;
			format.LineAlignment = vAlign;
			g.DrawString(text, font, brush, rect, format);
			format.Dispose();
			// Only the font and brush created in this call are disposed; caller-supplied ones are
			// left alone.
			if (fontCreated) 
				font.Dispose();
			if (createdBrush)
				brush.Dispose();
			if (this.Title != null)
				g.CurrentObject = prevObject;
		}

		public override SizeF Measure(SysaVo.WinForms.Internal.IGraphicsEx g, SizeF rect)
		{
			SizeF ret;
			Font font = null;
			bool fontCreated = false;
			String fontName = null;
			float fontSize = 0;
			String text = defaultText;
			if (this.Title != null)
			{
				font = this.Title.Font;
				text = this.Title.Text;
				if (this.fontName != null || this.fontSize != 0)
				{
					fontName = font.Name;
					fontSize = font.Size;
					font = null;
				}
			}
			if (this.fontName != null)
				fontName = this.fontName;
			if (this.fontSize != 0)
				fontSize = this.fontSize;
			if (font == null)
			{
				font = CreateFont(fontName, fontSize);
				fontCreated = true;
			}
			// Without a graphics object, the text is measured on a temporary 8x8 bitmap, which is
			// then disposed.
			if (g == null)
			{
				Bitmap image = new Bitmap(8, 8);
				Graphics gr = Graphics.FromImage(image);
				ret = gr.MeasureString(text, font);
				gr.Dispose();
				image.Dispose();
			}
			else
				ret = g.MeasureString(text, font, 0, false);
			// For example, a 40-wide measurement with margin Left 2 and Width 3 returns 45.
			ret.Width += base.Margin.Left + base.Margin.Width;
			ret.Height += base.Margin.Top + base.Margin.Height;
			if (fontCreated)
				font.Dispose();
			return(ret);
		}

		/// <summary>
		/// Parses a sub element of an xml description of this shape.
		/// </summary>
		/// <param name="name">The name of the element.</param>
		/// <param name="value">The associated value.</param>
		/// <returns>True if the value was supported, otherwise false.</returns>
		public override bool ParseValue(String name, String value)
		{
			switch (name)
			{
				case "Text":
					this.defaultText = value;
					return(true);
				case "Foreground":
					// The previous brush is disposed before it is replaced.
					this.DisposeBrush(true);
					this.m_drawBrush = new SysaVo.WinForms.Internal.Vector.SolidColorBrush(VectorUtils.ParseColor(value));
					return(true);
				case "FontFamily":
					this.fontName = value;
					return(true);
				case "FontSize":
					// Invariant culture makes "10.5" parse the same under any locale; malformed
					// text throws a FormatException.
					this.fontSize = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
					return(true);
				default:
					// Names not handled here are passed to the base shape.
					return(base.ParseValue(name, value));
			}
		}
	}
}
