namespace DravoTec.WinForms.Internal
{
	// Marks the objects that the Chart.GalleryAttributes property accepts.
	public interface IGallery
	{
	}
}
