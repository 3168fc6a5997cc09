/*
 * Lets a gallery report which chart element lies at a given pixel.
 */
namespace DravoTec.WinForms.Internal
{
	public interface IGalleryTypeHitTest
	{
		IHitTestElement HitTest(PaintMarkBase paint, AttributesBase[] attributes, int x, int y);
	}
}
