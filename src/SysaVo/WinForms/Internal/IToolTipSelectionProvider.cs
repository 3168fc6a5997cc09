namespace SysaVo.WinForms.Internal
{
	// Marks a host that shows tool tips for its items.
	public interface IToolTipSelectionProvider
	{
	}
}
