/*
 * Per-paint helper for the grid, built with the chart painter, the graphics target and the owning
 * DataGrid. PaintCell draws one cell: it looks up the cell's highlight state, lets the parent
 * restyle non-highlighted cells, draws the padded label with the normal or alternate renderer, and
 * may add a marker. Font and color changes made for one cell are undone before the next. When the
 * parent's highlight manager has the On mode bit, the struct wraps it in an adapter. Dispose2
 * releases the adapter and the text renderers.
 */
using System.Drawing;
using System.ComponentModel;

using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;

namespace DravoTec.WinForms
{
	/// <summary>
	/// Summary description for DataGrid.
	/// </summary>
	public sealed partial class DataGrid : DockableBar, IPropertyManagerContainer, IRequiresAmbient, IHitTestElement,
		IHotSpot, IScrollBarContainer, ICommandProvider, ICommandContext, IHighlightSource, IDataBinder, IHitTest, IDockableBarMouse
	{
		#region nested classes

		private partial struct GridPaintState
		{
			private ChartPainter axes;
			private IGraphicsEx gr;
			/// <summary>
			/// Font used for the current cell. Highlighting or TryPaintCell may swap it, and
			/// PaintCell puts initialFont back after such a cell.
			/// </summary>
			internal Font PhysicalFont;
			private Font initialFont;
			/// <summary>
			/// Color passed to DrawString. It is Color.Empty between cells and set by highlighting,
			/// TryPaintCell or dimming.
			/// </summary>
			internal Color highlightColor;
			private DataGrid parent;
			private bool monochromeCells;
			private int horPadding;
			private int verPadding;
			private HighlightManagerAdapter hlightManager;
			private SeriesPointInfo cellIndex;
			/// <summary>
			/// Both renderers start null. They must be assigned before PaintCell gets a non-null
			/// label, because it calls DrawString on them without a check.
			/// </summary>
			internal DrawText textRenderer;
			internal DrawText alternateTextRenderer;
			private HighlightType highlightItem;

			public GridPaintState(DataGrid parent, ChartPainter axes, IGraphicsEx gr)
			{
				this.axes = axes;
				this.gr = gr;

				this.PhysicalFont = parent.Font;
				this.initialFont = this.PhysicalFont;
				this.highlightColor = Color.Empty;
				this.parent = parent;
				this.monochromeCells = axes.IsStyle(ChartStyles.Monochrome);
				// Padding around the label text in device units, scaled from logical values 2 and
				// 1.
				this.horPadding = axes.m_scaleInfo.LogicalToPhysical(2);
				this.verPadding = axes.m_scaleInfo.LogicalToPhysical(1);

				HighlightModes leafstate = HighlightModes.None;
				if (parent.highlightAttributes != null && parent.highlightAttributes.HighlightManager != null)
				{
					leafstate = parent.highlightAttributes.HighlightManager.Mode;
				}

				this.hlightManager = null;
				// Only the On bit decides. A Dimmed or Url mode without On leaves hlightManager
				// null, so PaintCell skips state lookups and returns Normal.
				if ((leafstate & HighlightModes.On) != 0)
				{
					this.hlightManager = new HighlightManagerAdapter(parent.highlightAttributes.HighlightManager);
					this.hlightManager.SelectFont = this.PhysicalFont;
					parent.highlightAttributes.ApplyStyle(this.hlightManager);
				}
				this.cellIndex = new SeriesPointInfo();
				this.cellIndex.ForcePoint = true;
				this.textRenderer = null;
				this.alternateTextRenderer = null;
				this.highlightItem = HighlightType.SeriesPoint;
			}
			
			/// <summary>
			/// Returns the cell's highlight state and restores r to its original bounds before
			/// returning. Because this struct's fields change here, calls must go through the same
			/// stored instance, not a copy.
			/// </summary>
			internal HighlightState PaintCell(bool showMarkers, int series, int point, int row, int column,
				ref Rectangle r, string label, ref ScrollState scrollState, bool alternate, bool selected, AttributesBase attributes)
			{
				bool	restoreFont = false;
				bool	dimmed = false;

				HighlightState		hightlightState = HighlightState.Normal;
				
				if (this.hlightManager != null)
				{
					this.cellIndex.Series = series;
					this.cellIndex.Point = point;

					// cellIndex is reused for every cell, so only Series and Point change per
					// call.
					hightlightState = this.hlightManager.StateMonitor.GetState(this.highlightItem, this.cellIndex);

					if (hightlightState == HighlightState.Highlighted)
					{
						restoreFont = true;
						DataGrid.PaintHighlightedCell(this.gr, r, ref this.PhysicalFont, ref this.highlightColor, this.hlightManager);
					}
					else if (hightlightState == HighlightState.Dimmed && this.hlightManager.DimEnabled)
					{
						dimmed = true;
						restoreFont = true;
					}
				}

				// Highlighted cells keep the highlight styling. Other cells let the parent restyle
				// them, and a true result also triggers the reset at the end.
				if (hightlightState != HighlightState.Highlighted)
				{
					restoreFont |= this.parent.TryPaintCell(this.gr, row, column, r, ref this.PhysicalFont, ref this.highlightColor);
				}

				if (label != null)
				{
					if (this.highlightItem == HighlightType.Series)
					{
						this.axes.m_gx.CurrentObject = new DockableBarElement((IAmbient)this.parent.Ambient, this.parent, series);
					}

					Rectangle bounds = r;
					// Inflate takes width first. With verPadding 1 and horPadding 2, a 100x20 rect
					// becomes 98x16, moved by (1,2).
					r.Inflate(-this.verPadding, -this.horPadding);

					if (showMarkers)
					{
						// Leaves room for the marker. With ScrollBarOffset 12 the text starts 11
						// pixels further right and is 12 pixels narrower.
						r.X += scrollState.ScrollBarOffset - 1;
						r.Width -= scrollState.ScrollBarOffset;
					}

					if (alternate)
					{
						this.gr.ExtraClass = "DataGridTextAlternate";
						// Dimmed text takes the renderer's own color with the default dim alpha.
						if (dimmed)
						{
							this.highlightColor = DimColorEffect.ApplyDefaultAlpha(this.alternateTextRenderer.Color);
						}
						this.alternateTextRenderer.DrawString(this.gr, this.PhysicalFont, label, ref r, this.highlightColor);
					}
					else
					{
						this.gr.ExtraClass = "DataGridText";
						if (dimmed)
						{
							this.highlightColor = DimColorEffect.ApplyDefaultAlpha(this.textRenderer.Color);
						}
						this.textRenderer.DrawString(this.gr, this.PhysicalFont, label, ref r, this.highlightColor);
					}

					// ExtraClass is cleared so later drawing is not tagged with the text class.
					this.gr.ExtraClass = null;
					// The marker is drawn against the full cell bounds, not the padded text rect.
					r = bounds;

					if (showMarkers)
					{
						if (scrollState.ScrollBarOffset != 0)
						{
							this.parent.DrawMarker(this.axes, attributes, r, this.verPadding, selected);
						}
						this.axes.m_gx.CurrentObject = null;
					}
				}

				// Resets to the constructor's font and Color.Empty so the styling does not carry
				// into the next cell.
				if (restoreFont)
				{
					this.highlightColor = Color.Empty;
					this.PhysicalFont = this.initialFont;
				}

				return hightlightState;
			}
			
			/// <summary>
			/// Ends the paint pass: disposes the highlight adapter when one was created, then the
			/// text renderers.
			/// </summary>
			public void Dispose2()
			{
				if (this.hlightManager != null)
				{
					this.hlightManager.Dispose();
				}
				this.DisposeResources();
			}

			private void DisposeResources()
			{
				if (this.textRenderer != null)
				{
					this.textRenderer.Dispose();
					this.textRenderer = null;
				}

				if (this.alternateTextRenderer != null)
				{
					if (this.alternateTextRenderer != this.textRenderer)
						this.alternateTextRenderer.Dispose();
					this.alternateTextRenderer = null;
				}
			}
		}

		#endregion
	}
}
