namespace SysaVo.WinForms.Internal
{
	// Marks a host whose items can be selected by the user.
	public interface IItemSelectionProvider
	{
	}
}
