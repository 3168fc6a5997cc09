/*
 * Highlights one axis section and the series points whose value falls inside its range, and dims
 * the other sections and points. GetState compares sections by reference and tests points through
 * Contains, which gets each point's value from AxisValueResolver.PointValue. Equality and the hash
 * code depend on the section alone, so two resolvers for the same section compare equal even when
 * their chart or axis differ.
 */
using DravoTec.WinForms.Internal.Highlight;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// The mouse is over an axis section: the section and the points whose value lies inside it are highlighted,
	// the other sections and points are dimmed.
	public sealed class AxisSectionResolver : IHighlightResolver
	{
		private readonly Chart chart;
		private readonly Axis axis;
		private readonly AxisSection section;

		public AxisSectionResolver(Chart chart, Axis axis, AxisSection section)
		{
			this.chart = chart;
			this.axis = axis;
			this.section = section;
		}

		public override bool Equals(object obj)
		{
			AxisSectionResolver other = obj as AxisSectionResolver;
			return other != null && other.section == section;
		}

		public override int GetHashCode()
		{
			return section == null ? 0 : section.GetHashCode();
		}

		private bool Contains(SeriesPointInfo info)
		{
			// A section bound to a series with a non-negative index holds only the points of that
			// series.
			if (section.Series != null && section.Series.SeriesIndex >= 0 && section.Series.SeriesIndex != info.Series)
				return false;
			double value = AxisValueResolver.PointValue(chart, axis, info);
			double from = section.From.Value;
			double to = section.To.Value;
			// From and To may come in either order; the swap lets a section from 10 to 5 still
			// hold 7, and both ends count as inside.
			if (from > to)
			{
				double swap = from;
				from = to;
				to = swap;
			}
			return value >= from && value <= to;
		}

		HighlightState IHighlightResolver.GetState(HighlightType itemType, object item)
		{
			switch (itemType)
			{
				case HighlightType.AxisSection:
					return ((AxisSectionTest)item).Section == section ? HighlightState.Highlighted : HighlightState.Dimmed;
				case HighlightType.AxisSectionText:
					return ((AxisSectionTest)item).Section == section ? HighlightState.Highlighted : HighlightState.Normal;
				case HighlightType.SeriesPoint:
					{
						SeriesPointInfo info = (SeriesPointInfo)item;
						// Items with a negative series or point index stay normal instead of being
						// dimmed.
						if (info.Series < 0 || info.Point < 0)
							return HighlightState.Normal;
						return Contains(info) ? HighlightState.Highlighted : HighlightState.Dimmed;
					}
			}
			return HighlightState.Normal;
		}

		Highlightable IHighlightResolver.CanHighlight(HighlightType itemType, object item)
		{
			switch (itemType)
			{
				case HighlightType.AxisSection:
					return Highlightable.Yes;
				case HighlightType.SeriesPoint:
					return Highlightable.Yes | Highlightable.Unknown;
			}
			return Highlightable.No;
		}

		HighlightingEventArgs IHighlightResolver.GetHighlightingEventArgs()
		{
			return new HighlightingEventArgs(section);
		}

		bool IHighlightResolver.OnKey()
		{
			return false;
		}
	}
}
