/*
 * Paints an axis and hit-tests it through the same code. PaintAxis runs with painter.m_hitTesting
 * either off or on, so one layout from BuildLayout serves both drawing and finding what lies under
 * painter.m_hitTestPoint. A hit test checks the scroll bar first, then the sections
 * (FindHitSection), then the title or scale area (GetHitArea). It reports what it found through
 * the returned AxisPartFlags and the out parameters. A paint draws the line, the ticks of each
 * visible scale, the section adjusters, the labels and the title, then PaintScales adds interlaced
 * grids between neighbouring scales. The AxisPaintState `state` carries layout and result flags
 * between these steps, and its parentSection collects the flags that PaintAxis returns.
 */
namespace DravoTec.WinForms
{
    using DravoTec.WinForms.Adornments;
    using DravoTec.WinForms.Data;
    using DravoTec.WinForms.Internal;
    using DravoTec.WinForms.Internal.Highlight;
    using SysaVo.WinForms.Internal;
    using System;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Forms;

    public abstract partial class Axis : AxisSectionBase , IRequiresIndex, IDisposable, IPersistable, ILegendItemCollection, ILegendBoxItemCollection, IVisualHitTestElement, IScrollBarContainer, IHighlightObject, IAxisDataContext, IUIObjPaint, ITrackableHitTestElement, IHitTestElement, IHotSpot, ICommandContext, IPropertyManagerContainer
    {
        internal double ScrollStep
        {
            get
            {
                if (scales.Count != 1)
                {
                    // With zero or several scales the step is a fixed twentieth of the page, so a
                    // page size of 400 gives 20.
                    return ScrollPageSize / 20.0;
                }
                // With exactly one scale, an auto minor step falls back to the major CurrentStep.
                // That step is then turned from a share of the value range into page units: a step
                // of 5 on a 0..100 axis with a page size of 400 gives 5 / 100 * 400 = 20.
                double step = FirstScale.IsAutoMinorStep ? FirstScale.CurrentStep : FirstScale.CurrentMinorStep;
                return step / (MaximumValue - MinimumValue) * ScrollPageSize;
            }
        }

        private AxisPartFlags GetHitArea(ChartPainter painter, AxisPaintState state)
        {
            // A point outside the axis bounds gets AxisPartFlags.a, which PaintAxis treats as no
            // hit because it compares against 0.
            if (!PaintBounds.Contains(painter.m_hitTestPoint))
            {
                return AxisPartFlags.a;
            }
            // The title is tested before the scale, so a point inside both counts as a title hit.
            if (title != null)
            {
                Rectangle titleBounds = ComputeBounds(painter, PaintBounds, state);
                if (titleBounds.Contains(painter.m_hitTestPoint))
                {
                    return AxisPartFlags.TitleHit;
                }
            }
            return AxisPartFlags.ScaleHit;
        }

