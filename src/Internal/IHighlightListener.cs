using DravoTec.WinForms.Internal.Highlight;

namespace DravoTec.WinForms.Internal
{
	// A listener of the chart's highlight changes.
	public interface IHighlightListener
	{
		/// <summary>
		/// Target.Highlighted calls this first, and a bar that implements it is not also asked as a
		/// data binder.
		/// </summary>
		void OnHighlighted(object sender, HighlightEventArgs e);
	}
}
