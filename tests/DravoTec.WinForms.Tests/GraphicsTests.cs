/*
 * Paints charts and the lower drawing pieces (DrawText, Renderer3D, GraphicsEx) into bitmaps and
 * checks the position and shape of the ink. Paint uses chart.Paint on a Graphics over a new
 * bitmap, and BarChart gives three equal bars in pure red so 3D faces can be told apart by exact
 * shade. Bounds finds the box around matching pixels, Ink crops a true/false mask to that box, and
 * Overlap, through Near and Count, compares two masks with one pixel of tolerance, which lets a
 * rendered title be matched against a reference drawn by hand.
 */
using System;
using System.Drawing;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;
using Xunit;

namespace DravoTec.WinForms.Tests
{
	[Collection("Chart")]
	public class GraphicsTests
	{
		/// <summary>
		/// The new bitmap starts fully transparent, and PaintStyles.None is passed to chart.Paint.
		/// </summary>
		private static Bitmap Paint(Chart chart)
		{
			Bitmap bitmap = new Bitmap(chart.Width, chart.Height);
			using (Graphics g = Graphics.FromImage(bitmap))
				chart.Paint(g, new Rectangle(0, 0, chart.Width, chart.Height), PaintStyles.None);
			return bitmap;
		}

		private static Chart BarChart()
		{
			Chart chart = LicensedChart.Create();
			chart.Gallery = Gallery.Bar;
			chart.Data.Series = 1;
			chart.Data.Points = 3;
			for (int p = 0; p < 3; p++)
				chart.Data[0, p] = 10;
			chart.AllSeries.Color = Color.FromArgb(255, 0, 0);
			chart.LegendBox.Visible = false;
			return chart;
		}

		// the smallest rectangle that holds the pixels that match
		private static Rectangle Bounds(Bitmap bitmap, Rectangle area, Func<Color, bool> match)
		{
			// right stays -1 when nothing matches, which gives Rectangle.Empty; the +1 makes right
			// and bottom exclusive, so a single match at (5, 7) gives a box at 5, 7 of size 1 by
			// 1.
			int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
			for (int y = area.Top; y < area.Bottom; y++)
			{
				for (int x = area.Left; x < area.Right; x++)
				{
					if (!match(bitmap.GetPixel(x, y)))
						continue;
					left = Math.Min(left, x);
					top = Math.Min(top, y);
					right = Math.Max(right, x);
					bottom = Math.Max(bottom, y);
				}
			}
			return right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
		}

		private static Rectangle Bounds(Bitmap bitmap, Func<Color, bool> match)
		{
			return Bounds(bitmap, new Rectangle(Point.Empty, bitmap.Size), match);
		}

		private static bool Dark(Color c)
		{
			// The channel sum is below 384, an average below 128.
			return c.R + c.G + c.B < 384;
		}

		private static Bitmap WhiteBitmap(int width, int height)
		{
			Bitmap bitmap = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(bitmap))
				g.Clear(Color.White);
			return bitmap;
		}

		private static bool[,] Ink(Bitmap bitmap, Func<Color, bool> match)
		{
			// Cropping to the ink's box makes two pictures at different places line up by their
			// ink; with no match the mask is 0 by 0.
			Rectangle r = Bounds(bitmap, match);
			bool[,] ink = new bool[r.Width, r.Height];
			for (int y = 0; y < r.Height; y++)
				for (int x = 0; x < r.Width; x++)
					ink[x, y] = match(bitmap.GetPixel(r.X + x, r.Y + y));
			return ink;
		}

		// the share of ink in either picture that has ink in the other within a pixel
		private static double Overlap(bool[,] a, bool[,] b)
		{
			// Near is summed both ways, so ink in either picture without a partner lowers the
			// share; 1.0 means every inked pixel has ink within one pixel in the other.
			return (Near(a, b) + Near(b, a)) / (double)(Count(a) + Count(b));
		}

		private static int Count(bool[,] ink)
		{
			int n = 0;
			foreach (bool i in ink)
				n += i ? 1 : 0;
			return n;
		}

