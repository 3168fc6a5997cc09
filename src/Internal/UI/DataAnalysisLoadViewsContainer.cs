/*
 * A menu container that hosts the form for loading data analysis views.
 */
using SysaVo.WinForms.Data.Internal;

namespace DravoTec.WinForms.Internal.UI
{
	using UIStrings = DravoTec.WinForms.Resources.UIStrings;

	internal sealed class DataAnalysisLoadViewsContainer : MenuContainer<DataAnalysisLoadViewForm>
	{
		public DataAnalysisLoadViewsContainer()
		{
		}
	}
}
