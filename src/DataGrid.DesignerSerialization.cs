/*
 * Connects the grid's designer-visible properties to a property manager that records, by integer
 * slot, which ones have been explicitly set. Each ShouldSerialize method asks the manager about
 * its slot, and each Reset method restores the field to a default through the manager and then
 * asks for a repaint. The constructors put the same defaults straight into the fields. Repaints
 * and highlighting only take effect once an ambient is supplied, either at construction or later
 * through SetAmbient. Scrollbar positions are also turned into scroll steps here.
 */
namespace DravoTec.WinForms
{
    public sealed partial class DataGrid : DockableBar, SysaVo.WinForms.Internal.IPropertyManagerContainer, DravoTec.WinForms.Internal.IRequiresAmbient, DravoTec.WinForms.Internal.IHitTestElement, SysaVo.WinForms.Internal.IHotSpot, DravoTec.WinForms.Internal.IScrollBarContainer, DataGrid.ICommandProvider, SysaVo.WinForms.Internal.ICommandContext, DravoTec.WinForms.Internal.Highlight.IHighlightSource, DataGrid.IDataBinder, DravoTec.WinForms.Internal.IHitTest, DravoTec.WinForms.Internal.IDockableBarMouse
    {
        /// <summary>
        /// The component model finds this method through the ShouldSerialize naming pattern even
        /// though it is private. Slot 0 stands for Font, so the designer writes Font only while
        /// that slot is marked set.
        /// </summary>
        private bool ShouldSerializeFont()
        {
            return propertyManager.IsSet(0);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetFont()
        {
            // The field takes whatever Reset returns for slot 0, given null as the default, so a
            // reset grid holds no font object of its own.
            font = propertyManager.Reset<System.Drawing.Font>(0, (System.Drawing.Font)null);
            // Goes through RequestRepaint, which does nothing while no ambient is attached.
            this.RequestRepaint();
        }
        private bool ShouldSerializeContentLayout()
        {
            return propertyManager.IsSet(1);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetContentLayout()
        {
            // The default passed here, Spread, matches the one the internal constructor assigns,
            // so keep the two in step when changing a default.
            this.contentLayout = propertyManager.Reset<ContentLayout>(1, DravoTec.WinForms.ContentLayout.Spread);
            this.RequestRepaint();
        }
        private bool ShouldSerializeInterlaced()
        {
            return propertyManager.IsSet(2);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetInterlaced()
        {
            this.interlaced = propertyManager.Reset<Interlaced>(2, DravoTec.WinForms.Interlaced.None);
            this.RequestRepaint();
        }
        private bool ShouldSerializeBackColorData()
        {
            return propertyManager.IsSet(3);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetBackColorData()
        {
            // Color.Empty is the default for every colour slot from 3 to 10, so a reset colour
            // compares equal to Color.Empty rather than to any named or ARGB colour.
            backColorData = propertyManager.Reset<System.Drawing.Color>(3, System.Drawing.Color.Empty);
            this.RequestRepaint();
        }
        private bool ShouldSerializeTextColorData()
        {
            return propertyManager.IsSet(4);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetTextColorData()
        {
            this.textColorData = propertyManager.Reset<System.Drawing.Color>(4, System.Drawing.Color.Empty);
            this.RequestRepaint();
        }
        private bool ShouldSerializeBackColorDataAlternate()
        {
            return propertyManager.IsSet(5);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetBackColorDataAlternate()
        {
            this.backColorDataAlternate = propertyManager.Reset<System.Drawing.Color>(5, System.Drawing.Color.Empty);
            this.RequestRepaint();
        }
        private bool ShouldSerializeTextColorDataAlternate()
        {
            return propertyManager.IsSet(6);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetTextColorDataAlternate()
        {
            this.textColorDataAlternate = propertyManager.Reset<System.Drawing.Color>(6, System.Drawing.Color.Empty);
            this.RequestRepaint();
        }
        private bool ShouldSerializeVerticalGridColor()
        {
            return propertyManager.IsSet(7);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetVerticalGridColor()
        {
            this.verticalGridColor = propertyManager.Reset<System.Drawing.Color>(7, System.Drawing.Color.Empty);
            this.RequestRepaint();
        }
        private bool ShouldSerializeHorizontalGridColor()
        {
            return propertyManager.IsSet(8);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetHorizontalGridColor()
        {
            this.horizontalGridColor = propertyManager.Reset<System.Drawing.Color>(8, System.Drawing.Color.Empty);
            this.RequestRepaint();
        }
        private bool ShouldSerializeBackColorHeader()
        {
            return propertyManager.IsSet(9);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetBackColorHeader()
        {
            this.backColorHeader = propertyManager.Reset<System.Drawing.Color>(9, System.Drawing.Color.Empty);
            this.RequestRepaint();
        }
        private bool ShouldSerializeTextColorHeader()
        {
            return propertyManager.IsSet(10);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetTextColorHeader()
        {
            this.textColorHeader = propertyManager.Reset<System.Drawing.Color>(10, System.Drawing.Color.Empty);
            this.RequestRepaint();
        }
        private bool ShouldSerializeShowMarkers()
        {
            return propertyManager.IsSet(11);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetShowMarkers()
        {
            // Default true matches the constructor's assignment of showMarkers.
            this.showMarkers = propertyManager.Reset<bool>(11, true);
            this.RequestRepaint();
        }
        private bool ShouldSerializeShowHeader()
        {
            return propertyManager.IsSet(12);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetShowHeader()
        {
            this.showHeader = propertyManager.Reset<bool>(12, true);
            this.RequestRepaint();
        }
        private bool ShouldSerializeShowHiddenSeries()
        {
            return propertyManager.IsSet(13);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetShowHiddenSeries()
        {
            // Default false. The constructor never assigns showHiddenSeries, so a new grid gets
            // false from the field's default value and agrees with this reset.
            this.showHiddenSeries = propertyManager.Reset<bool>(13, false);
            this.RequestRepaint();
        }
        private bool ShouldSerializeMaxSizePercentage()
        {
            return propertyManager.IsSet(14);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetMaxSizePercentage()
        {
            // The cast is needed because Reset is called with short as its type argument; 25 is
            // also what the constructor assigns.
            this.maxSizePercentage = propertyManager.Reset<short>(14, (short)25);
            this.RequestRepaint();
        }
        private bool ShouldSerializeReadOnly()
        {
            return propertyManager.IsSet(15);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetReadOnly()
        {
            // Default true, the same value the constructor gives readOnly.
            this.readOnly = propertyManager.Reset<bool>(15, true);
            this.RequestRepaint();
        }
        private bool ShouldSerializeUseRawData()
        {
            return propertyManager.IsSet(16);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetUseRawData()
        {
            // Default false. As with showHiddenSeries, the constructor leaves useRawData at the
            // bool default, which matches this reset.
            this.useRawData = propertyManager.Reset<bool>(16, false);
            this.RequestRepaint();
        }
        private bool ShouldSerializeXValuesAsHeaders()
        {
            return propertyManager.IsSet(17);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetXValuesAsHeaders()
        {
            this.xValuesAsHeaders = propertyManager.Reset<bool>(17, true);
            this.RequestRepaint();
        }
        /// <summary>
        /// Slots jump from 17 to 22 here. 20 and 21 are the two indices passed to the manager as a
        /// separate array in its field initializer.
        /// </summary>
        private bool ShouldSerializeHideXValues()
        {
            return propertyManager.IsSet(22);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetHideXValues()
        {
            this.hideXValues = propertyManager.Reset<bool>(22, false);
            this.RequestRepaint();
        }
        /// <summary>
        /// The designer-facing constructor passes a null ambient, so highlighting is not set up and
        /// repaint requests are dropped until SetAmbient runs.
        /// </summary>
        public DataGrid() : this((DravoTec.WinForms.Internal.IAmbient)null)
        {
        }
        /// <summary>
        /// As a field initializer it runs before any constructor body, so the manager already
        /// exists when the constructors and Reset methods use it. PropertyNames supplies the slot
        /// names and the array holds slots 20 and 21.
        /// </summary>
        private SysaVo.WinForms.Internal.PropertyManager propertyManager = new SysaVo.WinForms.Internal.PropertyManager(PropertyNames, new int[]
        {
            20,
            21
        });
        /// <summary>
        /// Field values set here must match the defaults used by the Reset methods above, or a
        /// freshly built grid would disagree with a reset one.
        /// </summary>
        internal DataGrid(DravoTec.WinForms.Internal.IAmbient ambient) : base(DravoTec.WinForms.Internal.ElementColor.DataBackground)
        {
            this.ambient = ambient;
            this.showMarkers = true;
            this.showHeader = true;
            this.interlaced = DravoTec.WinForms.Interlaced.None;
            // The chained assignment gives both scroll helpers the same starting visible count,
            // and the offset line below does the same for offsets.
            verticalScroll.VisibleCount = horizontalScroll.VisibleCount = -1;
            this.xValuesAsHeaders = true;
            verticalScroll.Offset = horizontalScroll.Offset = -1;
            this.maxSizePercentage = 25;
            this.readOnly = true;
            this.contentLayout = DravoTec.WinForms.ContentLayout.Spread;
            // dataChanged starts true, as it is set again in SetAmbient, so the first use after
            // construction or an ambient change treats the data as changed.
            dataChanged = true;
            // OR keeps any flags the base constructor already set and adds background painting.
            Flags |= DravoTec.WinForms.Internal.BarFlags.PaintBackground;
            ExternalGap = 5;
            // Highlight attributes are given the ambient, so they are only built once one exists.
            // Otherwise SetAmbient builds them later.
            if (this.ambient != null)
            {
                this.InitializeHighlight();
            }
        }
        /// <summary>
        /// Only forwards to RecalculateLayout.
        /// </summary>
        private void ApplyLayout()
        {
            this.RecalculateLayout();
        }
        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first. The font is released and the data source reference
            // dropped whether disposing is true or false.
            base.Dispose(disposing);
            AlphaColors.ReleaseObject(ref font, true);
            dataSource = null;
        }
        void DravoTec.WinForms.Internal.IRequiresAmbient.SetAmbient(DravoTec.WinForms.Internal.IAmbient ambient)
        {
            // The ambient is stored before InitializeHighlight runs, because that method hands the
            // stored field to the highlight attributes.
            this.ambient = ambient;
            DravoTec.WinForms.Internal.AmbientUtils.SetAmbient(this.cellAttributes, ambient);
            this.InitializeHighlight();
            dataChanged = true;
        }
        private void LoadVerticalState(SysaVo.WinForms.Internal.IPersistReader reader)
        {
            // The reader argument is not used; the vertical state comes from IsVertical and is
            // followed by a layout pass.
            isHighlighted = IsVertical;
            this.RecalculateLayout();
        }
        private void Repaint2(DravoTec.WinForms.Internal.RepaintFlags flags)
        {
            // The null check lets the designer-built grid, which has no ambient, ignore repaint
            // requests.
            if (ambient != null)
            {
                ambient.Repaint(flags);
            }
        }
        private void RequestRepaint()
        {
            this.Repaint2(DravoTec.WinForms.Internal.RepaintFlags.DataGrid);
        }
        private void InitializeHighlight()
        {
            // The first call creates the attributes. Later calls keep the existing object and only
            // retarget it, so repeated SetAmbient calls do not create new attributes.
            if (this.highlightAttributes == null)
            {
                this.highlightAttributes = new HighlightDataGridAttributes(this);
            }
            else
            {
                ((HighlightLegendAttributes)this.highlightAttributes).Target = this;
            }
            DravoTec.WinForms.Internal.AmbientUtils.SetAmbient(this.highlightAttributes, ambient);
            // Control is set again on every call, so it follows the current ClientControl after
            // each ambient change.
            this.highlightAttributes.Control = ClientControl;
        }
        void DravoTec.WinForms.Internal.IScrollBarContainer.UpdateScrollPosition(DravoTec.WinForms.Internal.EmbeddedScrollBar scrollBar)
        {
            // Floor of the quotient plus 0.5 rounds to the nearest step, with halves going up. A
            // quotient of 3.7 gives 4, 3.5 gives 4 and 3.4 gives 3.
            if (scrollBar.Horizontal)
            {
                horizontalScroll.ScrollPosition = (int)System.Math.Floor(scrollBar.Position / horizontalScroll.GetStep() + 0.5);
            }
            else
            {
                verticalScroll.ScrollPosition = (int)System.Math.Floor(scrollBar.Position / verticalScroll.GetStep() + 0.5);
            }
            // One repaint covers either axis, after the new position is stored.
            this.RequestRepaint();
        }
    }
}
