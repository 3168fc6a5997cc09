/*
 * Holds the sections of one axis and, while the axis is painted, swaps the paint state for each
 * section's font, text colour, grid pen, tick mark and interlace settings. A paint pass calls
 * Reset, then ResolveSectionStyle once per value in ascending order (descending when reversed),
 * then RestoreStyle. A cursor (currentIndex, sectionStart, sectionEnd) is kept across calls, so
 * sections are walked forward in stored order and must be stored in ascending order. Each value
 * starts from a clone of the state saved on the first call, and objects made for a section are
 * held in sectionState for disposal.
 */
using System.Drawing;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;
using SysaVo.WinForms.Internal;
using System.Collections.Generic;
namespace DravoTec.WinForms
{
    internal partial class AxisSectionCollection : LabelAwareCollection<AxisSection>, IRequiresAmbient, ILegendItemCollection, ILegendBoxItemCollection

    {
        /// <summary>
        /// Index of the section last read by the walk; -1 after Reset means none yet.
        /// </summary>
        private int currentIndex;
        /// <summary>
        /// Bounds of the current section in walk coordinates, negated and swapped when reversed;
        /// both start at negative infinity so the first finite value advances the cursor.
        /// </summary>
        private double sectionStart;
        private double sectionEnd;
        private AxisSection currentSection;
        private bool reversed;
        /// <summary>
        /// Font, text renderer and pen created for the section in effect, disposed on the next
        /// resolve and in RestoreStyle.
        /// </summary>
        private AxisPaintState sectionState;
        /// <summary>
        /// Caller's state as passed on the first call after Reset.
        /// </summary>
        private AxisPaintState savedState;
        private Axis ownerAxis;
        private bool isFirstCall;

        public AxisSectionCollection() : this(null, null) { }
        internal AxisSectionCollection(IAmbient A_0, Axis A_1)
            : base(A_0, true, RepaintFlags.Invalidate)

        {
            ownerAxis = A_1;
        }

        /// <summary>
        /// Ties each new section to the owner axis before the base class processes it.
        /// </summary>
        protected override void PrepareItemBeforeAdding(AxisSection A_0, int A_1)
        {
            if (A_0 != null)
            {
                A_0.Axis = ownerAxis;
            }
            base.PrepareItemBeforeAdding(A_0, A_1);
        }

        /// <summary>
        /// Starts a new walk; A_0 selects reversed order, where values and section bounds are
        /// negated.
        /// </summary>
        internal void Reset(bool A_0)
        {
            double negativeInfinity;
            currentSection = null;
            currentIndex = -1;
            sectionStart = (negativeInfinity = double.NegativeInfinity);
            sectionEnd = negativeInfinity;
            reversed = A_0;
            isFirstCall = true;
        }

        internal AxisSection ResolveSectionStyle(ChartPainter painter, Axis axis, bool major, double value, ref AxisPaintState state)
        {
            int count = base.Count;
            bool applyStyle = true;
            HighlightState fillState = HighlightState.Normal;
            HighlightState textState = HighlightState.Normal;
            if (isFirstCall)
            {
                savedState = state;
                isFirstCall = false;
            }
            if (reversed)
            {
                value = -value;
            }
            // Value lies before the current section's start, in a gap, so the plain state is used.
            if (value < sectionStart)
            {
                applyStyle = false;
            }
            else if (value <= sectionEnd)
            {
                // Value is still inside the current section; the section is returned and the state
                // styled earlier stays in effect.
                return currentSection;
            }
            else
            {
                // Example with sections [0,10] and [20,30]: value 5 reads section 0 and styles it;
                // 15 reads section 1, finds 15 < 20 and steps back unstyled; 18 then fails at the
                // start check; 25 reads section 1 again and styles it.
                while (value > sectionEnd)
                {
                    if (currentIndex >= count - 1)
                    {
                        applyStyle = false;
                        break;
                    }
                    currentIndex++;
                    currentSection = this[currentIndex];
                    sectionStart = reversed ? -currentSection.ToNumeric : currentSection.FromNumeric;
                    double end = reversed ? -currentSection.FromNumeric : currentSection.ToNumeric;
                    if (value < sectionStart)
                    {
                        // Stepping back makes the section be reread once values reach it, while
                        // sectionStart keeps its start so gap values take the early branch.
                        currentIndex--;
                        applyStyle = false;
                        break;
                    }
                    sectionEnd = end;
                }
            }

            if (sectionState != null)
            {
                sectionState.Dispose();
            }
            // Each value starts from the saved state, dropping the previous section's overrides.
            state = savedState.Clone();
            if (!applyStyle || !currentSection.Visible)
            {
                // The axis, not a section, becomes the current object for unstyled values.
                painter.m_gx.CurrentObject = axis;
                return null;
            }

            currentSection.GetHighlightStates(painter, out fillState, out textState);
            painter.m_gx.CurrentObject = currentSection;
            sectionState = new AxisPaintState();
            if (major)
            {
                FontStyle fontStyle = currentSection.FontStyle;
                if (fontStyle != state.font.Style)
                {
                    // Stored in sectionState as well so the new font is disposed with the section.
                    sectionState.font = state.font = new Font(state.font.Name, state.font.Size, fontStyle);
                }
                Color color = currentSection.TextColor;
                if (!color.IsEmpty)
                {
                    color = painter.GetHighlightColor(color, textState);
                    sectionState.textRenderer = state.textRenderer = new DrawText(state.textRenderer, color);
                }
            }

            GridLine gridLine = major ? currentSection.Grids.Major : currentSection.Grids.Minor;
            state.showGrid = gridLine.Visible;
            if (state.showGrid)
            {
                sectionState.pen = state.pen = gridLine.CreatePen(Color.Empty);
            }

            TickMark tickMark = major ? currentSection.Grids.Major.TickMark : currentSection.Grids.Minor.TickMark;
            // TickMark.None keeps the axis tick mark instead of overriding it.
            if (tickMark != TickMark.None)
            {
                state.tickMark = tickMark;
            }

            // Interlacing is overridden only when the section has its own interlaced colour set.
            if (currentSection.Grids.ShouldSerializeInterlacedColor())
            {
                state.interlacedColor = painter.GetHighlightColor(currentSection.Grids.InterlacedColor, fillState);
                state.isInterlaced = currentSection.Grids.Interlaced;
            }
            return null;
        }

