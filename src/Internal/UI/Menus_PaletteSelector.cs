/*
 * Shows the chart's named palettes in a gallery list and applies the one the user picks. LoadState
 * fills the list once with one item per palette name and selects the chart's current palette. It
 * then sizes the previews and builds a single image strip in which each palette fills a 100×20
 * cell in list order. Selecting an item sets Chart.Palette to that item's key and closes the
 * context menu.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal.UI
{
	internal class PaletteSelectorForm : DropDownMenuForm
	{		
		private IContainer components;		// Required designer variable.
		
		private GalleryImageList m_paletteList;

		/// <summary>
		/// Cell size shared by CreatePreviewStrip and the list's preview sizes, so item i maps to
		/// strip x offset i*ItemWidth.
		/// </summary>
		internal const Int32 ItemWidth = 100;
		internal const Int32 ItemHeight = 20;

		private sealed class PaletteItem : ImageListItem
		{
			/// <summary>
			/// Key holds the palette name; A_1 is the item's position, passed to the base
			/// constructor to match its cell in the strip.
			/// </summary>
			public PaletteItem(String A_0, Int32 A_1)
				:base(null,false,A_1)
			{
				Key=A_0;
			}
		}

		private void InitState()
		{
			// Items are built only once; later loads keep the existing list.
			if(m_paletteList.Items.Count>0)
				return;

			m_paletteList.CaptionHeight = 1;
			// Stays -1 when the chart's palette is not among the names, leaving no item selected.
			int selected = -1;
			string current_key = Chart.Palette;
			string[] names = ((IContainerX)Chart).PaletteNames;

			//build image
			for(int count=0;count<names.Length;count++)
			{
				string name = names[count];
				if(name==current_key)
					selected = count;
				m_paletteList.Items.Add(new PaletteItem(name,count));
			}

			m_paletteList.SelectedIndex = selected;
		}

		public static Image CreatePreviewStrip(string[] names)
		{
			// Example: three names give a 300×20 bitmap with name 2 drawn at x 200; the Graphics
			// is disposed here and the caller owns the bitmap.
			Bitmap b=new Bitmap(names.Length*ItemWidth,ItemHeight);
			Graphics bg=Graphics.FromImage(b);

			for(int i=0;i<names.Length;i++)
			{
				Palette.DrawPreview(bg,
					new Rectangle(i*ItemWidth,0,ItemWidth,ItemHeight),
					names[i]);
			}
			
			bg.Dispose();
			return b;
		}
			
		public override void LoadState(Object A_0)
		{           
			base.LoadState(A_0);
			this.InitState();
            		
			// Preview and selected sizes equal the strip cell so each item shows exactly one
			// palette.
			m_paletteList.PreviewSize = new Size(ItemWidth,ItemHeight);               
			m_paletteList.SelectedSize = new Size(ItemWidth,ItemHeight);	
			this.InitPreview();
        }
		
		public PaletteSelectorForm()
			: base()
		{			
		}

        /// <summary>
        /// Event handler that lets the form initialize itself.
        /// </summary>
        public override void InitializeForm()
        {
            this.InitializeComponent();     
        }

		private void InitPreview()
		{
			m_paletteList.Images = CreatePreviewStrip(((IContainerX)Chart).PaletteNames);
			m_paletteList.SelectedIndexChanged +=new EventHandler(m_paletteList_SelectedIndexChanged);
		}

		void m_paletteList_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Applies the picked palette by name, then closes the menu.
			Chart.Palette = ((PaletteItem)m_paletteList.SelectedItem).Key;
			ItemContainer.ContextMenu.Close();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Disposes the strip bitmap created by CreatePreviewStrip along with the designer
				// components.
				if(m_paletteList.Images!=null) m_paletteList.Images.Dispose();
				if(components != null) components.Dispose();
			}
            base.Dispose(disposing);
		}
		
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
			this.m_paletteList = new GalleryImageList();
			this.SuspendLayout();
			// 
			// m_paletteList
			// 
			this.m_paletteList.CaptionEnabled = true;
			this.m_paletteList.CaptionHeight = 3;
			this.m_paletteList.PreviewSize = new System.Drawing.Size(0, 0);
			this.m_paletteList.SelectedSize = new System.Drawing.Size(0, 0);
			this.m_paletteList.Images = null;
			this.m_paletteList.ItemSpacing = 10;
			this.m_paletteList.Location = new System.Drawing.Point(0, 0);
			this.m_paletteList.Margin = new System.Windows.Forms.Padding(0);
			this.m_paletteList.Name = "m_paletteList";
			this.m_paletteList.Size = new System.Drawing.Size(104, 264);
			this.m_paletteList.TabIndex = 2;
			// 
			// PaletteSelector
			//
			this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.m_paletteList);
			this.Name = "PaletteSelector";
			this.Size = new System.Drawing.Size(100, 200);
			this.Controls.SetChildIndex(this.m_paletteList, 0);
			this.ResumeLayout(false);            			
		}        
        #endregion Windows Form Designer generated code
        #endregion Component Designer generated code
    }

	internal class PaletteSelectorCtrl :  MenuContainer<PaletteSelectorForm>
	{
		public PaletteSelectorCtrl() : base()
		{
			// Auto-sizing lets the container grow or shrink to fit the hosted form.
			this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		}
	}
}
