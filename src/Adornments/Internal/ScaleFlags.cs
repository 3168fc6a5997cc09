/*
 * Independent bits that can be combined with OR; each member owns one bit, and None is zero.
 */
using System;

namespace DravoTec.WinForms.Adornments.Internal
{
	[Flags]
	internal enum ScaleFlags
	{
		None = 0,
		Print = 0x1,
		InvalidGallery = 0x2,
		Floor = 0x4,
		AutoLoaded = 0x8,
		PersLoading = 0x10,
		IgnoreInvalDraw = 0x20,
	}
}
