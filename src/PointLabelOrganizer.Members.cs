namespace DravoTec.WinForms
{
	// The names the painter and the point UI object call the organizer by.
	public partial class PointLabelOrganizer
	{
		// The painter starts collecting the labels of a paint.
		internal void i()
		{
			ResetLabelList();
		}

		// The paint is over: the collected labels are released.
		internal void e()
		{
			ReleaseLabels();
		}

		// A point starts being dragged: labels stay where they are until it is dropped.
		internal void h()
		{
			SaveAutoArrangeState();
		}

		// The point was dropped: labels are arranged again.
		internal void f()
		{
			RestoreAutoArrangeState();
		}

		// A point label setting changed: the arranged positions no longer hold.
		internal void ForceRefresh()
		{
			ClearArrangedLabels();
			ArrangeAtOnce();
		}
	}
}
