/*
 * Small integer and rectangle helpers: MulDiv forwards to AlphaColors.MulDiv, Swap exchanges two
 * ints, and Transpose exchanges X with Y and Width with Height.
 */
using System;
using System.Drawing;

namespace DravoTec.WinForms
{
	internal static class ColorMath
	{
		internal static int MulDiv(int number, int numerator, int denominator)
		{
			return AlphaColors.MulDiv(number, numerator, denominator);
		}

		internal static void Swap(ref int x, ref int y)
		{
			int t = x;
			x = y;
			y = t;
		}

		internal static void Transpose(ref Rectangle rect)
		{
			// Example: (1, 2, 30, 40) becomes (2, 1, 40, 30).
			rect = new Rectangle(rect.Y, rect.X, rect.Height, rect.Width);
		}
	}
}
