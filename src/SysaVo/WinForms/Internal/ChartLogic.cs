using DravoTec.WinForms.Internal;

namespace SysaVo.WinForms.Internal
{
	// Hosts the conditions that the chart itself owns: a changed condition repaints the chart.
	internal class ChartLogic : ConditionHost
	{
		private readonly IAmbient ambient;

		internal ChartLogic(IAmbient ambient)
		{
			this.ambient = ambient;
		}

		void ConditionHost.OnConditionChanged()
		{
			// The ambient may be null; then a changed condition repaints nothing.
			if (this.ambient != null)
				this.ambient.Repaint(RepaintFlags.Invalidate);
		}
	}
}
