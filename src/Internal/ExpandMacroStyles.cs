/*
 * Bit flags for macro expansion; None is 0 and Url is the only flag.
 */
using System;

namespace DravoTec.WinForms.Internal
{
	[Flags]
	public enum ExpandMacroStyles
	{
		None = 0,
		Url = 0x1
	}
}
