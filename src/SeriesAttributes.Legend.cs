using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	// A series is listed in the legend by the series collection, or by its gallery when the gallery lists series itself (Bubble).
	public partial class SeriesAttributes : ILegendItem
	{
		int ILegendItem.Index
		{
			get { return this.Series; }
		}

		ILegendItemCollection ILegendItem.Collection
		{
			get
			{
				ILegendItemCollection gallery = this.GalleryType as ILegendItemCollection;
				if (gallery != null)
					return gallery;
				Chart chart = this.Ambient as Chart;
				return chart == null ? null : chart.Series as ILegendItemCollection;
			}
		}

		LegendItemReference ILegendItem.Parent
		{
			get { return null; }
		}

		string ILegendItem.LegendText
		{
			get { return this.Text; }
		}

		string ILegendItem.KeyText
		{
			get { return null; }
		}

		bool ILegendItem.ContinousMarker
		{
			get { return false; }
		}

		AttributesBase ILegendItem.GetAttributes(PaintMarkBase paintMark)
		{
			return paintMark.GetSeriesAttributes(this.Series);
		}

		bool ILegendItem.ShouldDrawLine(AttributesBase attributes)
		{
			return ((attributes.typeProp & GalleryProp.NeedPen) != 0) && !attributes.IsFlag(AttributesFlags.Show3D);
		}
	}
}
