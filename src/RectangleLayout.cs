using System.Drawing;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	/// <summary>
	/// This internal class is responsible for the calculation of the margin zones
	/// on the screen. It also calculates the repaint of a zone or a rectangle.
	/// </summary>
	internal static class RectangleLayout
	{
		#region --- Zones calc ---

		/// <summary>
		/// These values index the six-entry zone arrays, so they must stay 0 to 5 and distinct.
		/// </summary>
		internal const short LeftRegion = 0;
		internal const short TopRegion = 1;
		internal const short RightRegion = 2;
		internal const short BottomRegion = 3;
		internal const short InnerRegion = 4;
		internal const short OuterRegion = 5;

		/// <summary>
		/// Returns the zones squared around a given rectangle
		/// </summary>
		/// <param name="bounds">Around which rectangle to calculate the zones</param>
		/// <param name="bounds1">The inner rectangle the margins are placed around</param>
		/// <param name="Y2Title">The Y2 title. This is needed because the original
		/// version would paint the Y2 title over the X title without margin</param>
		/// <returns>6 zones calculated around the given rectangle</returns>
		public static Rectangle[] SplitAroundInner(ref Rectangle bounds, ref Rectangle bounds1, int Y2Title)
		{
			// Bounds (0,0,100,80) with inner (10,5,80,60) give left width 9, right x 91 and width
			// 8, and bottom y 66 and height 13 minus Y2Title. The gaps of 1 and 2 can give zero or
			// negative sizes when the inner rectangle touches the outer.
			Rectangle[] zones = new Rectangle[6];

			//Outer zone
			zones[OuterRegion] = bounds;

			// Chart Zone
			zones[InnerRegion] = bounds1;	
				
			// Left margin
			zones[LeftRegion] = new Rectangle(bounds.Left, bounds1.Top, 
				bounds1.Left - bounds.Left - 1, bounds1.Height);

			//Top margin
			zones[TopRegion] = new Rectangle(bounds1.Left, bounds.Top, bounds1.Width,
				bounds1.Top - bounds.Top - 1);

			//Right margin
			zones[RightRegion] = new Rectangle(bounds1.Right + 1, bounds1.Top,
				bounds.Right - bounds1.Right - 2, bounds1.Height);

			//Bottom margin
			zones[BottomRegion] = new Rectangle(bounds1.Left, bounds1.Bottom + 1,
				bounds1.Width, bounds.Bottom - bounds1.Bottom - 2 - Y2Title);

			return zones;
		}

		/// <summary>
		/// Modifies a zone reference array to match rectangle expansion
		/// </summary>
		/// <param name="array1">less big on outside</param>
		/// <param name="array2">bigger on outside (result)</param>
		public static void CopyLargerRectangles(Rectangle[] array1, Rectangle[] array2)
		{
			// Both arrays need at least six entries, one per region index.
			for (int iCounter = 0; iCounter < 6; iCounter++)
			{
				// The array2 entry is kept only when it is at least as wide and as tall. A mixed
				// case, wider but shorter, takes array1's entry.
				if (array1[iCounter].Width <= array2[iCounter].Width
					&& array1[iCounter].Height <= array2[iCounter].Height)
				{
					continue;
				}
				else
				{
					array2[iCounter] = array1[iCounter];
					continue;
				}
			}
		}
		#endregion

		#region --- Repaint Calc

		/// <summary>
		/// Recalculates the repaint with the given parameters
		/// </summary>
		/// <param name="r">the rectangle calculated</param>
		/// <param name="param">repaint done on</param>
		/// <param name="delta">change width/height amount</param>
		public static void AdjustForMargin(ref Rectangle r,
			DravoTec.WinForms.Internal.RepaintFlags param, int delta)
		{
			// Left and top shift the position and keep the size. Right and bottom change the size.
			// Any other flag leaves r untouched.
			switch(param)
			{
				case DravoTec.WinForms.Internal.RepaintFlags.LeftMargin:
					r.X += delta;
					break;
				case DravoTec.WinForms.Internal.RepaintFlags.BottomMargin:
					r.Height += delta;
					break;
				case DravoTec.WinForms.Internal.RepaintFlags.RightMargin:
					r.Width += delta;
					break;
				case DravoTec.WinForms.Internal.RepaintFlags.TopMargin:
					r.Y += delta;
					break;
			}
			return;
		}


		#endregion
	}
}
