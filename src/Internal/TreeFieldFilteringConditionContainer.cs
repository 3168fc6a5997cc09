using SysaVo.WinForms.Data;

namespace DravoTec.WinForms.Internal
{
	// One condition on one field, as edited by the filter editor (for example "Amount > 100").
	public class TreeFieldFilteringConditionContainer : ITreeFilteringCondition
	{
		private readonly DataField field;
		private IOperand<bool> tree;

		public TreeFieldFilteringConditionContainer(DataField field)
		{
			this.field = field;
		}

		public TreeFieldFilteringConditionContainer(DataField field, IOperand<bool> tree)
		{
			this.field = field;
			this.tree = tree;
		}

		public DataField Field
		{
			get { return this.field; }
		}

		public IOperand<bool> Tree
		{
			get { return this.tree; }
			set { this.tree = value; }
		}

		// An incomplete condition (no tree yet) lets every item pass.
		public bool Evaluate(object item)
		{
			return this.tree == null || this.tree.Evaluate(item);
		}
	}
}
