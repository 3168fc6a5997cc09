/*
 * A flags enum of runtime styles; ControlBasics is its only bit.
 */
using System;

namespace DravoTec.WinForms.Internal
{
	[Flags]
	public enum RuntimeStyle
	{
		None = 0,
		ControlBasics = 0x1
	}
}
