/*
 * Describes a scatter gallery as one horizontal XY series with markers, centered on axes; the
 * chart handles drawing, since Paint does nothing.
 */
using DravoTec.WinForms;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Galleries;

namespace DravoTec.WinForms.Galleries {
		public sealed class Scatter: IGalleryType, IGallery, IExtension {
			int IGalleryType.GetNumSeries(int coord) {
				return 1; }
			GalleryProp IGalleryType.GetProperties(int coord) {
				return GalleryProp.Horz|GalleryProp.Marker|GalleryProp.XY|GalleryProp.Centered|GalleryProp.Axis;
			}
			/// <summary>
			/// Highlight is answered with the Lines gallery; other attributes get null.
			/// </summary>
			object IGalleryType.GetAttr(int coord, GalleryAttribute attr, object arg1, PaintMarkBase pb) {
				switch (attr) {
				case GalleryAttribute.Highlight:
					return Gallery.Lines;
				}
				return null;
			}
			public override string ToString() { return "Scatter"; }
			void IGalleryType.Paint(PaintMarkBase pb, AttributesBase[] attrs, LogicalItem[][] points) {}
		}
}
