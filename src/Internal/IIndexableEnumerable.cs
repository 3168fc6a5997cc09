using System.Collections.Generic;

namespace DravoTec.WinForms.Internal
{
	// A sequence that can also be read by position.
	public interface IIndexableEnumerable<T> : IEnumerable<T>
	{
		int Count { get; }
		T this[int index] { get; }
	}
}
