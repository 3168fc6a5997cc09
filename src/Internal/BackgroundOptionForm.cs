/*
 * A drop-down with a label and a color button that edits the color of the element it was opened
 * for. LoadState enables the button only when that element has a color property, and then shows
 * the property's value. Changing the color writes it back through the same property and repaints
 * the chart. The property is looked up by reflection on each access, so a type with a BackColor or
 * Color property of type Color works.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DravoTec.WinForms.Internal.UI;

namespace DravoTec.WinForms.Internal
{
	// Picks the background color of an axis section or custom grid line.
	internal class BackgroundOptionForm : DropDownMenuForm
	{
		private readonly Label label;
		private readonly ColorPickerButton colorPicker;

		public BackgroundOptionForm()
		{
			this.SuspendLayout();
			this.label = new Label();
			this.label.AutoSize = true;
			this.label.Location = new Point(8, 10);
			this.label.Text = "Background:";
			this.colorPicker = new ColorPickerButton();
			this.colorPicker.Location = new Point(96, 6);
			this.colorPicker.Size = new Size(60, 23);
			this.colorPicker.SelectedColorChanged += new EventHandler(OnColorChanged);
			this.Controls.Add(this.label);
			this.Controls.Add(this.colorPicker);
			this.Size = new Size(170, 36);
			this.ResumeLayout(false);
		}

		protected override void LoadStrings(IAmbient ambient)
		{
			this.label.Text = ambient.GetStringFromTable("Background") + ":";
		}

		private object Target
		{
			get
			{
				// A hit-test element stands for the object it was hit on, so the color is read
				// from and written to its Context.
				object element = this.element;
				IHitTestElement hit = element as IHitTestElement;
				return (hit != null) ? hit.Context : element;
			}
		}

		private PropertyDescriptor ColorProperty
		{
			get
			{
				object target = this.Target;
				if (target == null)
					return null;
				PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(target);
				// When a type has both properties, BackColor is used.
				return properties["BackColor"] ?? properties["Color"];
			}
		}

		public override void LoadState(object state)
		{
			base.LoadState(state);
			PropertyDescriptor property = this.ColorProperty;
			this.colorPicker.Enabled = property != null;
			if (property != null)
				this.colorPicker.SelectedColor = (Color)property.GetValue(this.Target);
		}

		private void OnColorChanged(object sender, EventArgs e)
		{
			PropertyDescriptor property = this.ColorProperty;
			if (property == null)
				return;
			property.SetValue(this.Target, this.colorPicker.SelectedColor);
			if (this.Chart != null)
				this.Chart.Invalidate();
		}
	}
}
