using System;

namespace DravoTec.WinForms.Internal
{
	// The state flags of RealTimeSettings (obfuscated name).
	[Flags]
	internal enum am
	{
		// nothing pending
		None = 0,
		// adding data, repaint all points
		AddingAllPoints = 0x1,
		// adding data, repaint the latest points
		AddingLatestPoints = 0x2,
		// the loop buffer wrapped around
		BufferWrapped = 0x4
	}
}
