/*
 * Indexed, editable label strings with counts of all and of non-empty entries, text measurement
 * that reports rotation, and clearing.
 */
using System.Drawing;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	public interface ILabelCollection
	{
		string this[int index] { get; set; }
		int Count { get; }
		int CountNotEmpty { get; }
		bool IsEmpty { get; }
		Size GetTextExtent(IGraphicsEx graphics, Font font, bool multiline, out bool rotated);
		void Clear();
	}
}
