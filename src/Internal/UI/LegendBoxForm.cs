/*
 * A drop-down panel that edits a chart's legend box or data grid bar: its visibility, dock area,
 * content alignment, border, font and text color. LoadState fills the controls from the target
 * through UpdateControls, which attaches the change handlers as its last step. Any control change
 * runs OnSettingChanged. That method detaches every handler, gathers the control values, writes
 * them to the chart through ApplySettings, and then calls UpdateControls to refresh the controls
 * and reattach the handlers. Because of this detach-and-reattach cycle, the code's own writes to
 * the controls do not trigger another round of changes.
 */
namespace DravoTec.WinForms.Internal.UI
{
	using DravoTec.WinForms;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using DataGrid = DravoTec.WinForms.DataGrid;

	internal class LegendBoxForm : DropDownMenuForm
	{
		private IContainer components;
		private Label labelBorder;
		private Label labelAlignment;
		private Label labelPositionValue;
		private Label labelPosition;
		private Label separator3;
		private Label separator2;
		private Label separator1;
		private CheckBox checkShow;
		private RadioButton radioSpread;
		private RadioButton radioCenter;
		private RadioButton radioFar;
		private RadioButton radioNear;
		private DockSelector dockSelector;
		private IconListBox listBorderStyle;
		private Label separator4;
		private FontPicker fontPicker;

		/// <summary>
		/// DockableObject is either the bar itself or a DockableBarElement whose Bar() gives its
		/// owning bar; any other type makes the cast throw InvalidCastException.
		/// </summary>
		private DockableBar TargetBar
		{
			get
			{
	            if (base.DockableObject is DockableBar)
	            {
	                return (base.DockableObject as DockableBar);
	            }
				return ((DockableBarElement) base.DockableObject).Bar();
			}
		}

		/// <summary>
		/// The checkbox caption is not set here, because it depends on which bar is targeted;
		/// UpdateControls sets it.
		/// </summary>
		protected override void LoadStrings(IAmbient ambient)
		{
			this.labelBorder.Text = ambient.GetStringFromTable("Border") + ":";
			this.labelAlignment.Text = ambient.GetStringFromTable("Alignment");
			this.labelPosition.Text = ambient.GetStringFromTable("Position") + ":";
			this.radioSpread.Text = ambient.GetStringFromTable("Spread");
			this.radioCenter.Text = ambient.GetStringFromTable("Center");
			this.radioFar.Text = ambient.GetStringFromTable("Far");
			this.radioNear.Text = ambient.GetStringFromTable("Near");
		}

		public override void LoadState(object state)
		{
			base.LoadState(state);
			this.UpdateControls();
		}

		/// <summary>
		/// The editing controls are enabled only while the bar is visible, while checkShow stays
		/// enabled so the bar can be shown again. Layout, font and color are read from
		/// Chart.LegendBox or Chart.DataGrid rather than from TargetBar. If the target is neither
		/// type, those controls and the checkbox caption keep their previous values.
		/// </summary>
		private void UpdateControls()
		{
			bool flag = this.TargetBar.Visible;
			this.dockSelector.Enabled = flag;
			this.listBorderStyle.Enabled = flag;
			this.radioCenter.Enabled = flag;
			this.radioFar.Enabled = flag;
			this.radioNear.Enabled = flag;
			this.radioSpread.Enabled = flag;
			this.fontPicker.Enabled = flag;
			this.fontPicker.Enabled = flag;
			this.labelPositionValue.Enabled = flag;
			this.checkShow.Checked = this.TargetBar.Visible;
			this.dockSelector.SetDock(this.TargetBar.Dock);
			// The position text comes from the selector after SetDock, so it shows the selector's
			// own value.
			this.labelPositionValue.Text = this.dockSelector.GetDock().ToString();
			this.listBorderStyle.SelectedItem = this.TargetBar.Border;
			bool flag2 = this.TargetBar is LegendBox;
			if (flag2)
			{
				this.checkShow.Text = this.Ambient.GetStringFromTable("ShowLegendBox");
				this.radioCenter.Checked = this.Chart.LegendBox.ContentLayout == ContentLayout.Center;
				this.radioFar.Checked = this.Chart.LegendBox.ContentLayout == ContentLayout.Far;
				this.radioNear.Checked = this.Chart.LegendBox.ContentLayout == ContentLayout.Near;
				this.radioSpread.Checked = this.Chart.LegendBox.ContentLayout == ContentLayout.Spread;
				// Clone gives the picker a Font instance separate from the one the chart holds.
				this.fontPicker.SelectedFont = (Font) this.Chart.LegendBox.Font.Clone();
				this.fontPicker.SelectedColor = this.Chart.LegendBox.TextColor;
			}
			else
			{
				flag2 = this.TargetBar is DataGrid;
				if (flag2)
				{
					this.checkShow.Text = this.Ambient.GetStringFromTable("ShowDataGrid");
					this.radioCenter.Checked = this.Chart.DataGrid.ContentLayout == ContentLayout.Center;
					this.radioFar.Checked = this.Chart.DataGrid.ContentLayout == ContentLayout.Far;
					this.radioNear.Checked = this.Chart.DataGrid.ContentLayout == ContentLayout.Near;
					this.radioSpread.Checked = this.Chart.DataGrid.ContentLayout == ContentLayout.Spread;
					this.fontPicker.SelectedFont = (Font) this.Chart.DataGrid.Font.Clone();
					this.fontPicker.SelectedColor = this.Chart.DataGrid.TextColorData;
				}
			}
			// Handlers are attached only after every control has been set, so the assignments
			// above do not reach OnSettingChanged on the LoadState and OnSettingChanged paths.
			this.ResumeEvents();
		}

