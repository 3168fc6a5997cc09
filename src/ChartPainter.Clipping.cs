/*
 * Works out where one scale's band sits inside a chart pane and clips plotted items to it.
 * ComputeScaleBounds turns a pane plus a scale's offset, size and scroll into a clip rectangle
 * whose signed width and height carry the axis directions. ClipLogicalItem tests one item against
 * that rectangle, sets its ClippedX/ClippedY/ClippedYFrom flags and ClippingInfo zones, and for
 * segments passes edge crossings to ClipSeriesSegment. A segment item reads the clipping info of
 * the item before it, so that item's state shapes the result. SumValuesOnAxis totals one point's
 * positive and negative values over the series bound to a given Y axis.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DravoTec.WinForms
{
  internal sealed partial class ChartPainter : DravoTec.WinForms.Internal.PaintMarkBase
  {
    /// <summary>
    /// Hidden values count as zero, and a zero goes into negativeSum without changing it. For
    /// example, values 3, -2 and 5 on the axis plus 4 on another axis give positiveSum 8 and
    /// negativeSum -2.
    /// </summary>
    private void SumValuesOnAxis(int point, AxisY axis, DravoTec.WinForms.Internal.IData data, out double positiveSum, out double negativeSum)
    {
      double zero;
      positiveSum = (zero = 0.0);
      negativeSum = zero;
      for (int i = 0; i < data.Series; i++)
      {
        // Series whose attributes name a different Y axis add nothing to either sum.
        if (this.GetSeriesAttributes(i).axisY != axis)
        {
          continue;
        }
        double num = DataUnit.ReplaceHiddenWithZero(data.Y[i, point]);
        if (num > 0.0)
        {
          positiveSum += num;
        }
        else
        {
          negativeSum += num;
        }
      }
    }

    /// <summary>
    /// Works in a frame where the scale runs vertically; for horizontal charts the pane is
    /// transposed here and transposed back before returning. paneBounds ends up narrowed to the
    /// scale's band, and scaleBounds is the same band with negative width or height where an axis
    /// runs backwards.
    /// </summary>
    private void ComputeScaleBounds(int paneIndex, Axis axis, AxisScale scale, Axis otherAxis, out Rectangle paneBounds, out Rectangle scaleBounds)
    {
      paneBounds = base.m_scaleInfo.m_paneInfo[paneIndex].bounds;
      if (base.m_scaleInfo.m_horizontalChart)
      {
        ColorMath.Transpose(ref paneBounds);
      }
      int halfSeparation = axis.ScaleSeparation / 2;
      int scaleIndex = axis.Scales.IndexOf(scale);
      // Half the separation pads only the sides that face a neighbouring scale, so the first scale
      // has no start padding and the last has no end padding. With ScaleSeparation 10, a middle
      // scale gets 5 on each side.
      int endPadding = (scaleIndex == axis.Scales.Count - 1) ? 0 : halfSeparation;
      int startPadding = (scaleIndex == 0) ? 0 : halfSeparation;
      int start;
      // A reversed axis is measured up from the pane bottom, and the paddings swap so they still
      // face the neighbours. With pane Top 0, Bottom 200, Offset 20, Size 50 and no scroll, start
      // is 130 here instead of 20.
      if (axis.GetSign(base.m_scaleInfo) < 0)
      {
        ColorMath.Swap(ref endPadding, ref startPadding);
        start = paneBounds.Bottom - (scale.Offset + scale.Size - axis.ScrollPositionPixel);
      }
      else
      {
        start = paneBounds.Top + (scale.Offset - axis.ScrollPositionPixel);
      }
      // The +1 keeps the last pixel row, so the normal case above gives end 71.
      int end = start + scale.Size + 1;
      end += endPadding;
      start -= startPadding;
      // If the band lies wholly outside the pane, both outputs are Rectangle.Empty.
      if (end < paneBounds.Y || start > paneBounds.Bottom)
      {
        paneBounds = (scaleBounds = Rectangle.Empty);
        return;
      }
      int bottom = Math.Min(paneBounds.Bottom, end);
      paneBounds.Y = Math.Max(start, paneBounds.Y);
      paneBounds.Height = bottom - paneBounds.Y;
      scaleBounds = paneBounds;
      // A negative width makes X run from the right edge whenever the other axis direction differs
      // from m_pointSign; ClipLogicalItem reads these signs back.
      if (otherAxis.GetSign(base.m_scaleInfo) != base.m_pointSign)
      {
        int width = scaleBounds.Width;
        scaleBounds.X = scaleBounds.Right;
        scaleBounds.Width = -width;
      }
      if (axis.GetSign(base.m_scaleInfo) < 0)
      {
        int height = scaleBounds.Height;
        scaleBounds.Y = scaleBounds.Bottom;
        scaleBounds.Height = -height;
      }
      if (base.m_scaleInfo.m_horizontalChart)
      {
        ColorMath.Transpose(ref paneBounds);
      }
      // The 3D projection margin widens only paneBounds, after the transpose back, and leaves
      // scaleBounds as it is.
      if (this.IsFlag(DravoTec.WinForms.Internal.AttributesFlags.Show3D) && !base.m_scaleInfo.m_rotatedView)
      {
        paneBounds.Width += base.m_scaleInfo.m_3DProyectionWaste;
        paneBounds.Height += base.m_scaleInfo.m_3DProyectionWaste;
        paneBounds.Y -= base.m_scaleInfo.m_3DProyectionWaste;
      }
    }

    /// <summary>
    /// Multiplying coordinates by xSign and ySign lets one set of comparisons serve rectangles with
    /// negative width or height. The return value is true only in checkOnly mode, when the item
    /// reaches outside; otherwise it is false, and the item's pixels and zones are changed in
    /// place.
    /// </summary>
    private bool ClipLogicalItem(bool isSegment, ref Rectangle clipRect, int index, DravoTec.WinForms.Internal.LogicalItem[] items, bool checkOnly, bool hasFromValues, out bool isOutside)
    {
      int xSign = (clipRect.Width > 0) ? 1 : -1;
      int ySign = (clipRect.Height > 0) ? 1 : -1;
      isOutside = false;
      int leftWidth;
      int rightWidth;
      // The slot width is counted on the left when only checking and on the right when clipping,
      // and the sides swap when the rectangle's X direction differs from m_xSign.
      if (checkOnly)
      {
        leftWidth = items[index].slotWidth;
        rightWidth = 0;
      }
      else
      {
        leftWidth = 0;
        rightWidth = items[index].slotWidth;
      }
      if (this.m_scaleInfo.m_xSign != xSign)
      {
        ColorMath.Swap(ref leftWidth, ref rightWidth);
      }
      DravoTec.WinForms.Internal.ClippingZones horizontalZones = DravoTec.WinForms.Internal.ClippingZones.None;
      // Bars and other non-segment items past either horizontal edge stop at once with isOutside
      // set.
      if (xSign * (items[index].xValuePixel + leftWidth) < xSign * clipRect.Left)
      {
        horizontalZones |= DravoTec.WinForms.Internal.ClippingZones.Left;
        if (!isSegment)
        {
          isOutside = true;
          return false;
        }
        // For a segment, isOutside is set when the previous point is also past the left edge, but
        // processing goes on; past the right edge it returns at once.
        if (index > 0 && xSign * items[index - 1].xValuePixel < xSign * clipRect.Left)
        {
          isOutside = true;
        }
      }
      if (xSign * (items[index].xValuePixel + rightWidth) > xSign * clipRect.Right)
      {
        horizontalZones |= DravoTec.WinForms.Internal.ClippingZones.Right;
        if (!isSegment)
        {
          isOutside = true;
          return false;
        }
        if (index > 0 && xSign * items[index - 1].xValuePixel > xSign * clipRect.Right)
        {
          isOutside = true;
          return false;
        }
      }
      DravoTec.WinForms.Internal.ClippingZones valueZones = horizontalZones;
      DravoTec.WinForms.Internal.ClippingZones fromValueZones = horizontalZones;
      if (ySign * items[index].yValuePixel > ySign * clipRect.Bottom)
      {
        valueZones |= DravoTec.WinForms.Internal.ClippingZones.Bottom;
      }
      if (ySign * items[index].yValuePixel < ySign * clipRect.Top)
      {
        valueZones |= DravoTec.WinForms.Internal.ClippingZones.Top;
      }
      if (valueZones != DravoTec.WinForms.Internal.ClippingZones.None)
      {
        items[index].flags |= DravoTec.WinForms.Internal.LogicalItemFlags.ClippedY;
      }
      if (horizontalZones != DravoTec.WinForms.Internal.ClippingZones.None)
      {
        items[index].flags |= DravoTec.WinForms.Internal.LogicalItemFlags.ClippedX;
      }
      if (ySign * items[index].yFromValuePixel > ySign * clipRect.Bottom)
      {
        fromValueZones |= DravoTec.WinForms.Internal.ClippingZones.Bottom;
      }
      if (ySign * items[index].yFromValuePixel < ySign * clipRect.Top)
      {
        fromValueZones |= DravoTec.WinForms.Internal.ClippingZones.Top;
      }
      if (fromValueZones != DravoTec.WinForms.Internal.ClippingZones.None)
      {
        items[index].flags |= DravoTec.WinForms.Internal.LogicalItemFlags.ClippedYFrom;
      }
      // In check mode any vertical zone gives true; segments otherwise give false, and other items
      // give true when their slot lies beyond a horizontal edge.
      if (checkOnly)
      {
        if ((valueZones | fromValueZones) != DravoTec.WinForms.Internal.ClippingZones.None)
        {
          return true;
        }
        if (isSegment)
        {
          return false;
        }
        if (xSign * (items[index].xValuePixel + leftWidth) > xSign * clipRect.Right)
        {
          return true;
        }
        return xSign * items[index].xValuePixel + rightWidth < xSign * clipRect.Left;
      }
      // The array holds the zones for the value first, then for the from-value.
      if ((valueZones | fromValueZones) != DravoTec.WinForms.Internal.ClippingZones.None)
      {
        items[index].clippingInfo = new DravoTec.WinForms.Internal.ClippingInfo[]
        {
          new DravoTec.WinForms.Internal.ClippingInfo { zones = valueZones },
          new DravoTec.WinForms.Internal.ClippingInfo { zones = fromValueZones }
        };
      }
      if (isSegment)
      {
        DravoTec.WinForms.Internal.ClippingInfo previousValueInfo = null;
        DravoTec.WinForms.Internal.ClippingInfo previousFromValueInfo = null;
        DravoTec.WinForms.Internal.ClippingZones previousValueZones = DravoTec.WinForms.Internal.ClippingZones.None;
        DravoTec.WinForms.Internal.ClippingZones previousFromValueZones = DravoTec.WinForms.Internal.ClippingZones.None;
        // With ForceBreak or at index 0 the predecessor counts as unclipped, so the segment is not
        // joined to an earlier point.
        if (!items[index].ForceBreak && index > 0)
        {
          previousValueInfo = items[index - 1].GetClippingInfo(DravoTec.WinForms.Internal.ClippingMember.YValues);
          previousFromValueInfo = items[index - 1].GetClippingInfo(DravoTec.WinForms.Internal.ClippingMember.YFromValues);
          previousValueZones = previousValueInfo.zones;
          previousFromValueZones = previousFromValueInfo.zones;
        }
        // Segment clipping runs when either end of the segment is outside, even if the current
        // point itself is inside.
        if ((valueZones | fromValueZones) != DravoTec.WinForms.Internal.ClippingZones.None || (previousValueZones | previousFromValueZones) != DravoTec.WinForms.Internal.ClippingZones.None)
        {
          DravoTec.WinForms.Internal.ClippingInfo valueInfo = new DravoTec.WinForms.Internal.ClippingInfo
          {
            zones = valueZones
          };
          DravoTec.WinForms.Internal.ClippingInfo fromValueInfo = new DravoTec.WinForms.Internal.ClippingInfo
          {
            zones = fromValueZones
          };
          items[index].clippingInfo = new DravoTec.WinForms.Internal.ClippingInfo[]
          {
            valueInfo,
            fromValueInfo
          };
          ChartPainter.ClipSeriesSegment(items, index, ref clipRect, previousValueInfo, valueInfo, DravoTec.WinForms.Internal.LogicalItem.GetYValuePixelDelegate);
          if (hasFromValues)
          {
            ChartPainter.ClipSeriesSegment(items, index, ref clipRect, previousFromValueInfo, fromValueInfo, DravoTec.WinForms.Internal.LogicalItem.GetYFromValuePixelDelegate);
          }
          else if ((fromValueZones & (DravoTec.WinForms.Internal.ClippingZones.Top | DravoTec.WinForms.Internal.ClippingZones.Bottom)) != DravoTec.WinForms.Internal.ClippingZones.None)
          {
            items[index].yFromValuePixel = ChartPainter.GetVerticalEdge(ref clipRect, fromValueZones);
            items[index].GetClippingInfo(DravoTec.WinForms.Internal.ClippingMember.YFromValues).zones = fromValueZones;
          }
        }
      }
      else
      {
        // Non-segment items snap their pixels to the edge they crossed.
        if (valueZones != DravoTec.WinForms.Internal.ClippingZones.None)
        {
          items[index].yValuePixel = ChartPainter.GetVerticalEdge(ref clipRect, valueZones);
        }
        if (fromValueZones != DravoTec.WinForms.Internal.ClippingZones.None)
        {
          items[index].yFromValuePixel = ChartPainter.GetVerticalEdge(ref clipRect, fromValueZones);
        }
      }
      // The previous slot takes the current item's value, so a run of points outside keeps only
      // the latest one.
      if (isOutside)
      {
        items[index - 1] = items[index];
      }
      return false;
    }

    /// <summary>
    /// A Top zone maps to rect.Top; any other set, including None, maps to rect.Bottom.
    /// </summary>
    private static int GetVerticalEdge(ref Rectangle rect, DravoTec.WinForms.Internal.ClippingZones zones)
    {
      if ((zones & DravoTec.WinForms.Internal.ClippingZones.Top) == DravoTec.WinForms.Internal.ClippingZones.None)
      {
        return rect.Bottom;
      }
      return rect.Top;
    }

    /// <summary>
    /// A Left zone maps to rect.Left; any other set maps to rect.Right.
    /// </summary>
    private static int GetHorizontalEdge(ref Rectangle rect, DravoTec.WinForms.Internal.ClippingZones zones)
    {
      if ((zones & DravoTec.WinForms.Internal.ClippingZones.Left) == DravoTec.WinForms.Internal.ClippingZones.None)
      {
        return rect.Right;
      }
      return rect.Left;
    }
  }
}
