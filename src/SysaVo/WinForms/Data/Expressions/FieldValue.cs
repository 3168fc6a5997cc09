using DravoTec.WinForms.Internal;

namespace SysaVo.WinForms.Data.Expressions
{
	// The value of a data field in the evaluated item.
	public class FieldValue : IOperand<object>
	{
		private readonly DataField field;

		public FieldValue(DataField field)
		{
			this.field = field;
		}

		public DataField Field
		{
			get { return this.field; }
		}

		public object Evaluate(object item)
		{
			return this.field.GetValue(item);
		}
	}
}
