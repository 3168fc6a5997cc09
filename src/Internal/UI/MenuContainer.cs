/*
 * Hosts a vertical stack of DropDownMenuForm instances in an auto-sizing user control for one
 * context menu entry. Create builds a container from a type name. Initialize then stores the
 * chart, menu, item, command id and context, and asks the subclass to fill SubControls through
 * CreateSubControls. It lays the forms out and hands the context to each form through LoadContext.
 * When the control's window handle is destroyed, each hosted form receives OnClosed. Subclasses
 * choose which forms to create and, through ShouldShow (reached via CanShow), whether the
 * container appears.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;
using ContextMenu = SysaVo.WinForms.Internal.ContextMenu;

namespace DravoTec.WinForms.Internal.UI
{
	// Hosts one or more option forms (DropDownMenuForm) inside a menu: the forms are created
	// on demand, stacked, and loaded with the element the menu is for.
	internal abstract class MenuContainer : UserControl
	{
		/// <summary>
		/// Filled only by CreateSubControls and emptied at the start of every Initialize.
		/// </summary>
		private readonly List<DropDownMenuForm> subControls = new List<DropDownMenuForm>();
		private Chart chart;
		private ContextMenu contextMenu;
		private IContextMenuItem menuItem;
		private int commandId;
		private object context;

		protected MenuContainer()
		{
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		}

		protected virtual string Key
		{
			get { return null; }
		}

		public List<DropDownMenuForm> SubControls
		{
			get { return this.subControls; }
		}

		public Chart Chart
		{
			get { return this.chart; }
		}

		public new ContextMenu ContextMenu
		{
			get { return this.contextMenu; }
		}

		public IContextMenuItem MenuItem
		{
			get { return this.menuItem; }
		}

		public int CommandId
		{
			get { return this.commandId; }
			set { this.commandId = value; }
		}

		public object Context
		{
			get { return this.context; }
		}

		public virtual void CreateSubControls()
		{
		}

		public virtual void Reset()
		{
		}

		public virtual void LoadContext(object context)
		{
			foreach (DropDownMenuForm form in this.subControls)
				form.LoadState(context);
		}

		protected virtual bool ShouldShow(object chart)
		{
			return true;
		}

		internal bool CanShow(object chart)
		{
			return ShouldShow(chart);
		}

		/// <summary>
		/// Returns null instead of throwing when the name is empty, cannot be resolved (GetType is
		/// called with throwOnError false) or names a type not derived from MenuContainer. Passing
		/// true to CreateInstance lets a non-public parameterless constructor be used.
		/// </summary>
		internal static MenuContainer Create(string typeName)
		{
			if (string.IsNullOrEmpty(typeName))
				return null;
			Type type = Type.GetType(typeName, false);
			if (type == null || !typeof(MenuContainer).IsAssignableFrom(type))
				return null;
			return (MenuContainer)Activator.CreateInstance(type, true);
		}

		// Creates the forms, stacks them, and loads them with the chart and the element.
		internal void Initialize(Chart chart, ContextMenu menu, IContextMenuItem item, int commandId, object context)
		{
			this.chart = chart;
			this.contextMenu = menu;
			this.menuItem = item;
			this.commandId = commandId;
			this.context = context;

			// Both Controls and subControls are cleared before new forms are created, so calling
			// Initialize again replaces the forms rather than adding to them.
			this.SuspendLayout();
			this.Controls.Clear();
			this.subControls.Clear();
			CreateSubControls();

			// Forms are stacked at x = 0 in list order. With heights 40 and 60 and widths 120 and
			// 150, they land at y 0 and 40, and the size becomes 150 x 100.
			int y = 0;
			int width = 0;
			foreach (DropDownMenuForm form in this.subControls)
			{
				form.Attach(this, chart);
				form.Location = new Point(0, y);
				y += form.Height;
				width = Math.Max(width, form.Width);
				this.Controls.Add(form);
			}
			this.Size = new Size(width, y);
			this.ResumeLayout(true);

			// The context is loaded after every form is attached and added, so LoadState runs on
			// forms that already know their container and chart.
			LoadContext(context);
		}

		/// <summary>
		/// Each hosted form gets OnClosed before the base handling runs.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			foreach (DropDownMenuForm form in this.subControls)
				form.OnClosed(EventArgs.Empty);
			base.OnHandleDestroyed(e);
		}
	}
}
