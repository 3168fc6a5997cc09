/*
 * Restores a Chart's saved settings from an IPersistReader in one fixed pass, one property at a
 * time. Each property has a slot number. That slot is passed to propertyManager.ShouldSerialize,
 * which decides whether the reader is asked for the value, and to propertyManager.Set or Reset,
 * whose return value becomes the stored field. The reader's Style bits choose template mode and
 * whether properties missing from the input are reset. Its FileContents flags switch whole groups
 * on or off, such as colors, fonts, data, bars and views. A ReadState override can take over the
 * whole load, and ReadChartComponents runs last, after every property has been applied.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Adornments.Internal;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Data.Internal;

namespace DravoTec.WinForms
{
	/// <include file='doc/CFX60/WinForms/Chart.xml' path='docs/doc[@for="Chart"]/*' />
	public partial class Chart : Control
		, IPropertyManagerContainer
		, IFrameClient
		, IAdornmentHost
		, IContainerX
		, IDualData
		, IDataAmbient
		, IAmbient
		, IFrameAmbient
		, IDisplayAmbient
		, IStringAmbient
		, ILinkHost
		, IPaintDCHost
		, IPersistable
		, IItemSelectionProvider
		, IToolTipSelectionProvider
		, IListSource
		, IDataFieldContainer
		, IReversibleOperationProvider
		, ISerializable
		, ISupportInitialize
		, IChartComponent
	{
		/// <include file='doc/CFX60/WinForms/Chart.xml' path='docs/doc[@for="Chart.Load"]/*' />
		[CLSCompliant(false)]
		protected virtual void Load(IPersistReader reader)
		{
			// handled starts false, so the property-by-property load below runs unless ReadState
			// sets it.
			bool handled = false;
			ReadState(reader, ref handled);
			// When ReadState reports the state as handled, Load returns before
			// propertyManager.Load runs or any property is touched.
			if (handled)
				return;

			// propertyManager.Load(reader) runs ahead of every ShouldSerialize query below.
			propertyManager.Load(reader);
			// Bit 2 of the reader's Style turns on template mode. Only then are the AllowDrag and
			// style-flag booleans read, while Text, data values and Commands are skipped.
			bool templateMode = ((int)((SysaVo.WinForms.Internal.IPersistBase)reader).Style & 2) != 0;
			// A clear bit 1 means missing properties get reset. For example, Style 0 gives
			// templateMode false and resetMissing true. Style 3 gives templateMode true and
			// resetMissing false, so unread properties keep their current values.
			bool resetMissing = ((int)((SysaVo.WinForms.Internal.IPersistBase)reader).Style & 1) == 0;
			// fileContents is tested flag by flag below; a group whose flag is clear is neither
			// read nor reset.
			FileContents fileContents = (FileContents)((SysaVo.WinForms.Internal.IPersistBase)reader).FileContents;
			// isRead carries each read's outcome into the reset check that follows it. It is set
			// back to false before every property, so a true left over from the previous one
			// cannot suppress a reset.
			bool isRead = false;

			if (propertyManager.ShouldSerialize(reader, 0))
			{
				bool antialiasing = false;
				// Antialiasing is assigned through the property rather than a field, unlike most
				// entries here.
				isRead = reader.Read("Antialiasing", ref antialiasing);
				if (isRead)
					Antialiasing = propertyManager.Set<bool>(antialiasing, 0);
			}
			// The reset runs when resetMissing is true and either ShouldSerialize skipped the slot
			// or the reader found no value.
			if (resetMissing && !isRead)
				ResetAntialiasing();

			isRead = false;
			if (propertyManager.ShouldSerialize(reader, 1))
			{
				// ReadEnum's result is cast to int and then to the enum type; it is kept only when
				// isRead is true.
				FileContents templateContents = (FileContents)(int)reader.ReadEnum("TemplateContents", typeof(FileContents), out isRead);
				if (isRead)
					binaryFileContents = propertyManager.Set<FileContents>(templateContents, 1);
			}
			if (resetMissing && !isRead)
				ResetTemplateContents();

			isRead = false;
			if (propertyManager.ShouldSerialize(reader, 2))
			{
				// ReadObject receives the current margins as the existing instance, together with
				// the expected type.
				Margins plotAreaMargin = (Margins)reader.ReadObject("PlotAreaMargin", margins, typeof(Margins), out isRead);
				if (isRead)
					margins = propertyManager.Set<Margins>(plotAreaMargin, 2);
			}
			// For object-valued slots the reset goes through propertyManager.Reset with the slot
			// number, and its return value is stored back into the field.
			if (resetMissing && !isRead)
				margins = propertyManager.Reset<Margins>(2, null);

			isRead = false;
			if (propertyManager.ShouldSerialize(reader, 3))
			{
				Attributes3D view3D = (Attributes3D)reader.ReadObject("View3D", attributes3D, typeof(Attributes3D), out isRead);
				if (isRead)
					attributes3D = propertyManager.Set<Attributes3D>(view3D, 3);
			}
			if (resetMissing && !isRead)
				attributes3D = propertyManager.Reset<Attributes3D>(3, null);

			isRead = false;
			if (propertyManager.ShouldSerialize(reader, 4))
			{
				AxesStyle axesStyle = (AxesStyle)(int)reader.ReadEnum("AxesStyle", typeof(AxesStyle), out isRead);
				if (isRead)
					axesLayout = propertyManager.Set<AxesStyle>(axesStyle, 4);
			}
			if (resetMissing && !isRead)
				ResetAxesStyle();

			isRead = false;
			if (propertyManager.ShouldSerialize(reader, 5))
			{
				AllowChanges changes = (AllowChanges)(int)reader.ReadEnum("AllowChanges", typeof(AllowChanges), out isRead);
				if (isRead)
					allowChanges = propertyManager.Set<AllowChanges>(changes, 5);
			}
			if (resetMissing && !isRead)
				ResetAllowChanges();

			isRead = false;
			if (propertyManager.ShouldSerialize(reader, 6))
			{
				// ExtraStyle loads chartStyles as a whole; the template-mode flags further down
				// then edit this loaded value.
				ChartStyles extraStyle = (ChartStyles)(int)reader.ReadEnum("ExtraStyle", typeof(ChartStyles), out isRead);
				if (isRead)
					chartStyles = propertyManager.Set<ChartStyles>(extraStyle, 6);
			}
			if (resetMissing && !isRead)
				ResetExtraStyle();

			if (templateMode)
			{
				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 7))
				{
					bool allowDrag = false;
					isRead = reader.Read("AllowDrag", ref allowDrag);
					// The AllowDrag bit is merged into allowChanges as it stands after the
					// AllowChanges read above, so that read must come first. Example: allowChanges
					// holds AllowDrag and the file says false. Then changes is allowChanges &
					// ~AllowDrag, so only that bit is cleared and the other permissions stay. The
					// value is computed even when nothing was read, but stored only when isRead is
					// true.
					AllowChanges changes = allowDrag ? (allowChanges | AllowChanges.AllowDrag) : (allowChanges & ~AllowChanges.AllowDrag);
					if (isRead)
						allowChanges = propertyManager.Set<AllowChanges>(changes, 7);
				}
				if (resetMissing && !isRead)
					ResetAllowDrag();

				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 8))
				{
					bool contextMenus = false;
					isRead = reader.Read("ContextMenus", ref contextMenus);
					// The same merge is applied for ContextMenus against chartStyles. Each
					// following flag (Crosshairs, ToolTips, Monochrome) builds on the value the
					// one before stored.
					ChartStyles styles = contextMenus ? (chartStyles | ChartStyles.ContextMenus) : (chartStyles & ~ChartStyles.ContextMenus);
					if (isRead)
						chartStyles = propertyManager.Set<ChartStyles>(styles, 8);
				}
				if (resetMissing && !isRead)
					ResetContextMenus();

				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 9))
				{
					bool crosshairs = false;
					isRead = reader.Read("Crosshairs", ref crosshairs);
					ChartStyles styles = crosshairs ? (chartStyles | ChartStyles.Crosshairs) : (chartStyles & ~ChartStyles.Crosshairs);
					if (isRead)
						chartStyles = propertyManager.Set<ChartStyles>(styles, 9);
				}
				if (resetMissing && !isRead)
					ResetCrosshairs();

				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 10))
				{
					bool toolTips = false;
					isRead = reader.Read("ToolTips", ref toolTips);
					ChartStyles styles = toolTips ? (chartStyles | ChartStyles.ToolTips) : (chartStyles & ~ChartStyles.ToolTips);
					if (isRead)
						chartStyles = propertyManager.Set<ChartStyles>(styles, 10);
				}
				if (resetMissing && !isRead)
					ResetToolTips();

				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 11))
				{
					bool monochrome = false;
					isRead = reader.Read("Monochrome", ref monochrome);
					ChartStyles styles = monochrome ? (chartStyles | ChartStyles.Monochrome) : (chartStyles & ~ChartStyles.Monochrome);
					if (isRead)
						chartStyles = propertyManager.Set<ChartStyles>(styles, 11);
				}
				if (resetMissing && !isRead)
					ResetMonochrome();
			}

			isRead = false;
			if (propertyManager.ShouldSerialize(reader, 12))
			{
				string toolTipFormat = null;
				isRead = reader.Read("ToolTipFormat", ref toolTipFormat);
				if (isRead)
					toolTipFormatValue = propertyManager.Set<string>(toolTipFormat, 12);
			}
			if (resetMissing && !isRead)
				ResetToolTipFormat();

			// Personalize is read or reset only when fileContents includes Personalization.
			if ((fileContents & FileContents.Personalization) != 0)
			{
				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 13))
				{
					PersonalizeAttributes personalize = (PersonalizeAttributes)reader.ReadObject("Personalize", personalizeAttributes, typeof(PersonalizeAttributes), out isRead);
					if (isRead)
						personalizeAttributes = propertyManager.Set<PersonalizeAttributes>(personalize, 13);
				}
				if (resetMissing && !isRead)
					personalizeAttributes = propertyManager.Reset<PersonalizeAttributes>(13, null);
			}

			// Text is read through ReadTextContents only outside template mode and has no reset
			// branch, so skipping it leaves the current text in place.
			if ((fileContents & FileContents.Text) != 0 && !templateMode)
			{
				if (propertyManager.ShouldSerialize(reader, 14))
					ReadTextContents(reader);
			}

			isRead = false;
			if (propertyManager.ShouldSerialize(reader, 15))
			{
				CultureInfo culture = null;
				isRead = reader.Read("Culture", ref culture);
				if (isRead)
					cultureValue = propertyManager.Set<CultureInfo>(culture, 15);
			}
			if (resetMissing && !isRead)
				ResetCulture();

			isRead = false;
			if (propertyManager.ShouldSerialize(reader, 16))
			{
				HighlightAttributes highlight = (HighlightAttributes)reader.ReadObject("Highlight", highlightAttributes, typeof(HighlightAttributes), out isRead);
				if (isRead)
					highlightAttributes = propertyManager.Set<HighlightAttributes>(highlight, 16);
			}
			if (resetMissing && !isRead)
				highlightAttributes = propertyManager.Reset<HighlightAttributes>(16, null);

			isRead = false;
			if (propertyManager.ShouldSerialize(reader, 17))
			{
				SelectionAttributes selection = (SelectionAttributes)reader.ReadObject("Selection", selectionAttributes, typeof(SelectionAttributes), out isRead);
				if (isRead)
					selectionAttributes = propertyManager.Set<SelectionAttributes>(selection, 17);
			}
			if (resetMissing && !isRead)
				selectionAttributes = propertyManager.Reset<SelectionAttributes>(17, null);

			// BackColor, PlotAreaColor, ForeColor and PageColor are read or reset only with
			// ColorsAndStyles; the palette near the end depends on the same flag.
			if ((fileContents & FileContents.ColorsAndStyles) != 0)
			{
				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 18))
				{
					Color color = default(Color);
					isRead = reader.Read("BackColor", ref color);
					if (isRead)
						backColor = propertyManager.Set<Color>(color, 18);
				}
				if (resetMissing && !isRead)
					ResetBackColor();

				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 19))
				{
					Color color = default(Color);
					isRead = reader.Read("PlotAreaColor", ref color);
					// The PlotAreaColor value is stored in borderColor.
					if (isRead)
						borderColor = propertyManager.Set<Color>(color, 19);
				}
				if (resetMissing && !isRead)
					ResetPlotAreaColor();

				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 20))
				{
					Color color = default(Color);
					isRead = reader.Read("ForeColor", ref color);
					if (isRead)
						foreColor = propertyManager.Set<Color>(color, 20);
				}
				if (resetMissing && !isRead)
					ResetForeColor();

				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 21))
				{
					Color color = default(Color);
					isRead = reader.Read("PageColor", ref color);
					if (isRead)
						pageColor = propertyManager.Set<Color>(color, 21);
				}
				if (resetMissing && !isRead)
					ResetPageColor();
			}

			if ((fileContents & FileContents.Fonts) != 0)
			{
				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 22))
				{
					System.Drawing.Font font = null;
					isRead = reader.Read("Font", ref font);
					if (isRead)
						captionFont = propertyManager.Set<System.Drawing.Font>(font, 22);
				}
				if (resetMissing && !isRead)
					captionFont = propertyManager.Reset<System.Drawing.Font>(22, null);
			}

			// The Data flag covers both the data values and RandomData; within it, the data values
			// alone are skipped in template mode.
			if ((fileContents & FileContents.Data) != 0)
			{
				if (!templateMode)
				{
					isRead = false;
					if (propertyManager.ShouldSerialize(reader, 23))
					{
						DataValues values = (DataValues)reader.ReadObject("Data", dataValues, typeof(DataValues), out isRead);
						// Data values are assigned directly rather than through
						// propertyManager.Set, and are set to null on reset.
						if (isRead)
							dataValues = values;
					}
					if (resetMissing && !isRead)
						dataValues = null;
				}

				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 24))
				{
					RandomData random = (RandomData)reader.ReadObject("RandomData", randomData, typeof(RandomData), out isRead);
					if (isRead)
						randomData = propertyManager.Set<RandomData>(random, 24);
				}
				if (resetMissing && !isRead)
					randomData = propertyManager.Reset<RandomData>(24, null);
			}

			if ((fileContents & FileContents.DataBind) != 0)
			{
				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 25))
				{
					DataSourceSettings settings = (DataSourceSettings)reader.ReadObject("DataSourceSettings", dataSourceOptions, typeof(DataSourceSettings), out isRead);
					if (isRead)
						dataSourceOptions = propertyManager.Set<DataSourceSettings>(settings, 25);
				}
				if (resetMissing && !isRead)
					dataSourceOptions = propertyManager.Reset<DataSourceSettings>(25, null);
			}

			if ((fileContents & FileContents.ScrollZoomInfo) != 0)
			{
				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 26))
				{
					bool zoom = false;
					isRead = reader.Read("Zoom", ref zoom);
					if (isRead)
						zoomEnabled = propertyManager.Set<bool>(zoom, 26);
				}
				if (resetMissing && !isRead)
					ResetZoom();
			}

			// Panes, AxesX, AllSeries and ConditionalAttributes are not gated by any fileContents
			// flag.
			isRead = false;
			if (propertyManager.ShouldSerialize(reader, 27))
			{
				// ReadCollection receives the current collection, the collection type and the item
				// type Pane.
				PaneCollection panes = (PaneCollection)reader.ReadCollection("Panes", PaneCollection, typeof(PaneCollection), typeof(Pane), out isRead);
				if (isRead)
					PaneCollection = propertyManager.Set<PaneCollection>(panes, 27);
			}
			if (resetMissing && !isRead)
				PaneCollection = propertyManager.Reset<PaneCollection>(27, null);

			isRead = false;
			if (propertyManager.ShouldSerialize(reader, 28))
			{
				AxisXCollection axesX = (AxisXCollection)reader.ReadCollection("AxesX", AxisXCollection, typeof(AxisXCollection), typeof(AxisX), out isRead);
				if (isRead)
					AxisXCollection = propertyManager.Set<AxisXCollection>(axesX, 28);
			}
			if (resetMissing && !isRead)
				AxisXCollection = propertyManager.Reset<AxisXCollection>(28, null);

			if ((fileContents & FileContents.Extensions) != 0)
			{
				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 29))
				{
					ExtensionCollection extensionCollection = (ExtensionCollection)reader.ReadObject("Extensions", extensions, typeof(ExtensionCollection), out isRead);
					// Extensions are assigned directly rather than through propertyManager.Set,
					// and become null on reset.
					if (isRead)
						extensions = extensionCollection;
				}
				if (resetMissing && !isRead)
					extensions = null;
			}

			isRead = false;
			if (propertyManager.ShouldSerialize(reader, 30))
			{
				GlobalAttributes allSeries = (GlobalAttributes)reader.ReadObject("AllSeries", globalAttributes, typeof(GlobalAttributes), out isRead);
				if (isRead)
					globalAttributes = propertyManager.Set<GlobalAttributes>(allSeries, 30);
			}
			if (resetMissing && !isRead)
				globalAttributes = propertyManager.Reset<GlobalAttributes>(30, null);

			if ((fileContents & FileContents.SeriesAttributes) != 0)
			{
				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 31))
				{
					// The Series read passes null as the item type, as the ConditionalAttributes
					// read does below.
					SeriesAttributesCollection series = (SeriesAttributesCollection)reader.ReadCollection("Series", SeriesAttributes, typeof(SeriesAttributesCollection), null, out isRead);
					if (isRead)
						SeriesAttributes = propertyManager.Set<SeriesAttributesCollection>(series, 31);
				}
				if (resetMissing && !isRead)
					SeriesAttributes = propertyManager.Reset<SeriesAttributesCollection>(31, null);
			}

			isRead = false;
			if (propertyManager.ShouldSerialize(reader, 32))
			{
				// ConditionalAttributes is loaded before Points because the Points condition below
				// tests the collection just read here.
				ConditionalAttributesCollection conditions = (ConditionalAttributesCollection)reader.ReadCollection("ConditionalAttributes", ConditionalAttributesCollection, typeof(ConditionalAttributesCollection), null, out isRead);
				if (isRead)
					ConditionalAttributesCollection = propertyManager.Set<ConditionalAttributesCollection>(conditions, 32);
			}
			if (resetMissing && !isRead)
				ConditionalAttributesCollection = propertyManager.Reset<ConditionalAttributesCollection>(32, null);

			if ((fileContents & FileContents.PerPointAttributes) != 0)
			{
				isRead = false;
				// Precedence groups this as (A && B) || (C && D). Points are read when slot 33 is
				// serialized and there is no conditional collection. They are also read when the
				// conditional collection exists but is empty; ShouldSerialize for slot 33 then
				// plays no part. With two conditional entries nothing is read, and with
				// resetMissing true PointAttributes is reset.
				if ((propertyManager.ShouldSerialize(reader, 33) && ConditionalAttributesCollection == null) || (ConditionalAttributesCollection != null && ConditionalAttributesCollection.Count == 0))
				{
					// A fresh PointAttributesCollection owned by this chart is passed as the
					// existing instance instead of the current PointAttributes.
					PointAttributesCollection points = (PointAttributesCollection)reader.ReadCollection("Points", new PointAttributesCollection(this), typeof(PointAttributesCollection), typeof(PointAttributes), out isRead);
					if (isRead)
						PointAttributes = propertyManager.Set<PointAttributesCollection>(points, 33);
				}
				if (resetMissing && !isRead)
					PointAttributes = propertyManager.Reset<PointAttributesCollection>(33, null);
			}

			if ((fileContents & FileContents.Titles) != 0)
			{
				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 34))
				{
					TitleCollection titles = (TitleCollection)reader.ReadCollection("Titles", TitleCollection, typeof(TitleCollection), typeof(TitleDockable), out isRead);
					if (isRead)
						TitleCollection = propertyManager.Set<TitleCollection>(titles, 34);
				}
				if (resetMissing && !isRead)
					TitleCollection = propertyManager.Reset<TitleCollection>(34, null);
			}

			if ((fileContents & FileContents.ColorsAndStyles) != 0)
			{
				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 35))
				{
					// The palette is read with null as the existing instance.
					DravoTec.WinForms.Internal.Palette chartPalette = (DravoTec.WinForms.Internal.Palette)reader.ReadObject("Palette", null, typeof(DravoTec.WinForms.Internal.Palette), out isRead);
					if (isRead)
						palette = propertyManager.Set<DravoTec.WinForms.Internal.Palette>(chartPalette, 35);
				}
				if (resetMissing && !isRead)
					ResetPalette();
			}

			if ((fileContents & FileContents.PrinterInfo) != 0)
			{
				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 36))
				{
					Printer chartPrinter = (Printer)reader.ReadObject("Printer", printer, typeof(Printer), out isRead);
					if (isRead)
						printer = propertyManager.Set<Printer>(chartPrinter, 36);
				}
				if (resetMissing && !isRead)
					printer = propertyManager.Reset<Printer>(36, null);
			}

			// Commands are read only outside template mode and with the Commands flag; they are
			// assigned directly and become null on reset.
			if ((fileContents & FileContents.Commands) != 0 && !templateMode)
			{
				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 37))
				{
					SysaVo.WinForms.CommandCollection commandCollection = (SysaVo.WinForms.CommandCollection)reader.ReadObject("Commands", commands, typeof(SysaVo.WinForms.CommandCollection), out isRead);
					if (isRead)
						commands = commandCollection;
				}
				if (resetMissing && !isRead)
					commands = null;
			}

			if ((fileContents & FileContents.DockableBars) != 0)
			{
				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 38))
				{
					// When no toolbar exists yet, a new DockableToolBar for this chart is handed
					// to the reader as the existing instance. MenuBar does the same with
					// bottomToolBar.
					DockableToolBar toolBar = (DockableToolBar)reader.ReadObject("ToolBar", primaryToolBar ?? new DockableToolBar(this), typeof(DockableToolBar), out isRead);
					if (isRead)
						primaryToolBar = propertyManager.Set<DockableToolBar>(toolBar, 38);
				}
				if (resetMissing && !isRead)
					primaryToolBar = propertyManager.Reset<DockableToolBar>(38, null);

				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 39))
				{
					DockableToolBar menuBar = (DockableToolBar)reader.ReadObject("MenuBar", bottomToolBar ?? new DockableToolBar(this), typeof(DockableToolBar), out isRead);
					if (isRead)
						bottomToolBar = propertyManager.Set<DockableToolBar>(menuBar, 39);
				}
				if (resetMissing && !isRead)
					bottomToolBar = propertyManager.Reset<DockableToolBar>(39, null);

				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 40))
				{
					LegendBox legend = (LegendBox)reader.ReadObject("LegendBox", legendBox, typeof(LegendBox), out isRead);
					if (isRead)
						legendBox = propertyManager.Set<LegendBox>(legend, 40);
				}
				if (resetMissing && !isRead)
					legendBox = propertyManager.Reset<LegendBox>(40, null);

				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 41))
				{
					DataGrid dataGrid = (DataGrid)reader.ReadObject("DataGrid", dataEditor, typeof(DataGrid), out isRead);
					if (isRead)
						dataEditor = propertyManager.Set<DataGrid>(dataGrid, 41);
				}
				if (resetMissing && !isRead)
					dataEditor = propertyManager.Reset<DataGrid>(41, null);

				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 42))
				{
					// Border and Background pass no expected type; the value read is stored on the
					// frame rather than in a field of the chart.
					DravoTec.WinForms.Adornments.Internal.IAdornment border = (DravoTec.WinForms.Adornments.Internal.IAdornment)reader.ReadObject("Border", frame.Border, null, out isRead);
					if (isRead)
						frame.Border = propertyManager.Set<DravoTec.WinForms.Adornments.Internal.IAdornment>(border, 42);
				}
				if (resetMissing && !isRead)
					ResetBorder();

				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 43))
				{
					DravoTec.WinForms.Adornments.Internal.IAdornment background = (DravoTec.WinForms.Adornments.Internal.IAdornment)reader.ReadObject("Background", frame.Background, null, out isRead);
					if (isRead)
						frame.Background = propertyManager.Set<DravoTec.WinForms.Adornments.Internal.IAdornment>(background, 43);
				}
				if (resetMissing && !isRead)
					ResetBackground();
			}

			if ((fileContents & FileContents.DataAnalysisViews) != 0)
			{
				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 44))
				{
					// The view list is read first; the two fix-ups below work on the collection
					// just read and run only when isRead is true.
					DataAnalysisViewCollection views = (DataAnalysisViewCollection)reader.ReadCollection("DataAnalysisViews", dataAnalysisViewList, typeof(DataAnalysisViewCollection), typeof(DataAnalysisView), out isRead);
					if (isRead)
						dataAnalysisViewList = propertyManager.Set<DataAnalysisViewCollection>(views, 44);
					// the Default View shows the chart's own transformer, not a copy of its own
					DataAnalysisView defaultView = isRead && views != null ? views["Default View"] : null;
					// Only the first transformer is used. If there are no data-source settings or
					// no transformers, the default view keeps the transformer it was read with.
					if (defaultView != null && dataSourceOptions != null && dataSourceOptions.Transformers.Count > 0)
						defaultView.Transformer = dataSourceOptions.Transformers[0];
					// a view drilled into is listed and held by the view it drills down from: both take the listed one, which has its parent
					if (isRead && views != null)
					{
						// Each view's DrillDownView is replaced by the list entry with the same
						// ID. A drill-down whose ID is not in the list is left as read.
						foreach (DataAnalysisView view in views)
						{
							if (view.DrillDownView != null && views.Contains(view.DrillDownView.ID))
								view.DrillDownView = views[view.DrillDownView.ID];
						}
					}
				}
				if (resetMissing && !isRead)
					dataAnalysisViewList = propertyManager.Reset<DataAnalysisViewCollection>(44, null);

				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 45))
				{
					// The drill-down type is read or reset only with DataAnalysisViews, like the
					// view list.
					DrillDownType drillDownType = (DrillDownType)(int)reader.ReadEnum("DrillDownType", typeof(DrillDownType), out isRead);
					if (isRead)
						drillDownMode = propertyManager.Set<DrillDownType>(drillDownType, 45);
				}
				if (resetMissing && !isRead)
					ResetDrillDownType();
			}

			if ((fileContents & FileContents.UndoStack) != 0)
			{
				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 46))
				{
					// The undo/redo state is read or reset only when fileContents includes
					// UndoStack.
					UndoRedo undo = (UndoRedo)reader.ReadObject("UndoRedo", undoRedo, typeof(UndoRedo), out isRead);
					if (isRead)
						undoRedo = propertyManager.Set<UndoRedo>(undo, 46);
				}
				if (resetMissing && !isRead)
					undoRedo = propertyManager.Reset<UndoRedo>(46, null);
			}

			if ((fileContents & FileContents.Internet) != 0)
			{
				isRead = false;
				if (propertyManager.ShouldSerialize(reader, 47))
				{
					Size imageSize = default(Size);
					// The Size value goes through the SerializationExtenders.Read helper rather
					// than reader.Read.
					isRead = SerializationExtenders.Read(reader, "ExportImageSize", ref imageSize);
					if (isRead)
						exportImageSize = propertyManager.Set<Size>(imageSize, 47);
				}
				if (resetMissing && !isRead)
					ResetExportImageSize();
			}

			isRead = false;
			if (propertyManager.ShouldSerialize(reader, 48))
			{
				// ActionBar is read in every mode, with no fileContents flag.
				FieldChooserForm actionBar = (FieldChooserForm)reader.ReadObject("ActionBar", actionBarInstance, typeof(FieldChooserForm), out isRead);
				if (isRead)
					actionBarInstance = propertyManager.Set<FieldChooserForm>(actionBar, 48);
			}
			if (resetMissing && !isRead)
				actionBarInstance = propertyManager.Reset<FieldChooserForm>(48, null);

			// ReadChartComponents runs only on the normal path; when ReadState handled the load,
			// Load returned before reaching it.
			ReadChartComponents(reader);
		}
	}
}
