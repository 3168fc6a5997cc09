/*
 * Holds a hit-test result as a tag paired with a rectangle, and a series and point index pair
 * compared by its two indices.
 */
using System;
using System.Drawing;

namespace DravoTec.WinForms.Internal
{
	#region Classes

	internal sealed class HitTestInfo
	{
		#region Variables

		public object Tag;
		public Rectangle Bounds;

		#endregion

		#region Constructors

		public HitTestInfo()
		{
		}
		#endregion
	}
	#endregion

	#region SeriesPointIndex Struct
	public sealed class SeriesPointIndex : IEquatable<SeriesPointIndex>
	{
		public int series;
		public int point;
		public bool inBetween;

		public SeriesPointIndex(int series, int point) {
			this.series = series;
			this.point = point;
		}

		/// <summary>
		/// Scales the series index by 65535 before adding the point, e.g. series 2, point 5 gives
		/// 131075.
		/// </summary>
		public override int GetHashCode() {
			return series * unchecked((int)0xFFFF) + point;
		}

		public Object SeriesInternal {
			get {
				// Any negative series index maps to InternalEnum.All instead of a number.
				return (series >= 0) ? (Object)series : SeriesPointIndex.InternalEnum.All;
			}
		}

		#region IEquatable<SeriesPointIndex> Members

		/// <summary>
		/// inBetween is not compared, so indices that differ only in that flag count as equal.
		/// </summary>
		bool IEquatable<SeriesPointIndex>.Equals(SeriesPointIndex A_0) {
			if (A_0 == null) {
				return false;
			}
			return A_0.series == series && A_0.point == point;
		}
		#endregion

		public enum InternalEnum
		{
			All = 0
		}
	}
	#endregion
}
