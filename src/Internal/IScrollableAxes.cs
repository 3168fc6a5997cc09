namespace DravoTec.WinForms.Internal
{
	// A set of axes scrolled together by the keyboard: the X axes, or the Y axes of a pane.
	internal interface IScrollableAxes
	{
		// Scrolls every axis of the set to the position, a fraction of the scroll range.
		void ScrollTo(double position);
	}
}
