namespace SysaVo.WinForms.Internal
{
	// An element that owns a context menu: it names the menu's command and handles its commands.
	public interface ICommandContext
	{
		int GetCommandMenu(out string title);
		void OnCommandEvent(object sender, CommandsEventArgs e, ref bool handled);
	}
}
