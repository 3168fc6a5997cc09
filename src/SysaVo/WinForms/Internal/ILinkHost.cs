/*
 * Records whether URLs exist and expands macros in text for a hot spot.
 */
namespace SysaVo.WinForms.Internal
{
	public interface ILinkHost
	{
		bool HasUrls { get; set; }
		string ExpandMacros(string text, IHotSpot hotSpot);
	}
}
