using System.Drawing;

namespace DravoTec.WinForms.Internal
{
	// The point-label part of an AttributesBase (a value type: AttributesBase.Clone copies it with the rest).
	public struct PointLabelAttributesBase
	{
		public bool visible;
		public Font font;
		public Color textColor;
		public Color backColor;
		public Color borderColor;
		public short borderWidth;
		public StringAlignment alignment;
		public StringAlignment lineAlignment;
		public short angle;
		public Point offset;
		public string format;
		public bool richText;
	}
}
