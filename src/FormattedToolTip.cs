/*
 * An owner-drawn tooltip that gets its size and text from an assigned FormatStringExpander. On
 * Popup it measures the text in a font created on first use and adds padding on every side. On
 * Draw it paints the background, then paints the text inset by the same padding. The themed visual
 * style background is used unless ForeColor and BackColor are both non-transparent or no themed
 * element is defined; in either of those cases the default background and border are drawn with
 * ForeColor as the text color.
 */
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	internal sealed class FormattedToolTip : ToolTip
	{
		private const int HorizontalPadding = 4;	// horizontal spacing on each side of the text
		private const int VerticalPadding = 2;	// vertical spacing (above and below text)

		private Font font;
		private FormatStringExpander expander;

		private Font TextFont
		{
			get
			{
				// Created once on first access and released in Dispose.
				if (font == null)
					font = new Font("Segoe UI", 9.0f);	// Windows Vista default font

				return font;
			}
		}

		public FormattedToolTip()
		{
			OwnerDraw = true;
			Draw += OnDraw;
			Popup += OnPopup;
			ShowAlways = true;
			UseFading = true;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (font != null)
				font.Dispose();
		}

		private void OnPopup(object sender, PopupEventArgs e)
		{
			if (Expander != null)
			{
				Size size = Expander.Measure(TextFont);

				// Padding goes on both sides, so a measured 100x15 text becomes a 108x19 tooltip.
				size.Height += 2 * VerticalPadding;
				size.Width += 2 * HorizontalPadding;
				e.ToolTipSize = size;
			}
		}

		private void OnDraw(object sender, DrawToolTipEventArgs e)
		{
			Color fg;
			bool customColors = (ForeColor != Color.Transparent) && (BackColor != Color.Transparent);

			// TryGetBackColor is skipped when custom colors apply; when it is called it paints the
			// themed background itself, and when it returns false its color is replaced by
			// ForeColor.
			if (customColors || !TryGetBackColor(e.Graphics, e.Bounds, out fg))
			{
				fg = ForeColor;
				e.DrawBackground();
				e.DrawBorder();
			}

			if (Expander != null)
				Expander.Paint(new GraphicsEx(e.Graphics), TextFont, fg, new PointF(HorizontalPadding, VerticalPadding));
		}

		internal FormatStringExpander Expander
		{
			get { return expander; }
			set { expander = value; }
		}

		/// <summary>
		/// When the themed element exists, this draws it into bounds, returns its text color and
		/// true; otherwise it draws nothing, returns InfoText and false.
		/// </summary>
		internal static bool TryGetBackColor(Graphics graphics, Rectangle bounds, out Color textColor)
		{
			if (VisualStyleRenderer.IsElementDefined(VisualStyleElement.ToolTip.Standard.Normal))
			{
				VisualStyleRenderer vsr =
				 new VisualStyleRenderer(VisualStyleElement.ToolTip.Standard.Normal);

				vsr.DrawBackground(graphics, bounds);
				textColor = vsr.GetColor(ColorProperty.TextColor);
				return true;
			}
			else
			{
				textColor = SystemColors.InfoText;
			}

			return false;
		}
	}
}
