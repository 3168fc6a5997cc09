/*
 * SetImage passes an image strip with a cell width and height; measuring and drawing receive the
 * item and paint flags, and InsideRightIcon tests a point against an item's right image.
 */
using System.Drawing;

namespace SysaVo.WinForms.Internal
{
	// Paints and measures menu items.
	public interface IMenuItemPaint
	{
		void SetImage(Image strip, int width, int height);
		void OnMeasureItem(MeasureItemCmdEventArgs e, CommandPaintFlags flags, IContextMenuItem item);
		void OnDrawItem(DrawItemCmdEventArgs e, CommandPaintFlags flags, HiliteFlags hilite, IContextMenuItem item);
		bool InsideRightIcon(IContextMenuItem item, Point point);
	}
}
