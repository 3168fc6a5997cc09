using System.Drawing;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Adornments.Internal
{
	// the control that owns adornments: gives them colors and paints the background behind them
	public interface IAdornmentHost
	{
		void SetBackColor(Color color);

		void SetBackColor(AdornmentElementColor color);

		Color GetElementColor(AdornmentElementColor color);

		void PaintBackground(ref PaintInfo paintInfo, ref Rectangle rect, DockBorder border);

		void DrawTitle(IGraphicsEx graphics, int top, ref Rectangle bounds);

		void RecalcLayout(bool full);
	}
}
