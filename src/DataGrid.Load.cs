/*
 * Restores the grid's saved settings from a persistence reader by overriding Load. The base bar's
 * state and the property manager's state are read first. Then each appearance and behaviour
 * setting is read in a fixed sequence, and every value read goes through the property manager
 * before it is stored in its backing field. When the reader's style is the default one, any
 * setting that was not read is reset, so a load replaces the previous state instead of merging
 * with it. The scroll positions and the vertical state are applied last.
 */
namespace DravoTec.WinForms {

	using System;
	using System.ComponentModel;
	using System.Drawing;
	
	using DravoTec.WinForms.Internal;
	using DravoTec.WinForms.Internal.Highlight;
	using SysaVo.WinForms.Internal;
	
	/// <summary>
	/// Command bar used to display the data values.
	/// </summary>
	public sealed partial class DataGrid 
		: DockableBar, IPropertyManagerContainer, IRequiresAmbient, IHitTestElement, IHotSpot, IScrollBarContainer, 
		  ICommandProvider, ICommandContext, IHighlightSource, IDataBinder, IHitTest, IDockableBarMouse 
	{
		/// <summary>
		/// Each block below has the same shape: clear more, read the value only if the property
		/// manager allows it for this reader, store what propertyManager.Set returns, and fall back
		/// to the reset path when no value arrived in default mode.
		/// </summary>
		[CLSCompliant(false)]
		protected override void Load(SysaVo.WinForms.Internal.IPersistReader reader) {
			// Shared by every block, so each block sets it back to false before its
			// ShouldSerialize check; otherwise a true left over from the previous property would
			// skip this property's reset whenever its check fails.
			bool more;
			Font font;
			ContentLayout contentLayout;
			Interlaced interlaced;
			Color backColorData;
			Color backColorDataAlternate;
			Color backColorHeader;
			Color textColorData;
			Color textColorDataAlternate;
			Color textColorHeader;
			Color verticalGridColor;
			Color horizontalGridColor;
			bool xValuesAsHeaders;
			bool readOnly;
			bool showHeader;
			bool showMarkers;
			bool useRawData;
			bool showHiddenSeries;
			short maxSizePercentage;
			bool hideXValues;
			CellAttributesCollection cells;
			HighlightDataGridAttributes highlight;
			int firstRow;
			int firstColumn;

			base.Load(reader);
			// Runs before every ShouldSerialize, Set and Reset call below, so all of them act on
			// the manager after it has loaded from the same reader.
			propertyManager.Load(reader);
			PersistStyle style = reader.Style;
			// Bit 0 of the style selects the mode: a style of 0 or 2 gives @default true, while 1
			// or 3 gives false. In the latter mode, properties that were not read keep their
			// current values.
			bool @default = ((int) style & 1) == 0;

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.FontIndex)) { // Font
				// Every local passed by ref is assigned first because C# requires a ref argument
				// to be definitely assigned; the value is overwritten only when the read succeeds.
				font = null;
				more = reader.Read("Font", ref font);
				if (more) {
					// The field takes the value returned by Set rather than the raw value read, so
					// the property manager controls what the field finally holds.
					this.font = propertyManager.Set<Font>(font, PropertyIndex.FontIndex);
				}
			}
			// A property is reset only in default mode and only when no value was read, whether
			// because ShouldSerialize returned false or because Read reported nothing.
			if (@default && !more) {
				ResetFont();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.ContentLayoutIndex)) { // ContentLayout
				// ReadEnum returns the value boxed, so it is cast back to the enum, and it reports
				// success through its out parameter instead of a return value.
				contentLayout = (ContentLayout) reader.ReadEnum("ContentLayout", typeof(ContentLayout), out more);
				if (more) {
					this.contentLayout = propertyManager.Set<ContentLayout>(contentLayout, PropertyIndex.ContentLayoutIndex);
				}
			}
			if (@default && !more) {
				ResetContentLayout();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.InterlacedIndex)) { // Interlaced
				interlaced = (Interlaced) reader.ReadEnum("Interlaced", typeof(Interlaced), out more);
				if (more) {
					this.interlaced = propertyManager.Set<Interlaced>(interlaced, PropertyIndex.InterlacedIndex);
				}
			}
			if (@default && !more) {
				ResetInterlaced();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.BackColorDataIndex)) { // BackColorData
				backColorData = Color.Empty;
				more = reader.Read("BackColorData", ref backColorData);
				if (more) {
					this.backColorData = propertyManager.Set<Color>(backColorData, PropertyIndex.BackColorDataIndex);
				}
			}
			if (@default && !more) {
				ResetBackColorData();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.TextColorDataIndex)) { // TextColorData
				textColorData = Color.Empty;
				more = reader.Read("TextColorData", ref textColorData);
				if (more) {
					this.textColorData = propertyManager.Set<Color>(textColorData, PropertyIndex.TextColorDataIndex);
				}
			}
			if (@default && !more) {
				ResetTextColorData();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.BackColorDataAlternateIndex)) { // BackColorDataAlternate
				backColorDataAlternate = Color.Empty;
				more = reader.Read("BackColorDataAlternate", ref backColorDataAlternate);
				if (more) {
					this.backColorDataAlternate = propertyManager.Set<Color>(backColorDataAlternate, PropertyIndex.BackColorDataAlternateIndex);
				}
			}
			if (@default && !more) {
				ResetBackColorDataAlternate();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.TextColorDataAlternateIndex)) { // TextColorDataAlternate
				textColorDataAlternate = Color.Empty;
				more = reader.Read("TextColorDataAlternate", ref textColorDataAlternate);
				if (more) {
					this.textColorDataAlternate = propertyManager.Set<Color>(textColorDataAlternate, PropertyIndex.TextColorDataAlternateIndex);
				}
			}
			if (@default && !more) {
				ResetTextColorDataAlternate();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.VerticalGridColorIndex)) { // VerticalGridColor
				verticalGridColor = Color.Empty;
				more = reader.Read("VerticalGridColor", ref verticalGridColor);
				if (more) {
					this.verticalGridColor = propertyManager.Set<Color>(verticalGridColor, PropertyIndex.VerticalGridColorIndex);
				}
			}
			if (@default && !more) {
				ResetVerticalGridColor();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.HorizontalGridColorIndex)) { // HorizontalGridColor
				horizontalGridColor = Color.Empty;
				more = reader.Read("HorizontalGridColor", ref horizontalGridColor);
				if (more) {
					this.horizontalGridColor = propertyManager.Set<Color>(horizontalGridColor, PropertyIndex.HorizontalGridColorIndex);
				}
			}
			if (@default && !more) {
				ResetHorizontalGridColor();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.BackColorHeaderIndex)) { // BackColorHeader
				backColorHeader = Color.Empty;
				more = reader.Read("BackColorHeader", ref backColorHeader);
				if (more) {
					this.backColorHeader = propertyManager.Set<Color>(backColorHeader, PropertyIndex.BackColorHeaderIndex);
				}
			}
			if (@default && !more) {
				ResetBackColorHeader();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.TextColorHeaderIndex)) { // TextColorHeader
				textColorHeader = Color.Empty;
				more = reader.Read("TextColorHeader", ref textColorHeader);
				if (more) {
					this.textColorHeader = propertyManager.Set<Color>(textColorHeader, PropertyIndex.TextColorHeaderIndex);
				}
			}
			if (@default && !more) {
				ResetTextColorHeader();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.ShowMarkersIndex)) { // ShowMarkers
				showMarkers = false;
				more = reader.Read("ShowMarkers", ref showMarkers);
				if (more) {
					this.showMarkers = propertyManager.Set<bool>(showMarkers, PropertyIndex.ShowMarkersIndex);
				}
			}
			if (@default && !more) {
				ResetShowMarkers();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.ShowHeaderIndex)) { // ShowHeader
				showHeader = false;
				more = reader.Read("ShowHeader", ref showHeader);
				if (more) {
					this.showHeader = propertyManager.Set<bool>(showHeader, PropertyIndex.ShowHeaderIndex);
				}
			}
			if (@default && !more) {
				ResetShowHeader();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.ShowHiddenSeriesIndex)) { // ShowHiddenSeries
				showHiddenSeries = false;
				more = reader.Read("ShowHiddenSeries", ref showHiddenSeries);
				if (more) {
					this.showHiddenSeries = propertyManager.Set<bool>(showHiddenSeries, PropertyIndex.ShowHiddenSeriesIndex);
				}
			}
			if (@default && !more) {
				ResetShowHiddenSeries();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.MaxSizePercentageIndex)) { // MaxSizePercentage
				// MaxSizePercentage is a short, so the zero here and the Set<short> call must keep
				// that type to match the overload of Read chosen.
				maxSizePercentage = 0;
				more = reader.Read("MaxSizePercentage", ref maxSizePercentage);
				if (more) {
					this.maxSizePercentage = propertyManager.Set<short>(maxSizePercentage, PropertyIndex.MaxSizePercentageIndex);
				}
			}
			if (@default && !more) {
				ResetMaxSizePercentage();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.ReadOnlyIndex)) { // ReadOnly
				readOnly = false;
				more = reader.Read("ReadOnly", ref readOnly);
				if (more) {
					this.readOnly = propertyManager.Set<bool>(readOnly, PropertyIndex.ReadOnlyIndex);
				}
			}
			if (@default && !more) {
				ResetReadOnly();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.UseRawDataIndex)) { // UseRawData
				useRawData = false;
				more = reader.Read("UseRawData", ref useRawData);
				if (more) {
					this.useRawData = propertyManager.Set<bool>(useRawData, PropertyIndex.UseRawDataIndex);
				}
			}
			if (@default && !more) {
				ResetUseRawData();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.XValuesAsHeadersIndex)) { // XValuesAsHeaders
				xValuesAsHeaders = false;
				more = reader.Read("XValuesAsHeaders", ref xValuesAsHeaders);
				if (more) {
					this.xValuesAsHeaders = propertyManager.Set<bool>(xValuesAsHeaders, PropertyIndex.XValuesAsHeadersIndex);
				}
			}
			if (@default && !more) {
				ResetXValuesAsHeaders();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.CellsIndex)) { // Cells
				// A new collection built with the current ambient is passed as the instance to
				// fill, so the loaded cell attributes never reuse the previous collection object.
				cells = (CellAttributesCollection) reader.ReadCollection("Cells", new CellAttributesCollection(ambient), typeof(CellAttributesCollection), typeof(CellAttributes), out more);
				if (more) {
					cellAttributes = propertyManager.Set<CellAttributesCollection>(cells, PropertyIndex.CellsIndex);
				}
			}
			if (@default && !more) {
				// Cells have no dedicated reset method; the property manager's Reset supplies the
				// value, with null passed as its second argument.
				cellAttributes = propertyManager.Reset<CellAttributesCollection>(PropertyIndex.CellsIndex, null);
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.HighlightIndex)) { // Highlight
				// Unlike Cells, the existing highlightAttributes object is handed to ReadObject as
				// the target, so the stored object may be the one already held.
				highlight = (HighlightDataGridAttributes) reader.ReadObject("Highlight", highlightAttributes, typeof(HighlightDataGridAttributes), out more);
				if (more) {
					highlightAttributes = propertyManager.Set<HighlightDataGridAttributes>(highlight, PropertyIndex.HighlightIndex);
				}
			}
			if (@default && !more) {
				// Highlight is reset through the property manager in the same way as Cells, again
				// with null as the second argument.
				highlightAttributes = propertyManager.Reset<HighlightDataGridAttributes>(PropertyIndex.HighlightIndex, null);
			}

			more = false;
			// The first visible column and row are not kept in backing fields or passed through
			// Set; they are written directly to the scroll bars' positions.
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.FirstColumnIndex)) { // FirstColumn
				firstColumn = 0;
				more = reader.Read("FirstColumn", ref firstColumn);
				if (more) {
					// Whatever column index was read is assigned as is; no range check against the
					// number of columns happens here.
					horizontalScroll.ScrollPosition = firstColumn;
				}
			}
			if (@default && !more) {
				// In default mode, a missing FirstColumn scrolls back to the first column. In the
				// other mode, the current horizontal position is left unchanged.
				horizontalScroll.ScrollPosition = 0;
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.FirstRowIndex)) { // FirstRow
				firstRow = 0;
				more = reader.Read("FirstRow", ref firstRow);
				if (more) {
					// The row index read is applied directly to the vertical scroll bar, mirroring
					// the FirstColumn handling above.
					verticalScroll.ScrollPosition = firstRow;
				}
			}
			if (@default && !more) {
				// A missing FirstRow in default mode returns to row 0, just as a missing
				// FirstColumn does for columns.
				verticalScroll.ScrollPosition = 0;
			}

			more = false;
			// HideXValues is handled after the scroll positions, although it otherwise follows the
			// same pattern as the other boolean properties.
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.HideXValuesIndex)) { // HideXValues
				hideXValues = false;
				more = reader.Read("HideXValues", ref hideXValues);
				if (more) {
					this.hideXValues = propertyManager.Set<bool>(hideXValues, PropertyIndex.HideXValuesIndex);
				}
			}
			if (@default && !more) {
				ResetHideXValues();
			}

			// Runs only after every property and both scroll positions have been applied, with the
			// same reader passed on.
			LoadVerticalState(reader);
		}
	}
}
