/*
 * An ordered collection of chart titles that passes its frame ambient to every item and runs
 * layout, painting and hit testing over the items in collection order. Items already in the
 * collection get a new frame ambient when SetAmbient is called. Items added later get it before
 * the base class prepares them. Layout lets each title take its margin from shared bounds and sums
 * the space used. Hit testing repaints titles through the painter until the painter reports a hit.
 */
using System;
using System.Drawing;
using DravoTec.WinForms.Compatibility;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	internal sealed partial class TitleCollection : RequiresAmbientCollection<TitleDockable>,
																					IRequiresFrameAmbient
	{
		private IFrameAmbient frameAmbient;

		public TitleCollection()
				: this(null)
		{
		}

		public TitleCollection(IAmbient ambient)
				: base(ambient, true, RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin | RepaintFlags.BottomMargin | RepaintFlags.Invalidate | RepaintFlags.LegendBox)
		{
		}

		void IRequiresFrameAmbient.SetAmbient(IFrameAmbient ambient)
		{
			frameAmbient = ambient;

			// Items already present are updated so none keeps the old frame ambient.
			foreach (TitleDockable td in this)
				AmbientUtils.SetFrameAmbient(td, ambient);
		}

		protected override void SetAmbient(IAmbient ambient)
		{
			// The base ambient is also kept as the frame ambient handed to titles added later.
			base.SetAmbient(ambient);

			frameAmbient = ambient;
		}

		protected override void PrepareItemBeforeAdding(TitleDockable item, int index)
		{
			// If no frame ambient is set yet, the item gets one later through SetAmbient.
			if (frameAmbient != null)
				AmbientUtils.SetFrameAmbient(item, frameAmbient);

			base.PrepareItemBeforeAdding(item, index);
		}

		internal void PaintTitles(ChartPainter painter, Rectangle[] rects)
		{
			if (Count == 0)
				return;

			foreach (TitleDockable td in this)
			{
				// Each title starts from empty bounds, so one title's result never carries into
				// the next.
				Rectangle bounds = Rectangle.Empty;
				td.Paint(painter, rects, ref bounds, false, HighlightState.Normal);
			}
		}

		internal int LayoutTitles(IGraphicsEx graphics, RepaintFlags flags, ref Rectangle bounds)
		{
			int total = 0;

			foreach (TitleDockable td in this)
				td.AdjustMargins(graphics, flags, ref bounds, ref total);

			return total;
		}

		internal TitleDockable FindDocked(DockArea dock, TitleOptions options)
		{
			TitleDockable rv = null;

			foreach (TitleDockable td in this)
			{
				// Options is a flag mask: any shared bit matches, and the first match in
				// collection order wins; the result is null when no title matches.
				if ((td.Dock == dock) && ((td.Flags & options) != 0))
				{
					rv = td;
					break;
				}
			}

			return rv;
		}

		internal IHitTestElement HitTest(ChartPainter painter, Rectangle[] rects)
		{
			IHitTestElement rv = null;

			foreach (TitleDockable td in this)
			{
				// Stops painting at the first title that gives a hit; the result is whatever
				// element the painter recorded, which may be null.
				if (!painter.HitTestCheck())
				{
					Rectangle bounds = Rectangle.Empty;
					td.Paint(painter, rects, ref bounds, false, HighlightState.Normal);
				}
				else
					break;
			}

			rv = painter.HitTestElement;

			return rv;
		}

		public override string ToString()
		{
			return "Titles";
		}
	}
}
