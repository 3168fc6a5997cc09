using System.Drawing;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// what a frame and its bars need from the control that holds them
	public interface IFrameAmbient : IDisplayAmbient
	{
		object Control { get; }

		bool IsSerializing { get; }

		// the space left and right (top and bottom) of the plot area inside the client
		void GetMargins(IGraphicsEx g, ref Size near, ref Size far);
	}
}
