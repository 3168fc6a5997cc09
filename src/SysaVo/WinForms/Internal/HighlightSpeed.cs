namespace SysaVo.WinForms.Internal
{
	// The hover delay before a tip shows, in multiples of the system mouse hover time.
	public enum HighlightSpeed
	{
		Fastest = 1,
	}
}
