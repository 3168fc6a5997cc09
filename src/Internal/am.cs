using System;

namespace DravoTec.WinForms.Internal
{
	// The state flags of RealTimeSettings (obfuscated name).
	[Flags]
	internal enum am
	{
		// nothing pending
		a = 0,
		// adding data, repaint all points
		b = 0x1,
		// adding data, repaint the latest points
		c = 0x2,
		// the loop buffer wrapped around
		d = 0x4
	}
}
