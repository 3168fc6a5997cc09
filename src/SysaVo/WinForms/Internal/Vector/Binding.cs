namespace SysaVo.WinForms.Internal.Vector
{
	// a "{Binding Name}" of a template: the painter sets Value before the template paints
	public class Binding
	{
		private readonly string name;
		private object value;

		public Binding(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return this.name; }
		}

		public object Value
		{
			get { return this.value; }
			set { this.value = value; }
		}
	}
}
