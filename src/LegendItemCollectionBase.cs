/*
 * Adapts a label-aware collection of attributed items to the legend interfaces. Legend visibility
 * follows the item count, and text measurement reuses the label collection's extent. Highlighting
 * resolves through the indexed item's attributes.
 */
using System.Collections.Generic;
using System.Drawing;
namespace DravoTec.WinForms
{
	abstract class LegendItemCollectionBase<T> : LabelAwareCollection<T>, Internal.ILegendItemCollection, ILegendBoxItemCollection, Internal.IRequiresAmbient, SysaVo.WinForms.Internal.IPropertyManagerContainer
		where T : Internal.ILegendItemWithAttributes
	{
		protected LegendItemCollectionBase(Internal.IAmbient ambient, Internal.RepaintFlags flags)
			: base(ambient, true, flags)
		{
		}
		void Internal.IRequiresAmbient.SetAmbient(Internal.IAmbient ambient)
		{
			base.SetAmbient(ambient);
		}
		bool Internal.ILegendItemCollection.ShowInLegend
		{
			get
			{
				// An empty collection stays out of the legend, and one item is enough to show it.
				return base.Count != 0;
			}
		}
		Size Internal.ILegendItemCollection.GetTextExtent(SysaVo.WinForms.Internal.IGraphicsEx graphics, Font font, out bool overflow, out Size extraSize)
		{
			// No extra size is reserved, and overflow comes straight from the label measurement.
			extraSize = Size.Empty;
			return ((Internal.ILabelCollection)this).GetTextExtent(graphics, font, false, out overflow);
		}
		bool Internal.ILegendItemCollection.GetHighlightArgs(Chart chart, int index, Internal.Highlight.HighlightEventArgs args)
		{
			// The index must fall within Items, since it is used directly.
			args.Resolver = new Internal.Highlight.PointAttributesResolver(chart, base.Items[index].Attributes);
			return true;
		}
		bool Internal.ILegendItemCollection.HasKeyLegends
		{
			get
			{
				return false;
			}
		}
		IEnumerable<Internal.ILegendItem> Internal.ILegendItemCollection.GetItems(bool option, bool requireLegendText, bool extended)
		{
			// When requireLegendText is false, the predicate keeps every item. Otherwise it drops
			// items whose LegendText is null or empty.
			return AlphaColors.FilterItems<Internal.ILegendItem, T>(base.Items, option, (item) => !requireLegendText || !string.IsNullOrEmpty(item.LegendText));
		}
	}
}
