namespace SysaVo.WinForms.Internal
{
	// What a null read from the data source becomes.
	public enum NullUsage
	{
		Hidden = 0,
		Database
	}
}
