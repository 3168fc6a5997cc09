using DravoTec.WinForms.Internal;

namespace SysaVo.WinForms.Internal
{
	// A provider that chooses the role of its columns itself.
	public interface DataProviderBase
	{
		void GetUsages(DataFieldMappingCollection usageMappings);
	}
}
