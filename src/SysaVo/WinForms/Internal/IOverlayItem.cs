namespace SysaVo.WinForms.Internal
{
	// an element painted over the chart after everything else
	public interface IOverlayItem
	{
		bool DrawingAsOverlay { get; set; }

		void Paint(IGraphicsEx gx);
	}
}
