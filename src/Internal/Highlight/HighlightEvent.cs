/*
 * Kinds of highlight event: a URL or its URL status.
 */
namespace DravoTec.WinForms.Internal.Highlight
{
	public enum HighlightEvent
	{
		Url = 0,
		UrlStatus = 1
	}
}
