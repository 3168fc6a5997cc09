using System.Drawing;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// What a displayed element asks of whoever shows it: colors, fonts, repaint and layout.
	public interface IDisplayAmbient
	{
		Font AmbientFont { get; }
		Color GetElementColor(ElementColor color);
		void Repaint();
		void Repaint(Rectangle rectangle);
		void RecalcLayout();
		int LogicalToPhysical(int value);
		void ShowContextMenu(Point point, ICommandContext context);
		void DispatchMouseMessage(DockableBarMouseMessage message, MouseEventArgs e);
	}
}
