namespace DravoTec.WinForms
{
	// how the content of a docked bar is placed along its side
	public enum ContentLayout
	{
		Spread = 0,
		Near = 1,
		Center = 2,
		Far = 3
	}
}
