using System.Collections;

namespace SysaVo.WinForms.Internal
{
	// A source of rows: its items are enumerated, their columns are the item properties.
	public interface IDataProvider : IEnumerable
	{
		ItemProperties GetItemProperties();
	}
}
