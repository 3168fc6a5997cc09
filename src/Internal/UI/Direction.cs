/*
 * Two directions; the value of Backward is 3, not 1.
 */
namespace DravoTec.WinForms.Internal.UI
{
	internal enum Direction
	{
		Forward = 0,
		Backward = 3
	}
}
