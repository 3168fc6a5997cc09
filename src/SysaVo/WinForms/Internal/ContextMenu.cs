using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SysaVo.WinForms.Internal
{
	// A pop-up menu: a borderless window that stacks its items and lets each item paint and handle its clicks.
	public class ContextMenu : DropDownForm
	{
		private readonly List<IContextMenuItem> menuItems = new List<IContextMenuItem>();
		private ICommand command;
		private object menuContext;
		private IContextMenuItem selected;
		private int fixedSize;
		private int firstVisible;
		private Control parentControl;

		public ContextMenu()
		{
			this.FormBorderStyle = FormBorderStyle.None;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.TopMost = true;
			this.BackColor = MenuColors.MenuBackNotSelected;
			this.Font = SystemFonts.MenuFont;
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
		}

		public List<IContextMenuItem> MenuItems
		{
			get { return this.menuItems; }
		}

		public ICommand Command
		{
			get { return this.command; }
			set { this.command = value; }
		}

		// The control the menu was opened for (the chart).
		public Control ParentControl
		{
			get { return this.parentControl; }
			set { this.parentControl = value; }
		}

		public object MenuContext
		{
			get { return this.menuContext; }
			set { this.menuContext = value; }
		}

		// Most items shown before the menu scrolls (0: all).
		public int FixedSize
		{
			get { return this.fixedSize; }
			set { this.fixedSize = value; }
		}

		public IContextMenuItem SelectedItem
		{
			get { return this.selected; }
		}

		public void Select(IContextMenuItem item)
		{
			if (this.selected != null)
				this.selected.Selected = false;
			this.selected = item;
			if (item != null)
				item.Selected = true;
			Invalidate();
		}

		public IContextMenuItem GetItem(int id)
		{
			foreach (IContextMenuItem item in this.menuItems)
			{
				if (item.ID == id)
					return item;
			}
			return null;
		}

		// Places the items one under the other and sizes the window to them; with a fixed size,
		// only that many items show at a time and the mouse wheel scrolls the others in.
		public void PrepareLayout()
		{
			List<IContextMenuItem> visible = new List<IContextMenuItem>();
			int width = 0;
			foreach (IContextMenuItem item in this.menuItems)
			{
				item.Menu = this;
				if (!item.Visible)
					continue;
				if (item.Height <= 0)
					item.Height = this.Font.Height + 6;
				width = Math.Max(width, item.Width);
				visible.Add(item);
			}
			width = Math.Max(width, 80);

			int shown = (this.fixedSize > 0) ? Math.Min(this.fixedSize, visible.Count) : visible.Count;
			this.firstVisible = Math.Max(0, Math.Min(this.firstVisible, visible.Count - shown));
			int y = 1;
			for (int i = 0; i < this.firstVisible; i++)
				y -= visible[i].Height;
			int height = 0;
			for (int i = 0; i < visible.Count; i++)
			{
				IContextMenuItem item = visible[i];
				item.Width = width;
				item.Location = new Point(1, y);
				y += item.Height;
				if (i >= this.firstVisible && i < this.firstVisible + shown)
					height += item.Height;
			}
			this.ClientSize = new Size(width + 2, height + 2);
			Invalidate();
		}

		// Places the items again after the list changed.
		public void RecalcItemLocation()
		{
			PrepareLayout();
		}

		public void Show(Control parent)
		{
			Form owner = (parent != null) ? parent.FindForm() : null;
			if (owner != null && owner != this)
				this.Owner = owner;
			this.Show();
			this.Activate();
		}

		public void Show(Control parent, Point location)
		{
			this.Location = (parent != null) ? parent.PointToScreen(location) : location;
			Show(parent);
		}

		private IContextMenuItem ItemAt(Point point)
		{
			foreach (IContextMenuItem item in this.menuItems)
			{
				if (item.Visible && this.ClientRectangle.Contains(point) && new Rectangle(item.Location, new Size(item.Width, item.Height)).Contains(point))
					return item;
			}
			return null;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			using (Pen pen = new Pen(MenuColors.MenuBorderSelected))
				e.Graphics.DrawRectangle(pen, 0, 0, this.ClientSize.Width - 1, this.ClientSize.Height - 1);

			foreach (IContextMenuItem item in this.menuItems)
			{
				if (!item.Visible)
					continue;
				Rectangle bounds = new Rectangle(item.Location, new Size(item.Width, item.Height));
				if (!bounds.IntersectsWith(e.ClipRectangle))
					continue;
				item.OnPaint(new PaintEventArgs(e.Graphics, bounds));
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			IContextMenuItem item = ItemAt(e.Location);
			foreach (IContextMenuItem other in this.menuItems)
			{
				DrawItemCmdState state = (other == item) ? (other.State | DrawItemCmdState.ItemSelected) : (other.State & ~DrawItemCmdState.ItemSelected);
				if (state != other.State)
				{
					other.State = state;
					Invalidate(new Rectangle(other.Location, new Size(other.Width, other.Height)));
				}
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (this.fixedSize <= 0)
				return;
			this.firstVisible = Math.Max(0, this.firstVisible - e.Delta / 120);
			PrepareLayout();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			foreach (IContextMenuItem item in this.menuItems)
				item.State &= ~DrawItemCmdState.ItemSelected;
			Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			IContextMenuItem item = ItemAt(e.Location);
			if (item == null)
				return;
			item.OnClick(new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));
			if (!(item is CommandMenuItem) && !string.IsNullOrEmpty(item.ControlTypeName) && !this.IsDisposed)
				CommandUI.ShowContainer(this, item, this.parentControl);
			else if (item.CloseOnClick && !this.IsDisposed)
				CloseWithOwners();
			else if (!this.IsDisposed)
				Invalidate();
		}

		// Closes the menu and each menu that led to it, as a command picked in a sub-menu ends them all.
		public void CloseWithOwners()
		{
			ContextMenu owner = this.Owner as ContextMenu;
			Close();
			if (owner != null && !owner.IsDisposed)
				owner.CloseWithOwners();
		}

		// the menu closes itself below, once no sub-menu or form of its own is open
		protected override bool CanCloseOnDeactivate() { return false; }

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			if (this.IsDisposed || this.OwnedForms.Length > 0)
				return;
			ContextMenu owner = this.Owner as ContextMenu;
			Close();
			// the menu that opened this one put off its own deactivation; it stays only if it is the window activated now
			if (owner != null && !owner.IsDisposed)
				owner.BeginInvoke(new MethodInvoker(delegate
				{
					if (!owner.IsDisposed && Form.ActiveForm != owner)
						owner.OnDeactivate(e);
				}));
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.Escape)
				Close();
		}
	}
}
