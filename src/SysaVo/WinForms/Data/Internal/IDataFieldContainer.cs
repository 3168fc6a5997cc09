using System.ComponentModel;

namespace SysaVo.WinForms.Data.Internal
{
	// An owner of data fields (the chart, its DataSourceSettings, an analysis view).
	public interface IDataFieldContainer
	{
		DataFieldCollection DataFields { get; }
		void InvalidateData(ListChangedEventArgs e);
	}
}
