/*
 * Holds the layout and paint attributes of one template element and turns them into a box, a brush
 * and a pen each time the template paints. Attributes from the xml are stored by ParseValue, while
 * bound ones are looked up by attribute name at paint time. A binding's current Value therefore
 * wins over the parsed value for visibility, box lengths, fill, stroke and stroke thickness.
 * Subclasses draw in Paint, and brushes and pens created here go into the caller's list, which the
 * caller disposes after the paint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace SysaVo.WinForms.Internal.Vector
{
	// An element of a data template. It has a box in template units (Canvas.Left, Canvas.Top, Width, Height;
	// without them the whole template less the Margin), a fill and a stroke, each given as a color or bound.
	public abstract class Shape : IDisposable
	{
		/// <summary>
		/// A subclass passes these to its constructor to take no fill or no stroke; ResolveBrush or
		/// ResolvePen then return null, whatever is given or bound.
		/// </summary>
		[Flags]
		public enum Flags
		{
			None = 0,
			NoFill = 1,
			NoStroke = 2
		}

		private readonly Flags m_flags;
		private readonly Dictionary<string, Binding> m_bindings = new Dictionary<string, Binding>();
		protected SolidColorBrush m_drawBrush;
		protected SolidColorBrush m_strokeBrush;
		protected float m_strokeThickness = 1;
		/// <summary>
		/// NaN means the attribute was not given; GetBox then uses 0 for the position and the rest
		/// of the template for the size.
		/// </summary>
		private float m_left = float.NaN, m_top = float.NaN, m_width = float.NaN, m_height = float.NaN;
		private float m_opacity = 1;
		private bool m_visible = true;
		/// <summary>
		/// Used as four edges, not as a rectangle: X and Y are the left and top margins, and Width
		/// and Height are the right and bottom ones.
		/// </summary>
		private RectangleF m_margin;
		private HorizontalAlignment m_horizontalAlignment;
		private VerticalAlignment m_verticalAlignment;

		protected Shape(Flags flags)
		{
			m_flags = flags;
		}

		public RectangleF Margin
		{
			get { return m_margin; }
			set { m_margin = value; }
		}

		public HorizontalAlignment HorizontalAlignment
		{
			get { return m_horizontalAlignment; }
			set { m_horizontalAlignment = value; }
		}

		public VerticalAlignment VerticalAlignment
		{
			get { return m_verticalAlignment; }
			set { m_verticalAlignment = value; }
		}

		public virtual void Paint(IGraphicsEx g, ref RectangleF rect, Brush drawBrush, Pen drawPen, ShapePaintInfo info)
		{
		}

		/// <summary>
		/// Returns the size needed including margins, where a missing Width or Height takes the
		/// offered size. Example: with no Width, an offered width of 10 and Margin "1,2", the
		/// result is 10 + 1 + 1 = 12 wide.
		/// </summary>
		public virtual SizeF Measure(IGraphicsEx g, SizeF rect)
		{
			float width = float.IsNaN(m_width) ? rect.Width : m_width;
			float height = float.IsNaN(m_height) ? rect.Height : m_height;
			return new SizeF(width + m_margin.Left + m_margin.Width, height + m_margin.Top + m_margin.Height);
		}

		// a sub element (attribute) of the shape's xml; false when the shape does not know it
		public virtual bool ParseValue(string name, string value)
		{
			switch (name)
			{
				case "Canvas.Left":
					m_left = VectorUtils.ParseFloat(value);
					return true;
				case "Canvas.Top":
					m_top = VectorUtils.ParseFloat(value);
					return true;
				case "Width":
					m_width = VectorUtils.ParseFloat(value);
					return true;
				case "Height":
					m_height = VectorUtils.ParseFloat(value);
					return true;
				case "Margin":
					// One number sets all four edges, and two numbers set left/right and then
					// top/bottom. Four numbers set left, top, right and bottom in that order.
					float[] m = VectorUtils.ParseNumbers(value);
					if (m.Length == 1)
						m_margin = new RectangleF(m[0], m[0], m[0], m[0]);
					else if (m.Length == 2)
						m_margin = new RectangleF(m[0], m[1], m[0], m[1]);
					else if (m.Length >= 4)
						m_margin = new RectangleF(m[0], m[1], m[2], m[3]);
					return true;
				case "HorizontalAlignment":
					// The name is matched case-insensitively, and a name that is not in the enum
					// throws.
					m_horizontalAlignment = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), value, true);
					return true;
				case "VerticalAlignment":
					m_verticalAlignment = (VerticalAlignment)Enum.Parse(typeof(VerticalAlignment), value, true);
					return true;
				case "Fill":
					DisposeBrush(true);
					m_drawBrush = new SolidColorBrush(VectorUtils.ParseColor(value));
					return true;
				case "Stroke":
					DisposeBrush(false);
					m_strokeBrush = new SolidColorBrush(VectorUtils.ParseColor(value));
					return true;
				case "StrokeThickness":
					m_strokeThickness = VectorUtils.ParseFloat(value);
					return true;
				case "Opacity":
					m_opacity = VectorUtils.ParseFloat(value);
					return true;
				case "Visibility":
					// Any text other than "Visible", such as "Hidden" or "Collapsed", hides the
					// shape.
					m_visible = value == "Visible";
					return true;
				default:
					return false;
			}
		}

		protected void DisposeBrush(bool fill)
		{
			if (fill)
				m_drawBrush = null;
			else
				m_strokeBrush = null;
		}

		internal void SetBinding(string name, Binding binding)
		{
			// A later binding of the same attribute name replaces the earlier one.
			m_bindings[name] = binding;
		}

		protected object GetBoundValue(string name)
		{
			Binding binding;
			if (m_bindings.TryGetValue(name, out binding))
				return binding.Value;
			return null;
		}

		protected bool IsBound(string name)
		{
			return m_bindings.ContainsKey(name);
		}

		// Visibility, given or bound to a boolean
		internal bool IsVisible
		{
			get
			{
				object bound = GetBoundValue("Visibility");
				// A bound value that is not a bool, including null before the painter sets it,
				// falls back to the parsed Visibility.
				if (bound is bool)
					return (bool)bound;
				return m_visible;
			}
		}

		private float GetLength(string name, float value)
		{
			object bound = GetBoundValue(name);
			// Numbers of any type are converted. Strings and other values keep the parsed length,
			// so bound text is never parsed here.
			if (bound is IConvertible && !(bound is string))
				return Convert.ToSingle(bound, System.Globalization.CultureInfo.InvariantCulture);
			return value;
		}

		// the box of the shape in template units, inside a template of the given size
		internal RectangleF GetBox(SizeF templateSize)
		{
			// The position is resolved first because the default size is measured from it.
			// Example: a 10x10 template with Canvas.Left 2, no Width and Margin 1 gives width
			// 10-2=8 and the box (3, 1, 6, 8).
			float left = GetLength("Canvas.Left", float.IsNaN(m_left) ? 0 : m_left);
			float top = GetLength("Canvas.Top", float.IsNaN(m_top) ? 0 : m_top);
			float width = GetLength("Width", float.IsNaN(m_width) ? templateSize.Width - left : m_width);
			float height = GetLength("Height", float.IsNaN(m_height) ? templateSize.Height - top : m_height);
			return new RectangleF(left + m_margin.Left, top + m_margin.Top, width - m_margin.Left - m_margin.Width, height - m_margin.Top - m_margin.Height);
		}

		private static Color Fade(Color color, float opacity)
		{
			// Only the alpha is scaled: a color with alpha 200 at opacity 0.5 gets alpha 100.
			return Color.FromArgb((int)Math.Round(color.A * opacity), color.R, color.G, color.B);
		}

		// the fill for this paint: the bound brush or color, else the template color; created ones go to created
		internal Brush ResolveBrush(float opacity, List<IDisposable> created)
		{
			if ((m_flags & Flags.NoFill) != 0)
				return null;
			// The paint opacity is multiplied by the shape's own Opacity attribute.
			opacity *= m_opacity;
			object bound = GetBoundValue("Fill");
			Color color;
			if (bound is Brush)
			{
				SolidBrush solid = bound as SolidBrush;
				// A bound brush that is not solid, or any bound brush at full opacity, is returned
				// as is and is not added to created, so it is not disposed here.
				if (solid == null || opacity >= 1)
					return (Brush)bound;
				color = solid.Color;
			}
			else if (bound is Color)
				color = (Color)bound;
			else if (m_drawBrush != null)
				color = m_drawBrush.Color;
			else
				return null;
			Brush brush = new SolidBrush(Fade(color, opacity));
			created.Add(brush);
			return brush;
		}

		internal Pen ResolvePen(float opacity, List<IDisposable> created)
		{
			if ((m_flags & Flags.NoStroke) != 0)
				return null;
			opacity *= m_opacity;
			object bound = GetBoundValue("Stroke");
			object thickness = GetBoundValue("StrokeThickness");
			// A bound thickness of any convertible type, a string included, replaces
			// StrokeThickness.
			float width = thickness is IConvertible ? Convert.ToSingle(thickness, System.Globalization.CultureInfo.InvariantCulture) : m_strokeThickness;
			Pen pen;
			if (bound is Pen)
			{
				Pen given = (Pen)bound;
				// The given pen is returned unchanged only at full opacity with no bound
				// thickness. Otherwise a clone is changed, so the bound pen itself is left as it
				// was.
				if (opacity >= 1 && thickness == null)
					return given;
				pen = (Pen)given.Clone();
				if (thickness != null)
					pen.Width = width;
				// Only a solid-color pen is faded; other pen types keep their colors.
				if (pen.PenType == System.Drawing.Drawing2D.PenType.SolidColor)
					pen.Color = Fade(pen.Color, opacity);
			}
			else if (bound is Color)
				pen = new Pen(Fade((Color)bound, opacity), width);
			else if (m_strokeBrush != null)
				pen = new Pen(Fade(m_strokeBrush.Color, opacity), width);
			else
				return null;
			// Every pen that reaches this line was made for this paint, so it goes to the caller
			// for disposal.
			created.Add(pen);
			return pen;
		}

		public virtual void Dispose()
		{
			DisposeBrush(true);
			DisposeBrush(false);
		}
	}
}
