using DravoTec.WinForms.Internal;

namespace SysaVo.WinForms.Internal
{
	// One macro of a format string, as FormatStringExpander parsed it (the chart's Token derives from it).
	public abstract class ExpandableMacro
	{
		private string text;
		private string value;
		private bool isField;
		private int index;
		private int offset;
		private IRenderableItem renderableItem;

		internal void Init(string text, string value, bool isField, int index, int offset)
		{
			this.text = text;
			this.value = value;
			this.isField = isField;
			this.index = index;
			this.offset = offset;
		}

		// The macro as written in the format.
		public string Text
		{
			get { return this.text; }
		}

		// The macro name ("v", "SeriesText") or the field name.
		public string Value
		{
			get { return this.value; }
		}

		public bool IsField
		{
			get { return this.isField; }
		}

		// Series offset.
		public int Index
		{
			get { return this.index; }
		}

		// Point offset.
		public int Offset
		{
			get { return this.offset; }
		}

		// The item that shows the value, when the format chose one.
		public IRenderableItem RenderableItem
		{
			get { return this.renderableItem; }
			set { this.renderableItem = value; }
		}
	}
}
