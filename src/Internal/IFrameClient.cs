using System.Drawing;
using DravoTec.WinForms.Adornments.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// the owner of a frame: lays out and paints what is left inside the docked bars
	public interface IFrameClient : IFrameAmbient
	{
		void LayoutClient(BarLayoutEventArgs e, LayoutClientState state);

		void GetAdornmentInfo(ref AdornmentInfo ai);

		void PaintClient(PaintBar paintBar, IGraphicsEx g, ref Rectangle r);
	}
}
