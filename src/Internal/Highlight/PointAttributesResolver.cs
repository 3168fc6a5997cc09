/*
 * Decides how chart elements are highlighted relative to one PointAttributes instance. An element
 * whose attributes are that same instance is highlighted, and any other attributes-bearing element
 * is dimmed. For a series point, GetState first looks up its attributes in the chart's point
 * collection. It passes series -1 to that lookup when the held attributes have Series -1.
 * CanHighlight accepts only series-point and attributes elements, and the event args carry the
 * held attributes.
 */
namespace DravoTec.WinForms.Internal.Highlight
{
	using System.Drawing;
	using System.Windows.Forms;
	using DravoTec.WinForms.Adornments;
	using DravoTec.WinForms;
	using DravoTec.WinForms.Compatibility;

	public sealed class PointAttributesResolver : IHighlightResolver
	{
		private PointAttributes _attributes;
		private Chart _chart;

		public PointAttributesResolver(Chart chart, PointAttributes attributes)
		{
			this._chart = chart;
			this._attributes = attributes;
		}

		public override bool Equals(object obj)
		{
			PointAttributesResolver reference = obj as PointAttributesResolver;

			if (reference == null)
				return false;

			// Two resolvers are equal only when they hold the very same attributes object; the
			// chart is not compared.
			return object.ReferenceEquals(this._attributes, reference._attributes);
		}

		public override int GetHashCode()
		{
			// overriding  because the Equals method is overridden
			int result = base.GetHashCode();
			return result;
		}

		HighlightState IHighlightResolver.GetState(HighlightType type, object elem)
		{
			PointAttributes attr = null;
			SeriesPointInfo info = null;

			switch (type)
			{
				case HighlightType.Series:
					{
						return HighlightState.Never;
					}
				case HighlightType.Attributes:
					{
						attr = (PointAttributes)elem;
						break;
					}
				case HighlightType.SeriesPoint:
					{
						info = (SeriesPointInfo)elem;
						if (info.Series < 0)
						{
							return HighlightState.Normal;
						}
						if (info.Point < 0)
						{
							return HighlightState.Normal;
						}
						// Held attributes with Series -1 are looked up by point alone, so
						// info.Series is ignored for them.
						if (this._attributes.Series != -1)
							attr = this._chart.Points.GetPointAttributes(info.Series, info.Point);
						else
							attr = this._chart.Points.GetPointAttributes(-1, info.Point);
						break;
					}
				case HighlightType.Point:
					{
						return HighlightState.Normal;
					}
				default:
					return HighlightState.Normal;
			}

			// A match with the held attributes highlights; any other result, including a lookup
			// that returns something else, dims.
			if (attr == this._attributes)
			{
				return HighlightState.Highlighted;
			}
			return HighlightState.Dimmed;
		}

		Highlightable IHighlightResolver.CanHighlight(HighlightType type, object elem)
		{
			switch (type)
			{
				case HighlightType.SeriesPoint:
					// Series points combine Yes with Unknown, while attributes objects answer a
					// plain Yes.
					return Highlightable.Yes | Highlightable.Unknown;

				case HighlightType.Attributes:
					return Highlightable.Yes;

				default:
					break;
			}

			return Highlightable.No;

		}

		bool IHighlightResolver.OnKey()
		{
			return false;
		}

		HighlightingEventArgs IHighlightResolver.GetHighlightingEventArgs()
		{
			return new HighlightingEventArgs(this._attributes);
		}

	}
}
