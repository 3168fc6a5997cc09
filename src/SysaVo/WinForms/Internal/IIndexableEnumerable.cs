using System.Collections;

namespace SysaVo.WinForms.Internal
{
	// A sequence that can also be read by position.
	public interface IIndexableEnumerable : IEnumerable
	{
		int Count { get; }
		object this[int index] { get; }
	}
}
