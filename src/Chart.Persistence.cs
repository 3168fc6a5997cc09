/*
 * Saves and loads the chart through a persist writer or reader under the "CFX8" signature. On
 * save, WriteState first snapshots nested property state into a memory stream, then suspends
 * layout, notifications and extensions and writes a header. ReloadFromStream later replays that
 * snapshot and lifts the suspension. On load, ReadState reads the header and suspends the same
 * things. ReadChartComponents then rebuilds missing sub-objects, reattaches owners, commands and
 * toolbars, and resumes. Each pair raises and lowers the frame's IgnoreLayout counter together, so
 * each start call must be followed by its matching finish call.
 */
namespace DravoTec.WinForms
{
	using SysaVo.WinForms.Internal;
	using SysaVo.WinForms.Data;
	using System;
	using System.Drawing;
	using System.IO;
	using DravoTec.WinForms.Internal;
	using DravoTec.WinForms.Adornments.Internal;


	public partial class Chart
	{
		/// <summary>
		/// Bit in the writer or reader Style marking an embedded stream; when set, the build,
		/// contents, flags and license entries are neither written nor read.
		/// </summary>
		const int EmbeddedStyle = 2;
		/// <summary>
		/// Bits of the chart flags that are cleared before saving and copied into the reader's
		/// Style on load.
		/// </summary>
		const int PersistedStyleMask = 0xE0;
		const int ReadPendingFlag = 0x8000;

		/// <summary>
		/// Does nothing while frame is null; otherwise hands the frame's background and the
		/// control's BackColor to the shared painter.
		/// </summary>
		void DravoTec.WinForms.Adornments.Internal.IAdornmentHost.PaintBackground(ref PaintInfo paintInfo, ref Rectangle rect, DockBorder border)
		{
			if (frame != null)
			{
				AdornmentUtils.PaintBackground(ref paintInfo, ref rect, frame.Background, BackColor);
			}
		}

		void AttachAdornmentHost(IAdornment val_)
		{
			if (val_ != null)
			{
				val_.Host = this;
			}
		}

		void WriteState(IPersistWriter writer, ref bool handled)
		{
			bool hasNested, hasChanges;

			// The stream is replaced on every save and is read back by ReloadFromStream, so that
			// call must come after this one.
			memoryStream = new MemoryStream();
			ResolveNestedProperties(new BinaryWriter(memoryStream), 0, 0, false, out hasNested, out hasChanges);

			// For example, a Style of 3 has bit 2 set (3 & 2 = 2), so the stream counts as
			// embedded.
			bool embedded = ((int) writer.Style & EmbeddedStyle) != 0;

			if (!writer.Start(chartScale, "CFX8"))
			{
				throw new FormatException(LookupString("InvalidFileFormat"));
			}

			// Balanced by the decrement in ReloadFromStream.
			frame.IgnoreLayout += 1;
			ApplyDefaultStyle();

			FileContents contents = (FileContents) writer.FileContents;
			writer.FileVersion = 27;

			if (!embedded)
			{
				writer.Write("_Build", 27);
				writer.WriteEnum("FileContents", (ulong) (int) contents, typeof(FileContents));

				// For example, flags 0x80E5 become 0x0005 before Serialized is added, so pending
				// and style bits never reach the file.
				internalFlags &= ~(ChartFlags) (ReadPendingFlag | PersistedStyleMask);
				internalFlags |= ChartFlags.Serialized;
				writer.WriteEnum("InternalFlags", (ulong) (int) internalFlags, typeof(ChartFlags));
			}

			if ((contents & FileContents.License) != 0 && !embedded)
			{
				WriteLicense(writer);
			}
		}

		void ReloadFromStream(IPersistWriter writer)
		{
			// The snapshot is replayed only when a layout is pending; the position is reset
			// because writing left it at the end.
			if (layoutPending)
			{
				memoryStream.Position = 0L;
				RestorePropertyManagers(new BinaryReader(memoryStream), 0, 0, false);
			}

			frame.IgnoreLayout -= 1;
			ConfigureExtensions();
		}

		void WriteLicense(IPersistWriter writer)
		{
			// Entries are written without names, so ReadLicense must read them in this same order.
			writer.Write(null, errorCodeProvider.LicenseKey);
			writer.WriteEnum(null, (ulong) (int) errorCodeProvider.GetOptionFlags(), typeof(OptionFlags));
		}

