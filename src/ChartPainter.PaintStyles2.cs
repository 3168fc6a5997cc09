namespace DravoTec.WinForms
{
	internal sealed partial class ChartPainter
	{
		// the marker and label resources (pens, fonts, label brushes) of this painter
		private MarkerResources PaintStyles2
		{
			// Returns the field itself, so disposing through this property disposes the painter's
			// own resources.
			get { return this.m_markerResources; }
		}
	}
}
