namespace SysaVo.WinForms.Internal
{
	// How many columns a binding maps to each role.
	public struct FieldUsageCount
	{
		public int yValues;
		public int fromValues;
		public int xValues;
		public int labels;
		public int keyLabels;
	}
}
