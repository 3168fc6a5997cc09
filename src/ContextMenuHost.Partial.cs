/*
 * Implements a borderless floating form that shows a toolbar of commands over the axis area under
 * a stored cursor position in a chart frame, and persists that position plus a selected data
 * field. AttachFrame must run first, because it creates the toolbar, the highlighter and the timer
 * that the other members use. Setting the cursor position restarts a 300 ms timer. Each tick runs
 * CheckMouse, which picks up any queued layout, finds its command context, positions the form and
 * shows or hides the drop-down. The selected field is moved between the analysis transformer's
 * Grouping and Pivoting collections.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Data;

namespace DravoTec.WinForms
{
	internal partial class FieldChooserForm : DropDownForm, IContextMenuHost, IPersistable, IPropertyManagerContainer
	{
		#region static fields
		/// <summary>
		/// Delay in milliseconds between the last cursor-position change and the mouse check in
		/// CheckMouse.
		/// </summary>
		private const int timerInterval = 300;

		/// <summary>
		/// Persisted property names. Their positions must match the constants in PropertyIndex,
		/// because both arrays are indexed by those constants.
		/// </summary>
		static readonly string[] serializingProperties = new string[]
		{
			"CursorPosition",
			"DataField"
		};

		/// <summary>
		/// Slot numbers shared by the properties manager, the persisted name array and the nested
		/// container collection.
		/// </summary>
		private static class PropertyIndex
		{
			public const int CursorPositionIndex = 0;
			public const int DataFieldIndex = 1;
		}

		#endregion

		#region construction and destruction

		private DravoTec.WinForms.Internal.IFrameAmbient frameAmbient;
		private IToolBar toolBar;
		private DataField columnField;
		private Point cursorPosition;
		private IAxisDataContext pivotLayout;
		private HighlightController highlighter;
		private System.Windows.Forms.Timer timer;
		private bool shown;
		private ICommandContext commandContext;
		private bool hasPendingState;
		private object pendingState;

		/// <summary>
		/// Tracks set and dirty state for the two slots in serializingProperties. The empty int
		/// array is passed as the manager's second argument.
		/// </summary>
		PropertyManager properties = new PropertyManager(serializingProperties, new int[0]);

		public FieldChooserForm()
			: base()
		{

		}

		/// <summary>
		/// The timer only exists after AttachFrame, so it is disposed only when it was created.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && timer != null)
				timer.Dispose();
			base.Dispose(disposing);
		}

		#endregion

		#region serialization

		public Point GetCursorPosition()
		{
			return cursorPosition;
		}

		/// <summary>
		/// Comparing first means that re-sending the same point neither marks the slot as set nor
		/// restarts the mouse-check timer.
		/// </summary>
		public void SetCursorPosition(Point value)
		{
			if (value != cursorPosition)
			{
				cursorPosition = properties.Set(value, PropertyIndex.CursorPositionIndex);
				PropertyChanged();
			}
		}

		/// <summary>
		/// Holds the single nested container, columnField, registered at the DataField slot. The
		/// save, restore and dirty-state methods all walk this collection.
		/// </summary>
		PropertyManager.ContainerCollection GetPropertyManagers()
		{
			var collection = new PropertyManager.ContainerCollection(0x01);
			collection.Add(columnField, PropertyIndex.DataFieldIndex);
			return collection;
		}

		/// <summary>
		/// Writes this form's own properties, then lets each nested container write its own. The
		/// nested walk starts one past startProperty, and both end flags start as false before the
		/// containers may set them.
		/// </summary>
		protected virtual void SaveState(BinaryWriter writer, int startProperty, int endProperty, bool onDemand, out bool endPropertyContainers, out bool endProperties)
		{
			properties.SaveState(writer, startProperty, endProperty);
			endProperties = endPropertyContainers = false;
			PropertyManager.ContainerCollection collection = GetPropertyManagers();
			collection.ResolveNestedProperties(ref properties, writer, startProperty + 1, 0, onDemand, ref endPropertyContainers, ref endProperties);
		}
		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter writer, int startProperty, int endProperty, bool onDemand, out bool endPropertyContainers, out bool endProperties)
		{
			SaveState(writer, startProperty, endProperty, onDemand, out endPropertyContainers, out endProperties);
		}

		/// <summary>
		/// Restores in the same order that SaveState writes: this form's own properties first, then
		/// the nested containers from startProperty + 1.
		/// </summary>
		protected virtual void RestoreState(BinaryReader reader, int startProperty, int endProperty, bool onDemand)
		{
			properties.RestoreFromState(reader, startProperty, endProperty);
			PropertyManager.ContainerCollection collection = GetPropertyManagers();
			collection.RestorePropertyManagers(ref properties, reader, startProperty + 1, 0, onDemand);
		}
		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader reader, int startProperty, int endProperty, bool onDemand)
		{
			RestoreState(reader, startProperty, endProperty, onDemand);
		}

		protected virtual void ResetDirtyState()
		{
			PropertyManager.ContainerCollection collection = GetPropertyManagers();
			collection.ResetDirty(ref properties);
		}
		void IPropertyManagerContainer.ResetDirty()
		{
			ResetDirtyState();
		}

		protected virtual void MarkDirty()
		{
			PropertyManager.ContainerCollection collection = GetPropertyManagers();
			collection.MakeSetDirty(ref properties);
		}
		void IPropertyManagerContainer.MakeSetDirty()
		{
			MarkDirty();
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			SaveProperties(writer);
		}

		/// <summary>
		/// Each value is written only when the manager reports that it should be serialized for
		/// this writer. The field is written as a nested object under the name "DataField".
		/// </summary>
		protected virtual void SaveProperties(IPersistWriter writer)
		{
			properties.Save(writer);
			if (properties.ShouldSerialize(writer, PropertyIndex.CursorPositionIndex))
				writer.Write(serializingProperties[PropertyIndex.CursorPositionIndex], cursorPosition);
			if (properties.ShouldSerialize(writer, PropertyIndex.DataFieldIndex))
				writer.WriteObject("DataField", columnField, null);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			LoadProperties(reader);
		}

		/// <summary>
		/// When the reader style lacks DynamicPropertyManager, any property absent from the stream
		/// is reset to its default. With that style set, absent properties keep their current
		/// values.
		/// </summary>
		protected virtual void LoadProperties(IPersistReader reader)
		{
			properties.Load(reader);
			bool resetMissing = (reader.Style & PersistStyles.DynamicPropertyManager) == 0;
			bool found = false;

			if (properties.ShouldSerialize(reader, PropertyIndex.CursorPositionIndex))
			{
				Point position = default(Point);
				found = reader.Read(serializingProperties[PropertyIndex.CursorPositionIndex], ref position);
				if (found)
					cursorPosition = properties.Set(position, PropertyIndex.CursorPositionIndex);
			}
			if (resetMissing && !found)
				ResetCursorPosition();

			// found is cleared here so that a cursor position read above cannot count as finding
			// the DataField value.
			found = false;
			if (properties.ShouldSerialize(reader, PropertyIndex.DataFieldIndex))
			{
				DataField field = (DataField)reader.ReadObject("DataField", columnField, null, out found);
				if (found)
					columnField = properties.Set(field, PropertyIndex.DataFieldIndex);
			}
			// Reset to a null field, which also clears the slot's set state in the manager.
			if (resetMissing && !found)
				columnField = properties.Reset(PropertyIndex.DataFieldIndex, (DataField)null);
		}

		bool ShouldSerializeCursorPosition()
		{
			return (properties.IsSet(PropertyIndex.CursorPositionIndex));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetCursorPosition()
		{
			cursorPosition = properties.Reset<Point>(PropertyIndex.CursorPositionIndex, default(Point));
		}

		#endregion

		#region IControl Implementation Section
		public IDataAnalysisTransformer GetAnalysisTransformer()
		{
			return ((Chart)FrameAmbient).DataSourceSettings.DataAnalysisTransformer;
		}

		internal IAxisDataContext GetPivotLayout()
		{
			return pivotLayout;
		}

		/// <summary>
		/// Reads the field from the current layout rather than from columnField, so the two can
		/// differ.
		/// </summary>
		public DataField GetSelectedField()
		{
			return pivotLayout.GetField();
		}

		/// <summary>
		/// Records the field in the property slot and pushes it to pivotLayout. pivotLayout must
		/// already be assigned, which CheckMouse does from queued state.
		/// </summary>
		public void SetSelectedField(DataField value)
		{
			columnField = properties.Set<DataField>(value, PropertyIndex.DataFieldIndex);
			pivotLayout.SetField(value, GetAnalysisTransformer());
		}

		Font IContextMenuHost.Font { get { return (frameAmbient != null) ? ((DravoTec.WinForms.Internal.IDisplayAmbient)frameAmbient).AmbientFont : null; } }

		bool IContextMenuHost.IsActive { get { return (pivotLayout != null) ? pivotLayout.IsActive() : false; } }

		/// <summary>
		/// The frame is repainted over this form's rectangle before the form itself is invalidated.
		/// </summary>
		void IContextMenuHost.Invalidate() { RepaintFrame(); base.Invalidate(); }
		void IContextMenuHost.Invalidate(Rectangle rc) { RepaintFrame(); base.Invalidate(rc); }

		/// <summary>
		/// Re-lays out the toolbar items. The form is also resized to fit them only when adjustSize
		/// is true.
		/// </summary>
		protected virtual void UpdateToolBar(bool adjustSize)
		{
			((ContextMenuHostToolbar)toolBar).UpdateLayout();
			if (adjustSize)
				((ContextMenuHostToolbar)toolBar).AdjustSize();
		}

		internal DravoTec.WinForms.Internal.IFrameAmbient FrameAmbient { get { return this.frameAmbient; } }

		/// <summary>
		/// Sets up the toolbar with the chart's commands and then initializes the host. This
		/// implies the frame ambient must be a Chart.
		/// </summary>
		internal void AttachFrame(DravoTec.WinForms.Internal.IFrameAmbient frameAmbient)
		{
			this.frameAmbient = frameAmbient;
			this.toolBar = new ContextMenuHostToolbar(this);
			this.toolBar.Commands = (ICommandCollection)((Chart)frameAmbient).Commands;
			InitializeHost(frameAmbient);
		}

		public IToolBar GetToolBar() { return this.toolBar; }

		/// <summary>
		/// Does nothing until CheckMouse has assigned a layout. Otherwise it loads that layout's
		/// commands, lets the layout prepare the items, and resizes the form to fit.
		/// </summary>
		public void InitializeToolBar()
		{
			if (pivotLayout == null)
				return;

			this.toolBar.Init(pivotLayout.GetCommands());
			pivotLayout.PrepareItems(toolBar.Items, this);
			UpdateToolBar(true);
		}

		/// <summary>
		/// False when no field is selected. Otherwise true only if the transformer's Grouping
		/// contains the field.
		/// </summary>
		public bool HasSelectedField()
		{
			return columnField != null ? GetAnalysisTransformer().Grouping.Contains(columnField) : false;
		}

		/// <summary>
		/// grouped = true moves the field from Pivoting into Grouping, unless it is already
		/// grouped. grouped = false removes it from Grouping. With no field selected, nothing
		/// changes.
		/// </summary>
		public void PlaceSelectedField(bool grouped)
		{
			if (columnField == null) return;

			IDataAnalysisTransformer transformer = GetAnalysisTransformer();
			if (grouped)
			{
				if (!HasSelectedField())
				{
					transformer.Pivoting.Remove(columnField);
					transformer.Grouping.Add(columnField);
				}
				return;
			}

			if (HasSelectedField())
			{
				transformer.Grouping.Remove(columnField);
				// Example: with Grouping {A} and Pivoting {B}, ungrouping A leaves Grouping empty,
				// so Pivoting is cleared as well.
				if (transformer.Grouping.Count == 0)
					transformer.Pivoting.Clear();
			}
		}

		public void ExecuteCommand(ICommand command)
		{
			this.ShowDropDown(command);
		}

		Control IContextMenuHost.InnerControl { get { return this; } }

		internal bool IsDropDownShown()
		{
			return shown;
		}

		/// <summary>
		/// Marking the drop-down as shown hides this host form. CheckMouse then returns early while
		/// the flag stays set.
		/// </summary>
		internal void SetShown(bool value)
		{
			shown = value;
			if (value)
				Hide();
		}

		/// <summary>
		/// The state is consumed on the next CheckMouse, where it can become the current layout.
		/// </summary>
		public void QueuePendingState(object state)
		{
			hasPendingState = true;
			pendingState = state;
		}

		/// <summary>
		/// Showing first refreshes the toolbar layout and size. Hiding repaints the frame so the
		/// area the form covered is redrawn.
		/// </summary>
		bool IContextMenuHost.Visible
		{
			get { return Visible; }
			set
			{
				if (Visible == value)
					return;
				if (value)
					UpdateToolBar(true);
				base.Visible = value;
				if (!value)
					((DravoTec.WinForms.Internal.IDisplayAmbient)frameAmbient).Repaint();
			}
		}

		int IContextMenuHost.Width { get { return Width; } set { Width = value; } }

		int IContextMenuHost.Height { get { return Height; } set { Height = value; } }

		Point IContextMenuHost.Location { get { return Location; } set { Location = value; } }

		/// <summary>
		/// Stopping before starting makes the full interval count again from now, so rapid changes
		/// produce only one check.
		/// </summary>
		public void RestartTimer()
		{
			if (timer.Enabled)
				timer.Stop();
			timer.Start();
		}

		#endregion

		#region private implementation section
		/// <summary>
		/// The form starts hidden, zero-sized and borderless until CheckMouse positions it and the
		/// toolbar sizes it. The timer is created but not started.
		/// </summary>
		private void InitializeHost(DravoTec.WinForms.Internal.IFrameAmbient ambient)
		{
			highlighter = new HighlightController((Control)ambient, (ContextMenuHostToolbar)toolBar);
			BackColor = SystemColors.Control;
			base.Visible = false;
			base.Width = 0;
			base.Height = 0;
			base.FormBorderStyle = FormBorderStyle.None;
			((ContextMenuHostToolbar)toolBar).SetPadding(3);
			// Re-attaching replaces the old timer, so its Tick handler does not keep firing.
			if (timer != null)
				timer.Dispose();
			timer = new System.Windows.Forms.Timer();
			timer.Interval = timerInterval;
			timer.Tick += new EventHandler(this.OnTimer);
		}

		private void RepaintFrame()
		{
			((DravoTec.WinForms.Internal.IDisplayAmbient)frameAmbient).Repaint(new Rectangle(Location, Size));
		}

		private void PropertyChanged()
		{
			RestartTimer();
		}

		private ICommandContext CommandContext { get { return commandContext; } }

		/// <summary>
		/// Builds a menu from the toolbar's commands for the given command, places it just below
		/// this form and records it as InnerForm. While that menu is visible, CheckMouse,
		/// OnFormEvent and OnMouseLeave leave the host alone.
		/// </summary>
		private void ShowDropDown(ICommand command)
		{
			Control parent = (Control)this.FrameAmbient;
			SysaVo.WinForms.Internal.ContextMenu menu;
			menu = CommandUI.CreateMenu(parent, this.toolBar.Commands, command, null, CommandMenuFlags.ForceContent, null, this.CommandContext, null);
			this.InnerForm = menu;
			menu.Location = GetDropDownLocation(Location);
			menu.PrepareLayout();
			((ContextMenuHostToolbar)toolBar).OnDropDownOpened(menu, EventArgs.Empty);
			menu.Show(parent);
			menu.Closed += new EventHandler(((ContextMenuHostToolbar)toolBar).OnDropDownClosed);
		}

		/// <summary>
		/// Example: with Location (40, 60) and Height 24, the result is (40, 84).
		/// </summary>
		private Point GetDropDownLocation(Point ctlCtx)
		{
			return new Point(ctlCtx.X, ctlCtx.Y + Height);
		}

		/// <summary>
		/// Converts the layout bounds from frame-client to screen coordinates and aligns the form
		/// to one side of them. Example: origin (100, 50), bounds (10, 20, 200×80) and Height 30
		/// with Vertical3 give (110, 150 − 30) = (110, 120).
		/// </summary>
		private void GetDropDownLocation(Point origin, Rectangle rcCtl, AxisDirection direction, ref Point location)
		{
			rcCtl = new Rectangle(new Point(rcCtl.X + origin.X, rcCtl.Y + origin.Y), rcCtl.Size);
			switch (direction)
			{
				case AxisDirection.Vertical2:
					location = new Point(rcCtl.X, rcCtl.Y);
					break;
				case AxisDirection.Vertical3:
					location = new Point(rcCtl.X, rcCtl.Bottom - Height);
					break;
				case AxisDirection.Horizontal2:
					location = new Point(rcCtl.X - Width, rcCtl.Y);
					break;
				case AxisDirection.Horizontal3:
					location = new Point(rcCtl.Right, rcCtl.Y);
					break;
				default:
					location = rcCtl.Location;
					break;
			}
		}

		void OnTimer(object obj, EventArgs args)
		{
			CheckMouse();
		}

		/// <summary>
		/// Runs once per timer start, because it stops the timer first. It checks, in order,
		/// whether the cursor is outside the frame, whether a menu is open, and whether the cursor
		/// is over this form. Only then does it resolve the layout.
		/// </summary>
		void CheckMouse()
		{
			timer.Stop();

			if (IsDropDownShown())
				return;

			// The owner is taken lazily from the frame's form. It is used below to keep the form
			// inside the owner's bounds.
			if (Owner == null)
				Owner = ((Control)frameAmbient).FindForm();

			// pt is the live mouse position in this form's coordinates. The layout lookups below
			// use the stored cursorPosition instead.
			Point pt = ((IContextMenuHost)this).InnerControl.PointToClient(Cursor.Position);
			Control ctl = (Control)FrameAmbient.Control;
			Point location = default(Point);
			Point origin = ctl.PointToScreen(new Point(0, 0));
			Rectangle rcCtl = new Rectangle(origin, new Size(ctl.Width, ctl.Height));

			// The frame rectangle is built in screen coordinates so it can be compared with
			// Cursor.Position.
			if (!rcCtl.Contains(Cursor.Position))
			{
				ShowDropDown(false);
				return;
			}

			if (InnerForm != null && InnerForm.Visible)
				return;

			// The mouse is over the host form itself, so it is kept shown instead of being moved.
			if (DisplayRectangle.Contains(pt))
			{
				ShowDropDown(true);
				return;
			}

			// The flag is cleared even when resolution fails. A hit test that does not yield an
			// IAxisDataContext leaves the previous pivotLayout in place.
			if (hasPendingState)
			{
				hasPendingState = false;
				if (pendingState is DravoTec.WinForms.Internal.IHitTest)
					pendingState = ((DravoTec.WinForms.Internal.IHitTest)pendingState).HitTest(GetCursorPosition()) as IAxisDataContext;
				if (pendingState != null)
				{
					pivotLayout = pendingState as IAxisDataContext;
					pendingState = null;
				}
			}

			// The command context is read at the stored cursor position. Without a layout it
			// becomes null, which keeps the form hidden.
			commandContext = (pivotLayout != null) ? pivotLayout.GetCommandContext(GetCursorPosition()) : null;

			bool bInside = (commandContext != null) && pivotLayout.GetBounds().Contains(GetCursorPosition());
			if (bInside)
			{
				InitializeToolBar();
				GetDropDownLocation(origin, pivotLayout.GetBounds(), pivotLayout.GetDirection(), ref location);
				Location = location;
				// The final decision rests on the computed top-left corner, which must lie within
				// the owner's bounds when an owner exists.
				bInside = (Owner == null) || Owner.Bounds.Contains(location);
			}

			ShowDropDown(bInside);
		}

		protected override bool CanCloseOnDeactivate() { return false; }

		/// <summary>
		/// Closes the host on form events unless its menu is open.
		/// </summary>
		protected override void OnFormEvent(EventArgs e)
		{
			if (InnerForm != null && InnerForm.Visible)
				return;
			ShowDropDown(false);
		}

		/// <summary>
		/// Draws a one-pixel border, then lays out the toolbar without resizing and draws it.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Pen pen = new Pen(MenuColors.MenuBorderSelected);
			try
			{
				Rectangle rc = new Rectangle(new Point(0, 0), Size);
				// DrawRectangle covers Width + 1 by Height + 1 pixels, so shrinking by one keeps
				// the right and bottom edges inside the form.
				rc.Width -= 1;
				rc.Height -= 1;

				e.Graphics.DrawRectangle(pen, rc);
			}
			finally
			{
				if (pen != null)
					pen.Dispose();
			}

			UpdateToolBar(false);

			IGraphicsEx gfxEx = new GraphicsEx(e.Graphics, false);
			((ContextMenuHostToolbar)toolBar).Draw(gfxEx);
		}

		/// <summary>
		/// Toolbar mouse-down is forwarded only while a drop-down exists and the point lies in the
		/// display rectangle. Mouse-up follows the same rule.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs args)
		{
			if (!IsThereAnyDropDown())
				return;

			Rectangle rcClient = DisplayRectangle;
			if (rcClient.Contains(args.Location))
				((ContextMenuHostToolbar)toolBar).HandleMouseDown(args);
		}

		protected override void OnMouseUp(MouseEventArgs mouseArgs)
		{
			if (!IsThereAnyDropDown())
				return;

			Rectangle rcClient = DisplayRectangle;
			if (rcClient.Contains(mouseArgs.Location))
				((ContextMenuHostToolbar)toolBar).HandleMouseUp(mouseArgs);
		}

		/// <summary>
		/// Highlighting follows every move, but only moves within the display rectangle reach the
		/// toolbar.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs args)
		{
			highlighter.OnMouseMove(args.Location);
			Rectangle rcClient = this.DisplayRectangle;
			if (rcClient.Contains(args.Location))
				((ContextMenuHostToolbar)toolBar).HandleMouseMove(args);
		}

		/// <summary>
		/// Leaving detaches the highlighter, then hides the host unless its menu is still visible.
		/// </summary>
		protected override void OnMouseLeave(EventArgs args)
		{
			highlighter.Detach();
			if (InnerForm != null && InnerForm.Visible)
				return;
			ShowDropDown(false);
		}

		#endregion
	}
}
