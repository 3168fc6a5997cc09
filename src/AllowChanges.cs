using System;

namespace DravoTec.WinForms
{
	/// <summary>Specifies which changes the user is allowed to make to the chart.</summary>
	[Flags]
	public enum AllowChanges : int
	{
		/// Allow dragging.
		AllowDrag = 1,
		/// Allow changing the axis step.
		AxisStep = 2,
		/// Allow changing the gallery of the whole chart.
		GlobalGallery = 4,
		/// Allow changing the gallery of a series.
		SeriesGallery = 8,
		/// Allow changing the 3D view.
		View3D = 16,
		/// Allow changing the axis scale.
		AxisScale = 32,
		/// Allow changing the titles.
		Titles = 64,
		/// Allow changing the fonts.
		Fonts = 128,
		/// Allow printing.
		Print = 256,
		/// Allow rotating.
		Rotate = 512,
		/// Allow using the clipboard.
		Clipboard = 1024,
		/// Allow switching to a logarithmic scale.
		LogarithmicScale = 2048,
		/// Allow resizing the panes.
		ResizePanes = 4096,
		/// Default set of allowed changes.
		Default = 4094,
		/// Allow all changes.
		All = 1073741824,
	}
}