		private static int Near(bool[,] a, bool[,] b)
		{
			int n = 0;
			// For each inked pixel of a, looks at the 3 by 3 pixels at the same place in b, with
			// bounds checks because the masks can differ in size.
			for (int x = 0; x < a.GetLength(0); x++)
				for (int y = 0; y < a.GetLength(1); y++)
				{
					bool near = false;
					for (int dx = -1; dx <= 1; dx++)
						for (int dy = -1; dy <= 1; dy++)
							near |= x + dx >= 0 && y + dy >= 0 && x + dx < b.GetLength(0) && y + dy < b.GetLength(1) && b[x + dx, y + dy];
					n += a[x, y] && near ? 1 : 0;
				}
			return n;
		}

		[Fact]
		public void GradientFillRunsFromColorToAlternateColorDownTheBar()
		{
			Chart chart = BarChart();
			// With Color red and AlternateColor blue, the reddish box must end above the start of
			// the bluish one, and both must be over 10 pixels tall.
			chart.AllSeries.FillMode = FillMode.Gradient;
			chart.AllSeries.AlternateColor = Color.FromArgb(0, 0, 255);
			Bitmap bitmap = Paint(chart);

			Rectangle reddish = Bounds(bitmap, c => c.R > 200 && c.G < 40 && c.B < 50);
			Rectangle bluish = Bounds(bitmap, c => c.B > 200 && c.G < 40 && c.R < 50);
			Assert.False(reddish.IsEmpty);
			Assert.False(bluish.IsEmpty);
			Assert.True(reddish.Bottom < bluish.Top, reddish + " " + bluish);
			Assert.True(bluish.Height > 10 && reddish.Height > 10);
		}

		[Fact]
		public void TextIsClippedToItsRectangleUnlessItMayOverflowAndTurnsWithinIt()
		{
			Bitmap bitmap = WhiteBitmap(300, 200);
			Font font = SystemFonts.DefaultFont;
			// Twenty W characters are far wider than the 40-pixel rectangles.
			string text = new string('W', 20);
			using (GraphicsEx g = GraphicsEx.FromImage(bitmap))
			{
				Rectangle r = new Rectangle(10, 10, 40, 20);
				using (DrawText clipped = new DrawText(Color.Black, StringAlignment.Near, StringAlignment.Near, DrawTextStyles.SingleLine))
					clipped.DrawString(g, font, text, ref r);
				r = new Rectangle(10, 50, 40, 20);
				using (DrawText free = new DrawText(Color.Black, StringAlignment.Near, StringAlignment.Near, DrawTextStyles.SingleLine | DrawTextStyles.NoClipping))
					free.DrawString(g, font, text, ref r);
				r = new Rectangle(250, 10, 30, 180);
				using (DrawText turned = new DrawText(Color.Black, StringAlignment.Center, StringAlignment.Center, DrawTextStyles.SingleLine, 900))
					turned.DrawString(g, font, "WWWWWWWW", ref r);
			}
			// Each search keeps to its own band, so the three texts don't mix.
			Rectangle clippedInk = Bounds(bitmap, new Rectangle(0, 0, 240, 40), Dark);
			Rectangle freeInk = Bounds(bitmap, new Rectangle(0, 40, 240, 40), Dark);
			Rectangle turnedInk = Bounds(bitmap, new Rectangle(240, 0, 60, 200), Dark);
			// Clipped ink stays between 10 and 50 and fills over 30 of that width; the unclipped
			// text runs on past 150.
			Assert.True(clippedInk.Left >= 10 && clippedInk.Right <= 50 && clippedInk.Width > 30, clippedInk.ToString());
			Assert.True(freeInk.Right > 150, freeInk.ToString());
			Assert.True(Rectangle.FromLTRB(250, 10, 280, 190).Contains(turnedInk), turnedInk.ToString());
			// The last DrawText turns its text, so its ink stays in its 30 by 180 rectangle and is
			// more than three times as tall as it is wide.
			Assert.True(turnedInk.Height > 3 * turnedInk.Width, turnedInk.ToString());
		}

