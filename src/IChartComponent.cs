namespace DravoTec.WinForms
{
	// Mouse notifications that a docked bar forwards to the chart: a down, b up, c move, d click, e double click.
	internal interface IChartComponent
	{
		/// <summary>
		/// Each handler takes the mouse event the bar forwards, as HitTestEventArgs.
		/// </summary>
		void OnMouseDown(HitTestEventArgs e);
		void OnMouseUp(HitTestEventArgs e);
		void OnMouseMove(HitTestEventArgs e);
		void OnMouseClick(HitTestEventArgs e);
		void OnMouseDoubleClick(HitTestEventArgs e);
	}
}
