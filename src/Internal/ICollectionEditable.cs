namespace DravoTec.WinForms.Internal
{
	// Implemented by collections that a designer edits as a whole; EndEdit closes the edit.
	public interface ICollectionEditable
	{
		void EndEdit();
	}
}
