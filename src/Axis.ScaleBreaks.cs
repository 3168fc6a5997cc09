/*
 * Draws an axis scale break as a shaded zigzag band between two adjacent scales of an axis.
 * PaintInterlacedGrid places the band halfway between the high scale's maximum and the low scale's
 * minimum, and clips drawing to the axis and plot rectangles. AddZigzagPoints then builds the
 * jagged edge, PaintBackground fills a strip behind it with the chart background, and seven offset
 * polylines are drawn on top. The graphics clip is replaced while painting and put back at the end
 * of each paint method.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
  /// <summary>
  /// Represents a Chart Axis.
  /// </summary>
  public abstract partial class Axis
  {
    #region Methods

    /// <summary>
    /// Paints the break between highScale and lowScale. It returns early without drawing if the
    /// start point falls outside the union of the axis and plot-area bounds.
    /// </summary>
    private void PaintInterlacedGrid(AxisScale lowScale, AxisScale highScale, bool vertical, ChartPainter painter,
      AxisPaintState state, Rectangle[] sectionBounds)
    {
      int segmentLength = 8;
      int segmentDepth = 3;
      int left = Math.Min(PaintBounds.Left, painter.m_plotAreaBounds.Left);
      int right = Math.Max(PaintBounds.Right, painter.m_plotAreaBounds.Right);
      int top = Math.Min(PaintBounds.Top, painter.m_plotAreaBounds.Top);
      int bottom = Math.Max(PaintBounds.Bottom, painter.m_plotAreaBounds.Bottom);
      Rectangle area = Rectangle.FromLTRB(left, top, right, bottom);
      IGraphicsEx gx = painter.m_gx;
      Color lineColor = painter.IsStyle(ChartStyles.Monochrome) ? Color.Black : TextColor;
      // One pen per pixel row of the band: white edges, lineColor rows, faint black shading, and a
      // transparent row that the drawing loop skips.
      Color[] colors = new Color[7]
      {
        Color.FromArgb(102, Color.White),
        Color.FromArgb(128, lineColor),
        Color.FromArgb(38, Color.Black),
        Color.FromArgb(12, Color.Black),
        Color.Transparent,
        Color.FromArgb(128, lineColor),
        Color.FromArgb(102, Color.White)
      };
      // Midpoint between the two scale ends, moved back by six pixels so that the seven rows end
      // at the midpoint. For example, a high maximum at 100 and a low minimum at 140 give 120,
      // then 114, so the rows cover 114 through 120.
      int position = ToAbsolutePosition(painter.m_scaleInfo, highScale, highScale.ValidatedMax) +
                     (ToAbsolutePosition(painter.m_scaleInfo, lowScale, lowScale.ValidatedMin) -
                      ToAbsolutePosition(painter.m_scaleInfo, highScale, highScale.ValidatedMax)) / 2;
      position -= colors.Length - 1;
      Point start = vertical ? new Point(position, area.Top) : new Point(area.Left, position);
      if (!area.Contains(start))
        return;
      Color interlacedColor = Grids.InterlacedColor;
      for (int index = 0;
           index < colors.Length;
           ++index)
      {
        // Each pen color may be adjusted in place before drawing starts.
        GetHighlightState(painter, ref colors[index], ref interlacedColor);
      }
      GraphicsRegion clip = gx.Clip;
      GraphicsPath graphicsPath = new GraphicsPath();
      Rectangle axisBounds = PaintBounds;
      Rectangle plotBounds = painter.m_plotAreaBounds;
      AxesStyle axesStyle = painter.m_axesStyle;
      // Only these three styles give lineOffset a nonzero value.
      bool frameStyle = axesStyle == AxesStyle.YAxisOnly ||
                        axesStyle == AxesStyle.Math || axesStyle == AxesStyle.FlatFrame;
      Pane pane = GetPaneIfPossible();
      bool hasFarAxis = false;
      if (pane != null)
      {
        // Records whether any Y axis of the pane sits at the far position; this stays false when
        // there is no pane.
        foreach (AxisY axisY in pane.Axes)
          hasFarAxis |= axisY.Position == AxisPosition.Far;
      }
      // Half the Y axis line width, or 0 without a pane or in other styles.
      int lineOffset = pane != null && frameStyle ? pane.AxisY.Line.Width / 2 : 0;
      int tickOffset = state.tickStart / 2;
      // Moves the edges of the axis and plot rectangles by half the tick start and half the axis
      // line width, depending on whether the axis is inside and visible.
      if (state.isInside)
      {
        if (state.isVisible)
        {
          plotBounds.Height -= lineOffset;
          axisBounds.Y += tickOffset + 1;
        }
        else
        {
          if (axesStyle == AxesStyle.FlatFrame)
          {
            plotBounds.Y += lineOffset;
            plotBounds.Height -= lineOffset + 1;
          }
          else
          {
            plotBounds.Y -= 1;
            plotBounds.Height += 1;
          }
          axisBounds.Y -= tickOffset;
        }
        plotBounds.Y += 1;
        plotBounds.Height -= 1;
      }
      else if (state.isVisible)
      {
        axisBounds.X -= tickOffset;
        plotBounds.X += lineOffset + 1;
        plotBounds.Width -= lineOffset + 1;
      }
      else
      {
        axisBounds.X += tickOffset + 1;
        // pane is not null whenever hasFarAxis is true, and the operator stops evaluation before
        // pane.Axes is read.
        if ((hasFarAxis && pane.Axes.Count > 1) ||
            (axesStyle != AxesStyle.Math && axesStyle != AxesStyle.YAxisOnly))
          plotBounds.Width -= lineOffset;
      }
      // If the two rectangles are disjoint, both go into the clip path separately, with a further
      // trim of the plot rectangle; otherwise their bounding union is used.
      Rectangle overlap = Rectangle.Intersect(axisBounds, plotBounds);
      if (overlap.IsEmpty)
      {
        graphicsPath.AddRectangle(axisBounds);
        if (lineOffset > 0)
        {
          if (state.isInside)
          {
            if (!state.isVisible)
            {
              plotBounds.Height -= lineOffset;
            }
            else if (axesStyle == AxesStyle.FlatFrame)
            {
              plotBounds.Y += lineOffset;
              plotBounds.Height -= lineOffset;
            }
          }
          else if (state.isVisible)
          {
            plotBounds.Width -= lineOffset;
          }
          else
          {
            plotBounds.X += lineOffset + 1;
            plotBounds.Width -= lineOffset + 1;
          }
        }
        graphicsPath.AddRectangle(plotBounds);
      }
      else
      {
        axisBounds = Rectangle.Union(axisBounds, plotBounds);
        graphicsPath.AddRectangle(axisBounds);
      }
      List<Point> points = new List<Point>();
      // Number of zigzag segments along the band. It can be fractional: a height of 100 gives
      // 12.5, so the loop adds 13 segments reaching 104 pixels.
      double segmentCount = vertical
        ? (double) Math.Abs(area.Height) / segmentLength
        : (double) Math.Abs(area.Width) / segmentLength;
      AddZigzagPoints(vertical, segmentLength, segmentDepth, start, segmentCount, points);
      gx.Clip = gx.CreateRegion(graphicsPath);
      // The background strip is filled first so the polylines stay visible on top of it.
      PaintBackground(painter, points, vertical, colors.Length - 1);
      for (int index = 0;
           index < colors.Length;
           ++index)
      {
        if (colors[index] == Color.Transparent)
          continue;
        List<Point> pointList = new List<Point>();
        for (int index1 = 0;
             index1 < points.Count;
             ++index1)
        {
          Point point = points[index1];
          // Shifts the whole zigzag by the row index, across the band and not along it.
          pointList.Add(new Point(vertical ? point.X + index : point.X, vertical ? point.Y : point.Y + index));
        }
        using (Pen pen = new Pen(colors[index]))
          gx.DrawPolyLine(pen, pointList.ToArray());
      }
      gx.Clip = clip;
    }

    /// <summary>
    /// Fills the strip between the zigzag and a copy shifted by offset pixels, using the chart's
    /// background adornment or else its frame.
    /// </summary>
    private void PaintBackground(ChartPainter painter, List<Point> points, bool vertical, int offset)
    {
      IGraphicsEx gx = painter.m_gx;
      GraphicsRegion clip = gx.Clip;
      List<Point> list = new List<Point>(points);
      // Appends the shifted points in reverse order, so the list walks out along the zigzag and
      // back along the copy, forming one closed polygon.
      for (int index = list.Count - 1;
           index >= 0;
           --index)
      {
        Point point = list[index];
        list.Add(new Point(vertical ? point.X + offset : point.X, vertical ? point.Y : point.Y + offset));
      }
      IBackgroundAdornmentPainter backgroundAdornmentPainter =
        ((Chart) Ambient).Background as IBackgroundAdornmentPainter;
      if (backgroundAdornmentPainter != null)
      {
        IAdornment adornment = (IAdornment) backgroundAdornmentPainter;
        DravoTec.WinForms.Adornments.Internal.AdornmentInfo info = new DravoTec.WinForms.Adornments.Internal.AdornmentInfo();
        info.clrExternal = Color.White;
        info.host = adornment.Host;
        DravoTec.WinForms.Adornments.Internal.PaintInfo pi = new DravoTec.WinForms.Adornments.Internal.PaintInfo();
        // Enables inner shadow for the brush that is built.
        pi.paintBar = pi.paintBar | PaintBar.InnerShadowEnabled;
        pi.adornment = adornment;
        pi.adornmentInfo = info;
        Brush brush;
        brush = backgroundAdornmentPainter.BuildBrush(((Chart) Ambient).ChartAreaRectangle,
          ref info, ref pi, out brush);
        gx.PaintPolygon(brush, (Pen) null, list.ToArray());
        // The brush from BuildBrush is disposed here once the polygon is filled.
        brush.Dispose();
      }
      else
      {
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(list.ToArray());
        // Without a background painter, the polygon becomes the clip and the whole frame is
        // painted, so it shows only inside the strip.
        GraphicsRegion region = gx.CreateRegion(path);
        gx.Clip = region;
        Chart ambient = Ambient as Chart;
        Rectangle outsideRectangle = ambient.Frame.OutsideRectangle;
        ambient.Frame.Paint(gx, ref outsideRectangle, PaintBar.HighlightEnabled, Rectangle.Empty);
      }
      gx.Clip = clip;
    }

    /// <summary>
    /// Adds three points per segment: the start, a peak shifted by depth at half the segment
    /// length, and the end. The end repeats as the next segment's start. With length 8 and depth 3,
    /// a horizontal segment from x is x, (x+4, y+3), x+8.
    /// </summary>
    private static void AddZigzagPoints(bool vertical, int segmentLength, int depth, Point start, double count,
      List<Point> points)
    {
      int x = start.X;
      int y = start.Y;
      for (int index = 0; index < count; ++index)
      {
        if (!vertical)
        {
          points.Add(new Point(x + index * segmentLength, y));
          points.Add(new Point(x + index * segmentLength + segmentLength / 2, y + depth));
          points.Add(new Point(x + (index + 1) * segmentLength, y));
        }
        else
        {
          points.Add(new Point(x, y + index * segmentLength));
          points.Add(new Point(x + depth, y + index * segmentLength + segmentLength / 2));
          points.Add(new Point(x, y + (index + 1) * segmentLength));
        }
      }
    }

    #endregion Methods
    #region Fields

    /// <summary>
    /// Reads and writes layoutStep directly, with no validation.
    /// </summary>
    internal int ScaleSeparation {
      get {
        return this.layoutStep;
      }
      set {
        this.layoutStep = value;
      }
    }
    #endregion Fields
  }
}
