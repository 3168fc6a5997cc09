using System;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using SysaVo.WinForms;
using SysaVo.WinForms.Internal;
using DockArea = DravoTec.WinForms.DockArea;

namespace DravoTec.WinForms
{
	/// <summary>
	/// A special title that can be used as an annotation or bounded to a dockable area in the chart
	/// object.
	/// </summary>
	[TypeConverter(typeof(InstanceDescriptorConverter))]
	[DefaultProperty("Text")]
	public class TitleDockable: Title, IPropertyManagerContainer
	{
		/// <summary>
		/// The titles dockable constructor.
		/// </summary>
		public TitleDockable()
		{
		}
		
		/// <summary>
		/// The titles dockable constructor.
		/// </summary>
		/// <param name="text">The title Content</param>
		public TitleDockable(string text)
			: this()
		{
			Text = text;
		}
		
		private static readonly string[] propertyNames;
		
		/// <summary>
		/// Specifies the default dockable area.
		/// </summary>
		protected override DockArea DefaultDock
		{
			get
			{
				return DockArea.Top;
			}
		}
		
		/// <summary>
		/// Obtains the title of the object and the ContextMenu Identifier.
		/// </summary>
		/// <param name="title">Set to the Title of this object type.</param>
		/// <returns>The command menu id.</returns>
		protected override int GetCommandMenu(out string title)
		{
			// The base call only fills title. Its return value is replaced by this type's menu id.
			base.GetCommandMenu (out title);
			return 29476;
		}
		
		/// <summary>
		/// Gets or sets the area of the chart this title will try to bound to.
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue(DockArea.Top)]
		[LocalizedDescription("TitleDockable.DockArea")]
		public new DockArea Dock
		{
			get
			{
				return base.Dock;
			}
			set
			{
				base.Dock = value;
				UpdateMargin();
			}
		}
		
		/// <summary>
		/// Whether the title is docked against the plot area or all data areas.
		/// </summary>
		public bool PlotAreaOnly
		{
			get
			{
				return (Flags & TitleOptions.PlotAreaOnly) != 0;
			}
			set
			{
				if (value)
					Flags |= TitleOptions.PlotAreaOnly;
				else
					Flags &= ~TitleOptions.PlotAreaOnly;
			}
		}
		
		private PropertyManager propertyManager = new PropertyManager(propertyNames, new int[0]);
		
		PropertyManager.ContainerCollection PropertyManagers
			{ get { return null; } }
		
		
		[CLSCompliant(false)]
		protected override void ResolveNestedProperties(BinaryWriter savedPropertyManagers,
			int level, int index, bool reverseOperations, out bool isAnyPropertySet,
			out bool isAnyPropertyDirty
		) {
			propertyManager.SaveState(savedPropertyManagers, level, index);
			// This level's state is written first, then the base's at level+1.
			// RestorePropertyManagers must read in the same order.
			base.ResolveNestedProperties(savedPropertyManagers, level+1, 0,
				reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty
			);
			isAnyPropertySet = isAnyPropertySet || propertyManager.IsAnySet;
			isAnyPropertyDirty = isAnyPropertyDirty || propertyManager.IsAnyDirty;
		}
		
		[CLSCompliant(false)]
		protected override void RestorePropertyManagers(BinaryReader savedPropertyManagers,
			int level, int index, bool reverseOperations
		) {
			propertyManager.RestoreFromState(savedPropertyManagers, level, index);
			// Mirrors the write order in ResolveNestedProperties: this level first, then the base
			// at level+1.
			base.RestorePropertyManagers(savedPropertyManagers, level+1, 0, reverseOperations);
		}
		
		protected override void ResetDirty()
		{
			base.ResetDirty();
			propertyManager.ResetDirty();
		}
		
		protected override void MakeSetDirty()
		{
			base.MakeSetDirty();
			propertyManager.MakeSetDirty();
		}
		
		[CLSCompliant(false)]
		protected override void Save(IPersistWriter writer)
		{
			base.Save(writer);
			propertyManager.Save(writer);
			bool isLightWeight = (writer.Style & PersistStyle.LightWeight) != 0;
			// Written only in the light-weight style, and only when index 0 should be serialized.
			if (isLightWeight && propertyManager.ShouldSerialize(writer, 0))
				writer.Write("PlotAreaOnly", PlotAreaOnly);
		}
		
		[CLSCompliant(false)]
		protected override void Load(IPersistReader reader)
		{
			base.Load(reader);
			propertyManager.Load(reader);
			bool isLightWeight = (reader.Style & PersistStyle.LightWeight) != 0;
			// Without Merge, a value absent from the stream clears PlotAreaOnly. With Merge, the
			// current value is kept.
			bool resetMissing = (reader.Style & PersistStyle.Merge) == 0;
			// PlotAreaOnly is only read in the light-weight style, matching Save. Other styles
			// return before any reset.
			if (!isLightWeight)
				return;
			bool found = false;
			if (propertyManager.ShouldSerialize(reader, 0)) {
				bool newPlotAreaOnly = false;
				found = reader.Read("PlotAreaOnly", ref newPlotAreaOnly);
				TitleOptions newFlags = newPlotAreaOnly
					? Flags | TitleOptions.PlotAreaOnly
					: Flags & ~TitleOptions.PlotAreaOnly;
				// Flags change only when the stream held the value. Otherwise newFlags is
				// discarded.
				if (found)
					Flags = propertyManager.Set<TitleOptions>(newFlags, 0);
			}
			if (resetMissing && !found)
				ResetPlotAreaOnly();
		}
		
		bool ShouldSerializePlotAreaOnly()
		{
			return propertyManager.IsSet(0);
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetPlotAreaOnly()
		{
			// Clears the PlotAreaOnly bit and hands index 0 back to its default state.
			Flags = propertyManager.Reset<TitleOptions>(0, Flags & ~TitleOptions.PlotAreaOnly);
		}
		
		static TitleDockable()
		{
			// Runs before any instance field initializer, so propertyNames is filled when
			// propertyManager is built. Index 0 is "PlotAreaOnly".
			propertyNames = new string[] { "PlotAreaOnly" };
		}
	}
}
