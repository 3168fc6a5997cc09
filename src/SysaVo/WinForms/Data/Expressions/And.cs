/*
 * Combines two boolean operands into one that is true for an item only when both are; the right
 * operand runs only when the left is true, since && short-circuits. Save and Load write and read
 * the two operands as nested objects named Left and Right.
 */
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace SysaVo.WinForms.Data.Expressions
{
	public class And : IOperand<bool>, IPersistable
	{
		private IOperand<bool> left;
		private IOperand<bool> right;

		private And()
		{
		}

		public And(IOperand<bool> left, IOperand<bool> right)
		{
			this.left = left;
			this.right = right;
		}

		public IOperand<bool> Left
		{
			get { return this.left; }
		}

		public IOperand<bool> Right
		{
			get { return this.right; }
		}

		public bool Evaluate(object item)
		{
			return this.left.Evaluate(item) && this.right.Evaluate(item);
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			writer.WriteObject("Left", this.left, null);
			writer.WriteObject("Right", this.right, null);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			bool found;
			this.left = (IOperand<bool>)reader.ReadObject("Left", null, null, out found);
			this.right = (IOperand<bool>)reader.ReadObject("Right", null, null, out found);
		}
	}
}
