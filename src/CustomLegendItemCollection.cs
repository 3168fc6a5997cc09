/*
 * Keeps each custom legend item tied to this collection and routes its text changes to UpdateText.
 * The base receives repaint flags for the legend box, the layout and invalidation.
 */
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// LegendBox.CustomItems: the items the user adds to the legend box, listed after the chart's own.
	internal sealed class CustomLegendItemCollection : LegendItemCollectionBase<CustomLegendItem>, LegendItemStore
	{
		internal CustomLegendItemCollection(IAmbient ambient)
			: base(ambient, RepaintFlags.LegendBox | RepaintFlags.RecalcLayout | RepaintFlags.Invalidate)
		{
		}

		protected override void PrepareItemBeforeAdding(CustomLegendItem item, int index)
		{
			base.PrepareItemBeforeAdding(item, index);
			if (item != null)
				((ILegendCollectionOwner)item).SetLegendCollection(this);
		}

		protected override void InsertItem(int index, CustomLegendItem item)
		{
			// The ambient reloads the legend box only before the first item goes in. Later
			// insertions skip this.
			if (this.Count == 0 && this.Ambient != null)
				this.Ambient.ReloadLegendBox();
			base.InsertItem(index, item);
		}

		void LegendItemStore.SetText(int index, string text)
		{
			this.UpdateText(index, text);
		}

		public override string ToString()
		{
			return "Custom Items";
		}
	}
}
