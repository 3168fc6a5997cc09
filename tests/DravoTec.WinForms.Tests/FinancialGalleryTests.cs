/*
 * Checks the candlestick gallery by rendering two candles and measuring their pixels against the Y
 * axis value-to-pixel mapping. ColumnExtent finds the first and last pixel of one colour in a
 * column. The test uses it to find each candle's horizontal span, then its wick at the centre
 * column and its body a quarter of the way in, each within two pixels.
 */
using System;
using System.Drawing;
using Xunit;

namespace DravoTec.WinForms.Tests
{
	[Collection("Chart")]
	public class FinancialGalleryTests
	{
		// The first and last row of the given colour in the column x, or (-1, -1).
		private static Tuple<int, int> ColumnExtent(Bitmap bitmap, int x, Color color)
		{
			int top = -1, bottom = -1;
			for (int y = 0; y < bitmap.Height; y++)
			{
				if (bitmap.GetPixel(x, y).ToArgb() != color.ToArgb())
					continue;
				if (top < 0)
					top = y;
				bottom = y;
			}
			return Tuple.Create(top, bottom);
		}

		[Fact]
		public void CandlestickBodySpansOpenToCloseFilledWhenFallingAndItsWickReachesTheHigh()
		{
			Chart chart = LicensedChart.Create(400, 300);
			chart.LegendBox.Visible = false;
			chart.Data.Series = 4;
			chart.Data.Points = 2;
			// Each row is one point as open, high, low, close. The first candle falls from 40 to
			// 20 and is expected filled; the second rises from 20 to 30 and is expected hollow.
			double[,] ohlc = { { 40, 50, 10, 20 }, { 20, 45, 15, 30 } };
			for (int p = 0; p < 2; p++)
			{
				for (int s = 0; s < 4; s++)
					chart.Data[s, p] = ohlc[p, s];
			}
			chart.Gallery = Gallery.Candlestick;
			chart.AxisY.Min = 0;
			chart.AxisY.Max = 60;
			Color color = Color.FromArgb(200, 30, 40);
			// Series 0's colour is the one searched for, covering the body and wick of both
			// candles.
			chart.Series[0].Color = color;

			using (Bitmap bitmap = new Bitmap(chart.Width, chart.Height))
			{
				chart.DrawToBitmap(bitmap, new Rectangle(0, 0, chart.Width, chart.Height));
				int[] left = new int[2], right = new int[2];
				int candle = 0;
				// Scans columns left to right. Each unbroken run of columns containing the colour
				// is one candle, recorded as its first and last column.
				for (int x = 0; x < bitmap.Width && candle < 2; x++)
				{
					if (ColumnExtent(bitmap, x, color).Item1 < 0)
						continue;
					left[candle] = x;
					while (x < bitmap.Width && ColumnExtent(bitmap, x, color).Item1 >= 0)
						x++;
					right[candle++] = x - 1;
				}
				Assert.Equal(2, candle);
				for (int p = 0; p < 2; p++)
				{
					// At least 6 columns wide, so the middle column falls on the wick while the
					// quarter column falls on the body alone.
					Assert.True(right[p] - left[p] >= 6, "the body is wider than the wick");
					Tuple<int, int> wick = ColumnExtent(bitmap, (left[p] + right[p]) / 2, color);
					Assert.InRange(wick.Item1, chart.AxisY.ValueToPixel(ohlc[p, 1]) - 2, chart.AxisY.ValueToPixel(ohlc[p, 1]) + 2);
					Assert.InRange(wick.Item2, chart.AxisY.ValueToPixel(ohlc[p, 2]) - 2, chart.AxisY.ValueToPixel(ohlc[p, 2]) + 2);
					int bodyX = left[p] + (right[p] - left[p]) / 4;
					Tuple<int, int> body = ColumnExtent(bitmap, bodyX, color);
					int openPixel = chart.AxisY.ValueToPixel(ohlc[p, 0]), closePixel = chart.AxisY.ValueToPixel(ohlc[p, 3]);
					Assert.InRange(body.Item1, Math.Min(openPixel, closePixel) - 2, Math.Min(openPixel, closePixel) + 2);
					Assert.InRange(body.Item2, Math.Max(openPixel, closePixel) - 2, Math.Max(openPixel, closePixel) + 2);
					// The pixel midway between open and close lies inside the body. It has the
					// colour only when the body is filled, which the test expects just for a
					// falling candle, close below open.
					bool filled = bitmap.GetPixel(bodyX, (openPixel + closePixel) / 2).ToArgb() == color.ToArgb();
					Assert.Equal(ohlc[p, 3] < ohlc[p, 0], filled);
				}
			}
		}
	}
}
