/*
 * Fourteen partial classes each override GetCategoryName with the same one-line body, returning
 * the container's Key unchanged. No other member is added here.
 */
namespace DravoTec.WinForms.Internal.UI
{
	// Each gallery container shows the gallery category named by its key.
	internal partial class GalleryExtensionContainer
	{
		protected override string GetCategoryName()
		{
			// The key is passed through as is, so a null or misspelled Key becomes the category
			// name unchanged.
			return this.Key;
		}
	}

	internal partial class GalleryLineContainer
	{
		protected override string GetCategoryName()
		{
			return this.Key;
		}
	}

	internal partial class GalleryBarContainer
	{
		protected override string GetCategoryName()
		{
			return this.Key;
		}
	}

	internal partial class GalleryHorizontalBarContainer
	{
		protected override string GetCategoryName()
		{
			return this.Key;
		}
	}

	internal partial class GalleryConeContainer
	{
		protected override string GetCategoryName()
		{
			// Same body as every other override here, with no per-type mapping.
			return this.Key;
		}
	}

	internal partial class GalleryAreaContainer
	{
		protected override string GetCategoryName()
		{
			return this.Key;
		}
	}

	internal partial class GalleryBubbleContainer
	{
		protected override string GetCategoryName()
		{
			return this.Key;
		}
	}

	internal partial class GalleryPieDoughnutContainer
	{
		protected override string GetCategoryName()
		{
			return this.Key;
		}
	}

	internal partial class GalleryPyramidContainer
	{
		protected override string GetCategoryName()
		{
			return this.Key;
		}
	}

	internal partial class GalleryScatterContainer
	{
		protected override string GetCategoryName()
		{
			return this.Key;
		}
	}

	internal partial class GallerySurfaceContourContainer
	{
		protected override string GetCategoryName()
		{
			return this.Key;
		}
	}

	internal partial class GalleryRadarPolarContainer
	{
		protected override string GetCategoryName()
		{
			return this.Key;
		}
	}

	internal partial class GalleryCombinationContainer
	{
		protected override string GetCategoryName()
		{
			return this.Key;
		}
	}

	internal partial class GalleryFinancialContainer
	{
		protected override string GetCategoryName()
		{
			// Changing how categories are named means changing all fourteen overrides alike.
			return this.Key;
		}
	}
}
