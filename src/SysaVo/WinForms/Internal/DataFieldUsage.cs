namespace SysaVo.WinForms.Internal
{
	// The role of a bound column in the chart data.
	public enum DataFieldUsage
	{
		Default = 0,
		YValue,
		FromValue,
		XValue,
		Label,
		KeyLabel
	}

	// What a null read from the data source becomes.
	public enum NullUsage
	{
		Hidden = 0,
		Database
	}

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
