/*
 * Keeps one static table of default element colors, indexed by ElementColor and sized to
 * TitlesFore + 1, and answers GetElementColor from it. TitlesFore is the one exception: it returns
 * the chart's foreColor while ShouldSerializeForeColor is true.
 */
using System.Drawing;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	public partial class Chart
	{
		// The default color of each chart element: what an element shows while its own color is not set.
		private static readonly Color[] elementColors = CreateElementColors();

		private static Color[] CreateElementColors()
		{
			// The table only holds values up to TitlesFore, so a higher ElementColor index throws
			// IndexOutOfRangeException in GetElementColor. Any slot not assigned below stays
			// default(Color), which is Color.Empty.
			Color[] colors = new Color[(int)ElementColor.TitlesFore + 1];
			colors[(int)ElementColor.Background] = Color.White;
			colors[(int)ElementColor.AlternateBackground] = Color.FromArgb(236, 240, 246);
			colors[(int)ElementColor.AxesAndGridlines] = Color.FromArgb(192, 192, 192);
			colors[(int)ElementColor.AxesAlternate] = Color.FromArgb(160, 160, 160);
			colors[(int)ElementColor.Axis] = Color.FromArgb(128, 128, 128);
			colors[(int)ElementColor.AxisShady] = Color.FromArgb(96, 96, 96);
			colors[(int)ElementColor.AxisLabels] = Color.Black;
			colors[(int)ElementColor.AxisSections] = Color.FromArgb(232, 232, 232);
			colors[(int)ElementColor.BackDataArea] = Color.FromArgb(224, 224, 224);
			colors[(int)ElementColor.BaseArea] = Color.FromArgb(208, 208, 208);
			colors[(int)ElementColor.Border] = Color.FromArgb(128, 128, 128);
			colors[(int)ElementColor.BorderLight] = Color.FromArgb(224, 224, 224);
			colors[(int)ElementColor.CustomGridLines] = Color.FromArgb(192, 0, 0);
			colors[(int)ElementColor.DataArea] = Color.White;
			colors[(int)ElementColor.DataBackground] = Color.White;
			colors[(int)ElementColor.HighlightBackText] = Color.FromArgb(255, 255, 225);
			colors[(int)ElementColor.HighlightBorder] = Color.Black;
			colors[(int)ElementColor.HighlightText] = Color.Black;
			colors[(int)ElementColor.LegendBackground] = Color.Transparent;
			colors[(int)ElementColor.LegendText] = Color.Black;
			colors[(int)ElementColor.PointLabels] = Color.Black;
			colors[(int)ElementColor.ScrollBar] = Color.FromArgb(240, 240, 240);
			colors[(int)ElementColor.ScrollBar3D] = Color.FromArgb(224, 224, 224);
			colors[(int)ElementColor.TitlesBack] = Color.Transparent;
			colors[(int)ElementColor.TitlesFore] = Color.Black;
			return colors;
		}

		Color IDisplayAmbient.GetElementColor(ElementColor color)
		{
			// the text colour set on the chart is the one of its titles
			if (color == ElementColor.TitlesFore && this.ShouldSerializeForeColor())
				return this.foreColor;
			// Every other element, and TitlesFore without a fore color of the chart's own, gets
			// the table default.
			return elementColors[(int)color];
		}
	}
}
