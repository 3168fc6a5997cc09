/*
 * Builds the item for a view: its index becomes the item id, its name the caption, and its size
 * comes from measuring that name in the menu font.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DravoTec.WinForms.Internal.UI
{
	internal sealed partial class DataAnalysisViewMenuItem
	{
		// The item of one saved data analysis view.
		public DataAnalysisViewMenuItem(DataAnalysisView view, int index, ContextMenuItemBase.ChartPaintHolder holder)
		{
			this.paintHolder = holder;
			this.view = view;
			SetId(index);
			SetText(view.Name);
			SetCloseOnClick(true);
			SetImageIndex(-1);
			this.visible = true;
			Size size = TextRenderer.MeasureText(view.Name ?? string.Empty, SystemFonts.MenuFont);
			// A name measuring 100 × 15 gives a 160 × 21 item.
			this.width = size.Width + 60;
			this.height = size.Height + 6;
		}
	}
}
