global using IDataBinder = DravoTec.WinForms.DataGrid.IDataBinder;

using DravoTec.WinForms.Internal.Highlight;

namespace DravoTec.WinForms
{
	public sealed partial class DataGrid
	{
		// A view bound to the chart data that follows the chart's highlight (the grid highlights the
		// row and column of the highlighted series or point).
		internal interface IDataBinder
		{
			/// <summary>
			/// Receives each highlight change; target and e come from the highlight event.
			/// </summary>
			void Highlight(object target, HighlightEventArgs e);
		}
	}
}
