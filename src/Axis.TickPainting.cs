/*
 * Paints the tick marks, grid lines, interlaced bands and labels for one scale of the axis. When
 * the minor step differs from the major step, the minor steps are walked first and a second pass
 * walks the major steps with labels. Each pass starts at the low end of the visible range, or at
 * the baseline for a BreakZero axis, and advances by the spacing the custom-step scale returns. It
 * stops past max, after clamping a last tick to the end when ShowEnds or centering asks for it.
 * Axis sections may restyle each tick through plAttr, and they are reset and restored around each
 * pass.
 */
using System;
using System.Drawing;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	public abstract partial class Axis
	{
		private void PaintTicks(
			PaintMarkBase indicator,
			AxisPaintState parameters,
			AxisScale currentAxis,
			Rectangle[] gridRectsPlot,
			RepaintFlags repaintFlags,
			AxisPartFlags partFlags,
			DravoTec.WinForms.AxisPaintState plAttr)
		{
			// Nothing is painted for a scale whose current step is zero.
			if (currentAxis.CurrentStep == 0.0)
			{
				return;
			}
			// indicator is taken to be a ChartPainter. Its graphics, scale info and flags drive
			// everything below.
			ChartPainter chart = indicator as ChartPainter;
			IGraphicsEx gx = chart.m_gx;
			ScaleInfoBase scaleInfo = chart.m_scaleInfo;
			bool show3D = chart.IsFlag(AttributesFlags.Show3D);
			SmoothFlags smooth = gx.Smooth;
			// Ticks sit at the plot edge when the chart has no axis style, in 3D with the math
			// style, or when the margin on the axis's side is being repainted.
			bool atEdge = chart.m_axesStyle == AxesStyle.None || (show3D && chart.m_axesStyle == AxesStyle.Math);
			if (parameters.isInside)
			{
				if (parameters.isVisible)
				{
					if ((repaintFlags & RepaintFlags.TopMargin) != 0)
					{
						atEdge = true;
					}
				}
				else if ((repaintFlags & RepaintFlags.BottomMargin) != 0)
				{
					atEdge = true;
				}
				// lineStart is where the tick lines begin. Off the z wall in a centered 3D chart
				// it shifts by the depth offset: inward in the inside case, and by the x depth
				// sign otherwise.
				parameters.lineStart = parameters.maxIndex;
				if (show3D && parameters.labelIndex != scaleInfo.m_zWall && parameters.isCentered && parameters.minIndex != 0)
				{
					parameters.lineStart += parameters.minIndex;
				}
				else
				{
					parameters.lineStart += parameters.stepIndex;
				}
			}
			else
			{
				if (parameters.isVisible)
				{
					if ((repaintFlags & RepaintFlags.RightMargin) != 0)
					{
						atEdge = true;
					}
				}
				else if ((repaintFlags & RepaintFlags.LeftMargin) != 0)
				{
					atEdge = true;
				}
				parameters.lineStart = parameters.maxIndex;
				if (show3D && parameters.labelIndex != scaleInfo.m_zWall && parameters.isCentered && parameters.minIndex != 0)
				{
					parameters.lineStart -= scaleInfo.m_x3DSig * parameters.minIndex;
				}
				else
				{
					parameters.lineStart += parameters.stepIndex;
				}
			}
			// Ticks are limited to where the axis view and this scale's validated range overlap.
			double min = Math.Max(this.MinimumValue, currentAxis.ValidatedMin);
			double max = Math.Min(this.MaximumValue, currentAxis.ValidatedMax);
			bool mathAxes = atEdge || chart.m_axesStyle == AxesStyle.Math;
			bool data = this.ShouldShowLabels(scaleInfo.m_useXData);
			// Category axes put ticks half a unit off the values, so labels fall between the
			// ticks.
			double labelHalfStep = data ? 0.5 : 0.0;
			// With no distinct minor step the first pass is already the major one and the loop
			// runs once. Otherwise the minor pass runs first and sets bMajor for the second.
			bool bMajor = currentAxis.MinorStep == currentAxis.Step || currentAxis.MinorStep == (DataUnit)0.0;
			bool repeat = true;
			IAxisScale axisScale = currentAxis.WithCustomSteps(this, this.GetOrCreateScale(scaleInfo));
			AxisStyles savedStyles = this.Style;
			this.ApplyDataStyles();
			while (repeat)
			{
				bool showText;
				int labelIdx;
				double step;
				GridLine whichGrid;
				if (bMajor)
				{
					showText = (this.Style & AxisStyles.HideText) == 0 && (partFlags & AxisPartFlags.Labels) != 0;
					labelIdx = currentAxis.FirstLabel;
					step = (double)currentAxis.Step;
					whichGrid = this.Grids.Major;
					repeat = false;
				}
				else
				{
					showText = false;
					labelIdx = 0;
					step = (double)currentAxis.MinorStep;
					whichGrid = this.Grids.Minor;
				}
				plAttr.SetGridLine(chart, whichGrid, parameters.highlightState, this.IsMainAxis);
				plAttr.isMajor = bMajor;
				// Grid lines are left out while measuring, and are drawn only when isHovered
				// differs from the GridFront bit.
				if (chart.m_measureOnly || parameters.isHovered == ((this.Style & AxisStyles.GridFront) != 0))
				{
					plAttr.showGrid = false;
				}
				parameters.offsetY = 0;
				int realTimeOffset = 0;
				if (data)
				{
					realTimeOffset = scaleInfo.m_data.RealTimeDataOffset;
					parameters.offsetY = scaleInfo.m_data.RealTimeLabelOffset;
				}
				bool fromBaseline = this.ShouldBreakZero(scaleInfo) && this.baseline >= min && this.baseline <= max;
				double position = fromBaseline ? this.baseline : min;
				bool centered = bMajor && (this.Style & AxisStyles.Centered) != 0;
				double origin = fromBaseline ? this.baseline : parameters.scaleFactor;
				// labelCounter sets the parity of labelNumber. On a category axis -1 gives
				// ceil(-0.5) = 0, which is even, so a band is painted before the first tick. On a
				// value axis -1 stays odd and no leading band is drawn.
				double labelCounter = ((bMajor && parameters.isHovered && !chart.m_measureOnly) || parameters.isRotated) ? 0 : -1;
				step = axisScale.CalculateAxisLabel(position, origin, step, currentAxis, ref centered, ref labelCounter);
				bool showEnds = (this.Style & AxisStyles.ShowEnds) != 0 || centered;
				// Minor ticks are half as long. LongTick lengthens major ticks by offsetX in the
				// direction of stepIndex.
				int tickOffset = parameters.stepIndex;
				if (!bMajor)
				{
					tickOffset /= 2;
				}
				parameters.lowValue = 0.0;
				if (centered)
				{
					if (data)
					{
						parameters.lowValue = labelHalfStep;
					}
					if ((this.Style & AxisStyles.LongTick) != 0 && bMajor && !scaleInfo.m_rotatedView && !parameters.isRotated)
					{
						parameters.isDirty = true;
						if (plAttr.tickMark == TickMark.None)
						{
							plAttr.tickMark = TickMark.Outside;
						}
						if (parameters.stepIndex >= 0)
						{
							tickOffset += parameters.offsetX;
						}
						else
						{
							tickOffset -= parameters.offsetX;
						}
					}
				}
				// A first-label index restarts the step at that label. It counts in minor-step
				// units when a minor step exists, and is moved back half a unit on category axes.
				if (labelIdx != 0)
				{
					double firstLabel = labelIdx;
					if ((double)currentAxis.MinorStep > 0.0)
					{
						firstLabel *= (double)currentAxis.MinorStep;
					}
					step = data ? firstLabel - labelHalfStep : firstLabel;
				}
				parameters.highValue = 0.0;
				// Real-time data shifts the labels. With realTimeOffset 7, offsetY 3 and a step of
				// 5, highValue is 4 - 0 = 4, and the remainder of 2 lengthens the first step by 3.
				if (data && realTimeOffset != 0 && parameters.offsetY != 0)
				{
					double currentStep = currentAxis.CurrentStep;
					parameters.highValue = realTimeOffset - parameters.offsetY - GeometryMath.FloorTolerant((realTimeOffset - parameters.offsetY) / currentStep) * currentStep;
					int remainder = (int)(realTimeOffset - GeometryMath.FloorTolerant(realTimeOffset / currentStep) * currentStep);
					if (remainder != 0)
					{
						step += currentStep - remainder;
					}
				}
				// A centered axis gets an extra major tick at the start with no grid line.
				// showGrid is saved and restored around it.
				if (centered)
				{
					int tickPixel = this.ToAbsolutePosition(scaleInfo, currentAxis, position);
					bool savedWh = plAttr.showGrid;
					plAttr.showGrid = false;
					parameters.graphics.ExtraClass = "AxisMajor";
					this.DrawTickMarksInBounds(chart, parameters, plAttr, gridRectsPlot, true, true, tickOffset, tickPixel);
					plAttr.showGrid = savedWh;
					parameters.graphics.ExtraClass = string.Empty;
				}
				long labelNumber = (long)Math.Ceiling(labelCounter + labelHalfStep);
				if ((labelNumber & 1L) == 0L)
				{
					if (this.sections != null)
					{
						this.sections.Reset(false);
					}
					DravoTec.WinForms.AxisPaintState band = plAttr.Clone();
					this.DrawAxisBand(parameters, chart, bMajor, step + parameters.lowValue, position, false, ref band);
				}
				if (this.sections != null)
				{
					this.sections.Reset(false);
				}
				// pixel tracks the last tick drawn, and firstPixel and lastPixel bound where
				// labels go. clampedMin and clampedMax let each end be clamped only once.
				position += step;
				int pixel = 0;
				int firstPixel = centered ? this.ToAbsolutePosition(chart.m_scaleInfo, currentAxis, min) : 0;
				int lastPixel = firstPixel;
				bool clampedMin = false;
				bool clampedMax = false;
				int direction = 1;
				bool isFirst = true;
				while (true)
				{
					// tolerance allows one thousandth of a step of slack. It stays positive going
					// down, because step and direction turn negative together.
					double tolerance = direction * (step / 1000.0);
					bool forceLabel = false;
					if (position + parameters.lowValue > max + tolerance && direction > 0)
					{
						// Past max, ShowEnds adds one last tick clamped to max. Otherwise a
						// BreakZero axis turns around and walks down from one step below the
						// baseline, restarting the label parity at 1.
						if (showEnds && !clampedMax && position + parameters.lowValue != max + step)
						{
							step = max - (position - step);
							clampedMax = true;
							position = max;
							if (!centered)
							{
								position -= labelHalfStep;
							}
							lastPixel = pixel;
							forceLabel = true;
						}
						else
						{
							if (!fromBaseline)
							{
								break;
							}
							position = this.baseline - step;
							step = -step;
							direction = -1;
							labelNumber = 1L;
							if (this.sections != null)
							{
								this.sections.RestoreStyle(ref plAttr);
								this.sections.Reset(true);
							}
							continue;
						}
					}
					// Going down, the walk ends below min unless an end tick at min is still owed.
					if (position < min - tolerance && direction < 0)
					{
						if (!showEnds || clampedMin || position == min + step)
						{
							break;
						}
						position = min;
						if (!centered)
						{
							position -= labelHalfStep;
						}
						clampedMin = true;
						lastPixel = pixel;
						forceLabel = true;
					}
					bool clamped = clampedMin || clampedMax;
					// Labels use the position plus the real-time shifts. Ticks add the category
					// half step unless they are clamped to an end.
					double labelValue = position + parameters.offsetY + parameters.highValue;
					double tickPosition = position;
					if (!clamped)
					{
						tickPosition += parameters.lowValue;
					}
					bool labelFlag;
					bool labelVisible;
					// ComputeStepSpacing gives the distance to the next tick, never negative, and
					// may rewrite labelValue. The value is then scaled into label units by
					// LabelValue over ScaleUnit.
					double nextStep = direction * Math.Max(axisScale.ComputeStepSpacing(position, max, out labelFlag, out labelVisible, ref labelValue), 0.0);
					labelValue = labelValue * (double)currentAxis.LabelValue / currentAxis.ScaleUnit;
					string labelText = null;
					if (showText)
					{
						labelText = axisScale.FormatCustomValue(labelValue, this.labelsFormat);
					}
					gx.CurrentObject = null;
					if (this.sections != null)
					{
						parameters.axisSection = this.sections.ResolveSectionStyle(chart, this, bMajor, tickPosition, ref plAttr);
					}
					// Interlaced bands are drawn on every other label, with the label parity
					// compared against realTimeOffset's parity.
					if (bMajor && plAttr.isInterlaced && parameters.isHovered && !chart.m_measureOnly && (labelNumber & 1L) != (realTimeOffset & 1))
					{
						this.DrawAxisBand(parameters, chart, bMajor, nextStep, tickPosition, centered, ref plAttr);
					}
					pixel = this.ToAbsolutePosition(scaleInfo, currentAxis, tickPosition);
					parameters.lineEnd = pixel;
					// Smoothing is switched off only for this tick and restored right after.
					if (plAttr.noSmoothing)
					{
						gx.Smooth = SmoothFlags.None;
					}
					parameters.graphics.ExtraClass = bMajor ? "AxisMajor" : "AxisMinor";
					this.DrawTickMarksInBounds(chart, parameters, plAttr, gridRectsPlot, atEdge, mathAxes, tickOffset, pixel);
					parameters.graphics.ExtraClass = string.Empty;
					if (plAttr.noSmoothing)
					{
						gx.Smooth = smooth;
					}
					// The first tick of a centered axis always gets its label, unless its step is
					// zero, in which case it gets none.
					if (centered && isFirst)
					{
						if (step != 0.0)
						{
							forceLabel = true;
						}
						else
						{
							labelVisible = false;
						}
					}
					if (showText && labelVisible && (parameters.highValue == 0.0 || (position + parameters.highValue <= max && position + parameters.highValue >= min)))
					{
						Rectangle labelRect;
						Point labelPoint;
						this.ComputeLabelBounds(scaleInfo, currentAxis, parameters, position, step, nextStep, centered, isFirst, clamped, out labelRect, out labelPoint);
						this.DrawAxisLabel(chart, labelText, ref labelRect, ref labelPoint, parameters, plAttr, labelNumber, pixel, ref lastPixel, ref firstPixel, forceLabel, labelFlag);
						// During hit testing the walk stops at the first label hit and flags the
						// scale as hit.
						if (chart.m_hitTesting && chart.HitTestCheck())
						{
							parameters.parentSection |= AxisPartFlags.ScaleHit;
							break;
						}
					}
					labelNumber++;
					step = nextStep;
					position += step;
					isFirst = false;
				}
				// Section styles are restored, the pass's pen is disposed and bMajor is set, so
				// any further pass is the major one.
				if (this.sections != null)
				{
					this.sections.RestoreStyle(ref plAttr);
				}
				if (plAttr.pen != null)
				{
					plAttr.pen.Dispose();
				}
				bMajor = true;
			}
			// Restores the style bits that ApplyDataStyles may have changed.
			this.styles = savedStyles;
		}
	}
}
