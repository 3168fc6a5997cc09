global using ICommandProvider = DravoTec.WinForms.DataGrid.ICommandProvider;

namespace DravoTec.WinForms
{
	public sealed partial class DataGrid
	{
		// Marks the grid as a bar that contributes commands to the chart's menus.
		internal interface ICommandProvider
		{
		}
	}
}
