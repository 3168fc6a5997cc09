/*
 * Lets a gallery adjust the plot rectangle by reference and convert its data.
 */
using System.Drawing;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	public interface IGalleryTypeEx
	{
		bool ScaleResize(IGraphicsEx graphics, ref Rectangle bounds, bool printing);
		void ConvertData();
	}
}
