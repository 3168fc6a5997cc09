/*
 * Hosts a single gallery popup form for one chart-type category, whose name the subclass supplies
 * through GetCategoryName. The container shows itself only when that form reports the category as
 * visible for the chart. The static GetContainerType maps a chart's gallery and bar shape to the
 * concrete container type.
 */
using System;
using System.Windows.Forms;

namespace DravoTec.WinForms.Internal.UI
{
	internal abstract class GalleryMenuContainer : MenuContainer
	{
		public GalleryMenuContainer()
		{
			// The abstract GetCategoryName is called here, before the subclass constructor body
			// runs, so an override must return its name without relying on fields the subclass
			// sets in its constructor.
			m_galleryForm = new GalleryPopupForm(this.GetCategoryName());
			base.AutoSize = true;
			base.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		}

		public override void CreateSubControls()
		{
			base.SubControls.Add(this.m_galleryForm);
		}

		protected abstract string GetCategoryName();

		public override void Reset()
		{
		}

		/// <summary>
		/// Visibility comes from the popup form, which answers false for a hidden category and
		/// otherwise reports whether any item of the category passes validation.
		/// </summary>
		protected override bool ShouldShow(object chart)
		{
			return this.m_galleryForm.IsCategoryVisible(chart as Chart);
		}

		/// <summary>
		/// Bar and Gantt branch again on bar shape, so a Gantt with Cone shape yields
		/// GalleryConeContainer while a rectangular Gantt yields GalleryHorizontalBarContainer. Any
		/// gallery or bar shape not listed leaves the result null.
		/// </summary>
		internal static Type GetContainerType(AttributesBase attributes)
		{
			Type type = null;
			switch (attributes.gallery)
			{
			case Gallery.Lines:
			case Gallery.Curve:
			case Gallery.Step:
				type = typeof(GalleryLineContainer);
				break;
			case Gallery.Bar:
				switch (attributes.barShape)
				{
				case BarShape.Rectangle:
					type = typeof(GalleryBarContainer);
					break;
				case BarShape.Cone:
					type = typeof(GalleryConeContainer);
					break;
				case BarShape.Pyramid:
					type = typeof(GalleryPyramidContainer);
					break;
				}
				break;
			case Gallery.Area:
			case Gallery.CurveArea:
				type = typeof(GalleryAreaContainer);
				break;
			case Gallery.Scatter:
			case Gallery.Cube:
				type = typeof(GalleryScatterContainer);
				break;
			case Gallery.Pie:
			case Gallery.Doughnut:
				type = typeof(GalleryPieDoughnutContainer);
				break;
			case Gallery.Pareto:
				type = typeof(GalleryCombinationContainer);
				break;
			case Gallery.HighLowClose:
			case Gallery.OpenHighLowClose:
			case Gallery.Candlestick:
				type = typeof(GalleryFinancialContainer);
				break;
			case Gallery.Surface:
			case Gallery.Contour:
				type = typeof(GallerySurfaceContourContainer);
				break;
			case Gallery.Radar:
				type = typeof(GalleryRadarPolarContainer);
				break;
			case Gallery.Pyramid:
				type = typeof(GalleryPyramidContainer);
				break;
			case Gallery.Bubble:
				type = typeof(GalleryBubbleContainer);
				break;
			case Gallery.Gantt:
				switch (attributes.barShape)
				{
				case BarShape.Rectangle:
					type = typeof(GalleryHorizontalBarContainer);
					break;
				case BarShape.Cone:
					type = typeof(GalleryConeContainer);
					break;
				case BarShape.Pyramid:
					type = typeof(GalleryPyramidContainer);
					break;
				}
				break;
			}
			return type;
		}

		private GalleryPopupForm m_galleryForm;
	}
}
