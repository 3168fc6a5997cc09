/*
 * A chart context-menu entry that stands for one data analysis view, exposing its state through
 * explicit IContextMenuItem members backed by fields filled by the Set methods. A click in the
 * right-side icon removes the view and its drill-downs and keeps the menu open. Any other click
 * makes the view current and lets the menu close. After either click the menu's items are cleared
 * and rebuilt through the command's fill delegate, then laid out again. Painting marks the current
 * view and the hovered item before handing drawing to the chart's paint handler.
 */
using System;
using SysaVo.WinForms;
using SysaVo.WinForms.Internal;
using global::DravoTec.WinForms.Properties;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;
using ContextMenu = SysaVo.WinForms.Internal.ContextMenu;

namespace DravoTec.WinForms.Internal.UI
{
	internal sealed partial class DataAnalysisViewMenuItem : IContextMenuItem
	{
		/// <summary>
		/// OnClick and OnPaint get both the chart and the paint handler through this holder.
		/// </summary>
		private ContextMenuItemBase.ChartPaintHolder paintHolder;

		private DataAnalysisView view;

		private bool afterSeparator;

		private int id;

		private int height;

		private string text;

		private bool visible;

		private int width;

		private bool closeOnClick;

		private int imageIndex;

		private ContextMenu menu;

		private bool selected;

		private Point location;

		private DrawItemCmdState state;

		private CommandPaintFlags GetPaintFlags()
		{
			return (CommandPaintFlags)298;
		}

		bool IContextMenuItem.AfterSeparator
		{
			get
			{
				return afterSeparator;
			}
		}

		public void SetAfterSeparator(bool value)
		{
			afterSeparator = value;
		}

		int IContextMenuItem.ID
		{
			get
			{
				return id;
			}
		}

		public void SetId(int value)
		{
			id = value;
		}

		int IContextMenuItem.Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
			}
		}

		string IContextMenuItem.Text
		{
			get
			{
				return text;
			}
		}

		public void SetText(string value)
		{
			text = value;
		}

		bool IContextMenuItem.Visible
		{
			get
			{
				return visible;
			}
			set
			{
				visible = value;
			}
		}

		int IContextMenuItem.Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		string IContextMenuItem.AlternateText
		{
			get
			{
				return null;
			}
		}

		bool IContextMenuItem.Checked
		{
			get
			{
				return false;
			}
		}

		bool IContextMenuItem.CloseOnClick
		{
			get
			{
				return closeOnClick;
			}
		}

		private void SetCloseOnClick(bool value)
		{
			closeOnClick = value;
		}

		string IContextMenuItem.ControlTypeName
		{
			get
			{
				return null;
			}
		}

		bool IContextMenuItem.ForceList
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		int IContextMenuItem.ImageIndex
		{
			get
			{
				return imageIndex;
			}
		}

		private void SetImageIndex(int value)
		{
			imageIndex = value;
		}

		ContextMenu IContextMenuItem.Menu
		{
			get
			{
				return menu;
			}
			set
			{
				menu = value;
			}
		}

		MenuItemRightImageMode IContextMenuItem.RightImageMode
		{
			get
			{
				// Only the view whose ID is "Default View" returns mode 1; every other view
				// returns 0.
				if (view.ID == "Default View")
					return (MenuItemRightImageMode)1;
				return 0;
			}
		}

		Size IContextMenuItem.RightImageSize
		{
			get
			{
				return new Size(16, 16);
			}
		}

		bool IContextMenuItem.Selected
		{
			get
			{
				return selected;
			}
			set
			{
				selected = value;
			}
		}

		Point IContextMenuItem.Location
		{
			get
			{
				return location;
			}
			set
			{
				location = value;
			}
		}

		DrawItemCmdState IContextMenuItem.State
		{
			get
			{
				return state;
			}
			set
			{
				state = value;
			}
		}

		void IContextMenuItem.OnClick(MouseEventArgs e)
		{
			if (paintHolder.GetPaintHandler().InsideRightIcon(this, e.Location))
			{
				DataAnalysisSaveCurrentForm.RemoveViewAndDrillDowns(paintHolder.GetChart(), view);
				// Keeping the menu open after a removal lets the rebuilt list of remaining views
				// show at once.
				SetCloseOnClick(false);
			}
			else
			{
				paintHolder.GetChart().DataAnalysisViews.Current = view;
				SetCloseOnClick(true);
			}

			// The menu is rebuilt after both branches; passing true when no views remain also
			// clears the selection, so no item stays selected.
			PopulateMenu(((IContextMenuItem)this).Menu, paintHolder.GetChart().DataAnalysisViews.Count == 0);
		}

		internal static void PopulateMenu(ContextMenu menu, bool clearSelection)
		{
			// Clearing first means the fill delegate starts from an empty list instead of adding
			// to the old items.
			menu.MenuItems.Clear();
			if (clearSelection)
				menu.Select((IContextMenuItem)null);

			((Command)menu.Command).FillMenuSubItemsDelegate(new FillCommandMenuSubItemsArgs((IList<IContextMenuItem>)menu.MenuItems, menu.MenuContext));
			// Layout runs only after the new items exist, so it measures the rebuilt list.
			menu.PrepareLayout();
		}

		void IContextMenuItem.OnPaint(PaintEventArgs e)
		{
			IContextMenuItem item = this;
			DrawItemCmdEventArgs args = new DrawItemCmdEventArgs(e.Graphics, null, e.ClipRectangle, item.ID, (DrawItemCmdState)32, item.ID, 0);
			Point itemLocation = item.Location;
			Rectangle bounds = new Rectangle(itemLocation.X, itemLocation.Y, item.Width, item.Height);

			// The screen mouse position is converted to menu client coordinates and tested against
			// this item's own rectangle, made from Location, Width and Height, to add the hover
			// state.
			if (bounds.Contains(item.Menu.PointToClient(Control.MousePosition)))
				args.State |= (DrawItemCmdState)16384;

			// The image index is set on every paint, before OnDrawItem runs, so only the current
			// view is drawn with image 4.
			if (view == paintHolder.GetChart().DataAnalysisViews.Current)
				SetImageIndex(4);
			else
				SetImageIndex(-1);

			paintHolder.GetPaintHandler().OnDrawItem(args, GetPaintFlags(), 0, this);
		}

		Image IContextMenuItem.RightImageStrip
		{
			get
			{
				return Resources.redXButton;
			}
		}
	}
}
