using System.Drawing;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// the chart as seen by the objects it contains: its frame, bars, palettes and axes
	public interface IContainerX
	{
		IFrame Frame { get; }

		ContainerFlags Flags { get; }

		ILicense License { get; }

		Rectangle PlotArea { get; }

		string[] PaletteNames { get; set; }

		bool ValidateSeriesGallery { get; set; }

		void AddBar(IDockableBar bar, bool keepTopZOrder);

		void RemoveBar(IDockableBar bar);

		bool SolveAttach(AttachOperation operation, ref int x, ref int y, ref double valueX, ref double valueY, AxisX axisX, AxisY axisY);

		IGalleryType GetGalleryObj(Gallery gallery);

		AttributesBase GetAttributesBase(int series, int point, PointAttributes attributes);

		Font DefaultFont();

		Color[] GetPaletteColors();
	}
}
