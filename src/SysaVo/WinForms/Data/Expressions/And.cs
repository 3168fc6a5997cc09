using DravoTec.WinForms.Internal;

namespace SysaVo.WinForms.Data.Expressions
{
	public class And : IOperand<bool>
	{
		private readonly IOperand<bool> left;
		private readonly IOperand<bool> right;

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
	}
}
