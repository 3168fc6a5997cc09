/*
 * Bit flags of highlight state passed to IMenuItemPaint.OnDrawItem; only None is declared here.
 */
using System;

namespace SysaVo.WinForms.Internal
{
	[Flags]
	public enum HiliteFlags
	{
		None = 0,
	}
}
