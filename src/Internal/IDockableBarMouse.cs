using System.Drawing;
using System.Windows.Forms;

namespace DravoTec.WinForms.Internal
{
	// mouse messages the frame routes to the bar under the cursor
	public interface IDockableBarMouse
	{
		void OnMouseDown(MouseEventArgs e);

		void OnMouseUp(MouseEventArgs e);

		void OnMouseMove(MouseEventArgs e);

		void OnMouseClick(MouseEventArgs e);

		void OnMouseDoubleClick(MouseEventArgs e);

		void OnMouseHover(Point location);

		void OnMouseEnter();

		void OnMouseLeave();

		void OnCancel();
	}
}
