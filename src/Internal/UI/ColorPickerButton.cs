/*
 * A dropdown button whose face is a solid swatch of SelectedColor and whose dropdown panel, when
 * filled, hosts a large HexColorPicker seeded with this button's DefaultColor, SelectedColor and
 * Palette. A color picked there flows back through picker_OnSelectedColorChanged into
 * SelectedColor, which repaints the swatch, and is then re-raised as SelectedColorChanged. Height
 * stays at 23 and Text always reads empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Internal.UI;

namespace DravoTec.WinForms.Internal.UI
{
	/// <summary>
	/// HEX: color dropdown button.
	/// </summary>
	[ToolboxItem(false), Browsable(false)]
	public class ColorPickerButton: DropdownButton
	{
		Color colorDefaultColor;
		Color colorSelectedColor;
		string strPalette;
		EventHandler eventSelectedColorChanged;

		/// <summary>
		/// Creates an instance.
		/// </summary>
		public ColorPickerButton()
		{
			ControlStyleUtils.ApplyButtonStyles(this, 0);
		}

		/// <summary>
		/// Draws the inner image.
		/// </summary>
		protected override void DrawInnerImage(Graphics g, Rectangle drawingRect, Rectangle clipRectangle)
		{
			// The whole drawing rectangle is filled, so the button face shows only the current
			// color.
			using(Brush br = new SolidBrush(this.SelectedColor))
				g.FillRectangle(br, drawingRect);
		}

		/// <summary>
		/// Keeps the button height fixed.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// The requested height is replaced by 23 whatever the layout asks; x, y and width pass
			// through.
			base.SetBoundsCore(x, y, width, 23, specified);
		}

		/// <summary>
		/// Initiates dropdown panel by color picker.
		/// </summary>
		protected override void FillPanel()
		{
			// The initializer assigns ShowLargePicker, then SelectedColor, then Palette; setting
			// ShowLargePicker or Palette rebuilds the picker's hexagons, keeping the selection
			// when the new set holds that color.
			HexColorPicker picker = new HexColorPicker(this.DefaultColor)
			{
				ShowLargePicker = true,
				SelectedColor = this.SelectedColor,
				Palette = this.Palette
			};
			picker.OnSelectedColorChanged += new EventHandler(this.picker_OnSelectedColorChanged);
			// Assigned again once subscribed, so a hexagon matching the color makes the picker
			// raise its event and this button's SelectedColorChanged fires too.
			picker.SelectedColor = this.SelectedColor;

			this.Panel.Controls.Add(picker);
			((Form)this.Panel).Size = picker.Size;
			// The large picker sizes itself to 140 by 177, so the panel ends up 145 by 177.
			this.Panel.Width += 5;
		}

		private void picker_OnSelectedColorChanged(object sender, EventArgs e)
		{
			// SelectedColor is updated before listeners are notified, so handlers read the new
			// value.
			this.SelectedColor = (sender as HexColorPicker).SelectedColor;
			if(this.eventSelectedColorChanged != null)
			{
				this.eventSelectedColorChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Text is not displayed on a button.
		/// </summary>
		public override string Text
		{
			get
			{
				return string.Empty;
			}
			set
			{
			}
		}

		/// <summary>
		/// Color to use when there's no SelectedColor.
		/// </summary>
		public Color DefaultColor
		{
			get
			{
				// Color.Empty means no default was set; for example, with no default and
				// SelectedColor red, the getter returns red.
				if(!this.colorDefaultColor.IsEmpty)
				{
					return this.colorDefaultColor;
				}
				return this.SelectedColor;
			}
			set
			{
				this.colorDefaultColor = value;
			}
		}

		/// <summary>
		/// Selected color.
		/// </summary>
		public Color SelectedColor
		{
			get
			{
				return this.colorSelectedColor;
			}
			set
			{
				// Only stores and repaints; SelectedColorChanged is raised solely from the picker
				// handler.
				this.colorSelectedColor = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Color palette style.
		/// </summary>
		public string Palette
		{
			get
			{
				return this.strPalette;
			}
			set
			{
				this.strPalette = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Occurs when SelectedColor is changed.
		/// </summary>
		public event EventHandler SelectedColorChanged
		{
			add
			{
				EventHandler eventHandler;
				EventHandler eventHandler2 = this.eventSelectedColorChanged;
				// Lock-free subscribe: the combined delegate is swapped in only if the field still
				// holds the snapshot, otherwise the loop retries, so concurrent adds or removes
				// are not lost.
				do
				{
					eventHandler = eventHandler2;
					EventHandler eventHandler3 = (EventHandler)Delegate.Combine(eventHandler, value);
					eventHandler2 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.eventSelectedColorChanged, eventHandler3, eventHandler);
				}
				while(eventHandler2 != eventHandler);
			}
			remove
			{
				EventHandler eventHandler;
				EventHandler eventHandler2 = this.eventSelectedColorChanged;
				do
				{
					eventHandler = eventHandler2;
					EventHandler eventHandler3 = (EventHandler)Delegate.Remove(eventHandler, value);
					eventHandler2 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.eventSelectedColorChanged, eventHandler3, eventHandler);
				}
				while(eventHandler2 != eventHandler);
			}
		}
	}

	/// <summary>
	/// List of drop-down menu forms.
	/// </summary>
	internal class DropDownMenuFormList: List<DropDownMenuForm>
	{
		public DropDownMenuFormList()
		{
		}
	}
}
