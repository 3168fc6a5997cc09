using System.Drawing;

namespace DravoTec.WinForms
{
	internal partial class FieldChooserForm
	{
		// The mouse moved to a point of the chart: the bar checks what is under it after a delay.
		internal void c(Point location)
		{
			SetCursorPosition(location);
		}

		// The element under the mouse, to be picked up by the next check.
		internal void a(object state)
		{
			QueuePendingState(state);
			if (timer != null)
				RestartTimer();
		}
	}
}
