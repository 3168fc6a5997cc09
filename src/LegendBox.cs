/*
 * Shows a chart's legend item collections as a grid of boxes in a dockable bar. It measures and
 * lays out those boxes, then paints them, and maps mouse points back to items for highlighting,
 * expand and collapse, hit tests and context-menu commands. Persisted settings are recorded in
 * pmLegend by slot; each setter marks its slot, Reset methods restore defaults, and Save and Load
 * move values by name. Measuring is lazy: events and setters set NeedsMeasure, and CalcMaxSizes
 * later recomputes box metrics, rebuilds items and runs CalcLayout, whose rows and columns
 * GetSize, CalcCellSize and GetItemFromLocation then read. A hit test stores its result in
 * hitInfo, which HitType, Context, the command members and the IAxisDataContext members read
 * afterwards, so HitTest must run before them.
 */
using SysaVo.WinForms;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;

namespace DravoTec.WinForms
{
	[ToolboxItem(false)]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed partial class LegendBox : DockableBar, IPropertyManagerContainer, IRequiresAmbient, IDisposable, IVisualHitTestElement, IHitTestElement, IHotSpot, IAxisDataContext, ICommandContext, IHighlightSource, IHighlightListener, IHitTest, IUIObjPaint
	{
		/// <summary>
		/// Default logical spacing: margin is the default MarginY, boxmargin the default MarginX,
		/// defaultLinesSpacing the default LineSpacing factor, and indicatorWidth is scaled into
		/// indicatorSize.
		/// </summary>
		const int margin = 7;
		const int boxmargin = 5;
		const int defaultLineSpacing = 10;
		const double defaultLinesSpacing = 2.0;
		const int indicatorWidth = 20;

		/// <summary>
		/// Menu command IDs returned by the command and IAxisDataContext members; ResolveCommand
		/// adds legendBoxCommandId as the first subcommand.
		/// </summary>
		const int legendBoxCommandId = 29600;
		const int pivotCommandId = 29543;

		/// <summary>
		/// Paint flag tests in PaintClient: paintCalcSizesFlag allows remeasuring during a paint,
		/// and any bit in paintPrintingMask marks the paint as printing.
		/// </summary>
		const int paintCalcSizesFlag = 1;
		const int paintPrintingMask = 0x3000;

		/// <summary>
		/// Property names in slot order; each position must match the LegendIndexConstants value
		/// that Save, Load and the setters use for that property.
		/// </summary>
		private static readonly string[] shouldPersist = new[]
		{
			"Font",
			"ContentLayout",
			"Style",
			"TextColor",
			"Highlight",
			"MarginX",
			"MarginY",
			"ItemAttributes",
			"CustomItems",
			"PlotAreaOnly",
			"LineSpacing"
		};

		/// <summary>
		/// Set and dirty state for the persisted properties, indexed by LegendIndexConstants; slot
		/// 7 (ItemAttributes) is passed separately here and is the one entry Save writes without
		/// asking this manager.
		/// </summary>
		PropertyManager pmLegend = new PropertyManager(shouldPersist, new int[] { 7 });

		private IAmbient ambient;

		/// <summary>
		/// Item count read by CalcLayout, where zero yields zero rows and columns; CalcMaxSizes
		/// resets it to zero at the start of each measure.
		/// </summary>
		int itemCount;
		/// <summary>
		/// Widest key indicator extent over all collections; it is added to boxWidth after
		/// measuring, and PaintExpandMarker uses it to place the marker left of the text.
		/// </summary>
		int maxKeyWidth;

		/// <summary>
		/// Size of one legend cell in physical pixels; after CalcMaxSizes, boxHeight already
		/// includes boxLineGap.
		/// </summary>
		int boxWidth;
		int boxHeight;

		/// <summary>
		/// Grid from the last layout; a zero row or column count means no item can be hit.
		/// boxLineGap is the extra height from LineSpacing, which GetSize subtracts once because
		/// the last row needs no gap.
		/// </summary>
		int columns;
		int rows;
		int boxLineGap;

		/// <summary>
		/// Font metrics set by CalcMaxSizes: charWidth is the width of "o" but at least 8, and
		/// halfLineHeight is half the font height; OnMouseUp tests expandableItems before toggling
		/// an item.
		/// </summary>
		int charWidth;
		int halfLineHeight;
		int indicatorSize;
		int expandableItems;

		LegendBoxStyles style;
		Color textColor;
		Font font;

		ContentLayout contentLayout;

		/// <summary>
		/// NeedsMeasure asks for a CalcMaxSizes on the next paint or size query; DockChanged
		/// carries a dock change until the next ChangeClient or BestSize event clears it.
		/// </summary>
		LegendStateFlags stateFlags;
		/// <summary>
		/// Area that GetItemFromLocation divides into cells; IAxisDataContext.c returns it when no
		/// hit is stored.
		/// </summary>
		Rectangle clientRectangle;

		CustomLegendItemCollection customItems;
		LegendItemAttributesCollection itemAttributes;

		int marginX;
		int marginY;

		/// <summary>
		/// Result of the last IHitTest.HitTest call; it stays null when the point missed every item
		/// or hit one that none of the branches accepted.
		/// </summary>
		HitTestInfo hitInfo;

		/// <summary>
		/// Line height factor, kept at 1 or more by the setter; 2.0 makes boxLineGap one full font
		/// height.
		/// </summary>
		double lineSpacing;

		/// <summary>
		/// Flat, indexable list of legend items from the visible collections, built by CalcMaxSizes
		/// or on demand by GetItem; GetItemFromLocation indexes it in column-major order.
		/// </summary>
		IIndexableEnumerable<ILegendItem> items;
		HighlightLegendAttributes highlight;

		/// <summary>
		/// Collects the nested objects that carry their own property state, highlight at slot 4 and
		/// customItems at slot 8, so save, restore and dirty operations can reach them through
		/// pmLegend.
		/// </summary>
		private PropertyManager.ContainerCollection allContainers()
		{
			PropertyManager.ContainerCollection containers = new PropertyManager.ContainerCollection(2);
			containers.Add((IPropertyManagerContainer)highlight, LegendIndexConstants.Index4);
			containers.Add((IPropertyManagerContainer)customItems, LegendIndexConstants.Index8);
			return containers;
		}

		[CLSCompliant( false )]
		protected override void ResolveNestedProperties(System.IO.BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// Own state is written first at this level; then the base class state at index 0 and
			// the containers at index 1, both one level deeper. RestorePropertyManagers reads them
			// back in the same order.
			pmLegend.SaveState( savedPropertyManagers, level, index );

			base.ResolveNestedProperties(savedPropertyManagers, level + 1, 0, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
			allContainers().ResolveNestedProperties( ref pmLegend, savedPropertyManagers, level + 1, 1, reverseOperations, ref isAnyPropertySet, ref isAnyPropertyDirty);
		}

		[CLSCompliant( false )]
		protected override void RestorePropertyManagers(System.IO.BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			// Mirrors ResolveNestedProperties: own state, then the base at index 0, then the
			// containers at index 1.
			pmLegend.RestoreFromState( savedPropertyManagers, level, index );

			base.RestorePropertyManagers(savedPropertyManagers, level + 1, 0, reverseOperations);
			allContainers().RestorePropertyManagers( ref pmLegend, savedPropertyManagers, level + 1, 1, reverseOperations );
		}

		protected override void ResetDirty()
		{
			// The dirty operations here and in MakeSetDirty act on the base class first and then
			// on the nested containers.
			base.ResetDirty();
			allContainers().ResetDirty( ref pmLegend );
		}

		protected override void MakeSetDirty()
		{
			base.MakeSetDirty();
			allContainers().MakeSetDirty( ref pmLegend );
		}

		[CLSCompliant( false )]
		protected override void Save(IPersistWriter writer)
		{
			// Writes base state, then the manager's own state, then each property by name, but
			// only when the manager says it should be serialized for this writer.
			base.Save(writer);

			pmLegend.Save( writer );

			if ( pmLegend.ShouldSerialize( writer, LegendIndexConstants.Index0 ) )
				writer.Write("Font", this.font);

			if ( pmLegend.ShouldSerialize( writer, LegendIndexConstants.Index1 ) )
				writer.WriteEnum("ContentLayout", (ulong)(int)contentLayout, typeof(ContentLayout));

			if ( pmLegend.ShouldSerialize( writer, LegendIndexConstants.Index2 ) )
				writer.WriteEnum("Style", (ulong)(int)style, typeof(LegendBoxStyles));

			if ( pmLegend.ShouldSerialize( writer, LegendIndexConstants.Index3 ) )
				writer.Write("TextColor", textColor);

			if ( pmLegend.ShouldSerialize( writer, LegendIndexConstants.Index4 ) )
				writer.WriteObject("Highlight", highlight, typeof(HighlightLegendAttributes));

			if ( pmLegend.ShouldSerialize( writer, LegendIndexConstants.Index5 ) )
				writer.Write("MarginX", marginX);

			if ( pmLegend.ShouldSerialize( writer, LegendIndexConstants.Index6 ) )
				writer.Write("MarginY", marginY);

			// ItemAttributes is written whether or not its slot is set, and no item type is passed
			// for it.
			writer.WriteCollection("ItemAttributes", this.itemAttributes, typeof(LegendItemAttributesCollection), null);

			if ( pmLegend.ShouldSerialize( writer, LegendIndexConstants.Index8 ) )
				writer.WriteCollection("CustomItems", customItems, typeof(CustomLegendItemCollection), typeof(CustomLegendItem));

			// PlotAreaOnly is stored in the base class, so its value is read from there.
			if ( pmLegend.ShouldSerialize( writer, LegendIndexConstants.Index9 ) )
				writer.Write("PlotAreaOnly", base.PlotAreaOnly);

			if ( pmLegend.ShouldSerialize( writer, LegendIndexConstants.Index10 ) )
				writer.Write("LineSpacing", lineSpacing);
		}

		[CLSCompliant( false )]
		protected override void Load(IPersistReader reader)
		{
			base.Load(reader);

			pmLegend.Load( reader );
			// When bit 0 of the reader style is clear, properties missing from the stream are
			// reset to their defaults; when it is set, they keep their current values.
			bool resetMissing = ((int)((IPersistBase)reader).Style & 1) == 0;
			bool found;

			// Each block follows one pattern: read only if the manager allows it, store the value
			// through pmLegend.Set so its slot is marked set, and reset it when it is missing and
			// resetMissing is true.
			found = false;
			if (pmLegend.ShouldSerialize( reader, LegendIndexConstants.Index0 ))
			{
				Font readFont = null;
				found = reader.Read( "Font", ref readFont );
				if (found)
					this.font = pmLegend.Set( readFont, LegendIndexConstants.Index0 );
			}
			if (resetMissing && !found)
				ResetFont();

			found = false;
			if (pmLegend.ShouldSerialize( reader, LegendIndexConstants.Index1 ))
			{
				ContentLayout readLayout = (ContentLayout)(int)reader.ReadEnum("ContentLayout", typeof(ContentLayout), out found);
				if (found)
					this.contentLayout = pmLegend.Set( readLayout, LegendIndexConstants.Index1 );
			}
			if (resetMissing && !found)
				ResetContentLayout();

			found = false;
			if (pmLegend.ShouldSerialize( reader, LegendIndexConstants.Index2 ))
			{
				LegendBoxStyles readStyle = (LegendBoxStyles)(int)reader.ReadEnum("Style", typeof(LegendBoxStyles), out found);
				if (found)
					this.style = pmLegend.Set( readStyle, LegendIndexConstants.Index2 );
			}
			if (resetMissing && !found)
				ResetStyle();

			found = false;
			if (pmLegend.ShouldSerialize( reader, LegendIndexConstants.Index3 ))
			{
				Color readColor = default(Color);
				found = reader.Read( "TextColor", ref readColor );
				if (found)
					this.textColor = pmLegend.Set( readColor, LegendIndexConstants.Index3 );
			}
			if (resetMissing && !found)
				ResetTextColor();

			found = false;
			if (pmLegend.ShouldSerialize( reader, LegendIndexConstants.Index4 ))
			{
				HighlightLegendAttributes readHighlight = (HighlightLegendAttributes)reader.ReadObject("Highlight", this.highlight, typeof(HighlightLegendAttributes), out found);
				if (found)
					this.highlight = pmLegend.Set( readHighlight, LegendIndexConstants.Index4 );
			}
			if (resetMissing && !found)
				this.highlight = pmLegend.Reset<HighlightLegendAttributes>( LegendIndexConstants.Index4, null );

			found = false;
			if (pmLegend.ShouldSerialize( reader, LegendIndexConstants.Index5 ))
			{
				int readMarginX = 0;
				found = reader.Read( "MarginX", ref readMarginX );
				if (found)
					this.marginX = pmLegend.Set( readMarginX, LegendIndexConstants.Index5 );
			}
			if (resetMissing && !found)
				ResetMarginX();

			found = false;
			if (pmLegend.ShouldSerialize( reader, LegendIndexConstants.Index6 ))
			{
				int readMarginY = 0;
				found = reader.Read( "MarginY", ref readMarginY );
				if (found)
					this.marginY = pmLegend.Set( readMarginY, LegendIndexConstants.Index6 );
			}
			if (resetMissing && !found)
				ResetMarginY();

			found = false;
			// ItemAttributes uses slot 7, named HitTestResult. It is read into a new collection
			// bound to the ambient and assigned directly without pmLegend.Set, and it becomes null
			// when missing.
			if (pmLegend.ShouldSerialize( reader, LegendIndexConstants.HitTestResult ))
			{
				LegendItemAttributesCollection readAttributes = (LegendItemAttributesCollection)reader.ReadCollection( "ItemAttributes", new LegendItemAttributesCollection(ambient), typeof(LegendItemAttributesCollection), null, out found );
				if (found)
					this.itemAttributes = readAttributes;
			}
			if (resetMissing && !found)
				this.itemAttributes = null;

			found = false;
			if (pmLegend.ShouldSerialize( reader, LegendIndexConstants.Index8 ))
			{
				// The existing customItems collection is passed to the reader as the target.
				CustomLegendItemCollection readItems = (CustomLegendItemCollection)reader.ReadCollection( "CustomItems", this.customItems, typeof(CustomLegendItemCollection), typeof(CustomLegendItem), out found );
				if (found)
					this.customItems = pmLegend.Set( readItems, LegendIndexConstants.Index8 );
			}
			if (resetMissing && !found)
				this.customItems = pmLegend.Reset<CustomLegendItemCollection>( LegendIndexConstants.Index8, null );

			found = false;
			if (pmLegend.ShouldSerialize( reader, LegendIndexConstants.Index9 ))
			{
				bool readPlotAreaOnly = false;
				found = reader.Read( "PlotAreaOnly", ref readPlotAreaOnly );
				if (found)
					base.PlotAreaOnly = pmLegend.Set( readPlotAreaOnly, LegendIndexConstants.Index9 );
			}
			if (resetMissing && !found)
				ResetPlotAreaOnly();

			found = false;
			if (pmLegend.ShouldSerialize( reader, LegendIndexConstants.Index10 ))
			{
				double readLineSpacing = 0d;
				found = reader.Read( "LineSpacing", ref readLineSpacing );
				if (found)
					this.lineSpacing = pmLegend.Set( readLineSpacing, LegendIndexConstants.Index10 );
			}
			if (resetMissing && !found)
				ResetLineSpacing();

			// Runs after all properties are read, because it derives Compact from the loaded
			// contentLayout and rebinds customItems to the ambient.
			this.Load2( reader );
		}

		/// <summary>
		/// Each ShouldSerialize method reports whether its slot was set; each Reset method restores
		/// the slot's default and asks the ambient to repaint the legend.
		/// </summary>
		private bool ShouldSerializeFont()
		{
			return pmLegend.IsSet( LegendIndexConstants.Index0 );
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetFont()
		{
			font = pmLegend.Reset<Font>( LegendIndexConstants.Index0, null );
			Repaint();
		}

		private bool ShouldSerializeContentLayout()
		{
			return pmLegend.IsSet( LegendIndexConstants.Index1 );
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetContentLayout()
		{
			contentLayout = pmLegend.Reset<ContentLayout>( LegendIndexConstants.Index1, ContentLayout.Near );
			Repaint();
		}

		private bool ShouldSerializeStyle()
		{
			return pmLegend.IsSet( LegendIndexConstants.Index2 );
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetStyle()
		{
			style = pmLegend.Reset<LegendBoxStyles>( LegendIndexConstants.Index2, LegendBoxStyles.ShowMenu );
			Repaint();
		}

		private bool ShouldSerializeTextColor()
		{
			return pmLegend.IsSet( LegendIndexConstants.Index3 );
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetTextColor()
		{
			textColor = pmLegend.Reset<Color>( LegendIndexConstants.Index3, Color.Empty );
			Repaint();
		}

		private bool ShouldSerializeMarginX()
		{
			return pmLegend.IsSet( LegendIndexConstants.Index5 );
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetMarginX()
		{
			// MarginX defaults to boxmargin (5) and MarginY to margin (7), the same values the
			// constructor sets.
			marginX = pmLegend.Reset<int>( LegendIndexConstants.Index5, boxmargin );
			Repaint();
		}

		private bool ShouldSerializeMarginY()
		{
			return pmLegend.IsSet( LegendIndexConstants.Index6 );
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetMarginY()
		{
			marginY = pmLegend.Reset<int>( LegendIndexConstants.Index6, margin );
			Repaint();
		}

		private bool ShouldSerializePlotAreaOnly()
		{
			return pmLegend.IsSet( LegendIndexConstants.Index9 );
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetPlotAreaOnly()
		{
			// PlotAreaOnly defaults to true, the same value the constructor sets.
			base.PlotAreaOnly = pmLegend.Reset<bool>( LegendIndexConstants.Index9, true );
			Repaint();
		}

		private bool ShouldSerializeLineSpacing()
		{
			return pmLegend.IsSet( LegendIndexConstants.Index10 );
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetLineSpacing()
		{
			lineSpacing = pmLegend.Reset<double>( LegendIndexConstants.Index10, defaultLinesSpacing );
			Repaint();
		}

		/// <summary>
		/// Builds a legend with no ambient; GetSize and the BestSize handler read ambient.ScaleInfo
		/// without a null check, so IRequiresAmbient.SetAmbient must supply an ambient before
		/// sizing.
		/// </summary>
		public LegendBox(): this( null ) { }

		/// <summary>
		/// Sets the same defaults that the Reset methods use, marks the legend for measuring, and
		/// attaches highlight only when an ambient is given.
		/// </summary>
		internal LegendBox(IAmbient ambient): base(ElementColor.LegendBackground)
		{
			this.ambient = ambient;
			style = LegendBoxStyles.ShowMenu;
			contentLayout = ContentLayout.Near;
			textColor = Color.Empty;
			stateFlags = LegendStateFlags.NeedsMeasure;
			if (this.ambient != null)
				AttachHighlight();
			base.PlotAreaOnly = true;
			// Compact matches the default Near layout; the ContentLayout setter and Load2 keep it
			// equal to contentLayout != Spread.
			Compact = true;
			ExternalGap = 10;
			Flags |= Internal.BarFlags.SupportTitles;

			marginX = boxmargin;
			marginY = margin;

			lineSpacing = defaultLinesSpacing;
		}

		/// <summary>
		/// Rebinds highlight and both item collections to the new ambient and forces a remeasure,
		/// because scaling and the item list come from the ambient.
		/// </summary>
		void IRequiresAmbient.SetAmbient(IAmbient value)
		{
			this.ambient = value;
			AttachHighlight();

			AmbientUtils.SetAmbient(this.itemAttributes, value);
			AmbientUtils.SetAmbient(this.customItems, value);
			stateFlags |= LegendStateFlags.NeedsMeasure;
		}

		private void Load2( IPersistReader reader )
		{
			Compact = contentLayout != ContentLayout.Spread;
			if ( this.customItems != null )
				AmbientUtils.SetAmbient( this.customItems, this.ambient );
		}

		/// <summary>
		/// Creates the highlight object on first use, or retargets the existing one, then binds it
		/// to the ambient and the client control.
		/// </summary>
		private void AttachHighlight()
		{
			if (highlight == null)
			{
				highlight = new HighlightLegendAttributes(this);
			}
			else
			{
				highlight.Target = this;
			}
			AmbientUtils.SetAmbient(highlight, ambient);
			highlight.Control = ClientControl;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			AlphaColors.DisposeObject(ref font, true);
			AlphaColors.DisposeObject(customItems);
		}

		/// <summary>
		/// Repaint requests go through the ambient; without one, the request is dropped.
		/// </summary>
		private void Repaint( Internal.RepaintFlags flags )
		{
			if ( ambient != null )
				ambient.Repaint( flags );
		}

		private void Repaint()
		{
			Repaint( Internal.RepaintFlags.LegendBox );
		}

		/// <summary>
		/// Turns bar events into remeasure flags and repaints; the return value is 0 for every
		/// event.
		/// </summary>
		protected override int OnBarEvent( BarEvent barEvent, object param )
		{
			switch (barEvent)
			{
				case BarEvent.ChangeDock:
					stateFlags |= LegendStateFlags.NeedsMeasure | LegendStateFlags.DockChanged;
					break;

				case BarEvent.ChangeClient:
					// A client change remeasures when param is true or a dock change is pending,
					// and it clears DockChanged.
					if ((bool)param || (stateFlags & LegendStateFlags.DockChanged) != 0)
					{
						stateFlags |= LegendStateFlags.NeedsMeasure;
						stateFlags &= ~LegendStateFlags.DockChanged;
					}
					break;

				case BarEvent.SizeChanged:
					// A nonzero param also repaints; any size change marks the legend for
					// remeasuring.
					if ((int)param != 0)
						Repaint();
					stateFlags |= LegendStateFlags.NeedsMeasure;
					break;

				case BarEvent.BestSize:
				{
					// Measures against the available area, lays out a trial grid for the proposed
					// dock, and reports that grid's size. If the trial grid differs from the
					// current one, the next paint remeasures. For example, marginX 5 at a scale of
					// 1 removes 10 pixels from the width.
					BarBestSize bb = (BarBestSize) param;
					Size availSize = bb.sizeAvail;
					Rectangle bestSizeBounds = new Rectangle( 0, 0, availSize.Width, availSize.Height );
					CalcMaxSizes( bb.gx, ref bestSizeBounds, bb.printing );

					int scaledMarginX = ambient.ScaleInfo.LogicalToPhysical( marginX * 2 );
					int scaledMarginY = ambient.ScaleInfo.LogicalToPhysical( marginY * 2 );

					availSize.Width -= scaledMarginX;
					availSize.Height -= scaledMarginY;

					int newRows, newColumns;
					// With calcOnly false the trial rows and columns are not clamped to what fits,
					// so the best size can exceed availSize.
					CalcLayout(bb.nDockPos, ref availSize, out newRows, out newColumns, false);

					bb.size = GetSize( newColumns, newRows );

					if (newRows != rows || newColumns != columns)
						stateFlags |= LegendStateFlags.NeedsMeasure;
					stateFlags &= ~LegendStateFlags.DockChanged;
					break;
				}

				case BarEvent.PrepareGraphics:
					if (ambient != null)
						ambient.PrepareGraphics(param as IGraphicsEx);
					break;

				case BarEvent.VisibleChanged:
					// The highlight control's visibility follows the bar's.
					if (highlight != null)
						highlight.SetControlVisibility((bool)param);
					Repaint(Internal.RepaintFlags.CommandsOther);
					break;
			}

			return 0;
		}
		
		protected override bool PaintClient(Adornments.Internal.PaintBar paint, ref Adornments.Internal.PaintInfo paintInfo)
		{
			IGraphicsEx gx = paintInfo.gx;
			bool printing = ((int)paint & paintPrintingMask) != 0;

			int cx = paintInfo.rClient.X;
			int cy = paintInfo.rClient.Y;

			int width = paintInfo.rClient.Width;
			int height = paintInfo.rClient.Height;

			// Paints into the client rectangle clipped to DisplayRectangle. It remeasures only
			// when NeedsMeasure is set and the paint flags allow size calculation, and rMain is
			// passed as the maximum size for scale info.
			Rectangle bigRect = new Rectangle(cx, cy, Math.Min(width, DisplayRectangle.Width), Math.Min(height, DisplayRectangle.Height));

			if ((stateFlags & LegendStateFlags.NeedsMeasure) != 0 && ((int)paint & paintCalcSizesFlag) != 0)
			{
				CalcMaxSizes( gx, ref bigRect, printing, ref paintInfo.rMain );
			}

			PaintItems(gx, bigRect, paintInfo.paintBar);

			return true;
		}

		protected override Size GetCompactDisplaySizeAndLayout(IGraphicsEx gx, Rectangle r, out ContentLayout layout)
		{
			// Measures on demand, then reports the layout setting and the size of the current
			// grid.
			if ((stateFlags & LegendStateFlags.NeedsMeasure) != 0)
			{
				CalcMaxSizes( gx, ref r, false );
			}

			layout = contentLayout;
			return GetSize(columns, rows);
		}

		/// <summary>
		/// Size of a grid of boxes plus doubled, scaled margins, with the last row's line gap
		/// removed and one pixel added. Example: 2 columns of width 80 and 3 rows of height 30 with
		/// gap 15, margins 5 and 7 at scale 1, give 2*80+10+1 = 171 by 3*30+14-15+1 = 90.
		/// </summary>
		private Size GetSize(int columns, int rows)
		{
			int scaledMarginX = ambient.ScaleInfo.LogicalToPhysical( marginX * 2 );
			int scaledMarginY = ambient.ScaleInfo.LogicalToPhysical( marginY * 2 );
			
			return new Size(columns * boxWidth + scaledMarginX + 1, rows * boxHeight + scaledMarginY - boxLineGap + 1);
		}

		/// <summary>
		/// Finds an item by its Index, not its list position. If no measure has built the item list
		/// yet, it forces the chart to update its size and builds the list first. Returns null when
		/// no item has that index.
		/// </summary>
		private ILegendItem GetItem(int index)
		{
			if (items == null)
			{
				((Chart)ambient).UpdateSizeNow();
				items = CreateItemList(GetEnumeratedLegendBoxItems());
			}

			foreach (ILegendItem currentItem in items)
			{
				if (currentItem.Index == index)
					return currentItem;
			}
			return null;
		}

		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			// Mouse moves, clicks, enter and leave are passed on to highlight.
			highlight.HandleMouseMove(e, this);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			highlight.HandleMouseClick(e, this);

			ILegendItem currentItem;
			Rectangle itemRect;
			// A left click toggles expansion only when some item is expandable, the point is on an
			// item, and item attributes exist.
			if (e.Button == MouseButtons.Left && expandableItems > 0
				&& GetItemFromLocation(e.Location, out currentItem, out itemRect)
				&& itemAttributes != null)
			{
				ToggleExpanded( currentItem );
			}
		}

		protected override void OnMouseLeave()
		{
			highlight.HandleHighlightLeave( this );
		}

		protected override void OnMouseEnter()
		{
			highlight.HandleHighlightEnter( this );
		}

		protected override void OnMouseHover(Point location)
		{
		}

		Rectangle IUIObjPaint.Bounds
		{
			get { return PaintRectangle; }
		}

		/// <summary>
		/// Classifies the item under the point into hitInfo. An item with a command context keeps
		/// that context as the tag, unless it is a series or axis item. A series item becomes a
		/// series index with point -1, and an axis item becomes series -1 with the item's Index.
		/// Always returns this, so callers read the result through HitType and Context.
		/// </summary>
		IHitTestElement IHitTest.HitTest(Point pt)
		{
			Rectangle itemRect;
			ILegendItem legendItem;

			hitInfo = null;

			if ( GetItemFromLocation( pt, out legendItem, out itemRect ) )
			{
				ICommandContext command = legendItem as ICommandContext;

				if (command != null && !(command is SeriesAttributes) && !(command is Axis.AxisLegendItem))
				{
					HitTestInfo info = new HitTestInfo();
					info.Tag = command;
					info.Bounds = itemRect;
					hitInfo = info;
				}
				else if (legendItem is SeriesAttributes)
				{
					HitTestInfo info = new HitTestInfo();
					info.Tag = new SeriesPointIndex(((SeriesAttributes) legendItem).Series, -1);
					info.Bounds = itemRect;
					hitInfo = info;
				}
				else if (command is Axis.AxisLegendItem)
				{
					HitTestInfo info = new HitTestInfo();
					info.Tag = new SeriesPointIndex(-1, legendItem.Index);
					info.Bounds = itemRect;
					hitInfo = info;
				}
			}

			return this;
		}

		bool IHighlightSource.IsHighlight(Chart chart, System.Drawing.Point point, HighlightEventArgs e)
		{
			ILegendItem item;
			Rectangle rect;

			// The collection that owns the item under the point decides the highlight; empty space
			// never highlights.
			if (GetItemFromLocation(point, out item, out rect)) {
				return item.Collection.GetHighlightArgs(chart, item.Index, e);
			}
			else {
				return false;
			}
		}

		void IHighlightListener.OnHighlighted( object sender, HighlightEventArgs e )
		{
			HighlightModes mode = e.Mode;

			// Global changes only set the highlight mode and skip the repaint; other changes
			// repaint unless they are transitions.
			if ((mode & HighlightModes.GlobalChange) != 0)
			{
				highlight.SetHighlightMode(mode);
				return;
			}

			if ((mode & HighlightModes.Transition) == 0)
			{
				Repaint();
			}
		}

		HitType IHitTestElement.HitType
		{
			get
			{
				// Reports the legend box only while hitInfo holds a hit; Context then returns the
				// stored tag, and otherwise the legend itself.
				if (hitInfo != null)
				{
					return HitType.LegendBox;
				}

				return HitType.Background;
			}
		}

		object IHitTestElement.Context
		{
			get
			{
				return (hitInfo == null) ? (object) this : hitInfo.Tag;
			}			
		}

		int ICommandContext.GetCommandMenu(out string caption)
		{
			// With a stored hit the menu comes from ResolveCommand; without one, the legend's own
			// menu ID and caption are returned.
			if (hitInfo != null)
				return ResolveCommand( null, out caption );

			caption = Chart.GetStringResource( "MenuTitleLegendBox" );
			return legendBoxCommandId;
		}
		
		/// <summary>
		/// Rebuilds the subcommands of LegendBoxSeries: it clears them, adds the legend box entry,
		/// then appends the subcommands of the menu the context chooses. A null context falls back
		/// to the stored tag, or to a chart point object with series and point -1. A
		/// SeriesPointIndex becomes a point object for its series. Returns the LegendBoxSeries ID,
		/// while the caption comes from the context.
		/// </summary>
		internal int ResolveCommand(object context, out string caption)
		{
			if (context == null)
			{
				if (hitInfo != null && hitInfo.Tag != null)
				{
					context = hitInfo.Tag;
				}
				else
				{
					context = new PointAttributesUIObject((Chart)ambient, -1, -1, false, false);
				}
			}

			Command command = (Command) ambient.GetCommand(CommandId.LegendBoxSeries);
			// Removing from the end keeps the remaining indexes valid while the list shrinks.
			for (int cellRemove = command.SubCommands.Count - 1; cellRemove >= 0; cellRemove--)
			{
				command.SubCommands.RemoveAt( cellRemove );
			}

			command.SubCommands.Add( legendBoxCommandId );
			ambient.GetCommand(CommandId.LegendBoxEdit).Text = Chart.GetStringResource("MenuTitleLegendBox");

			CommandId commandId;
			SeriesPointIndex seriesIndex = context as SeriesPointIndex;
			if (seriesIndex != null)
			{
				ICommandContext seriesContext = new PointAttributesUIObject((Chart)ambient, seriesIndex.series, -1, false, false);
				commandId = (CommandId) seriesContext.GetCommandMenu(out caption);
			}
			else
			{
				commandId = (CommandId) ((ICommandContext) context).GetCommandMenu(out caption);
			}

			ICommand parent = ambient.GetCommand(commandId);
			// The reference check stops the command from copying its own subcommands into itself
			// while it iterates them.
			if ((object)command != (object)parent)
			{
				foreach (int i in parent.SubCommands)
				{
					command.SubCommands.Add(i);
				}
			}

			return command.ID;
		}

		void ICommandContext.OnCommandEvent( object sender, CommandsEventArgs e, ref bool processDefault )
		{
			// ToolLeft redocks the legend, using nID2 as the dock area. Without a hit, the event
			// is marked to continue elsewhere. A series and point tag is passed to a point object
			// for that pair; any other tag with a command context handles the event itself.
			CommandId commandId = (CommandId)e.nID;

			if (commandId == CommandId.ToolLeft)
			{
				Dock = (DockArea) e.nID2;
				return;
			}

			if (hitInfo == null)
			{
				e.bContinue = true;
				return;
			}

			SeriesPointIndex item = hitInfo.Tag as SeriesPointIndex;
			if (item != null)
			{
				PointAttributesUIObject p = new PointAttributesUIObject((Chart)Ambient, item.series, item.point, false, false);
				((ICommandContext)p).OnCommandEvent(sender, e, ref processDefault);
				return;
			}

			ICommandContext context = hitInfo.Tag as ICommandContext;
			if (context != null)
				context.OnCommandEvent( sender, e, ref processDefault );
		}

		string IHotSpot.ID
		{
			get { return GetId(); }
		}

		string IHotSpot.Title
		{
			get { return null; }
		}

		ILink IHotSpot.Link
		{
			get { return null; }
		}

		Color IVisualHitTestElement.ForeColor
		{
			get { return TextColor; }
		}

		/// <summary>
		/// Draws a triangle left of the item text, offset by the key width plus half a character.
		/// When collapsed it points right and is outlined only; when expanded it is a corner
		/// triangle filled with the border colour. Example: with halfLineHeight 8, the collapsed
		/// points are (x, y-4), (x, y+4) and (x+8, y).
		/// </summary>
		private void PaintExpandMarker(IGraphicsEx gx, Rectangle bounds, Color color, LegendItemAttributes attributes)
		{
			int x = bounds.X - (maxKeyWidth + charWidth / 2);
			int y = bounds.Y + halfLineHeight;
			Point[] points = new Point[3];

			if (attributes.Expanded)
			{
				points[0] = new Point(x + halfLineHeight, y);
				points[1] = new Point(x, y + halfLineHeight);
				points[2] = new Point(x + halfLineHeight, y + halfLineHeight);
			}
			else
			{
				points[0] = new Point(x, y - halfLineHeight / 2);
				points[1] = new Point(x, y + halfLineHeight / 2);
				points[2] = new Point(x + halfLineHeight, y);
			}

			using (Pen pen = new Pen(color))
			{
				if (attributes.Expanded)
				{
					using (Brush brush = new SolidBrush(((IDisplayAmbient)ambient).GetElementColor(ElementColor.Border)))
					{
						gx.PaintPolygon(brush, pen, points);
					}
				}
				else
				{
					gx.PaintPolygon(null, pen, points);
				}
			}
		}

		/// <summary>
		/// Widens the shared maxima for one collection. Width comes from its text extent. The key
		/// extent is its key width plus a character, or three half lines when it has no key, plus
		/// half a character. When printing, sizes not already scaled are converted to physical
		/// units, and a horizontal dock adds a character of width. Because it only takes maxima,
		/// CalcMaxSizes must zero boxWidth and maxKeyWidth and set boxHeight first.
		/// </summary>
		private void MeasureItem(ILegendItemCollection legendBoxSeries, IGraphicsEx gx, bool printing)
		{
			Font font = Font;
			bool alreadyScaled;
			Size keySize;
			Size extent;

			if (UsesCustomExtent(legendBoxSeries))
				extent = MeasureCustomExtent(legendBoxSeries, gx, font, out alreadyScaled, out keySize);
			else
				extent = legendBoxSeries.GetTextExtent(gx, font, out alreadyScaled, out keySize);

			int width = extent.Width;
			int keyWidth = 0;
			if (legendBoxSeries.HasKeyLegends)
				keyWidth = keySize.Width + charWidth;

			if (printing && !alreadyScaled)
			{
				ScaleInfoBase scaleInfo = ambient.ScaleInfo;
				width = scaleInfo.LogicalToPhysical(width);
				keyWidth = scaleInfo.LogicalToPhysical(keyWidth);
			}

			if (IsHorizontal)
				width += charWidth;

			int indicatorExtent = legendBoxSeries.HasKeyLegends ? keyWidth : halfLineHeight * 3;
			indicatorExtent += charWidth / 2;

			boxWidth = Math.Max(boxWidth, width);
			maxKeyWidth = Math.Max(maxKeyWidth, indicatorExtent);
			boxHeight = Math.Max(boxHeight, extent.Height);
		}

		/// <summary>
		/// Overload with an empty maximum-size rectangle.
		/// </summary>
		private void CalcMaxSizes(IGraphicsEx gx, ref Rectangle r, bool printing)
		{
			Rectangle sizerect = Rectangle.Empty;
			CalcMaxSizes(gx, ref r, printing, ref sizerect);
		}

		/// <summary>
		/// Recomputes the metrics: refreshes scale info, clears NeedsMeasure and derives font
		/// metrics. It then measures each visible collection, rebuilds items, and widens boxes for
		/// the key, the expand marker and the expanded indicator. Finally it adds the line gap to
		/// boxHeight and lays out the grid for the current dock. Without an ambient nothing changes
		/// and NeedsMeasure stays set.
		/// </summary>
		private void CalcMaxSizes(IGraphicsEx gx, ref Rectangle r, bool printing, ref Rectangle maximumSizeRectangle)
		{
			if (ambient == null)
				return;

			ambient.UpdateScaleInfo(gx, printing, maximumSizeRectangle);
			ScaleInfoBase scaleInfo = ambient.ScaleInfo;
			stateFlags &= ~LegendStateFlags.NeedsMeasure;

			// When no graphics object is given, a temporary one is created and disposed at the
			// end.
			bool ownsGraphics = false;
			if (gx == null)
			{
				gx = DockableBar.CreateGraphics();
				ownsGraphics = true;
			}

			indicatorSize = scaleInfo.LogicalToPhysical(indicatorWidth);

			// An empty rectangle means measuring against DisplayRectangle.
			Rectangle bounds = r.IsEmpty ? DisplayRectangle : r;
			int scaledMarginX = scaleInfo.LogicalToPhysical(MarginX * 2);
			int scaledMarginY = scaleInfo.LogicalToPhysical(MarginY * 2);
			Size availSize = new Size(bounds.Width - scaledMarginX, bounds.Height - scaledMarginY);

			Font font = Font;
			int fontHeight = (int) gx.GetFontHeight(font);
			boxHeight = fontHeight;
			// Example: font height 20 with LineSpacing 2.0 gives a gap of 20, so boxHeight ends as
			// 40; LineSpacing 1 gives no gap.
			boxLineGap = (int) (fontHeight * (lineSpacing - 1d));
			halfLineHeight = fontHeight / 2;

			SizeF pixelPoint = gx.MeasureString("o", font, 0, false);
			charWidth = Math.Max(pixelPoint.ToSize().Width, 8);

			itemCount = 0;
			boxWidth = 0;
			maxKeyWidth = 0;
			expandableItems = 0;

			IEnumerable<ILegendItemCollection> collections = GetEnumeratedLegendBoxItems();
			foreach (ILegendItemCollection legendBoxSeries in collections)
			{
				MeasureItem(legendBoxSeries, gx, printing);
			}

			items = CreateItemList(collections);
			boxWidth += maxKeyWidth;

			// expandedCount is only 0 or 1, because the loop stops at the first expanded item with
			// children, so one indicatorSize is added however many items are expanded.
			int expandedCount = 0;
			bool hasChildren = false;
			if (itemAttributes != null)
			{
				foreach (ILegendItem item in items)
				{
					LegendItemAttributes attributes = itemAttributes.FindAttributes((ILegendBoxItemCollection)item.Collection, item.Index);
					if (attributes != null && attributes.HasChildren)
					{
						hasChildren = true;
						if (attributes.Expanded)
						{
							expandedCount = 1;
							break;
						}
					}
				}
			}

			// Any item with children reserves half a line of width for the expand marker.
			if (hasChildren)
				boxWidth += halfLineHeight;

			boxWidth += expandedCount * indicatorSize;
			boxHeight += boxLineGap;
			CalcLayout(Dock, ref availSize, out rows, out columns, true);

			if (ownsGraphics)
				((IDisposable)gx).Dispose();
		}

		private bool IsRightToLeft
		{
			// True for a right-to-left culture or when the RightAlign style bit is set.
			get 
			{
				if (((IStringAmbient)ambient).Culture.TextInfo.IsRightToLeft)
				{
					return true;
				}
				return (style & LegendBoxStyles.RightAlign) != 0;
			}
		}

		/// <summary>
		/// Keeps the ambient's collections that are shown in the legend and not marked invisible in
		/// item attributes. When attributes exist, it orders them with the attributes' comparer;
		/// List.Sort is not stable, so equal entries can change places.
		/// </summary>
		private IEnumerable<ILegendItemCollection> GetEnumeratedLegendBoxItems()
		{
			List<ILegendItemCollection> lbItems = new List<ILegendItemCollection>();
			ILegendItemCollection[] bundle = ambient.LegendBoxItems;
			for (int i = 0; i < bundle.Length; i++)
			{
				ILegendItemCollection lbItem = bundle[i];
				if (!lbItem.ShowInLegend)
					continue;

				LegendItemAttributes attribs
					= itemAttributes != null
							? itemAttributes.FindAttributes((ILegendBoxItemCollection)lbItem)
							: null;

				if (attribs != null && !attribs.Visible)
				{
					continue;
				}

				lbItems.Add(lbItem);
			}
			if (itemAttributes != null)
			{
				lbItems.Sort(itemAttributes.CreateOrderComparer());
			}
			return lbItems;
		}

		/// <summary>
		/// Maps a point in clientRectangle to a cell and an item. Items fill columns first, so the
		/// index is column * rows + row. Example: with 3 rows, column 1, row 2 gives index 5. An
		/// index past the item count returns false, but itemRect still holds the cell.
		/// </summary>
		private bool GetItemFromLocation( Point location, out ILegendItem legendIndex, out Rectangle itemRect )
		{
			legendIndex = null;
			itemRect = Rectangle.Empty;

			if (rows == 0 || columns == 0)
				return false;
			if (!clientRectangle.Contains(location))
				return false;

			itemRect = clientRectangle;

			int cellWidth, cellHeight;
			CalcCellSize(clientRectangle, out cellWidth, out cellHeight);

			int column = 0;
			if (columns > 1)
				column = (location.X - clientRectangle.Left) / cellWidth;

			int row = 0;
			if (rows > 1)
				row = (location.Y - clientRectangle.Top) / cellHeight;

			itemRect = new Rectangle(clientRectangle.X + column * cellWidth, clientRectangle.Y + row * cellHeight, cellWidth, cellHeight);
			int id = column * rows + row;
			if (id >= items.Count)
			{
				return false;
			}
			legendIndex = items[id];
			return true;
		}

		/// <summary>
		/// Toggles expansion of the item whose Index matches, if there is one.
		/// </summary>
		internal void SelectItem(int index)
		{
			ILegendItem item = GetItem( index );

			if (item != null)
			{
				ToggleExpanded(item);
			}
		}

		/// <summary>
		/// Only items whose attributes report children change; the toggle asks for a full layout
		/// recalculation because box widths depend on expanded state.
		/// </summary>
		private void ToggleExpanded(ILegendItem item)
		{
			LegendItemAttributes attrib = itemAttributes.FindAttributes((ILegendBoxItemCollection)item.Collection, item.Index);

			if (attrib != null && attrib.HasChildren)
			{
				attrib.Expanded = !attrib.Expanded;
				Repaint(Internal.RepaintFlags.RecalcLayoutFull);
			}
		}

		/// <summary>
		/// Fits itemCount boxes into rectSize. Vertical docks fill the rows that fit and add
		/// columns; other docks fill the columns that fit and add rows. When the other dimension
		/// overflows it is capped, otherwise it is tightened. Example: 7 items on a horizontal dock
		/// where 3 boxes fit across and 2 down give rows 3 &gt; 2, so columns is 3; calcOnly then
		/// cuts rows to 2.
		/// </summary>
		private void CalcLayout( DockArea dock, ref Size rectSize, out int rows, out int cols, bool calcOnly )
		{
			if (itemCount == 0)
			{
				rows = cols = 0;
				return;
			}

			int availHeight;
			// Without HidePartial one extra line gap is allowed, because the last row needs none;
			// with it, the height gains marginY and loses ExternalGap.
			if ( ( style & LegendBoxStyles.HidePartial ) == 0 )
			{
				availHeight = rectSize.Height + boxLineGap;
			}
			else
			{
				availHeight = rectSize.Height + marginY - ExternalGap;
			}

			int fitColumns = Math.Min( itemCount, rectSize.Width / boxWidth );
			int fitRows = Math.Min( itemCount, availHeight / boxHeight );

			if ( Adornments.Internal.AdornmentUtils.IsVertical( dock ) )
			{
				if (fitRows == 0)
				{
					rows = cols = 0;
					return;
				}

				cols = ( itemCount + fitRows - 1 ) / fitRows;
				if (cols == 0)
				{
					rows = 0;
					return;
				}

				if (cols > fitColumns)
					rows = Math.Min( itemCount, fitRows );
				else
					rows = ( itemCount + cols - 1 ) / cols;
			}
			else
			{
				// Horizontal docks always get at least one column.
				if (fitColumns == 0)
					fitColumns = 1;

				rows = ( itemCount + fitColumns - 1 ) / fitColumns;
				if (rows == 0)
				{
					cols = 0;
					return;
				}

				if (rows > fitRows)
					cols = Math.Min( itemCount, fitColumns );
				else
					cols = ( itemCount + rows - 1 ) / rows;
			}

			if (calcOnly)
			{
				rows = Math.Min( rows, fitRows );
				cols = Math.Min( cols, fitColumns );
			}

			// When no column fits, one column is still kept if word breaking is on or partial
			// items are not hidden.
			if (cols == 0 && ( ( style & LegendBoxStyles.Wordbreak ) != 0 || ( style & LegendBoxStyles.HidePartial ) == 0 ))
			{
				cols = 1;
			}
		}

		/// <summary>
		/// Cells start at box size and are stretched to share r evenly: height on horizontal docks,
		/// width on vertical docks, and both for the default (zero) ContentLayout value. Example: r
		/// width 300 with 2 columns and box width 100 gives 150. rows and columns must be nonzero,
		/// which GetItemFromLocation checks first.
		/// </summary>
		private void CalcCellSize( Rectangle r, out int width, out int height )
		{
			height = boxHeight;
			if ( Adornments.Internal.AdornmentUtils.IsHorizontal( this.Dock ) || contentLayout == default(ContentLayout) )
			{
				height = Math.Max( height, r.Height / this.rows );
			}

			width = boxWidth;
			if ( Adornments.Internal.AdornmentUtils.IsVertical( this.Dock ) || contentLayout == default(ContentLayout) )
			{
				width = Math.Max( width, r.Width / this.columns );
			}
		}

		protected override DockBorder DefaultDockBorder
		{
			get { return (DockBorder)0; }
		}

		protected override DockArea DefaultDock
		{
			get { return (DockArea)2; }
		}

		protected override bool DefaultVisible
		{
			get { return true; }
		}

		protected override int DefaultZOrder
		{
			get { return 30; }
		}

		public override string ToString()
		{
			return "Legend Box";
		}

		[NotifyParentProperty(true)]
		public Color TextColor
		{
			get
			{
				// The stored colour is resolved through AmbientUtils against the LegendText
				// element colour.
				return AmbientUtils.GetColor( pmLegend, ambient, textColor, LegendIndexConstants.Index3, ElementColor.LegendText );
			}
			set
			{
				textColor = pmLegend.Set( value, LegendIndexConstants.Index3 );
				Repaint();
			}
		}

		[Browsable(false)]
		public Font Font
		{
			get
			{
				return AmbientUtils.GetFont( pmLegend, ambient, font, LegendIndexConstants.Index0 );
			}
			set
			{
				// Setting the font recalculates the frame layout rather than just repainting,
				// because box sizes depend on it.
				font = pmLegend.Set( value, LegendIndexConstants.Index0 );
				RecalcFrameLayout(true);
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DefaultValue(LegendBoxStyles.ShowMenu)]
		public LegendBoxStyles Style
		{
			get
			{
				return style;
			}
			set
			{
				style = pmLegend.Set( value, LegendIndexConstants.Index2 );
				Repaint();
			}
		}

		[LocalizedDescription("LegendBox.ContentLayout")]
		[NotifyParentProperty(true)]
		[DefaultValue(ContentLayout.Near)]
		public ContentLayout ContentLayout
		{
			get
			{
				return contentLayout;
			}
			set
			{
				// Keeps Compact in step with the layout and forces a remeasure, because cell sizes
				// depend on it.
				contentLayout = pmLegend.Set( value, LegendIndexConstants.Index1 );
				Compact = (contentLayout != ContentLayout.Spread);
				stateFlags |= LegendStateFlags.NeedsMeasure;
				Repaint();
			}
		}

		[LocalizedDescription("LegendBox.PlotAreaOnly")]
		[DefaultValue(true)]
		[NotifyParentProperty(true)]
		public new bool PlotAreaOnly
		{
			get 
			{ 
				return base.PlotAreaOnly; 
			}
			set 
			{ 
				base.PlotAreaOnly = pmLegend.Set( value, LegendIndexConstants.Index9 ); 
			}
		}

		[Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), DefaultValue(boxmargin)]
		public int MarginX
		{
			get { return marginX; }
			set
			{
				marginX = pmLegend.Set( value, LegendIndexConstants.Index5 );
				RecalcFrameLayout(true);
			}
		}

		[Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), DefaultValue(margin)]
		public int MarginY
		{
			get { return marginY; }
			set
			{
				marginY = pmLegend.Set( value, LegendIndexConstants.Index6 );
				RecalcFrameLayout(true);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public HighlightLegendAttributes Highlight
		{
			get { return highlight; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Collection<CustomLegendItem> CustomItems
		{
			// Created bound to the current ambient on first access, after which
			// ShouldSerializeCustomItems returns true.
			get
			{
				if (customItems == null)
				{
					customItems = new CustomLegendItemCollection(ambient);
				}

				return customItems;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public LegendItemAttributesCollection ItemAttributes
		{
			get
			{
				// Created on first access; once it exists, GetEnumeratedLegendBoxItems filters and
				// orders by it and OnMouseUp can toggle items.
				if (itemAttributes == null)
				{
					itemAttributes = new LegendItemAttributesCollection(ambient);
				}

				return itemAttributes;
			}
		}

		[NotifyParentProperty(true)]
		[LocalizedDescription("LegendBox.Titles")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("DravoTec.Designer.CfxCollectionEditor,DravoTec.Designer.8, Version=8.0.5693.19342, Culture=neutral, PublicKeyToken=a1878e2052c08dce", typeof(UITypeEditor))]
		[TypeConverter(typeof(CollectionTypeConverter))]
		public new Collection<TitleDockable> Titles
		{
			get
			{
				return base.Titles;
			}
		}

		[LocalizedDescription("LegendBox.LineSpacing")]
		[NotifyParentProperty(true)]
		[DefaultValue(2.0)]
		public double LineSpacing
		{
			get
			{
				return lineSpacing;
			}
			set
			{
				// Values below 1 are raised to 1, so boxLineGap is never negative.
				lineSpacing = pmLegend.Set( Math.Max( value, 1d ), LegendIndexConstants.Index10 );
				RecalcFrameLayout(true);
			}
		}

		public void SizeToFit()
		{
			// Asks the ambient to invalidate and recalculate the layout.
			ambient.Repaint(Internal.RepaintFlags.Invalidate | Internal.RepaintFlags.RecalcLayout);
		}

		internal bool ShouldSerializeCustomItems()
		{
			return customItems != null;
		}

		int[] IAxisDataContext.a()
		{
			// Returns the legend command ID, adding the pivot command ID when the chart has a data
			// analysis transformer and pivoting is visible.
			Chart chart = (Chart)ambient;
			if ( chart.DataSourceSettings.HasDataAnalysisTransformer && chart.PivotingCommandVisible )
			{
				return new int[]{ legendBoxCommandId, pivotCommandId };
			}

			return new int[]{ legendBoxCommandId };
		}

		DataField IAxisDataContext.b()
		{
			return null;
		}

		Rectangle IAxisDataContext.c()
		{
			// Bounds of the last hit item, or the whole client area when nothing was hit.
			if ( hitInfo != null )
			{
				return hitInfo.Bounds;
			}
			return clientRectangle;
		}

		bool IAxisDataContext.d()
		{
			return false;
		}

		AxisDirection IAxisDataContext.e()
		{
			// Maps the dock area value to an AxisDirection member; values not listed fall through
			// to e.
			switch ( Dock )
			{
				case (DockArea)0:
					return AxisDirection.Horizontal3;
				case (DockArea)1:
					return AxisDirection.b;
				case (DockArea)2:
					return AxisDirection.Horizontal2;
				case (DockArea)3:
					return AxisDirection.Vertical2;
				default:
					return AxisDirection.e;
			}
		}

		void IAxisDataContext.a( DataField field, IDataAnalysisTransformer transformer )
		{
		}

		void IAxisDataContext.a(ICollection toolbar, FieldChooserForm fieldChooser)
		{
			// For the pivot command in the field chooser's toolbar, sets its visibility from the
			// chart's pivoting setting and selects the first pivot field when any exist.
			IDataAnalysisTransformer transformer = fieldChooser.GetAnalysisTransformer();
			bool arePivotFieldsPresent = transformer != null && transformer.Pivoting.Count > 0;

			foreach ( object tool in fieldChooser.GetToolBar().Items )
			{
				ICommand command = ((ToolBarItem)tool).Command;
				if ( command.ID != pivotCommandId )
					continue;

				command.Visible = ((Chart)ambient).PivotingCommandVisible;
				if ( arePivotFieldsPresent )
				{
					fieldChooser.SetSelectedField( transformer.Pivoting[ 0 ] );
				}
			}
		}

		ICommandContext IAxisDataContext.a(System.Drawing.Point location)
		{
			((IHitTest)this).HitTest(location);
			return this;
		}

		/// <summary>
		/// Slot numbers into pmLegend, in the same order as shouldPersist.
		/// </summary>
		private static class LegendIndexConstants
		{
			public const int Index0 = 0;
			public const int Index1 = 1;
			public const int Index2 = 2;
			public const int Index3 = 3;
			public const int Index4 = 4;
			public const int Index5 = 5;
			public const int Index6 = 6;
			public const int HitTestResult = 7;
			public const int Index8 = 8;
			public const int Index9 = 9;
			public const int Index10 = 10;
		}
	}
}
