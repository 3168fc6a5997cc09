/*
 * Lays out and paints one framed drawing area: a border, a background, a list of docked bars and a
 * client area that reports through IFrameClient. LayoutWithinBounds takes an outer rectangle
 * through the border, the client's layout callbacks and each bar, then stores the resulting
 * rectangles and flags. Paint and the BeginPaint/DoPaint/EndPaint methods then draw from those
 * stored values, so painting shows whatever the last layout produced. Mouse messages are
 * hit-tested against the same stored rectangles, and the bar under the mouse keeps receiving
 * messages while the button is held.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Adornments.Internal;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;
using System.Windows.Forms;

namespace DravoTec.WinForms.Internal
{
    // a "frame": a drawing area inside the control
    // which uses the common border and background
    internal sealed partial class DockableFrame : IFrame, IDisposable      
    {
        IFrameClient m_client;
        IAdornmentHost m_host;
        /// <summary>
        /// Per side, the ExternalGap of the last visible bar docked on that side, rebuilt by
        /// computeMargins on each layout.
        /// </summary>
        AreaMargins m_margins;
        IAdornment m_border;
        IAdornment m_background;
        /// <summary>
        /// Rectangle the border is drawn on and the background is laid out from; starts as the
        /// outer bounds and may be replaced by a bar's draw rectangle during layout.
        /// </summary>
        Rectangle m_rOriginal;
        Rectangle m_rBackground;
        Point m_origin;
        /// <summary>
        /// Bit set: Option1 and Option6 come from the border's flags, Option2 backs FullBorder,
        /// Option3 backs HasSize and Option4 marks a full layout that is still pending.
        /// </summary>
        ViewOptions m_flags;
        Rectangle m_rInside;
        /// <summary>
        /// Any nonzero value makes LayoutWithinBounds return at once.
        /// </summary>
        int m_ignoreLayout;
        List<IDockableBar> m_bars;
        Rectangle m_rOutside;
        Title m_title;

        public DockableFrame(IFrameClient client)
        {
            m_client = client;
            // The cast yields null when the client does not also implement IAdornmentHost.
            m_host = client as IAdornmentHost;
            m_origin = new Point(0, 0);
            m_bars = new List<IDockableBar>();
        }

        public void Dispose()
        {
            ((IFrame)this).IgnoreLayout++;
            if(m_border != null)
            {
                ((IDisposable)m_border).Dispose();
                m_border = null;
            }
            if(m_background != null)
            {
                ((IDisposable)m_background).Dispose();
                m_background = null;
            }
        }

        #region IFrame Members
        IAdornment IFrame.Border
        {
            get
            {
                return m_border;
            }
            set
            {
                m_border = value;
                // The new border paints and lays out against the same host as the frame.
                if(m_border != null)
                {
                    m_border.Host = m_host;
                }
                // Border flags decide whether the background is recomputed (Option1) and whether
                // the border paints its own background (Option6), so they are refreshed before the
                // host lays out again.
                computeFlags(m_border);
                m_host.RecalcLayout(true);
            }
        }

        IAdornment IFrame.Background
        {
            get
            {
                return m_background;
            }
            set
            {
                m_background = value;
                if(m_background != null)
                {
                    m_background.Host = m_host;
                    // The background is laid out at once from the rectangle kept by the last
                    // layout, so it is correct before the next full layout.
                    m_background.RecalcLayout(AdornmentItem.Plot, 
                        ref m_rOriginal, ref m_rBackground, 0);
                }
            }
        }

        IFrameAmbient IFrame.Ambient
        {
            get { return m_client; }
        }

        bool IFrame.FullBorder
        {
            get 
            {
                // Set at the end of each layout when the border is drawn on m_rOriginal, either
                // because the border recomputes the background or because a bar supplied a draw
                // rectangle.
                return (m_flags & ViewOptions.Option2) != 0;
            }
        }

        bool IFrame.HasSize
        {
            // Until this is true, layout only records that a full layout is pending.
            set
            {
                if(value)
                    m_flags |= ViewOptions.Option3;
                else
                    m_flags &= ~ViewOptions.Option3;
            }
            get { return (m_flags & ViewOptions.Option3) != 0; }
        }

        // use an ignore layout counter to avoid recomputing layout of adornments
        int IFrame.IgnoreLayout
        {
            get { return m_ignoreLayout; }
            set { m_ignoreLayout = value;  }
        }

        Point IFrame.Origin
        {
            get { return m_origin; }
        }

        Rectangle IFrame.InsideRectangle
        {
            get { return m_rInside; }
        }

        Rectangle IFrame.OutsideRectangle
        {
            get { return m_rOutside; }
            set { m_rOutside = value;  }
        }

        AreaMargins IFrame.Margins
        {
            get { return m_margins; }
        }

        Title IFrame.Title
        {
            get { return m_title; }
            set { m_title = value; }
        }

        IEnumerable<IDockableBar> IFrame.Bars
        {
            get { return m_bars; }
        }
        #endregion

        public IAdornment GetAdornmentInfo(ref AdornmentInfo ai)
        {
            // The client fills the info; the returned border is the current one, never the default
            // border that layout or paint may substitute.
            m_client.GetAdornmentInfo(ref ai);
            return m_border;
        }

        // external entry point for layout
        public void RecalcLayout(IGraphicsEx g, LayoutFlag layoutFlags)
        {
            // Goes through the last OutsideRectangle set by the owner and works on a copy, so the
            // stored rectangle is not changed by the border.
            Rectangle r = ((IFrame)this).OutsideRectangle;
            LayoutWithinBounds(g, layoutFlags, ref r);
        }

        internal void LayoutWithinBounds(
            IGraphicsEx g, 
            LayoutFlag layoutFlags,
            ref Rectangle rOutside)
        {
            IAdornment border;
            AreaMargins m;

            bool bComputeBack;
            bool bUseBack;

            BarLayoutEventArgs e;
            Rectangle rBack;

            if(m_ignoreLayout != 0)
                return;

            border = m_border;

            // without a size, only remember that a full layout is pending
            if(!((IFrame)this).HasSize)
            {
                // Option4 keeps the request, and the next layout that runs with a size performs
                // the full pass even without the FullLayout flag.
                if((layoutFlags & LayoutFlag.FullLayout) != 0)
                    m_flags |= ViewOptions.Option4;
                return;
            }

            // An empty outer rectangle leaves all stored rectangles from the previous layout
            // unchanged.
            if(rOutside.Width == 0 || rOutside.Height == 0)
                return;

            // use the standard border
            if((layoutFlags & LayoutFlag.BuiltinBorder) != 0)
            {
                // The default border replaces the current one only for this pass, and forcing
                // FullLayout makes its flags drive the rest of the layout.
                border = CreateDefaultBorder();
                layoutFlags |= LayoutFlag.FullLayout;
            }

            if((layoutFlags & LayoutFlag.FullLayout) != 0 || (m_flags & ViewOptions.Option4) != 0)
            {
                m_flags &= ~ViewOptions.Option4;
                // Runs on the border actually used in this pass, so a default border also sets
                // Option1 and Option6 here.
                computeFlags(border);
            }

            // Margins from the previous layout are kept to find out below whether the bars changed
            // them.
            m = m_margins;
            computeMargins();

            // bComputeBack stays fixed for the pass, while bUseBack may still become true once a
            // bar or the draw fix supplies the rectangle the border is drawn on.
            bUseBack = bComputeBack = (m_flags & ViewOptions.Option1) != 0;

            m_rOriginal = rOutside;
            m_rBackground = rOutside;

            if(border != null)
            {
                // rOutside is passed by reference, so the rectangle the border leaves becomes the
                // caller's rectangle and the start of the client area.
                border.RecalcLayout(AdornmentItem.None, ref rOutside, ref m_rBackground, 0);
            }

            e = new BarLayoutEventArgs(border, m_host, ref rOutside, g, layoutFlags);
            e.m_rectBack = m_rBackground;

            // When the border recomputes the background itself, the event args are told not to fix
            // the draw rectangle.
            if(bComputeBack)
                e.m_bFixDraw = false;

            // margins have changed
            if(!m_margins.Equals(m))
                m_client.LayoutClient(e, LayoutClientState.PreLayout);

            if((layoutFlags & LayoutFlag.NoVisible) == 0)
                m_client.LayoutClient(e, LayoutClientState.Layout);

            // layout each bar
            if((layoutFlags & LayoutFlag.IgnoreBars) == 0)
            {
                foreach(IDockableBar bar in m_bars)
                {
                    if(bar == null)
                        continue;

                    if(!bar.Visible)
                        continue;

                    if(!bar.PaintTest(layoutFlags))
                        continue;

                    bar.RecalcLayout(e);

                    // Only the first bar after which the args report no pending draw calculation
                    // supplies m_rOriginal; later bars do not replace it.
                    if(bUseBack || e.m_bCalcDraw)
                        continue;

                    bUseBack = true;
                    m_rOriginal = e.m_rectDraw;
                }
            }

            // When no bar settled the draw rectangle, the pending calculation is finished here and
            // that rectangle is used for the border.
            if(!bComputeBack && e.m_bCalcDraw)
            {
                e.FixDraw();
                bUseBack = true;
                m_rOriginal = e.m_rectDraw;
            }

            // Print-like layouts with no draw rectangle from any source take the client rectangle
            // as the border area and let the border lay it out once more with mode 1.
            if((layoutFlags & LayoutFlag.PrintLike) != 0 && !bComputeBack && !bUseBack)
            {
                rBack = e.m_rect;
                m_rOriginal = e.m_rect;
                if(border != null)
                {
                    border.RecalcLayout(AdornmentItem.None, ref e.m_rect, ref rBack, 1);
                }
            }

            // The result becomes FullBorder, which Paint reads to decide whether to draw the
            // border on m_rOriginal.
            if(bUseBack)
                m_flags |= ViewOptions.Option2;
            else
                m_flags &= ~ViewOptions.Option2;

            // compute background rectangle = area on which backgrounds will be drawn
            if(m_background != null)
            {
                // The background is laid out from the final m_rOriginal, so it covers the same
                // area the border is drawn on.
                m_background.RecalcLayout(AdornmentItem.Plot, ref m_rOriginal, ref m_rBackground, 0);
            }

            // origin is client rectangle
            m_origin = e.m_rect.Location;

            // With NoVisible the client gets LayoutPaint instead of PostLayout; NoVisible also
            // skipped the Layout call above.
            m_client.LayoutClient(e, (layoutFlags & LayoutFlag.NoVisible) != 0 ?
                LayoutClientState.LayoutPaint : LayoutClientState.PostLayout);

            // record client rectangle
            m_rInside = e.m_rect;
            // the bar under the mouse keeps it where it is laid out now, so it is told when the mouse leaves
            IDockableBar lastBar = m_lastMouseBar as IDockableBar;
            // The remembered hover rectangle follows the new layout: the client area gets the new
            // inside rectangle, and a bar that was removed or hidden gets an empty one, so the
            // next mouse message moves on from it.
            if(m_lastMouseBar == m_clientMouse)
                m_lastMouseRect = m_rInside;
            else if(lastBar != null)
                m_lastMouseRect = m_bars.Contains(lastBar) && lastBar.Visible ? lastBar.ClientRectangle : Rectangle.Empty;
        }

        public PaintBar Paint(IGraphicsEx g, ref Rectangle r, PaintBar paintBar,
            Rectangle rDirty)
        {
            PaintInfo paint;
            bool bComputeBack;
            IAdornment border;
            Rectangle rBox;
            PaintBar paintBarOut;
            bool bDirty;

            paint = new PaintInfo();
            paint.gx = g;
            paint.rMain = m_rInside;

            // Starts from the flag set by the last layout, but may be forced on below when the
            // default border is substituted.
            bComputeBack = (m_flags & ViewOptions.Option1) != 0;

            border = m_border;

            // use the standard border when the current border does not take care of it
            if((paintBar & PaintBar.NoBackgrounds) == 0
                && (paintBar & (PaintBar.Print | PaintBar.OnlyEdge)) != 0
                && border != null
                && (border.Flags & AdornmentFlags.NoBars) == 0)
            {
                // Printing or edge-only painting with a border that does not carry NoBars swaps in
                // a fresh default border, matching the BuiltinBorder case in BeginPaint.
                border = CreateDefaultBorder();
                bComputeBack = true;
            }

            if((paintBar & PaintBar.NoPaint) != 0)
                paintBar |= PaintBar.FillOutside;

            paintBarOut = paintBar;
            paint.adornment = border;

            // Query client for internal background color 
            m_client.GetAdornmentInfo(ref paint.adornmentInfo);

            Color clrAdornmentBack = paint.adornmentInfo.clrBack;
            IAdornment bu = paint.adornmentInfo.adornmentBack;
            // save background for this client
            paint.adornmentBack = bu;

            // r becomes the border rectangle only in this case; otherwise it keeps the value the
            // caller passed in, and that value is drawn and given to the bars.
            if((m_flags & ViewOptions.Option2) != 0 || (paintBar & PaintBar.Bars) != 0)
            {
                r = m_rOriginal;
                if(border is IBorderAdornmentPainter)
                {
                    ((IBorderAdornmentPainter)border).FillOutsideMargin(paint.gx, paint, r);
                }
            }

            // NoPaint is the background pass: it draws the background inside the border before the
            // border itself.
            if((paintBar & PaintBar.NoPaint) != 0)
            {
                paintBarOut &= ~PaintBar.FillOutside;
                paint.paintBar = paintBar | PaintBar.NoParts;

                if(((IFrame)this).Title != null)
                    SetTitleBorderMode(true);

                paint.gx.ExtraClass = "Border";

                if(border != null)
                {
                    // With Option6 set the border paints its own background, so this pass is
                    // skipped for it.
                    if(bComputeBack && (m_flags & ViewOptions.Option6) == 0)
                    {
                        // compute inside boundaries of the external border
                        paint.adornmentInfo.rBack = r;
                        rBox = r;
                        // Mode 1 lays out the border's inner area into rBack, so the background
                        // starts at the inside of the border; for example, r at (0,0,200,100) with
                        // a 2-pixel border would give rBack at (2,2,196,96).
                        border.RecalcLayout(AdornmentItem.None, ref rBox, ref paint.adornmentInfo.rBack, 1);

                        if(border is IBorderAdornmentPainter)
                        {
                            ((IBorderAdornmentPainter)border).GetClippingPath(paint.gx, AdornmentItem.None, ref paint, r);
                        }

                        paint.adornmentInfo.ptOffset = paint.adornmentInfo.rBack.Location;
                        paint.paintBar |= PaintBar.UseIABack | PaintBar.UsePenIBack;
                        AdornmentUtils.PaintBackground(ref paint, ref m_rBackground, m_background, clrAdornmentBack);
                        // UsePenIBack and Fixed are cleared so they do not reach the border and
                        // bar painting below, while UseIABack stays set.
                        paint.paintBar &= ~(PaintBar.UsePenIBack | PaintBar.Fixed);

                        // reset
                        paint.clippingPath = null;
                    }
                }
                else
                {
                    // Without a border the background fills m_rBackground directly.
                    AdornmentUtils.PaintBackground(ref paint, ref m_rBackground, m_background, clrAdornmentBack);
                }

                paint.gx.ExtraClass = null;
            }

            if((m_flags & ViewOptions.Option2) != 0 || (paintBar & PaintBar.Bars) != 0)
            {
                paint.adornmentInfo.clrBack = clrAdornmentBack;
                // bNoBack tells the border not to fill behind itself when the background pass
                // above already did.
                paint.adornmentInfo.bNoBack = bComputeBack;
                if(bComputeBack)
                    paint.adornmentInfo.adornmentBack = bu;

                paint.adornmentInfo.dockBorder = DockBorder.None;
                r = m_rOriginal;

                if(border != null)
                {
                    paint.gx.CurrentObject = border;
                    border.Draw(AdornmentItem.None, paint.gx, ref r, ref paint.adornmentInfo, ref paint);
                    paint.gx.CurrentObject = null;
                    // The current object is cleared and released right after drawing, so later
                    // painting is not tied to the border.
                    paint.gx.ReleaseObject();
                }
            }

            if(((IFrame)this).Title != null)
                SetTitleBorderMode(false);

            paint.paintBar = paintBar | PaintBar.NoParts | PaintBar.NoBackgrounds;
            if(bComputeBack)
                paint.paintBar |= PaintBar.UseIABack;

            // paint the bars
            paint.r = r;
            // A non-empty dirty rectangle equal to r counts as a full repaint; an empty one also
            // means a full repaint.
            bDirty = rDirty.IsEmpty ? false : rDirty != paint.r;
            paintBars(paintBar, ref paint, bDirty, ref rDirty);

            // we have painted the background: now we can use the real layout
            r = m_rInside;

            // The client paints only when Bars is requested and, for a partial repaint, only if
            // its area is dirty.
            if((paintBar & PaintBar.Bars) != 0 && (!bDirty || rDirty.IntersectsWith(m_rInside)))
                m_client.PaintClient(paintBarOut, g, ref m_rInside);

            return paintBarOut;
        }

        // paint the visible bars, only those in the dirty area when asked to
        private void paintBars(PaintBar paintBar, ref PaintInfo paint,
            bool bDirty, ref Rectangle rDirty)
        {
            // OnlyClient skips all bars but leaves client painting to the caller.
            if((paintBar & PaintBar.OnlyClient) != 0)
                return;

            foreach(IDockableBar bar in m_bars)
            {
                if(bar == null)
                    continue;

                if(!bar.Visible)
                    continue;

                if(!bar.PaintTest(paintBar))
                    continue;

                // For a partial repaint, a bar whose rectangle lies outside the dirty area is not
                // painted.
                if(bDirty && !rDirty.IntersectsWith(bar.ClientRectangle))
                    continue;

                bar.Paint(paint.paintBar, ref paint);
            }
        }
        
        // callback from the bar in order to update the drawing 
        public void SendBarEvent(BarEvent be, object obj)
        {
            // Each entry of the list gets the event in list order; entries that are not bars are
            // skipped.
            foreach(object child in m_bars)
            {
                // send first
                IDockableBar b = child as IDockableBar;
                if(b != null)
                    ((IDockableBar)b).BarEvent(be, obj);
            }
        }

        // add a bar to the list, according to its Z order
        public void AddBar(IDockableBar bar, bool bKeepTopZOrder)
        {
            int iBar;

            // A bar already in the list is ignored, so it is neither moved nor given its ambient
            // again.
            if(m_bars.Contains(bar))
                return;

            // The ambient is set before insertion, so the bar can read it when AddToFrame runs.
            AmbientUtils.SetFrameAmbient(bar, m_client);

            // Z ORDER SUPPORT
            iBar = AddBar(bar);
            // -1 means the bar has no Z order and is appended after all others.
            if(iBar == -1)
                m_bars.Add(bar);
            else
                m_bars.Insert(iBar, bar);
            
            bar.AddToFrame(this);
        }

        // remove the given bar from bar lists
        public void RemoveBar(IDockableBar bar)
        {
            m_bars.Remove(bar);

            // Layout runs with no graphics object so the remaining bars and margins are rebuilt at
            // once.
            RecalcLayout((IGraphicsEx)null, LayoutFlag.FullLayout);
        }

        // remove all bars from bar lists
        public void RemoveAll(bool bSkipLayout)
        {
            m_bars.Clear();

            if(!bSkipLayout)
            {
                RecalcLayout((IGraphicsEx)null, LayoutFlag.FullLayout);
            }
        }

        // paint bars at the edge
        public void PaintDockedBars(Rectangle rNormal, PaintBar paintBar,
            ref PaintInfo p
            )
        {
            DockArea da;
            
            foreach(IDockableBar dockableBar in ((IFrame)this).Bars)
            {
                if(!dockableBar.Visible)
                    continue;

                if(!dockableBar.PaintTest(PaintBar.OnlyEdge))
                    continue;

                // Each bar starts from the space the earlier bars have left in rNormal, so bars
                // nest inward in list order.
                p.r = rNormal;

                da = dockableBar.Dock;

                switch(da)
                {
                    case DockArea.Left:
                        p.r.Width = dockableBar.Width;
                        break;
                    case DockArea.Right:
                        // A right bar keeps its width and is pinned to the right edge; for
                        // example, rNormal X=0, Width=300 with a 20-wide bar gives X=280.
                        p.r.X = rNormal.Right - dockableBar.Width;
                        p.r.Width = dockableBar.Width;
                        break;
                    case DockArea.Top:
                        p.r.Height = dockableBar.Height;
                        break;
                    case DockArea.Bottom:
                        p.r.Y = rNormal.Bottom - dockableBar.Height;
                        p.r.Height = dockableBar.Height;
                        break;
                }

                // Dock areas other than the four sides leave the whole remaining rectangle to the
                // bar.
                p.rClient = p.r;
                dockableBar.Paint(paintBar, ref p);

                // The remaining rectangle shrinks so the next bar is placed inside this one.
                AdjustRect(dockableBar, ref rNormal);
            }
        }
        
        // adjust rectangle to paint
        private static void AdjustRect(IDockableBar bar, ref Rectangle rAdjust)
        {
            int iThickness;
            DockArea da;

            da = bar.Dock;

            if(AdornmentUtils.IsHorizontal(da))
            {
                iThickness = bar.Height;
                if(da == DockArea.Top)
                {
                    // For example, a 20-high top bar turns Y=0, Height=100 into Y=20, Height=80; a
                    // bottom bar only reduces the height.
                    rAdjust.Y += iThickness;
                }
                rAdjust.Height -= iThickness;
            }
            else if(AdornmentUtils.IsVertical(da))
            {
                iThickness = bar.Width;
                if(da == DockArea.Left)
                {
                    rAdjust.X += iThickness;
                }
                rAdjust.Width -= iThickness;
            }
        }

        // prepare a background
        public void BeginPaint(IGraphicsEx gx, ref Rectangle rDirty, PaintBar paintBar,
            out LayoutFlag file, out LayoutFlag interactive)
        {
            // file drives the layout done here, while interactive is only returned to the caller;
            // both include NoVisible, so the client gets LayoutPaint instead of PostLayout.
            file = LayoutFlag.NoVisible | LayoutFlag.ClientImage | LayoutFlag.PrintLike;
            interactive = LayoutFlag.NoVisible | LayoutFlag.Interactive;

            if((paintBar & PaintBar.Print) != 0)
                file |= LayoutFlag.Print;

            if((paintBar & PaintBar.Interactive) != 0)
                file |= LayoutFlag.Interactive;

            if((paintBar & PaintBar.NoBackgrounds) == 0
                && (paintBar & (PaintBar.Print | PaintBar.OnlyEdge)) != 0)
            {
                // Same test as in Paint, so layout and painting both substitute the default border
                // in the same cases.
                if(m_border != null && (m_border.Flags & AdornmentFlags.NoBars) == 0)
                    file |= LayoutFlag.BuiltinBorder;

                interactive |= LayoutFlag.FullLayout;
            }

            // A copy is laid out, so the caller's dirty rectangle is not changed by the border.
            Rectangle r = rDirty;
            LayoutWithinBounds(gx, file, ref r);

            // inform client of the current file layout
            BarLayoutEventArgs e = new BarLayoutEventArgs(m_border, m_host, ref m_rInside, gx, file);
            // The client sees the inside rectangle produced by the layout just done.
            m_client.LayoutClient(e, LayoutClientState.PreLayoutPaint);
        }

        // do the file painting
        public void DoPaint(IGraphicsEx gx, ref Rectangle rDirty, PaintBar paintBar,
            LayoutFlag file)
        {
            PaintBar paintBarOut;

            // An empty dirty rectangle paints every bar, and Fixed and Bars make Paint draw the
            // border and call PaintClient itself.
            paintBarOut = Paint(gx, ref rDirty, 
                paintBar | PaintBar.Fixed | PaintBar.Bars, Rectangle.Empty);

            // The client is painted again after Paint returns, using the returned flags.
            m_client.PaintClient(paintBarOut, gx, ref m_rInside);
        }

        public void EndPaint(IGraphicsEx gx, LayoutFlag file)
        {
            // Lays out again with the given flags, rebuilding the stored rectangles and flags from
            // OutsideRectangle.
            RecalcLayout(gx, file);
        }

        // maintains a default border adornment
        internal IAdornment CreateDefaultBorder()
        {
            IAdornment border;
            // A new SimpleBorder is created on every call and not kept by the frame.
            border = new SimpleBorder();
            border.Host = m_host;
            return border;
        }

        // evaluate external margins
        void computeMargins()
        {
            int iGap;

            // The margins are rebuilt from zero, so a side with no visible bar ends with margin 0.
            m_margins.Bottom = m_margins.Right = m_margins.Top = m_margins.Left = 0;
            foreach(IDockableBar bar in m_bars)
            {
                if(bar == null)
                    continue;

                if(!bar.Visible)
                    continue;

                DockArea dock = bar.Dock;
                iGap = bar.ExternalGap;
                if(dock == DockArea.Left)
                {
                    // Assignment rather than sum: with two left bars of gaps 3 and 5 in that
                    // order, the left margin is 5.
                    m_margins.Left = iGap;
                }
                else if(dock == DockArea.Right)
                {
                    m_margins.Right = iGap;
                }
                else if(dock == DockArea.Top)
                {
                    m_margins.Top = iGap;
                }
                else if(dock == DockArea.Bottom)
                {
                    m_margins.Bottom = iGap;
                }
            }
        }      

        // evaluate flags from the border
        void computeFlags(IAdornment border)
        {
            AdornmentFlags f;  

            // Both flags are cleared first, so a null border leaves neither set.
            m_flags &= ~(ViewOptions.Option1 | ViewOptions.Option6);
            if(border == null)
                return;

            f = border.Flags;
            if((f & AdornmentFlags.NeedsBackgroundRecalc) != 0)
            {
                m_flags |= ViewOptions.Option1;
            }
            if((f & AdornmentFlags.Border) != 0)
            {
                m_flags |= ViewOptions.Option6;
            }
        }

        // evaluate Z order position (should be inserted at this position)
        int AddBar(IDockableBar bar)
        {
            int iCounter, iNewZ;

            iNewZ = bar.ZOrder;
            // Z order 0 means no position and gives -1 to the caller.
            if(iNewZ == 0)
                return -1;

            iCounter = 0;
            foreach(IDockableBar childrenBar in m_bars)
            {
                // A null entry ends the scan, so the bar is placed before it.
                if(childrenBar == null)
                    break;

                // The bar goes after every bar with an equal or lower Z order; with orders 1, 3
                // and 5 a new order 4 gets index 2, between 3 and 5.
                if(childrenBar.ZOrder > iNewZ)
                    break;

                iCounter++;
            }

            return iCounter;
        }

		// prepare a full image
		public Bitmap PaintToBitmap(Size imageSize, PaintBar paintBar)
		{
			Rectangle r;
			Bitmap bitmap;
			IGraphicsEx g;

			r = new Rectangle(0, 0, imageSize.Width, imageSize.Height);

			bitmap = new Bitmap(imageSize.Width, imageSize.Height);
			// The bitmap has the requested size and is returned to the caller, which owns it.
			g = GraphicsEx.FromImage(bitmap, false);
			PaintToGraphics(g, ref r, paintBar);

			return bitmap;
		}

		// prepare full image
		public void PaintToMetafile(Metafile image, Size imageSize)
		{
			GraphicsEx g;
			Rectangle r;

			g = GraphicsEx.FromImage(image, false);
			r = new Rectangle(0, 0, imageSize.Width, imageSize.Height);

			// The area is cleared to transparent, one pixel larger than the image on each axis,
			// before the frame is painted over it.
			g.PaintRectangle(Brushes.Transparent, null, 0, 0, imageSize.Width + 1, imageSize.Height + 1);
			PaintToGraphics(g, ref r,
				PaintBar.NoPaint | PaintBar.NoBackgrounds | PaintBar.NotInteractive | PaintBar.OnlyEdge);
			g.Dispose();
		}

        #region IFrame Members

        public IDockableBarMouse GetBarFromPoint(Point pt, out Rectangle r)
        {
            // the client area has its own mouse handler
            if(m_rInside.Contains(pt))
            {
                r = m_rInside;
                return m_clientMouse;
            }

            // The first visible bar in list order that handles the mouse and contains the point
            // wins.
            foreach(IDockableBar bar in ((IFrame)this).Bars)
            {
                // only those visible
                if(!bar.Visible)
                    continue;

                IDockableBarMouse mouseBar = bar as IDockableBarMouse;
                if(mouseBar == null)
                    continue;

                Rectangle rBar = bar.ClientRectangle;
                if(rBar.Contains(pt))
                {
                    r = rBar;
                    return mouseBar;
                }
            }

            r = Rectangle.Empty;
            return null;
        }

        bool m_mouseDown = false;
        Rectangle m_lastMouseRect = Rectangle.Empty;
        IDockableBarMouse m_lastMouseBar = null;
        IDockableBarMouse m_clientMouse = null;

        public void SetClientMouse(IDockableBarMouse mouse)
        {
            m_clientMouse = mouse;
        }

        public void DispatchMouseMessage(DockableBarMouseMessage message,
            MouseEventArgs arguments)
        {
            if(message == DockableBarMouseMessage.MouseLeave)
            {
                // Leaving the control ends hover on the current target; the button state is not
                // reset here.
                if(m_lastMouseBar != null)
                {
                    m_lastMouseBar.OnMouseLeave();
                    m_lastMouseBar = null;
                }
                return;
            }

            if(message == DockableBarMouseMessage.MouseDown)
                m_mouseDown = true;

            // while the button is down, the bar keeps the mouse; a press reaches it only inside its rectangle
            if(m_lastMouseBar != null)
            {
                // While the button is held, every message except a new press stays with the
                // current target, even outside its rectangle; for example, dragging out of a bar
                // keeps sending MouseMove to it until MouseUp.
                if((m_mouseDown && message != DockableBarMouseMessage.MouseDown) || m_lastMouseRect.Contains(arguments.Location))
                {
                    if(message == DockableBarMouseMessage.MouseUp)
                        m_mouseDown = false;

                    dispatchMessage(m_lastMouseBar, message, arguments);
                    return;
                }

                // The pointer left the target's rectangle with no drag in progress, or a press
                // landed outside it, so the target is told before a new hit test.
                m_lastMouseBar.OnMouseLeave();
                m_lastMouseBar = null;
            }

            // A release that no target captured still ends the press.
            if(message == DockableBarMouseMessage.MouseUp)
                m_mouseDown = false;

            // The hit test also stores the target's rectangle for the capture test on the next
            // message.
            m_lastMouseBar = GetBarFromPoint(arguments.Location, out m_lastMouseRect);
            if(m_lastMouseBar != null)
            {
                m_lastMouseBar.OnMouseEnter();
                dispatchMessage(m_lastMouseBar, message, arguments);
            }
        }
  
        
        void dispatchMessage(IDockableBarMouse mouseBar, DockableBarMouseMessage message, 
            MouseEventArgs arguments)
        {
            // Enter and leave are not dispatched here; DispatchMouseMessage calls those handlers
            // directly, and any other message is ignored.
            switch(message)
            {
                case DockableBarMouseMessage.MouseClick:
                    mouseBar.OnMouseClick(arguments);
                    break;
                case DockableBarMouseMessage.MouseHover:
                    // Hover passes only the pointer location, not the full mouse arguments.
                    mouseBar.OnMouseHover(arguments.Location);
                    break;
                case DockableBarMouseMessage.MouseUp:
                    mouseBar.OnMouseUp(arguments);
                    break;
                case DockableBarMouseMessage.MouseDoubleClick:
                    mouseBar.OnMouseDoubleClick(arguments);
                    break;
                case DockableBarMouseMessage.MouseMove:
                    mouseBar.OnMouseMove(arguments);
                    break;
                case DockableBarMouseMessage.MouseDown:
                    mouseBar.OnMouseDown(arguments);
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
