/*
 * Holds the grid's docking defaults, font, colors, scroll position and the text setup of its paint
 * state. Each color getter asks AmbientUtils for the stored value, using the ambient and an
 * ElementColor fallback. Each color setter stores what the property manager's Set returns and
 * requests a repaint. A font change also marks the data changed and recalculates the layout.
 * ScrollPosition writes through to the horizontal scroll state, so after SwapScrollStates it moves
 * the state that was vertical before.
 */
using System.Drawing;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;

namespace DravoTec.WinForms
{
	// The members that the other parts of DataGrid use and declare nowhere.
	public sealed partial class DataGrid
	{
		private Rectangle outerBounds;

		protected override DockBorder DefaultDockBorder
		{
			get { return (DockBorder)0; }
		}

		protected override DockArea DefaultDock
		{
			get { return DockArea.Bottom; }
		}

		/// <summary>
		/// The grid starts hidden and docked at the bottom.
		/// </summary>
		protected override bool DefaultVisible
		{
			get { return false; }
		}

		protected override int DefaultZOrder
		{
			get { return 20; }
		}

		public Font Font
		{
			// When no font is set on the grid, AmbientUtils resolves one from the ambient.
			get { return AmbientUtils.GetFont(this.propertyManager, this.ambient, this.font, PropertyIndex.FontIndex); }
			set
			{
				this.font = this.propertyManager.Set<Font>(value, PropertyIndex.FontIndex);
				// Unlike the color setters, this one recomputes the layout rather than only
				// repainting.
				this.RecalculateLayout();
			}
		}

		public Color BackColorData
		{
			get { return AmbientUtils.GetColor(this.propertyManager, this.ambient, this.backColorData, PropertyIndex.BackColorDataIndex, ElementColor.DataBackground); }
			set { this.backColorData = this.propertyManager.Set<Color>(value, PropertyIndex.BackColorDataIndex); this.RequestRepaint(); }
		}

		public Color TextColorData
		{
			// The data, alternate-row and header text colors all fall back to the legend text
			// color.
			get { return AmbientUtils.GetColor(this.propertyManager, this.ambient, this.textColorData, PropertyIndex.TextColorDataIndex, ElementColor.LegendText); }
			set { this.textColorData = this.propertyManager.Set<Color>(value, PropertyIndex.TextColorDataIndex); this.RequestRepaint(); }
		}

		public Color BackColorDataAlternate
		{
			// Alternate rows fall back to the AlternateBackground color, unlike the plain data
			// background.
			get { return AmbientUtils.GetColor(this.propertyManager, this.ambient, this.backColorDataAlternate, PropertyIndex.BackColorDataAlternateIndex, ElementColor.AlternateBackground); }
			set { this.backColorDataAlternate = this.propertyManager.Set<Color>(value, PropertyIndex.BackColorDataAlternateIndex); this.RequestRepaint(); }
		}

		public Color TextColorDataAlternate
		{
			get { return AmbientUtils.GetColor(this.propertyManager, this.ambient, this.textColorDataAlternate, PropertyIndex.TextColorDataAlternateIndex, ElementColor.LegendText); }
			set { this.textColorDataAlternate = this.propertyManager.Set<Color>(value, PropertyIndex.TextColorDataAlternateIndex); this.RequestRepaint(); }
		}

		public Color VerticalGridColor
		{
			// Both grid line colors fall back to the axes and gridlines color.
			get { return AmbientUtils.GetColor(this.propertyManager, this.ambient, this.verticalGridColor, PropertyIndex.VerticalGridColorIndex, ElementColor.AxesAndGridlines); }
			set { this.verticalGridColor = this.propertyManager.Set<Color>(value, PropertyIndex.VerticalGridColorIndex); this.RequestRepaint(); }
		}

		public Color HorizontalGridColor
		{
			get { return AmbientUtils.GetColor(this.propertyManager, this.ambient, this.horizontalGridColor, PropertyIndex.HorizontalGridColorIndex, ElementColor.AxesAndGridlines); }
			set { this.horizontalGridColor = this.propertyManager.Set<Color>(value, PropertyIndex.HorizontalGridColorIndex); this.RequestRepaint(); }
		}

		public Color BackColorHeader
		{
			// The header background falls back to the legend background color.
			get { return AmbientUtils.GetColor(this.propertyManager, this.ambient, this.backColorHeader, PropertyIndex.BackColorHeaderIndex, ElementColor.LegendBackground); }
			set { this.backColorHeader = this.propertyManager.Set<Color>(value, PropertyIndex.BackColorHeaderIndex); this.RequestRepaint(); }
		}

		public Color TextColorHeader
		{
			get { return AmbientUtils.GetColor(this.propertyManager, this.ambient, this.textColorHeader, PropertyIndex.TextColorHeaderIndex, ElementColor.LegendText); }
			set { this.textColorHeader = this.propertyManager.Set<Color>(value, PropertyIndex.TextColorHeaderIndex); this.RequestRepaint(); }
		}

		// A grid docked above or below the chart shows its points in the chart's columns and scrolls with it.
		internal bool UseChartSize
		{
			get { return this.Dock == DockArea.Top || this.Dock == DockArea.Bottom; }
		}

		internal int ScrollPosition
		{
			get { return this.horizontalScroll.ScrollPosition; }
			set
			{
				this.horizontalScroll.ScrollPosition = value;
				// The scroll bar is updated after the state so it shows the new position before
				// the grid repaints.
				this.horizontalScroll.UpdateScrollBarPosition();
				this.RequestRepaint();
			}
		}

		private void RecalculateLayout()
		{
			// The data is flagged as changed together with the layout request.
			this.dataChanged = true;
			this.Repaint2(RepaintFlags.RecalcLayout);
		}

		// The grid shows series as columns: exchange what the rows and the columns scroll through.
		private void SwapScrollStates()
		{
			// Swapping twice restores the original pairing.
			ScrollState rows = this.verticalScroll;
			this.verticalScroll = this.horizontalScroll;
			this.horizontalScroll = rows;
		}

		private partial struct GridPaintState
		{
			internal bool IsMonochrome
			{
				get { return this.monochromeCells; }
			}

			internal void SetTextStyle(HighlightType item, Color textColor, Color alternateColor, StringAlignment alignment)
			{
				// Renderers from an earlier call are disposed before new ones replace them.
				this.DisposeResources();
				this.highlightItem = item;
				// Text is drawn on a single line, centered vertically and aligned horizontally as
				// given.
				this.textRenderer = new DrawText(textColor, alignment, StringAlignment.Center, DrawTextStyles.SingleLine, 0);
				// An empty alternate color makes both fields refer to the same renderer. Otherwise
				// a second renderer is built from the first with the alternate color.
				this.alternateTextRenderer = alternateColor.IsEmpty ? this.textRenderer : new DrawText(this.textRenderer, alternateColor);
			}
		}
	}
}
