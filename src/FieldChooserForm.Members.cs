using System.Drawing;

namespace DravoTec.WinForms
{
	internal partial class FieldChooserForm
	{

		// The element under the mouse, to be picked up by the next check.
		internal void SchedulePendingState(object state)
		{
			QueuePendingState(state);
			// Only restarts an existing timer; without one, the state just stays queued.
			if (timer != null)
				RestartTimer();
		}
	}
}
