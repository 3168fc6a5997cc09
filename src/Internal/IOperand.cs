namespace DravoTec.WinForms.Internal
{
	// A node of an expression tree evaluated against one data item (a row of the data source).
	public interface IOperand<T>
	{
		T Evaluate(object item);
	}
}
