/*
 * Works out where a docked bar sits in its frame and how much room it takes. RecalcLayoutCore
 * reads pending bits in features (Option1 dock change, Option3 adornment relayout, Option2 margin
 * update, Option6 best-size query). It then cuts the bar's strip off args.m_rect from the docked
 * edge and stores the bar and client rectangles in args, barBounds and contentRectangle.
 * UpdateBarState and RecalcFrameLayout set those bits before a pass. ApplyAdornmentLayout turns
 * the adornment's rectangles into outerMargins, anchorX and the InternalLine flag. Option1,
 * Option3 and Option6 are cleared once handled, so each request runs once.
 */
using System;
using System.Drawing;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Adornments.Internal;

namespace DravoTec.WinForms
{
	public abstract partial class DockableBar
	{
		protected internal BarFlags Flags
		{
			get{return barFlags;}
			set{barFlags = value;}
		}

		/// <summary>
		/// Pending-work bits that RecalcLayoutCore reads and clears; setting this replaces all of
		/// them at once.
		/// </summary>
		internal ScaleOptions State
		{
			get{return features;}
			set{features = value;}
		}

		private void ApplyAdornmentLayout(IAdornment adornment)
		{
			Rectangle rectTop, rectBottom;

			// Option3 is cleared first, so one request causes one adornment relayout whichever
			// branch follows.
			features &= ~ScaleOptions.Option3;

			if (adornment == null)
			{
				outerMargins = new AreaMargins(0, 0, 0, 0);
				barFlags &= ~BarFlags.InternalLine;
			}
			else
			{
				rectTop = new Rectangle(0,0,0,0);
				rectBottom = rectTop;

				// With no dock border both rectangles stay empty, so the outer margins and anchorX
				// all end up zero. Compact painting asks the adornment only for its Left item.
				if (dockBorder != DockBorder.None)
				{
					if ((barFlags & BarFlags.CompactPaint) != 0)
						adornment.RecalcLayout(AdornmentItem.Left, ref rectTop, ref rectBottom, (int)dockArea);
					else
						adornment.RecalcLayout(AdornmentItem.All, ref rectTop, ref rectBottom, (int)dockArea);
				}

				if ((adornment.Flags & (AdornmentFlags.DrawBorder)) == 0)
				{
					barFlags &= ~BarFlags.InternalLine;
				}
				else
				{
					barFlags |= BarFlags.InternalLine;
				}

				// rectTop comes back as insets: X and Y give left and top, and Width and Height
				// are negative, so negating recovers right and bottom. For example (2, 3, -7, -9)
				// gives margins 2, 3, 5, 6.
				outerMargins.Left = rectTop.X;
				outerMargins.Top = rectTop.Y;
				outerMargins.Right = -rectTop.Width - rectTop.X;
				outerMargins.Bottom = -rectTop.Height - rectTop.Y;

				// anchorX is rectBottom's extent across the docked direction, negated;
				// RecalcLayoutCore shrinks the background strip by extent minus anchorX.
				if (IsVertical)
				{
					anchorX = -rectBottom.Width;
				}
				else if (IsHorizontal)
				{
					anchorX = -rectBottom.Height;
				}
			}
		}

		/// <summary>
		/// Outer margins come off first, then inner ones; pass false to remove only the inner
		/// margins.
		/// </summary>
		internal void DeflateMargins(ref Rectangle rc, bool bUseOuterMargins)
		{
			if (bUseOuterMargins)
			{
				outerMargins.Deflate(ref rc);
			}

			innerMargins.Deflate(ref rc);
		}

		private void UpdateBarState()
		{
			// Compact painting needs a non-internal dock border plus Compact or PlotAreaOnly; it
			// narrows the adornment request in ApplyAdornmentLayout.
			if (dockBorder != DockBorder.Internal &&
				(barFlags & (BarFlags.Compact | BarFlags.PlotAreaOnly)) != 0)
			{
				barFlags |= BarFlags.CompactPaint;
			}
			else
			{
				barFlags &= ~BarFlags.CompactPaint;
			}

			// Marks the adornment relayout, and the best-size query when auto-sizing, for the next
			// RecalcLayoutCore pass.
			features |= ScaleOptions.Option3;

			if (autoSize)
			{
				features |= ScaleOptions.Option6;
			}
		}

