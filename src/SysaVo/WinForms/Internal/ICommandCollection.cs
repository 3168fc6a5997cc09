/*
 * Commands read by index or by id, with a CommandEvent; Init takes a resource set, a group size
 * and an id range.
 */
using System.Resources;

namespace SysaVo.WinForms.Internal
{
	public interface ICommandCollection
	{
		event CommandEventHandler CommandEvent;
		int Count { get; }
		bool IgnoreDirty { get; set; }
		ICommand GetCommandFromIndex(int index);
		int GetCommandIndexFromID(int id);
		void Init(ResourceSet resources, int groupSize, int firstId, int lastId, int rootId);
	}
}
