using System.Drawing;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms.Adornments.Internal
{
	// what a client tells an adornment about the area it paints
	public struct AdornmentInfo
	{
		public Color clrBack;
		public Color clrExternal;
		public IAdornmentHost host;
		public IAdornment adornmentBack;
		public DockBorder dockBorder;
		public bool bNoBack;
		public bool bNoAdornment;
		public Point ptOffset;
		public int nParam;
		public Rectangle rBack;
	}
}
