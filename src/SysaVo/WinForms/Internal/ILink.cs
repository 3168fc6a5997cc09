/*
 * A hyperlink: its final URL and the target to open it in.
 */
namespace SysaVo.WinForms.Internal
{
	public interface ILink
	{
		string FinalUrl { get; }
		string Target { get; }
	}
}
