/*
 * Holds a chart's panes and runs their layout, painting and hit testing. The list protects its
 * first pane: removing index 0 is ignored, clearing puts that pane back, and inserting a pane
 * whose Index is 0 into a non-empty list replaces position 0. Resize first measures the visible
 * panes, then hands each one the height left over, weighted by Proportion, before every pane
 * resizes itself. Paint and HitTest walk the panes through an iterator that gives each pane the
 * caller's original margins and merges what the panes produce.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using DravoTec.WinForms;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Internal;
using AdornmentsInternal = DravoTec.WinForms.Adornments.Internal;
using SDI = SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	/// <summary>
	/// Collection of Pane.
	/// </summary>
	internal sealed class PaneCollection: 
		RequiresAmbientCollection<Pane>, 
		SysaVo.WinForms.Internal.IListPersist, 
		ICollectionEditable {
		//---------------------------------------------------------------------
		internal PaneCollection(IAmbient ambient, bool addMainPane): 
			base(ambient, true, RepaintFlags.LeftMargin | RepaintFlags.TopMargin|
			RepaintFlags.RightMargin | RepaintFlags.BottomMargin |
			RepaintFlags.Invalidate | RepaintFlags.RecalcLayout)
			{
				// When false the list starts empty, and ClearItems reads this[0], so it needs at
				// least one pane.
				if (addMainPane)
					Add(new Pane(Ambient));
			}
		//---------------------------------------------------------------------
		internal PaneCollection(IAmbient ambient): this(ambient,true){}
		//---------------------------------------------------------------------
		int SysaVo.WinForms.Internal.IListPersist.GetIndexes(out string[] indexesNames) {
			// Items are keyed by one index named "index", and the return value is that key count.
			indexesNames = new string[] {"index"};
			return 1;
			}
		//--------------------------------------------------------------------
		void SysaVo.WinForms.Internal.IListPersist.SetItem(int[] index, object item) {
			// An index past the end appends instead of placing the item there, so index 5 on a
			// two-pane list lands at position 2.
			if (index[0]<Count)
				this[index[0]] = (Pane)item;
			else
				Add((Pane)item);
			}
		//--------------------------------------------------------------------
		void SysaVo.WinForms.Internal.IListPersist.EnumeratedItemToIndex(object enumeratedItem, out int[] index, out object item) {
			index = new int[1];
			item = enumeratedItem;
			// A null item keeps index 0.
			if (enumeratedItem != null)
				index[0] = ((Pane)enumeratedItem).Index;
		}
		//---------------------------------------------------------------------
		object SysaVo.WinForms.Internal.IListPersist.ItemFromIndex(int[] index) {
			int i = index[0];
			// Missing panes are created until i is in range, so i = 3 with Count 1 adds three
			// panes.
			while (i >= Count) {
				Add(new Pane());
				}
			return this[i];
			}
		//---------------------------------------------------------------------
		void ICollectionEditable.EndEdit() {
			// verify series are valid
			foreach (SeriesAttributes series in ((Chart)Ambient).Series) {
				// Series pointing at a pane no longer in the list are detached.
				if (IndexOf(series.Pane) == -1)
					series.Pane = null;
				}
			}
		//---------------------------------------------------------------------
		internal void AdjustMargins(ScaleInfoBase scaleInfo, SysaVo.WinForms.Internal.IGraphicsEx gx,
			RepaintFlags affectedMargins, ref Rectangle r) {
			Rectangle thisR = r;
			foreach (Pane pane in this) {
				Rectangle paneR = r;
				pane.AdjustMargins(scaleInfo, gx, affectedMargins, ref paneR);
				// Every pane starts from the same r, and each field keeps its largest value on its
				// own. For example, X 10 with Width 200 and X 20 with Width 190 give X 20 and
				// Width 200.
				thisR.X = Math.Max(thisR.X, paneR.X);
				thisR.Y = Math.Max(thisR.Y, paneR.Y);
				thisR.Width = Math.Max(thisR.Width, paneR.Width);
				thisR.Height = Math.Max(thisR.Height, paneR.Height);
				}
			r = thisR;
			}
		//---------------------------------------------------------------------
		internal void Resize(ScaleInfoBase scaleInfo, SysaVo.WinForms.Internal.IGraphicsEx gx, int width, int height, bool resetMargins) {
			int nextY = 0;
			int nextMaxY = 0;
			double proportions = 0;
			bool firstPane = true;
			// The first pass totals the measured sizes and proportions of visible panes only.
			// firstPane tells MeasureSize which visible pane comes first.
			foreach (Pane pane in this) {
				if (pane.Visible) {
					pane.UpdateTitleDock(scaleInfo);
					nextMaxY += pane.MeasureSize(gx, firstPane);
					proportions += pane.Proportion;
					firstPane = false;
					}
				}
			// For example, height 400 with 100 measured leaves restH 300 to share by proportion.
			int restH = height-nextMaxY;
			if (height > 0) {
				double restP = proportions;
				foreach (Pane pane in this) {
					if (pane.Visible) {
						// restP is the proportion not yet handed out, and it shrinks after each
						// visible pane.
						pane.UpdateOffsets(restH, restP, proportions, ref nextY, ref nextMaxY);
						restP -= pane.Proportion;
						}
					}
				}
			else {
				// With no height, every pane resets its offsets, hidden ones included.
				foreach (Pane pane in this) {
					pane.ResetOffsets();
					}
				}
			// All panes resize, visible or not.
			foreach (Pane pane in this) {
				pane.Resize(scaleInfo, gx, width, height, resetMargins);
				}
			}
		//---------------------------------------------------------------------
		internal AxisPartFlags Paint(ChartPainter pms, Rectangle[] margins, AxisPartFlags axisPaint) {
			AxisPartFlags pap = AxisPartFlags.None;
			foreach (Pane pane in EnumeratePanesForPainting(margins)) {
				// Push and pop bracket each pane, so its graphics state does not leak into the
				// next pane.
				pms.PushGraphics(pane);
				pap |= pane.Paint(pms, margins, axisPaint);
				pms.PopGraphics();
				}
			return pap;
			}
		//---------------------------------------------------------------------
		internal void PaintBackground(ChartPainter pms, AdornmentsInternal.IAdornment adornmentInside, bool paintAxis) {
			foreach (Pane pane in this) {
				pms.PushGraphics(pane);
				pane.PaintPane(pms, adornmentInside, paintAxis);
				pms.PopGraphics();
				}
			}
		//---------------------------------------------------------------------
		internal IHitTestElement HitTest(ChartPainter pms, Rectangle[] margins, int x, int y, bool frontOnly) {
			IHitTestElement result = null;
			foreach (Pane pane in EnumeratePanesForPainting(margins)) {
				// The first pane in list order with a hit wins. Returning here stops the iterator,
				// so the margin merge and final copy-back after its loop do not run.
				result = pane.HitTest(pms, margins, x, y, frontOnly);
				if (result != null)
					return result;
				}
			return null;
			}
		//---------------------------------------------------------------------
		private IEnumerable<Pane> EnumeratePanesForPainting(Rectangle[] margins) {
			// savedMargins keeps the caller's values and workingMargins collects the result across
			// panes.
			Rectangle[] savedMargins = new Rectangle[margins.Length];
			Rectangle[] workingMargins = new Rectangle[margins.Length];
			margins.CopyTo(savedMargins, 0);
			margins.CopyTo(workingMargins, 0);
			foreach(Pane pane in this) {
				// Each pane starts from the original margins, not from what the previous pane
				// left.
				savedMargins.CopyTo(margins, 0);
				yield return pane;
				// This merges the margins the pane just produced with workingMargins.
				RectangleLayout.CopyLargerRectangles(workingMargins, margins);
				}
			// After the last pane, the caller sees the merged margins.
			workingMargins.CopyTo(margins, 0);
			}
		//---------------------------------------------------------------------
		public override string ToString() {
			return "Panes";
			}
		//---------------------------------------------------------------------
		protected override void InsertItem(int index, Pane item) {
			// A pane reporting Index 0 replaces the first pane instead of being inserted.
			if (item != null && item.Index == 0 && Count != 0)
				base.SetItem(0, item);
			else
				base.InsertItem(index, item);
		}
		//---------------------------------------------------------------------
		protected override void RemoveItem(int index) {
			// Removing index 0 is silently ignored.
			if (index != 0)
				base.RemoveItem(index);
		}
		//---------------------------------------------------------------------
		protected override void ClearItems() {
			// The first pane survives Clear by being re-added after the base clear.
			Pane pane0 = this[0];
			base.ClearItems();
			Add(pane0);
			}
		//---------------------------------------------------------------------
		internal PaneReorderInfo HitTestForResize(int x, int y) {
			// Only points inside the plot area can land on a resize boundary.
			if (!Ambient.ScaleInfo.m_plotAreaBounds.Contains(x, y)) {
				return null;
				}
			bool horizontalChart = Ambient.ScaleInfo.m_horizontalChart;
			Pane previousPane = null;
			foreach (Pane pane in this) {
				Rectangle r = pane.BoundingRectangle;
				// A point inside a pane is not between panes.
				if (r.Contains(x, y))
					return null;
				if (previousPane != null) {
					if (horizontalChart) {
						// In a horizontal chart the point must lie in this pane's vertical span,
						// past its left edge but outside the pane.
						if (r.X < x && y > r.Y && y < r.Bottom)
							return new PaneReorderInfo(previousPane, pane, horizontalChart);
						}
					else {
						// In a vertical chart the point must lie above this pane's top and within
						// its horizontal span.
						if (r.Y > y && x > r.X && x < r.Right)
							return new PaneReorderInfo(previousPane, pane, horizontalChart);
						}
					}
				previousPane = pane;
				}
			return null;
			}
		//---------------------------------------------------------------------
		internal Pane HitTest(int x, int y) {
			Rectangle r;
			Pane resultPane = null;
			foreach (Pane pane in this) {
				// The first pane whose bounds contain the point is returned, or null if none does.
				r  = pane.BoundingRectangle;
				if (r.Contains(x, y)) {
					resultPane = pane;
					break;
					}
				}
			return resultPane;
		}
	}
}