		/// <summary>
		/// Resolves the bar the same way TargetBar does. Each property is written only when it
		/// differs from the current value: for example, if only the border changes from None to
		/// External, only the Border setter runs. The font is compared with Equals and stored as a
		/// clone of the given font. A target that is neither a LegendBox nor a DataGrid changes
		/// nothing.
		/// </summary>
		internal static void ApplySettings(Chart chart, object target, bool visible, DockArea dock, ContentLayout layout, DockBorder border, Font font, Color textColor)
		{
			DockableBar bar = target as DockableBar;
			if (bar == null)
			{
				bar = ((DockableBarElement) target).Bar();
			}
			if (bar is LegendBox)
			{
				if (chart.LegendBox.Visible != visible)
				{
					chart.LegendBox.Visible = visible;
				}
				if (chart.LegendBox.Dock != dock)
				{
					chart.LegendBox.Dock = dock;
				}
				if (chart.LegendBox.ContentLayout != layout)
				{
					chart.LegendBox.ContentLayout = layout;
				}
				if (chart.LegendBox.Border != border)
				{
					chart.LegendBox.Border = border;
				}
				if (!chart.LegendBox.Font.Equals(font))
				{
					chart.LegendBox.Font = (Font) font.Clone();
				}
				if (chart.LegendBox.TextColor != textColor)
				{
					chart.LegendBox.TextColor = textColor;
				}
			}
			else
			{
				if (bar is DataGrid)
				{
					if (chart.DataGrid.Visible != visible)
					{
						chart.DataGrid.Visible = visible;
					}
					if (chart.DataGrid.Dock != dock)
					{
						chart.DataGrid.Dock = dock;
					}
					if (chart.DataGrid.ContentLayout != layout)
					{
						chart.DataGrid.ContentLayout = layout;
					}
					if (chart.DataGrid.Border != border)
					{
						chart.DataGrid.Border = border;
					}
					if (!chart.DataGrid.Font.Equals(font))
					{
						chart.DataGrid.Font = (Font) font.Clone();
					}
					if (chart.DataGrid.TextColorData != textColor)
					{
						chart.DataGrid.TextColorData = textColor;
					}
				}
			}
		}

		public LegendBoxForm()
		{
		}

		private void ResumeEvents()
		{
			this.AddEventHandlers();
		}

		private void AddEventHandlers()
		{
			this.checkShow.CheckedChanged += new EventHandler(this.OnSettingChanged);
			this.dockSelector.AddDockChanged(new EventHandler(this.OnSettingChanged));
			this.listBorderStyle.SelectedIndexChanged += new EventHandler(this.OnSettingChanged);
			this.radioCenter.CheckedChanged += new EventHandler(this.OnSettingChanged);
			this.radioFar.CheckedChanged += new EventHandler(this.OnSettingChanged);
			this.radioNear.CheckedChanged += new EventHandler(this.OnSettingChanged);
			this.radioSpread.CheckedChanged += new EventHandler(this.OnSettingChanged);
			this.fontPicker.SelectedColorChanged += new EventHandler(this.OnSettingChanged);
			this.fontPicker.SelectedFontChanged += new EventHandler(this.OnSettingChanged);
		}

