using System.Collections;
using SysaVo.WinForms.Internal;

namespace SysaVo.WinForms.Data
{
	// What the analysis layer does to the bound rows before they become chart data:
	// filter the items, group them into points, pivot them into series, filter and sort the groups.
	public interface IDataAnalysisTransformer
	{
		DataFieldCollection Grouping { get; }
		DataFieldCollection Pivoting { get; }
		DataFieldCollection Sorting { get; }
		IFilteringCondition ItemsFilter { get; set; }
		IFilteringCondition GroupsFilter { get; set; }
		IFilteringCondition ThresholdGroupFilter { get; set; }
		IComparer SortingExpression { get; set; }
		bool EnableUI { get; set; }
	}
}
