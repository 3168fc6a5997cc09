using System;

namespace DravoTec.WinForms.Internal
{
	// Chart.Highlight.Highlighting: the element that becomes highlighted (a point, series, axis, section...).
	public class HighlightingEventArgs : EventArgs
	{
		private readonly object element;

		public HighlightingEventArgs(object element)
		{
			this.element = element;
		}

		public object Element
		{
			get { return element; }
		}
	}

	public delegate void HighlightingEventHandler(object sender, HighlightingEventArgs e);
}
