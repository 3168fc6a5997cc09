namespace DravoTec.WinForms
{
	// Which kind of chart element lies under a pixel (HitTestEventArgs.HitType, GetTipEventArgs.HitType).
	// The values stay below GalleryAttrFlag.XData: the tooltip format request adds those flags to them.
	public enum HitType
	{
		Background = 0,
		Point = 1,
		Between = 2,
		// A hit between two points is also called a hit on the marker line.
		Marker = Between,
		InsideArea = 4,
		Axis = 5,
		AxisSection = 6,
		Scroll = 7,
		LegendBox = 8,
		DataGrid = 9,
		Other = 10
	}
}
