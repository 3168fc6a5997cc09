global using PaneInfo = DravoTec.WinForms.Internal.PaneScaleInfo;

using System.Drawing;

namespace DravoTec.WinForms.Internal
{
	// per-pane figures of the scale: series in it, clustering and its plot bounds
	public struct PaneScaleInfo
	{
		public int seriesCount;
		public int depth;
		public int sideBySide;
		public Rectangle bounds;
		public bool multipleScales;
	}
}
