/*
 * Shows a vertical list of caller-supplied controls, each wrapped in a panel that highlights on
 * hover and can show a shared remove button, with up and down buttons that scroll the list once it
 * exceeds a maximum height. Callers edit the collection returned by GetItems. Its
 * CollectionChanged event drives OnListChanged, which adds, removes or clears item panels in the
 * flow panel and then calls UpdateGui to resize the control and show or hide the scroll buttons.
 * The order of panels in the flow panel is kept equal to the order of the collection, because
 * deletion and scrolling look panels up by collection index. Hover and click handlers on every
 * nested control climb up to the item panel to find its ListItem, and the ItemRemoved and
 * ItemSelected callbacks receive the hosted control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Internal.UI;
using DravoTec.WinForms.Properties;

namespace DravoTec.WinForms.Internal.UI
{
	[ToolboxItem(false)]
	internal class EditableListControl : UserControl
	{
		/// <summary>
		/// Extra width added to the right of each hosted control inside its item panel, leaving
		/// room for the remove icon; the icon is placed 2 pixels into this strip.
		/// </summary>
		public const int RemoveAreaWidth = 20;
		private const int ScrollIndicatorHeight = 4;

		#region ListControl 
		/// <summary>
		/// Pairs a hosted control with a flag. The flag is read on every mouse enter, so changing
		/// ShowRemoveIcon takes effect the next time the item is hovered.
		/// </summary>
		public sealed class ListItem
		{
			private Control m_control;
			private bool m_showRemoveIcon;

			/// <summary>
			/// Initializes a new instance of this class for the given control.
			/// </summary>
			/// <param name="control">The control shown in the list row</param>
			public ListItem(Control control)
			{
				Control = control;
				// New items show the remove icon unless the caller turns it off.
				ShowRemoveIcon = true;
			}

			/// <summary>
			/// Gets the control shown in the list row.
			/// </summary>
			public Control Control
			{
				get { return m_control; }
				private set { m_control = value; }
			}

			/// <summary>
			/// Gets or sets a value indicating whether this item 
			/// displays the remove icon when the mouse is over it. 
			/// Clicking the icon removes the item from the list.
			/// </summary>
			public bool ShowRemoveIcon
			{
				get { return m_showRemoveIcon; }
				set { m_showRemoveIcon = value; }
			}
		}
		/// <summary>
		/// Wraps one hosted control in the list and keeps a link back to its ListItem, so hover and
		/// remove handlers can get from any nested control to the collection entry.
		/// </summary>
		private sealed class ItemPanel : Panel
		{
			private ListItem m_listItem;
			public ItemPanel(ListItem listItem)
			{
				SetItem(listItem);
			}
			public ListItem GetItem()
			{
				return m_listItem;
			}
			private void SetItem(ListItem listItem)
			{
				m_listItem = listItem;
			}
		}
		/// <summary>
		/// Paints one half of the arrow image centered in a button as wide as the list border, and
		/// switches between the hover and normal colors taken from the owner.
		/// </summary>
		private sealed class ScrollButton : AttributesCollection
		{
			private const int IconWidth = 18;
			private const int IconHeight = 9;
			
			private EditableListControl m_owner;

			Rectangle m_iconRect;
			Rectangle m_dest;
			public ScrollButton(EditableListControl owner, bool up)
			{
				m_owner = owner;

				this.UseAlternativeColors = true;
				this.BorderHoverColor = ControlStyleUtils.BorderHoverColor;

				// The layout code in Initialize, SetMaxHeight and UpdateGui reserves room for this
				// height even while the button is hidden.
				this.Height = 8;

				this.BackColor = m_owner.GetItemBackColor();

				int index = up ? 0 : 1;
				// Picks the source area in the arrow image: column 0 for up, column 1 (x = 18) for
				// down.
				m_iconRect = new Rectangle(IconWidth * index, 0, IconWidth, IconHeight);
				
				UpdateLocation();
			}
			private void UpdateLocation()
			{
				// Centers the icon horizontally; for a width of 120 it starts at x = 51. This is
				// recomputed on every resize because the width is data-bound to the border.
				m_dest = new Rectangle((this.Width - IconWidth) / 2, 0, IconWidth, IconHeight);
			}

			protected override void OnSizeChanged(EventArgs e)
			{
				base.OnSizeChanged(e);
				UpdateLocation();
			}

			protected override void OnMouseEnter(EventArgs e)
			{
				this.BackColor = m_owner.GetHoverBackColor();
				base.OnMouseEnter(e);
			}

			protected override void OnMouseLeave(EventArgs e)
			{
				this.BackColor = m_owner.GetItemBackColor();
				base.OnMouseLeave(e);
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				this.BackColor = m_owner.GetItemBackColor();
				base.OnMouseDown(e);
			}

			protected override void OnMouseUp(MouseEventArgs e)
			{
				// The cursor may have left the button while it was pressed, so the color is chosen
				// from where the cursor is on release: hover color inside, normal color outside.
				Point screenPosition = Control.MousePosition;
				Rectangle rectangle = DisplayRectangle;
				if (rectangle.Contains(PointToClient(screenPosition)))
				{
					this.BackColor = m_owner.GetHoverBackColor();
				}
				else
				{
					this.BackColor = m_owner.GetItemBackColor();
				}
				base.OnMouseUp(e);
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				e.Graphics.DrawImage(
					Resources.ScrollUpDown,
					m_dest, m_iconRect,
					GraphicsUnit.Pixel);
				
				base.OnPaint(e);
			}
		}
		/// <summary>
		/// Handler target for one hosted control's SizeChanged event. Only the height follows the
		/// control, and each change re-runs the whole list layout.
		/// </summary>
		private sealed class ItemBinding
		{
			public Control content;
			public Panel container;
			public EditableListControl owner;

			public void OnContentSizeChanged(object sender, EventArgs e)
			{
				container.Height = content.Height;
				owner.UpdateGui();
			}
		}

		private MonitoredCollection<ListItem> m_items;
		/// <summary>
		/// Returns the live collection; adding to it, removing from it or resetting it updates the
		/// displayed panels through OnListChanged.
		/// </summary>
		public MonitoredCollection<ListItem> GetItems()
		{
			return m_items;
		}
		private void SetItems(MonitoredCollection<ListItem> value)
		{
			m_items = value;
		}
		#endregion

		private void Init()
		{
			// The collection must exist before Initialize runs, because Initialize subscribes to
			// its change event.
			SetItems(new MonitoredCollection<ListItem>());
			Initialize();
		}
		public EditableListControl()
		{
			this.SetStyle(
				ControlStyles.UserPaint | 
				ControlStyles.AllPaintingInWmPaint | 
				ControlStyles.OptimizedDoubleBuffer, true);
			
			Init();
		}
		/// <summary>
		/// Builds the nesting: this control holds m_scrollUpPanel, which holds the up button, the
		/// border and the down button. The border holds the clipper, and the clipper holds the flow
		/// panel of item panels, hiding whatever part of it is shifted outside during scrolling.
		/// </summary>
		private void Initialize()
		{
			m_scrollUpPanel = new Panel();
			m_scrollUpPanel.AutoSize = true;
			m_scrollUpPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			m_scrollUpPanel.Padding = new Padding(0);
			m_scrollUpPanel.Margin = new Padding(0);
			
			m_content = new FlowLayoutPanel();
			m_content.AutoSize = true;
			m_content.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			m_content.FlowDirection = FlowDirection.TopDown;
			m_content.Margin = new Padding(0);
			
			m_content_clipper = new Panel();
			m_content_clipper.Margin = new Padding(0);
			m_content_clipper.AutoSize = true;
			m_content_clipper.AutoSizeMode = AutoSizeMode.GrowAndShrink;

			m_content_border = new AttributesCollection();
			m_content_border.Margin = new Padding(0);
			m_content_border.Padding = new Padding(1);
			m_content_border.AutoSize = true;	
			m_content_border.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			m_content_border.BorderTheme = BorderTheme.Flat;
			m_content_border.BorderHoverColor = ControlStyleUtils.BorderHoverColor;
			m_content_border.UseAlternativeColors = true;

			// Must run after m_content_border exists, since it is the first call to touch
			// ScrollDownImage, whose width is data-bound to the border.
			SetMaxHeight(170);
			m_content_clipper.MouseLeave += new EventHandler(OnMouseLeaveContent);

			m_content_clipper.Controls.Add(m_content);
			m_content_border.Controls.Add(m_content_clipper);

			m_content_clipper.Location = new Point(1, 1);

			Controls.Add(m_scrollUpPanel);
			m_scrollUpPanel.Controls.Add(ScrollUpImage);
			m_scrollUpPanel.Controls.Add(m_content_border);
			m_scrollUpPanel.Controls.Add(ScrollDownImage);

			// Places the border one pixel below the up button, so the button's space stays
			// reserved even when it is hidden; with the button at y 1 and 8 pixels high, the
			// border starts at y 10.
			m_content_border.Location = new Point(1, ScrollUpImage.Height + ScrollUpImage.Location.Y + 1);
			
			Padding = new Padding(0);

			SetHoverBackColor(MenuColors.MenuBackHighlighted);
			SetItemBackColor(MenuColors.MenuBackNotSelected);

			GetItems().CollectionChanged += new ListChangedEventHandler(OnListChanged);
		}

		/// <summary>
		/// Created on first use and hidden until scrolling is possible; the down button gets its
		/// location from UpdateGui instead.
		/// </summary>
		private Control ScrollUpImage
		{
			get
			{
				if (m_scrollUpImage == null)
				{
					m_scrollUpImage = CreateScrollImage(true);
					m_scrollUpImage.Margin = new Padding(0, 0, 0, 1);
					m_scrollUpImage.Visible = false;
					m_scrollUpImage.Click += new EventHandler(OnScrollUpClicked);
					m_scrollUpImage.Location = new Point(1, 1);
				}
				return m_scrollUpImage;
			}
		}

		private Control ScrollDownImage
		{
			get
			{
				if (m_scrollDownImage == null)
				{
					m_scrollDownImage = CreateScrollImage(false);
					m_scrollDownImage.Margin = new Padding(0, 1, 0, 0);
					m_scrollDownImage.Visible = false;
					m_scrollDownImage.Click += new EventHandler(OnScrollDownClicked);
				}
				return m_scrollDownImage;
			}
		}

		/// <summary>
		/// Shared by all instances. The strip is split into frames: frame 0 is the normal state and
		/// frame 1 is shown while the button is pressed.
		/// </summary>
		private static System.Windows.Forms.ImageList RemoveIconImageList
		{
			get
			{
				if (m_removeIconImageList == null)
				{
					m_removeIconImageList = new System.Windows.Forms.ImageList();
					m_removeIconImageList.ColorDepth = ColorDepth.Depth32Bit;
					m_removeIconImageList.Images.AddStrip(Resources.redXButton);
				}
				return m_removeIconImageList;
			}
		}

		/// <summary>
		/// One label is shared by all items and moved between item panels as the cursor moves, so
		/// it sits in at most one item at a time.
		/// </summary>
		private Control RemoveIcon
		{
			get
			{
				if (m_removeIconLabel == null)
				{
					m_removeIconLabel = new Label();
					m_removeIconLabel.Image = Resources.redXButton;
					m_removeIconLabel.ImageList = RemoveIconImageList;
					m_removeIconLabel.ImageIndex = 0;
					m_removeIconLabel.Size = new Size(16, 16);

					m_removeIconLabel.MouseLeave += new EventHandler(OnRemovePanelMouseLeave);
					m_removeIconLabel.MouseEnter += new EventHandler(OnRemoveIconLabelMouseEnter);
					m_removeIconLabel.MouseDown += new MouseEventHandler(OnRemoveIconLabelMouseDown);
					m_removeIconLabel.MouseUp += new MouseEventHandler(OnRemoveIconLabelMouseUp);
					m_removeIconLabel.Click += new EventHandler(OnRemoveIconLabelClick);
					m_removeIconLabel.BackColor = Color.Transparent;
				}
				return m_removeIconLabel;
			}
		}

		/// <summary>
		/// Lowest allowed y of the flow panel inside the clipper, negative when the content is
		/// taller; a 156-pixel clipper with 300-pixel content gives -144.
		/// </summary>
		private int MinScrollOffset
		{
			get { return m_content_clipper.Height - m_content.Height; }
		}

		/// <summary>
		/// The top of the flow panel never moves below the top of the clipper.
		/// </summary>
		private int MaxScrollOffset
		{
			get { return 0; }
		}

		/// <summary>
		/// Uses WS_EX_COMPOSITED to reduce flicker while redrawing.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{

				CreateParams cp = base.CreateParams;
				cp.ExStyle |= 0x02000000; // Turn on WS_EX_COMPOSITED
				return cp;
			}
		}

		/// <summary>
		/// Gets the maximum height of the item list.
		/// </summary>
		public int GetMaxHeight()
		{
			return m_maximumHeight;
		}

		/// <summary>
		/// Sets the maximum height of the item list.
		/// </summary>
		public void SetMaxHeight(int value)
		{
			m_maximumHeight = value;
			// Keeps the current maximum width and subtracts the height of both scroll buttons;
			// with 170 and 8-pixel buttons, the clipper may grow to 156 pixels.
			m_content_clipper.MaximumSize = new Size(m_content_clipper.MaximumSize.Width,
													 value - 2 * ScrollDownImage.Height + 2);
		}

		/// <summary>
		/// Indicates the background color of the control.
		/// </summary>
		public override Color BackColor
		{
			get { return base.BackColor; }
			set
			{
				// Applies the color to both this control and the flow panel. SetItemBackColor also
				// writes the flow panel color, so whichever runs last wins.
				m_content.BackColor = base.BackColor = value;
			}
		}

		#region Color
		/// <summary>
		/// Gets the color of an item when the mouse is over it.
		/// </summary>
		public Color GetHoverBackColor()
		{
			return m_backColorHighlighted;
		}

		/// <summary>
		/// Sets the color of an item when the mouse is over it.
		/// </summary>
		public void SetHoverBackColor(Color value)
		{
			m_backColorHighlighted = value;
		}

		/// <summary>
		/// Gets the color of an item when the mouse is not over it.
		/// </summary>
		public Color GetItemBackColor()
		{
			return m_backColorNotSelected;
		}

		/// <summary>
		/// Sets the color of an item when the mouse is not over it.
		/// </summary>
		public void SetItemBackColor(Color value)
		{
			m_backColorNotSelected = value;
			// Existing item panels keep their current color until they are hovered and left again;
			// new panels use this value.
			m_content.BackColor = value;
		}
		#endregion

		#region Events

		public void AddItemRemoved(EditableListEventHandler delg)
		{
			// Delegate.Combine appends the handler, so adding the same handler twice makes it run
			// twice.
			m_itemRemoved = (EditableListEventHandler)Delegate.Combine(m_itemRemoved, delg);
		}
		public void RemoveItemRemoved(EditableListEventHandler delg)
		{
			// Delegate.Remove drops the last matching registration and changes nothing if the
			// handler was never added. Removing the final handler sets the field to null, which
			// OnItemRemoved checks.
			m_itemRemoved = (EditableListEventHandler)Delegate.Remove(m_itemRemoved, delg);
		}

		/// <summary>
		/// Adds an event handler to the ItemSelected event.
		/// </summary>
		public void AddItemSelected(EditableListEventHandler delg)
		{
			m_itemSelected = (EditableListEventHandler)Delegate.Combine(m_itemSelected, delg);
		}
		/// <summary>
		/// Removes an event handler from the ItemSelected event.
		/// </summary>
		public void RemoveItemSelected(EditableListEventHandler delg)
		{
			m_itemSelected = (EditableListEventHandler)Delegate.Remove(m_itemSelected, delg);
		}


		#region event handlers
		#region Remove Icon
		/// <summary>
		/// Event handler for when the user mouses over a list item or one of its
		/// child controls. Highlights the item and shows the remove icon.
		/// </summary>
		/// <param name="sender">the child control hovered over</param>
		/// <param name="e"></param>
		private void OnRemoveIconLabelMouseEnter(object sender, EventArgs e)
		{
			// Hooked to every control inside each item panel and to the remove label, so entering
			// any of them highlights the owning item.
			ItemPanel control_panel = GetParentListItemControl((Control)sender);

			if (control_panel.GetItem().ShowRemoveIcon)
			{
				// The panel is as wide as the hosted control plus RemoveAreaWidth, so this puts
				// the icon 2 pixels right of the hosted control and 4 pixels from the top.
				Point removeControlPosition = new Point(control_panel.Width - RemoveAreaWidth + 2, 4);
				// Adding the shared label here takes it away from whichever item panel held it
				// before.
				control_panel.Controls.Add(RemoveIcon);
				RemoveIcon.Location = removeControlPosition;
			}

			control_panel.BackColor = GetHoverBackColor();
			// Reports Controls[0], the hosted control, which is always added to the panel before
			// the remove icon can be.
			OnItemSelected(new EditableListEventArgs(control_panel.Controls[0]));
			Invalidate();
		}

		/// <summary>
		/// Event handler to clean up the gui when the user mouses out of a list item
		/// or one of its child controls.
		/// </summary>
		private void OnRemovePanelMouseLeave(object sender, EventArgs e)
		{
			ItemPanel control_panel = GetParentListItemControl((Control)sender);
			control_panel.BackColor = GetItemBackColor();

			// Entering the icon or another child also raises this leave event on the panel. The
			// icon is kept while the cursor is still more than 2 pixels inside the panel, so
			// moving onto it does not make it vanish.
			if (control_panel.Contains(RemoveIcon))
			{
				Rectangle rectangle = control_panel.DisplayRectangle;
				rectangle.Inflate(-2, -2);
				if (!rectangle.Contains(control_panel.PointToClient(Control.MousePosition)))
				{
					control_panel.Controls.Remove(RemoveIcon);
				}
			}

			control_panel.Invalidate();
		}

		/// <summary>
		/// Helper method that hooks up the mouse enter and leave event handlers.
		/// </summary>
		/// <param name="control"></param>
		private void HookupParentHighlighting(Control control)
		{
			control.MouseEnter += new EventHandler(OnRemoveIconLabelMouseEnter);
			control.MouseLeave += new EventHandler(OnRemovePanelMouseLeave);
			// Only the children present at this moment are hooked; controls added to a hosted
			// control later do not highlight the item.
			foreach (Control subControl in control.Controls)
			{
				HookupParentHighlighting(subControl);
			}
		}

		/// <summary>
		/// Searches up the parent chain of a Control until the
		/// item panel directly inside the list is found.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		private ItemPanel GetParentListItemControl(Control control)
		{
			// Stops at the direct child of the flow panel. The control passed in must lie inside
			// an item panel, because the result is cast to ItemPanel.
			while (control.Parent != null && control.Parent != m_content)
			{
				control = control.Parent;
			}

			return (ItemPanel)control;
		}

		private void OnScrollUpClicked(Object sender, System.EventArgs e)
		{
			Scroll(-1);
		}
		private void OnScrollDownClicked(Object sender, System.EventArgs e)
		{
			Scroll(1);
		}

		private void OnRemoveIconLabelMouseDown(object sender, MouseEventArgs e)
		{
			// Shows the pressed frame of the strip while the button is held down.
			m_removeIconLabel.ImageIndex = 1;
		}

		private void OnRemoveIconLabelMouseUp(object sender, MouseEventArgs e)
		{
			m_removeIconLabel.ImageIndex = 0;
		}

		private void OnRemoveIconLabelClick(object sender, EventArgs e)
		{
			ItemPanel control_panel = GetParentListItemControl(m_removeIconLabel);
			// Only removes the entry from the collection; OnListChanged then removes the panel,
			// with the label inside it, and raises ItemRemoved.
			GetItems().Remove(control_panel.GetItem());
		}

		#endregion
		private void OnMouseLeaveContent(object sender, EventArgs e)
		{
			// Backstop for the per-item leave handler, which keeps the icon while the cursor is
			// near the item; leaving the clipper or the whole control detaches it.
			if (RemoveIcon.Parent != null)
			{
				RemoveIcon.Parent.Controls.Remove(RemoveIcon);
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			if (RemoveIcon.Parent != null)
			{
				RemoveIcon.Parent.Controls.Remove(RemoveIcon);
			}

			base.OnMouseLeave(e);
		}
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible)
			{
				// Refresh repaints at once, so the list is up to date as soon as it becomes
				// visible.
				Refresh();
			}
		}
		#endregion

		#region Scroll
		/// <summary>
		/// Moves the top-item index by amount, clamped to 0 through Count - 1, then aligns that
		/// item 2 pixels below the top of the clipper, clamped between MinScrollOffset and 0.
		/// Example: with a limit of -144, an item at y 200 gives -198, which is clamped to -144,
		/// and the down button is hidden because the end has been reached.
		/// </summary>
		private void Scroll(int amount)
		{
			m_scrollPositionIndex += amount;
			m_scrollPositionIndex = Math.Min(
				Math.Max(m_scrollPositionIndex, 0),
				GetItems().Count - 1);
			Point position = m_content.Controls[m_scrollPositionIndex].Location;
			int yOffset = -position.Y+2;
			yOffset = Math.Min(Math.Max(yOffset, MinScrollOffset), MaxScrollOffset);
			m_content.Location = new Point(0, yOffset);

			ScrollDownImage.Visible = yOffset > MinScrollOffset;
			ScrollUpImage.Visible = yOffset < MaxScrollOffset;
			
			Invalidate();
		}
		#endregion

		private void OnListChanged(object sender, ListChangedEventArgs e)
		{
			switch (e.ListChangedType)
			{
				case ListChangedType.ItemDeleted:
					{
						// The deleted entry's panel sits at the same index, because panels follow
						// collection order. The hosted control is reported to ItemRemoved after
						// its panel has been taken out.
						Control control = m_content.Controls[e.NewIndex];
						Control control1 = control.Controls[0];
						m_content.Controls.Remove(control1.Parent);
						OnItemRemoved(new EditableListEventArgs(control1));
						break;
					}
				case ListChangedType.ItemAdded:
					{
						ListItem listItem = GetItems()[e.NewIndex];
						Panel panel = GetListItemControl(listItem);
						m_content.Controls.Add(panel);
						// Add appends at the end, so the panel is moved to e.NewIndex to keep
						// panel order equal to collection order when items are inserted in the
						// middle.
						m_content.Controls.SetChildIndex(panel, e.NewIndex);
						break;
					}
				case ListChangedType.Reset:
					{
						m_content.Controls.Clear();
						// UpdateGui, called below, resets the flow panel position once the content
						// fits.
						m_scrollPositionIndex = 0;
						break;
					}
			}
			UpdateGui();
		}

		#region Layout and Size Management
		/// <summary>
		/// When the flow panel is taller than the clipper's maximum height, shows the down button;
		/// otherwise hides both buttons and returns to the top. It then puts the down button one
		/// pixel below the border and sizes this control to end one pixel below that button and one
		/// pixel beyond the border on each side.
		/// </summary>
		private void UpdateGui()
		{
			if (m_content.Height > m_content_clipper.MaximumSize.Height)
			{
				// The up button is left as it is; Scroll sets it from the current offset.
				ScrollDownImage.Visible = true;
			}
			else
			{
				Control control = ScrollDownImage;
				ScrollUpImage.Visible = control.Visible = false;
				m_scrollPositionIndex = 0;
				m_content.Location = new Point(0, 0);
			}
			ScrollDownImage.Location = new Point(1, m_content_border.Location.Y + m_content_border.Height + 1);
			Point scrollDownImageLocation = ScrollDownImage.Location;
			Height = scrollDownImageLocation.Y + ScrollDownImage.Height + 1;
			Width = m_content_border.Width + 2;
			Invalidate();
		}

		/// <summary>
		/// Wraps the hosted control in a new item panel sized to the control plus the remove area,
		/// follows the control's size changes through an ItemBinding, and hooks hover handling onto
		/// the panel and all of its current children.
		/// </summary>
		private Panel GetListItemControl(ListItem item)
		{
			ItemPanel control_panel;
			ItemBinding itemBinding = new ItemBinding();
			itemBinding.owner = this;
			itemBinding.content = item.Control;

			itemBinding.container = control_panel = new ItemPanel(item);
			control_panel.Margin = new Padding(0);
			control_panel.Padding = new Padding(0);
			control_panel.BackColor = GetItemBackColor();
			itemBinding.container.Controls.Add(itemBinding.content);
			itemBinding.container.Width = itemBinding.content.Width + RemoveAreaWidth;
			itemBinding.container.Height = itemBinding.content.Height;

			// track size changes of the hosted control.
			itemBinding.content.SizeChanged += new EventHandler(itemBinding.OnContentSizeChanged);

			HookupParentHighlighting(itemBinding.container);
			return itemBinding.container;
		}
		#endregion

		#region event helpers

		private void OnItemRemoved(EditableListEventArgs e)
		{
			if (m_itemRemoved != null)
				m_itemRemoved(e);
		}
		private void OnItemSelected(EditableListEventArgs e)
		{
			if (m_itemSelected != null)
				m_itemSelected(e);
		}
		#endregion

		Control CreateScrollImage(bool up)
		{
			Control result = new ScrollButton(this, up);
			// Binds the button width to the border width, so the button spans the list and
			// re-centers its icon whenever the list is resized.
			result.DataBindings.Add("Width", m_content_border, "Width");
			return result;
		}
		#endregion

		#region Member Variables
		private FlowLayoutPanel m_content;
		private Panel m_scrollUpPanel;
		private Panel m_content_clipper;
		private AttributesCollection m_content_border;
		private Control m_scrollUpImage;
		private Control m_scrollDownImage;

		private Label m_removeIconLabel;

		/// <summary>
		/// Index of the item aligned to the top of the visible area; Scroll keeps it within 0
		/// through Count - 1, and it returns to 0 whenever the list fits or is cleared.
		/// </summary>
		private int m_scrollPositionIndex;

		/// <summary>
		/// Last value passed to SetMaxHeight; the clipper's maximum height is derived from it.
		/// </summary>
		private int m_maximumHeight;

		private Color m_backColorHighlighted, m_backColorNotSelected;

		private EditableListEventHandler m_itemRemoved;

		private EditableListEventHandler m_itemSelected;
		
		private static System.Windows.Forms.ImageList m_removeIconImageList;
		#endregion
	}
}
