/*
 * Carries the graphics, font, index and id of a menu item being measured, and brings back the size
 * a measurer such as PaintXP.OnMeasureItem sets.
 */
using System;
using System.Drawing;

namespace SysaVo.WinForms.Internal
{
	public class MeasureItemCmdEventArgs : EventArgs
	{
		private readonly Graphics graphics;
		private readonly Font font;
		private readonly int index;
		private readonly int id;

		public MeasureItemCmdEventArgs(Graphics graphics, Font font, int index, int id)
		{
			this.graphics = graphics;
			this.font = font;
			this.index = index;
			this.id = id;
		}

		public Graphics Graphics { get { return this.graphics; } }
		public Font Font { get { return this.font; } }
		public int Index { get { return this.index; } }
		public int ID { get { return this.id; } }
		/// <summary>
		/// Set by the handler; the width and height stay 0 until something sets them.
		/// </summary>
		public int ItemWidth { get; set; }
		public int ItemHeight { get; set; }
	}
}
