/*
 * The signature of handlers that take a sender and HitTestEventArgs.
 */
namespace DravoTec.WinForms
{
	public delegate void HitTestEventHandler(object sender, HitTestEventArgs e);
}
