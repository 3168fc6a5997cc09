using System;

namespace SysaVo.WinForms.Internal
{
	public delegate void CommandEventHandler(object sender, CommandsEventArgs e);

	// A command was run: its id, the sub-item picked (radio group offset, palette index...),
	// the element whose menu it came from, and whether the handler lets the default processing go on.
	public class CommandsEventArgs : EventArgs
	{
		public int nID;
		public int nID2;
		public ICommandContext context;
		public CommandEventNotify nNotify;
		public bool bContinue;

		public CommandsEventArgs(int id, int subId, ICommandContext context, CommandEventNotify notify)
		{
			this.nID = id;
			this.nID2 = subId;
			this.context = context;
			this.nNotify = notify;
		}
	}
}
