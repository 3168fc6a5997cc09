/*
 * Carries what a handler needs to draw one command item: the graphics, font, bounds, list index,
 * command id and sub-id, all fixed when the args are built.
 */
using System;
using System.Drawing;

namespace SysaVo.WinForms.Internal
{
	public class DrawItemCmdEventArgs : EventArgs
	{
		private readonly Graphics graphics;
		private readonly Font font;
		private readonly Rectangle bounds;
		private readonly int index;
		private DrawItemCmdState state;
		private readonly int id;
		private readonly int subId;

		public DrawItemCmdEventArgs(Graphics graphics, Font font, Rectangle bounds, int index, DrawItemCmdState state, int id, int subId)
		{
			this.graphics = graphics;
			this.font = font;
			this.bounds = bounds;
			this.index = index;
			this.state = state;
			this.id = id;
			this.subId = subId;
		}

		public Graphics Graphics { get { return this.graphics; } }
		public Font Font { get { return this.font; } }
		public Rectangle Bounds { get { return this.bounds; } }
		public int Index { get { return this.index; } }
		public int ID { get { return this.id; } }
		public int SubID { get { return this.subId; } }

		/// <summary>
		/// The only writable member, so drawing code can change the item's state flags, and the
		/// change is seen by any code that keeps these args.
		/// </summary>
		public DrawItemCmdState State
		{
			get { return this.state; }
			set { this.state = value; }
		}
	}
}
