using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Galleries
{
	/// <summary>Represents the pie gallery: one slice per point of a series, its share of the series total.</summary>
	public class Pie : IGalleryType, IGallery, IExtension, IGalleryTypeHitTest
	{
		// the hole of a doughnut, in percent of the radius (0: a pie)
		private readonly int holePercent;
		private string designString;

		/// <summary>Initializes a new instance of the Pie class.</summary>
		public Pie() : this(0)
		{
		}

		internal Pie(int holePercent)
		{
			this.holePercent = holePercent;
		}

		#region IGalleryType Members

		int IGalleryType.GetNumSeries(int gallery)
		{
			return 1;
		}

		GalleryProp IGalleryType.GetProperties(int gallery)
		{
			return GalleryProp.OneSeries | GalleryProp.NoDetect | GalleryProp.Percentage | GalleryProp.NoCluster | GalleryProp.AcumSeries | GalleryProp.No3D;
		}

		object IGalleryType.GetAttr(int gallery, GalleryAttribute attribute, object argument, PaintMarkBase paint)
		{
			switch (attribute)
			{
				case GalleryAttribute.DesignString:
					this.designString = argument as string;
					break;
				case GalleryAttribute.Highlight:
					return Gallery.Pie;
			}
			return null;
		}

		// Each series (the first one in the cell) paints its slices in the plot bounds of its cell.
		void IGalleryType.Paint(PaintMarkBase paint, AttributesBase[] attributes, LogicalItem[][] items)
		{
			this.PaintSlices(paint, attributes[0], false);
		}

		#endregion

		IHitTestElement IGalleryTypeHitTest.HitTest(PaintMarkBase paint, AttributesBase[] attributes, int x, int y)
		{
			int point = this.PaintSlices(paint, attributes[0], true);
			if (point < 0)
				return null;
			return paint.SetHitPoint(attributes[0].seriesIndex, point, true, attributes[0].typeProp);
		}

		// Paints the slices clockwise from twelve o'clock, then their labels. hitTesting: stops at the first slice
		// painted on the hit pixel and returns its point (-1 when none is).
		private int PaintSlices(PaintMarkBase paint, AttributesBase attributes, bool hitTesting)
		{
			int series = attributes.seriesIndex;
			IData data = paint.m_scaleInfo.m_data;
			int count = data.Points;
			double total = 0.0;
			int maxSeparation = 0;
			AttributesBase[] pointAttributes = new AttributesBase[count];
			for (int point = 0; point < count; point++)
			{
				double value = data.Y[series, point];
				if (DataUnit.IsValueHidden(value) || value == 0.0)
					continue;
				total += Math.Abs(value);
				pointAttributes[point] = paint.GetPointAttributes(attributes, point);
				maxSeparation = Math.Max(maxSeparation, Separation(pointAttributes[point]));
			}
			if (total <= 0.0)
				return -1;

			Rectangle bounds = paint.m_plotAreaBounds;
			int radius = Math.Min(bounds.Width, bounds.Height) / 2 - 2;
			if (attributes.pointLabels.visible)
				radius -= (int)paint.m_gx.GetFontHeight(attributes.pointLabels.font);
			radius = (int)(radius * 100.0 / (100 + maxSeparation));
			if (radius <= 0)
				return -1;
			int centerX = bounds.Left + bounds.Width / 2;
			int centerY = bounds.Top + bounds.Height / 2;
			int hole = radius * this.holePercent / 100;

			PercLabelInfo labelInfo;
			paint.InitPercentageLabel(attributes, out labelInfo);
			List<PointLabel> labels = new List<PointLabel>();
			double angle = -90.0;
			for (int point = 0; point < count; point++)
			{
				AttributesBase pointAttr = pointAttributes[point];
				if (pointAttr == null)
					continue;
				double share = Math.Abs(data.Y[series, point]) / total;
				double sweep = share * 360.0;
				double middle = angle + sweep / 2.0;
				int offset = radius * Separation(pointAttr) / 100;
				int x, y;
				GeometryMath.GetEllipsePointRounded(middle, offset, offset, centerX, centerY, out x, out y);

				using (GraphicsPath path = SlicePath(x, y, radius, hole, angle, sweep))
					paint.m_gx.PaintPath(paint.GetFillBrush(pointAttr), paint.GetBorderPen(pointAttr), path);
				if (hitTesting && paint.HitTestCheck())
					return point;

				if (!hitTesting && pointAttr.pointLabels.visible)
				{
					PointLabel label = new PointLabel();
					label.Attributes = pointAttr;
					int labelX, labelY;
					GeometryMath.GetEllipsePointRounded(middle, (radius + hole) / 2, (radius + hole) / 2, x, y, out labelX, out labelY);
					label.Location = new Point(labelX, labelY);
					label.Text = paint.GetPercentageLabel(pointAttr, labelInfo, share, point);
					label.Text = paint.GetAxisLabelFromEvent(pointAttr.axisY, label.Text);
					labels.Add(label);
				}
				angle += sweep;
			}

			foreach (PointLabel label in labels)
				paint.PaintPointLabelAtLocation(label.Attributes, StringAlignment.Center, StringAlignment.Center, label.Text, label.Location);
			return -1;
		}

		// The separation of a slice from the center, in percent of the radius.
		private static int Separation(AttributesBase attributes)
		{
			return Math.Max(0, Math.Min(100, (int)attributes.sliceSeparation));
		}

		private static GraphicsPath SlicePath(int centerX, int centerY, int radius, int hole, double start, double sweep)
		{
			GraphicsPath path = new GraphicsPath();
			Rectangle outer = new Rectangle(centerX - radius, centerY - radius, radius * 2, radius * 2);
			if (hole <= 0)
			{
				path.AddPie(outer, (float)start, (float)sweep);
				return path;
			}
			Rectangle inner = new Rectangle(centerX - hole, centerY - hole, hole * 2, hole * 2);
			path.AddArc(outer, (float)start, (float)sweep);
			path.AddArc(inner, (float)(start + sweep), (float)-sweep);
			path.CloseFigure();
			return path;
		}

		public override string ToString()
		{
			if (this.designString != null)
				return this.designString;
			return this.holePercent > 0 ? "Doughnut" : "Pie";
		}

		private sealed class PointLabel
		{
			public AttributesBase Attributes;
			public Point Location;
			public string Text;
		}
	}

	/// <summary>Represents the doughnut gallery: a pie with a hole.</summary>
	public sealed class Doughnut : Pie
	{
		/// <summary>Initializes a new instance of the Doughnut class.</summary>
		public Doughnut() : base(50)
		{
		}
	}
}
