/*
 * Exposes ClearGraphics, which only forwards a null graphics array to PaintBars.
 */
using System.Drawing.Drawing2D;
using SysaVo.WinForms.Data;
using SysaVo.WinForms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	internal sealed partial class ChartPainter : DravoTec.WinForms.Internal.PaintMarkBase
	{
		public void ClearGraphics()
		{
			// Casting null selects the PaintBars overload taking IGraphicsEx[].
			this.PaintBars((IGraphicsEx[])null);
		}
	}
}
