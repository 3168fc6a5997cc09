/*
 * Keeps one axis highlighted. For axis and axis-value items, GetState compares the item's Axis
 * with the stored axis, and only axis items of that axis can be highlighted. Equality and the hash
 * code depend on the axis alone, so two resolvers for the same axis count as the same highlight.
 * Key presses are not handled.
 */
using DravoTec.WinForms.Internal.Highlight;

namespace DravoTec.WinForms.Internal
{
	// A highlight locked on an axis (while its scroll bar or labels are tracked): the axis stays highlighted.
	public sealed class AxisResolver : IHighlightResolver
	{
		private readonly Axis axis;

		public AxisResolver(Axis axis)
		{
			this.axis = axis;
		}

		public override bool Equals(object obj)
		{
			AxisResolver other = obj as AxisResolver;
			return other != null && other.axis == axis;
		}

		public override int GetHashCode()
		{
			return axis == null ? 0 : axis.GetHashCode();
		}

		HighlightState IHighlightResolver.GetState(HighlightType itemType, object item)
		{
			if (itemType == HighlightType.Axis || itemType == HighlightType.AxisValue)
				return ((AxisValue)item).Axis == axis ? HighlightState.Highlighted : HighlightState.Normal;
			return HighlightState.Normal;
		}

		Highlightable IHighlightResolver.CanHighlight(HighlightType itemType, object item)
		{
			if (itemType == HighlightType.Axis && ((AxisValue)item).Axis == axis)
				return Highlightable.Yes;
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
