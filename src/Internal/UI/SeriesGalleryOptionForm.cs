/*
 * A drop-down form shows chart gallery items as a grid of icons and applies the item the user
 * picks to a series. InitializeForm creates the list and must run before LoadState. LoadState
 * picks an axes or no-axes category from the edited series, and the list is filled on the first
 * load only. Clicking an item applies it to the series found from the edited element.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DravoTec.WinForms.Designers;
using DravoTec.WinForms.Internal.Galleries;
using DravoTec.WinForms.Serialization;

namespace DravoTec.WinForms.Internal.UI
{
	internal class SeriesGalleryOptionForm : DropDownMenuForm
	{
		private const int IconSize = 48;

		private string categoryName;

		/// <summary>
		/// True when at least one item passed the 3D filter during loading; PopulateAndReport
		/// returns this value.
		/// </summary>
		private bool itemsAdded;

		/// <summary>
		/// Once set, later LoadState calls keep the first list, even if the category or the 3D
		/// setting has changed.
		/// </summary>
		private bool galleryLoaded;

		/// <summary>
		/// Shared by every instance and loaded from resources on the first InitializeForm call.
		/// </summary>
		private static Image galleryStrip;

		private IContainer components;

		private GalleryImageList imageList;

		private void LoadGallery()
		{
			if (galleryLoaded)
			{
				return;
			}
			galleryLoaded = true;
			GalleryItem[] array = GalleryItems.GetCategory(categoryName);
			ResetImageList();
			itemsAdded = false;
			for (int i = 0; i < array.Length; i++)
			{
				GalleryItem galleryItem = array[i];
				// An item is kept only when its Is3D flag matches Chart.View3D.Enabled, so with 3D
				// on every 2D item is skipped.
				if (galleryItem.Is3D)
				{
					if (!Chart.View3D.Enabled)
					{
						continue;
					}
				}
				else if (Chart.View3D.Enabled)
				{
					continue;
				}
				imageList.GetItemList().Add(galleryItem);
				itemsAdded = true;
			}
		}

		private void ResetImageList()
		{
			ConfigureImageList(imageList);
		}

		/// <summary>
		/// Clears the items and sets three 48-pixel icons per row in 76x88 cells, drawn from the
		/// shared strip image.
		/// </summary>
		private void ConfigureImageList(GalleryImageList serIconList)
		{
			imageList.GetItemList().Clear();
			imageList.SetColumnWidth(3);
			imageList.SetLargeIconsPerRow(3);
			imageList.SetImageSize(new Size(IconSize, IconSize));
			imageList.SetItemSize(new Size(76, 88));
			SetStripImage(imageList);
		}

		internal bool PopulateAndReport(object state)
		{
			LoadGallery();
			return itemsAdded;
		}

		private void ApplySelectedItem(GalleryImageList serConfigList)
		{
			GalleryItem galleryItem = (GalleryItem)serConfigList.GetSelectedItem();
			if (galleryItem != null)
			{
				galleryItem.Apply(Chart, ResolveSeriesAttributes());
			}
		}

		public override void LoadState(object state)
		{
			base.LoadState(state);
			// Gallery types without the Axis property use the NOAXES category; all others use
			// USEAXES.
			if ((ResolveSeriesAttributes().GalleryType.GetProperties(ResolveSeriesAttributes().GalleryIndex) & GalleryProp.Axis) == 0)
			{
				categoryName = "NOAXES";
			}
			else
			{
				categoryName = "USEAXES";
			}
			LoadGallery();
			imageList.SetSelectedItemIndex(-1);
			imageList.Visible = true;
		}

		/// <summary>
		/// An out-of-range point index, or a context that is not a SeriesPointIndex, falls back to
		/// AllSeries.
		/// </summary>
		public SeriesAttributes ResolveSeriesAttributes()
		{
			if (editedElement is IHitTestElement)
			{
				SeriesPointIndex pointIndex = ((IHitTestElement)editedElement).Context as SeriesPointIndex;
				if (pointIndex == null || pointIndex.series >= Chart.Series.Count || pointIndex.series < 0)
				{
					return Chart.AllSeries;
				}
				return Chart.Series[pointIndex.series];
			}
			PointAttributesUIObject uiObject = editedElement as PointAttributesUIObject;
			if (uiObject != null)
			{
				return Chart.Series[uiObject.Series];
			}
			return Chart.AllSeries;
		}

		public SeriesGalleryOptionForm() : base()
		{

		}

		private void OnImageListClick(object sender, EventArgs e)
		{
			ApplySelectedItem((GalleryImageList)sender);
		}

		private void SetStripImage(GalleryImageList list)
		{
			list.SetLargeImageList(galleryStrip);
		}

		public override Size GetDefaultSize()
		{
			return new Size(250, 285);
		}

		public override void InitializeForm()
		{
			if (galleryStrip == null)
			{
				galleryStrip = DravoTec.WinForms.Properties.Resources.GalleryStrip;
			}
			InitializeComponent();
			// Subscribing has to come after InitializeComponent because that method creates
			// imageList.
			imageList.AddItemSelectedHandler(new EventHandler(OnImageListClick));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The zero sizes and null strip set here are replaced by ConfigureImageList on the first
		/// load, and the list stays hidden until LoadState shows it.
		/// </summary>
		private void InitializeComponent()
		{
			imageList = new GalleryImageList();
			SuspendLayout();
			imageList.SetColumnWidth(3);
			imageList.SetItemSize(new Size(0, 0));
			imageList.SetImageSize(new Size(0, 0));
			imageList.SetLargeImageList((Image)null);
			imageList.SetLargeIconsPerRow(10);
			imageList.Location = new Point(5, 5);
			imageList.Margin = new Padding(0);
			imageList.Name = "m_imageList";
			imageList.Size = new Size(242, 280);
			imageList.TabIndex = 9;
			imageList.Visible = false;
			Controls.Add(imageList);
			Name = "SeriesGalleryOption";
			Size = GetDefaultSize();
			Controls.SetChildIndex(imageList, 0);
			ResumeLayout(false);
		}
	}
}
