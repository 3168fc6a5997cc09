/*
 * Records clipping zones and break points, and tests the zone flags for any, vertical-only or
 * horizontal-only clipping.
 */
using System.Drawing;

namespace DravoTec.WinForms.Internal
{
	public class ClippingInfo
	{
		public ClippingZones zones;
		public Point[] breaks;

		public bool IsClipped
		{
			get
			{
				return (this.zones != ClippingZones.None);
			}
		}

		public bool IsClippedVertical
		{
			get
			{
				// Mask 3 tests the two lowest flag bits, and mask 12 tests the next two.
				return (((byte)this.zones & 3) != 0);
			}
		}

		public bool IsClippedHorizontal
		{
			get
			{
				return (((byte)this.zones & 12) != 0);
			}
		}
	}
}
