/*
 * Empty event data, raised when an editor's filtering condition changes.
 */
using System;

namespace DravoTec.WinForms.Internal
{
	public sealed class ConditionChangedEventArgs : EventArgs
	{
		public ConditionChangedEventArgs()
		{
		}
	}
}
