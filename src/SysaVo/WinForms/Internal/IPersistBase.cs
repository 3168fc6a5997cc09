/*
 * Shared settings of persisted readers and writers: style, contents and version.
 */
namespace SysaVo.WinForms.Internal
{
	public interface IPersistBase
	{
		PersistStyle Style { get; set; }
		int FileContents { get; set; }
		int FileVersion { get; set; }
	}
}
