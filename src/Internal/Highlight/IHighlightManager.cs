/*
 * Contract for a highlight manager. It takes mouse enter, move and leave events from highlight
 * sources, reports each item's state and whether it can be highlighted, and raises Highlighted.
 * Mode carries the HighlightModes bits. GridPaintState reads Mode and wraps the manager in an
 * adapter only when On is set. Lock takes an increment and returns an int.
 */
using System.Drawing;

using DravoTec.WinForms;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms.Internal.Highlight
{
	public interface IHighlightManager
	{
		bool Enabled { get; }
		void OnMouseMove(Point location, IHighlightSource source);
		void OnMouseLeave(IHighlightSource source);
		void OnMouseEnter(IHighlightSource source);
		void HighlightItem(object sender, HighlightEventArgs args);
		void Ignore(IHighlightSource source);
		void ClearHighlight(object sender);
		int Lock(int increment);
		void ApplyHighlight(AttributesBase result);
		IHitTestElement GetHitTestElement(HighlightEventArgs args);
		void GenerateEvent(HighlightEvent highlightEvent, IHitTestElement uiObject);
		HighlightModes Mode { get; }
		event HighlightEventHandler Highlighted;
		HighlightState GetState(HighlightType itemType, object item);
		Highlightable CanHighlight(HighlightType itemType, object item);
		IHighlightResolver Resolver { get; }
		void ShowHighlightedObject(IHighlightObject highlightObject, bool locked);
	}
}
