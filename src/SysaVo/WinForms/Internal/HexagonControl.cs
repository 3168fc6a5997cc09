/*
 * Models one hexagonal cell of a color picker and builds and paints the whole set of cells.
 * CreateHexagons lays the cells out at fixed pixel positions, DrawHexagons fills and outlines each
 * one, and Contains hit-tests a point against the same polygon that is drawn. Hovered and Selected
 * are only stored here, and only Hovered changes drawing: a hovered cell gets a black outline.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SysaVo.WinForms.Internal
{
	// One cell of the hexagon color picker: its color, place, and hover/selection state.
	public class HexagonControl
	{
		/// <summary>
		/// Rows are placed 3/4 of CellHeight apart, so each row's slanted top quarter nests into
		/// the row above.
		/// </summary>
		private const int CellWidth = 14;
		private const int CellHeight = 16;

		private readonly Color color;
		private readonly Point location;
		private bool hovered;
		private bool selected;

		public HexagonControl(Color color, Point location)
		{
			this.color = color;
			this.location = location;
		}

		public Color SelectedColor
		{
			get { return this.color; }
		}

		public bool Hovered
		{
			get { return this.hovered; }
			set { this.hovered = value; }
		}

		public bool Selected
		{
			get { return this.selected; }
			set { this.selected = value; }
		}

		public int Width
		{
			get { return CellWidth; }
		}

		public int Height
		{
			get { return CellHeight; }
		}

		// The corners of the hexagon, grown by inflate pixels.
		public Point[] ToPolygon(int width, int height, int inflate)
		{
			// location is the top-left of the cell's bounding box, and the corners run clockwise
			// from the top middle. Example: location (2,6), 14x16, inflate 0 gives (9,6), (16,10),
			// (16,18), (9,22), (2,18), (2,10). Integer division rounds odd sizes down.
			int x = this.location.X - inflate;
			int y = this.location.Y - inflate;
			int w = width + 2 * inflate;
			int h = height + 2 * inflate;
			return new Point[]
			{
				new Point(x + w / 2, y),
				new Point(x + w, y + h / 4),
				new Point(x + w, y + 3 * h / 4),
				new Point(x + w / 2, y + h),
				new Point(x, y + 3 * h / 4),
				new Point(x, y + h / 4)
			};
		}

		public bool Contains(Point point)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				// A new path is built for each test, from the uninflated cell size.
				path.AddPolygon(ToPolygon(CellWidth, CellHeight, 0));
				return path.IsVisible(point);
			}
		}

		// The cells of the picker: a row of the default color and the main colors (small picker),
		// or a honeycomb of hues and grays (large picker).
		public static List<HexagonControl> CreateHexagons(bool large, string palette, Color defaultColor)
		{
			List<HexagonControl> list = new List<HexagonControl>();
			if (!large)
			{
				// Small picker: nine cells in one row, 14 px apart, with defaultColor first.
				Color[] colors = new Color[] { defaultColor, Color.Black, Color.White, Color.Red, Color.Orange, Color.Yellow, Color.Green, Color.Blue, Color.Purple };
				for (int i = 0; i < colors.Length; i++)
					list.Add(new HexagonControl(colors[i], new Point(2 + i * CellWidth, 6)));
				return list;
			}

			const int rows = 9;
			for (int row = 0; row < rows; row++)
			{
				// Even rows hold 9 cells and odd rows 8, shifted by half a cell (7 px), so the
				// rows interlock.
				int columns = (row % 2 == 0) ? 9 : 8;
				int offset = (row % 2 == 0) ? 0 : CellWidth / 2;
				// Rows go from brightness 0.15 at row 0 to 0.85 at row 8, in steps of 0.0875.
				float brightness = 0.15f + 0.7f * row / (rows - 1);
				for (int column = 0; column < columns; column++)
				{
					// Hue steps 40 degrees per column, from 0 to 320.
					Color c = FromHsb(column * 360f / 9f, 0.85f, brightness);
					list.Add(new HexagonControl(c, new Point(2 + offset + column * CellWidth, 2 + row * (CellHeight * 3 / 4))));
				}
			}
			// y = 2 + 9 * 12 + 4 = 114, a 4 px gap below the last hue row for the gray row.
			int y = 2 + rows * (CellHeight * 3 / 4) + 4;
			Color[] grays = new Color[] { defaultColor, Color.White, Color.Silver, Color.Gray, Color.DimGray, Color.Black };
			for (int i = 0; i < grays.Length; i++)
				list.Add(new HexagonControl(grays[i], new Point(2 + i * CellWidth, y)));
			return list;
		}

		public static void DrawHexagons(IGraphicsEx gx, List<HexagonControl> hexagons)
		{
			Graphics g = gx.Graphics;
			foreach (HexagonControl hex in hexagons)
			{
				Point[] polygon = hex.ToPolygon(CellWidth, CellHeight, 0);
				using (Brush brush = new SolidBrush(hex.color))
					g.FillPolygon(brush, polygon);
				// The outline pens are shared system pens, so they are not disposed.
				Pen pen = hex.hovered ? Pens.Black : SystemPens.ControlDark;
				g.DrawPolygon(pen, polygon);
			}
		}

		private static Color FromHsb(float hue, float saturation, float brightness)
		{
			// HSL-to-RGB with brightness used as lightness, so chroma peaks at 0.5. Example: hue
			// 0, saturation 0.85, brightness 0.5 gives chroma 0.85 and m 0.075, so the color is
			// (236,19,19).
			float chroma = (1 - Math.Abs(2 * brightness - 1)) * saturation;
			float h = hue / 60f;
			float x = chroma * (1 - Math.Abs(h % 2 - 1));
			float r = 0, g = 0, b = 0;
			if (h < 1) { r = chroma; g = x; }
			else if (h < 2) { r = x; g = chroma; }
			else if (h < 3) { g = chroma; b = x; }
			else if (h < 4) { g = x; b = chroma; }
			else if (h < 5) { r = x; b = chroma; }
			else { r = chroma; b = x; }
			float m = brightness - chroma / 2;
			return Color.FromArgb((int)Math.Round((r + m) * 255), (int)Math.Round((g + m) * 255), (int)Math.Round((b + m) * 255));
		}
	}
}