		[Fact]
		public void LineInDepthRisesToTheRightInTheObliqueView()
		{
			Chart chart = LicensedChart.Create();
			chart.View3D.Enabled = true;
			Renderer3D engine = new Renderer3D(chart.View3D);
			Bitmap bitmap = WhiteBitmap(200, 100);
			using (GraphicsEx g = GraphicsEx.FromImage(bitmap))
			using (Pen pen = new Pen(Color.Black))
				engine.DrawLine(g, pen, 20, 80, 0, 120, 80, 40);
			Rectangle ink = Bounds(bitmap, Dark);
			// The far end lands at (134, 66), so depth 40 moved it 14 pixels right and 14 up; the
			// box is exclusive, hence 135 and 81.
			Assert.Equal(Rectangle.FromLTRB(20, 66, 135, 81), ink);
			Assert.True(Dark(bitmap.GetPixel(20, 80)) && Dark(bitmap.GetPixel(134, 66)));
		}

		[Fact]
		public void RotatedViewProjectsByTheAnglesOfView3D()
		{
			Chart chart = LicensedChart.Create();
			Rectangle bounds = new Rectangle(0, 0, 200, 100);
			// The two front points differ only in X; backLeft differs from frontLeft only in
			// depth.
			Point3D frontLeft = new Point3D(0, 20, 0), frontRight = new Point3D(200, 20, 0), backLeft = new Point3D(0, 20, 100);

			chart.View3D.AngleX = 0;
			chart.View3D.AngleY = 90;
			Renderer3D side = new Renderer3D(chart.View3D);
			// Resize then SelectView are called before Project; here the bounds serve as both
			// rectangles.
			side.Resize(ref bounds, 0, 100, 1);
			side.SelectView(ref bounds, ref bounds, 0, 100);
			// Seen from the side, X no longer moves a point and depth 0..100 spreads across X
			// 0..200.
			Assert.Equal(new Point(0, 20), side.Project(ref frontLeft));
			Assert.Equal(new Point(0, 20), side.Project(ref frontRight));
			Assert.Equal(new Point(200, 20), side.Project(ref backLeft));

			chart.View3D.AngleX = 90;
			chart.View3D.AngleY = 0;
			Renderer3D top = new Renderer3D(chart.View3D);
			top.Resize(ref bounds, 0, 100, 1);
			Rectangle chartArea = new Rectangle(-50, -40, 300, 200);
			// A chart area larger than the bounds is passed as the first rectangle here.
			top.SelectView(ref chartArea, ref bounds, 0, 100);
			// Seen from above, depth maps to Y with the front at the bottom (100) and the back at
			// the top (0).
			Assert.Equal(new Point(0, 100), top.Project(ref frontLeft));
			Assert.Equal(new Point(200, 100), top.Project(ref frontRight));
			Assert.Equal(new Point(0, 0), top.Project(ref backLeft));

			chart.View3D.AngleX = 0;
			// The same View3D serves all three renderers, so this case still has AngleY 0 from the
			// top view.
			chart.View3D.Perspective = 60;
			Renderer3D deep = new Renderer3D(chart.View3D);
			deep.Resize(ref bounds, 0, 100, 1);
			deep.SelectView(ref bounds, ref bounds, 0, 100);
			Point near = deep.Project(ref frontLeft), far = deep.Project(ref backLeft);
			// With perspective, the back point moves right and down from the front one but stays
			// within half of the bounds.
			Assert.True(far.X > near.X && far.Y > near.Y, near + " " + far);
			Assert.True(far.X < 100 && far.Y < 50);
		}

