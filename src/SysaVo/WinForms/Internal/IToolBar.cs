/*
 * A toolbar that builds its items from command ids and a command collection.
 */
using System.Collections.Generic;

namespace SysaVo.WinForms.Internal
{
	public interface IToolBar
	{
		ICommandCollection Commands { get; set; }
		bool HasItems { get; }
		List<global::DravoTec.WinForms.ToolBarItem> Items { get; }
		void Init(int[] commandIds);
	}
}
