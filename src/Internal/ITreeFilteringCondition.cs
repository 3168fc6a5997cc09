namespace DravoTec.WinForms.Internal
{
	// A filter given as an expression tree.
	public interface ITreeFilteringCondition
	{
		IOperand<bool> Tree { get; set; }
	}
}
