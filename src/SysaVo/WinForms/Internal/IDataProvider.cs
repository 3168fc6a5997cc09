using System.Collections;
using DravoTec.WinForms.Internal;

namespace SysaVo.WinForms.Internal
{
	// A source of rows: its items are enumerated, their columns are the item properties.
	public interface IDataProvider : IEnumerable
	{
		ItemProperties GetItemProperties();
	}

	// A provider whose rows can be read by position.
	public interface IRandomAccessDataProvider : IIndexableEnumerable
	{
	}

	// A provider that chooses the role of its columns itself.
	public interface DataProviderBase
	{
		void GetUsages(DataFieldMappingCollection usageMappings);
	}
}
