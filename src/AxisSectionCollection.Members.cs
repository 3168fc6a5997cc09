namespace DravoTec.WinForms
{
	// The short names the axis painter calls the section walk by.
	internal partial class AxisSectionCollection
	{
	}
}
