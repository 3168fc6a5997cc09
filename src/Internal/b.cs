namespace DravoTec.WinForms.Internal
{
	// A set of axes scrolled together by the keyboard (obfuscated name): the X axes, or the Y axes of a pane.
	internal interface b
	{
		// Scrolls every axis of the set to the position, a fraction of the scroll range.
		void a(double position);
	}
}
