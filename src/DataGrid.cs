/*
 * Persists the grid bar's settings through its property manager, covering both nested state and
 * serialized properties. The resolve and restore methods write and read manager state in one fixed
 * order: this object's own state, then the base class one level deeper at index 0, then the
 * cell-attribute and highlight containers from index 1. The dirty-flag methods reach the same two
 * containers through BuildContainers. Save writes each setting only when the manager reports it
 * should be serialized, but always writes the two scroll positions.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using SysaVo.WinForms.Internal;
using DravoTec.WinForms;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;

namespace DravoTec.WinForms
{
    #region DataGrid

    [ToolboxItem(false)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public sealed partial class DataGrid : DockableBar, IPropertyManagerContainer, IRequiresAmbient, IHitTestElement, IHotSpot, IScrollBarContainer, DataGrid.ICommandProvider, ICommandContext, IHighlightSource, DataGrid.IDataBinder, IHitTest, IDockableBarMouse
    {
        #region members
        private const int DefaultIndex = 2;
        private const int BaseIndex = 1;
        private const int MaxSeries = 25;
        private static readonly string[] PropertyNames;
        private IAmbient ambient;
        private IDataEx dataSource;
        private bool dataChanged;
        /// <summary>
        /// Save writes this state's ScrollPosition under the name "FirstColumn".
        /// </summary>
        private DataGrid.ScrollState horizontalScroll;
        /// <summary>
        /// Save writes this state's ScrollPosition under the name "FirstRow".
        /// </summary>
        private DataGrid.ScrollState verticalScroll;
        private bool showLegend;
        private bool isRawData;
        private bool isClipped;
        private int lastHitIndex;
        private bool isHighlighted;
        private bool hasLegend;
        private bool hasLegend2;
        private int columnWidth;
        private int rowHeight;
        private int columnStep;
        private Rectangle bounds;
        private Rectangle dataBounds;
        private Font font;
        private Color backColorData;
        private Color textColorData;
        private Color backColorDataAlternate;
        private Color textColorDataAlternate;
        private Color backColorHeader;
        private Color textColorHeader;
        private Color verticalGridColor;
        private Color horizontalGridColor;
        private bool showMarkers;
        private Interlaced interlaced;
        private bool showHeader;
        private ContentLayout contentLayout;
        private bool showHiddenSeries;
        private short maxSizePercentage;
        private bool hideXValues;
        private bool useRawData;
        private bool xValuesAsHeaders;
        private bool readOnly;
        private CellAttributesCollection cellAttributes;
        private SeriesPointIndex seriesPointIndex;
        private HighlightDataGridAttributes highlightAttributes;
        private string caption;
        private EmbeddedScrollBar scrollBar;
        private EventHandler changedHandler;
        private KeyEventHandler keyDownHandler;
        private KeyEventHandler keyUpHandler;
        #endregion members

        #region BuildContainers
        /// <summary>
        /// Builds a new collection on every call, sized for two entries, pairing cellAttributes
        /// with CellsIndex and highlightAttributes with HighlightIndex. The resolve, restore and
        /// dirty-flag methods all call it, so they always act on the same two nested containers
        /// under the same indexes.
        /// </summary>
        private PropertyManager.ContainerCollection BuildContainers()
        {
            // The capacity of 2 matches the two containers added below.
            PropertyManager.ContainerCollection coll = new PropertyManager.ContainerCollection(2);
            coll.Add(new PropertyManager.CollectionContainer<CellAttributes>(cellAttributes), PropertyIndex.CellsIndex);
            coll.Add(highlightAttributes, PropertyIndex.HighlightIndex);
            return coll;
        }
        #endregion BuildContainers

        #region ResolveNestedProperties
        [CLSCompliant(false)]
        protected override void ResolveNestedProperties(System.IO.BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
        {
            // This object's own manager state goes first at the caller's level and index. Nested
            // state is then written at level + 1, with the base taking index 0 and the containers
            // starting at index 1. RestorePropertyManagers reads in this same sequence, so
            // changing the order here without changing it there would misalign the stream.
            propertyManager.SaveState(savedPropertyManagers, level, index);
            base.ResolveNestedProperties(savedPropertyManagers, level + 1, 0, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
            // The set and dirty results from the base call are passed by ref, so the containers
            // can update what the base reported.
            BuildContainers().ResolveNestedProperties(ref propertyManager, savedPropertyManagers, level + 1, 1, reverseOperations, ref isAnyPropertySet, ref isAnyPropertyDirty);
        }
        #endregion ResolveNestedProperties

        #region RestorePropertyManagers
        [CLSCompliant(false)]
        protected override void RestorePropertyManagers(System.IO.BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
        {
            // Mirrors ResolveNestedProperties step by step. The reader is sequential, so the own
            // state, the base state at index 0 and the container state from index 1 must be read
            // in the order they were written.
            propertyManager.RestoreFromState(savedPropertyManagers, level, index);
            base.RestorePropertyManagers(savedPropertyManagers, level + 1, 0, reverseOperations);
            BuildContainers().RestorePropertyManagers(ref propertyManager, savedPropertyManagers, level + 1, 1, reverseOperations);
        } 
        #endregion RestorePropertyManagers

        #region ResetDirty
        protected override void ResetDirty()
        {
            // The base flags are cleared first, and then each nested container is cleared through
            // the property manager.
            base.ResetDirty();
            BuildContainers().ResetDirty(ref propertyManager);
        }
        #endregion ResetDirty

        #region MakeSetDirty
        protected override void MakeSetDirty()
        {
            // Same order as ResetDirty: the base first, then the cell-attribute and highlight
            // containers.
            base.MakeSetDirty();
            BuildContainers().MakeSetDirty(ref propertyManager);
        }
        #endregion MakeSetDirty

        #region Save
        [CLSCompliant(false)]
        protected override void Save(IPersistWriter writer)
        {
            base.Save(writer);
            // The manager's own data is written before any individual property, ahead of the
            // per-property ShouldSerialize checks that follow.
            propertyManager.Save(writer);

            if (propertyManager.ShouldSerialize(writer, PropertyIndex.FontIndex))
                writer.Write("Font", font);
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.ContentLayoutIndex))
                writer.WriteEnum("ContentLayout", (ulong)(int)contentLayout, typeof(ContentLayout));
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.InterlacedIndex))
                writer.WriteEnum("Interlaced", (ulong)(int)interlaced, typeof(Interlaced));
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.BackColorDataIndex))
                writer.Write("BackColorData", backColorData);
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.TextColorDataIndex))
                writer.Write("TextColorData", textColorData);
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.BackColorDataAlternateIndex))
                writer.Write("BackColorDataAlternate", backColorDataAlternate);
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.TextColorDataAlternateIndex))
                writer.Write("TextColorDataAlternate", textColorDataAlternate);
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.VerticalGridColorIndex))
                writer.Write("VerticalGridColor", verticalGridColor);
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.HorizontalGridColorIndex))
                writer.Write("HorizontalGridColor", horizontalGridColor);
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.BackColorHeaderIndex))
                writer.Write("BackColorHeader", backColorHeader);
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.TextColorHeaderIndex))
                writer.Write("TextColorHeader", textColorHeader);
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.ShowMarkersIndex))
                writer.Write("ShowMarkers", showMarkers);
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.ShowHeaderIndex))
                writer.Write("ShowHeader", showHeader);
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.ShowHiddenSeriesIndex))
                writer.Write("ShowHiddenSeries", showHiddenSeries);
            // maxSizePercentage is a short, so this writes the short value exactly as stored.
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.MaxSizePercentageIndex))
                writer.Write("MaxSizePercentage", maxSizePercentage);
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.ReadOnlyIndex))
                writer.Write("ReadOnly", readOnly);
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.UseRawDataIndex))
                writer.Write("UseRawData", useRawData);
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.XValuesAsHeadersIndex))
                writer.Write("XValuesAsHeaders", xValuesAsHeaders);
            // The element type is passed along with the collection type, so each CellAttributes
            // entry is written as part of the "Cells" collection.
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.CellsIndex))
                writer.WriteCollection("Cells", cellAttributes, typeof(CellAttributesCollection), typeof(CellAttributes));
            // Written as a nested object of type HighlightDataGridAttributes rather than as a
            // plain value.
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.HighlightIndex))
                writer.WriteObject("Highlight", highlightAttributes, typeof(HighlightDataGridAttributes));

            // Unlike the settings above, the two scroll positions skip ShouldSerialize, so every
            // save contains FirstColumn and FirstRow.
            writer.Write("FirstColumn", horizontalScroll.ScrollPosition);
            writer.Write("FirstRow", verticalScroll.ScrollPosition);

            // HideXValues is written last, after the scroll positions, and only when the manager
            // reports it should be serialized.
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.HideXValuesIndex))
                writer.Write("HideXValues", hideXValues);
        } 
        #endregion Save
    }
    #endregion DataGrid
}
