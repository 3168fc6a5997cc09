using DravoTec.WinForms.Internal.Highlight;

namespace DravoTec.WinForms.Internal
{
	// A listener of the chart's highlight changes (obfuscated name).
	public interface t
	{
		void a(object sender, HighlightEventArgs e);
	}
}
