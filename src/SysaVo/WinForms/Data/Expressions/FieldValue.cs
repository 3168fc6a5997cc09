using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace SysaVo.WinForms.Data.Expressions
{
	// The value of a data field in the evaluated item; read from a file, the field is read by its path.
	public class FieldValue : IOperand<object>, IPersistable
	{
		private DataField field;

		private FieldValue()
		{
		}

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

		void IPersistable.Save(IPersistWriter writer)
		{
			writer.WriteObject("Field", this.field, null);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			bool found;
			this.field = (DataField)reader.ReadObject("Field", null, null, out found);
		}
	}
}
