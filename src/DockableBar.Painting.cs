/*
 * Holds a docked bar's painting properties and its Paint routine. Paint draws, in order, the
 * shadow, the host or bar background, the border, the titles and then the client. It then leaves
 * in paintInfo.r only the area the bar does not cover. The properties set or clear bits in
 * barFlags, which Paint reads directly. Setting Compact or PlotAreaOnly refreshes the bar state
 * before repainting or re-laying out the frame.
 */
using System.Collections.ObjectModel;
using System.Drawing;

using DravoTec.WinForms;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms {
    public abstract partial class DockableBar {

        /// <summary>
        /// Returns the stored gap only while CompactPaint is set and 0 otherwise; Paint reads
        /// externalGapValue directly, so it applies the gap whatever this getter returns.
        /// </summary>
        protected int ExternalGap {
            get {
                if ((this.barFlags & BarFlags.CompactPaint) != 0)
                    return this.externalGapValue;
                else
                    return 0;
            }
            set { this.externalGapValue = value; }
        }

        protected Size InternalGap {
            get { return this.internalGapSize; }
            set { this.internalGapSize = value; }
        }

        /// <summary>
        /// The flag is changed before UpdateBarState and RepaintDisplay run, so both already see
        /// the new compact state.
        /// </summary>
        protected bool Compact {
            get { return (this.barFlags & BarFlags.Compact) != 0; }
            set {
                if ((value)) {
                    this.barFlags |= BarFlags.Compact;
                } else {
                    this.barFlags &= ~BarFlags.Compact;
                }
                this.UpdateBarState();
                this.RepaintDisplay();
            }
        }

        /// <summary>
        /// Created on first access and given this bar's ambient; Paint checks the field rather than
        /// this property, so titles are painted only after something has read Titles.
        /// </summary>
        protected Collection<TitleDockable> Titles {
            get {
                if (this.titles == null) {
                    this.titles = new TitleCollection();            
                    AmbientUtils.SetFrameAmbient(this.titles, this);                
                }
                return this.titles;
            }
        }

        protected internal IDisplayAmbient Ambient {
            get { return this.frameAmbient; }
        }

        /// <summary>
        /// The ambient must be a Chart; any other ambient makes the cast throw.
        /// </summary>
        internal FieldChooserForm ActionBar {
            get { return ((Chart) (object) this.frameAmbient).ActionBar; }            
        }

        /// <summary>
        /// Unlike Compact, a change here triggers a full frame layout recalculation rather than
        /// just a repaint, because Paint narrows the client by the ambient's own margins when this
        /// flag is set.
        /// </summary>
        protected bool PlotAreaOnly {
            get { return (this.barFlags & BarFlags.PlotAreaOnly) != 0; }
            set {
                if ((value)) {
                    this.barFlags |= BarFlags.PlotAreaOnly;
                } else {
                    this.barFlags &= ~BarFlags.PlotAreaOnly;
                }
                this.UpdateBarState();
                RecalcFrameLayout(true);
            }
        }

        /// <summary>
        /// Returns false without drawing while the ambient is serializing. With Docked set,
        /// paintInfo.r is swapped for barBounds while painting and restored before returning.
        /// </summary>
        protected bool Paint(PaintBar paintBar, ref PaintInfo paintInfo) {
            if (this.frameAmbient.IsSerializing)
                return false;

            Rectangle savedRect = paintInfo.r;
            GraphicsRegion oldClip = null;
            GraphicsRegion newClip = null;

            if ((paintBar & PaintBar.Docked) != 0)
                paintInfo.r = this.barBounds;

            // For example, Shadow alone gives paintShadow true: the shadow is drawn and, since
            // Client is absent, the method returns true early. That early return skips the final
            // shrinking of paintInfo.r.
            bool paintShadow = ((paintBar & PaintBar.Background) == 0) || ((paintBar & PaintBar.Client) != 0);
            bool paintBorder = (paintBar & PaintBar.Border) != 0;
            bool notInternal = this.dockBorder != DockBorder.Internal;

            // The host background is painted only for a border pass without Client. Non-internal
            // borders always paint it, and an internal border paints it only when BackColor is
            // translucent (alpha below 255).
            bool paintHostBackground;
            if (!paintBorder || (paintBar & PaintBar.Client) != 0) {
                paintHostBackground = false;
            } else if (this.dockBorder != DockBorder.Internal) {
                paintHostBackground = true;
            } else {
                Color backColor = this.BackColor;
                paintHostBackground = backColor.A != 255;
            }

            if (paintShadow) {
                if (this.dockBorder == DockBorder.Internal && (paintBar & PaintBar.Shadow) != 0 && !(this.frame.Border is VectorBorder)) {
                    Rectangle shadowRect = paintInfo.r;
                    this.PaintAdornment(paintBar, AdornmentItem.Shadow, ref shadowRect, ref paintInfo, paintBorder);
                }
                if ((paintBar & PaintBar.Client) == 0) {
                    if ((paintBar & PaintBar.Docked) != 0)
                        paintInfo.r = savedRect;
                    return true;
                }
            } else if (paintHostBackground) {
                paintInfo.adornmentInfo.host.PaintBackground(ref paintInfo, ref paintInfo.r, this.dockBorder);
            }

            // Cleared so the background painting below starts with no adornment back.
            paintInfo.adornmentBack = null;

            // Runs only for an internal border. A VectorBorder first sets a clipping path, and the
            // path is reset to null afterwards so later drawing is not clipped by it.
            if (paintBorder && !notInternal) {
                bool clipToBorder;
                if (this.frame.Border != null && this.frame.Border is VectorBorder)
                    clipToBorder = this.dockBorder == DockBorder.Internal;
                else
                    clipToBorder = false;

                if (clipToBorder)
                    ((IBorderAdornmentPainter) this.frame.Border).GetClippingPath(paintInfo.gx, AdornmentItem.InterShadow, ref paintInfo, paintInfo.r);
                AdornmentUtils.PaintBackground(ref paintInfo, ref paintInfo.r, paintInfo.adornmentBack, this.BackColor);
                if (clipToBorder)
                    this.PaintAdornment(paintBar, AdornmentItem.InterShadow, ref paintInfo.r, ref paintInfo, paintBorder);
                paintInfo.clippingPath = null;
            }

            bool horizontal = this.IsHorizontal;
            bool vertical = this.IsVertical;
            IAdornment adornment = paintInfo.adornment;

            if ((this.features & ScaleOptions.Option3) != 0)
                this.ApplyAdornmentLayout(adornment);
            if ((this.features & ScaleOptions.Option2) != 0)
                this.UpdateMargins(paintInfo.gx);

            Size nearMargin = new Size(0, 0);
            Size farMargin = new Size(0, 0);
            Rectangle clientRect = paintInfo.r;

            // For an internal border the client pass sits inside the outer margins.
            if ((paintBar & PaintBar.Client) != 0 && this.dockBorder == DockBorder.Internal)
                this.outerMargins.Deflate(ref clientRect);

            // The ambient's margins narrow the client only along the bar's own axis: X and Width
            // for a horizontal bar, Y and Height for a vertical one.
            if ((this.barFlags & BarFlags.PlotAreaOnly) != 0 && this.frameAmbient != null) {
                this.frameAmbient.GetMargins(paintInfo.gx, ref nearMargin, ref farMargin);
                if (horizontal) {
                    clientRect.X += nearMargin.Width;
                    clientRect.Width -= nearMargin.Width + farMargin.Width;
                } else if (vertical) {
                    clientRect.Y += nearMargin.Height;
                    clientRect.Height -= nearMargin.Height + farMargin.Height;
                }
            }

            // nearMargin and farMargin are reused here, overwritten with the inner margins.
            // Non-internal borders also add the outer margins: with inner left 2 and outer left 3
            // on each side, a horizontal bar gets X += 5 and Width -= 10.
            nearMargin.Width = this.innerMargins.Left;
            nearMargin.Height = this.innerMargins.Top;
            farMargin.Width = this.innerMargins.Right;
            farMargin.Height = this.innerMargins.Bottom;

            if (notInternal) {
                nearMargin.Width += this.outerMargins.Left;
                nearMargin.Height += this.outerMargins.Top;
                farMargin.Width += this.outerMargins.Right;
                farMargin.Height += this.outerMargins.Bottom;
            }

            if (horizontal) {
                clientRect.X += nearMargin.Width;
                clientRect.Width -= nearMargin.Width + farMargin.Width;
            } else if (vertical) {
                clientRect.Y += nearMargin.Height;
                clientRect.Height -= nearMargin.Height + farMargin.Height;
            }

            if ((this.barFlags & BarFlags.Compact) != 0)
                this.ArrangeCompact(paintInfo.gx, this.dockArea, ref clientRect);

            // The gap is converted to physical units and taken across the bar's thickness. For a
            // non-internal border the whole gap moves the rectangle only when docked Top or Left.
            // For an internal border half is offset, so gap 7 gives Y += 3 and Height -= 7.
            if (this.externalGapValue != 0) {
                int gap = ((IDisplayAmbient) this.frameAmbient).LogicalToPhysical(this.externalGapValue);
                int offset = notInternal ? gap : gap / 2;
                if (horizontal) {
                    clientRect.Height -= gap;
                    if (!notInternal || this.dockArea == DockArea.Top)
                        clientRect.Y += offset;
                } else if (vertical) {
                    clientRect.Width -= gap;
                    if (!notInternal || this.dockArea == DockArea.Left)
                        clientRect.X += offset;
                }
            }

            // The hit rectangle excludes the margins. The margins are added back next so the
            // border and background still cover them.
            this.hitRectangle = clientRect;

            if (horizontal) {
                clientRect.X -= nearMargin.Width;
                clientRect.Width += nearMargin.Width + farMargin.Width;
            } else if (vertical) {
                clientRect.Y -= nearMargin.Height;
                clientRect.Height += nearMargin.Height + farMargin.Height;
            }

            // A border pass with DockBorder.None paints a plain background instead of a border
            // adornment. ExtraClass tags these drawing calls and is reset to null afterwards.
            if (notInternal) {
                if (paintBorder && this.dockBorder == DockBorder.None) {
                    paintInfo.gx.ExtraClass = "Background";
                    AdornmentUtils.PaintBackground(ref paintInfo, ref clientRect, paintInfo.adornmentBack, this.BackColor);
                } else {
                    paintInfo.gx.ExtraClass = "Border";
                    this.PaintAdornment(paintBar, AdornmentItem.Border, ref clientRect, ref paintInfo, paintBorder);
                }
                paintInfo.gx.ExtraClass = null;
            }

            OnBarEvent(BarEvent.PrepareGraphics, paintInfo.gx);

            // Client painting is clipped to paintInfo.r, which is barBounds when Docked is set.
            // The previous clip is restored after PaintClient.
            if ((paintBar & PaintBar.Client) != 0) {
                oldClip = paintInfo.gx.Clip;
                newClip = paintInfo.gx.CreateRegion((RectangleF) paintInfo.r);
                paintInfo.gx.Clip = newClip;
            }

            // Titles go in the rectangles SplitAroundInner returns around the inner rectangle, and
            // the client shrinks to that inner rectangle. With no titles the client keeps the
            // margin-inclusive rectangle.
            if (this.titles != null) {
                Rectangle innerRect = clientRect;
                this.innerMargins.Deflate(ref innerRect);
                Rectangle[] titleRects = RectangleLayout.SplitAroundInner(ref clientRect, ref innerRect, 0);
                this.titles.PaintTitles(new ChartPainter(paintInfo.gx), titleRects);
                clientRect = innerRect;
            }

            // PaintClient receives the final client rectangle through rClient, and its result
            // becomes this method's result.
            paintInfo.rClient = clientRect;
            bool result = this.PaintClient(paintBar, ref paintInfo);

            if ((paintBar & PaintBar.Client) != 0) {
                paintInfo.gx.Clip = oldClip;
                if (oldClip != null)
                    oldClip.Dispose();
            }
            if (newClip != null)
                newClip.Dispose();

            if ((paintBar & PaintBar.Docked) != 0)
                paintInfo.r = savedRect;

            // Removes the bar's thickness from the restored rectangle. For r (0,0,400,300) and a
            // bar 40 high docked Top, r becomes (0,40,400,260); docked Bottom it becomes
            // (0,0,400,260).
            if (this.IsHorizontal) {
                int barHeight = this.barBounds.Height;
                if (this.dockArea == DockArea.Top)
                    paintInfo.r.Y += barHeight;
                paintInfo.r.Height -= barHeight;
            } else if (this.IsVertical) {
                int barWidth = this.barBounds.Width;
                if (this.dockArea == DockArea.Left)
                    paintInfo.r.X += barWidth;
                paintInfo.r.Width -= barWidth;
            }

            return result;
        }
    }

}