        /// <summary>
        /// Returns the first section boundary strictly between A_0 and A_1, checking From before To
        /// for each section in stored order, or NaN if none; e.g. A_0=5, A_1=25 with [0,10],[20,30]
        /// gives 10.
        /// </summary>
        internal double GetOverlapEnd(double A_0, double A_1)
        {
            using (IEnumerator<AxisSection> enumerator = base.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    AxisSection section = enumerator.Current;
                    if (section.FromNumeric > A_0 && section.FromNumeric < A_1)
                    {
                        return section.FromNumeric;
                    }
                    if (section.ToNumeric > A_0 && section.ToNumeric < A_1)
                    {
                        return section.ToNumeric;
                    }
                }
            }
            return double.NaN;
        }

        /// <summary>
        /// Ends a walk: disposes the last section's objects and hands back the saved state itself,
        /// not a clone.
        /// </summary>
        internal void RestoreStyle(ref AxisPaintState A_0)
        {
            if (sectionState != null)
                sectionState.Dispose();
            A_0 = savedState;
        }

        internal Axis Axis
        {
            get
            {
                return ownerAxis;
            }
            set
            {
                // Setting the axis also reassigns it to every section already held.
                ownerAxis = value;
                using (IEnumerator<AxisSection> enumerator = base.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                        enumerator.Current.Axis = value;
                }
            }
        }

        bool ILegendItemCollection.ShowInLegend
        {
            get
            {
                return this.Count != 0;
            }
        }
        bool ILegendItemCollection.HasKeyLegends
        {
            get
            {
                return false;
            }
        }
        Size ILegendItemCollection.GetTextExtent(IGraphicsEx A_0, Font A_1, out bool A_2, out Size A_3)
        {
            A_3 = Size.Empty;
            // Clears the base class count before measuring label text; A_3 is always empty here.
            ClearCount();
            return ((ILabelCollection)this).GetTextExtent(A_0, A_1, false, out A_2);
        }
        bool ILegendItemCollection.GetHighlightArgs(Chart A_0, int A_1, HighlightEventArgs A_2)
        {
            AxisSection section = this[A_1];
            return ((IHighlightObject)section).IsHighlight(A_0, null, A_2);
        }
        IEnumerable<ILegendItem> ILegendItemCollection.GetItems(bool A_0, bool A_1, bool A_2)
        {
            // When A_1 is true, sections without legend text are left out.
            return AlphaColors.FilterItems<ILegendItem, AxisSection>(base.Items, A_0, (delegate(AxisSection section)
            {
                if (!(A_1))
                    return true;
                return !string.IsNullOrEmpty(((ILegendItem)section).LegendText);
            }))
;
        }
        protected override void InsertItem(int index, AxisSection item)
        {
            // The legend box is reloaded when the first section is inserted, before the base
            // insert runs.
            if (this.Count == 0 && (Ambient != null))
            {
                Ambient.ReloadLegendBox();
            }
            base.InsertItem(index, item);
        }
        public override string ToString()
        {
            return "Sections";
        }
    }
}
