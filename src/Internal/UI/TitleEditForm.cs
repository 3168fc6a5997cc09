/*
 * Edits a chart title's text, font, text color, background color and dock area from a drop-down
 * form. LoadState fills the controls from the title, shows the dock panel only for dockable
 * titles, and then subscribes to the controls' change events. Every control change goes through
 * one handler, which reads all the controls, writes any differing values back to the title and
 * reloads the controls. InitializeForm has to run before LoadStrings or LoadState, because both
 * use controls that InitializeComponent creates.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System;
using DravoTec.WinForms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal.UI {
	internal class TitleEditForm : DropDownMenuForm {
		private System.ComponentModel.IContainer components;
		private FontPicker m_titleFontPicker;
		private System.Windows.Forms.TextBox m_titleTextBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private ColorPickerButton m_titleBackColor;
		private System.Windows.Forms.Label label3;

		private DockedSelector m_dockSelector;
		private System.Windows.Forms.Label m_dockLabel;
		private System.Windows.Forms.Panel panel1;

		public TitleEditForm()
		{
		}

		protected override void LoadStrings (IAmbient ambient)
		{
			IStringAmbient strings = (IStringAmbient) ambient;
			label2.Text = strings.GetStringFromTable ("Title") + ":";
			label1.Text = strings.GetStringFromTable ("BackgroundColor");
			label3.Text = strings.GetStringFromTable ("Dock");
			m_dockLabel.Text = strings.GetStringFromTable ("Dock");
			Text = strings.GetStringFromTable ("Title");
		}

		internal void LoadTitleValues ()
		{
			// Only TitleDockable titles can change their dock, so for any other title the selector
			// stays disabled.
			bool isTopLevelTitle = CurrentTitle is TitleDockable;

			m_titleFontPicker.Enabled = this.Chart.CanChange (AllowChanges.Fonts);

			m_titleTextBox.		Text = this.CurrentTitle.Text;
			m_dockSelector.		Enabled = isTopLevelTitle;
			m_dockLabel.		Text = this.CurrentTitle.Dock.ToString ();

			// The picker gets a clone, so it never holds the title's own Font instance.
			m_titleFontPicker.SelectedFont = (Font) this.CurrentTitle.Font.Clone ();
			m_titleFontPicker.SelectedColor = this.CurrentTitle.TextColor;
			m_titleBackColor.SelectedColor = this.CurrentTitle.BackColor;

			// The chart's title element colors act as the pickers' default colors.
			m_titleFontPicker.DefaultColor = ((IDisplayAmbient) this.Chart).GetElementColor (ElementColor.TitlesFore);
			m_titleBackColor.DefaultColor = ((IDisplayAmbient) this.Chart).GetElementColor (ElementColor.TitlesBack);
			
			m_dockSelector.SetDock (this.CurrentTitle.Dock);
		}

		/// <summary>
		/// Each property is assigned only when it differs, so setters of unchanged values are never
		/// called. Fonts are compared with Equals and stored as a clone, so the title does not
		/// share the picker's Font object.
		/// </summary>
		internal static void ApplyTitleChanges (Title title, Chart chart, Color backColor, Color textColor, Font font, String text, DockArea dock)
		{
			if (backColor != title.BackColor)
			{
				title.BackColor = backColor;
			}
			if (textColor != title.TextColor)
			{
				title.TextColor = textColor;
			}
			if (!title.Font.Equals (font))
			{
				title.Font = (Font) font.Clone ();
			}
			if (title.Dock != dock)
			{
				title.Dock = dock;
			}
			if (title.Text != text)
			{
				title.Text = text;
			}
		}

		public Title CurrentTitle
		{
			get
			{
				return this.SourceObject as Title;
			}
		}

		private void ConnectEvents ()
		{
			m_titleFontPicker.  SelectedColorChanged += new System.EventHandler(this.OnSelectedFontOrColorChanged);
			m_titleFontPicker.	SelectedFontChanged += new System.EventHandler(this.OnSelectedFontOrColorChanged);
			m_titleTextBox.		TextChanged += new System.EventHandler(this.OnSelectedFontOrColorChanged);
			m_titleBackColor.	SelectedColorChanged += new System.EventHandler(this.OnSelectedFontOrColorChanged);
			m_dockSelector.		DockChanged += new System.EventHandler(this.OnSelectedFontOrColorChanged);
		}

		private void DisconnectEvents ()
		{
			m_titleFontPicker.	SelectedColorChanged -= new System.EventHandler(this.OnSelectedFontOrColorChanged);
			m_titleFontPicker.	SelectedFontChanged -= new System.EventHandler(this.OnSelectedFontOrColorChanged);
			m_titleTextBox.		TextChanged -= new System.EventHandler(this.OnSelectedFontOrColorChanged);
			m_titleBackColor.	SelectedColorChanged -= new System.EventHandler(this.OnSelectedFontOrColorChanged);
			m_dockSelector.		DockChanged -= new System.EventHandler(this.OnSelectedFontOrColorChanged);
		}
		
		/// <summary>
		/// Events are detached first because LoadTitleValues sets the same controls, which would
		/// raise these events again and re-enter this handler. For example, typing one character
		/// writes the new text, refreshes all five controls without firing anything, and then
		/// resubscribes.
		/// </summary>
		private void OnSelectedFontOrColorChanged (object sender, System.EventArgs e)
		{
			DisconnectEvents ();

			string title = m_titleTextBox.Text;
			Color backColor = m_titleBackColor.SelectedColor;
			Color textColor = m_titleFontPicker.SelectedColor;
			Font font = m_titleFontPicker.SelectedFont;
			DockArea dock = m_dockSelector.GetDock ();

			ApplyTitleChanges (this.CurrentTitle, this.Chart, backColor, textColor, font, title, dock);
			LoadTitleValues ();
			ConnectEvents ();
		}
		public override void LoadState(object state)
		{
			base.LoadState (state);
			LoadTitleValues ();
			// The whole panel that holds the dock controls is hidden for titles that cannot dock.
			this.m_dockLabel.Parent.Visible = (this.CurrentTitle is TitleDockable);

			// Subscribing only after the initial load keeps the loaded values from being written
			// straight back to the title.
			ConnectEvents ();
		}

		public override Size DefaultSize
		{
			get
			{
				return new Size (200, 225);
			}
		}

		public override void InitializeForm()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose ();
				}
			}
			base.Dispose (disposing);
		}
		private void InitializeComponent()
		{
			this.m_titleFontPicker = new FontPicker();
			this.m_titleTextBox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.m_titleBackColor = new ColorPickerButton();
			this.label3 = new System.Windows.Forms.Label();
			this.m_dockSelector = new DockedSelector();
			this.m_dockLabel = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_titleFontPicker
			// 
			this.m_titleFontPicker.BackColor = System.Drawing.Color.Transparent;
			this.m_titleFontPicker.DisplayCompact = true;
			this.m_titleFontPicker.Location = new System.Drawing.Point(17, 33);
			this.m_titleFontPicker.Name = "m_titleFontPicker";
			this.m_titleFontPicker.ShowGradientBackground = false;
			this.m_titleFontPicker.Size = new System.Drawing.Size(190, 80);
			this.m_titleFontPicker.TabIndex = 6;
			// 
			// m_titleTextBox
			// 
			this.m_titleTextBox.Location = new System.Drawing.Point(53, 7);
			this.m_titleTextBox.Name = "m_titleTextBox";
			this.m_titleTextBox.Size = new System.Drawing.Size(136, 20);
			this.m_titleTextBox.TabIndex = 8;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label2.Location = new System.Drawing.Point(18, 10);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(30, 13);
			this.label2.TabIndex = 9;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(17, 120);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(94, 13);
			this.label1.TabIndex = 10;
			// 
			// m_titleBackColor
			// 
			this.m_titleBackColor.AlwaysPaintBorderAndArrow = true;
			this.m_titleBackColor.BackColor = System.Drawing.SystemColors.Control;
			this.m_titleBackColor.DefaultColor = System.Drawing.Color.Empty;
			this.m_titleBackColor.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(180, 180, 180);
			this.m_titleBackColor.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_titleBackColor.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_titleBackColor.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_titleBackColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_titleBackColor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_titleBackColor.Location = new System.Drawing.Point(145, 115);
			this.m_titleBackColor.Name = "m_titleBackColor";
			this.m_titleBackColor.Palette = null;
			this.m_titleBackColor.SelectedColor = System.Drawing.Color.Empty;
			this.m_titleBackColor.Size = new System.Drawing.Size(44, 23);
			this.m_titleBackColor.TabIndex = 11;
			this.m_titleBackColor.UseVisualStyleBackColor = true;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(17, 13);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(36, 13);
			this.label3.TabIndex = 12;
			// 
			// m_dockSelector
			// 
			this.m_dockSelector.Location = new System.Drawing.Point(119, 7);
			this.m_dockSelector.Name = "m_dockSelector";
			this.m_dockSelector.SetDock(DravoTec.WinForms.DockArea.Left);
			this.m_dockSelector.Size = new System.Drawing.Size(70, 70);
			this.m_dockSelector.TabIndex = 13;
			this.m_dockSelector.Text = "dockedSelector1";
			this.m_dockSelector.SetAnchor(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			// 
			// m_dockLabel
			// 
			this.m_dockLabel.AutoSize = true;
			this.m_dockLabel.Location = new System.Drawing.Point(50, 13);
			this.m_dockLabel.Name = "m_dockLabel";
			this.m_dockLabel.Size = new System.Drawing.Size(36, 13);
			this.m_dockLabel.TabIndex = 14;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.m_dockSelector);
			this.panel1.Controls.Add(this.m_dockLabel);
			this.panel1.Controls.Add(this.label3);
			this.panel1.Location = new System.Drawing.Point(0, 143);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(210, 82);
			this.panel1.TabIndex = 15;
			// 
			// TitleEditForm
			// 
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.m_titleBackColor);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_titleFontPicker);
			this.Controls.Add(this.m_titleTextBox);
			this.Controls.Add(this.label2);
			this.DrawTopDottedLine = true;
			this.Name = "TitleEditForm";
			this.Size = new System.Drawing.Size(210, 225);
			this.Controls.SetChildIndex(this.label2, 0);
			this.Controls.SetChildIndex(this.m_titleTextBox, 0);
			this.Controls.SetChildIndex(this.m_titleFontPicker, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.m_titleBackColor, 0);
			this.Controls.SetChildIndex(this.panel1, 0);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
