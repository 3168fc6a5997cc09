/*
 * A user control that shows a 16x16 icon, an optional bold title and a text label that wraps
 * within the control's width. Setting Style picks the icon from IconStrip and, for some states,
 * the background colour, while OnPaint draws a border except in the Committed state. Setting Title
 * moves the text label either beside or below the icon, and both that and OnResize recompute the
 * label's maximum size. IconStrip loads one image strip from an embedded resource on first use and
 * serves its slices by index.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using DravoTec.WinForms.Adornments;
using System.Reflection;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.UI;


namespace DravoTec.WinForms.Internal.UI{
	[ToolboxItem(false)]
	internal class InfoLabel : UserControl
	{
		private EditState m_style;
		private IContainer components;
		private Label m_label;
		private PictureBox m_pictureBox;
		private Label m_labelTitle;


		public InfoLabel()
		{			
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Style is set before the first paint so the control starts with the Idle icon and
			// background.
			this.Style = EditState.Idle;
			this.m_labelTitle.Font = new Font(this.Font, FontStyle.Bold);
			this.SetMaxLabelSize();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.SetMaxLabelSize();
		}


		private void SetMaxLabelSize()
		{
			// The width cap is the control width minus the label's Left minus a 4 px margin, e.g.
			// 220 - 26 - 4 = 190, so the auto-sized label wraps inside the control. With AutoSize
			// on, the 1000 height cap lets the text grow downward.
			this.m_label.MaximumSize = new Size(this.Size.Width - m_label.Left - 4, this.AutoSize ? 1000 : this.Size.Height - m_label.Top - 4);
		}

		public EditState Style
		{
			get{ return m_style; }
			set
			{
				m_style = value;
				// Editing and Cancelled change only the icon and keep the current BackColor; any
				// other value is stored with no visible change.
				switch (value)
				{
					case EditState.Editing:
						m_pictureBox.Image = IconStrip.GetIcon4();
						break;
					case EditState.Idle:
						m_pictureBox.Image = IconStrip.GetIcon1();
						Color background = AlphaColors.WithAlpha(SystemColors.ControlDark, 96);
						this.BackColor = background;
						break;
					case EditState.Committed:
						m_pictureBox.Image = IconStrip.GetIcon3();
						// In this state OnPaint also skips the border.
						this.BackColor = Color.Transparent;
						break;
					case EditState.Cancelled:
						m_pictureBox.Image = IconStrip.GetIcon5();
						break;
					default:
						break;
				}
			}
		}

		public override string Text
		{
			get{ return this.m_label.Text; }
			set
			{
				this.m_label.Text = value;
				
				if (this.AutoSize)
				{
					// This relies on the auto-sized label having already resized to the new text,
					// leaving a 3 px bottom margin.
					this.Height = this.m_label.Bottom + 3;
				}
			}
		}

		public string Title
		{
			get{ return this.m_labelTitle.Text; }
			set
			{
				this.m_labelTitle.Text = value;
				
				this.m_labelTitle.Visible = !String.IsNullOrEmpty(value);
				// With no title the text sits right of the icon at its top. With a title the text
				// drops below the icon, and the title takes the spot beside it.
				if (String.IsNullOrEmpty (value))
				{
					m_label.Left = m_pictureBox.Right + 3;
					m_label.Top = m_pictureBox.Top;
				}
				else
				{
					m_label.Left = m_pictureBox.Left;
					m_label.Top = m_pictureBox.Bottom + 3;
				}
				// The label's Left may have changed, so the width cap is recomputed.
				this.SetMaxLabelSize();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (m_style != EditState.Committed)
			{
				Rectangle cr = this.ClientRectangle;
				// Width and height are reduced by one so the outline's right and bottom edges stay
				// inside the client area.
				e.Graphics.DrawRectangle(SystemPens.InactiveBorder, cr.X, cr.Y, cr.Width - 1, cr.Height - 1);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_label = new Label();
			this.m_pictureBox = new PictureBox();
			this.m_labelTitle = new Label();
			((ISupportInitialize)(this.m_pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// m_label
			// 
			this.m_label.AutoSize = true;
			this.m_label.BackColor = Color.Transparent;
			this.m_label.Location = new Point(26, 4);
			this.m_label.Name = "m_label";
			this.m_label.Size = new Size(0, 13);
			this.m_label.TabIndex = 0;
			// 
			// m_pictureBox
			// 
			this.m_pictureBox.BackColor = Color.Transparent;
			this.m_pictureBox.Location = new Point(4, 4);
			this.m_pictureBox.Name = "m_pictureBox";
			this.m_pictureBox.Size = new Size(16, 16);
			this.m_pictureBox.TabIndex = 1;
			this.m_pictureBox.TabStop = false;
			// 
			// m_labelTitle
			// 
			this.m_labelTitle.AutoSize = true;
			this.m_labelTitle.BackColor = Color.Transparent;
			this.m_labelTitle.Location = new Point(26, 4);
			this.m_labelTitle.Name = "m_labelTitle";
			this.m_labelTitle.Size = new Size(0, 13);
			this.m_labelTitle.TabIndex = 2;
			this.m_labelTitle.Visible = false;
			// 
			// InfoLabel
			// 
			this.Controls.Add(this.m_labelTitle);
			this.Controls.Add(this.m_pictureBox);
			this.Controls.Add(this.m_label);
			this.Name = "InfoLabel";
			this.Size = new Size(220, 62);
			((ISupportInitialize)(this.m_pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}

	internal static class IconStrip{
		private static ImageList m_iconStrip;

		private static void Init()
		{
			if (m_iconStrip == null) 
			{
				m_iconStrip = new ImageList();
				m_iconStrip.ColorDepth = ColorDepth.Depth32Bit;
				m_iconStrip.ImageSize = new Size(16, 16);
				Stream stm = typeof (IconStrip).Assembly.GetManifestResourceStream("DravoTec.WinForms.Res.iconstrip.png");
				Bitmap iconStrip = new Bitmap(stm);
				// AddStrip cuts the bitmap into 16x16 images from left to right, and each GetIconN
				// index follows that order.
				m_iconStrip.Images.AddStrip(iconStrip);
			}
		}

		public static ImageList GetImageList()
		{
			Init();
			return m_iconStrip;
		}

		/// <summary>
		/// Each accessor calls Init first, so the strip is loaded before it is indexed.
		/// </summary>
		public static Image GetIcon0()
		{
			Init();
			return m_iconStrip.Images[0];
		}
		public static Image GetIcon1()
		{
			Init();
			return m_iconStrip.Images[1];
		}
		public static Image GetIcon2()
		{
			Init();
			return m_iconStrip.Images[2];
		}
		public static Image GetIcon3()
		{
			Init();
			return m_iconStrip.Images[3];
		}
		public static Image GetIcon4()
		{
			Init();
			return m_iconStrip.Images[4];
		}
		public static Image GetIcon5()
		{
			Init();
			return m_iconStrip.Images[5];
		}
	}
}
