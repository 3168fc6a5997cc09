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
		[CLSCompliant(false)]
		protected override void Load(SysaVo.WinForms.Internal.IPersistReader reader) {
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
			propertyManager.Load(reader);
			PersistStyle style = reader.Style;
			bool @default = ((int) style & 1) == 0;

			more = false;
			if (propertyManager.ShouldSerialize(reader, 0)) { // Font
				font = null;
				more = reader.Read("Font", ref font);
				if (more) {
					this.font = propertyManager.Set<Font>(font, 0);
				}
			}
			if (@default && !more) {
				ResetFont();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 1)) { // ContentLayout
				contentLayout = (ContentLayout) reader.ReadEnum("ContentLayout", typeof(ContentLayout), out more);
				if (more) {
					this.contentLayout = propertyManager.Set<ContentLayout>(contentLayout, 1);
				}
			}
			if (@default && !more) {
				ResetContentLayout();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 2)) { // Interlaced
				interlaced = (Interlaced) reader.ReadEnum("Interlaced", typeof(Interlaced), out more);
				if (more) {
					this.interlaced = propertyManager.Set<Interlaced>(interlaced, 2);
				}
			}
			if (@default && !more) {
				ResetInterlaced();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 3)) { // BackColorData
				backColorData = Color.Empty;
				more = reader.Read("BackColorData", ref backColorData);
				if (more) {
					this.backColorData = propertyManager.Set<Color>(backColorData, 3);
				}
			}
			if (@default && !more) {
				ResetBackColorData();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 4)) { // TextColorData
				textColorData = Color.Empty;
				more = reader.Read("TextColorData", ref textColorData);
				if (more) {
					this.textColorData = propertyManager.Set<Color>(textColorData, 4);
				}
			}
			if (@default && !more) {
				ResetTextColorData();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 5)) { // BackColorDataAlternate
				backColorDataAlternate = Color.Empty;
				more = reader.Read("BackColorDataAlternate", ref backColorDataAlternate);
				if (more) {
					this.backColorDataAlternate = propertyManager.Set<Color>(backColorDataAlternate, 5);
				}
			}
			if (@default && !more) {
				ResetBackColorDataAlternate();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 6)) { // TextColorDataAlternate
				textColorDataAlternate = Color.Empty;
				more = reader.Read("TextColorDataAlternate", ref textColorDataAlternate);
				if (more) {
					this.textColorDataAlternate = propertyManager.Set<Color>(textColorDataAlternate, 6);
				}
			}
			if (@default && !more) {
				ResetTextColorDataAlternate();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 7)) { // VerticalGridColor
				verticalGridColor = Color.Empty;
				more = reader.Read("VerticalGridColor", ref verticalGridColor);
				if (more) {
					this.verticalGridColor = propertyManager.Set<Color>(verticalGridColor, 7);
				}
			}
			if (@default && !more) {
				ResetVerticalGridColor();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 8)) { // HorizontalGridColor
				horizontalGridColor = Color.Empty;
				more = reader.Read("HorizontalGridColor", ref horizontalGridColor);
				if (more) {
					this.horizontalGridColor = propertyManager.Set<Color>(horizontalGridColor, 8);
				}
			}
			if (@default && !more) {
				ResetHorizontalGridColor();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 9)) { // BackColorHeader
				backColorHeader = Color.Empty;
				more = reader.Read("BackColorHeader", ref backColorHeader);
				if (more) {
					this.backColorHeader = propertyManager.Set<Color>(backColorHeader, 9);
				}
			}
			if (@default && !more) {
				ResetBackColorHeader();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 10)) { // TextColorHeader
				textColorHeader = Color.Empty;
				more = reader.Read("TextColorHeader", ref textColorHeader);
				if (more) {
					this.textColorHeader = propertyManager.Set<Color>(textColorHeader, 10);
				}
			}
			if (@default && !more) {
				ResetTextColorHeader();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 11)) { // ShowMarkers
				showMarkers = false;
				more = reader.Read("ShowMarkers", ref showMarkers);
				if (more) {
					this.showMarkers = propertyManager.Set<bool>(showMarkers, 11);
				}
			}
			if (@default && !more) {
				ResetShowMarkers();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 12)) { // ShowHeader
				showHeader = false;
				more = reader.Read("ShowHeader", ref showHeader);
				if (more) {
					this.showHeader = propertyManager.Set<bool>(showHeader, 12);
				}
			}
			if (@default && !more) {
				ResetShowHeader();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 13)) { // ShowHiddenSeries
				showHiddenSeries = false;
				more = reader.Read("ShowHiddenSeries", ref showHiddenSeries);
				if (more) {
					this.showHiddenSeries = propertyManager.Set<bool>(showHiddenSeries, 13);
				}
			}
			if (@default && !more) {
				ResetShowHiddenSeries();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 14)) { // MaxSizePercentage
				maxSizePercentage = 0;
				more = reader.Read("MaxSizePercentage", ref maxSizePercentage);
				if (more) {
					this.maxSizePercentage = propertyManager.Set<short>(maxSizePercentage, 14);
				}
			}
			if (@default && !more) {
				ResetMaxSizePercentage();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 15)) { // ReadOnly
				readOnly = false;
				more = reader.Read("ReadOnly", ref readOnly);
				if (more) {
					this.readOnly = propertyManager.Set<bool>(readOnly, 15);
				}
			}
			if (@default && !more) {
				ResetReadOnly();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 16)) { // UseRawData
				useRawData = false;
				more = reader.Read("UseRawData", ref useRawData);
				if (more) {
					this.useRawData = propertyManager.Set<bool>(useRawData, 16);
				}
			}
			if (@default && !more) {
				ResetUseRawData();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 17)) { // XValuesAsHeaders
				xValuesAsHeaders = false;
				more = reader.Read("XValuesAsHeaders", ref xValuesAsHeaders);
				if (more) {
					this.xValuesAsHeaders = propertyManager.Set<bool>(xValuesAsHeaders, 17);
				}
			}
			if (@default && !more) {
				ResetXValuesAsHeaders();
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 18)) { // Cells
				cells = (CellAttributesCollection) reader.ReadCollection("Cells", new CellAttributesCollection(ambient), typeof(CellAttributesCollection), typeof(CellAttributes), out more);
				if (more) {
					cellAttributes = propertyManager.Set<CellAttributesCollection>(cells, 18);
				}
			}
			if (@default && !more) {
				cellAttributes = propertyManager.Reset<CellAttributesCollection>(18, null);
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 19)) { // Highlight
				highlight = (HighlightDataGridAttributes) reader.ReadObject("Highlight", highlightAttributes, typeof(HighlightDataGridAttributes), out more);
				if (more) {
					highlightAttributes = propertyManager.Set<HighlightDataGridAttributes>(highlight, 19);
				}
			}
			if (@default && !more) {
				highlightAttributes = propertyManager.Reset<HighlightDataGridAttributes>(19, null);
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 20)) { // FirstColumn
				firstColumn = 0;
				more = reader.Read("FirstColumn", ref firstColumn);
				if (more) {
					horizontalScroll.ScrollPosition = firstColumn;
				}
			}
			if (@default && !more) {
				horizontalScroll.ScrollPosition = 0;
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 21)) { // FirstRow
				firstRow = 0;
				more = reader.Read("FirstRow", ref firstRow);
				if (more) {
					verticalScroll.ScrollPosition = firstRow;
				}
			}
			if (@default && !more) {
				verticalScroll.ScrollPosition = 0;
			}

			more = false;
			if (propertyManager.ShouldSerialize(reader, 22)) { // HideXValues
				hideXValues = false;
				more = reader.Read("HideXValues", ref hideXValues);
				if (more) {
					this.hideXValues = propertyManager.Set<bool>(hideXValues, 22);
				}
			}
			if (@default && !more) {
				ResetHideXValues();
			}

			LoadVerticalState(reader);
		}
	}
}
