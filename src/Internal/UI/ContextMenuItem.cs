/*
 * Holds the state of one context-menu entry and exposes it only through an explicit
 * IContextMenuItem implementation. Id, text and the separator flag are set through the Set
 * methods, while the menu can read and write size, location, visibility, selection and draw state
 * through the interface. Many members return fixed answers: no image, alternate text or control
 * type name, not checked, not closing on click. Painting is handed to the paint handler from
 * m_menu, and clicks do nothing.
 */
using System.Drawing;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal.UI
{
    internal sealed partial class ContextMenuItem : IContextMenuItem
	{
		/// <summary>
		/// The same constant flag value is passed to the paint handler on every OnPaint call,
		/// whatever the item's state.
		/// </summary>
		private SysaVo.WinForms.Internal.CommandPaintFlags PaintFlags
		{
			get
			{
				return (SysaVo.WinForms.Internal.CommandPaintFlags)33066;
			}
		}

		/// <summary>
		/// The interface exposes AfterSeparator, ID and Text as read-only, so these setters are the
		/// only way to change them.
		/// </summary>
		public void SetAfterSeparator(bool value)
		{
			m_afterSep =  value;
		}

		public void SetId(int value)
		{
			m_id =  value;
		}

		public void SetText(string value)
		{
			m_text =  value;
		}

		#region IContextMenuItem members
		bool IContextMenuItem.AfterSeparator
		{
			get
			{
				return m_afterSep;
			}
		}

		int IContextMenuItem.ID
		{
			get
			{
				return m_id;
			}
		}

		int IContextMenuItem.Height
		{
			get
			{
				return m_height;
			}
			set
			{
				m_height =  value;
			}
		}

		string IContextMenuItem.Text
		{
			get
			{
				return m_text;
			}
		}

		bool IContextMenuItem.Visible
		{
			get
			{
				return m_visible;
			}
			set
			{
				m_visible =  value;
			}
		}

		int IContextMenuItem.Width
		{
			get
			{
				return m_width;
			}
			set
			{
				m_width =  value;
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
				return false;
			}
		}

		string IContextMenuItem.ControlTypeName
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Always reports true, and the empty setter discards any value assigned.
		/// </summary>
		bool IContextMenuItem.ForceList
		{
			get
			{
				return true;
			}
			set
			{}
		}

		int IContextMenuItem.ImageIndex
		{
			get
			{
				return -1;
			}
		}

		SysaVo.WinForms.Internal.ContextMenu IContextMenuItem.Menu
		{
			get
			{
				return m_ctxMenu;
			}
			set
			{
				m_ctxMenu = value;
			}
		}

		SysaVo.WinForms.Internal.MenuItemRightImageMode IContextMenuItem.RightImageMode
		{
			get
			{
				return SysaVo.WinForms.Internal.MenuItemRightImageMode.Plus;
			}
		}

		System.Drawing.Size IContextMenuItem.RightImageSize
		{
			get
			{
				return System.Drawing.Size.Empty;
			}
        }

        System.Drawing.Image IContextMenuItem.RightImageStrip
		{
			get 
			{
				return null;
			}
		}

		bool IContextMenuItem.Selected
		{
			get
			{
				return m_selected;
			}
			set
			{
				m_selected =  value;
			}
		}

		System.Drawing.Point IContextMenuItem.Location
		{
			get
			{
				return m_location;
			}
			set
			{
				m_location =  value;
			}
		}

		SysaVo.WinForms.Internal.DrawItemCmdState IContextMenuItem.State
		{
			get
			{
				return m_state;
			}
			set
			{
				m_state =  value;
			}
		}

        /// <summary>
        /// Clicks are accepted but have no effect on the item's state.
        /// </summary>
        void IContextMenuItem.OnClick(System.Windows.Forms.MouseEventArgs e)
		{}

        void IContextMenuItem.OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // The draw arguments take their graphics and clip rectangle from the paint event, but
            // the state is fixed at HotLight instead of coming from m_state or m_selected.
            SysaVo.WinForms.Internal.DrawItemCmdEventArgs newpe = new SysaVo.WinForms.Internal.DrawItemCmdEventArgs(e.Graphics, null, e.ClipRectangle, -1, SysaVo.WinForms.Internal.DrawItemCmdState.HotLight, -1, 0);
            // Drawing goes through m_menu's paint handler, with this item passed as the item to
            // draw.
            m_menu.GetPaintHandler().OnDrawItem(newpe, this.PaintFlags, SysaVo.WinForms.Internal.HiliteFlags.None, (IContextMenuItem)this);
        }
		#endregion // IContextMenuItem members

		#region fields
		/// <summary>
		/// Supplies the paint handler used by OnPaint.
		/// </summary>
		private ContextMenuItemBase.ChartPaintHolder m_menu;
		bool m_afterSep;
		private int m_id;
		private int m_height;
		private string m_text;
		private bool m_visible;
		private int m_width;
		private SysaVo.WinForms.Internal.ContextMenu m_ctxMenu;
		private bool m_selected;
		private System.Drawing.Point m_location;
        private SysaVo.WinForms.Internal.DrawItemCmdState m_state;
        #endregion // fields
	}
}
