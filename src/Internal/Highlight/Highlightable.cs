/*
 * CanHighlight answers No, Yes and Unknown, one bit each.
 */
using System;

namespace DravoTec.WinForms.Internal.Highlight
{
	[Flags]
	public enum Highlightable
	{
		No = 1,
		Yes = 2,
		Unknown = 4
	}
}
