/*
 * Item kinds; the value of Special is 6, not 1.
 */
namespace DravoTec.WinForms.Internal.UI
{
	internal enum ItemKind
	{
		Standard = 0,
		Special = 6
	}
}
