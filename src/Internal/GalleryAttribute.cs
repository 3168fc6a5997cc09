using System;

namespace DravoTec.WinForms.Internal
{
	// What IGalleryType.GetAttr is asked for.
	public enum GalleryAttribute
	{
		DesignString,
		DesignObject,
		Highlight,
		NumSeriesPaint,
		ToolTipFormat
	}

	// Added to the hit type passed with GalleryAttribute.ToolTipFormat; above the HitType values.
	[Flags]
	public enum GalleryAttrFlag
	{
		None = 0,
		XData = 0x10000,
		IniData = 0x20000
	}
}
