namespace DravoTec.WinForms
{
	// The toolbar that holds ToolBarItems (obfuscated name).
	internal interface j
	{
		// The toolbar that lays out the items (the toolbar itself, or the one it is docked into).
		j e();

		// Lays the items out again after their commands changed.
		void c();
	}
}
