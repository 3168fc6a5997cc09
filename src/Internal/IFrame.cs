/*
 * Declares the frame a control paints through: border and background adornments, inside and
 * outside rectangles, margins, a title, and the docked bars laid out around the client. Painting
 * goes through Paint, through BeginPaint and EndPaint around drawing, or to another graphics
 * object or a metafile. Mouse messages are routed to the bar found at a point. The frame is
 * IDisposable, so its owner must dispose it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DravoTec.WinForms.Adornments.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// the drawing area of the control: border, background and the bars docked around the client
	public interface IFrame : IDisposable
	{
		IAdornment Border { get; set; }

		IAdornment Background { get; set; }

		IFrameAmbient Ambient { get; }

		bool FullBorder { get; }

		bool HasSize { get; set; }

		int IgnoreLayout { get; set; }

		Point Origin { get; }

		Rectangle InsideRectangle { get; }

		Rectangle OutsideRectangle { get; set; }

		AreaMargins Margins { get; }

		Title Title { get; set; }

		IEnumerable<IDockableBar> Bars { get; }

		PaintBar Paint(IGraphicsEx g, ref Rectangle r, PaintBar paintBar, Rectangle rDirty);

		/// <summary>
		/// BeginPaint puts out the file flag that EndPaint takes, so a caller keeps it between the
		/// two calls.
		/// </summary>
		void BeginPaint(IGraphicsEx gx, ref Rectangle rDirty, PaintBar paintBar, out LayoutFlag file, out LayoutFlag interactive);

		void EndPaint(IGraphicsEx gx, LayoutFlag file);

		void RecalcLayout(IGraphicsEx g, LayoutFlag layoutFlags);

		void AddBar(IDockableBar bar, bool keepTopZOrder);

		void RemoveBar(IDockableBar bar);

		void RemoveAll(bool skipLayout);

		void SendBarEvent(BarEvent barEvent, object param);

		void PaintToGraphics(IGraphicsEx g, ref Rectangle r, PaintBar paintBar);

		void PaintToMetafile(Metafile image, Size imageSize);

		/// <summary>
		/// The bar's rectangle comes back through r along with the mouse interface of the bar under
		/// the point.
		/// </summary>
		IDockableBarMouse GetBarFromPoint(Point pt, out Rectangle r);

		void SetClientMouse(IDockableBarMouse mouse);

		void DispatchMouseMessage(DockableBarMouseMessage message, MouseEventArgs arguments);
	}
}
