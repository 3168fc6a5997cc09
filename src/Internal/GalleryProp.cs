/*
 * Bit flags describing a gallery type: 32 flags beyond None, held in a long. A type's properties
 * are the OR of its flags, tested with &.
 */
using System;

namespace DravoTec.WinForms.Internal
{
	// What a gallery type is and needs (IGalleryType.GetProperties).
	[Flags]
	public enum GalleryProp : long
	{
		None = 0,
		Axis = 1L << 0,
		Marker = 1L << 1,
		Connected = 1L << 2,
		NeedPen = 1L << 3,
		Centered = 1L << 4,
		Stacked = 1L << 5,
		XY = 1L << 6,
		Horz = 1L << 7,
		OneSeries = 1L << 8,
		UseIniValues = 1L << 9,
		MustCluster = 1L << 10,
		No3D = 1L << 11,
		No3DView = 1L << 12,
		MarkerAlternate = 1L << 13,
		NoCluster = 1L << 14,
		CustomLegend = 1L << 15,
		Cylinder = 1L << 16,
		ForceClippingRegion = 1L << 17,
		NoDetect = 1L << 18,
		NoValueClipping = 1L << 19,
		Percentage = 1L << 20,
		SideBySide = 1L << 21,
		AcumSeries = 1L << 22,
		AlwaysHorz = 1L << 23,
		ConnectedZAxis = 1L << 24,
		AcumScale = 1L << 25,
		ClipStraight = 1L << 26,
		ForcesZoom = 1L << 27,
		HideMarkersOnChart = 1L << 28,
		InfoString = 1L << 29,
		NoCrossTab = 1L << 30,
		/// <summary>
		/// 1L &lt;&lt; 31 is 0x80000000, which is positive only because the enum is a long.
		/// </summary>
		NoMulti = 1L << 31
	}
}
