namespace DravoTec.WinForms
{
	// The names the painter and the point UI object call the organizer by.
	public partial class PointLabelOrganizer
	{

		// A point label setting changed: the arranged positions no longer hold.
		internal void ForceRefresh()
		{
			// Cleared first so that ArrangeAtOnce lays the labels out afresh instead of from the
			// stale positions.
			ClearArrangedLabels();
			ArrangeAtOnce();
		}
	}
}
