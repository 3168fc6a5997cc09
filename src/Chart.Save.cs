/*
 * Writes the chart's persisted state to an IPersistWriter and forwards the persistence interface's
 * Load call to the class's own Load. Save first lets WriteState take over the whole write.
 * Otherwise it saves the property manager and then writes a fixed sequence of named entries. Each
 * entry is gated by the FileContents flags read from the writer, by
 * propertyManager.ShouldSerialize with a per-property index, or by both. When the writer's Style
 * has its 2 bit set, a group of interaction settings is added, while text contents, Data and
 * Commands are skipped. ReloadFromStream receives the same writer at the end.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using DravoTec.WinForms;
using DravoTec.WinForms.Adornments;

namespace DravoTec.WinForms
{
	public partial class Chart : Control, SysaVo.WinForms.Internal.IPropertyManagerContainer, DravoTec.WinForms.Internal.IFrameClient, DravoTec.WinForms.Adornments.Internal.IAdornmentHost, DravoTec.WinForms.Internal.IContainerX, DravoTec.WinForms.Internal.IDualData, DravoTec.WinForms.Internal.IDataAmbient, DravoTec.WinForms.Internal.IAmbient, DravoTec.WinForms.Internal.IFrameAmbient, DravoTec.WinForms.Internal.IDisplayAmbient, SysaVo.WinForms.Internal.IStringAmbient, SysaVo.WinForms.Internal.ILinkHost, SysaVo.WinForms.Internal.IPaintDCHost, SysaVo.WinForms.Internal.IPersistable, SysaVo.WinForms.Internal.IItemSelectionProvider, SysaVo.WinForms.Internal.IToolTipSelectionProvider, IListSource, SysaVo.WinForms.Data.Internal.IDataFieldContainer, SysaVo.WinForms.Internal.IReversibleOperationProvider, ISerializable, ISupportInitialize, IChartComponent
	{
		/// <summary>
		/// Entries go out in source order, so moving a block changes the sequence of entries in the
		/// output. Indices 14, 23, 29 and 37 are never passed to ShouldSerialize; the text
		/// contents, Data, Extensions and Commands written at those positions depend only on
		/// FileContents and the Style flag.
		/// </summary>
		[CLSCompliant(false)]
		protected virtual void Save(SysaVo.WinForms.Internal.IPersistWriter writer)
		{
			// WriteState can set handled to true, which ends Save at once. In that case nothing
			// else is written, including the property manager's own state, and ReloadFromStream is
			// not called.
			bool handled = false;
			this.WriteState(writer, ref handled);
			if (handled)
			{
				return;
			}
			// The property manager saves its state before any named entry, and it then answers
			// every ShouldSerialize query below.
			this.propertyManager.Save(writer);
			// Only the value 2 in Style is tested. For example, Style 3 gives 3 & 2 = 2, so flag
			// is true; Style 1 gives 0, so flag is false.
			bool flag = ((int)writer.Style & 2) != 0;
			// The writer decides which content groups are written; each flag test below checks one
			// group bit of this value.
			FileContents fileContents = (FileContents)writer.FileContents;
			if (this.propertyManager.ShouldSerialize(writer, 0))
			{
				writer.Write("Antialiasing", this.Antialiasing);
			}
			if (this.propertyManager.ShouldSerialize(writer, 1))
			{
				// This writes the chart's stored binaryFileContents field, not the fileContents
				// value taken from the writer, so the two can differ.
				writer.WriteEnum("TemplateContents", (ulong)(int)this.binaryFileContents, typeof(FileContents));
			}
			if (this.propertyManager.ShouldSerialize(writer, 2))
			{
				writer.WriteObject("PlotAreaMargin", this.margins, typeof(Margins));
			}
			if (this.propertyManager.ShouldSerialize(writer, 3))
			{
				writer.WriteObject("View3D", this.attributes3D, typeof(Attributes3D));
			}
			if (this.propertyManager.ShouldSerialize(writer, 4))
			{
				writer.WriteEnum("AxesStyle", (ulong)(int)this.axesLayout, typeof(AxesStyle));
			}
			if (this.propertyManager.ShouldSerialize(writer, 5))
			{
				writer.WriteEnum("AllowChanges", (ulong)(int)this.allowChanges, typeof(AllowChanges));
			}
			if (this.propertyManager.ShouldSerialize(writer, 6))
			{
				writer.WriteEnum("ExtraStyle", (ulong)(int)this.chartStyles, typeof(ChartStyles));
			}
			// These five entries are written only when the Style 2 bit is set. They are still
			// subject to their own ShouldSerialize indices 7 to 11.
			if (flag)
			{
				if (this.propertyManager.ShouldSerialize(writer, 7))
				{
					writer.Write("AllowDrag", this.AllowDrag);
				}
				if (this.propertyManager.ShouldSerialize(writer, 8))
				{
					writer.Write("ContextMenus", this.ContextMenus);
				}
				if (this.propertyManager.ShouldSerialize(writer, 9))
				{
					writer.Write("Crosshairs", this.Crosshairs);
				}
				if (this.propertyManager.ShouldSerialize(writer, 10))
				{
					writer.Write("ToolTips", this.ToolTips);
				}
				if (this.propertyManager.ShouldSerialize(writer, 11))
				{
					writer.Write("Monochrome", this.Monochrome);
				}
			}
			if (this.propertyManager.ShouldSerialize(writer, 12))
			{
				writer.Write("ToolTipFormat", this.toolTipFormatValue);
			}
			if ((fileContents & FileContents.Personalization) != 0)
			{
				if (this.propertyManager.ShouldSerialize(writer, 13))
				{
					writer.WriteObject("Personalize", this.personalizeAttributes, typeof(PersonalizeAttributes));
				}
			}
			// Text contents are written through SaveTextContents rather than as a single entry,
			// and never when the Style 2 bit is set.
			if ((fileContents & FileContents.Text) != 0 && !flag)
			{
				this.SaveTextContents(writer);
			}
			if (this.propertyManager.ShouldSerialize(writer, 15))
			{
				writer.Write("Culture", this.cultureValue);
			}
			if (this.propertyManager.ShouldSerialize(writer, 16))
			{
				writer.WriteObject("Highlight", this.highlightAttributes, typeof(HighlightAttributes));
			}
			if (this.propertyManager.ShouldSerialize(writer, 17))
			{
				writer.WriteObject("Selection", this.selectionAttributes, typeof(SelectionAttributes));
			}
			// Colors are grouped with Palette under the same ColorsAndStyles bit, but Palette is
			// written much later in the sequence.
			if ((fileContents & FileContents.ColorsAndStyles) != 0)
			{
				if (this.propertyManager.ShouldSerialize(writer, 18))
				{
					writer.Write("BackColor", this.backColor);
				}
				if (this.propertyManager.ShouldSerialize(writer, 19))
				{
					writer.Write("PlotAreaColor", this.borderColor);
				}
				if (this.propertyManager.ShouldSerialize(writer, 20))
				{
					writer.Write("ForeColor", this.foreColor);
				}
				if (this.propertyManager.ShouldSerialize(writer, 21))
				{
					writer.Write("PageColor", this.pageColor);
				}
			}
			if ((fileContents & FileContents.Fonts) != 0)
			{
				if (this.propertyManager.ShouldSerialize(writer, 22))
				{
					writer.Write("Font", this.captionFont);
				}
			}
			if ((fileContents & FileContents.Data) != 0)
			{
				// Data has no ShouldSerialize check, so with the Data bit set and flag false it is
				// always written. RandomData, by contrast, can still be written when flag is true.
				if (!flag)
				{
					writer.WriteObject("Data", this.dataValues, typeof(DataValues));
				}
				if (this.propertyManager.ShouldSerialize(writer, 24))
				{
					writer.WriteObject("RandomData", this.randomData, typeof(RandomData));
				}
			}
			if ((fileContents & FileContents.DataBind) != 0)
			{
				if (this.propertyManager.ShouldSerialize(writer, 25))
				{
					writer.WriteObject("DataSourceSettings", this.dataSourceOptions, typeof(DataSourceSettings));
				}
			}
			if ((fileContents & FileContents.ScrollZoomInfo) != 0)
			{
				if (this.propertyManager.ShouldSerialize(writer, 26))
				{
					writer.Write("Zoom", this.zoomEnabled);
				}
			}
			if (this.propertyManager.ShouldSerialize(writer, 27))
			{
				writer.WriteCollection("Panes", this.PaneCollection, typeof(PaneCollection), typeof(Pane));
			}
			if (this.propertyManager.ShouldSerialize(writer, 28))
			{
				writer.WriteCollection("AxesX", this.AxisXCollection, typeof(AxisXCollection), typeof(AxisX));
			}
			// Extensions is written whenever its bit is set, with no ShouldSerialize query.
			if ((fileContents & FileContents.Extensions) != 0)
			{
				writer.WriteObject("Extensions", this.extensions, typeof(ExtensionCollection));
			}
			if (this.propertyManager.ShouldSerialize(writer, 30))
			{
				writer.WriteObject("AllSeries", this.globalAttributes, typeof(GlobalAttributes));
			}
			if ((fileContents & FileContents.SeriesAttributes) != 0)
			{
				if (this.propertyManager.ShouldSerialize(writer, 31))
				{
					writer.WriteCollection("Series", this.SeriesAttributes, typeof(SeriesAttributesCollection), null);
				}
			}
			if (this.propertyManager.ShouldSerialize(writer, 32))
			{
				writer.WriteCollection("ConditionalAttributes", this.ConditionalAttributesCollection, typeof(ConditionalAttributesCollection), null);
			}
			if ((fileContents & FileContents.PerPointAttributes) != 0)
			{
				// The existing conditional-attribute collection decides this write. If it is null,
				// ShouldSerialize(33) decides. If it is empty, Points is written regardless of
				// index 33. If it holds, for example, two entries, Points is not written at all.
				if ((this.propertyManager.ShouldSerialize(writer, 33) && (object)this.ConditionalAttributesCollection == null) || ((object)this.ConditionalAttributesCollection != null && this.ConditionalAttributesCollection.Count == 0))
				{
					writer.WriteCollection("Points", this.PointAttributes, typeof(PointAttributesCollection), typeof(PointAttributes));
				}
			}
			if ((fileContents & FileContents.Titles) != 0)
			{
				if (this.propertyManager.ShouldSerialize(writer, 34))
				{
					writer.WriteCollection("Titles", this.TitleCollection, typeof(TitleCollection), typeof(TitleDockable));
				}
			}
			if ((fileContents & FileContents.ColorsAndStyles) != 0)
			{
				if (this.propertyManager.ShouldSerialize(writer, 35))
				{
					writer.WriteObject("Palette", this.palette, typeof(DravoTec.WinForms.Internal.Palette));
				}
			}
			if ((fileContents & FileContents.PrinterInfo) != 0)
			{
				if (this.propertyManager.ShouldSerialize(writer, 36))
				{
					writer.WriteObject("Printer", this.printer, typeof(Printer));
				}
			}
			// As with Data, Commands skips ShouldSerialize and is suppressed only by the Style 2
			// bit.
			if ((fileContents & FileContents.Commands) != 0 && !flag)
			{
				writer.WriteObject("Commands", this.commands, typeof(SysaVo.WinForms.CommandCollection));
			}
			if ((fileContents & FileContents.DockableBars) != 0)
			{
				if (this.propertyManager.ShouldSerialize(writer, 38))
				{
					writer.WriteObject("ToolBar", this.primaryToolBar, typeof(DockableToolBar));
				}
				if (this.propertyManager.ShouldSerialize(writer, 39))
				{
					writer.WriteObject("MenuBar", this.bottomToolBar, typeof(DockableToolBar));
				}
				if (this.propertyManager.ShouldSerialize(writer, 40))
				{
					writer.WriteObject("LegendBox", this.legendBox, typeof(LegendBox));
				}
				if (this.propertyManager.ShouldSerialize(writer, 41))
				{
					writer.WriteObject("DataGrid", this.dataEditor, typeof(DataGrid));
				}
				if (this.propertyManager.ShouldSerialize(writer, 42))
				{
					// Border and Background are written with a null type argument, unlike the
					// other WriteObject calls here, which pass an explicit type.
					writer.WriteObject("Border", this.frame.Border, null);
				}
				if (this.propertyManager.ShouldSerialize(writer, 43))
				{
					writer.WriteObject("Background", this.frame.Background, null);
				}
			}
			if ((fileContents & FileContents.DataAnalysisViews) != 0)
			{
				// A non-empty view list forces this write even when ShouldSerialize(44) returns
				// false. For example, a single view makes the condition true.
				if (this.propertyManager.ShouldSerialize(writer, 44) || (this.dataAnalysisViewList != null && this.dataAnalysisViewList.Count > 0))
				{
					writer.WriteCollection("DataAnalysisViews", this.dataAnalysisViewList, typeof(DataAnalysisViewCollection), typeof(DataAnalysisView));
				}
				if (this.propertyManager.ShouldSerialize(writer, 45))
				{
					writer.WriteEnum("DrillDownType", (ulong)(int)this.drillDownMode, typeof(DrillDownType));
				}
			}
			if ((fileContents & FileContents.UndoStack) != 0)
			{
				if (this.propertyManager.ShouldSerialize(writer, 46))
				{
					writer.WriteObject("UndoRedo", this.undoRedo, typeof(UndoRedo));
				}
			}
			if ((fileContents & FileContents.Internet) != 0)
			{
				if (this.propertyManager.ShouldSerialize(writer, 47))
				{
					// The export image size goes through the SerializationExtenders helper rather
					// than a method on the writer itself.
					SysaVo.WinForms.Internal.SerializationExtenders.Write(writer, "ExportImageSize", this.exportImageSize);
				}
			}
			if (this.propertyManager.ShouldSerialize(writer, 48))
			{
				writer.WriteObject("ActionBar", this.actionBarInstance, typeof(FieldChooserForm));
			}
			// This runs last, after every entry has been written, and is reached only when
			// WriteState did not handle the save.
			this.ReloadFromStream(writer);
		}

		/// <summary>
		/// The explicit interface implementation only forwards the reader to the class's Load
		/// method, so loading logic lives there.
		/// </summary>
		void SysaVo.WinForms.Internal.IPersistable.Load(SysaVo.WinForms.Internal.IPersistReader reader)
		{
			Load(reader);
		}
	}
}
