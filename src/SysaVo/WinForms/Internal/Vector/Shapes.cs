/*
 * Supplies the drawable elements of a vector template: rectangle, ellipse, line, polygon or
 * polyline, and path. Each shape reads its own attributes in ParseValue and hands any other name
 * to the base Shape. At paint time each draws through IGraphicsEx with the brush and pen it is
 * given. Rectangle and ellipse fill the box passed in. Line, polygon and path keep template
 * coordinates and turn them into device points with info.Map on every Paint. For Points and Data,
 * a value bound through the base class (GetBoundValue, IsBound) replaces the parsed one, and bound
 * values are used as device units without mapping.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace SysaVo.WinForms.Internal.Vector
{
	// <Rectangle/>: fills and strokes its box
	internal sealed class RectangleShape : Shape
	{
		public RectangleShape() : base(Flags.None)
		{
		}

		public override void Paint(IGraphicsEx g, ref RectangleF rect, Brush drawBrush, Pen drawPen, ShapePaintInfo info)
		{
			g.PaintRectangle(drawBrush, drawPen, rect);
		}
	}

	// <Ellipse/>: the ellipse inscribed in its box
	internal sealed class EllipseShape : Shape
	{
		public EllipseShape() : base(Flags.None)
		{
		}

		public override void Paint(IGraphicsEx g, ref RectangleF rect, Brush drawBrush, Pen drawPen, ShapePaintInfo info)
		{
			g.PaintEllipse(drawBrush, drawPen, rect);
		}
	}

	// <Line X1 Y1 X2 Y2/> in template units
	internal sealed class LineShape : Shape
	{
		/// <summary>
		/// These stay in template units until Paint, and a coordinate that is never given stays 0.
		/// </summary>
		private float x1, y1, x2, y2;

		public LineShape() : base(Flags.NoFill)
		{
		}

		/// <summary>
		/// Returns true for the four coordinates and lets the base class judge any other name.
		/// </summary>
		public override bool ParseValue(string name, string value)
		{
			switch (name)
			{
				case "X1":
					x1 = VectorUtils.ParseFloat(value);
					return true;
				case "Y1":
					y1 = VectorUtils.ParseFloat(value);
					return true;
				case "X2":
					x2 = VectorUtils.ParseFloat(value);
					return true;
				case "Y2":
					y2 = VectorUtils.ParseFloat(value);
					return true;
				default:
					return base.ParseValue(name, value);
			}
		}

		public override void Paint(IGraphicsEx g, ref RectangleF rect, Brush drawBrush, Pen drawPen, ShapePaintInfo info)
		{
			// Both ends are mapped on every paint rather than once at parse time.
			PointF a = info.Map(x1, y1);
			PointF b = info.Map(x2, y2);
			g.DrawLine(drawPen, a.X, a.Y, b.X, b.Y);
		}
	}

	// <Polygon Points/> and <Polyline Points/>: points in template units, or bound device points
	internal sealed class PolygonShape : Shape
	{
		private readonly bool closed;
		/// <summary>
		/// Starts empty, so a polygon with no Points attribute draws nothing, because Paint needs
		/// at least two points.
		/// </summary>
		private PointF[] points = new PointF[0];

		/// <summary>
		/// A polyline is open, so the base class gets NoFill; a closed polygon may be filled.
		/// </summary>
		public PolygonShape(bool closed) : base(closed ? Flags.None : Flags.NoFill)
		{
			this.closed = closed;
		}

		public override bool ParseValue(string name, string value)
		{
			if (name != "Points")
				return base.ParseValue(name, value);
			points = VectorUtils.ParsePoints(value);
			return true;
		}

		private PointF[] GetPoints(ShapePaintInfo info)
		{
			// A bound value wins. A PointF[] is used as it is, and a Point[] is widened one
			// element at a time; neither goes through info.Map because bound points are already
			// device points.
			object bound = GetBoundValue("Points");
			if (bound is PointF[])
				return (PointF[])bound;
			if (bound is Point[])
			{
				Point[] given = (Point[])bound;
				PointF[] result = new PointF[given.Length];
				for (int i = 0; i < given.Length; i++)
					result[i] = given[i];
				return result;
			}
			// Bound to some other type or to null gives no points and does not fall back to the
			// parsed template points.
			if (IsBound("Points"))
				return new PointF[0];
			PointF[] mapped = new PointF[points.Length];
			for (int i = 0; i < points.Length; i++)
				mapped[i] = info.Map(points[i].X, points[i].Y);
			return mapped;
		}

		public override void Paint(IGraphicsEx g, ref RectangleF rect, Brush drawBrush, Pen drawPen, ShapePaintInfo info)
		{
			PointF[] p = GetPoints(info);
			// Fewer than two points make neither a line nor an outline; for example, Points with a
			// single pair draws nothing.
			if (p.Length < 2)
				return;
			if (closed)
				g.PaintPolygon(drawBrush, drawPen, p);
			else
				g.DrawPolyLine(drawPen, p);
		}
	}

	// <Path Data/>: a bound GraphicsPath in device units, or path markup (M L H V C Q Z, upper case absolute,
	// lower case relative) in template units
	internal sealed class PathShape : Shape
	{
		private string data;

		public PathShape() : base(Flags.None)
		{
		}

		public override bool ParseValue(string name, string value)
		{
			if (name != "Data")
				return base.ParseValue(name, value);
			data = value;
			return true;
		}

		public override void Paint(IGraphicsEx g, ref RectangleF rect, Brush drawBrush, Pen drawPen, ShapePaintInfo info)
		{
			// A bound path is painted but not disposed here, because this shape did not create it.
			GraphicsPath bound = GetBoundValue("Data") as GraphicsPath;
			if (bound != null)
			{
				g.PaintPath(drawBrush, drawPen, bound);
				return;
			}
			// Bound to a value that is not a path, or no markup at all: nothing is drawn.
			if (IsBound("Data") || string.IsNullOrEmpty(data))
				return;
			// The markup is parsed again on each paint, because mapping depends on info, and the
			// temporary path is disposed afterwards.
			using (GraphicsPath path = Parse(data, info))
			{
				g.PaintPath(drawBrush, drawPen, path);
			}
		}

		private static GraphicsPath Parse(string data, ShapePaintInfo info)
		{
			// Walks the string once with the index i. The command persists between loops, so
			// numbers without a letter repeat the last command: "M 0 0 10 0 10 10" moves to (0,0),
			// then draws lines to (10,0) and (10,10).
			GraphicsPath path = new GraphicsPath();
			PointF current = PointF.Empty;
			PointF start = PointF.Empty;
			int i = 0;
			char command = 'M';
			while (true)
			{
				SkipSeparators(data, ref i);
				if (i >= data.Length)
					break;
				if (char.IsLetter(data[i]))
					command = data[i++];
				bool relative = char.IsLower(command);
				// Relative commands offset from the current point, while absolute commands offset
				// from (0,0).
				PointF origin = relative ? current : PointF.Empty;
				switch (char.ToUpperInvariant(command))
				{
					case 'M':
						current = Add(origin, ReadPoint(data, ref i));
						start = current;
						path.StartFigure();
						// Further pairs after a move are lines, and they stay relative if the move
						// was relative.
						command = relative ? 'l' : 'L';
						break;
					case 'L':
					{
						PointF next = Add(origin, ReadPoint(data, ref i));
						path.AddLine(info.Map(current.X, current.Y), info.Map(next.X, next.Y));
						current = next;
						break;
					}
					case 'H':
					{
						// H changes only X. For example, from (5,5) the command "h 3" goes to
						// (8,5) and "H 3" goes to (3,5).
						PointF next = new PointF(ReadNumber(data, ref i) + (relative ? current.X : 0), current.Y);
						path.AddLine(info.Map(current.X, current.Y), info.Map(next.X, next.Y));
						current = next;
						break;
					}
					case 'V':
					{
						PointF next = new PointF(current.X, ReadNumber(data, ref i) + (relative ? current.Y : 0));
						path.AddLine(info.Map(current.X, current.Y), info.Map(next.X, next.Y));
						current = next;
						break;
					}
					case 'C':
					{
						PointF c1 = Add(origin, ReadPoint(data, ref i));
						PointF c2 = Add(origin, ReadPoint(data, ref i));
						PointF next = Add(origin, ReadPoint(data, ref i));
						path.AddBezier(info.Map(current.X, current.Y), info.Map(c1.X, c1.Y), info.Map(c2.X, c2.Y), info.Map(next.X, next.Y));
						current = next;
						break;
					}
					case 'Q':
					{
						PointF c = Add(origin, ReadPoint(data, ref i));
						PointF next = Add(origin, ReadPoint(data, ref i));
						// The quadratic curve becomes a cubic one whose control points lie two
						// thirds of the way from each end toward c. From (0,0) with c at (3,3) and
						// the end at (6,0), this gives c1 (2,2) and c2 (4,2).
						PointF c1 = new PointF(current.X + 2f / 3 * (c.X - current.X), current.Y + 2f / 3 * (c.Y - current.Y));
						PointF c2 = new PointF(next.X + 2f / 3 * (c.X - next.X), next.Y + 2f / 3 * (c.Y - next.Y));
						path.AddBezier(info.Map(current.X, current.Y), info.Map(c1.X, c1.Y), info.Map(c2.X, c2.Y), info.Map(next.X, next.Y));
						current = next;
						break;
					}
					case 'Z':
						path.CloseFigure();
						// After Z the pen is back at the start of the figure, so a following
						// relative command counts from there.
						current = start;
						command = relative ? 'l' : 'L';
						break;
					default:
						throw new FormatException("Unknown path command '" + command + "'.");
				}
			}
			return path;
		}

		private static PointF Add(PointF a, PointF b)
		{
			return new PointF(a.X + b.X, a.Y + b.Y);
		}

		private static void SkipSeparators(string data, ref int i)
		{
			// Commas and whitespace both separate numbers, so "1,2" and "1 2" read the same.
			while (i < data.Length && (char.IsWhiteSpace(data[i]) || data[i] == ','))
				i++;
		}

		private static PointF ReadPoint(string data, ref int i)
		{
			float x = ReadNumber(data, ref i);
			float y = ReadNumber(data, ref i);
			return new PointF(x, y);
		}

		private static float ReadNumber(string data, ref int i)
		{
			SkipSeparators(data, ref i);
			int start = i;
			if (i < data.Length && (data[i] == '-' || data[i] == '+'))
				i++;
			// A sign is part of the number only right after e or E, so "1e-5" is one number while
			// "1-5" reads as 1 followed by -5.
			while (i < data.Length && (char.IsDigit(data[i]) || data[i] == '.' || data[i] == 'e' || data[i] == 'E'
				|| ((data[i] == '-' || data[i] == '+') && (data[i - 1] == 'e' || data[i - 1] == 'E'))))
				i++;
			// With the invariant culture '.' is always the decimal point; an empty token, such as
			// a command with no numbers after it, makes float.Parse throw.
			return float.Parse(data.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture);
		}
	}
}
