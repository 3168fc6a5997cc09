namespace SysaVo.WinForms.Internal
{
	// A list persisted by index: each item is written with its index and put back at it.
	public interface IListPersist
	{
		int GetIndexes(out string[] indexesNames);
		void EnumeratedItemToIndex(object enumeratedItem, out int[] index, out object item);
		object ItemFromIndex(int[] index);
		void SetItem(int[] index, object item);
	}
}
