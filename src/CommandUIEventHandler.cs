/*
 * Signature of handlers that receive a sender and a CommandUIEventArgs.
 */
namespace DravoTec.WinForms
{
	public delegate void CommandUIEventHandler(object sender, CommandUIEventArgs e);
}
