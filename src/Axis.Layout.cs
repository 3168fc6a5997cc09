/*
 * Lays out and measures a chart axis. ApplyLayout rebuilds the scale lines, the title and the
 * cached scale, then sizes the labels, the scroll layout, the margins and the scroll bar over the
 * axis length left after padding. CreateScale picks the scale object from the labels or the value
 * format, and gridLayout keeps it until ClearScale drops it. PaintAxis and MeasureThickness share
 * BuildLayout, which turns position, 3D, scroll bar and style flags into an AxisPaintState whose
 * rowIndex is the axis thickness. repaintFlags, set by UpdateRepaintFlags, names the margin the
 * axis takes and gates painting.
 */
using System;
using System.Drawing;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms {
  public abstract partial class Axis {
    /// <summary>
    /// Negative margins are clamped only when allowDraw is set. A pass without it leaves them as
    /// they are.
    /// </summary>
    internal void ApplyLayout(ScaleInfoBase scaleInfo, IGraphicsEx iGraphics, int cx, int cy, int cynx, int cypx, IScrollBarContainer scrollBarContainer, bool allowDraw) {
      if (allowDraw) {
        if (marginFromMin<0) marginFromMin=0;
        if (marginFromMax<0) marginFromMax=0;
      }

      InitScaleLines(scaleInfo);
      LayoutTitle(scaleInfo);
      // The scale is rebuilt on every layout pass, so a scale cached from earlier is always
      // replaced here.
      gridLayout=CreateScale(scaleInfo, null);

      StartPadding=cynx;
      EndPadding=cypx;

      // The usable length runs along the axis: cy for the main axis, cx otherwise, less both
      // paddings. For example, cy=300 with paddings 10 and 20 leaves 270.
      int size=isMainAxis? cy: cx;
      size-=StartPadding+EndPadding;
      Size labelSize;
      ILabelCollection labels=MeasureLabelExtent(iGraphics, false, out labelSize);

      // A scrollable axis lays its labels across the scroll direction, so their width is the
      // extent that counts there.
      int thickness=IsScrollableFor(scaleInfo)? labelSize.Width: labelSize.Height;
      ComputeScrollLayout(scaleInfo, size, thickness);

      if (Visible) {
        if (! ForceScroll)
          ComputeMargins(scaleInfo, iGraphics, size, labels, labelSize);
        if (NeedsScrollBar(scaleInfo) && ! ForceScroll)
          InitializeScrollBar(scaleInfo, size, scrollBarContainer);
      }
      // The repaintFlags left by the last UpdateRepaintFlags are OR-ed in, so margins claimed by
      // other axes stay marked.
      scaleInfo.m_usedMargins=(UsedMargins)((int)scaleInfo.m_usedMargins | (int)repaintFlags);
    } // ApplyLayout

    /// <summary>
    /// Lazily builds the scale. ClearScale forces the next call to rebuild it.
    /// </summary>
    private IAxisScale GetOrCreateScale(ScaleInfoBase scaleInfo) {
      if (gridLayout==null)
        gridLayout=CreateScale(scaleInfo, null);
      return gridLayout;
    } // GetOrCreateScale

    private void ClearScale() {
      gridLayout=null;
    }

    /// <summary>
    /// Non-empty labels always win over the value format. Otherwise an explicit data set supplies
    /// the X element and the point count.
    /// </summary>
    internal IAxisScale CreateScale(ScaleInfoBase scaleInfo, IData data) {
      ILabelCollection labels=GetLabels();
      if (! labels.IsEmpty)
        return new LabelScale(this, labels);

      IDataElement dataElement;
      int count;
      if (data!=null) {
        dataElement=data.X;
        count=data.Points;
      } else {
        // Without data, only the main X axis that is not told to use X data reads X values from
        // scaleInfo. Other axes get a null element and only the point count.
        dataElement=(IsMainXAxis && ! scaleInfo.m_useXData)? scaleInfo.m_data.X: null;
        count=scaleInfo.m_pointCount;
      }

      // Formats whose integer value is below 5 get a numeric scale. TimeSpan gets a time scale,
      // and every other format gets date-time ticks.
      if ((int)labelsFormat.Format<5)
        return new NumericAxisScale(this, dataElement, count);
      if (labelsFormat.Format==AxisFormat.TimeSpan)
        return new TimeScale(this, dataElement, count);
      return new DateTimeAxisTicks(this, dataElement, count);
    }

    /// <summary>
    /// The data format, when set, overrides the labels format.
    /// </summary>
    internal ValueFormat GetValueFormat() {
      if (dataFormat==null)
        return labelsFormat;
      return dataFormat;
    }

    /// <summary>
    /// Picks the margin by two tests: far-side alignment chooses Top or Right, near-side chooses
    /// Bottom or Left, and scrollability chooses between each pair. Both formats get the same
    /// margin.
    /// </summary>
    private void UpdateRepaintFlags(ScaleInfoBase scaleInfo) {
      bool scrollable=IsScrollableFor(scaleInfo);
      bool farSide=IsFarSideAligned(scaleInfo);
      if (farSide)
        repaintFlags=scrollable? RepaintFlags.Top: RepaintFlags.Right;
      else
        repaintFlags=scrollable? RepaintFlags.Bottom: RepaintFlags.Left;
      labelsFormat.AffectedMargins=repaintFlags;
      if (dataFormat!=null)
        dataFormat.AffectedMargins=repaintFlags;
    }

    internal void PaintAxis(ScaleInfoBase scaleInfo, IGraphicsEx iGraphics, ref Rectangle rect, RepaintFlags repaint) {
      UpdateRepaintFlags(scaleInfo);
      // Nothing is drawn or consumed unless the requested repaint overlaps this axis's margin.
      if ((repaintFlags & repaint)!=0) {
        InitScaleLines(scaleInfo);
        // Shrinks rect by the axis thickness on its margin side before any custom grid lines draw
        // into it.
        RectangleLayout.AdjustForMargin(ref rect, repaintFlags, MeasureThickness(scaleInfo, iGraphics));
        if (customGridLines!=null)
          customGridLines.Draw(scaleInfo, this, repaint, ref rect, iGraphics);
      }
    } // PaintAxis

    private void RequestRepaint() {
      Repaint(repaintFlags | RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
    }

    /// <summary>
    /// Returns 0 when the range is invalid, so the axis then takes no margin.
    /// </summary>
    internal int MeasureThickness(ScaleInfoBase scaleInfo, IGraphicsEx iGraphics) {
      if (! HasValidRange())
        return 0;
      Rectangle[] areaRect=scaleInfo.GetMarginsArray();
      AxisPaintState state=BuildLayout(scaleInfo, iGraphics, scaleInfo.IsFlag(AttributesFlags.Show3D), areaRect);
      return state.rowIndex;
    }

    /// <summary>
    /// keyLabels are preferred only while non-empty. IgnoreLabels skips both collections and falls
    /// back to the empty instance.
    /// </summary>
    internal ILabelCollection GetLabels() {
      ILabelCollection result=null;
      if ((styles & AxisStyles.IgnoreLabels)==0) {
        if (keyLabels!=null && ! keyLabels.IsEmpty)
          result=keyLabels;
        else
          result=labels;
      }
      if (result==null)
        result=EmptyLabelCollection.GetInstance();
      return result;
    }

    /// <summary>
    /// With no labels, a default label is measured instead. The labels are returned so callers can
    /// test IsEmpty.
    /// </summary>
    private ILabelCollection MeasureLabelExtent(IGraphicsEx iGraphics, bool raw, out Size labelSize) {
      ILabelCollection labels=GetLabels();
      if (! labels.IsEmpty) {
        bool wrapped;
        labelSize=labels.GetTextExtent(iGraphics, Font, true, out wrapped);
      } else
        labelSize=MeasureDefaultLabel(iGraphics, Font, raw);
      return labels;
    }

    /// <summary>
    /// The offset is measured from minValue's pixel, so minValue itself gives 0.
    /// </summary>
    internal int GetPixelOffset(DataUnit value) {
      return ValueToPixel(value)-ValueToPixel((DataUnit)minValue);
    }

    /// <summary>
    /// The state's fields are reused under the names they have. Only rowIndex, the total thickness,
    /// is read by MeasureThickness.
    /// </summary>
    private AxisPaintState BuildLayout(ScaleInfoBase scaleInfo, IGraphicsEx iGraphics, bool show3D,
      Rectangle[] areaRect) {
      AxisPaintState state=new AxisPaintState();
      state.graphics=iGraphics;
      state.isHighlighted=show3D;
      state.parentSection=AxisPartFlags.None;
      state.isVisible=Position==AxisPosition.Far;
      state.isInside=IsScrollableFor(scaleInfo);
      state.isSelected=NeedsScrollBar(scaleInfo);

      // This case holds only for a 3D main axis with a scroll bar and chart scroll bars that is
      // not at the far position.
      state.isReversed=state.isSelected && show3D && scaleInfo.IsStyle(ChartStyles.ScrollBars)
        && ! state.isVisible && IsMainAxis;
      state.maxIndex=scaleInfo.LogicalToPhysical(1);
      state.tickStart=scaleInfo.LogicalToPhysical(separation);

      // An 8-pixel scroll-bar band shifts keyIndex unless the reversed 3D case applies.
      int scrollOffset=state.isSelected? 8: 0;
      int offset=state.isReversed? 0: scrollOffset;
      int wallDepth=scaleInfo.LogicalToPhysical(scaleInfo.m_wallWidth);

      // In reversed 3D the wall depth is at least 8 logical units and there is no step. Plain 3D
      // gets a 6-unit step only when the wall depth is zero.
      if (show3D && state.isReversed) {
        state.stepIndex=0;
        state.minIndex=scaleInfo.LogicalToPhysical(Math.Max(scaleInfo.m_wallWidth, 8));
      } else if (show3D) {
        state.minIndex=wallDepth;
        if (state.minIndex==0)
          state.stepIndex=scaleInfo.LogicalToPhysical(6);
        else
          state.stepIndex=0;
      } else {
        state.minIndex=0;
        state.stepIndex=scaleInfo.LogicalToPhysical(6);
      }

      state.isWrapped=false;

      // areaRect is indexed by the margin edge the axis touches. isCentered tests whether that
      // margin abuts rectangle 4.
      if (state.isInside) {
        if (state.isVisible) {
          state.labelIndex=scaleInfo.m_zWall;
          state.stepIndex=-state.stepIndex;
          state.barGap=1;
          state.keyIndex=areaRect[state.barGap].Bottom-offset;
          state.isCentered=areaRect[1].Bottom+1==areaRect[4].Top;
        } else {
          state.labelIndex=scaleInfo.HasFloor? scaleInfo.m_zSig>0? 0 :
            scaleInfo.m_zMax : scaleInfo.m_zWall;
          state.barGap=3;
          state.keyIndex=areaRect[state.barGap].Top+offset;
          state.isCentered=areaRect[3].Top-1==areaRect[4].Bottom;
        }
      } else {
        if (state.isVisible) {
          state.keyIndex=areaRect[2].Left+offset;
          state.stepIndex=-state.stepIndex;
          state.barGap=2;
          state.isCentered=areaRect[2].Left-1==areaRect[4].Right;
        } else {
          state.keyIndex=areaRect[0].Right-offset;
          state.barGap=0;
          state.isCentered=areaRect[0].Right+1==areaRect[4].Left;
        }
        // isWrapped uses the Position test before isVisible is replaced by the far-side alignment
        // below.
        state.isWrapped=state.isVisible!=(scaleInfo.m_zSig<0);
        state.isVisible=IsFarSideAligned(scaleInfo);
        state.labelIndex=(scaleInfo.m_x3DSig>0)!=state.isVisible? scaleInfo.m_zMax: 0;
      }
      // maxIndex takes the sign of stepIndex, which is negated on the far side.
      state.maxIndex=state.stepIndex<0? -state.maxIndex: state.maxIndex;

      // tickCount holds the title's measured extent, or 0 without a title.
      state.tickCount=(title==null) ? 0: title.Measure(iGraphics);

      state.isRotated=(styles & AxisStyles.Show2Levels)!=0;
      state.isStacked=(styles & AxisStyles.NotClipped)==0 &&
        (! FirstScale.IsAutoStep || FirstScale.CustomSteps!=null);
      state.fontSize=state.isVisible? -1: 1;

      state.labels=MeasureLabelExtent(iGraphics, false, out state.labelSize);
      UpdateLayout(areaRect, state);
      // A nonzero LabelAngle replaces the label size with its rotated extent.
      if (LabelAngle!=0)
        ComputeRotatedSize(state.isInside, ref state.labelSize, LabelAngle);
      state.isLogarithmic=! state.labels.IsEmpty;

      state.offsetX=state.isInside? state.labelSize.Height: state.labelSize.Width;
      state.offsetY=0;

      state.scaleFactor=minValue<maxValue? minValue: maxValue;
      state.lineStart=0;
      state.lowValue=0;
      state.highValue=0;
      state.rowIndex=state.offsetX;
      // seen from behind, the labels turned to the far side lie a label further out (ComputeLabelBounds)
      if (state.isWrapped && state.isVisible && scaleInfo.m_zSig<0)
        state.rowIndex+=state.offsetX;

      // HideText drops the label row entirely. Show2Levels then doubles whatever remains.
      if ((styles & AxisStyles.HideText)!=0)
        state.rowIndex=0;
      if ((styles & AxisStyles.Show2Levels)!=0)
        state.rowIndex*=2;

      if (! state.isReversed && state.isSelected)
        state.rowIndex+=8;

      // Worked example, if LogicalToPhysical maps 1:1: a 12-pixel label, a scroll bar, separation
      // 2 and a 2D step of 6 give 12+8+2+1+6 = 29, with no title.
      state.rowIndex+=state.tickStart+Math.Abs(state.maxIndex)+Math.Abs(state.stepIndex)
        +state.tickCount;

      return state;
    }
  }
}
