using System.Drawing;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Adornments.Internal
{
	// a border or background drawn by the frame around and behind its bars
	public interface IAdornment
	{
		IAdornmentHost Host { get; set; }

		AdornmentFlags Flags { get; }

		Color Color { get; set; }

		// shrinks rOutside to the inside of the adornment part, rBack to the area its background covers
		void RecalcLayout(AdornmentItem item, ref Rectangle rOutside, ref Rectangle rBack, int param);

		void GetInternalOffset(IAdornment adornment, DockArea dockArea, out int offsetX, out int offsetY);

		void Draw(IGraphicsEx graphics, Rectangle bounds, Color color);

		AdornmentFlags Draw(AdornmentItem item, IGraphicsEx graphics, ref Rectangle bounds, ref AdornmentInfo info, ref PaintInfo paintInfo);
	}
}
