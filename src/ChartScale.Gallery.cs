using System.Drawing;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	internal sealed partial class ChartScale
	{
		// Reads the gallery again (after the chart was loaded), measuring with a screen graphics.
		internal void UpdateGallery()
		{
			Rectangle bounds = this.m_plotAreaBounds;
			using (IGraphicsEx g = GraphicsEx.CreateMeasuringGraphics())
			{
				this.UpdateGallery(g, this.IsPrinting, ref bounds);
			}
		}
	}
}
