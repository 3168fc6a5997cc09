using System;
using System.Drawing;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	internal sealed partial class ChartScale : IDisposable
	{
		/// <summary>
		/// Only the sides flagged for remeasuring restart from the chart's margin. The other sides
		/// keep what the last layout pass measured, and DrawScales then lays out from these
		/// margins.
		/// </summary>
		internal void UpdateLayout(IGraphicsEx g, bool printing, ref Rectangle bounds)
		{
			// a side about to be measured starts from the margin set on the chart (0: as much as its contents need)
			Margins margins = m_chart.PlotAreaMargin;
			if ((m_pendingUpdates & RepaintFlags.LeftMargin) != 0)
				LayoutMargins.Left = margins.Left;
			if ((m_pendingUpdates & RepaintFlags.TopMargin) != 0)
				LayoutMargins.Top = margins.Top;
			if ((m_pendingUpdates & RepaintFlags.RightMargin) != 0)
				LayoutMargins.Right = margins.Right;
			if ((m_pendingUpdates & RepaintFlags.BottomMargin) != 0)
				LayoutMargins.Bottom = margins.Bottom;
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

		/// <summary>
		/// Drops every measured margin and the scroll position, so the next pass measures every
		/// side again.
		/// </summary>
		internal void Reset()
		{
			LayoutMargins = new AreaMargins();
			m_scrollPosition = 0;
			m_pendingUpdates |= RepaintFlags.RecalcLayoutFull | RepaintFlags.SizeChanged;
		}

		/// <summary>
		/// Clearing the field makes a second Dispose call do nothing.
		/// </summary>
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
