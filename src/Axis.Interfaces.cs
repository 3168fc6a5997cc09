/*
 * Implements the axis's side of several chart-wide contracts: commands from the axis menu,
 * hot-spot id and title, mouse drags forwarded to the axis scroll bar, highlight resolution for
 * the value under the mouse, and legend items built from the axis labels. The members keep almost
 * no state of their own and read the shared axis fields instead: styles, labels, keyLabels,
 * minValue, maxValue and the ambient scale info. Their answers therefore follow the latest layout
 * and data. SetAmbient is the one place that hands the ambient down to the child objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using SysaVo.WinForms;
using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;

namespace DravoTec.WinForms
{
    public abstract partial class Axis: AxisSectionBase, IRequiresIndex, IDisposable, IPersistable, ILegendItemCollection, ILegendBoxItemCollection, IVisualHitTestElement, IScrollBarContainer, IHighlightObject, IAxisDataContext, IUIObjPaint, ITrackableHitTestElement, IHitTestElement, IHotSpot, ICommandContext, IPropertyManagerContainer
    {
        /// <summary>
        /// Most commands flip one axis setting and leave repainting to the setters. Undo, Redo,
        /// AxisX and any command not listed here go to OnCommandEvent. The processed flag is never
        /// set here.
        /// </summary>
        void ICommandContext.OnCommandEvent(object sender, CommandsEventArgs e, ref bool processed) {
            switch ((CommandId) e.nID) {
                case CommandId.AxisVisible:
                    Visible = !Visible;
                    break;
                case CommandId.AxisShowLabels:
                    // HideText is toggled by clearing the bit when it is set and setting it
                    // otherwise, so Show Labels hides the labels when they are shown.
                    if ((Style & AxisStyles.HideText) != 0) {
                        Style &= ~AxisStyles.HideText;
                    }
                    else {
                        Style |= AxisStyles.HideText;
                    }
                    break;
                case CommandId.AxisInterlaced:
                    Grids.Interlaced = !Grids.Interlaced;
                    break;
                case CommandId.AxisVertical:
                    // Any angle other than exactly 90 becomes 90, so a 45-degree label goes to 90
                    // and a second click sends it to 0.
                    LabelAngle = (short) ((LabelAngle == 90) ? 0 : 90);
                    break;
                case CommandId.Axis2Levels:
                    Staggered = !Staggered;
                    break;
                case CommandId.MoveToRightLeft:
                    // MoveToRightLeft and MoveUpDown take the same action: they swap Near and Far.
                    Position = (Position == AxisPosition.Near) ? AxisPosition.Far : AxisPosition.Near;
                    break;
                case CommandId.MoveUpDown:
                    Position = (Position == AxisPosition.Near) ? AxisPosition.Far : AxisPosition.Near;
                    break;
                case CommandId.MoveAxisToNewPane:
                    ToggleAxisInPane(sender, e);
                    break;
                case CommandId.ShowHideGridLines:
                    Grids.Major.Visible = !Grids.Major.Visible;
                    break;
                case CommandId.AddAxisSection:
                    AddAxisSection(sender, e);
                    break;
                case CommandId.AddGridLine:
                    AddCustomGridLine(sender, e);
                    break;
                case CommandId.Undo:
                case CommandId.Redo:
                case CommandId.AxisX:
                    OnCommandEvent(sender, e);
                    break;
                // The compact date commands are passed on through bContinue only by the main X
                // axis when its labels use a date format. On any other axis they have no effect.
                case CommandId.CompactDay:
                case CommandId.CompactWeek:
                case CommandId.CompactMonth:
                case CommandId.CompactQuarter:
                case CommandId.CompactYear:
                    if (IsMainXAxis && labelsFormat.IsDate) {
                        e.bContinue = true;
                    }
                    break;
                default:
                    OnCommandEvent(sender, e);
                    break;
            }
        }
        /// <summary>
        /// The id is built from the axis kind and its indexes. A Y axis in pane 1 at index 2 gives
        /// "Y,1,2", while X axes carry no pane, so the main X axis gives "X,0". Invariant culture
        /// keeps the id the same under any UI culture.
        /// </summary>
        string IHotSpot.ID {
            get {
                {
                    AxisY temp = this as AxisY;
                    if (temp != null) {
                        return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", 'Y', temp.Pane.Index, axisIndex);
                    }
                }
                return string.Format(CultureInfo.InvariantCulture, "{0},{1}", 'X', axisIndex);
            }
        }
        string IHotSpot.Title {
            get {
                // Over a labeled axis the title is the label nearest the hit value. With minValue
                // 0, a scale LabelValue of 1 and HitValue 2.6, the index is floor(2.6 + 0.5) = 3.
                // FindScaleByValue picks the scale whose LabelValue applies.
                if (!double.IsNaN(HitValue) && HasLabels) {
                    AxisScale scale = FindScaleByValue(HitValue);
                    double value = (HitValue - minValue) / (double) scale.LabelValue;
                    int index = (int) GeometryMath.FloorTolerant(value + 0.5);
                    return ((Collection<string>) labels)[index];
                }
                // Without a hit label, an explicit title wins. Otherwise a localized default name
                // is looked up under the key YAxis or XAxis, chosen by isMainAxis.
                if (title != null) {
                    return title.Text;
                }
                IAmbient ambient = Ambient;
                return ((IStringAmbient) ambient).GetStringFromTable(isMainAxis ? "YAxis" : "XAxis");
            }
        }
        ILink IHotSpot.Link {
            get {
                return null;
            }
        }
        Font IVisualHitTestElement.Font {
            get {
                return Font;
            }
        }
        Color IVisualHitTestElement.ForeColor {
            get {
                return TextColor;
            }
        }
        Color IVisualHitTestElement.BackColor {
            get {
                return Color.Empty;
            }
        }
        /// <summary>
        /// Tracking is offered only while the scroll bar is active, and the drag calls go straight
        /// to scrollBar. Ending the drag clears IsScrollActive, which lets IsHighlight answer
        /// again.
        /// </summary>
        bool ITrackableHitTestElement.MouseTrack(int X, int Y) {
            return IsScrollActive;
        }
        UITrackDirection ITrackableHitTestElement.BeginMouseTrack(int X, int Y) {
            return scrollBar.BeginTrack(X, Y);
        }
        void ITrackableHitTestElement.MouseTracking(int X, int Y) {
            scrollBar.Track(X, Y);
        }
        void ITrackableHitTestElement.EndMouseTrack(int X, int Y) {
            scrollBar.EndTrack();
            IsScrollActive = false;
        }
        /// <summary>
        /// Returns false while scrolling, so a drag does not also highlight. A locked highlight
        /// always resolves to the whole axis. Otherwise o must hold the value under the mouse.
        /// </summary>
        bool IHighlightObject.IsHighlight(Chart chart, object o, HighlightEventArgs e) {
            if (IsScrollActive) {
                return false;
            }
            if (e.Locked) {
                e.Resolver = new AxisResolver(this);
            } else {
                if (o == null) {
                    return false;
                }
                // o is unboxed directly, so it must be a boxed double; any other boxed type
                // throws.
                double value = (double) o;
                // On a category axis the value is turned into a point index. With minValue 0 and a
                // value of 2.3, blockIndex is ceiling(2.3) - 1 = 2, while a value of exactly 0
                // gives -1 and is rejected. Connected galleries lose one slot from count, so their
                // last block is never highlighted.
                if (ShouldShowLabels(Ambient.ScaleInfo.m_useXData)) {
                    IGalleryType galleryType = chart.GalleryAttributes as IGalleryType;
                    double min, max;
                    GetScaleRange(out min, out max);
                    int count = (int) (max - minValue);
                    value -= minValue;
                    if ((galleryType.GetProperties(0) & GalleryProp.Connected) != 0) {
                        count--;
                    }
                    int blockIndex = (int) GeometryMath.CeilingTolerant(value) - 1;
                    if (blockIndex < 0 || blockIndex >= count) {
                        return false;
                    }
                    e.Resolver = new SeriesPointResolver(chart, -1, blockIndex, null, true, true);
                } else {
                    // On a value axis the resolver highlights by value. It matches data values
                    // only when the HighlightValues style is set.
                    HighlightCondition condition = (styles & AxisStyles.HighlightValues) != 0 ? HighlightCondition.Values : HighlightCondition.None;
                    e.Resolver = new AxisValueResolver(chart, this, value, condition, true);
                }
            }
            e.Mode |= HighlightModes.Immediate;
            return true;
        }
        bool ILegendItemCollection.ShowInLegend {
            get {
                // The checks run in order. A custom legend hides the axis items, and one-series or
                // each-bar galleries show them even without key labels. Otherwise key labels alone
                // decide.
                if ((Ambient.ScaleInfo.m_dwTypeProp & GalleryProp.CustomLegend) != 0) {
                    return false;
                }
                if ((Ambient.ScaleInfo.m_dwTypeProp & GalleryProp.OneSeries) != 0) {
                    return true;
                }
                if (Ambient.ScaleInfo.IsFlag(AttributesFlags.EachBar)) {
                    return true;
                }
                return HasKeyLabels;
            }
        }
        bool ILegendItemCollection.HasKeyLegends {
            get {
                return HasKeyLabels;
            }
        }
        /// <summary>
        /// Two sizes come out. textSize0 measures the key labels, or the largest whole value when
        /// the axis has neither labels nor shared X data. The return value measures the main
        /// labels, the shared X labels, or the LegMask.Values string filled with the truncated
        /// maxValue. isNumeric ends as the main measurement sets it, because every later branch
        /// assigns it again.
        /// </summary>
        Size ILegendItemCollection.GetTextExtent(IGraphicsEx gr, Font font, out bool isNumeric, out Size textSize0) {
            if (HasKeyLabels) {
                textSize0 = keyLabels.GetTextExtent(gr, font, true, out isNumeric);
            } else if (HasLabels || IsSharedData(Ambient.ScaleInfo)) {
                textSize0 = Size.Empty;
            } else {
                isNumeric = true;
                string maxText = ((int) maxValue).ToString(((IStringAmbient) Ambient).Culture);
                textSize0 = gr.MeasureString(maxText, font, 0, false).ToSize();
            }
            if (HasLabels) {
                return labels.GetTextExtent(gr, font, true, out isNumeric);
            }
            if (IsSharedData(Ambient.ScaleInfo)) {
                isNumeric = false;
                return GetMaxLabelExtent(gr, font, true);
            }
            isNumeric = true;
            string str = string.Format(((IStringAmbient) Ambient).Culture, ((IStringAmbient) Ambient).GetStringFromTable("LegMask.Values"), (int) maxValue);
            return gr.MeasureString(str, font, 0, false).ToSize();
        }
        /// <summary>
        /// A legend entry maps to a point block: series -1 with the given block index, highlighted
        /// immediately.
        /// </summary>
        bool ILegendItemCollection.GetHighlightArgs(Chart chart, int blockIndex, HighlightEventArgs e) {
            e.Resolver = new SeriesPointResolver(chart, -1, blockIndex);
            e.Mode |= HighlightModes.Immediate;
            return true;
        }
        /// <summary>
        /// The enumerator is configured rather than filled: keyLegends and addPoints are stored on
        /// it and used when the items are walked.
        /// </summary>
        IEnumerable<ILegendItem> ILegendItemCollection.GetItems(bool keyLegends, bool addPoints, bool addGalleryPoints) {
            LegendItemEnumerator items = new LegendItemEnumerator(-2);
            items.owner = this;
            items.clampToPageSource = keyLegends;
            items.useFullRangeSource = addPoints;
            return items;
        }
        /// <summary>
        /// The base axis never applies a scale-break offset. An override may adjust absoluteOffset
        /// and return true.
        /// </summary>
        protected virtual bool ScaleBreakOffset(ScaleInfoBase scaleInfo, AxisScale scale, double value, ref int absoluteOffset) {
            return false;
        }
        /// <summary>
        /// The ambient goes to every child object, and title.Owner is set again on each call so the
        /// title points back to this axis.
        /// </summary>
        protected override void SetAmbient(IAmbient ambient) {
            base.SetAmbient(ambient);
            AmbientUtils.SetAmbient(customGridLines, ambient);
            AmbientUtils.SetAmbient(labels, ambient);
            AmbientUtils.SetAmbient(keyLabels, ambient);
            AmbientUtils.SetAmbient(title, ambient);
            AmbientUtils.SetAmbient(axisLine, ambient);
            AmbientUtils.SetAmbient(labelsFormat, ambient);
            AmbientUtils.SetAmbient(dataFormat, ambient);
            AmbientUtils.SetAmbient(sections, ambient);
            AmbientUtils.SetAmbient(scales, ambient);
            if (title != null) {
                title.Owner = this;
            }
        }
        [LocalizedDescription("Axis.Baseline")]
        [NotifyParentProperty(true)]
        public double Baseline {
            get {
                return baseline;
            }
            set {
                // Any baseline change repaints this axis's margins as a size change, because
                // BreakZero axes start their ticks from the baseline.
                baseline = value;
                Repaint(AffectedMargins | RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DataUnit Min {
            get {
                // Min reads the first scale's computed minimum. Setting a value that IsValueSet
                // rejects clears the fixed From, so the minimum is computed again, and
                // UpdateDesignState records whether a fixed value now exists.
                return (DataUnit) (double) FirstScale.MinValue;
            }
            set {
                bool hasValue = IsValueSet((double) value);
                if (hasValue) {
                    FirstScale.From = value;
                } else {
                    FirstScale.ResetFrom();
                }
                UpdateDesignState(hasValue);
            }
        }
    }
}
