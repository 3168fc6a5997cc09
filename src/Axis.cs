/*
 * Holds one chart axis: its value range, its scales, label layout and the mapping between pixels
 * and axis values. ArrangeLabels measures the labels, then calls CalculateScales to turn the
 * available length into a label-fitting ratio that each AxisScale uses to pick its step. With
 * AutoLabelLayout it may try several label layouts and keep the one needing the smallest step.
 * PixelToValue and ValueToOffset convert between screen positions and values through the
 * subclass's AbsoluteToOffset and the scale that covers the position or value.
 */
using System;
using System.Drawing;
using SysaVo.WinForms;
using SysaVo.WinForms.Data;
using DravoTec.WinForms.Serialization;
using SysaVo.WinForms.Drawing;
using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Adornments;
using System.ComponentModel;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;
using DravoTec.WinForms.Internal.UI;
using SysaVo.WinForms.Internal.Properties;

namespace DravoTec.WinForms
{
    /// <summary>
    /// This is the base class for an axis.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract partial class Axis : AxisSectionBase, ILegendItemCollection, IScrollBarContainer, ILegendBoxItemCollection, IRequiresIndex, IDisposable, IPersistable, IVisualHitTestElement, IHighlightObject, IAxisDataContext, IUIObjPaint, ITrackableHitTestElement, IHitTestElement, IHotSpot, ICommandContext, IPropertyManagerContainer
    {
        internal const int TickLengthMax = 40;
        internal const int TickLength = 6;
        private const int MinStep = 1;
        private const int DefaultScaleLength = 100;
        private const int DefaultTickCount = 4;
        private const double DefaultLineWidth = 1.5;
        internal const int LabelPadding = 20;

        /// <summary>
        /// Start at double.MaxValue and double.MinValue (set in the constructor), so IsValidLimit
        /// rejects minValue and ArrangeLabels does nothing until a real range is stored.
        /// </summary>
        private double minValue;
        private double maxValue;
        private double PreviousMinimum;
        private double PreviousMaximum;
        private double MinimumValue;
        private double MaximumValue;
        private AxisScaleCollection scales;
        private double baseline;
        private short labelAngle;
        /// <summary>
        /// Divisor for every scale's Proportion in CalculateScales, so each scale gets ratio *
        /// Proportion / proportionBase of the label-fitting ratio.
        /// </summary>
        private double proportionBase;
        private bool isMainAxis;
        private int axisIndex;
        private Font font;
        private Line axisLine;
        private AxisPosition position;
        private int separation;
        private bool ScaleInfoDirty;
        private RepaintFlags repaintFlags;
        /// <summary>
        /// CalculateScales may OR GroupLabels into this field for step calculation only, then sets
        /// it back to the Style value read beforehand.
        /// </summary>
        private AxisStyles styles;
        /// <summary>
        /// Start and end paddings are swapped when the axis is inverted; PixelToValue subtracts
        /// whichever lies at the start.
        /// </summary>
        private int StartPadding;
        private int EndPadding;
        private int marginFromMin;
        private int marginFromMax;
        private IAxisScale gridLayout;
        private EmbeddedScrollBar scrollBar;
        private bool hasPendingZoom;
        private int labelPadding;
        private int availableSize;
        private double pixelsPerUnit;
        private int totalPixels;
        private int labelGap;
        private ValueFormat labelsFormat;
        private ValueFormat dataFormat;
        /// <summary>
        /// Label height is multiplied by this factor before fitting, so 1.5 reserves half a line of
        /// extra space per label.
        /// </summary>
        private double lineSpacing;
        private int maxSizePercentage;
        private StringTrimming labelTrimming;
        private Title title;
        private LabelCollection keyLabels;
        private LabelCollection labels;
        private AxisSectionCollection sections;
        private AxisScaleBreaks customGridLines;
        private Rectangle PaintBounds;
        private Rectangle bounds;
        private bool IsScrollActive;
        private double HitValue;
        private bool IsForcedScroll;
        private System.Drawing.Point origin;
        private static readonly string[] propertyNames;
        private int layoutStep;
        private int drawOrder = -1;
        private PropertyManager propertyManager = new PropertyManager(propertyNames, new int[] { 0, 29, 30 });

        /// <summary>
        /// Implemented per axis orientation; PixelToValue relies on AbsoluteToOffset to turn a
        /// screen pixel into a distance along the axis.
        /// </summary>
        protected abstract int OffsetToAbsolute(ScaleInfoBase scaleInfo, int offset);

        protected abstract int AbsoluteToOffset(ScaleInfoBase scaleInfo, int pixel);

        protected internal abstract int GetSign(ScaleInfoBase scaleInfo);

        /// <summary>
        /// Sets the limits to sentinel extremes and HitValue to NaN, so no range or hit is present
        /// until data or a hit test supplies one; axisIndex -1 means no index assigned yet.
        /// </summary>
        internal Axis(bool mainAxis, bool option) : base((IAmbient)null)
        {
            isMainAxis = mainAxis;
            labelsFormat = new ValueFormat(Ambient);
            styles = AxisStyles.Default;
            separation = 4;
            axisLine = new Line(ElementColor.AxesAndGridlines, 2);
            axisIndex = -1;
            lineSpacing = 1.5;
            HitValue = double.NaN;
            maxSizePercentage = 100;
            labelTrimming = StringTrimming.None;
            minValue = double.MaxValue;
            maxValue = double.MinValue;
            scales = new AxisScaleCollection(Ambient, this);
        }

        /// <summary>
        /// Runs after persisted state is read: recreates labelsFormat and axisLine if they were not
        /// stored, points child collections back at this axis, and enables data-driven labels only
        /// on the main X axis.
        /// </summary>
        private void CompleteLoad(IPersistReader reader)
        {
            if (labelsFormat == null)
            {
                labelsFormat = new ValueFormat();
            }
            if (axisLine == null)
            {
                axisLine = new Line(ElementColor.AxesAndGridlines, 2);
            }
            if (sections != null)
            {
                sections.Axis = this;
            }
            if (customGridLines != null)
            {
                customGridLines.SetAxis(this);
            }
            if (labels != null)
            {
                labels.UseData = IsMainXAxis;
            }
            if (keyLabels != null)
            {
                keyLabels.UseData = IsMainXAxis;
            }
            if (title != null)
            {
                InitializeTitleDefaults();
            }
        }

        /// <summary>
        /// The title's separation is reset unless it was explicitly serialized, so
        /// DefaultSeparation of 10 takes effect for titles without a stored value.
        /// </summary>
        private void InitializeTitleDefaults()
        {
            title.AdditionalFontSize = 0.75f;
            title.DefaultSeparation = 10;
            if (!title.ShouldSerializeSeparation())
            {
                title.ResetSeparation();
            }
        }

        /// <summary>
        /// Width and height are maximized independently, so the result can combine the widest label
        /// of one scale with the tallest of another; with no scales it is Size.Empty.
        /// </summary>
        internal Size GetMaxLabelSize(IGraphicsEx graphics, Font labelFont, bool useDataFormat)
        {
            ValueFormat format = useDataFormat ? this.GetValueFormat() : LabelsFormat;
            Size maxSize = Size.Empty;
            foreach (AxisScale scale in this.scales)
            {
                Size scaleSize = scale.GetMaxLabelSize(graphics, labelFont, format);
                maxSize = new Size(Math.Max(maxSize.Width, scaleSize.Width), Math.Max(maxSize.Height, scaleSize.Height));
            }
            return maxSize;
        }

        /// <summary>
        /// False for the sentinel extremes and for values DataUnit treats as hidden, e.g.
        /// double.MaxValue returns false.
        /// </summary>
        internal static bool IsValidLimit(double value)
        {
            return value != double.MaxValue && value != double.MinValue && DataUnit.IsValueHidden(value) == false;
        }

        /// <summary>
        /// Arranges the axis labels.
        /// </summary>
        /// <param name="scaleInfo">The relevant scale info for plotting.</param>
        /// <param name="graphics">The transient paint context.</param>
        /// <param name="length">The length available to the axis.</param>
        internal void ArrangeLabels(ScaleInfoBase scaleInfo, IGraphicsEx graphics, int length)
        {
            ILabelCollection labelCollection = this.MeasureLabelExtent(graphics, false, out Size labelSize);
            this.ArrangeLabels(scaleInfo, graphics, length, labelCollection, labelSize);
        }

        private void ArrangeLabels(ScaleInfoBase scaleInfo, IGraphicsEx graphics, int length, ILabelCollection labelCollection, Size labelSize)
        {
            // Hidden axes and axes without a valid minimum keep their current layout and steps.
            if ((Style & AxisStyles.Hide) != 0)
            {
                return;
            }
            if (!IsValidLimit(this.minValue))
            {
                return;
            }
            bool hasLabels = labelCollection.IsEmpty == false;
            // Candidate layouts in the order they are tried: horizontal, staggered, diagonal,
            // vertical. Any change they make to Style or labelAngle is caught by the check at the
            // end.
            Axis.SetLabelLayoutDelegate[] layouts = new Axis.SetLabelLayoutDelegate[] { new Axis.SetLabelLayoutDelegate(this.SetHorizontalLabels), new Axis.SetLabelLayoutDelegate(this.SetHorizontalLabelsStaggered), new Axis.SetLabelLayoutDelegate(this.SetDiagonalLabels), new Axis.SetLabelLayoutDelegate(this.SetVerticalLabels) };
            AxisStyles originalStyle = Style;
            int originalAngle = this.labelAngle;
            // Auto layout always starts from horizontal labels, so earlier choices do not carry
            // over.
            if ((originalStyle & AxisStyles.AutoLabelLayout) != 0)
            {
                layouts[0]();
            }
            this.CalculateScales(scaleInfo, length, labelSize, hasLabels);
            // Alternatives are tried only when labels exist, there is exactly one scale, that
            // scale's step exceeds 1.0, and the axis is scrollable for this view.
            if (hasLabels && this.scales.Count == 1 && this.FirstScale.CurrentStep > 1.0 && this.IsScrollableFor(scaleInfo) && (originalStyle & AxisStyles.AutoLabelLayout) != 0)
            {
                Axis.SetLabelLayoutDelegate bestLayout = layouts[0];
                double bestStep = this.FirstScale.CurrentStep;
                // Stops as soon as a layout brings the step down to 1.0 or less; ties keep the
                // earlier layout. E.g. steps 4, 2, 1 for horizontal, staggered, diagonal end the
                // loop after diagonal, which becomes best.
                for (int i = 1; i < layouts.Length && this.FirstScale.CurrentStep > 1.0; i++)
                {
                    layouts[i]();
                    this.CalculateScales(scaleInfo, length, labelSize, hasLabels);
                    if (this.FirstScale.CurrentStep < bestStep)
                    {
                        bestLayout = layouts[i];
                        bestStep = this.FirstScale.CurrentStep;
                    }
                }
                // The last layout tried may not be the best one, so the best is applied again and
                // the scales recomputed to match it.
                bestLayout();
                this.CalculateScales(scaleInfo, length, labelSize, hasLabels);
            }
            // A changed style or angle alters the space labels need, so the affected margins are
            // repainted.
            if (Style != originalStyle || originalAngle != this.labelAngle)
            {
                this.Repaint(AffectedMargins);
            }
        }

        /// <summary>
        /// Works out how many labels fit along length and lets each scale choose its step from
        /// that. E.g. a flat scrollable axis of length 400 with labels 35 pixels wide after padding
        /// gives ratio 400 / 35 ≈ 11.4.
        /// </summary>
        private void CalculateScales(ScaleInfoBase scaleInfo, int length, Size labelSize, bool hasLabels)
        {
            bool isScrollable = this.IsScrollableFor(scaleInfo);
            int padding = scaleInfo.LogicalToPhysical((int)Font.Size) / 2;
            // Two-level labels double the usable length, except in a rotated view on a scrollable
            // axis.
            if ((Style & AxisStyles.Show2Levels) != 0 && (!scaleInfo.m_rotatedView || !isScrollable))
            {
                length *= 2;
            }
            labelSize.Width += padding;
            labelSize.Height = (int)(labelSize.Height * this.lineSpacing);
            if (this.labelAngle != 0)
            {
                ComputeRotatedSize(isScrollable, ref labelSize, this.labelAngle);
            }
            double ratio;
            if (scaleInfo.m_rotatedView)
            {
                // In a rotated view the length is projected from the origin along x (scrollable)
                // or y, and the on-screen extent of that segment is what the labels must fit.
                DravoTec.WinForms.Internal.Point3D point = default(DravoTec.WinForms.Internal.Point3D);
                System.Drawing.Point start = scaleInfo.m_engine3D.Project(ref point);
                if (isScrollable)
                {
                    point.x = length;
                }
                else
                {
                    point.y = length;
                }
                System.Drawing.Point end = scaleInfo.m_engine3D.Project(ref point);
                // Both operands are int, so this is a whole number of labels before conversion to
                // double.
                ratio = Math.Abs(end.X - start.X) / labelSize.Width;
                // When text cannot rotate along a scrollable axis, or the axis is not scrollable,
                // the vertical extent is also measured and the larger count is used.
                if (!isScrollable || (Style & AxisStyles.RotateText) == 0)
                {
                    int verticalRatio = Math.Abs(end.Y - start.Y) / labelSize.Height;
                    ratio = Math.Max((double)verticalRatio, ratio);
                }
            }
            else
            {
                ratio = (double)length / (isScrollable ? labelSize.Width : labelSize.Height);
            }
            AxisStyles savedStyle = Style;
            this.ApplyGroupingStyle();
            IAxisScale axisScale = this.GetOrCreateScale(scaleInfo);
            foreach (AxisScale scale in this.scales)
            {
                // Custom steps from WithCustomSteps are passed only when RoundStep is set;
                // otherwise the scale gets null.
                scale.CalculateSteps(this.MinimumValue, this.MaximumValue, ratio * scale.Proportion / this.proportionBase, ((Style & AxisStyles.RoundStep) == 0) ? null : scale.WithCustomSteps(this, axisScale), hasLabels);
            }
            this.styles = savedStyle;
        }

        private void ApplyGroupingStyle()
        {
            // Assumes Ambient is a Chart; grouping in the data analysis transformer forces grouped
            // labels.
            Chart chart = (Chart)(object)Ambient;
            if (chart.DataSourceSettings.HasDataAnalysisTransformer && chart.DataSourceSettings.DataAnalysisTransformer.Grouping.Count > 0)
            {
                this.styles |= AxisStyles.GroupLabels;
            }
        }

        internal double PixelToValue(ScaleInfoBase scaleInfo, int pixel, out AxisScale scale)
        {
            this.GetSign(scaleInfo);
            // Converts the pixel to a distance along the axis, removes the leading padding and
            // MarginFromMin and adds labelPadding back. E.g. offset 250, padding 10, margin 5,
            // labelPadding 0 gives 235. FindScaleByOffset then picks the scale and rebases the
            // offset for it.
            int padding = this.Inverted ? this.EndPadding : this.StartPadding;
            int offset = this.AbsoluteToOffset(scaleInfo, pixel) - padding - this.MarginFromMin + this.labelPadding;
            scale = this.FindScaleByOffset(scaleInfo, ref offset);
            return scale.PixelToValue(offset);
        }

        /// <summary>
        /// Same conversion when the caller does not need to know which scale was hit.
        /// </summary>
        internal double PixelToValue(ScaleInfoBase scaleInfo, int pixel)
        {
            AxisScale scale;
            return this.PixelToValue(scaleInfo, pixel, out scale);
        }

        /// <summary>
        /// Gets the offset of a value along the axis.
        /// </summary>
        /// <param name="scaleInfo">
        /// The relevant scale info.
        /// </param>
        /// <param name="value">
        /// The direct value.
        /// </param>
        /// <returns>A double containing the offset, in fractions of a pixel.</returns>
        internal double ValueToOffset(ScaleInfoBase scaleInfo, double value)
        {
            // Position inside the owning scale plus that scale's start offset; unlike
            // PixelToValue, no padding or margin is applied here.
            AxisScale scale = this.FindScaleByValue(value);
            return scale.GetOffset(value) + scale.Offset;
        }
    }
}
