namespace DravoTec.WinForms.Internal
{
	// the two neighbouring panes whose shared edge the user drags to resize them
	internal sealed class PaneReorderInfo
	{
		internal readonly Pane Previous;
		internal readonly Pane Next;
		internal readonly bool HorizontalChart;

		public PaneReorderInfo(Pane previous, Pane next, bool horizontalChart)
		{
			this.Previous = previous;
			this.Next = next;
			this.HorizontalChart = horizontalChart;
		}
	}
}
