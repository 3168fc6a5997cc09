using DravoTec.WinForms;

namespace SysaVo.WinForms.Internal
{
	// A graphics target handed to code that paints through a ChartPainter (a title drawn inside a shape):
	// it becomes a painter on that graphics.
	internal sealed class SeriesValueSource
	{
		private readonly IGraphicsEx graphics;

		internal SeriesValueSource(IGraphicsEx graphics)
		{
			this.graphics = graphics;
		}

		public static implicit operator ChartPainter(SeriesValueSource source)
		{
			return new ChartPainter(source.graphics);
		}
	}
}
