/*
 * Decides highlight states and highlightability of chart elements relative to a selected whole
 * series, a single point across series, or a series-point pair. The constructor turns the series
 * index into a row range [_series, _maxSeries) via GetSeriesRange, with -1 meaning no series.
 * Point -1 means a whole series, and in that case the series' axes are captured for axis dimming.
 * GetState tests elements through CheckSeries and CheckPoint. CanHighlight writes the selection
 * back into the caller's SeriesPointInfo. When an element sets ForcePoint, _realPoint replaces
 * _point in every comparison.
 */
namespace DravoTec.WinForms.Internal.Highlight
{
	using System.Drawing;
	using System.Windows.Forms;
	using DravoTec.WinForms;
	using DravoTec.WinForms.Adornments;
	using DravoTec.WinForms.Compatibility;

	public sealed class SeriesPointResolver : IHighlightResolver
	{
		private int _series;
		private int _maxSeries;
		private int _point;
		private Pane _pane;
		private Chart _chart;
		private Axis _axisY;
		private Axis _axisX;
		private bool _inBetween;
		private bool _connectedMarkers;
		private int _realPoint;

		public SeriesPointResolver(Chart chart, int series, int point, Pane pane, bool inBetween, bool connectedMarkers, int realPoint)
		{
			this._chart = chart;
			this._point = point;
			if (series >= 0)
			{
				int rowA;
				int num;
				// GetSeriesRange yields a first row and a count; for example rowA 3 and num 2 give
				// _series 3 and an exclusive _maxSeries 5.
				chart.GetSeriesRange(series, out rowA, out num);
				this._series = rowA;
				this._maxSeries = rowA + num;
			}
			else
			{
				// _maxSeries keeps its default 0 in this case.
				this._series = -1;
			}
			// Axes are recorded only for a whole-series selection; otherwise they stay null, and
			// the axis branch of GetState returns Normal before reading them.
			if (chart != null && point == -1 && series >= 0)
			{
				SeriesAttributes seriesAttributes = chart.Series[series];
				this._axisY = seriesAttributes.AxisY;
				this._axisX = seriesAttributes.AxisX;
			}
			this._pane = pane;
			this._inBetween = inBetween;
			this._connectedMarkers = connectedMarkers;
			this._realPoint = realPoint;
		}

		/// <summary>
		/// realPoint defaults to the point itself, so ForcePoint changes nothing unless the longer
		/// constructor is used.
		/// </summary>
		public SeriesPointResolver(Chart chart, int series, int point, Pane pane, bool inBetween, bool connectedMarkers)
		: this(chart, series, point, pane, inBetween, connectedMarkers, point)
		{ }

		public SeriesPointResolver(Chart chart, int series, int point)
		: this(chart, series, point, null, false, false)
		{ }

		/// <summary>
		/// Only point, first series row and inBetween take part; chart, pane, connected markers and
		/// realPoint are ignored.
		/// </summary>
		public override bool Equals(object obj)
		{
			SeriesPointResolver reference = obj as SeriesPointResolver;

			if (reference == null)
				return false;

			if (this._point != reference._point)
				return false;

			if (this._series != reference._series)
				return false;

			return (this._inBetween == reference._inBetween);
		}

		public override int GetHashCode()
		{
			// overriding because the Equals method is overridden
			int result = base.GetHashCode();
			return result;
		}

		private bool CheckPoint(SeriesPointInfo info)
		{
			int point = info.Point;

			// -2 is a wildcard that matches any point; CheckSeries treats a series of -2 the same
			// way.
			if (point == -2)
				return true;

			int p = info.ForcePoint ? this._realPoint : this._point;

			// Neighbour matching applies only when both sides use connected markers. If this
			// resolver is in-between and info is not, p 4 matches points 4 and 5. In the reverse
			// case, p 5 matches points 5 and 4.
			if (this._connectedMarkers == false || info.ConnectedMarkers == false)
				return point == p;

			if (this._inBetween == true)
			{
				if (info.InBetween == true)
					return point == p;

				return (point == p) || (point - 1 == p);
			}

			if (info.InBetween == false)
				return point == p;

			return (point == p) || (point == p - 1);
		}

		private bool CheckSeries(SeriesPointInfo info)
		{
			if (info.Series == -2)
				return true;

			// The row must fall in [_series, _maxSeries); with range 3..5, rows 3 and 4 match.
			if (info.Series < this._series)
				return false;

			return (info.Series < this._maxSeries);
		}

