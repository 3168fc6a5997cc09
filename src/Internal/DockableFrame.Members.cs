using System.Collections.Generic;
using System.Drawing;
using DravoTec.WinForms.Adornments.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	internal sealed partial class DockableFrame
	{
		public IAdornment Background
		{
			// Forwards to the explicit IFrame member, so both names read and write the same value.
			get { return ((IFrame)this).Background; }
			set { ((IFrame)this).Background = value; }
		}

		public IAdornment Border
		{
			get { return ((IFrame)this).Border; }
			set { ((IFrame)this).Border = value; }
		}

		// top-left corner of the client area after the last layout
		public Point Origin
		{
			get { return m_origin; }
		}

		public IEnumerable<IDockableBar> Bars
		{
			get { return m_bars; }
		}

		// while the border paints, the title it shows in its caption starts a fresh pass
		public void SetTitleBorderMode(bool border)
		{
			if (m_title == null)
				return;

			if (border)
				m_title.Flags &= ~(TitleOptions.PaintedInBorder | TitleOptions.f);
		}

		// lays the frame out within r, paints border, background, bars and client, then restores the screen layout
		public void PaintToGraphics(IGraphicsEx g, ref Rectangle r, PaintBar paintBar)
		{
			LayoutFlag file, interactive;
			// Rectangle is a struct, so BeginPaint's changes through ref bounds never reach r.
			Rectangle bounds = r;
			bool hadSize = ((IFrame)this).HasSize;

			// an image can be painted before the control was ever sized
			((IFrame)this).HasSize = true;

			BeginPaint(g, ref bounds, paintBar, out file, out interactive);

			// Reset to r because BeginPaint may have moved or resized bounds.
			bounds = r;
			Paint(g, ref bounds, paintBar | PaintBar.NoPaint | PaintBar.Background | PaintBar.Bars | PaintBar.Docked | PaintBar.Client | PaintBar.Border, Rectangle.Empty);

			((IFrame)this).HasSize = hadSize;
			// Runs after HasSize has its old value again, with the interactive layout flag that
			// BeginPaint returned.
			EndPaint(null, interactive);
		}
	}
}
