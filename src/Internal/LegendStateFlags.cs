using System;

namespace DravoTec.WinForms.Internal
{
	// The legend box's layout state. a: the item sizes and rows/columns must be measured again before the next paint;
	// b: the dock changed and the next client change must measure again even if the client size did not change.
	[Flags]
	internal enum LegendStateFlags
	{
		None = 0,
		/// <summary>
		/// Bit flags, so both can be pending at once (value 3).
		/// </summary>
		NeedsMeasure = 0x1,
		DockChanged = 0x2
	}
}
