/*
 * Bit flags for scaling; the 16 bit marks a captured mouse.
 */
using System;

namespace DravoTec.WinForms.Internal
{
	[Flags]
	internal enum ScaleOptions
	{
		Option1 = 1,
		Option2 = 2,
		Option3 = 4,
		Option4 = 8,
		MouseCaptured = 16,
		Option6 = 32
	}
}
