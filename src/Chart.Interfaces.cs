/*
 * Explicit interface members of Chart, mostly one-line forwards to Chart's own members. The
 * ambient interfaces give nested objects repaint requests, palette colours, fonts, strings,
 * margins and context menus. The frame-client callbacks set pending flags on chartScale and
 * measure the layout inside the rectangle the frame gives. The property-manager container members
 * walk the chart's nested objects in a fixed order for save, restore and dirty tracking.
 * IListSource exposes the bound list, and ISerializable stores the whole chart as one binary
 * export.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The members of the chart's interfaces that no other part of Chart implements.
	public partial class Chart
	{
		#region IPropertyManagerContainer

		// The nested objects whose settings count as the chart's own.
		private PropertyManager.ContainerCollection BuildContainers()
		{
			// Built again on every call from the current fields, so a nested object replaced since
			// the last call is picked up. The number beside each object is its property index in
			// the chart's manager, and the add order is the order every walk visits them.
			PropertyManager.ContainerCollection containers = new PropertyManager.ContainerCollection(8);
			containers.Add(this.attributes3D, 3);
			containers.Add(this.highlightAttributes, 16);
			containers.Add(this.dataSourceOptions, 25);
			containers.Add(this.PaneCollection, 27);
			containers.Add(this.AxisXCollection, 28);
			containers.Add(this.globalAttributes, 30);
			// The series and point collections are wrapped in CollectionContainer, while the other
			// objects are added directly.
			containers.Add(new PropertyManager.CollectionContainer<SeriesAttributes>(this.SeriesAttributes), 31);
			containers.Add(this.ConditionalAttributesCollection, 32);
			containers.Add(new PropertyManager.CollectionContainer<PointAttributes>(this.PointAttributes), 33);
			containers.Add(this.TitleCollection, 34);
			containers.Add(this.printer, 36);
			containers.Add(this.primaryToolBar, 38);
			containers.Add(this.bottomToolBar, 39);
			containers.Add(this.legendBox, 40);
			containers.Add(this.dataEditor, 41);
			return containers;
		}

		private void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// The chart's own manager is saved at (level, index) first, then its children at level
			// + 1 from index 0. Both outputs start false and are gathered across the children by
			// ref.
			this.propertyManager.SaveState(savedPropertyManagers, level, index);
			isAnyPropertySet = false;
			isAnyPropertyDirty = false;
			this.BuildContainers().ResolveNestedProperties(ref this.propertyManager, savedPropertyManagers, level + 1, 0, reverseOperations, ref isAnyPropertySet, ref isAnyPropertyDirty);
		}

		private void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			// Restores in the same order Resolve saved: the chart's own manager, then the children
			// at level + 1. A stream written by Resolve must be read with the same level and
			// index.
			this.propertyManager.RestoreFromState(savedPropertyManagers, level, index);
			this.BuildContainers().RestorePropertyManagers(ref this.propertyManager, savedPropertyManagers, level + 1, 0, reverseOperations);
		}

		private void ResetDirty()
		{
			this.BuildContainers().ResetDirty(ref this.propertyManager);
		}

		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			this.ResolveNestedProperties(savedPropertyManagers, level, index, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
		}

		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			this.RestorePropertyManagers(savedPropertyManagers, level, index, reverseOperations);
		}

		void IPropertyManagerContainer.ResetDirty()
		{
			this.ResetDirty();
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
			this.BuildContainers().MakeSetDirty(ref this.propertyManager);
		}

		#endregion

		#region IAmbient, IDataAmbient

		void IAmbient.Repaint(RepaintFlags flags)
		{
			this.Repaint(flags);
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			this.Save(writer);
		}

		bool IAmbient.DesignMode
		{
			get { return this.DesignMode; }
		}

		void IAmbient.SetFocus()
		{
			this.Focus();
		}

		Color IAmbient.GetPaletteColor(int index)
		{
			return this.palette.GetSeriesColor(index);
		}

		Color IAmbient.GetDefaultSeriesColor(int series)
		{
			return this.palette.GetSeriesColor(series);
		}

		void IDataAmbient.InvalidatePoint(int point, GalleryProp galleryProp, bool connected, bool eraseBackground, int markerSize)
		{
			// Any point invalidation repaints the whole chart; the point, gallery, erase and
			// marker arguments are not used.
			this.Repaint(RepaintFlags.Invalidate);
		}

		void IDataAmbient.ScrollPlotArea(int points, bool scrollLabels, bool update)
		{
			// Adds the count to the X scroll position, so position 10 scrolled by -3 becomes 7.
			// With update false, only the scale is recalculated and the change shows at the next
			// paint.
			this.AxisX.ScrollPosition += points;
			this.Repaint(update ? RepaintFlags.RecalcScale | RepaintFlags.Invalidate : RepaintFlags.RecalcScale);
		}

		#endregion

		#region IDisplayAmbient, IStringAmbient, IFrameAmbient

		Font IDisplayAmbient.AmbientFont
		{
			// Uses the caption font when one is set, otherwise the control's Font.
			get { return this.captionFont ?? this.Font; }
		}

		void IDisplayAmbient.Repaint()
		{
			this.Repaint(RepaintFlags.Invalidate);
		}

		void IDisplayAmbient.Repaint(Rectangle rectangle)
		{
			// Invalidates only this rectangle, and only outside BeginUpdate/EndUpdate.
			if (this.updateCount == 0)
				this.Invalidate(rectangle);
		}

		void IDisplayAmbient.RecalcLayout()
		{
			this.Repaint(RepaintFlags.RecalcLayout);
		}

		int IDisplayAmbient.LogicalToPhysical(int value)
		{
			return this.chartScale.LogicalToPhysical(value);
		}

		void IDisplayAmbient.ShowContextMenu(Point point, ICommandContext context)
		{
			// Shown only while ContextMenus is on.
			if (this.ContextMenus)
				CommandUI.ShowContextMenu(this, this.Commands, context, point);
		}

		void IDisplayAmbient.DispatchMouseMessage(DockableBarMouseMessage message, MouseEventArgs e)
		{
			this.frame.DispatchMouseMessage(message, e);
		}

		string IStringAmbient.GetStringFromTable(string id)
		{
			return this.LookupString(id);
		}

		object IFrameAmbient.Control
		{
			get { return this; }
		}

		bool IFrameAmbient.IsSerializing
		{
			get { return this.IsSerializing; }
		}

		void IFrameAmbient.GetMargins(IGraphicsEx g, ref Size near, ref Size far)
		{
			// Gives the gaps between the frame's inside rectangle and the plot area. Example:
			// inside from 10,10 to 410,310 and plot from 50,20 to 390,280 give near 40,10 and far
			// 20,30. Both sizes stay as passed when either rectangle is empty.
			Rectangle plot = this.chartScale.m_plotAreaBounds;
			Rectangle inside = this.frame.InsideRectangle;
			if (plot.IsEmpty || inside.IsEmpty)
				return;
			near = new Size(plot.X - inside.X, plot.Y - inside.Y);
			far = new Size(inside.Right - plot.Right, inside.Bottom - plot.Bottom);
		}

		#endregion

		#region IFrameClient, IAdornmentHost

		void IFrameClient.LayoutClient(BarLayoutEventArgs e, LayoutClientState state)
		{
			// the frame's margins changed (its first layout, a bar shown or hidden): the plot's margins are measured again with them
			if (state == LayoutClientState.PreLayout)
				this.chartScale.m_pendingUpdates |= RepaintFlags.Margins;
			// Other layout states stop after queuing Margins; only PostLayout and LayoutPaint
			// measure, with SizeChanged queued.
			if (state != LayoutClientState.PostLayout && state != LayoutClientState.LayoutPaint)
				return;
			// A copy of the frame's rectangle, so MeasureLayout can change r while e.m_rect stays
			// as the frame laid it out.
			Rectangle r = e.m_rect;
			this.chartScale.m_pendingUpdates |= RepaintFlags.SizeChanged;
			this.MeasureLayout(e.m_gx, false, ref r);
			// a page or an image of another size is laid out in its own rectangle, not in the control's
			if ((e.m_flags & LayoutFlag.ClientImage) != 0 && this.viewsSaved)
				return;
			// Recorded so GetFrameInsideRectangle can later shift the inside rectangle by how much
			// the control has grown or shrunk since.
			this.frameSize = this.ClientSize;
			this.frameInside = e.m_rect;
			// a paint on screen pulls a zoom laid out from its values back before the bars (the docked grid scrolls with it) are painted
			if ((e.m_flags & LayoutFlag.ClientImage) != 0 && this.ReleasePendingZooms())
			{
				// r is taken again from e.m_rect because the first MeasureLayout may have changed
				// it.
				r = e.m_rect;
				this.MeasureLayout(e.m_gx, false, ref r);
			}
		}

		// A zoom that a layout laid out from its values is laid out again from its pixels: it is pulled back inside the axis' ends.
		private bool ReleasePendingZooms()
		{
			// Every axis, X axes included, that has FreezeCurrentView set is unfrozen and
			// SizeChanged is queued; null entries are skipped. Returns true if any axis was
			// unfrozen, so the caller measures again.
			bool released = false;
			foreach (Axis axis in this.GetAllAxes(true))
			{
				if (axis != null && axis.FreezeCurrentView)
				{
					axis.FreezeCurrentView = false;
					this.chartScale.m_pendingUpdates |= RepaintFlags.SizeChanged;
					released = true;
				}
			}
			return released;
		}

		void IFrameClient.PaintClient(PaintBar paintBar, IGraphicsEx g, ref Rectangle r)
		{
			// what changed since the last layout (the printer scrolls to its next page) is laid out within r first, and so is a pending zoom
			this.ReleasePendingZooms();
			// MeasureLayout adjusts the copy while the bars are painted in r as given.
			Rectangle bounds = r;
			this.MeasureLayout(g, false, ref bounds);
			this.PaintBarSurface(paintBar, g, r);
		}

		void IAdornmentHost.RecalcLayout(bool full)
		{
			// full asks for a full layout recalculation, otherwise the normal one.
			this.Repaint(full ? RepaintFlags.RecalcLayoutFull : RepaintFlags.RecalcLayout);
		}

		#endregion

		#region IChartComponent

		void IChartComponent.OnMouseDown(HitTestEventArgs e)
		{
			this.OnMouseDown(e);
		}

		void IChartComponent.OnMouseUp(HitTestEventArgs e)
		{
			this.OnMouseUp(e);
		}

		void IChartComponent.OnMouseMove(HitTestEventArgs e)
		{
			this.OnMouseMove(e);
		}

		void IChartComponent.OnMouseClick(HitTestEventArgs e)
		{
			this.OnMouseClick(e);
		}

		void IChartComponent.OnMouseDoubleClick(HitTestEventArgs e)
		{
			this.OnMouseDoubleClick(e);
		}

		#endregion

		#region IListSource, ISerializable

		bool IListSource.ContainsListCollection
		{
			get { return false; }
		}

		IList IListSource.GetList()
		{
			// Returns null unless the data source is an IList; ContainsListCollection false tells
			// binding that this list holds rows, not lists.
			return this.DataSourceSettings.DataSource as IList;
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The whole chart is stored as one byte array under "Chart", the bytes of its binary
			// export.
			using (MemoryStream stream = new MemoryStream())
			{
				this.Export(FileFormat.Binary, stream);
				info.AddValue("Chart", stream.ToArray());
			}
		}

		#endregion
	}
}
