using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// A hit-test element the user can drag with the mouse (axis, axis section, series point).
	public interface ITrackableHitTestElement
	{
		UITrackDirection BeginMouseTrack(int x, int y);
		bool MouseTrack(int x, int y);
		void MouseTracking(int x, int y);
		void EndMouseTrack(int x, int y);
	}
}
