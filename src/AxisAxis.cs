using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Internal;
using System.Collections.ObjectModel;

namespace DravoTec.WinForms
{
    /// <summary>
    /// Describes an axis in an <see cref="Chart"/>.
    /// </summary>
    public abstract partial class Axis : AxisSectionBase, 
                                                      IRequiresIndex,
                                                      IDisposable,
                                                      IPersistable,
                                                      ILegendItemCollection,
                                                      IVisualHitTestElement,
                                                      IScrollBarContainer,
                                                      Internal.Highlight.IHighlightObject,
                                                      IAxisDataContext,
                                                      IUIObjPaint,
                                                      IHotSpot,
                                                      ICommandContext,
                                                      IPropertyManagerContainer
    {
        #region Properties - Public

        #region PixelsPerUnit

        /// <summary>
        /// Gets or sets a value representing how many pixels are there in one axis unit.
        /// </summary>
        [Browsable (false),     DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden),
        DefaultValue (0.0)]
        public double PixelsPerUnit
        {
            get { return pixelsPerUnit; }
            set
            {
                // This runs before the new value is stored, so it still sees the previous
                // PixelsPerUnit.
                Ambient.UpdateScaleInfo (null, false, Rectangle.Empty);
                // Zero is never stored. It resets the property, matching the DefaultValue of 0.0.
                if (value == 0.0)
                {
                    ResetPixelsPerUnit ();
                }
                else
                {
                    pixelsPerUnit = propertyManager.Set (value, AxisProperty.PixelsPerUnit);
                }
                // The total pixel size is reset after every assignment, zero or not, so it follows
                // the new density.
                ResetTotalSizeInPixels ();
                Repaint (RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
            }
        }

        #endregion

        #region Horizontal

        /// <summary>
        /// Gets a value indicating whether this axis is displayed horizontal.
        /// </summary>
        [Browsable (false),     DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
        public bool Horizontal
        {
            // With no Ambient, orientation falls back to the main-axis flag: a main axis reads as
            // vertical and any other as horizontal.
            get { return Ambient == null ? !isMainAxis : IsScrollableFor (Ambient.ScaleInfo); }
        }

        #endregion

        #region LineSpacing

        /// <summary>
        /// Gets or sets distance between axis labels.
        /// </summary>
        [Browsable (false),     DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden),
        DefaultValue (1.5)]
        public double LineSpacing
        {
            get { return lineSpacing; }
            set
            {
                lineSpacing = propertyManager.Set (value, AxisProperty.LineSpacing);
                // The stored repaint flags are reused here, so whether the size is recalculated
                // depends on them.
                Repaint (repaintFlags | RepaintFlags.Invalidate);
            }
        }

        #endregion

        #region MaxSizePercentage

        /// <summary>
        /// Property exists for backwards compatibility only.
        /// </summary>
        [DefaultValue (100),    Browsable (false),
        DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
        public int MaxSizePercentage
        {
            get { return maxSizePercentage; }
            set
            {
                maxSizePercentage = propertyManager.Set (value, AxisProperty.MaxSizePercentage);
                Repaint (repaintFlags | RepaintFlags.Invalidate);
            }
        }

        #endregion

        #region LabelTrimming

        /// <summary>
        /// Property exists for backwards compatibility only
        /// </summary>
        [Browsable (false),     DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
        public StringTrimming LabelTrimming
        {
            get { return labelTrimming; }
            set
            {
                labelTrimming = propertyManager.Set (value, AxisProperty.LabelTrimming);
                // Only an invalidate is requested. The axis size is not recalculated.
                Repaint (RepaintFlags.Invalidate);
            }
        }

        #endregion

        #region CustomGridLines

        /// <summary>
        /// Gets a collection that contains all the instances of <see cref="CustomGridLine"/> class that belong to this axis.
        /// </summary>
        [DesignerSerializationVisibility (DesignerSerializationVisibility.Content),
        TypeConverter (typeof(CollectionTypeConverter)),
        Editor ("DravoTec.Designer.CfxCollectionEditor,DravoTec.Designer.8, Version=8.0.5693.19342, Culture=neutral, PublicKeyToken=a1878e2052c08dce", typeof (UITypeEditor)),
        LocalizedDescription ("Axis.CustomGridLines")]
        public Collection<CustomGridLine> CustomGridLines
        {
            get
            {
                // The collection is created on first access and bound to the Ambient current at
                // that moment.
                if (customGridLines == null)
                    customGridLines = new AxisScaleBreaks (Ambient, this);
                return customGridLines;
            }
        }

        #endregion

        #region Sections

        /// <summary>
        /// Gets a collection that contains all the instances of <see cref="AxisSection"/> class or derived classes that belong to this axis.
        /// </summary>
        [DesignerSerializationVisibility (DesignerSerializationVisibility.Content),
        TypeConverter (typeof(CollectionTypeConverter)),
        Editor ("DravoTec.Designer.CfxCollectionEditor,DravoTec.Designer.8, Version=8.0.5693.19342, Culture=neutral, PublicKeyToken=a1878e2052c08dce", typeof (UITypeEditor)),
        LocalizedDescription ("Axis.Sections")]
        public Collection<AxisSection> Sections
        {
            get
            {
                // The collection is created on first access and bound to the Ambient current at
                // that moment.
                if (sections == null)
                    sections = new AxisSectionCollection (Ambient, this);
                return sections;
            }
        }

        #endregion

        #region MarginFromMin

        /// <summary>
        /// Gets or sets the minimum distance which first axis label must maintain from scale minimum.
        /// </summary>
        [NotifyParentProperty (true),
        LocalizedDescription ("Axis.MarginFromMin")]
        public int MarginFromMin
        {
            // The getter returns the absolute value, so a negative stored margin reads back as
            // positive.
            get { return Math.Abs (marginFromMin); }
            set { marginFromMin = propertyManager.Set (value, AxisProperty.MarginFromMin); Repaint (RepaintFlags.SizeChanged | RepaintFlags.Invalidate); }
        }

        #endregion

        #region MarginFromMax

        /// <summary>
        /// Gets or sets the minimum distance which last axis label must maintain from scale maximum.
        /// </summary>
        [NotifyParentProperty (true),
        LocalizedDescription ("Axis.MarginFromMax")]
        public int MarginFromMax
        {
            // Read as an absolute value, the same as MarginFromMin.
            get { return Math.Abs (marginFromMax); }
            set { marginFromMax = propertyManager.Set (value, AxisProperty.MarginFromMax); Repaint (RepaintFlags.SizeChanged | RepaintFlags.Invalidate); }
        }

        #endregion

        #endregion

        #region Methods - Public

        #region AdjustScale

        /// <summary>
        /// Adjusts first and last scales on this axis based on the actual minimum and maximum.
        /// </summary>
        public void AdjustScale ()
        {
            double min=0, max=0;
            bool rev = false;
            // A Min of double.MaxValue means no minimum has been set. The method returns before
            // ClearScale, so the existing scales stay as they are.
            if (Min == (DataUnit) double.MaxValue)
                return;
            ClearScale ();
            min = (double) Min;
            max = (double) Max;
            // A reversed axis (Min above Max) is swapped so AdjustRange always gets an ascending
            // range, then swapped back so the reversal survives. For example, Min=100 and Max=0
            // are adjusted as 0..100 and written back as 100..0.
            rev = min > max;
            if (rev)
                AlphaColors.Swap (ref min, ref max);
            GetOrCreateScale (Ambient.ScaleInfo).AdjustRange (ref min, ref max);
            if (rev)
                AlphaColors.Swap (ref min, ref max);
            // Only the outer bounds are written: the first scale's minimum and the last scale's
            // maximum. Scales in between keep their ranges.
            FirstScale.MinValue = min;
            LastScale.MaxValue = max;
            Repaint (AffectedMargins | RepaintFlags.Invalidate);
        }

        #endregion

        #region ValueToPixel

        /// <summary>
        /// Calculates the axis pixel that corresponds to the given axis value.
        /// </summary>
        /// <param name="value">A value along this axis.</param>
        public int ValueToPixel (DataUnit value)
        {
            // Positions are measured against the first scale.
            return ToAbsolutePosition (Ambient.ScaleInfo, FirstScale, (double) value);
        }

        #endregion

        #region PixelToValue

        /// <summary>
        /// Calculates the value of this axis represented by the given axis pixel.
        /// </summary>
        /// <param name="pixel">A pixel along this axis.</param>
        public DataUnit PixelToValue (int pixel)
        {
            return (DataUnit) PixelToValue (Ambient.ScaleInfo, pixel);
        }
        #endregion

        #region ResetScale

        /// <summary>
        /// Resets axis minimum and maximum value to automatic and repaints chart. Calling this methods causes the axis scale and labels to be calculated based on the minimum and maximum values found in the chart data.
        /// </summary>
        public void ResetScale ()
        {
            ResetScale (true);
        }

        /// <summary>
        /// Resets axis minimum and maximum value to automatic and repaints chart depending on first parameter. Calling this methods causes the axis scale and labels to be calculated based on the minimum and maximum values found in the chart data.
        /// </summary>
        public void ResetScale (bool force)
        {
            // The current range is saved before any early return. Even a call that resets nothing
            // still updates PreviousMinimum and PreviousMaximum.
            GetScaleRange (out PreviousMinimum, out PreviousMaximum);
            // A forced reset skips both guards and resets both ends. Otherwise each end is reset
            // only if it is not fixed, and nothing happens when both ends are fixed or DoNotReset
            // is set.
            if (!force)
            {
                if (HasFixedMin && HasFixedMax)
                    return;
                if ((styles & AxisStyles.DoNotReset) != 0)
                    return;
            }
            if (force || !HasFixedMin)
                FirstScale.ResetFrom ();
            if (force || !HasFixedMax)
                LastScale.ResetTo ();
            Repaint (repaintFlags | RepaintFlags.SizeChanged | RepaintFlags.Invalidate | RepaintFlags.CommandsAxis);
        }

        #endregion

        #region SetScrollView

        /// <summary>
        /// Sets the scroll view of this axis.
        /// </summary>
        public void SetScrollView (DataUnit min, DataUnit max)
        {
            // Unlike Zoom, this sets the range without marking the axis as zoomed.
            SetScaleRange ((double) min, (double) max);
        }

        #endregion

        #region GetScrollView

        /// <summary>
        /// Gets the scroll view of this axis.
        /// </summary>
        public void GetScrollView (out DataUnit min, out DataUnit max)
        {
            min = (DataUnit) MinimumValue;
            max = (DataUnit) MaximumValue;
        }

        #endregion

        #region Zoom

        /// <summary>
        /// Zooms axis.
        /// </summary>
        public void Zoom (DataUnit min, DataUnit max)
        {
            // The size is saved only when no zoom is pending. A saved size of 0 means
            // ZoomMaxLimitInPixels was not set, and ZoomOff then recomputes the size instead of
            // restoring it.
            if (!hasPendingZoom)
            {
                Zoomed = true;
                labelGap = propertyManager.IsSet (AxisProperty.ZoomMaxLimitInPixels) ? totalPixels : 0;
            }
            SetScaleRange ((double) min, (double) max);
        }

        /// <summary>
        ///     Resets zooming
        /// </summary>
        public void ZoomOff ()
        {
            if (!hasPendingZoom)
                return;
            // A labelGap of 0 also stands for "nothing saved", so a saved size of 0 is recomputed
            // rather than restored.
            if (labelGap != 0)
                totalPixels = labelGap;
            else
                ResetTotalSizeInPixels ();
            // Zooming off always scrolls back to the start of the axis.
            ScrollPositionPixel = 0;
            ResetZoomed ();
            RepaintFlags flags = RepaintFlags.SizeChanged | RepaintFlags.Invalidate | RepaintFlags.ApplyToAll;
            // Only the main X axis also asks for a layout recalculation.
            if (IsMainXAxis)
                flags |= RepaintFlags.RecalcLayout;
            Repaint (flags);
        }
        
        #endregion

        #region CustomSteps

        /// <summary>
        /// Gets or sets a value representing custom major steps on this axis.
        /// </summary>
        [Browsable (false), DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
        public double[] CustomSteps
        {
            // This property, like FirstLabel, LabelValue, MinorStep and Step, reads and writes
            // only the first scale. Other scales keep their own values.
            get { return Scales[0].CustomSteps; }
            set { Scales[0].CustomSteps = value; }
        }

        #endregion

        #region FirstLabel

        /// <summary>
        /// Gets or sets the value of the first label on this axis. All the other labels are then determined by adding 
        /// LabelValue*n to it.
        /// </summary>
        [Browsable (false), DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
        public int FirstLabel
        {
            get { return Scales[0].FirstLabel; }
            set { Scales[0].FirstLabel = value; }
        }

        #endregion

        #region LabelValue

        /// <summary>
        /// Gets or sets the value that is added to <see cref="FirstLabel"/> in order to create each next axis
        /// label.  
        /// </summary>
        [Browsable (false), DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
        public DataUnit LabelValue
        {
            get { return Scales[0].LabelValue; }
            set { Scales[0].LabelValue = value; }
        }

        #endregion

        #region MinorStep

        /// <summary>
        /// Gets or sets the distance (in axis units) between two neighbour minor grid lines on this axis.
        /// </summary>
        [Browsable (false), DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
        public DataUnit MinorStep
        {
            get { return Scales[0].MinorStep; }
            set { Scales[0].MinorStep = value; }
        }

        #endregion

        #region Step

        /// <summary>
        /// Gets or sets the distance (in axis units) between two neighbour major grid lines on this axis.
        /// </summary>
        [Browsable (false), DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
        public DataUnit Step
        {
            get { return Scales[0].Step; }
            set { Scales[0].Step = value; }
        }

        #endregion

        #endregion
    }
}
