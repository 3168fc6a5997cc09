using System;

namespace DravoTec.WinForms.Internal
{
	// notifications the frame and the bar send to a docked bar
	public enum BarEvent
	{
		Init = 0,
		BestSize = 1,
		ChangeClient = 2,
		ChangeDock = 3,
		SizeChanged = 4,
		VisibleChanged = 5,
		PrepareGraphics = 6,
		ChangeColors = 7,
		SetDoubleBuffer = 8
	}

	[Flags]
	public enum ContainerFlags
	{
		Designer = 0x1
	}

	// where the border of a docked bar is drawn
	public enum DockBorder
	{
		None = 0,
		External = 1,
		Internal = 2
	}

	public enum DockableBarMouseMessage
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseClick = 2,
		MouseDoubleClick = 3,
		MouseHover = 4,
		MouseLeave = 5,
		MouseMove = 6
	}
}
