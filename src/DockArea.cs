namespace DravoTec.WinForms
{
	// the side of the chart a bar is docked to
	public enum DockArea
	{
		Left = 0,
		Top = 1,
		Right = 2,
		Bottom = 3
	}
}
