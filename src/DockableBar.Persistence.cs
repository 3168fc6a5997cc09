/*
 * Persists a dockable bar's settings and forwards some mouse events. Save writes up to nine
 * properties, each gated by the property manager at indices 0 through 8. Load reads them back in
 * the same order, setting each value it finds through the manager and otherwise resetting it.
 * ResolveNestedProperties and RestorePropertyManagers write and read the manager state in a binary
 * stream, descending into the titles collection one level deeper, so the two must visit containers
 * in the same order. The dirty-flag helpers reach the same titles container through
 * CreateContainerCollection.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;

using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms {
	public abstract partial class DockableBar : IDockableBarMouse, IPropertyManagerContainer, IPersistable {
		protected virtual void OnMouseHover(Point location) { }
		void IDockableBarMouse.OnMouseHover(Point location) { this.OnMouseHover(location); }
		protected virtual void OnCancel()
		{
		}
		/// <summary>
		/// The explicit interface version does not call the protected OnCancel; it only passes the
		/// cancel on to childBar, and does nothing when there is no child bar.
		/// </summary>
		void IDockableBarMouse.OnCancel()
		{
			if (this.childBar != null)
				this.childBar.OnCancel();
		}

		/// <summary>
		/// Builds a fresh one-slot collection on each call, holding only titles at position 0,
		/// which is the container the nested save, restore and dirty operations walk into.
		/// </summary>
		private PropertyManager.ContainerCollection CreateContainerCollection()
		{
			var containers = new PropertyManager.ContainerCollection(1);
			containers.Add(this.titles, 0);
			return containers;
		}
		/// <summary>
		/// Writes this bar's manager state at the given level and index, clears both out flags,
		/// then recurses into titles at level + 1, index 0, where they can be raised. Example: a
		/// bar saved at level 0, index 3 has its titles saved at level 1, index 0.
		/// </summary>
		[System.CLSCompliant(false)]
		protected virtual void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			this.propertyManager.SaveState(savedPropertyManagers, level, index);
			isAnyPropertyDirty = isAnyPropertySet = false;
			CreateContainerCollection().ResolveNestedProperties(ref this.propertyManager, savedPropertyManagers, level + 1, 0, reverseOperations, ref isAnyPropertySet, ref isAnyPropertyDirty);
		}
		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty) { this.ResolveNestedProperties(savedPropertyManagers, level, index, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty); }

		/// <summary>
		/// Reads in the same order ResolveNestedProperties wrote, this bar's state first and then
		/// the titles at level + 1, so stream positions line up; reordering either side would
		/// misread the stream.
		/// </summary>
		[System.CLSCompliant(false)]
		protected virtual void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			this.propertyManager.RestoreFromState(savedPropertyManagers, level, index);
			CreateContainerCollection().RestorePropertyManagers(ref this.propertyManager, savedPropertyManagers, level + 1, 0, reverseOperations);
		}
		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations) { this.RestorePropertyManagers(savedPropertyManagers, level, index, reverseOperations); }

		/// <summary>
		/// The manager is passed by reference, so the container call can replace this bar's
		/// manager.
		/// </summary>
		protected virtual void ResetDirty()
		{
			CreateContainerCollection().ResetDirty(ref this.propertyManager);
		}
		void IPropertyManagerContainer.ResetDirty() { this.ResetDirty(); }

		protected virtual void MakeSetDirty()
		{
			CreateContainerCollection().MakeSetDirty(ref this.propertyManager);
		}
		void IPropertyManagerContainer.MakeSetDirty() { this.MakeSetDirty(); }

		// IPersistable Members
		void IPersistable.Save(IPersistWriter writer) { this.Save(writer); }
		/// <summary>
		/// Titles also need the SupportTitles bar flag, and Width and Height are skipped when
		/// autoSize is true, so an auto-sized bar stores no size.
		/// </summary>
		[System.CLSCompliant(false)]
		protected virtual void Save(IPersistWriter writer)
		{
			this.propertyManager.Save(writer);
			if (this.propertyManager.ShouldSerialize(writer, 0) && (this.barFlags & BarFlags.SupportTitles) != 0)
				writer.WriteCollection("Titles", this.titles, typeof(TitleCollection), typeof(TitleDockable));
			if (this.propertyManager.ShouldSerialize(writer, 1))
				writer.Write("BackColor", this.backColorValue);
			if (this.propertyManager.ShouldSerialize(writer, 2))
				writer.WriteEnum("Border", (ulong)this.dockBorder, typeof(DockBorder));
			if (this.propertyManager.ShouldSerialize(writer, 3))
				writer.Write("ZOrder", this.zOrderValue);
			if (this.propertyManager.ShouldSerialize(writer, 4))
				writer.Write("Visible", this.isCompact);
			if (this.propertyManager.ShouldSerialize(writer, 5))
				writer.WriteEnum("Dock", (ulong)this.dockArea, typeof(DockArea));
			if (this.propertyManager.ShouldSerialize(writer, 6))
				writer.Write("AutoSize", this.autoSize);
			// "Width" is stored from dragOffset, and Load reads it back into the same field.
			if (this.propertyManager.ShouldSerialize(writer, 7) && !this.autoSize)
				writer.Write("Width", this.dragOffset);
			if (this.propertyManager.ShouldSerialize(writer, 8) && !this.autoSize)
				writer.Write("Height", this.fixedHeight);
		}
		void IPersistable.Load(IPersistReader reader) { this.Load(reader); }
		[System.CLSCompliant(false)]
		protected virtual void Load(IPersistReader reader)
		{
			bool handled = false;
			// When ReadLegacyFlags sets handled, none of the indexed properties are read and
			// ReadPersistedState is not called.
			this.ReadLegacyFlags(reader, ref handled);
			if (handled)
				return;
			this.propertyManager.Load(reader);
			// With the Defaults style, a property missing from the reader keeps its current value.
			// Without it, every property not found is reset, e.g. an absent "BackColor" becomes
			// Color.Empty through ResetBackColor.
			var serializeDefault = (reader.Style & SysaVo.WinForms.Internal.PersistStyle.Defaults) != 0;
			bool found = false;

			if (this.propertyManager.ShouldSerialize(reader, 0) && (this.barFlags & BarFlags.SupportTitles) != 0)
			{
				TitleCollection titlesValue = (TitleCollection)reader.ReadCollection("Titles", this.titles, typeof(TitleCollection), typeof(TitleDockable), out found);
				if (found)
					this.titles = this.propertyManager.Set(titlesValue, 0);
			}
			// found is still false when titles are unsupported or not serializable, so without the
			// Defaults style titles are reset to null.
			if (!serializeDefault && !found)
				this.titles = this.propertyManager.Reset<TitleCollection>(0, null);

			// found is cleared before each property so that a hit on the previous one cannot
			// suppress this property's reset.
			found = false;
			if (this.propertyManager.ShouldSerialize(reader, 1))
			{
				Color colorValue = default(Color);
				found = reader.Read("BackColor", ref colorValue);
				if (found)
					this.backColorValue = this.propertyManager.Set(colorValue, 1);
			}
			if (!serializeDefault && !found)
				ResetBackColor();

			found = false;
			if (this.propertyManager.ShouldSerialize(reader, 2))
			{
				DockBorder borderValue = (DockBorder)reader.ReadEnum("Border", typeof(DockBorder), out found);
				if (found)
					this.dockBorder = this.propertyManager.Set(borderValue, 2);
			}
			if (!serializeDefault && !found)
				ResetBorder();

			found = false;
			if (this.propertyManager.ShouldSerialize(reader, 3))
			{
				int zOrder = 0;
				found = reader.Read("ZOrder", ref zOrder);
				if (found)
					this.zOrderValue = this.propertyManager.Set(zOrder, 3);
			}
			if (!serializeDefault && !found)
				ResetZOrder();

			found = false;
			if (this.propertyManager.ShouldSerialize(reader, 4))
			{
				bool visible = false;
				found = reader.Read("Visible", ref visible);
				if (found)
					this.isCompact = this.propertyManager.Set(visible, 4);
			}
			if (!serializeDefault && !found)
				ResetVisible();

			found = false;
			if (this.propertyManager.ShouldSerialize(reader, 5))
			{
				DockArea dockValue = (DockArea)reader.ReadEnum("Dock", typeof(DockArea), out found);
				if (found)
					this.dockArea = this.propertyManager.Set(dockValue, 5);
			}
			if (!serializeDefault && !found)
				ResetDock();

			found = false;
			if (this.propertyManager.ShouldSerialize(reader, 6))
			{
				bool autoSizeValue = false;
				found = reader.Read("AutoSize", ref autoSizeValue);
				if (found)
					this.autoSize = this.propertyManager.Set(autoSizeValue, 6);
			}
			if (!serializeDefault && !found)
				ResetAutoSize();

			// AutoSize was loaded above, so the value just read decides this step. If autoSize is
			// now true, both size reads are skipped, found stays false, and without the Defaults
			// style ResetWidth and ResetHeight run.
			found = false;
			if (this.propertyManager.ShouldSerialize(reader, 7) && !this.autoSize)
			{
				int width = 0;
				found = reader.Read("Width", ref width);
				if (found)
					this.dragOffset = this.propertyManager.Set(width, 7);
			}
			if (!serializeDefault && !found)
				ResetWidth();

			found = false;
			if (this.propertyManager.ShouldSerialize(reader, 8) && !this.autoSize)
			{
				int height = 0;
				found = reader.Read("Height", ref height);
				if (found)
					this.fixedHeight = this.propertyManager.Set(height, 8);
			}
			if (!serializeDefault && !found)
				ResetHeight();

			// The remaining state is read only after all indexed properties have been applied.
			this.ReadPersistedState(reader);
		}

		/// <summary>
		/// BackColor counts as serializable only while manager slot 1 is marked set.
		/// </summary>
		private bool ShouldSerializeBackColor() { return this.propertyManager.IsSet(1); }
		/// <summary>
		/// Returns slot 1 to Color.Empty and repaints so the display shows the default color.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetBackColor() { this.backColorValue = this.propertyManager.Reset(1, System.Drawing.Color.Empty); this.RepaintDisplay(); }
	}
}
