/*
 * Axis and grid options; in TickMark, Cross is the OR of Outside and Inside and so means ticks on
 * both sides.
 */
namespace DravoTec.WinForms
{
	public enum TickMark
	{
		None = 0,
		Outside = 1,
		Inside = 2,
		Cross = Outside | Inside,
	}

	public enum Interlaced
	{
		None = 0,
		Horizontal = 1,
		Vertical = 2,
	}

	public enum XAxisPreference
	{
		Label = 0,
		Grouping = 1,
	}
}
