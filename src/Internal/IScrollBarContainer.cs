namespace DravoTec.WinForms.Internal
{
	// the owner of an embedded scroll bar, told when the thumb moves
	public interface IScrollBarContainer
	{
		void UpdateScrollPosition(EmbeddedScrollBar scrollBar);
	}
}
