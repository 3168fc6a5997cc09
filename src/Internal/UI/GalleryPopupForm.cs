/*
 * A drop-down form lists one category's gallery items in two image lists, 2D and 3D, with radio
 * buttons to switch between them. When the category name is empty, items come from the chart
 * extensions' categories; otherwise they come from the GalleryItems catalog. In both cases each
 * item must pass GalleryHelper.ValidateGalleryItem. A static image strip is loaded once and shared
 * across instances, and a static count releases it when the last form is disposed. LoadState
 * refreshes the lists, clears selections and picks the list to show. Selecting an item applies it
 * to the chart and closes the context menu, except while loading.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DravoTec.WinForms.Internal.Galleries;

namespace DravoTec.WinForms.Internal.UI
{
	internal class GalleryPopupForm : DropDownMenuForm
	{
		/// <summary>
		/// The width and height in pixels of each image, used by ResetList.
		/// </summary>
		private const int GalleryImageSize = 48;

		public GalleryPopupForm(string category)
		{
			_galleryCategory = category;
			// Each construction is counted so that Dispose can release the shared image strip once
			// no form remains.
			s_instanceCount++;
		}

		public override Size DefaultSize
		{
			get
			{
				return new Size(252, 313);
			}
		}

		public override void InitializeForm()
		{
			if (s_galleryStrip == null)
			{
				// The strip lives in a static field, so only the first form to initialize while it
				// is null loads it.
				s_galleryStrip = DravoTec.WinForms.Properties.Resources.GalleryStrip;
			}
			this.InitializeComponent();
			this.UpdateLists();
			// Both lists use one handler, and the sender tells ImageListAction which list's
			// selection to apply.
			this.m_2DImageList.ItemSelected += new EventHandler(this.ImageListAction);
			this.m_3DImageList.ItemSelected += new EventHandler(this.ImageListAction);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_components != null)
				{
					m_components.Dispose();
				}
				// The flag keeps a repeated Dispose from decrementing the shared count twice.
				if (!m_instanceReleased)
				{
					m_instanceReleased = true;
					s_instanceCount--;
				}
				// The strip is disposed only when the count reaches zero, because every form's
				// lists point at the same image.
				if (s_galleryStrip != null && s_instanceCount == 0)
				{
					s_galleryStrip.Dispose();
					s_galleryStrip = null;
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.m_radio2D = new System.Windows.Forms.RadioButton();
			this.m_radio3D = new System.Windows.Forms.RadioButton();
			this.m_2D3DRadiosPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.m_separator = new System.Windows.Forms.Label();
			this.m_2DImageList = new GalleryImageList();
			this.m_3DImageList = new GalleryImageList();
			this.m_2D3DRadiosPanel.SuspendLayout();
			base.SuspendLayout();
			this.m_radio2D.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.m_radio2D.AutoSize = true;
			this.m_radio2D.BackColor = Color.Transparent;
			this.m_radio2D.Checked = true;
			this.m_2D3DRadiosPanel.SetFlowBreak(this.m_radio2D, true);
			this.m_radio2D.Location = new Point(142, 0);
			this.m_radio2D.Margin = new System.Windows.Forms.Padding(0);
			this.m_radio2D.Name = "m_radio2D";
			this.m_radio2D.Size = new Size(55, 24);
			this.m_radio2D.TabIndex = 2;
			this.m_radio2D.TabStop = true;
			this.m_radio2D.Text = "&2D";
			this.m_radio2D.UseVisualStyleBackColor = false;
			this.m_radio3D.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.m_radio3D.AutoSize = true;
			this.m_radio3D.BackColor = Color.Transparent;
			this.m_radio3D.Location = new Point(197, 0);
			this.m_radio3D.Margin = new System.Windows.Forms.Padding(0);
			this.m_radio3D.Name = "m_radio3D";
			this.m_radio3D.Size = new Size(55, 24);
			this.m_radio3D.TabIndex = 3;
			this.m_radio3D.Text = "3D";
			this.m_radio3D.UseVisualStyleBackColor = false;
			this.m_radio3D.CheckedChanged += new EventHandler(this.RadioCheckedChanged);
			this.m_2D3DRadiosPanel.AutoSize = true;
			this.m_2D3DRadiosPanel.Controls.Add(this.m_radio3D);
			this.m_2D3DRadiosPanel.Controls.Add(this.m_radio2D);
			this.m_2D3DRadiosPanel.Controls.Add(this.m_separator);
			this.m_2D3DRadiosPanel.Dock = DockStyle.Top;
			this.m_2D3DRadiosPanel.FlowDirection = FlowDirection.RightToLeft;
			this.m_2D3DRadiosPanel.Location = new Point(0, 0);
			this.m_2D3DRadiosPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_2D3DRadiosPanel.Name = "m_2D3DRadiosPanel";
			this.m_2D3DRadiosPanel.Size = new Size(252, 25);
			this.m_2D3DRadiosPanel.TabIndex = 6;
			this.m_separator.BackColor = SystemColors.ControlDark;
			this.m_2D3DRadiosPanel.SetFlowBreak(this.m_separator, true);
			this.m_separator.Location = new Point(-1, 24);
			this.m_separator.Name = "m_separator";
			this.m_separator.Size = new Size(250, 1);
			this.m_separator.TabIndex = 10;
			this.m_2DImageList.AutoClosing = true;
			this.m_2DImageList.ColumnWidth = 3;
			this.m_2DImageList.ItemSize = new Size(0, 0);
			this.m_2DImageList.ImageSize = new Size(0, 0);
			this.m_2DImageList.LargeImageList = null;
			this.m_2DImageList.LargeIconsPerRow = 10;
			this.m_2DImageList.Location = new Point(0, 28);
			this.m_2DImageList.Margin = new System.Windows.Forms.Padding(0);
			this.m_2DImageList.Name = "m_imageList2D";
			this.m_2DImageList.Size = new Size(252, 289);
			this.m_2DImageList.TabIndex = 7;
			this.m_2DImageList.Visible = false;
			this.m_3DImageList.AutoClosing = true;
			this.m_3DImageList.ColumnWidth = 3;
			this.m_3DImageList.ItemSize = new Size(0, 0);
			this.m_3DImageList.ImageSize = new Size(0, 0);
			this.m_3DImageList.LargeImageList = null;
			this.m_3DImageList.LargeIconsPerRow = 10;
			this.m_3DImageList.Location = new Point(0, 28);
			this.m_3DImageList.Margin = new System.Windows.Forms.Padding(0);
			this.m_3DImageList.Name = "m_imageList3D";
			this.m_3DImageList.Size = new Size(252, 288);
			this.m_3DImageList.TabIndex = 8;
			this.m_3DImageList.Visible = false;
			this.AutoSize = true;
			base.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			base.Controls.Add(this.m_2D3DRadiosPanel);
			base.Controls.Add(this.m_3DImageList);
			base.Controls.Add(this.m_2DImageList);
			base.Name = "GalleryForm";
			base.Size = new Size(252, 317);
			base.Controls.SetChildIndex(this.m_2DImageList, 0);
			base.Controls.SetChildIndex(this.m_3DImageList, 0);
			base.Controls.SetChildIndex(this.m_2D3DRadiosPanel, 0);
			this.m_2D3DRadiosPanel.ResumeLayout(false);
			this.m_2D3DRadiosPanel.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		internal bool IsCategoryVisible(object chart)
		{
			// A category that the chart extensions list as hidden is reported invisible without
			// loading any items.
			if (base.Chart.Extensions.HiddenCategories.Contains(_galleryCategory))
			{
				return false;
			}
			// Check-only mode validates items without adding them and leaves the lists marked
			// unfilled, so a later UpdateLists still fills them.
			this.LoadItems(true);
			return this.m_wasFilled;
		}

		public override void LoadState(object state)
		{
			base.LoadState(state);

			// While this flag is set, ImageListAction still applies a selection but does not close
			// the context menu.
			this.m_loading = true;
			this.m_2DImageList.SuspendLayout();
			this.m_3DImageList.SuspendLayout();
			this.UpdateLists();
			this.m_3DImageList.SelectedItemIndex = -1;
			this.m_2DImageList.SelectedItemIndex = -1;
			this.m_3DImageList.ResumeLayout(true);
			this.m_2DImageList.ResumeLayout(true);
			// The 2D/3D switch is shown only when both lists have items.
			this.m_2D3DRadiosPanel.Visible = this.HasNoEmptyLists;
			if (this.Show3DList)
			{
				this.m_radio3D.Checked = true;
			}
			else
			{
				// The handler is called directly so that list visibility follows the radios'
				// current state even when no CheckedChanged event fires.
				this.RadioCheckedChanged(this.m_radio3D, EventArgs.Empty);
			}
			this.m_loading = false;
		}

		private bool HasNoEmptyLists
		{
			get
			{
				if (this.m_2DImageList.ItemList.Count > 0)
				{
					return this.m_3DImageList.ItemList.Count > 0;
				}
				return false;
			}
		}

		/// <summary>
		/// With no 2D items this returns true. With 2D items but no 3D items it returns false. With
		/// both, it follows whether the chart's 3D view is enabled.
		/// </summary>
		private bool Show3DList
		{
			get
			{
				if (this.m_2DImageList.ItemList.Count == 0)
				{
					return true;
				}
				if (this.m_3DImageList.ItemList.Count <= 0)
				{
					return false;
				}
				return base.Chart.View3D.Enabled;
			}
		}

		private void ResetLists()
		{
			this.ResetList(this.m_2DImageList);
			this.ResetList(this.m_3DImageList);
		}

		internal void LoadItems(bool checkOnly)
		{
			if (this.m_hasAlreadyUpdatedLists)
			{
				return;
			}
			// Only a real fill marks the lists as loaded, and later calls then return at once,
			// leaving m_wasFilled at its last value.
			this.m_hasAlreadyUpdatedLists = !checkOnly;
			GalleryItem[] items = null;
			// With no category name, the container's command id picks the extension category. If
			// that id is absent, the first enumerated category is used and its key is written back
			// as the command id.
			if (string.IsNullOrEmpty(_galleryCategory))
			{
				if (base.Chart.Extensions.GalleryCategories.ContainsKey(base.ItemContainer.CommandId))
				{
					items = base.Chart.Extensions.GalleryCategories[base.ItemContainer.CommandId].GalleryItems;
				}
				else
				{
					foreach (KeyValuePair<int, GalleryCategory> current in base.Chart.Extensions.GalleryCategories)
					{
						items = current.Value.GalleryItems;
						base.ItemContainer.CommandId = current.Key;
						break;
					}
				}
			}
			else
			{
				items = GalleryItems.GetCategory(_galleryCategory);
			}
			// This ends true if at least one item passes validation.
			this.m_wasFilled = false;
			for (int i = 0; i < items.Length; i++)
			{
				GalleryItem galleryItem = items[i];
				if (!GalleryHelper.ValidateGalleryItem(galleryItem, base.Chart, base.ChartAnalysisTransformer))
				{
					continue;
				}
				if (!checkOnly)
				{
					GalleryImageList imageList = galleryItem.Is3D ? this.m_3DImageList : this.m_2DImageList;
					imageList.ItemList.Add((ImageListItem)galleryItem);
				}
				this.m_wasFilled = true;
			}
		}

		private void ResetList(GalleryImageList imageList)
		{
			imageList.ItemList.Clear();
			// Gives a three-per-row layout of 76x88 items with 48x48 images, replacing the
			// ten-per-row, zero-size settings from InitializeComponent.
			imageList.ColumnWidth = 3;
			imageList.LargeIconsPerRow = 3;
			imageList.ImageSize = new Size(GalleryImageSize, GalleryImageSize);
			imageList.ItemSize = new Size(76, 88);
			this.SetImageStrip(imageList);
		}

		private void UpdateLists()
		{
			// Lists are filled once and never rebuilt, so every later LoadState keeps the same
			// items.
			if (this.m_hasAlreadyUpdatedLists)
			{
				return;
			}
			this.ResetLists();
			this.LoadItems(false);
		}

		private void RadioCheckedChanged(object sender, EventArgs e)
		{
			this.m_3DImageList.Visible = this.m_radio3D.Checked;
			this.m_2DImageList.Visible = !this.m_radio3D.Checked;
		}

		private void ImageListAction(object sender, EventArgs e)
		{
			this.ApplySelectedItem((GalleryImageList)sender);
			if (!this.m_loading)
			{
				((Form)base.ItemContainer.ContextMenu).Close();
			}
		}

		private void ApplySelectedItem(GalleryImageList imageList)
		{
			GalleryItem galleryItem = (GalleryItem)imageList.SelectedItem;
			// When nothing is selected, for example after LoadState sets the index to -1, the
			// chart is left unchanged.
			if (galleryItem == null)
			{
				return;
			}
			galleryItem.Apply(base.Chart);
			base.Chart.Data.SetRandom(0, 0, false);
		}

		private void SetImageStrip(GalleryImageList imageList)
		{
			imageList.LargeImageList = s_galleryStrip;
		}

		private string _galleryCategory;

		private bool m_wasFilled;

		private bool m_hasAlreadyUpdatedLists;

		private static Image s_galleryStrip;

		private static int s_instanceCount;

		private bool m_instanceReleased;

		private bool m_loading;

		private System.ComponentModel.IContainer m_components;

		private System.Windows.Forms.FlowLayoutPanel m_2D3DRadiosPanel;

		private System.Windows.Forms.RadioButton m_radio2D;

		private System.Windows.Forms.RadioButton m_radio3D;

		private GalleryImageList m_2DImageList;

		private GalleryImageList m_3DImageList;

		private System.Windows.Forms.Label m_separator;
	}
}
