/*
 * Shows a window whose chart fills it, with three series of six values each, and runs it as the
 * main form. A LicenseException from building or running the form goes to standard error and ends
 * the process with exit code 1; a normal close returns 0.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DravoTec.WinForms;

namespace ChartDemo
{
	// A form holding a chart filled through Chart.Data: three series of six points.
	internal sealed class DemoForm : Form
	{
		public DemoForm()
		{
			this.Text = "DravoTec.WinForms chart";
			this.ClientSize = new System.Drawing.Size(640, 420);

			Chart chart = new Chart();
			chart.Dock = DockStyle.Fill;
			chart.Data.Series = 3;
			chart.Data.Points = 6;
			for (int series = 0; series < 3; series++)
			{
				// Each value rises by 15 per series and by 7 per point: series 2, point 5 gets 10
				// + 30 + 35 = 75.
				for (int point = 0; point < 6; point++)
					chart.Data[series, point] = 10 + 15 * series + 7 * point;
			}
			this.Controls.Add(chart);
		}
	}

	internal static class Program
	{
		[STAThread]
		private static int Main()
		{
			Application.EnableVisualStyles();
			try
			{
				Application.Run(new DemoForm());
				return 0;
			}
			catch (LicenseException e)
			{
				Console.Error.WriteLine(e.Message);
				return 1;
			}
		}
	}
}
