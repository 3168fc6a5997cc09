namespace SysaVo.WinForms.Internal
{
	// A provider whose rows can be read by position.
	public interface IRandomAccessDataProvider : IIndexableEnumerable
	{
	}
}
