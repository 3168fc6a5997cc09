/*
 * The control that shows a context menu: its inner control, font, activity, visibility, size and
 * place, and repaint of all or part of it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SysaVo.WinForms.Internal
{
	public interface IContextMenuHost
	{
		Control InnerControl { get; }
		Font Font { get; }
		bool IsActive { get; }
		bool Visible { get; set; }
		int Width { get; set; }
		int Height { get; set; }
		Point Location { get; set; }
		void Invalidate();
		void Invalidate(Rectangle rc);
	}
}
