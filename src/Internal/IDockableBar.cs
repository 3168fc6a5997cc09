using System.Drawing;
using DravoTec.WinForms.Adornments.Internal;

namespace DravoTec.WinForms.Internal
{
	// a bar the frame docks on one side of the client (legend box, data grid, toolbar)
	public interface IDockableBar
	{
		bool Visible { get; }

		DockArea Dock { get; }

		int Width { get; }

		int Height { get; }

		int ZOrder { get; }

		int ExternalGap { get; }

		Rectangle ClientRectangle { get; }

		IFrame Frame { get; }

		void AddToFrame(IFrame frame);

		void RecalcLayout(BarLayoutEventArgs e);

		bool Paint(PaintBar paintBar, ref PaintInfo paintInfo);

		bool PaintTest(PaintBar paintTest);

		bool PaintTest(LayoutFlag layoutTest);

		int BarEvent(BarEvent barEvent, object param);
	}
}
