using System.Drawing;

namespace SysaVo.WinForms.Internal.Vector
{
	// a color given in a template for a fill, a stroke or a foreground
	public class SolidColorBrush
	{
		private readonly Color color;

		public SolidColorBrush(Color color)
		{
			this.color = color;
		}

		public Color Color
		{
			get { return this.color; }
		}
	}
}
