global using BorderEffect = DravoTec.WinForms.Adornments.LineEffect;

namespace DravoTec.WinForms.Adornments
{
	// how the border of a marker or a bar is colored from its fill color;
	// callers name it BorderEffect too (AttributesBase.borderEffect compared with LineEffect.None)
	public enum LineEffect
	{
		None = 0,
		Raised = 1,
		Dark = 2,
		Opposite = 3,
		Light = 4
	}
}
