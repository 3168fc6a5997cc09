/*
 * Serves the conditional attributes as legend items. Each item is handed this collection when it
 * is added, and any text change repaints the legend. The item list can skip empty texts, and the
 * text extent is the widest and tallest of all non-empty texts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The conditions with a text are listed in the legend box; each one tells the collection when its text changes.
	internal sealed partial class ConditionalAttributesCollection : LegendItemStore
	{
		protected override void PrepareItemBeforeAdding(ConditionalAttributes item, int index)
		{
			base.PrepareItemBeforeAdding(item, index);
			// Null items are added without being tied to the collection.
			if (item != null)
				((ILegendCollectionOwner)item).SetLegendCollection(this);
		}

		void LegendItemStore.SetText(int index, string text)
		{
			// Index and text are not used: any change repaints the whole legend.
			RepaintLegend();
		}

		bool ILegendItemCollection.HasKeyLegends
		{
			get { return false; }
		}

		IEnumerable<ILegendItem> ILegendItemCollection.GetItems(bool reverse, bool textOnly, bool includeHidden)
		{
			// With textOnly, conditions whose legend text is null or empty are left out.
			return AlphaColors.FilterItems<ILegendItem, ConditionalAttributes>(Items, reverse, item => !textOnly || !string.IsNullOrEmpty(((ILegendItem)item).LegendText));
		}

		Size ILegendItemCollection.GetTextExtent(IGraphicsEx gx, Font font, out bool fixedWidth, out Size keySize)
		{
			// Conditions report no key size and no fixed width, so only the measured texts decide
			// the extent.
			fixedWidth = false;
			keySize = Size.Empty;
			Size extent = Size.Empty;
			foreach (ConditionalAttributes item in this)
			{
				string text = ((ILegendItem)item).LegendText;
				if (string.IsNullOrEmpty(text))
					continue;
				// Newlines become spaces so a text is measured on one line, and Ceiling rounds up.
				// Example: widths 40.2 and 55.7 give an extent width of 56.
				Size size = Size.Ceiling(gx.MeasureString(text.Replace('\n', ' '), font, 0, false));
				extent.Width = Math.Max(extent.Width, size.Width);
				extent.Height = Math.Max(extent.Height, size.Height);
			}
			return extent;
		}

		bool ILegendItemCollection.GetHighlightArgs(Chart chart, int index, HighlightEventArgs args)
		{
			// The resolver is built from the chart and the condition at that index, and the call
			// always reports success.
			args.Resolver = new PointAttributesResolver(chart, this[index]);
			return true;
		}
	}
}