		/// <summary>
		/// Removing a freshly created delegate works because delegate equality compares the target
		/// and the method, not the instance.
		/// </summary>
		private void RemoveEventHandlers()
		{
			this.checkShow.CheckedChanged -= new EventHandler(this.OnSettingChanged);
			this.dockSelector.RemoveDockChanged(new EventHandler(this.OnSettingChanged));
			this.listBorderStyle.SelectedIndexChanged -= new EventHandler(this.OnSettingChanged);
			this.radioCenter.CheckedChanged -= new EventHandler(this.OnSettingChanged);
			this.radioFar.CheckedChanged -= new EventHandler(this.OnSettingChanged);
			this.radioNear.CheckedChanged -= new EventHandler(this.OnSettingChanged);
			this.radioSpread.CheckedChanged -= new EventHandler(this.OnSettingChanged);
			this.fontPicker.SelectedColorChanged -= new EventHandler(this.OnSettingChanged);
			this.fontPicker.SelectedFontChanged -= new EventHandler(this.OnSettingChanged);
		}

		/// <summary>
		/// The layout comes from the first checked radio button in the order Center, Far, Near; if
		/// none of them is checked, the result is Spread.
		/// </summary>
		private void OnSettingChanged(object sender, EventArgs e)
		{
			ContentLayout layout;
			if (this.radioCenter.Checked)
			{
				layout = ContentLayout.Center;
			}
			else
			{
				if (this.radioFar.Checked)
				{
					layout = ContentLayout.Far;
				}
				else
				{
					if (this.radioNear.Checked)
					{
						layout = ContentLayout.Near;
					}
					else
					{
						layout = ContentLayout.Spread;
					}
				}
			}
			// Handlers must be off before ApplySettings and UpdateControls run, otherwise
			// UpdateControls' writes back to the controls would re-enter this method;
			// UpdateControls reattaches them at its end.
			this.RemoveEventHandlers();
			DockArea dock = this.dockSelector.GetDock();
			// Unboxing needs a selected item, because a null SelectedItem would throw here.
			DockBorder selectedItem = (DockBorder) this.listBorderStyle.SelectedItem;
			Font selectedFont = this.fontPicker.SelectedFont;
			Color selectedColor = this.fontPicker.SelectedColor;
			bool isChecked = this.checkShow.Checked;
			// Repaints the owner-drawn border list so it shows the new selection.
			this.listBorderStyle.Invalidate();
			ApplySettings(this.Chart, this.TargetBar, isChecked, dock, layout, selectedItem, selectedFont, selectedColor);
			this.UpdateControls();
		}

		public override Size DefaultSize
		{
			get
			{
				// 0x112 is 274 pixels wide; this matches the size set in InitializeComponent.
				return new Size(0x112, 310);
			}
		}

