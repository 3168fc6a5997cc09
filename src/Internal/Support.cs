namespace DravoTec.WinForms.Internal
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using DravoTec;
	using DravoTec.WinForms;
	using DravoTec.WinForms.Adornments;
	using DravoTec.WinForms.Adornments.Internal;
	using DravoTec.WinForms.Adornments.ShapeDefs;
	using SysaVo.WinForms.Internal;

	/// <summary>
	/// This class is used during and whenever a recalc is requested for Bar objects
	/// inside the BarManager. It holds information about the layout currently applied or pending.
	/// </summary>
	public sealed class BarBestSize
	{
		/// <summary>
		/// The desired size for the Bars object under examination
		/// </summary>
		public Rectangle rTotal;

		/// <summary>
		/// Should be set to the recommended size for the current try layout
		/// </summary>
		public Size size;
		/// <summary>
		/// The available size to operate with
		/// </summary>
		public Size sizeAvail;

		/// <summary>
		/// Should be set to 0 if we do not want the adornment here
		/// </summary>
		public DockArea nDockPos;

		/// <summary>
		/// The actual dock position the object has chosen
		/// </summary>
		public DockArea nCurrDockPos;

		/// <summary>
		/// The IGraphics interface (always available).
		/// </summary>
		public IGraphicsEx gx;

		/// <summary>
		/// If <see langword="true"/>, printing operations are being processed.
		/// </summary>
		public bool printing;
	}

	/// <summary>
	/// This class is used when calculating the layout of the bars involved
	/// (i.e.: size/visibility considerations).
	/// </summary>
	public sealed class BarLayoutEventArgs : EventArgs
	{
		/// <summary>
		/// The item being processed.
		/// </summary>
		public IAdornment m_adornment;

		/// <summary>
		/// Deprecated: do not use.
		/// </summary>
		public IAdornmentHost m_host;

		/// <summary>
		/// The full client rectangle, expressed in graphical
		/// pixels/units. Internal components might update
		/// such rectangle to account for the apparent changes
		/// done during the process.
		/// </summary>
		public Rectangle m_rect;

		/// <summary>
		/// Deprecated: do not use.
		/// </summary>
		public Rectangle m_rectBack;

		/// <summary>
		/// Deprecated: do not use.
		/// </summary>
		public Rectangle m_rectFull;

		/// <summary>
		/// Constant snapshot of the full client rectangle.
		/// </summary>
		public Rectangle m_rectDraw;

		/// <summary>
		/// The IGraphics interface to process layout-dependant details.
		/// </summary>
		public IGraphicsEx m_gx;

		/// <summary>
		/// The space allocated by the last bar rendered.
		/// </summary>
		public Rectangle m_rectLastBar;

		/// <summary>
		/// The inner client rectangle computed.
		/// </summary>
		public Rectangle m_rectLastBarClient;

		/// <summary>
		/// Deprecated: do not use.
		/// </summary>
		public bool m_bCalcDraw;

		/// <summary>
		/// If <see langword="true"/>, the drawing rectangle should be updated automatically.
		/// </summary>
		public bool m_bFixDraw;

		/// <summary>
		/// The current context.
		/// </summary>
		public LayoutFlag m_flags;

		/// <summary>Constructs a new instance of this class.
		/// </summary>
		public BarLayoutEventArgs(IAdornment adornment, /* DEPRECATED */ IAdornmentHost host, ref Rectangle r, IGraphicsEx gx, LayoutFlag flags)
		{
			this.m_adornment = adornment;
			this.m_host = host;
			// Rectangle is a struct, so all three fields start as independent copies of r. Later
			// changes to m_rect do not reach the caller's r.
			this.m_rectDraw = r;
			this.m_rect = r;
			this.m_rectFull = r;
			this.m_gx = gx;
			// FixDraw lets the adornment recalculate by default. The flag must be cleared to make
			// FixDraw only take the snapshot.
			this.m_bFixDraw = true;
			this.m_bCalcDraw = true;
			this.m_flags = flags;
		}

		/// <summary>Snapshots the drawing rectangle and, only if <see cref="m_bFixDraw"/> is <see langword="true"/>,
		/// lets the adornment recalculate its layout.
		/// </summary>
		public void FixDraw()
		{
			// The snapshot is taken before the recalculation, so m_rectDraw keeps the rectangle as
			// it was. m_rect itself may be changed by the adornment through ref.
			m_rectDraw = m_rect;
			m_bCalcDraw = false;
			// With no adornment, or with m_bFixDraw cleared, only the snapshot is taken.
			if ((this.m_adornment != null) && (this.m_bFixDraw))
			{
				// A local copy goes in as the second ref argument, so anything the adornment
				// writes to it is discarded.
				Rectangle rect = this.m_rect;
				this.m_adornment.RecalcLayout(AdornmentItem.Null, ref this.m_rect, ref rect, 1);
			}
		}
	}
}
