/*
 * Designer serialization, layout and painting plumbing for a dockable bar hosted in a frame. Each
 * ambient property pairs a ShouldSerialize method, which asks the shared propertyManager whether
 * its numbered slot is set, with a Reset method, which takes the default back from that slot,
 * stores it and repaints through the frame ambient. The constructor runs several of these resets
 * to set up its starting state. The IDockableBar members let the frame drive layout, painting and
 * events, while the helpers fill in paint info for adornments and turn title layout into inner
 * margins.
 */
namespace DravoTec.WinForms
{
    using DravoTec.WinForms.Adornments.Internal;
    using DravoTec.WinForms.Internal;
    using SysaVo.WinForms.Internal;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;

    public abstract partial class DockableBar : IDockableBarMouse, IPropertyManagerContainer, IDockableBar,
                                        IRequiresFrameAmbient, IFrameAmbient, IDisplayAmbient,
                                        IStringAmbient, IPersistable, IDisposable
    {
        /// <summary>
        /// Slots are addressed by index: 2 Border, 3 ZOrder, 4 Visible, 5 Dock, 6 AutoSize, 7
        /// Width, 8 Height. Each ShouldSerialize/Reset pair below must use the same index.
        /// </summary>
        private PropertyManager propertyManager = new PropertyManager(PropertyNames, new int[0]);

        #region Ambient Properties

        /// <summary>
        /// The WinForms designer finds ShouldSerializeX and ResetX by name through reflection, so
        /// these methods work even though they are private or hidden.
        /// </summary>
        private bool ShouldSerializeBorder()
        {
            return this.propertyManager.IsSet(2);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetBorder()
        {
            // Reset returns the value to store, and it is written to the backing field here so the
            // field and the slot stay in step.
            this.dockBorder = this.propertyManager.Reset(2, this.DefaultDockBorder);
            this.RepaintDisplay();
        }

        private bool ShouldSerializeZOrder()
        {
            return this.propertyManager.IsSet(3);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetZOrder()
        {
            this.zOrderValue = this.propertyManager.Reset(3, this.DefaultZOrder);
            this.RepaintDisplay();
        }

        private bool ShouldSerializeVisible()
        {
            return this.propertyManager.IsSet(4);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetVisible()
        {
            // The Visible default is stored in isCompact, which RaiseVisibleChanged passes on with
            // the VisibleChanged event.
            this.isCompact = this.propertyManager.Reset(4, this.DefaultVisible);
            this.RepaintDisplay();
        }

        private bool ShouldSerializeDock()
        {
            return this.propertyManager.IsSet(5);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetDock()
        {
            this.dockArea = this.propertyManager.Reset(5, this.DefaultDock);
            this.RepaintDisplay();
        }

        private bool ShouldSerializeAutoSize()
        {
            return this.propertyManager.IsSet(6);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetAutoSize()
        {
            this.autoSize = this.propertyManager.Reset(6, true);
            this.RepaintDisplay();
        }

        private bool ShouldSerializeWidth()
        {
            return this.propertyManager.IsSet(7);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetWidth()
        {
            // Width is backed by dragOffset, the same field RecalcLayout sends as the requested
            // width.
            this.dragOffset = this.propertyManager.Reset(7, 0);
            this.RepaintDisplay();
        }

        private bool ShouldSerializeHeight()
        {
            return this.propertyManager.IsSet(8);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetHeight()
        {
            this.fixedHeight = this.propertyManager.Reset(8, 0);
            this.RepaintDisplay();
        }
        #endregion

        protected DockableBar(ElementColor backColorElement)
        {
            // Each Reset call also calls RepaintDisplay, which does nothing until frameAmbient is
            // set. AutoSize is assigned directly, and Width and Height are not reset here.
            this.ResetVisible();
            this.ResetDock();
            this.ResetBorder();
            this.ResetZOrder();
            this.autoSize = true;
            this.barFlags = BarFlags.New;
            this.features = ScaleOptions.Option1 | ScaleOptions.Option3;
            this.barBounds = new Rectangle();
            this.backColorValue = Color.Empty;

            this.backColorElement = backColorElement;
        }

        protected internal static IGraphicsEx CreateGraphics()
        {
            // Graphics.FromHwnd(IntPtr.Zero) gives a screen-wide drawing context. The caller owns
            // the wrapper and must dispose it, as UpdateMargins does.
            return new GraphicsEx(Graphics.FromHwnd(IntPtr.Zero));
        }

        #region DisplayRectangle
        internal Rectangle DisplayRectangle
        {
            get
            {
                return contentRectangle;
            }
        }
        #endregion

        #region DisplayRectangleWithBorders
        internal Rectangle DisplayRectangleWithBorders
        {
            get
            {
                return barBounds; // get with borders
            }
            set
            {
                barBounds = value;
            }
        }
        #endregion

        /// <summary>
        /// Repaints only the content area; Repaint below takes any rectangle. Both do nothing when
        /// no frame ambient is attached.
        /// </summary>
        private void RepaintDisplay()
        {
            if (frameAmbient != null)
                ((IDisplayAmbient)frameAmbient).Repaint(contentRectangle);
        }

        protected internal void Repaint(Rectangle r)
        {
            if (frameAmbient != null)
                ((IDisplayAmbient)frameAmbient).Repaint(r);
        }

        protected string GetId()
        {
            // Uses invariant formatting, so a ZOrder of 3 always gives "D,3" whatever the current
            // culture.
            return string.Format(CultureInfo.InvariantCulture, "{0},{1}", 'D', this.ZOrder);
        }

        private void RaiseVisibleChanged()
        {
            // The order is: bar event first, then the frame layout pass, then the public
            // VisibleChanged event.
            OnBarEvent(BarEvent.VisibleChanged, this.isCompact);
            RecalcFrameLayout(false);
            OnVisibleChanged(EventArgs.Empty);
        }

        #region IDockableBar Members
        void IDockableBar.RecalcLayout(BarLayoutEventArgs e)
        {
            // The stored size becomes the requested size. When autoSize is on, the measured size
            // of the last bar is written back, so a bar measured at 120x24 leaves dragOffset 120
            // and fixedHeight 24 for the next pass.
            RecalcLayoutCore(e, new Size(dragOffset, fixedHeight));
            if (this.autoSize)
            {
                this.dragOffset = e.m_rectLastBar.Size.Width;
                this.fixedHeight = e.m_rectLastBar.Size.Height;
            }
            OnBarEvent(BarEvent.ChangeClient, false);
        }

        bool IDockableBar.Paint(PaintBar paintBar, ref PaintInfo paintInfo)
        {
            return Paint(paintBar, ref paintInfo);
        }

        bool IDockableBar.PaintTest(PaintBar paintTest)
        {
            // A paint request with the 0x4000 bit always paints. Otherwise the bar paints unless
            // it is flagged InteractiveOnly.
            if (((int)paintTest & 0x4000) != 0)
                return true;
            return (barFlags & BarFlags.InteractiveOnly) == 0;
        }

        int IDockableBar.BarEvent(BarEvent barEvent, object param)
        {
            return OnBarEvent(barEvent, param);
        }

        Rectangle IDockableBar.ClientRectangle
        {
            get
            {
                return contentRectangle;
            }
        }

        void IDockableBar.AddToFrame(IFrame frame)
        {
            // layoutDepth stays raised while the Init event runs and is restored afterwards. The
            // frame is assigned before Init so that handlers can reach it.
            layoutDepth++;

            this.frame = frame;

            OnBarEvent(BarEvent.Init, null);

            layoutDepth--;
        }

        int IDockableBar.ExternalGap
        {
            get
            {
                return this.ExternalGap;
            }
        }

        IFrame IDockableBar.Frame
        {
            get
            {
                return frame;
            }
        }
        #endregion

        #region IDisposable Members
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        [HiddenAPIAttribute]
        protected virtual void Dispose(bool disposing)
        {
            // titles is the only resource released here, and only when it exists.
            if (titles != null)
                ((IDisposable)titles).Dispose();
        }
        #endregion

        private void ReadLegacyFlags(IPersistReader reader, ref bool data2)
        {
            // Clears the 0x200 bit of barFlags without reading anything from the reader.
            barFlags &= ~(BarFlags)0x200;
        }

        private void ReadPersistedState(IPersistReader reader)
        {
            object style = ((IPersistBase)reader).Style;
            // Without auto-sizing, the 0x20 feature bit is cleared before the bar state is
            // rebuilt. Titles get this bar as their frame ambient only after UpdateBarState.
            if (!autoSize)
                features &= ~(ScaleOptions)0x20;

            UpdateBarState();
            AmbientUtils.SetFrameAmbient(titles, this);
        }

        #region Helper
        private void PaintAdornment(PaintBar opcode, AdornmentItem adornmentId, ref Rectangle rectBar, ref PaintInfo paintInfo, bool drawBackground)
        {
            IAdornment first = paintInfo.adornment;
            // paintInfo is passed by reference and shared, so the back adornment is saved here and
            // restored after Draw, whatever Draw does to it.
            IAdornment savedBack = paintInfo.adornmentInfo.adornmentBack;

            if (drawBackground)
                paintInfo.adornmentInfo.clrBack = this.BackColor;
            else
            {
                // With no background, the back colour is transparent and bNoBack is set. bNoBack
                // is set only in this branch.
                paintInfo.adornmentInfo.clrBack = Color.Transparent;
                paintInfo.adornmentInfo.bNoBack = true;
            }

            // The adornment is suppressed when the opcode lacks bit 0x10.
            paintInfo.adornmentInfo.bNoAdornment = ((int)opcode & 0x10) == 0;
            paintInfo.adornmentInfo.dockBorder = this.dockBorder;

            // The content location is used as the offset only when paintBar has bit 0x1 and not
            // 0x4. For example, 0x1 gives contentRectangle.Location, while 0x5 gives (0,0).
            if (((int)paintInfo.paintBar & 0x4) == 0 && ((int)paintInfo.paintBar & 0x1) != 0)
                paintInfo.adornmentInfo.ptOffset = this.contentRectangle.Location;
            else
                paintInfo.adornmentInfo.ptOffset = new Point(0, 0);

            paintInfo.adornmentInfo.nParam = (int)this.dockArea;

            // With no adornment in paintInfo, nothing is drawn, but the settings above stay in
            // paintInfo.
            if (first != null)
                first.Draw(adornmentId, paintInfo.gx, ref rectBar, ref paintInfo.adornmentInfo, ref paintInfo);

            paintInfo.adornmentInfo.adornmentBack = savedBack;
        }

        private Size GetMarginsSize()
        {
            // Both margin sets add up on each axis. For example, outer left/right 2/2 and inner
            // 5/3 give a width of 12.
            return new Size(outerMargins.Left + outerMargins.Right +
                              innerMargins.Left + innerMargins.Right,
                         outerMargins.Top + outerMargins.Bottom +
                              innerMargins.Top + innerMargins.Bottom);
        }

        private void UpdateMargins(IGraphicsEx graphics)
        {
            // The 0x2 feature bit is cleared on every call, whether or not titles exist.
            features &= ~(ScaleOptions)0x2;

            if (titles != null)
            {
                Rectangle margins = new Rectangle(0, 0, 0, 0);
                bool f_delGraphics = false;

                // A screen graphics context is created only when the caller passes none, and the
                // flag makes sure that only a self-created context gets disposed.
                if (graphics == null)
                {
                    graphics = CreateGraphics();
                    f_delGraphics = true;
                }
                // LayoutTitles returns the minimum width and fills margins with left, top, right
                // and bottom in its X, Y, Width and Height fields.
                minWidth = this.titles.LayoutTitles(graphics, RepaintFlags.Margins, ref margins);
                if (f_delGraphics)
                    ((IDisposable)graphics).Dispose();

                // A margins rectangle of (4,2,6,1) gives left 4, top 2, right 6, bottom 1.
                innerMargins.Left = margins.X;
                innerMargins.Top = margins.Y;
                innerMargins.Right = margins.Width;
                innerMargins.Bottom = margins.Height;
            }
            else
                innerMargins = new AreaMargins(0, 0, 0, 0);
        }
        #endregion
    }

}
