/*
 * Builds the gallery menu categories lazily and looks them up by name. GetCategory calls
 * BuildCategories on its first use. BuildCategories fills the static categories and allItems
 * dictionaries through Add, using Both, Only2D and Only3D to make 2D and 3D item pairs or single
 * items. The bar shapes are handled by ShapeApplier delegates, which set the series gallery and
 * its BarShape attribute together.
 */
using System.Collections.Generic;

namespace DravoTec.WinForms.Internal.Galleries {
	// The categories of the gallery menus (by the key of their menu container) and of the series gallery option form
	// (NOAXES, USEAXES). Each gallery is offered in 2D and in 3D; its picture in the gallery strip is the same for both.
	public static partial class GalleryItems {
		/// <summary>
		/// These are picture indexes for the cone and pyramid bars. Both use Gallery.Bar, so the
		/// usual rule (the gallery's value minus one) would give them the Bar picture.
		/// </summary>
		const int ImageConeBar = 20;
		const int ImagePyramidBar = 21;

		public static GalleryItem[] GetCategory(string name) {
			if (categories == null)
				BuildCategories();
			GalleryItem[] items;
			// An unknown name returns a new empty array rather than null, so callers can iterate
			// without checking.
			return categories.TryGetValue(name, out items) ? items : new GalleryItem[0];
		}

		static void BuildCategories() {
			categories = new Dictionary<string, GalleryItem[]>();
			allItems = new Dictionary<string, GalleryItem>();

			// When an item is applied to the whole chart, GalleryItem.Apply passes chart.AllSeries
			// to these delegates, so the shape is set on all series at once.
			GalleryItem.ApplySeriesGalleryDelegate rectangleBar = ShapeApplier(Gallery.Bar, BarShape.Rectangle);
			GalleryItem.ApplySeriesGalleryDelegate rectangleGantt = ShapeApplier(Gallery.Gantt, BarShape.Rectangle);
			GalleryItem.ApplySeriesGalleryDelegate coneBar = ShapeApplier(Gallery.Bar, BarShape.Cone);
			GalleryItem.ApplySeriesGalleryDelegate pyramidBar = ShapeApplier(Gallery.Bar, BarShape.Pyramid);

			Add("LINES", Both("Lines", Gallery.Lines), Both("Curve", Gallery.Curve), Both("Step", Gallery.Step));
			// Bar uses the rectangle applier, so choosing it resets a cone or pyramid shape that
			// an earlier item set.
			Add("BARS", Both("Bar", Gallery.Bar, (int)Gallery.Bar - 1, rectangleBar));
			Add("HBARS", Both("Horizontal Bar", Gallery.Gantt, (int)Gallery.Gantt - 1, rectangleGantt));
			Add("CONES", Both("Cone", Gallery.Bar, ImageConeBar, coneBar));
			Add("PYRAMID", Both("Pyramid", Gallery.Pyramid), Both("Pyramid Bar", Gallery.Bar, ImagePyramidBar, pyramidBar));
			Add("AREA", Both("Area", Gallery.Area), Both("Curve Area", Gallery.CurveArea));
			Add("BUBBLE", Both("Bubble", Gallery.Bubble));
			Add("PIEDOUGHNUT", Both("Pie", Gallery.Pie), Both("Doughnut", Gallery.Doughnut));
			// Cube exists only in 3D here, and on the next line Surface is 3D-only and Contour is
			// 2D-only.
			Add("SCATTER", Both("Scatter", Gallery.Scatter), Only3D("Cube", Gallery.Cube));
			Add("SURFACECONTOUR", Only3D("Surface", Gallery.Surface), Only2D("Contour", Gallery.Contour));
			Add("RADARPOLAR", Both("Radar", Gallery.Radar));
			Add("COMBINATION", Both("Pareto", Gallery.Pareto));
			Add("FINANCIAL", Both("High-Low-Close", Gallery.HighLowClose), Both("Open-High-Low-Close", Gallery.OpenHighLowClose), Both("Candlestick", Gallery.Candlestick));
			Add("NOAXES", Both("Pie", Gallery.Pie), Both("Doughnut", Gallery.Doughnut), Both("Pyramid", Gallery.Pyramid));
			Add("USEAXES", Both("Lines", Gallery.Lines), Both("Bar", Gallery.Bar, (int)Gallery.Bar - 1, rectangleBar),
				Both("Horizontal Bar", Gallery.Gantt, (int)Gallery.Gantt - 1, rectangleGantt), Both("Area", Gallery.Area),
				Both("Curve", Gallery.Curve), Both("Curve Area", Gallery.CurveArea), Both("Step", Gallery.Step),
				Both("Scatter", Gallery.Scatter), Both("Bubble", Gallery.Bubble), Both("Pareto", Gallery.Pareto),
				Both("High-Low-Close", Gallery.HighLowClose), Both("Open-High-Low-Close", Gallery.OpenHighLowClose),
				Both("Candlestick", Gallery.Candlestick));
		}

		static GalleryItem.ApplySeriesGalleryDelegate ShapeApplier(Gallery gallery, BarShape shape) {
			return delegate(Chart chart, SeriesAttributes series) {
				series.Gallery = gallery;
				series.SetAttribute(AttributeCode.BarShape, shape);
			};
		}

		static GalleryItem[] Both(string text, Gallery gallery) {
			// A gallery whose enum value is n gets picture n - 1.
			return Both(text, gallery, (int)gallery - 1, null);
		}

		static GalleryItem[] Both(string text, Gallery gallery, int image, GalleryItem.ApplySeriesGalleryDelegate applySeries) {
			// The two items share text, picture and applier; only the is3D flag differs.
			return new GalleryItem[] {
				new GalleryItem(text, image, gallery, false, null, applySeries),
				new GalleryItem(text, image, gallery, true, null, applySeries)
			};
		}

		static GalleryItem[] Only2D(string text, Gallery gallery) {
			return new GalleryItem[] { new GalleryItem(text, (int)gallery - 1, gallery, false) };
		}

		static GalleryItem[] Only3D(string text, Gallery gallery) {
			return new GalleryItem[] { new GalleryItem(text, (int)gallery - 1, gallery, true) };
		}

		static void Add(string category, params GalleryItem[][] groups) {
			List<GalleryItem> items = new List<GalleryItem>();
			foreach (GalleryItem[] group in groups) {
				foreach (GalleryItem item in group) {
					items.Add(item);
					// The key joins category, text and dimension, for example "BARS.Bar.2D". A
					// repeated key overwrites the earlier item. The same gallery listed under two
					// categories, such as Pie under PIEDOUGHNUT and NOAXES, becomes separate
					// objects with separate keys.
					allItems[category + "." + item.Text + (item.Is3D ? ".3D" : ".2D")] = item;
				}
			}
			// Assigning by key means a category added twice keeps only its last list.
			categories[category] = items.ToArray();
		}
	}
}
