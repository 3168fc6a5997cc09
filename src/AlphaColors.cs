/*
 * Holds small helpers for the chart code: integer scaling with rounding, rectangle placement and
 * turning, color shades and alpha, screen DPI scaling, disposal, a shared lookup table and
 * clipboard access. MulDiv is the common arithmetic core, used by GetDepth and Scale. s_dpi is
 * read from the screen once and then reused. s_lookup is shared by every caller and is only
 * touched under its own lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DravoTec.WinForms
{
	internal static class AlphaColors
	{
		private static int s_dpi;
		private static readonly Dictionary<object, object> s_lookup = new Dictionary<object, object>();

		#region Arithmetic

		/// <summary>
		/// The product is taken in long, so large inputs don't overflow before the division, and
		/// halves round away from zero: MulDiv(1, 3, 2) gives 1.5, which becomes 2. A zero
		/// denominator gives 0 instead of throwing.
		/// </summary>
		internal static int MulDiv(int number, int numerator, int denominator)
		{
			if (denominator == 0)
				return 0;
			return (int)Math.Round((long)number * numerator / (double)denominator, MidpointRounding.AwayFromZero);
		}

		internal static double Clamp(double value, double min, double max)
		{
			if (value < min)
				return min;
			if (value > max)
				return max;
			return value;
		}

		/// <summary>
		/// Scales an index out of depthCount into 0..zMax; index 2 of 4 with zMax 100 gives 50.
		/// </summary>
		internal static int GetDepth(int index, int zMax, int depthCount)
		{
			return MulDiv(index, zMax, depthCount);
		}

		internal static void Swap<T>(ref T x, ref T y)
		{
			T t = x;
			x = y;
			y = t;
		}

		internal static void GrowToFit(Size size, ref Size maxSize)
		{
			if (size.Width > maxSize.Width)
				maxSize.Width = size.Width;
			if (size.Height > maxSize.Height)
				maxSize.Height = size.Height;
		}

		#endregion

		#region Rectangles

		internal static void CopyRectangle(out Rectangle target, ref Rectangle source)
		{
			target = source;
		}

		/// <summary>
		/// Swaps width and height around the same center; (0,0,10,4) has center (5,2) and becomes
		/// (3,-3,4,10).
		/// </summary>
		internal static void SwapSize(ref Rectangle rect)
		{
			int cx = (rect.Left + rect.Right) / 2;
			int cy = (rect.Top + rect.Bottom) / 2;
			rect = new Rectangle(cx - rect.Height / 2, cy - rect.Width / 2, rect.Height, rect.Width);
		}

		/// <summary>
		/// The size is cut to the rectangle only on the axes where clipping is asked for; otherwise
		/// a Center or Far alignment can start before rect. Rect (0,0,100,20) with size 40x10,
		/// centered both ways, gives (30,5,40,10).
		/// </summary>
		internal static Rectangle AlignRectangle(ref Rectangle rect, ref Size size, StringAlignment alignment, StringAlignment lineAlignment, bool clipWidth, bool clipHeight)
		{
			int width = size.Width;
			int height = size.Height;
			if (clipWidth && width > rect.Width)
				width = rect.Width;
			if (clipHeight && height > rect.Height)
				height = rect.Height;
			int x = rect.X;
			if (alignment == StringAlignment.Center)
				x = rect.X + (rect.Width - width) / 2;
			else if (alignment == StringAlignment.Far)
				x = rect.Right - width;
			int y = rect.Y;
			if (lineAlignment == StringAlignment.Center)
				y = rect.Y + (rect.Height - height) / 2;
			else if (lineAlignment == StringAlignment.Far)
				y = rect.Bottom - height;
			return new Rectangle(x, y, width, height);
		}

		internal static void RotateRectangle(ref Rectangle rect, Point center)
		{
			// a quarter turn around center
			int x = center.X + (rect.Y - center.Y);
			// With center (0,0), rect (2,1,4,3) has Right 6, so the result is (1,-6,3,4).
			int y = center.Y - (rect.Right - center.X);
			rect = new Rectangle(x, y, rect.Height, rect.Width);
		}

		#endregion

		#region Colors

		internal static Color WithAlpha(Color color, int alpha)
		{
			return Color.FromArgb(alpha, color.R, color.G, color.B);
		}

		internal static Color SetAlpha(Color color, float factor)
		{
			return Color.FromArgb((int)Math.Round(color.A * factor), color.R, color.G, color.B);
		}

		/// <summary>
		/// Alpha is kept and each channel is scaled; amount 0.25 turns R 200 into 150.
		/// </summary>
		internal static Color Darken(Color color, float amount)
		{
			// amount 0 gives the default shade used for the far end of a blend
			float factor = amount <= 0f ? 0.5f : 1f - amount;
			return Color.FromArgb(color.A, (int)(color.R * factor), (int)(color.G * factor), (int)(color.B * factor));
		}

		/// <summary>
		/// For (100,200,50): dark is (50,100,25), bright moves halfway to white, giving
		/// (177,227,152), and opposite is (155,55,205). Alpha is kept in all of them.
		/// </summary>
		internal static void GetShades(Color color, out Color normal, out Color dark, out Color bright, out Color opposite)
		{
			normal = color;
			dark = Color.FromArgb(color.A, color.R / 2, color.G / 2, color.B / 2);
			bright = Color.FromArgb(color.A, color.R + (255 - color.R) / 2, color.G + (255 - color.G) / 2, color.B + (255 - color.B) / 2);
			opposite = Color.FromArgb(color.A, 255 - color.R, 255 - color.G, 255 - color.B);
		}

		/// <summary>
		/// Gives the color without its transparency, plus the translucent original in alpha; an
		/// opaque or empty color yields Color.Empty as alpha.
		/// </summary>
		internal static void SplitColor(Color color, out Color opaque, out Color alpha)
		{
			if (color.A == 255 || color.IsEmpty)
			{
				opaque = color;
				alpha = Color.Empty;
			}
			else
			{
				opaque = Color.FromArgb(255, color.R, color.G, color.B);
				alpha = color;
			}
		}

		internal static bool IsRestricted()
		{
			return SystemInformation.TerminalServerSession;
		}

		#endregion

		#region Screen scaling

		/// <summary>
		/// The horizontal DPI of the screen is read on the first call and cached; at 144 DPI,
		/// Scale(10) gives 15.
		/// </summary>
		internal static int Scale(int value)
		{
			if (s_dpi == 0)
			{
				using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
					s_dpi = (int)g.DpiX;
			}
			return MulDiv(value, s_dpi, 96);
		}

		#endregion

		#region Objects

		internal static void DisposeObject(object obj)
		{
			IDisposable disposable = obj as IDisposable;
			if (disposable != null)
				disposable.Dispose();
		}

		/// <summary>
		/// The reference is always cleared, while Dispose runs only when dispose is true.
		/// </summary>
		internal static void DisposeObject<T>(ref T obj, bool dispose) where T : class
		{
			if (dispose)
				DisposeObject(obj);
			obj = null;
		}

		internal static void ReleaseObject<T>(ref T obj, bool dispose) where T : class
		{
			DisposeObject(ref obj, dispose);
		}

		internal static object Lookup(object key)
		{
			object value;
			lock (s_lookup)
			{
				s_lookup.TryGetValue(key, out value);
			}
			return value;
		}

		internal static void LookupAdd(object key, object value)
		{
			lock (s_lookup)
			{
				s_lookup[key] = value;
			}
		}

		/// <summary>
		/// The entry is removed under the lock, but its value is disposed after the lock is
		/// released.
		/// </summary>
		internal static void LookupRemove(object key)
		{
			if (key == null)
				return;
			object value;
			lock (s_lookup)
			{
				if (!s_lookup.TryGetValue(key, out value))
					return;
				s_lookup.Remove(key);
			}
			DisposeObject(value);
		}

		internal static object GetResourceObject(ResourceSet resources, string name, bool ignoreCase)
		{
			if (resources == null)
				return null;
			return resources.GetObject(name, ignoreCase);
		}

		/// <summary>
		/// Returns the matches as a new list, in the source order or reversed. Each match is cast
		/// to TItem through object, so the cast throws if the match is not a TItem.
		/// </summary>
		internal static IEnumerable<TItem> FilterItems<TItem, T>(IEnumerable<T> items, bool reverse, Predicate<T> match)
		{
			List<TItem> list = new List<TItem>();
			foreach (T item in items)
			{
				if (match(item))
					list.Add((TItem)(object)item);
			}
			if (reverse)
				list.Reverse();
			return list;
		}

		#endregion

		#region Drawing

		/// <summary>
		/// The image is first scaled into a temporary bitmap of the bounds size, which is disposed
		/// after the disabled drawing.
		/// </summary>
		internal static void DrawImageDisabled(Graphics g, Image image, Rectangle bounds)
		{
			using (Bitmap scaled = new Bitmap(image, bounds.Size))
				ControlPaint.DrawImageDisabled(g, scaled, bounds.X, bounds.Y, Color.Empty);
		}

		[DllImport("user32.dll")]
		private static extern bool OpenClipboard(IntPtr hWndNewOwner);

		[DllImport("user32.dll")]
		private static extern bool EmptyClipboard();

		[DllImport("user32.dll")]
		private static extern IntPtr SetClipboardData(uint format, IntPtr handle);

		[DllImport("user32.dll")]
		private static extern bool CloseClipboard();

		/// <summary>
		/// The clipboard is emptied before the data is set and is closed whatever SetClipboardData
		/// returns. The method returns true only when SetClipboardData returned a non-zero handle.
		/// </summary>
		internal static bool CopyToClipboard(Control owner, int format, IntPtr handle)
		{
			if (!OpenClipboard(owner.Handle))
				return false;
			EmptyClipboard();
			IntPtr result = SetClipboardData((uint)format, handle);
			CloseClipboard();
			return result != IntPtr.Zero;
		}

		#endregion
	}
}