		[Fact]
		public void RotatedBarsShowTheirFrontLitTopAndShadedSide()
		{
			Chart chart = BarChart();
			chart.View3D.Enabled = true;
			chart.View3D.Rotated = true;
			Bitmap bitmap = Paint(chart);
			// Faces are picked by exact shade of the pure red: 255 for the front, 216 for the top,
			// 178 for the side.
			Rectangle front = Bounds(bitmap, c => c.R == 255 && c.G == 0 && c.B == 0);
			Rectangle top = Bounds(bitmap, c => c.R == 216 && c.G == 0 && c.B == 0);
			Rectangle side = Bounds(bitmap, c => c.R == 178 && c.G == 0 && c.B == 0);
			Assert.False(front.IsEmpty || top.IsEmpty || side.IsEmpty);
			Assert.True(top.Top < front.Top && side.Right > front.Right, front + " " + top + " " + side);

			// seen from behind, the Y labels stand whole on the right of the box, inside the chart
			chart.View3D.AngleY = 120;
			bitmap = Paint(chart);
			// Shaded bars are found by a looser red test, and labels by dark pixels right of the
			// bars; they must end over 5 pixels inside the bitmap.
			Rectangle bars = Bounds(bitmap, c => c.R > 150 && c.G < 60 && c.B < 60);
			Rectangle labels = Bounds(bitmap, Rectangle.FromLTRB(bars.Right, 0, bitmap.Width, bitmap.Height), c => c.R + c.G + c.B < 150);
			Assert.True(!labels.IsEmpty && labels.Right < bitmap.Width - 5, bars + " " + labels);

			// wide labels too, beside three series in perspective
			chart.Data.Series = 3;
			// Values 4400, 3400 and 2400 give four-digit labels.
			for (int s = 0; s < 3; s++)
				for (int p = 0; p < 3; p++)
					chart.Data[s, p] = 4400 - 1000 * p;
			chart.View3D.AngleX = 20;
			chart.View3D.Perspective = 80;
			chart.View3D.AngleY = 240;
			bitmap = Paint(chart);
			bars = Bounds(bitmap, c => c.R > 150 && c.G < 60 && c.B < 60);
			labels = Bounds(bitmap, Rectangle.FromLTRB(bars.Right, 0, bitmap.Width, bitmap.Height), c => c.R + c.G + c.B < 150);
			Assert.True(!labels.IsEmpty && labels.Right < bitmap.Width - 5, bars + " " + labels);
		}

		[Fact]
		public void TurnedLabelsAndSideTitlesReadBottomToTop()
		{
			Chart chart = BarChart();
			chart.AxisX.Labels[0] = "January";
			chart.AxisX.LabelAngle = 90;
			TitleDockable title = new TitleDockable("Left Title Text");
			title.Dock = DockArea.Left;
			chart.ForeColor = Color.FromArgb(0, 0, 255);
			chart.Titles.Add(title);
			Bitmap bitmap = Paint(chart);

			Rectangle bars = Bounds(bitmap, c => c.R == 255 && c.G == 0 && c.B == 0);
			// The search runs under the bars, leaving out the bottom 8 rows; alpha over 128 skips
			// pixels the chart left transparent; over 35 pixels of height means the label stands
			// upright.
			Rectangle labels = Bounds(bitmap, Rectangle.FromLTRB(bars.Left, bars.Bottom + 3, bars.Right, bitmap.Height - 8), c => c.A > 128 && Dark(c));
			Assert.True(labels.Height > 35, labels.ToString());

			Func<Color, bool> blue = c => c.B > 200 && c.R < 100 && c.G < 100;
			// A reference title is drawn upright with the title's own text, font and colour, then
			// turned by Rotate270FlipNone; over 80 percent of the blue ink must match the painted
			// title.
			Bitmap upright = WhiteBitmap(200, 40);
			using (Graphics g = Graphics.FromImage(upright))
			using (Brush brush = new SolidBrush(title.TextColor))
				g.DrawString(title.Text, title.Font, brush, 2, 2);
			upright.RotateFlip(RotateFlipType.Rotate270FlipNone);
			Assert.True(Overlap(Ink(upright, blue), Ink(bitmap, blue)) > 0.8);
		}

		[Fact]
		public void RichTextFragmentsFollowEachOtherAroundTheirPoint()
		{
			Bitmap bitmap = WhiteBitmap(300, 100);
			using (GraphicsEx g = GraphicsEx.FromImage(bitmap))
			using (DrawText rich = new DrawText(Color.Black, StringAlignment.Center, StringAlignment.Center, DrawTextStyles.RichText))
				rich.DrawString(g, SystemFonts.DefaultFont, "Plain    <font color='#0000FF'>Blue</font>", new Point(150, 50));
			Rectangle plain = Bounds(bitmap, c => c.R < 80 && c.G < 80 && c.B < 80);
			Rectangle blue = Bounds(bitmap, c => c.B > 200 && c.R < 80 && c.G < 80);
			// The spaces between the fragments must leave a gap of over 10 pixels, and the centre
			// of both fragments together must be within 4 pixels of the point.
			Assert.True(blue.Left - plain.Right > 10, plain + " " + blue);
			Rectangle all = Rectangle.Union(plain, blue);
			Assert.InRange(all.Left + all.Width / 2, 146, 154);
			Assert.InRange(all.Top + all.Height / 2, 46, 54);
		}
	}
}
