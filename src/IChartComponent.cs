namespace DravoTec.WinForms
{
	// Mouse notifications that a docked bar forwards to the chart: a down, b up, c move, d click, e double click.
	internal interface IChartComponent
	{
		void a(HitTestEventArgs e);
		void b(HitTestEventArgs e);
		void c(HitTestEventArgs e);
		void d(HitTestEventArgs e);
		void e(HitTestEventArgs e);
	}
}
