/*
 * Lists the file formats, each with an explicit value from 0 to 5.
 */
namespace SysaVo.WinForms.Internal
{
	public enum FileFormat
	{
		Binary = 0,
		Text = 1,
		Xml = 2,
		Bitmap = 3,
		Metafile = 4,
		BinaryTemplate = 5,
	}
}