		void ReadState(IPersistReader reader, ref bool handled)
		{
			previousCommands = commands;
			reader.AddAssemblyReference(typeof(DataField).Assembly.GetName());
			reader.AddAssemblyReference(AssemblyAuthorizer.ResolveControlType("SysaVo.{0}.QueryableProvider.8"), typeof(DataField).Assembly.GetName().Version);

			// Embedded streams carry no build entry, so 27 is assumed for them.
			int build = 27;
			bool embedded = ((int) reader.Style & EmbeddedStyle) != 0;

			if (!reader.Start(chartScale, "CFX8"))
			{
				throw new FormatException(LookupString("InvalidFileFormat"));
			}

			frame.IgnoreLayout += 1;
			ApplyDefaultStyle();

			FileContents contents = (FileContents) reader.FileContents;

			if (embedded)
			{
				reader.FileVersion = build;
			}
			else
			{
				reader.Read("_Build", ref build);
				reader.FileVersion = build;

				// Builds newer than 27 are rejected; 27 or older is accepted and kept in
				// FileVersion.
				if (build > 27)
				{
					throw new FormatException(LookupString("InvalidFileVersion"));
				}

				bool found;
				contents = (FileContents) (int) reader.ReadEnum("FileContents", typeof(FileContents), out found);

				// The reader's own FileContents is kept when the file has no such entry.
				if (found)
				{
					reader.FileContents = (int) contents;
				}

				internalFlags &= ~(ChartFlags) ReadPendingFlag;

				ChartFlags flags = (ChartFlags) (int) reader.ReadEnum("InternalFlags", typeof(ChartFlags), out found);
				// Style bits stored in the flags are merged into the reader's Style.
				reader.Style |= (PersistableStyle) ((int) flags & PersistedStyleMask);
				// Persistent bits come from the file, while runtime bits keep the chart's current
				// values.
				internalFlags = flags & ChartFlags.PersistentMask | internalFlags & ChartFlags.RuntimeMask;

				// Existing frame bars are cleared only when the file brings its own commands.
				if ((contents & FileContents.Commands) != 0)
				{
					ClearFrameBars(false);
				}
			}

			if ((contents & FileContents.License) != 0 && !embedded)
			{
				ReadLicense(reader);
			}

			// Updates stay suspended until ReadChartComponents resumes them and recalculates.
			if (ConditionalAttributesCollection != null)
			{
				ConditionalAttributesCollection.SuspendUpdate();
			}
		}

