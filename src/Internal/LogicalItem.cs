using System;
using System.Diagnostics;
using System.Drawing;

namespace DravoTec.WinForms.Internal
{
	/// <summary>
	/// Stores logical item data.
	/// Represents a "point" that can be positioned in 2D, 3D and chart space.
	/// </summary>
	/// <remarks>
	/// It is used when a unique point needs to be represented, 
	/// with actual real coordinates (pixels) already computed.
	/// </remarks>
    [DebuggerDisplay("({xValue},{yValue}) = ({xValuePixel},{yValuePixel}) Clipping {GetClippingInfo(ClippingMember.YValues)} {GetClippingInfo(ClippingMember.YFromValues)}")]
	public struct LogicalItem
	{
		/// <summary>
		/// index in the logicalItems array.
		/// </summary>
		public int pointIndex;

		/// <summary>
		/// The actual X value.
		/// </summary>
		public double xValue;

		/// <summary>
		/// The X value in pixels.
		/// </summary>
		public int xValuePixel;

		/// <summary>
		/// The Y value.
		/// </summary>
		public double yValue;

		/// <summary>
		/// The Y value in pixels.
		/// </summary>
		public int yValuePixel;

		/// <summary>
		/// The Y from value.
		/// </summary>
		public double yFromValue;

		/// <summary>
		/// The sum of all Y values on a stacked category chart.
		/// </summary>
		public double pointTotal;

		/// <summary>
		/// The Y from value in pixels.
		/// </summary>
		public int yFromValuePixel;

		/// <summary>
		/// Z value in pixels.
		/// </summary>
		public int zPixel;

		/// <summary>
		/// Computed slot thickness in Z axis.
		/// </summary>
		public int slotDepth;
		
		/// <summary>
		/// Computed slot width in X axis.
		/// </summary>
		public int slotWidth;

		/// <summary>
		/// Present flags that encode information about the logical item
		/// </summary>
		public LogicalItemFlags flags;

		/// <summary>
		/// Array of clipping info.
		/// </summary>
		public ClippingInfo[] clippingInfo;

		/// <summary>
		/// Determines whether the <see cref="LogicalItemFlags.IsHidden"/> flag has been set.
		/// </summary>
		public bool IsHidden
		{
			get { return (flags & LogicalItemFlags.IsHidden) != 0; }
		}

		/// <summary>
		/// Determines whether the <see cref="LogicalItemFlags.ForceBreak"/> flag has been set.
		/// </summary>
		public bool ForceBreak
		{
			get { return (flags & LogicalItemFlags.ForceBreak) != 0; }
		}

		/// <summary>
		/// Determines whether the <see cref="LogicalItemFlags.IsEndMarker"/> flag has been set.
		/// </summary>
		public bool IsEndMarker
		{
			get { return (flags & LogicalItemFlags.IsEndMarker) != 0; }
		}

		/// <summary>
		/// Determines whether the segment has items clipped on the X axis.
		/// </summary>
		public bool SegmentHasClippedXItems
		{
			get { return (flags & LogicalItemFlags.SegmentHasClippedXItems) != 0; }
		}

		/// <summary>
		/// Determines whether the segment has items clipped on the Y values.
		/// </summary>
		public bool SegmentHasClippedYItems
		{
			get { return (flags & LogicalItemFlags.SegmentHasClippedYItems) != 0; }
		}

		/// <summary>
		/// Determines whether the segment has items clipped on the Y from values.
		/// </summary>
		public bool SegmentHasClippedYFromItems
		{
			get { return (flags & LogicalItemFlags.SegmentHasClippedYFromItems) != 0; }
		}

		/// <summary>
		/// Created once so callers can pass these delegates without converting the method group,
		/// and allocating a new delegate, at every use.
		/// </summary>
		public static readonly GetYPixelDelegate GetYValuePixelDelegate = GetYValuePixel;
		public static readonly GetYPixelDelegate GetYFromValuePixelDelegate = GetYFromValuePixel;

		/// <summary>
		/// Retrieves clipping info about specified member (YValues and YFromValues only)
		/// </summary>
		/// <param name="member">The member.</param>
		public ClippingInfo GetClippingInfo(ClippingMember member)
		{
			// The member's enum value indexes clippingInfo directly, so only YValues and
			// YFromValues may be passed; the assert checks this in debug builds only. Returns null
			// when no clipping info has been set.
			Debug.Assert(member == ClippingMember.YValues || member == ClippingMember.YFromValues);
			if (clippingInfo != null) return clippingInfo[(int)member];
			return null;
		}

		public ClippingZones GetClippingZones(ClippingMember member)
		{
			Debug.Assert(member == ClippingMember.YValues || member == ClippingMember.YFromValues);
			// Unlike GetClippingInfo there is no null check, so clippingInfo must be set before
			// calling or this throws.
			return clippingInfo[(int)member].zones;
		}

		/// <summary>
		/// Determines whether specified member is clipped (YValues and YFromValues only)
		/// </summary>
		/// <param name="member">The member.</param>
		public bool IsClipped(ClippingMember member)
		{
			Debug.Assert(member == ClippingMember.YValues || member == ClippingMember.YFromValues);
			// Same precondition as GetClippingZones: clippingInfo must not be null.
			return clippingInfo[(int)member].IsClipped;
		}

		/// <summary>
		/// Returns the point for markers.
		/// </summary>
		public Point GetMarkerLocation(bool horizontal)
		{
			// Centers the marker in the slot. Integer division truncates, so xValuePixel 100 and
			// slotWidth 21 give 110.
			int left = xValuePixel + slotWidth / 2;
			int top = yValuePixel;
			if (horizontal)
			{
				RangeAdjuster.Swap(ref left, ref top);
			}
			return new Point(left, top);
		}

		/// <summary>
		/// The item is taken by ref so the struct, with its many fields, is not copied on each
		/// call.
		/// </summary>
		private static int GetYValuePixel(ref LogicalItem logicalItem)
		{
			return logicalItem.yValuePixel;
		}

		private static int GetYFromValuePixel(ref LogicalItem logicalItem)
		{
			return logicalItem.yFromValuePixel;
		}

	}
}
