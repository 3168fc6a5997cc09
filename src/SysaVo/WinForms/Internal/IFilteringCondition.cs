using SysaVo.WinForms.Data;

namespace SysaVo.WinForms.Internal
{
	// Tells whether an item (a row, or a group of rows) passes a filter.
	public interface IFilteringCondition
	{
		bool Evaluate(object item, DataFieldCollection fields);
	}
}
