/*
 * Paints a set of colored hexagons built by HexagonControl.CreateHexagons from ShowLargePicker,
 * Palette and the constructor's default color, and lets the user pick one by mouse. Moving over a
 * hexagon marks it hovered; clicking one assigns its color to SelectedColor. The selection is held
 * as a reference to a hexagon, read back as its color and set by searching the list for an equal
 * color. Changing Palette or ShowLargePicker rebuilds the list, reapplies the previous color and
 * resizes, with width held at 140 and height at 177 or 28.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal.UI
{
	/// <summary>
	/// Color picker control that shows hexagons with pre-defined colors.
	/// </summary>
	[ToolboxItem(false)]
	public class HexColorPicker: Control
	{
		private const int SizeLarge = 177;
		private const int SizeSmall = 28;
		private const int intCount1 = 5;
		private const int intCount2 = 9;

		private HexagonControl hoveredHexagon = null;
		private HexagonControl selectedHexagon = null;
		private List<HexagonControl> hexagonPlateau;

		private string strPalette = "default";
		private bool flgShowLargePicker = false;

		private Color colorDefaultColor;

		private EventHandler eventSelectedColorChanged;

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		public HexColorPicker(Color defaultColor)
		{
			this.colorDefaultColor = defaultColor;
			// Must exist before CreateHexagons, whose first SelectedColor assignment walks this
			// list.
			this.hexagonPlateau = new List<HexagonControl>();
			// Routed through SetBoundsCore, so the control actually becomes 140 by 28 while
			// ShowLargePicker is still false.
			this.Size = new Size(225, 87);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.FixedWidth | ControlStyles.FixedHeight, false);
			this.CreateHexagons();
		}

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// Requested width and height are ignored; only ShowLargePicker decides the size.
			base.SetBoundsCore(x, y, 140, this.ShowLargePicker ? SizeLarge : SizeSmall, specified);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			// Uses the first hexagon in list order that holds the point; a click on no hexagon
			// leaves the selection unchanged.
			HexagonControl hexhover = this.GetFirstHexContainingPoint(e.Location);
			if (hexhover != null)
			{
				this.SelectedColor = hexhover.SelectedColor;
			}
			base.OnMouseClick(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			HexagonControl hexhover = this.GetFirstHexContainingPoint(e.Location);
			if (hexhover != null)
			{
				// Leaving all hexagons keeps the last hovered one flagged.
				this.HoveredHexagon = hexhover;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			GraphicsEx g = new GraphicsEx(e.Graphics);
			SmoothFlags smooth = g.Smooth;
			g.Smooth = SmoothFlags.Graphics;

			HexagonControl.DrawHexagons(g, this.hexagonPlateau);

			// draw selected hexagon -- ALWAYS top most...
			if(this.SelectedColor != Color.Empty)
			{
				// Drawn after every hexagon so the selected hexagon's outline is not covered by
				// neighbours.
				e.Graphics.DrawPolygon(
					Pens.Black, this.selectedHexagon.ToPolygon(
					this.selectedHexagon.Width, this.selectedHexagon.Height, this.selectedHexagon.Width > 1 ? 0 : 1));
			}

			g.Smooth = smooth;
		}

		private void Reinstantiate()
		{
			this.CreateHexagons();
			// A zero size only prompts SetBoundsCore to recompute the size from ShowLargePicker.
			this.Size = new Size(0, 0);
			this.Invalidate();
		}

		private void CreateHexagons()
		{
			// preserve
			Color colorSelectedColor = this.SelectedColor;
			// clear old color data
			this.SelectedColor = Color.Empty;

			// Instantiante each Hexagon
			this.hexagonPlateau = HexagonControl.CreateHexagons(this.ShowLargePicker, this.Palette, this.colorDefaultColor);

			// The earlier clearing deselected the old hexagons; this looks the saved color up in
			// the new list, so a color absent from the new palette leaves nothing selected.
			this.SelectedColor = colorSelectedColor;
		}

		private HexagonControl GetFirstHexContainingPoint(Point pointLocation)
		{
			foreach(HexagonControl hex in this.hexagonPlateau)
			{
				if(hex.Contains(pointLocation))
				{
					return hex;
				}
			}

			return null;
		}

		private HexagonControl HoveredHexagon
		{
			get
			{
				return this.hoveredHexagon;
			}
			set
			{
				// Acts only on a change: clears the old hexagon's flag, flags the new one and
				// repaints.
				if(value != this.hoveredHexagon)
				{
					if(this.hoveredHexagon != null)
					{
						this.hoveredHexagon.Hovered = false;
					}
					this.hoveredHexagon = value;
					this.hoveredHexagon.Hovered = true;
					this.Invalidate();
				}
			}
		}

		public string Palette
		{
			get
			{
				return this.strPalette;
			}
			set
			{
				this.strPalette = value;
				// Rebuilds the hexagons for the new palette and resets the size.
				this.Reinstantiate();
			}
		}

		public Color SelectedColor
		{
			get
			{
				// Color.Empty when no hexagon is selected.
				return this.selectedHexagon != null ? this.selectedHexagon.SelectedColor : Color.Empty;
			}
			set
			{
				// Every hexagon's Selected flag is rewritten; if several share the color, the last
				// becomes selectedHexagon and the event is raised once per match, with null args
				// and even when the color did not change.
				this.selectedHexagon = null;
				foreach(HexagonControl hex in this.hexagonPlateau)
				{
					if(hex.SelectedColor == value)
					{
						hex.Selected = true;
						this.selectedHexagon = hex;
						this.Invalidate();
						if(this.eventSelectedColorChanged != null)
						{
							this.eventSelectedColorChanged(this, null);
						}
					}
					else
					{
						hex.Selected = false;
					}
				}
			}
		}

		[System.ComponentModel.DefaultValue(false)]
		public bool ShowLargePicker
		{
			get
			{
				return this.flgShowLargePicker;
			}
			set
			{
				this.flgShowLargePicker = value;
				this.Reinstantiate();
			}
		}

		public event EventHandler OnSelectedColorChanged
		{
			add
			{
				EventHandler eventHandler;
				EventHandler eventHandler2 = this.eventSelectedColorChanged;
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
}
