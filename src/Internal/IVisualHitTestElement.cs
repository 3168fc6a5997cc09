using System.Drawing;

namespace DravoTec.WinForms.Internal
{
	// A hit-test element that shows colours and a font (used to draw its highlight and tooltip).
	public interface IVisualHitTestElement
	{
		Color ForeColor { get; }
		Color BackColor { get; }
		Font Font { get; }
	}
}
