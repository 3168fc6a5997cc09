using System.Drawing;

namespace DravoTec.WinForms
{
	// The chart's images, as the UI code under DravoTec.WinForms names them (Properties.Resources holds them).
	internal static class Resources
	{
		internal static Bitmap redXButton
		{
			get { return Properties.Resources.redXButton; }
		}

		internal static Bitmap DataFieldType
		{
			get { return Properties.Resources.DataFieldType; }
		}

		internal static Bitmap ScrollUpDown
		{
			get { return Properties.Resources.ScrollUpDown; }
		}

		internal static Bitmap updownarrows
		{
			get { return Properties.Resources.updownarrows; }
		}

		internal static class UIStrings
		{
		}
	}
}
