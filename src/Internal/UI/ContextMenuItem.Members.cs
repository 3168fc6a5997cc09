using System.Drawing;
using System.Windows.Forms;

namespace DravoTec.WinForms.Internal.UI
{
	internal sealed partial class ContextMenuItem
	{
		// A caption line of a field menu ("Sort by", "Filter also by"...).
		public ContextMenuItem(string text, bool afterSeparator, int id, ContextMenuItemBase.ChartPaintHolder holder)
		{
			m_menu = holder;
			SetText(text);
			SetAfterSeparator(afterSeparator);
			SetId(id);
			m_visible = true;
			Size size = TextRenderer.MeasureText(text ?? string.Empty, SystemFonts.MenuFont);
			m_width = size.Width + 40;
			m_height = size.Height + 6;
		}
	}
}
