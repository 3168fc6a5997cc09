namespace DravoTec.WinForms.Internal
{
	// How an element is painted while something is highlighted.
	public enum HighlightState
	{
		Normal = 0,
		Highlighted = 1,
		Dimmed = 2,
		Always = 3,
		Never = 4,
	}

	// What a data grid cell under the mouse highlights.
	public enum DataGridHighlightStyle
	{
		None = 0,
		Auto = 1,
		Marker = 2,
		Series = 3,
	}
}
