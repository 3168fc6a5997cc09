namespace SysaVo.WinForms.Internal
{
	// A host whose user operations can be undone: an operation starts a save point,
	// then is either recorded (EndOperation) or dropped (CancelOperation).
	public interface IReversibleOperationProvider
	{
		bool BeginOperation();
		bool EndOperation(string text);
		bool CancelOperation();
	}
}
