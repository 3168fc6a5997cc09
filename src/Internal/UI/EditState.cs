/*
 * States of an edit: idle, editing, committed or cancelled.
 */
namespace DravoTec.WinForms.Internal.UI
{
	internal enum EditState
	{
		Idle = 0,
		Editing = 1,
		Committed = 2,
		Cancelled = 3
	}
}
