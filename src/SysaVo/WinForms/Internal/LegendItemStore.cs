namespace SysaVo.WinForms.Internal
{
	// The collection that lists a legend item (an axis section, a conditional attribute, a custom item): the item
	// tells it when its text changes, so the collection drops the text extents it measured.
	internal interface LegendItemStore
	{
		void SetText(int index, string text);
	}
}
