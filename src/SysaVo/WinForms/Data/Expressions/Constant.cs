/*
 * Holds one value that each evaluation returns unchanged, whatever item is passed in. It saves and
 * restores that value through the persistence writer and reader under the name "Value".
 */
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace SysaVo.WinForms.Data.Expressions
{
	// A fixed value.
	public class Constant : IOperand<object>, IPersistable
	{
		private object value;

		private Constant()
		{
		}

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

		void IPersistable.Save(IPersistWriter writer)
		{
			writer.WriteObject("Value", this.value, null);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			bool found;
			this.value = reader.ReadObject("Value", null, null, out found);
		}
	}
}
