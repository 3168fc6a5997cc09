namespace SysaVo.WinForms.Internal
{
	// A clickable region of the chart: its id, its link and its tooltip title; it handles its own commands.
	public interface IHotSpot : ICommandContext
	{
		string ID { get; }
		ILink Link { get; }
		string Title { get; }
	}
}