		HighlightState IHighlightResolver.GetState(HighlightType type, object elem)
		{
			bool result;
			int point = this._point;
			SeriesPointInfo info = null;

			// These three element types are read as SeriesPointInfo, and ForcePoint is checked at
			// once to choose the point used below.
			if (type == HighlightType.Series || type == HighlightType.Point || type == HighlightType.SeriesPoint)
			{
				info = elem as SeriesPointInfo;
				if (info.ForcePoint == true)
					point = this._realPoint;
			}

			switch (type)
			{
				case HighlightType.Series:
					{
						// Series elements react only to a whole-series selection. Non-matching
						// series in the selected pane dim, those in other panes stay normal, and
						// with no pane or chart every non-matching series dims.
						if (point != -1)
							return HighlightState.Normal;

						if (CheckSeries(info) == true)
							return HighlightState.Highlighted;

						if (this._pane == null || this._chart == null)
							return HighlightState.Dimmed;

						if (this._chart.Series[info.Series].Pane == this._pane)
							return HighlightState.Dimmed;

						return HighlightState.Normal;
					}
				case HighlightType.Point:
					{
						if (this._series != -1)
							return HighlightState.Normal;

						if (CheckPoint(info) == true)
							return HighlightState.Highlighted;

						return HighlightState.Dimmed;
					}
				case HighlightType.SeriesPoint:
					{
						if (this._series == -1 && point == -1)
							return HighlightState.Normal;

						result = true;

						// For a point-only selection with a pane, series in other panes are left
						// normal; within the pane, or with no pane, only the point test decides.
						if (this._series == -1)
						{
							if (this._pane != null && this._chart.Series[info.Series].Pane != this._pane)
								return HighlightState.Normal;
						}
						else
						{
							result &= CheckSeries(info);
						}

						if (point != -1)
							result &= CheckPoint(info);

						if (result == true)
						{
							return HighlightState.Highlighted;
						}
						return HighlightState.Dimmed;
					}
				case HighlightType.Axis:
				case HighlightType.AxisValue:
					{
						// Axes react only to a whole-series selection; the series' own X and Y
						// axes stay normal. Other axes dim when there is no pane or when they
						// belong to the selected pane.
						if (point != -1 || this._series == -1)
							return HighlightState.Normal;

						AxisValue axis = (AxisValue)elem;

						if (axis.Axis == this._axisY)
						{
							return HighlightState.Normal;
						}
						if (axis.Axis == this._axisX)
						{
							return HighlightState.Normal;
						}
						if (this._pane == null)
						{
							return HighlightState.Dimmed;
						}
						if (this._pane == axis.Axis.GetPaneIfPossible())
						{
							return HighlightState.Dimmed;
						}
						return HighlightState.Normal;
					}
				case HighlightType.AxisSection:
					{
						AxisSection section = ((AxisSectionTest)elem).Section;
						// Negative indices dim, except -3, which stays normal. A non-negative
						// index must equal the first row _series exactly, not just fall in the
						// range.
						if (section.Series.SeriesIndex < 0)
						{
							if (section.Series.SeriesIndex == -3)
								return HighlightState.Normal;
							return HighlightState.Dimmed;
						}
						if (section.Series.SeriesIndex != this._series)
							return HighlightState.Dimmed;
						return HighlightState.Highlighted;
					}
				case HighlightType.AxisSectionText:
				case HighlightType.Attributes:
					return HighlightState.Normal;
				// Grid lines follow the same index rule as axis sections.
				case HighlightType.CustomGridLine:
					{
						CustomGridLine gridLine = (CustomGridLine)elem;
						if (gridLine.Series.SeriesIndex < 0)
						{
							if (gridLine.Series.SeriesIndex == -3)
								return HighlightState.Normal;
							return HighlightState.Dimmed;
						}
						if (gridLine.Series.SeriesIndex == this._series)
						{
							return HighlightState.Highlighted;
						}
						return HighlightState.Dimmed;
					}
				default:
					break;
			}

		return HighlightState.Normal;
		}

		Highlightable IHighlightResolver.CanHighlight(HighlightType type, object elem)
		{
			SeriesPointInfo info = null;
			int point = this._point;

			if (type == HighlightType.Series || type == HighlightType.Point || type == HighlightType.SeriesPoint)
			{
				info = elem as SeriesPointInfo;
				if (info.ForcePoint == true)
					point = this._realPoint;
			}

			switch (type)
			{
				case HighlightType.Series:
					if (this._series == -1 || point != -1)
					{
						return Highlightable.No;
					}
					// Each accepted case writes the selected first row and/or point into info
					// before answering Yes.
					info.Series = this._series;
					return Highlightable.Yes;

				case HighlightType.Point:
					if (point == -1 || this._series != -1)
					{
						return Highlightable.No;
					}
					info.Point = point;
					return Highlightable.Yes;

				case HighlightType.SeriesPoint:
					if (point == -1 || this._series == -1)
					{
						return Highlightable.No;
					}
					info.Point = point;
					info.Series = this._series;
					return Highlightable.Yes;

				case HighlightType.Axis:
					if (point != -1 || this._series == -1)
					{
						return Highlightable.No;
					}
					// Axes answer Yes combined with Unknown under the same whole-series condition
					// GetState uses.
					return Highlightable.Yes | Highlightable.Unknown;
			}
			return Highlightable.No;
		}

		bool IHighlightResolver.OnKey()
		{
			return false;
		}

		HighlightingEventArgs IHighlightResolver.GetHighlightingEventArgs()
		{
			// The event args wrap a PointAttributesUIObject built from the selection, with the
			// inBetween flag passed negated.
			return new HighlightingEventArgs(new PointAttributesUIObject(this._chart,
				this._series, this._point, !this._inBetween, this._connectedMarkers));
		}

	}
}
