/*
 * Holds the state the painter's other parts share (the chart, its ambient owner, marker resources,
 * the hit-test point object, the label organizer) and a few small helpers. AdjustColor turns
 * colors gray in monochrome style, AddPoints builds vertical runs of points, and GetPaneRectangles
 * returns a sequence built from the panes and scale info.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The fields and helpers that the other parts of ChartPainter use and declare nowhere.
	internal sealed partial class ChartPainter
	{
		private Chart m_chart;
		private IAmbient m_chartOwner;
		private MarkerResources m_markerResources;
		private PointAttributesUIObject m_hitPointObject;
		private PointLabelOrganizer m_labelArranger;
		private Bitmap m_hitTestBitmap;
		private bool m_isStacked;
		private Brush m_blackBrush;
		private Pen m_blackPen;

		private Chart Chart => this.m_chart;
		private IAmbient Ambient => this.m_chartOwner;
		private Chart PointLabelHost => this.m_chart;
		internal Brush BlackBrush => Brushes.Black;

		private Color AdjustColor(Color color)
		{
			if (!this.IsStyle(ChartStyles.Monochrome) || color.IsEmpty)
				return color;
			// Weighted gray with integer division: pure red (255, 0, 0) gives 7650 / 100 = 76. The
			// original alpha is kept.
			int gray = (color.R * 30 + color.G * 59 + color.B * 11) / 100;
			return Color.FromArgb(color.A, gray, gray, gray);
		}

		/// <summary>
		/// Every point added shares the X pixel of the item at lastIndex. The first Y comes from
		/// the oldest of the count items, so lastIndex - count + 1 must not be negative. With count
		/// 1, only that single point is added.
		/// </summary>
		private static void AddPoints(LogicalItem[] items, int lastIndex, int count, int yValue1, int yValue2, List<Point> points, GetYPixelDelegate getYDelegate)
		{
			int x = items[lastIndex].xValuePixel;
			int first = getYDelegate(ref items[lastIndex - count + 1]);
			int last = getYDelegate(ref items[lastIndex]);
			points.Add(new Point(x, first));
			if (count > 1)
			{
				points.Add(new Point(x, yValue1));
				points.Add(new Point(x, yValue2));
				points.Add(new Point(x, last));
			}
		}

		private static IEnumerable<Rectangle> GetPaneRectangles(IEnumerable<Pane> panes, ScaleInfoBase scaleInfo)
		{
			PaneRectangleSequence sequence = new PaneRectangleSequence(-2);
			sequence.m_panesParam = panes;
			sequence.m_scaleInfoParam = scaleInfo;
			return sequence;
		}

		private sealed partial class MarkerResources
		{
			private MarkerResourceEntry[] entries;
		}

		private sealed partial class PaneRectangleSequence
		{
			private int m_state;
			private int m_threadId;
			private Rectangle m_current;
			private IEnumerable<Pane> m_panes;
			public IEnumerable<Pane> m_panesParam;
			private ScaleInfoBase m_scaleInfo;
			public ScaleInfoBase m_scaleInfoParam;
			private IEnumerator<Pane> m_paneEnumerator;
			private Pane m_pane;
		}
	}
}
