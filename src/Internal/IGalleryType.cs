namespace DravoTec.WinForms.Internal
{
	// A gallery object is also what Chart.GalleryAttributes takes (IGallery).
	public interface IGalleryType : IGallery
	{
		int GetNumSeries(int gallery);
		GalleryProp GetProperties(int gallery);
		object GetAttr(int gallery, GalleryAttribute attribute, object argument, PaintMarkBase paint);
		void Paint(PaintMarkBase paint, AttributesBase[] attributes, LogicalItem[][] items);
	}
}
