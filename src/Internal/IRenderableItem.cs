namespace DravoTec.WinForms.Internal
{
	// what a macro of a format string expands to
	public interface IRenderableItem
	{
		object Value { get; set; }
	}
}
