using System;
using System.Drawing;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	internal sealed partial class ChartScale : IDisposable
	{
		internal void a(IGraphicsEx g, bool printing, ref Rectangle bounds)
		{
			DrawScales(g, printing, ref bounds);
		}

		// New data: reload it and recompute the scales and the layout that depend on it.
		internal void ResetData()
		{
			LoadData();
			m_seriesCount = m_data != null ? m_data.Series : 0;
			m_pointCount = m_data != null ? m_data.Points : 0;
			m_pendingUpdates |= RepaintFlags.RecalcScale | RepaintFlags.SizeChanged | RepaintFlags.RecalcLayout;
		}

		internal void Reset()
		{
			LayoutMargins = new AreaMargins();
			m_scrollPosition = 0;
			m_pendingUpdates |= RepaintFlags.RecalcLayoutFull | RepaintFlags.SizeChanged;
		}

		public void Dispose()
		{
			if (m_engine3D != null)
			{
				((IDisposable)m_engine3D).Dispose();
				m_engine3D = null;
			}
		}
	}
}
