/*
 * Resolves highlighting for one value on one axis. CanHighlight reports which items take part and
 * writes the value into a matching AxisValue so the axis can mark it. GetState then highlights
 * that axis and, for series points, compares each point's axis value with the stored value through
 * Matches. Equality uses axis, value and condition, so two resolvers built for the same axis
 * position compare equal.
 */
using DravoTec.WinForms;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;

namespace SysaVo.WinForms.Internal
{
	// The mouse is over a value of a numeric axis: the axis marks the value, and the points of the series on
	// that axis are highlighted or dimmed by comparing their value with it (the condition; None compares nothing).
	public sealed class AxisValueResolver : IHighlightResolver
	{
		private readonly Chart chart;
		private readonly Axis axis;
		private readonly double value;
		private readonly HighlightCondition condition;

		public AxisValueResolver(Chart chart, Axis axis, double value, HighlightCondition condition, bool immediate)
		{
			this.chart = chart;
			this.axis = axis;
			this.value = value;
			this.condition = condition;
		}

		public override bool Equals(object obj)
		{
			AxisValueResolver other = obj as AxisValueResolver;
			return other != null && other.axis == axis && other.value == value && other.condition == condition;
		}

		public override int GetHashCode()
		{
			// Hashes only the value; resolvers that are equal share a value, so this stays
			// consistent with Equals.
			return value.GetHashCode();
		}

		// The value of a point on the axis: its Y value on a Y axis, its position (1-based) on an X axis.
		internal static double PointValue(Chart chart, Axis axis, SeriesPointInfo info)
		{
			if (axis.IsY)
				return chart.Data[info.Series, info.Point];
			// Point indexes are 0-based, so the first point sits at 1 on an X axis.
			return info.Point + 1;
		}

		private bool Matches(double pointValue)
		{
			switch (condition)
			{
				case HighlightCondition.GreaterThan:
					return pointValue > value;
				case HighlightCondition.GreaterThanEqual:
				// Values behaves like GreaterThanEqual: a point at or above the axis value
				// matches.
				case HighlightCondition.Values:
					return pointValue >= value;
				case HighlightCondition.LowerThan:
					return pointValue < value;
				case HighlightCondition.LowerThanEqual:
					return pointValue <= value;
				case HighlightCondition.Equal:
					return pointValue == value;
			}
			return false;
		}

		HighlightState IHighlightResolver.GetState(HighlightType itemType, object item)
		{
			switch (itemType)
			{
				case HighlightType.Axis:
				case HighlightType.AxisValue:
					return ((AxisValue)item).Axis == axis ? HighlightState.Highlighted : HighlightState.Normal;
				case HighlightType.SeriesPoint:
					{
						SeriesPointInfo info = (SeriesPointInfo)item;
						// Points of an unknown series or index, and every point when the condition
						// is None, stay normal rather than dimmed.
						if (condition == HighlightCondition.None || info.Series < 0 || info.Point < 0)
							return HighlightState.Normal;
						// On a Y axis, points of series plotted against another Y axis are not
						// compared at all.
						if (axis.IsY && chart.Series[info.Series].AxisY != axis)
							return HighlightState.Normal;
						// With GreaterThan and value 10, a point of 12 is highlighted and a point
						// of 8 is dimmed.
						return Matches(PointValue(chart, axis, info)) ? HighlightState.Highlighted : HighlightState.Dimmed;
					}
			}
			return HighlightState.Normal;
		}

		Highlightable IHighlightResolver.CanHighlight(HighlightType itemType, object item)
		{
			switch (itemType)
			{
				case HighlightType.Axis:
					return ((AxisValue)item).Axis == axis ? Highlightable.Yes : Highlightable.No;
				case HighlightType.AxisValue:
					{
						AxisValue axisValue = (AxisValue)item;
						if (axisValue.Axis != axis)
							return Highlightable.No;
						// Side effect: writing the value here is what lets the axis show the
						// hovered value.
						axisValue.Value = value;
						return Highlightable.Yes;
					}
				case HighlightType.SeriesPoint:
					// With any condition set, points answer Yes together with Unknown; the state
					// of each point comes from GetState.
					return condition == HighlightCondition.None ? Highlightable.No : Highlightable.Yes | Highlightable.Unknown;
			}
			return Highlightable.No;
		}

		HighlightingEventArgs IHighlightResolver.GetHighlightingEventArgs()
		{
			return new HighlightingEventArgs(axis);
		}

		bool IHighlightResolver.OnKey()
		{
			return false;
		}
	}
}
