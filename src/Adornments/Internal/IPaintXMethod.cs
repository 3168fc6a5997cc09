namespace DravoTec.WinForms.Adornments.Internal
{
	// paint stages notified to extensions
	public enum IPaintXMethod
	{
		/// <summary>
		/// Explicit values keep each stage's number fixed regardless of declaration order.
		/// </summary>
		PaintBackground = 0,
		PaintBefore = 1,
		PaintAfter = 2,
		PaintRecalc = 3
	}
}
