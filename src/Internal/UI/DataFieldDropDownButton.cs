/*
 * Shows a drop-down button that lists data fields. Each option is labelled with the field's
 * display name and has an icon picked from a resource image strip by the field's type code.
 * Assigning DataFields rebuilds the options, and selecting one copies its icon and text onto the
 * button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Properties;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal.UI;

namespace DravoTec.WinForms.Internal.UI
{
	internal class DataFieldDropDownButton : DropDownImageButton
	{
		private DataFieldCollection dataFields;

		public DataFieldDropDownButton() : base()
		{
			this.RespectImageSize = true;
			this.ImageList = new ImageList();
			// Set before AddStrip, which cuts the strip into images of this size, so each
			// 16-pixel-wide frame becomes one indexed icon.
			this.ImageList.ImageSize = new Size(16, 16);
			this.ImageList.Images.AddStrip(Resources.DataFieldType);
		}

		protected override void OnSelectedValueChanged(EventArgs e)
		{
			DropDownButtonOption selectedItem = base.SelectedItem;
			if (selectedItem != null)
			{
				base.ButtonImage = selectedItem.Image;
				this.Text = selectedItem.Text;
			}
			base.OnSelectedValueChanged(e);
			base.Invalidate();
		}

		public DataFieldCollection DataFields
		{
			get
			{
				return dataFields;
			}
			set
			{
				dataFields = value;
				PopulateItems();
			}
		}

		private void PopulateItems()
		{
			// Cleared first, so reassigning or assigning null leaves no stale options.
			base.Items.Clear();
			if (DataFields == null)
			{
				return;
			}
			foreach (DataField current in DataFields)
			{
				DropDownButtonOption item = new DropDownButtonOption();
				item.Text = current.DisplayName;
				item.Value = current;
				int imageIndex = DataFieldChartExtensions.GetDataFieldTypeCode(current);
				item.Image = base.ImageList.Images[imageIndex];
				base.Items.Add(item);
			}
		}
	}
}
