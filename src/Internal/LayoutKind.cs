/*
 * Horizontal layout choice: left, center or right.
 */
namespace DravoTec.WinForms.Internal
{
	internal enum LayoutKind
	{
		Left = 0,
		Center = 1,
		Right = 2
	}
}
