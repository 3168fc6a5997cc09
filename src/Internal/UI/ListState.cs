/*
 * List content states: empty, loaded or modified.
 */
namespace DravoTec.WinForms.Internal.UI
{
	internal enum ListState
	{
		Empty = 0,
		Loaded = 1,
		Modified = 2
	}
}
