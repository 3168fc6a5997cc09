/*
 * A command: its id, menu text and display state, a menu size and control type name, the ids of
 * its sub-commands, and an ICommandCollection.
 */
using System.Collections.Generic;
using DravoTec.WinForms.Internal;

namespace SysaVo.WinForms.Internal
{
	public interface ICommand
	{
		int ID { get; }
		string Text { get; set; }
		bool Enabled { get; set; }
		bool Visible { get; set; }
		bool Checked { get; set; }
		CommandStates State { get; set; }
		int FixedMenuSize { get; set; }
		string ControlTypeName { get; set; }
		List<int> SubCommands { get; }
		ICommandCollection Commands { get; }
	}
}
