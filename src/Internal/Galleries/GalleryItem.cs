using DravoTec.WinForms.Internal.UI;

namespace DravoTec.WinForms.Internal.Galleries
{
	// One choice of the gallery menus: a gallery type, in 2D or 3D, with what choosing it does to the chart (or to one
	// series) and, optionally, a check of whether the chart's data suits it.
	public class GalleryItem : ImageListItem
	{
		public delegate void ApplyGalleryDelegate(Chart chart);

		public delegate void ApplySeriesGalleryDelegate(Chart chart, SeriesAttributes series);

		// Returns the gallery object the item would paint with, for the series-count check.
		public delegate IGalleryType ValidateGalleryDelegate(Chart chart);

		private readonly Gallery gallery;
		private readonly bool is3D;
		private readonly ApplyGalleryDelegate apply;
		private readonly ApplySeriesGalleryDelegate applySeries;
		private ValidateGalleryDelegate validation;

		public GalleryItem(string text, int imageIndex, Gallery gallery, bool is3D)
			: this(text, imageIndex, gallery, is3D, null, null)
		{
		}

		public GalleryItem(string text, int imageIndex, Gallery gallery, bool is3D, ApplyGalleryDelegate apply, ApplySeriesGalleryDelegate applySeries)
			: base(text, true, imageIndex)
		{
			this.gallery = gallery;
			this.is3D = is3D;
			this.apply = apply;
			this.applySeries = applySeries;
			this.Key = gallery.ToString();
		}

		public Gallery Gallery
		{
			get { return this.gallery; }
		}

		public bool Is3D
		{
			get { return this.is3D; }
		}

		public ValidateGalleryDelegate ValidationDelegate
		{
			get { return this.validation; }
			set { this.validation = value; }
		}

		// Applies the item to the whole chart.
		public void Apply(Chart chart)
		{
			if (this.apply != null)
				this.apply(chart);
			else if (this.applySeries != null)
				this.applySeries(chart, chart.AllSeries);
			else
				chart.Gallery = this.gallery;
			chart.View3D.Enabled = this.is3D;
		}

		// Applies the item to one series.
		public void Apply(Chart chart, SeriesAttributes series)
		{
			if (this.applySeries != null)
				this.applySeries(chart, series);
			else
				series.Gallery = this.gallery;
		}
	}
}
