using DravoTec.WinForms.Internal.Galleries;

namespace DravoTec.WinForms.Internal
{
	// A named group of gallery items that an extension adds to the gallery menu.
	public sealed class GalleryCategory
	{
		private readonly string name;
		private readonly GalleryItem[] galleryItems;

		public GalleryCategory(string name, GalleryItem[] galleryItems)
		{
			this.name = name;
			this.galleryItems = galleryItems;
		}

		public string Name
		{
			get { return this.name; }
		}

		public GalleryItem[] GalleryItems
		{
			get { return this.galleryItems; }
		}
	}
}