		/// <summary>
		/// Do BarLayout processing.
		/// </summary>
		protected virtual bool RecalcLayoutCore(BarLayoutEventArgs args, Size size)
		{
			bool bIsHorizontal = IsHorizontal;
			bool bIsVertical = IsVertical;
			bool bAutoSize = autoSize;
			bool bSendChg;
			int w = 0;

			// A pending dock change is sent once; a nonzero reply is the bar's extent and
			// overrides both fixed and auto sizing below.
			if ((features & ScaleOptions.Option1) != 0)
			{
				features &= ~ScaleOptions.Option1;
				w = OnBarEvent(BarEvent.ChangeDock, null);
			}

			// Without auto size a horizontal bar takes fixedHeight and a vertical one dragOffset;
			// a zero value switches to auto sizing for this pass only.
			if (!autoSize && w == 0)
			{
				if (bIsHorizontal)
				{
					if (fixedHeight != 0)
						size.Height = fixedHeight;
					else
						bAutoSize = true;
				}
				else if (bIsVertical)
				{
					if (dragOffset != 0)
						size.Width = dragOffset;
					else
						bAutoSize = true;
				}
			}

			if (args.m_bCalcDraw && dockBorder != DockBorder.Internal)
				args.FixDraw();

			// These are the margins before any relayout, and a fixed extent counts as including
			// them. With fixedHeight 30 and margins 4 the content is 26; if the margins become 6,
			// the final else branch adds them back for 32.
			Size sizeMargins = GetMarginsSize();

			if (bIsHorizontal)
			{
				size.Width = args.m_rect.Width;
				if (w != 0)
					size.Height = w;
				else if (!bAutoSize)
					size.Height -= sizeMargins.Height;
			}
			else if (bIsVertical)
			{
				size.Height = args.m_rect.Height;
				if (w != 0)
					size.Width = w;
				else if (!bAutoSize)
					size.Width -= sizeMargins.Width;
			}

			IAdornment adornment = args.m_adornment;

			if ((args.m_flags & LayoutFlag.FullLayout) != 0)
				features |= ScaleOptions.Option3;

			if (bAutoSize)
				features |= ScaleOptions.Option6;

			if ((features & ScaleOptions.Option3) != 0)
				ApplyAdornmentLayout(adornment);

			if ((features & ScaleOptions.Option2) != 0)
				UpdateMargins(args.m_gx);

			sizeMargins = GetMarginsSize();
			bSendChg = false;

			// Best-size query: the content area on offer is the strip minus frame plot margins and
			// bar margins. The handler may change bestsize.size. Its width is then held at
			// minWidth or more and padded with margins and the external gap in physical units.
			if ((features & ScaleOptions.Option6) != 0)
			{
				features &= ~ScaleOptions.Option6;

				BarBestSize bestsize = new BarBestSize();
				bestsize.rTotal = args.m_rect;

				Size sizeLeft = new Size(0,0);
				Size sizeRight = new Size(0,0);

				if ((barFlags & BarFlags.PlotAreaOnly) != 0 && frameAmbient != null)
					frameAmbient.GetMargins(args.m_gx, ref sizeLeft, ref sizeRight);

				bestsize.nCurrDockPos = bestsize.nDockPos = dockArea;

				if (bIsHorizontal)
					bestsize.size = new Size(size.Width - sizeLeft.Width - sizeRight.Width, size.Height);
				else if (bIsVertical)
					bestsize.size = new Size(size.Width, size.Height - sizeLeft.Height - sizeRight.Height);

				bestsize.size.Width -= sizeMargins.Width;
				bestsize.size.Height -= sizeMargins.Height;
				bestsize.sizeAvail = bestsize.size;
				bestsize.gx = args.m_gx;
				bestsize.printing = (args.m_flags & LayoutFlag.Print) != 0;

				OnBarEvent(BarEvent.BestSize, bestsize);  // return value ignored

				bestsize.size.Width = Math.Max(bestsize.size.Width, minWidth);

				int externalGap = ((IDisplayAmbient)frameAmbient).LogicalToPhysical(externalGapValue);

				if (bIsHorizontal)
					size.Height = bestsize.size.Height + sizeMargins.Height + externalGap;
				else if (bIsVertical)
					size.Width = bestsize.size.Width + sizeMargins.Width + externalGap;

				bSendChg = true;
			}
			else if (bAutoSize)
			{
				bSendChg = true;
			}
			else
			{
				if (bIsHorizontal)
					size.Height += sizeMargins.Height;
				else if (bIsVertical)
					size.Width += sizeMargins.Width;
			}

			// The requested size is kept for barBounds, while the placed size is clipped to the
			// space left.
			Size sizeRequested = size;
			size.Width = Math.Min(size.Width, args.m_rect.Width);
			size.Height = Math.Min(size.Height, args.m_rect.Height);
			args.m_rectLastBarClient.Size = size;

			int x = args.m_rect.X;
			int y = args.m_rect.Y;

			// The strip comes off the docked edge of args.m_rect. For m_rect (0,0,100,50) and
			// height 20, a top bar sits at y 0 and leaves (0,20,100,30); a bottom bar sits at y 30
			// and leaves (0,0,100,30).
			if (bIsHorizontal)
			{
				int extent = size.Height;
				int edge;

				if (dockArea == DockArea.Bottom)
				{
					y = args.m_rect.Bottom - extent;
					edge = args.m_rect.Y - args.m_rectBack.Y;
				}
				else
				{
					edge = args.m_rectBack.Bottom;
					args.m_rect.Y += extent;

					if (args.m_bCalcDraw)
					{
						if ((barFlags & BarFlags.InternalLine) != 0)
							args.m_rectBack.Y = args.m_rect.Y;
						else
							args.m_rectBack.Y += extent - anchorX;
					}
				}

				args.m_rect.Height -= extent;

				// When drawing is calculated the background rectangle is trimmed too: with an
				// internal line it stops at the bar edge, otherwise it shrinks by extent minus
				// anchorX.
				if (args.m_bCalcDraw)
				{
					if ((barFlags & BarFlags.InternalLine) != 0)
					{
						if (dockArea != DockArea.Bottom)
							args.m_rectBack.Height = edge - args.m_rectBack.Y;
						else
							args.m_rectBack.Height = args.m_rect.Height + edge;
					}
					else
					{
						args.m_rectBack.Height -= extent - anchorX;
					}
				}
			}
			else if (bIsVertical)
			{
				// Mirrors the horizontal case, using width and the Left and Right edges.
				int extent = size.Width;
				int edge;

				if (dockArea == DockArea.Right)
				{
					x = args.m_rect.Right - extent;
					edge = args.m_rect.X - args.m_rectBack.X;
				}
				else
				{
					edge = args.m_rectBack.Right;
					args.m_rect.X += extent;

					if (args.m_bCalcDraw)
					{
						if ((barFlags & BarFlags.InternalLine) != 0)
							args.m_rectBack.X = args.m_rect.X;
						else
							args.m_rectBack.X += extent - anchorX;
					}
				}

				args.m_rect.Width -= extent;

				if (args.m_bCalcDraw)
				{
					if ((barFlags & BarFlags.InternalLine) != 0)
					{
						if (dockArea == DockArea.Left)
							args.m_rectBack.Width = edge - args.m_rectBack.X;
						else
							args.m_rectBack.Width = args.m_rect.Width + edge;
					}
					else
					{
						args.m_rectBack.Width -= extent - anchorX;
					}
				}
			}

			int clientX = x;
			int clientY = y;

			// Only with an internal dock border do the outer margins lie inside the bar, so the
			// client rectangle is inset by them.
			if (dockBorder == DockBorder.Internal)
			{
				args.m_rectLastBarClient.Height -= outerMargins.Top + outerMargins.Bottom;
				args.m_rectLastBarClient.Width -= outerMargins.Left + outerMargins.Right;
				clientY += outerMargins.Top;
				clientX += outerMargins.Left;
			}

			args.m_rectLastBar.Location = new Point(x, y);
			args.m_rectLastBar.Size = size;
			args.m_rectLastBarClient.Location = new Point(clientX, clientY);

			barBounds.Location = args.m_rectLastBar.Location;
			barBounds.Size = sizeRequested;
			contentRectangle = args.m_rectLastBarClient;

			// True when the size came from auto sizing or from the best-size query.
			return bSendChg;
		}

		/// <summary>
		/// With autoSize on, a request for auto sizing marks both adornment relayout and best-size
		/// query; the frame is asked to relayout only when layoutDepth is zero.
		/// </summary>
		protected internal void RecalcFrameLayout(bool bNeedAutoSize)
		{
			if (bNeedAutoSize && autoSize)
			{
				features |= (ScaleOptions.Option3 | ScaleOptions.Option6);
			}

			if (frameAmbient != null && layoutDepth == 0)
			{
				((IDisplayAmbient)frameAmbient).RecalcLayout();
			}
		}
	}
}
