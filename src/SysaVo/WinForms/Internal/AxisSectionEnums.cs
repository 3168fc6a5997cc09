/*
 * Enumerations with explicit values for how an axis section is computed, whether a section
 * condition looks inside or outside it, custom grid line calculation, and axis direction.
 */
namespace SysaVo.WinForms.Internal
{
	public enum AxisSectionCalculation
	{
		None = 0,
		Quartile = 1,
		StandardDeviation1 = 2,
		StandardDeviation2 = 3,
		StandardDeviation3 = 4,
	}

	public enum AxisSectionCondition
	{
		Inside = 0,
		Outside = 1,
	}

	public enum CustomGridLineCalculation
	{
		None = 0,
	}

	internal enum AxisDirection
	{
		Horizontal2 = 0,
		Vertical2 = 1,
		Horizontal3 = 2,
		Vertical3 = 3,
		b = 4,
		e = 5,
	}
}