        private AxisSection FindHitSection(ChartPainter painter)
        {
            if (sections == null)
            {
                return null;
            }
            // Sections are walked from last to first, so the one painted last, which lies on top,
            // wins an overlap.
            for (int i = sections.Count - 1; i >= 0; i--)
            {
                AxisSection section = sections[i];
                // The band is widened by DragMarkerValue on each side, so the drag markers count
                // as part of the section: a section from 10 to 20 with a marker value of 1 is
                // tested over 9..21.
                painter.FillBand(painter.BlackBrush, painter.m_attributesGlobal.color, section.FromNumeric - section.DragMarkerValue, section.ToNumeric + section.DragMarkerValue, this);
                section.PaintAdjuster(painter, true);
                if (painter.HitTestCheck())
                {
                    return section;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the hit flags when hit-testing and state.parentSection otherwise. hitSection and
        /// hitScale are cleared first, so they stay null unless a hit sets them.
        /// </summary>
        internal AxisPartFlags PaintAxis(ChartPainter painter, Rectangle[] bounds, ref RepaintFlags flags, AxisPartFlags parts, out AxisSection hitSection, out AxisScale hitScale)
        {
            hitSection = null;
            hitScale = null;
            this.a9();
            if (!this.HasValidRange())
            {
                return AxisPartFlags.a;
            }

            // a hit test before the paint leaves a zoom not laid out yet to the paint
            if (!painter.m_hitTesting)
                ScaleInfoDirty = false;
            ScaleInfoBase scaleInfo = painter.m_scaleInfo;
            IGraphicsEx gx = painter.m_gx;
            bool is3d = painter.IsFlag(AttributesFlags.Show3D);
            AxisPaintState state = this.BuildLayout(scaleInfo, gx, is3d, bounds);

            // An unselected axis drops its scroll bar. A selected axis lays it out in bounds[4]
            // when painting, or tests it when hit-testing; a scroll bar hit ends the test before
            // sections or scales are checked.
            if (!state.isSelected)
            {
                scrollBar = null;
            }
            else if (!painter.m_hitTesting)
            {
                this.LayoutAxis(painter, bounds[4], state);
            }
            else if (scrollBar.IsHit(painter.m_hitTestPoint.X, painter.m_hitTestPoint.Y))
            {
                return AxisPartFlags.ScrollBarHit;
            }

            HighlightState highlight = HighlightState.Normal;

            if (painter.m_hitTesting && (sections != null))
            {
                // A section hit returns ScaleHit at once, so no scale is looked up and hitScale
                // stays null.
                hitSection = this.FindHitSection(painter);
                if (hitSection != null)
                {
                    hitSection.DetectedInAxis = false;
                    return AxisPartFlags.ScaleHit;
                }
            }

            // This quick geometric test runs only in a non-rotated view with DetectArea set; every
            // other case, hit tests included, goes through the full drawing path below.
            if (painter.m_hitTesting && !scaleInfo.m_rotatedView && ((styles & AxisStyles.DetectArea) != 0))
            {
                state.parentSection = this.GetHitArea(painter, state);
                if (state.parentSection != 0)
                {
                    // A scrollable axis maps the point's X to a value, and any other axis maps its
                    // Y, to find the scale under it.
                    int offset = this.IsScrollableFor(scaleInfo) ? painter.m_hitTestPoint.X : painter.m_hitTestPoint.Y;
                    this.PixelToValue(scaleInfo, offset, out hitScale);
                }
            }
            else
            {
                this.LayoutLabelBounds(bounds, state);
                painter.m_gx.CurrentObject = this;
                painter.m_gx.CurrentObject = null;

                if ((parts & (AxisPartFlags.c | AxisPartFlags.Labels)) != 0)
                {
                    if (!state.isSelected && !state.isCentered)
                    {
                        this.PaintLine(painter, bounds, state);
                    }

                    Color textColor = painter.IsStyle(ChartStyles.Monochrome) ? Color.Black : TextColor;
                    Color labelColor = textColor;
                    Color interlacedColor = this.Grids.InterlacedColor;
                    highlight = this.GetHighlightState(painter, ref textColor, ref interlacedColor);
                    state.highlightState = highlight;
                    // Only the state is set back to Normal; the local `highlight` keeps
                    // Highlighted, so the title drawn later can still show it.
                    if (state.highlightState == HighlightState.Highlighted)
                    {
                        state.highlightState = HighlightState.Normal;
                    }

                    DrawTextStyles textStyles;
                    int textFormat = this.GetLabelTextFormat(painter, bounds, state, out textStyles);
                    // Labels stay on one line unless the axis is logarithmic, not rotated and
                    // SingleLine is off. In that case stacked labels may wrap, and any labels that
                    // are not stacked are drawn without clipping.
                    if (((styles & AxisStyles.SingleLine) != 0) || !state.isLogarithmic || state.isRotated)
                    {
                        textStyles |= DrawTextStyles.SingleLine;
                    }
                    else if (state.isStacked)
                    {
                        textStyles |= DrawTextStyles.WordBreak;
                    }
                    if (!state.isStacked)
                    {
                        textStyles |= DrawTextStyles.NoClipping;
                    }
                    if (state.isLogarithmic && ((styles & AxisStyles.FixRightAligned) != 0))
                    {
                        textStyles |= DrawTextStyles.RightAlignBug;
                    }

                    // The first pass marks the state as hovered. With GridFront it also adds c and
                    // SecondPass to the result flags.
                    state.isHovered = (parts & AxisPartFlags.FirstPass) != 0;
                    if (state.isHovered && ((styles & AxisStyles.GridFront) != 0))
                    {
                        state.parentSection |= AxisPartFlags.c | AxisPartFlags.SecondPass;
                    }

                    global::DravoTec.WinForms.AxisPaintState paintState = new global::DravoTec.WinForms.AxisPaintState();
                    paintState.textRenderer = new DrawText(textColor, state.horizontalAlign, state.verticalAlign, textStyles, textFormat);
                    paintState.textRenderer.Trimming = labelTrimming;
                    paintState.font = Font;
                    paintState.interlacedColor = interlacedColor;
                    paintState.isInterlaced = this.Grids.Interlaced;

                    foreach (AxisScale axisScale in scales)
                    {
                        // Only scales that overlap MinimumValue..MaximumValue are drawn. In a hit
                        // test, the first one whose ticks set parentSection becomes hitScale and
                        // ends the loop.
                        if (((double)axisScale.To >= MinimumValue) && ((double)axisScale.From <= MaximumValue))
                        {
                            this.PaintTicks(painter, state, axisScale, bounds, flags, parts, paintState);
                            if (painter.m_hitTesting && (state.parentSection != 0))
                            {
                                hitScale = axisScale;
                                break;
                            }
                        }
                    }

                    if (sections != null)
                    {
                        foreach (AxisSection section in sections)
                        {
                            section.PaintAdjuster(painter, true);
                        }
                    }

                    // The section found while ticks were drawn is handed back through hitSection.
                    hitSection = state.axisSection;
                    // labelColor holds the colour from before GetHighlightState changed textColor,
                    // so labels are drawn without the highlight tint.
                    paintState.textRenderer.Color = labelColor;
                    this.PaintLabel(painter, state, paintState);
                    paintState.textRenderer.Dispose();
                }
            }

            // A scale hit is returned before the title, hit-test update and grids are reached.
            if (painter.m_hitTesting && ((state.parentSection & AxisPartFlags.ScaleHit) != 0))
            {
                return state.parentSection;
            }

            // The axis's own repaint flags are merged into the caller's flags.
            flags = flags | repaintFlags;
            if ((parts & AxisPartFlags.Title) != 0)
            {
                this.PaintTitle(painter, PaintBounds, state, highlight);
            }
            if (gx != null)
            {
                gx.CurrentObject = null;
            }
            this.UpdateHitTest(painter, parts, state);
            painter.m_gx.ReleaseObject();
            this.PaintScales(painter, parts, state, bounds);
            return state.parentSection;
        }

        private void PaintScales(ChartPainter painter, AxisPartFlags parts, AxisPaintState state, Rectangle[] bounds)
        {
            // In 3D no interlaced grids between scales are drawn at all.
            if (painter.IsFlag(AttributesFlags.Show3D))
            {
                return;
            }
            // Outside a second pass only InterlacedScales and SecondPass are flagged, so the
            // caller can request one.
            if ((parts & AxisPartFlags.SecondPass) == 0)
            {
                state.parentSection |= AxisPartFlags.InterlacedScales | AxisPartFlags.SecondPass;
                return;
            }
            if (scales == null)
            {
                return;
            }
            // Each scale is paired with the one before it: three scales give the pairs (1, 0) and
            // (2, 1).
            for (int index = 1; index < scales.Count; index++)
            {
                this.PaintInterlacedGrid(scales[index], scales[index - 1], state.isInside, painter, state, bounds);
            }
        }
    }
}
