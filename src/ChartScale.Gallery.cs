using System.Drawing;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	internal sealed partial class ChartScale
	{
		// Reads the gallery again (after the chart was loaded) when the scales are next drawn: the series are not attached yet.
		internal void UpdateGallery()
		{
			this.m_pendingUpdates |= RepaintFlags.SizeChanged;
		}
	}
}
