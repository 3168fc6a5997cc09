using System.Drawing;
using System.Drawing.Drawing2D;

namespace DravoTec.WinForms.Internal
{
	// One cached entry of ChartPainter.MarkerResources: the brushes, pens and font made for
	// a set of attributes, with the attribute values they were made from, to tell when they must be made again.
	internal struct MarkerResourceEntry
	{
		/// <summary>
		/// A struct: copies share the same Brush, Pen and Font objects, so disposing them through
		/// one copy affects every copy.
		/// </summary>
		public Brush fillBrush;
		public FillMode fillMode;
		public Color color;
		public Color alternateColor;
		public HatchStyle pattern;
		public Image image;
		public int paneIndex;

		public Pen borderPen;
		public Pen linePen;
		public Pen outlinePen;
		public BorderEffect borderEffect;
		public Color lineColor;
		public LineInfo line;
		public LineInfo border;
		public GalleryProp typeProp;
		public bool hasBorder;

		public Font font;
		public short markerSize;
		public string fontName;
		public FontStyle fontStyle;
	}
}
