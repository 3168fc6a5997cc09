namespace DravoTec.WinForms
{
	// The toolbar that holds ToolBarItems.
	internal interface IToolBarItemHost
	{
		// The toolbar that lays out the items (the toolbar itself, or the one it is docked into).
		IToolBarItemHost GetLayoutToolBar();

		// Lays the items out again after their commands changed.
		void UpdateItemLayout();
	}
}
