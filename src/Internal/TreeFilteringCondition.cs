using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// A filter whose items pass when its expression tree is true (all pass when there is no tree).
	public class TreeFilteringCondition : IFilteringCondition, ITreeFilteringCondition, IPersistable
	{
		private IOperand<bool> tree;

		public TreeFilteringCondition()
		{
		}

		public TreeFilteringCondition(IOperand<bool> tree)
		{
			this.tree = tree;
		}

		public IOperand<bool> Tree
		{
			get { return this.tree; }
			set { this.tree = value; }
		}

		public bool Evaluate(object item, DataFieldCollection fields)
		{
			return this.tree == null || this.tree.Evaluate(item);
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			writer.WriteObject("Tree", this.tree, null);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			bool found;
			this.tree = (IOperand<bool>)reader.ReadObject("Tree", null, null, out found);
		}
	}
}
