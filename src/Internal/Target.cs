using DravoTec.WinForms.Internal.Highlight;

namespace DravoTec.WinForms.Internal
{
	// The bar (legend box or data grid) a HighlightLegendAttributes belongs to: it hears the chart's highlight changes.
	internal sealed class Target
	{
		private readonly DockableBar bar;

		private Target(DockableBar bar)
		{
			this.bar = bar;
		}

		public static implicit operator Target(LegendBox legendBox)
		{
			// A null bar converts to a null Target, so no Target ever holds a null bar.
			return legendBox == null ? null : new Target(legendBox);
		}

		public static implicit operator Target(DataGrid dataGrid)
		{
			return dataGrid == null ? null : new Target(dataGrid);
		}

		public void Highlighted(object sender, HighlightEventArgs e)
		{
			// A listener wins over a data binder. A bar that is neither one does not react to the
			// change.
			IHighlightListener listener = bar as IHighlightListener;
			if (listener != null)
			{
				listener.OnHighlighted(sender, e);
				return;
			}
			DataGrid.IDataBinder binder = bar as DataGrid.IDataBinder;
			if (binder != null)
				binder.Highlight(sender, e);
		}
	}
}
