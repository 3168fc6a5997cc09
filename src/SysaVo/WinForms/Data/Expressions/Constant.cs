using DravoTec.WinForms.Internal;

namespace SysaVo.WinForms.Data.Expressions
{
	// A fixed value.
	public class Constant : IOperand<object>
	{
		private readonly object value;

		public Constant(object value)
		{
			this.value = value;
		}

		public object Value
		{
			get { return this.value; }
		}

		public object Evaluate(object item)
		{
			return this.value;
		}
	}
}