		/// <summary>
		/// Must run before LoadState, because it creates every control that UpdateControls touches.
		/// The column width splits the list into two columns: with a width of 255 and Scale(2)
		/// equal to 2, each column gets (255 - 2) / 2 = 126 pixels by integer division. The two
		/// DockBorder items added here are the values that UpdateControls selects through
		/// SelectedItem.
		/// </summary>
		public override void InitializeForm()
		{
			this.InitializeComponent();
			this.listBorderStyle.ColumnWidth = (this.listBorderStyle.Width - AlphaColors.Scale(2)) / 2;
			this.listBorderStyle.ItemHeight = AlphaColors.Scale(0x17);
			this.listBorderStyle.SelectionMode = SelectionMode.One;
			this.listBorderStyle.ImageOffset = 4;
			this.listBorderStyle.Items.Add(DockBorder.None);
			this.listBorderStyle.Items.Add(DockBorder.External);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays the controls out at fixed pixel positions in bands divided by 1-pixel separator
		/// labels. Each SetChildIndex(…, 0) call moves a control to the front of the z-order, so
		/// the final order reverses the calls and fontPicker ends up frontmost.
		/// </summary>
		private void InitializeComponent()
		{
            this.labelBorder = new Label();
            this.labelAlignment = new Label();
            this.labelPositionValue = new Label();
            this.labelPosition = new Label();
            this.separator3 = new Label();
            this.separator2 = new Label();
            this.separator1 = new Label();
            this.checkShow = new CheckBox();
            this.radioSpread = new RadioButton();
            this.radioCenter = new RadioButton();
            this.radioFar = new RadioButton();
            this.radioNear = new RadioButton();
            this.dockSelector = new DockSelector();
            this.listBorderStyle = new IconListBox();
            this.separator4 = new Label();
            this.fontPicker = new FontPicker();
            base.SuspendLayout();
            this.labelBorder.AutoSize = true;
            this.labelBorder.BackColor = Color.Transparent;
            this.labelBorder.Location = new Point(7, 184);
            this.labelBorder.Name = "m_labelBorder";
            this.labelBorder.Size = new Size(0x29, 13);
            this.labelBorder.TabIndex = 0x18;
            this.labelAlignment.AutoSize = true;
            this.labelAlignment.BackColor = Color.Transparent;
            this.labelAlignment.Location = new Point(7, 0x7e);
            this.labelAlignment.Name = "m_labelAlignment";
            this.labelAlignment.Size = new Size(0x35, 13);
            this.labelAlignment.TabIndex = 0x12;
            this.labelPositionValue.AutoSize = true;
            this.labelPositionValue.BackColor = Color.Transparent;
            this.labelPositionValue.Location = new Point(0x3e, 0x26);
            this.labelPositionValue.Name = "m_position";
            this.labelPositionValue.Size = new Size(0x2b, 13);
            this.labelPositionValue.TabIndex = 0x10;
            this.labelPosition.AutoSize = true;
            this.labelPosition.BackColor = Color.Transparent;
            this.labelPosition.Location = new Point(7, 0x26);
            this.labelPosition.Name = "m_labelPosition";
            this.labelPosition.Size = new Size(0x2f, 13);
            this.labelPosition.TabIndex = 15;
            this.separator3.BackColor = SystemColors.ControlDark;
            this.separator3.Location = new Point(4, 0xac);
            this.separator3.Name = "separator3";
            this.separator3.Size = new Size(0x10a, 1);
            this.separator3.TabIndex = 0x17;
            this.separator2.BackColor = SystemColors.ControlDark;
            this.separator2.Location = new Point(4, 0x74);
            this.separator2.Name = "separator2";
            this.separator2.Size = new Size(0x10a, 1);
            this.separator2.TabIndex = 0x11;
            this.separator1.BackColor = SystemColors.ControlDark;
            this.separator1.Location = new Point(4, 30);
            this.separator1.Name = "separator1";
            this.separator1.Size = new Size(0x10a, 1);
            this.separator1.TabIndex = 14;
            this.checkShow.AutoSize = true;
            this.checkShow.BackColor = Color.Transparent;
            this.checkShow.Location = new Point(7, 7);
            this.checkShow.Name = "m_checkShowLegendBox";
            this.checkShow.Size = new Size(0x71, 0x11);
            this.checkShow.TabIndex = 13;
            this.checkShow.UseVisualStyleBackColor = false;
            this.radioSpread.AutoSize = true;
            this.radioSpread.BackColor = Color.Transparent;
            this.radioSpread.Location = new Point(0xbb, 0x91);
            this.radioSpread.Margin = new Padding(3, 1, 3, 3);
            this.radioSpread.Name = "m_radioSpread";
            this.radioSpread.Size = new Size(0x3b, 0x11);
            this.radioSpread.TabIndex = 0x16;
            this.radioSpread.UseVisualStyleBackColor = false;
            this.radioCenter.AutoSize = true;
            this.radioCenter.BackColor = Color.Transparent;
            this.radioCenter.Location = new Point(120, 0x91);
            this.radioCenter.Name = "m_radioCenter";
            this.radioCenter.Size = new Size(0x38, 0x11);
            this.radioCenter.TabIndex = 20;
            this.radioCenter.UseVisualStyleBackColor = false;
            this.radioFar.AutoSize = true;
            this.radioFar.BackColor = Color.Transparent;
            this.radioFar.Location = new Point(70, 0x91);
            this.radioFar.Name = "m_radioFar";
            this.radioFar.Size = new Size(40, 0x11);
            this.radioFar.TabIndex = 0x15;
            this.radioFar.UseVisualStyleBackColor = false;
            this.radioNear.AutoSize = true;
            this.radioNear.BackColor = Color.Transparent;
            this.radioNear.Location = new Point(12, 0x91);
            this.radioNear.Name = "m_radioNear";
            this.radioNear.Size = new Size(0x30, 0x11);
            this.radioNear.TabIndex = 0x13;
            this.radioNear.UseVisualStyleBackColor = false;
            this.dockSelector.Location = new Point(0xc3, 0x29);
            this.dockSelector.Name = "m_dockSelector";
            this.dockSelector.SetBorderWidth(1);
            this.dockSelector.Size = new Size(70, 70);
            this.dockSelector.TabIndex = 0x19;
            this.dockSelector.Text = "dockedSelector1";
            this.dockSelector.SetAvailableAreas((AnchorStyles.Right | AnchorStyles.Left) | AnchorStyles.Bottom | AnchorStyles.Top);
            this.listBorderStyle.BackColor = SystemColors.Control;
            this.listBorderStyle.BorderStyle = BorderStyle.None;
            this.listBorderStyle.DrawMode = DrawMode.OwnerDrawFixed;
            this.listBorderStyle.FormattingEnabled = true;
            this.listBorderStyle.Location = new Point(10, 0xcc);
            this.listBorderStyle.MultiColumn = true;
            this.listBorderStyle.Name = "m_listBorderStyle";
            this.listBorderStyle.Size = new Size(0xff, 13);
            this.listBorderStyle.TabIndex = 0x1a;
            this.separator4.BackColor = SystemColors.ControlDark;
            this.separator4.Location = new Point(4, 0xea);
            this.separator4.Name = "label1";
            this.separator4.Size = new Size(0x10a, 1);
            this.separator4.TabIndex = 0x1b;
            this.fontPicker.BackColor = Color.Transparent;
            this.fontPicker.DisplayCompact = false;
            this.fontPicker.Location = new Point(8, 0xf4);
            this.fontPicker.Name = "m_legendFont";
            this.fontPicker.ShowGradientBackground = false;
            this.fontPicker.Size = new Size(0xfc, 0x38);
            this.fontPicker.TabIndex = 0x1c;
            base.Controls.Add(this.fontPicker);
            base.Controls.Add(this.separator4);
            base.Controls.Add(this.listBorderStyle);
            base.Controls.Add(this.dockSelector);
            base.Controls.Add(this.labelBorder);
            base.Controls.Add(this.labelAlignment);
            base.Controls.Add(this.labelPositionValue);
            base.Controls.Add(this.labelPosition);
            base.Controls.Add(this.separator3);
            base.Controls.Add(this.separator2);
            base.Controls.Add(this.separator1);
            base.Controls.Add(this.checkShow);
            base.Controls.Add(this.radioSpread);
            base.Controls.Add(this.radioCenter);
            base.Controls.Add(this.radioFar);
            base.Controls.Add(this.radioNear);
            base.Name = "LegendBoxForm";
            base.Size = new Size(0x112, 310);
            base.Controls.SetChildIndex(this.radioNear, 0);
            base.Controls.SetChildIndex(this.radioFar, 0);
            base.Controls.SetChildIndex(this.radioCenter, 0);
            base.Controls.SetChildIndex(this.radioSpread, 0);
            base.Controls.SetChildIndex(this.checkShow, 0);
            base.Controls.SetChildIndex(this.separator1, 0);
            base.Controls.SetChildIndex(this.separator2, 0);
            base.Controls.SetChildIndex(this.separator3, 0);
            base.Controls.SetChildIndex(this.labelPosition, 0);
            base.Controls.SetChildIndex(this.labelPositionValue, 0);
            base.Controls.SetChildIndex(this.labelAlignment, 0);
            base.Controls.SetChildIndex(this.labelBorder, 0);
            base.Controls.SetChildIndex(this.dockSelector, 0);
            base.Controls.SetChildIndex(this.listBorderStyle, 0);
            base.Controls.SetChildIndex(this.separator4, 0);
            base.Controls.SetChildIndex(this.fontPicker, 0);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
