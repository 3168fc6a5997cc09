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
}