		/// <summary>
		/// Must follow ReadState, which raised IgnoreLayout, set Persisting and suspended
		/// conditional updates; this method undoes all three. Sub-objects the file did not supply
		/// are created fresh. Only a new globalAttributes gets InitializeDefaults, while an
		/// existing one is reattached.
		/// </summary>
		void ReadChartComponents(IPersistReader reader)
		{
			FileContents contents = (FileContents) reader.FileContents;

			if (AxisXCollection == null)
			{
				AxisXCollection = new AxisXCollection(this);
			}

			if (PaneCollection == null)
			{
				PaneCollection = new PaneCollection((IAmbient) this);
			}

			if (margins == null)
			{
				margins = new Margins((IAmbient) this);
			}

			if (attributes3D == null)
			{
				attributes3D = new Attributes3D(this);
			}

			if (globalAttributes != null)
			{
				globalAttributes.Attach(this);
			}
			else
			{
				globalAttributes = new GlobalAttributes(this);
				globalAttributes.InitializeDefaults();
			}

			if (highlightAttributes == null)
			{
				highlightAttributes = new HighlightAttributes(this);
			}

			if (personalizeAttributes == null)
			{
				personalizeAttributes = new PersonalizeAttributes(this);
			}

			if (selectionAttributes == null)
			{
				selectionAttributes = new SelectionAttributes(this);
			}

			if (dataValues == null)
			{
				dataValues = new DataValues(this);
			}

			if (actionBarInstance != null)
			{
				actionBarInstance.AttachFrame((IFrameAmbient) this);
			}

			// chartData and dataValues refer to the same object from here on.
			chartData = dataValues;

			if (randomData != null)
			{
				randomData.AttachValues(dataValues);
			}

			if (undoRedo == null)
			{
				undoRedo = new UndoRedo(this);
			}
			else if (undoRedo.Chart == null)
			{
				undoRedo.Chart = this;
			}

			// This runs after globalAttributes is guaranteed to exist, because the horizontal
			// setting is taken from it.
			chartScale.m_horizontalChart = globalAttributes.IsHorizontal();
			chartScale.UpdateGallery();
			chartScale.m_chartStyleMask = chartStyles;
			((IAmbient) this).ReloadLegendBox();
			// The frame is emptied before the bars are registered again, so no bar is left over
			// from before the load.
			frame.RemoveAll(false);
			RegisterDockableBar((IDockableBar) primaryToolBar);
			RegisterDockableBar((IDockableBar) bottomToolBar);
			RegisterDockableBar((IDockableBar) LegendBox);
			RegisterDockableBar((IDockableBar) dataEditor);
			AmbientUtils.SetAmbient(TitleCollection, this);
			AmbientUtils.SetAmbient(dataValues, this);
			AmbientUtils.SetAmbient(SeriesAttributes, this);
			AmbientUtils.SetAmbient(PointAttributes, this);
			AmbientUtils.SetAmbient(printer, this);
			AmbientUtils.SetAmbient(ConditionalAttributesCollection, this);
			AmbientUtils.SetAmbient(PaneCollection, this);
			AmbientUtils.SetAmbient(AxisXCollection, this);
			AmbientUtils.SetAmbient(margins, this);
			AmbientUtils.SetAmbient(attributes3D, this);
			AmbientUtils.SetAmbient(selectionAttributes, this);
			AmbientUtils.SetAmbient(highlightAttributes, this);
			AmbientUtils.SetAmbient(dataEditor, this);
			AmbientUtils.SetAmbient(legendBox, this);
			AmbientUtils.SetAmbient(primaryToolBar, this);
			AmbientUtils.SetAmbient(bottomToolBar, this);
			AmbientUtils.SetAmbient(dataAnalysisViewList, this);
			AttachAdornmentHost(adornment);

			if (dataSourceOptions != null)
			{
				dataSourceOptions.Attach(this);
			}

			if (personalizeAttributes != null)
			{
				personalizeAttributes.Attach(this);
			}

			// The second argument is true when loading replaced the commands object captured in
			// ReadState.
			if (commands != null)
			{
				ConfigureCommands(true, previousCommands != commands, true);
			}

			ConfigureCommands(false, false, false);

			if (primaryToolBar != null)
			{
				ToolBarHelper.PrepareToolBar((ICommandCollection) commands, primaryToolBar.InnerToolBar, false, IsRichClient);
			}

			if (bottomToolBar != null)
			{
				ToolBarHelper.PrepareToolBar((ICommandCollection) commands, bottomToolBar.InnerToolBar, true, IsRichClient);
			}

			ConfigureExtensions();

			// Compaction is applied again with the loaded factor.
			if (dataValues.Compacted)
			{
				dataValues.Compact(dataValues.CompactedBy);
			}

			SynchronizeSeries();
			SynchronizePoints();

			if (ConditionalAttributesCollection != null)
			{
				ConditionalAttributesCollection.ResumeUpdate();
				ConditionalAttributesCollection.Recalculate();
			}

			// A full invalidation is queued while layout is still suppressed, and the counter is
			// lowered afterwards.
			InvalidateLayout(RepaintFlags.Margins | RepaintFlags.SizeChanged | RepaintFlags.Update3D | RepaintFlags.ReorderSeries | RepaintFlags.DataBind | RepaintFlags.CommandsAll | RepaintFlags.NoDirty | RepaintFlags.RecalcLayoutFull | RepaintFlags.InvalidateAll);
			frame.IgnoreLayout -= 1;

			// The scale is recalculated when the stream is embedded or the file held no scale
			// contents.
			if (((int) reader.Style & EmbeddedStyle) != 0 || (contents & FileContents.Scale) == 0)
			{
				InvalidateLayout(RepaintFlags.RecalcScale);
			}

			previousCommands = null;
		}

		void ReadLicense(IPersistReader reader)
		{
			string licenseKey = null;
			// Reads the two license entries in the order WriteLicense wrote them, so the stream
			// stays aligned for what follows.
			bool found = reader.Read(null, ref licenseKey);
			reader.ReadEnum(null, typeof(OptionFlags), out found);
		}

		void ApplyDefaultStyle()
		{
			// The counterpart to ConfigureExtensions, which re-enables notifications and clears
			// Persisting.
			internalFlags |= ChartFlags.Persisting;
			globalAttributes.EnableNotifications(false);

			if (extensions != null)
			{
				extensions.SetChart(null);
			}
		}

		void ConfigureExtensions()
		{
			if (extensions != null)
			{
				extensions.SetChart(this);
			}

			globalAttributes.EnableNotifications(true);
			internalFlags &= ~ChartFlags.Persisting;
		}
	}
}
