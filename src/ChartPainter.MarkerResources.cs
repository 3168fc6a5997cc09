/*
 * Caches the brushes, pens and fonts used to draw chart markers in a small array of entries. Slot
 * 0 belongs to attributes with no point index and slot 1 to attributes for a specific point. Each
 * getter first searches from the caller's slot down to slot 0 for an entry whose recorded key
 * fields match the attributes, and builds the resource there if it is missing. If nothing matches,
 * the getter disposes the resource in the caller's slot, builds a new one and records the new key
 * fields. The border pen and line pen share one set of pen keys, so rebuilding either pen drops
 * the other pen in that slot.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using System.Runtime;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms {
internal sealed partial class ChartPainter : PaintMarkBase {
    private sealed partial class MarkerResources : IDisposable
    {
        /// <summary>
        /// When a search fails, only slot FindPointIndex is overwritten. A lower slot that does not
        /// match keeps its resources.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public Brush GetFillBrush2(ScaleInfoBase scaleInfo, AttributesBase attributes)
        {
            int index = this.FindPointIndex(attributes);
            // A point-level request (slot 1) can reuse a matching series-level brush in slot 0
            // rather than building its own.
            for (int i = index; i >= 0; i--)
            {
                if (!this.IsBrushMatch(attributes, i))
                {
                    continue;
                }

                // A matching entry may still have no brush, for example after only its pen keys
                // were set, so the brush is created on first use.
                if (this.entries[i].fillBrush == null)
                {
                    this.entries[i].fillBrush = CreateFillBrush(scaleInfo, attributes);
                }

                return this.entries[i].fillBrush;
            }

            if (this.entries[index].fillBrush != null)
            {
                this.entries[index].fillBrush.Dispose();
            }

            this.entries[index].fillBrush = CreateFillBrush(scaleInfo, attributes);
            // These fields are the key that IsBrushMatch compares against later. The pane index is
            // stored for every fill mode but is only checked for gradients.
            this.entries[index].fillMode = attributes.fillMode;
            this.entries[index].color = attributes.color;
            this.entries[index].alternateColor = attributes.alternateColor;
            this.entries[index].pattern = attributes.pattern;
            this.entries[index].image = attributes.image;
            this.entries[index].paneIndex = attributes.axisY.Pane.Index;
            return this.entries[index].fillBrush;
        }

        public Brush GetMarkerBrush2(ScaleInfoBase scaleInfo, AttributesBase attributes) {
            // A hollow marker gets a fresh white brush that is never stored in entries, unlike the
            // cached fill brush returned otherwise.
            if ((MarkerStyle)attributes.GetAttribute(AttributeCode.MarkerStyle) == MarkerStyle.Hollow) {
                return new SolidBrush(Color.White);
            }
            return GetFillBrush2(scaleInfo, attributes);
        }

        /// <summary>
        /// Matching and fallback work as in GetFillBrush2, but the key is the pen fields that
        /// IsPenMatch checks.
        /// </summary>
        public Pen GetBorderPen2(AttributesBase attributes) {
            int index = FindPointIndex(attributes);
            for (int i = index; i >= 0; i--) {
                if (!IsPenMatch(attributes, i)) {
                    continue;
                }
                if (entries[i].borderPen == null) {
                    entries[i].borderPen = CreateLinePen(attributes);
                }
                return entries[i].borderPen;
            }
            if (entries[index].borderPen != null) {
                entries[index].borderPen.Dispose();
            }
            // The line pen was built for the old pen keys being overwritten here. It is disposed
            // and nulled so a later GetLinePen rebuilds it instead of returning a stale pen.
            if (entries[index].linePen != null) {
                entries[index].linePen.Dispose();
                entries[index].linePen = null;
            }
            entries[index].borderPen = CreateLinePen(attributes);
            entries[index].borderEffect = attributes.borderEffect;
            entries[index].lineColor = attributes.color;
            entries[index].line = attributes.line;
            entries[index].border = attributes.border;
            entries[index].typeProp = attributes.typeProp;
            entries[index].hasBorder = !attributes.IsFlag(AttributesFlags.NoBorders);
            return entries[index].borderPen;
        }

        public Pen GetLinePen(AttributesBase attributes) {
            int index = FindPointIndex(attributes);
            for (int i = index; i >= 0; i--) {
                if (!IsPenMatch(attributes, i)) {
                    continue;
                }
                if (entries[i].linePen == null) {
                    // CreateMarkerPen is given the outline pen slot by ref, so building the line
                    // pen can also fill or replace outlinePen.
                    entries[i].linePen = CreateMarkerPen(attributes, ref entries[index].outlinePen);
                }
                return entries[i].linePen;
            }
            if (entries[index].linePen != null) {
                entries[index].linePen.Dispose();
            }
            // This mirrors GetBorderPen2: the new pen keys no longer describe the cached border
            // pen, so it is released.
            if (entries[index].borderPen != null) {
                entries[index].borderPen.Dispose();
                entries[index].borderPen = null;
            }
            entries[index].linePen = CreateMarkerPen(attributes, ref entries[index].outlinePen);
            entries[index].borderEffect = attributes.borderEffect;
            entries[index].lineColor = attributes.color;
            entries[index].line = attributes.line;
            entries[index].border = attributes.border;
            entries[index].typeProp = attributes.typeProp;
            entries[index].hasBorder = !attributes.IsFlag(AttributesFlags.NoBorders);
            return entries[index].linePen;
        }

        public Pen GetOutlinePen(AttributesBase attributes) {
            // This call is made only for its side effect of making sure the line pen, and with it
            // outlinePen, has been built for these attributes. The result is then read from the
            // caller's own slot.
            GetLinePen(attributes);
            int index = this.FindPointIndex(attributes);
            return this.entries[index].outlinePen;
        }

        public Font GetMarkerFont(AttributesBase attributes) {
            int index = this.FindPointIndex(attributes);
            for (int i = index; i >= 0; i--)
            {
                // Whether an entry matches is decided by MatchesFontEntry. On a miss, the stored
                // markerSize, font name and style become the new key.
                if (!this.MatchesFontEntry(attributes, i))
                {
                    continue;
                }

                if (this.entries[i].font == null)
                {
                    this.entries[i].font = this.CreateMarkerFont(attributes);
                }

                return this.entries[i].font;
            }

            if (this.entries[index].font != null) {
                this.entries[index].font.Dispose();
            }

            this.entries[index].font = this.CreateMarkerFont(attributes);
            this.entries[index].markerSize = attributes.markerSize;
            this.entries[index].fontName = attributes.markerFont.Name;
            this.entries[index].fontStyle = attributes.markerFont.Style;
            return this.entries[index].font;
        }

        public DrawText CreateLabelDrawText(AttributesBase attributes, StringAlignment alignment, StringAlignment lineAlignment)
        {
            // NoClipping is always set and RichText is added when the point labels request it. The
            // label angle is multiplied by ten before it reaches DrawText, so 45 becomes 450.
            DrawTextStyles drawTextStyle = DrawTextStyles.NoClipping;
            if (attributes.pointLabels.richText)
            {
                drawTextStyle |= DrawTextStyles.RichText;
            }

            return new DrawText(attributes.pointLabels.textColor, alignment, lineAlignment, drawTextStyle, attributes.pointLabels.angle * 10);
        }

        /// <summary>
        /// A new brush is made on every call and is not cached here, unlike the fill brushes.
        /// </summary>
        public Brush GetLabelBackBrush(AttributesBase attributes) {
            return new SolidBrush(attributes.pointLabels.backColor);
        }

        public Pen GetLabelBorderPen(AttributesBase attributes) {
            return new Pen(attributes.pointLabels.borderColor, (float)attributes.pointLabels.borderWidth);
        }

        private int FindPointIndex(AttributesBase attributes) {
            // Any point index other than -1 maps to slot 1. For example, pointIndex 7 uses slot 1,
            // and the search then falls back to slot 0.
            return attributes.pointIndex == -1 ? 0 : 1;
        }

        /// <summary>
        /// A cached brush is reusable only when it was built with the same fill mode and the same
        /// inputs that mode's brush depends on.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private bool IsBrushMatch(AttributesBase attributes, int index)
        {
            if (attributes.fillMode != entries[index].fillMode)
            {
                return false;
            }

            switch (attributes.fillMode)
            {
                case FillMode.Solid:
                    {
                        return attributes.color == entries[index].color;
                    }
                case FillMode.Monochrome:
                case FillMode.Pattern:
                    {
                        if (entries[index].color != attributes.color)
                        {
                            return false;
                        }

                        if (entries[index].alternateColor != attributes.alternateColor)
                        {
                            return false;
                        }

                        if (entries[index].pattern != attributes.pattern)
                        {
                            return false;
                        }

                        // The image is compared by reference through object, so two equal but
                        // distinct Image instances count as different.
                        return (object)entries[index].image == (object)attributes.image;
                    }
                case FillMode.Gradient:
                    {
                        if (entries[index].color != attributes.color)
                        {
                            return false;
                        }

                        if (entries[index].alternateColor != attributes.alternateColor)
                        {
                            return false;
                        }

                        // Gradient brushes are sized to their pane's bounds, so a brush from
                        // another pane cannot be reused even when the colours match.
                        return entries[index].paneIndex == attributes.axisY.Pane.Index;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private static Brush CreateFillBrush(ScaleInfoBase scaleInfoBase, AttributesBase attributes)
        {
            Rectangle rectangle;
            Brush brush = null;
            Color color = attributes.color;
            FillMode fillMode = attributes.fillMode;
            // For a fill mode other than Solid, Monochrome, Pattern or Gradient no case runs and
            // null is returned.
            switch (fillMode)
            {
                case FillMode.Solid:
                    {
                        brush = new SolidBrush(color);
                        break;
                    }
                case FillMode.Monochrome:
                case FillMode.Pattern:
                    {
                        brush = CreatePatternBrush(attributes);
                        break;
                    }
                case FillMode.Gradient:
                    {
                        // The gradient spans the whole pane the Y axis belongs to, not the
                        // marker's own rectangle.
                        rectangle = scaleInfoBase.m_paneInfo[attributes.axisY.Pane.Index].bounds;
                        brush = CreateGradientBrush(scaleInfoBase, attributes, rectangle);
                        break;
                    }
            }

            return brush;
        }

        private static Brush CreatePatternBrush(AttributesBase attributes) {
            int seriesIndex;
            int int32;
            if (attributes.image != null)
            {
                return new TextureBrush(attributes.image);
            }

            // A negative pattern value means the series index picks the hatch style instead.
            // Either value is reduced modulo 53, which covers the HatchStyle values 0 to 52; for
            // example, series index 55 gives style 2.
            if ((int32 = (int)attributes.pattern) < 0)
            {
                seriesIndex = attributes.seriesIndex;
            }
            else
            {
                seriesIndex = int32;
            }

            // In this HatchBrush the alternate colour draws the hatch lines and the main colour
            // fills the background.
            return new HatchBrush((HatchStyle)(seriesIndex % 53), attributes.alternateColor, attributes.color);
        }

        private static Brush CreateGradientBrush(ScaleInfoBase scaleInfo, AttributesBase attributes, Rectangle bounds) {
            // The Rectangle is a value copy, so only the local bounds grow by one pixel on each
            // side; a 100x50 pane gives a 102x52 gradient rectangle.
            bounds.Inflate(1, 1);
            // Horizontal charts get a horizontal colour ramp and all other charts get a vertical
            // one.
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush(bounds, attributes.color, attributes.alternateColor, (scaleInfo.m_horizontalChart ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical));
            return linearGradientBrush;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private bool IsPenMatch(AttributesBase attributes, int index)
        {
            bool flag;
            bool flag1;
            // The bit with value 2 in typeProp must agree between the request and the entry.
            if (((long)attributes.typeProp & 2L) != ((long)entries[index].typeProp & 2L))
            {
                return false;
            }

            // The NoBorders flag must agree with the stored hasBorder (stored as its inverse)
            // before any colours are compared.
            if (attributes.IsFlag(AttributesFlags.NoBorders) != !entries[index].hasBorder)
            {
                return false;
            }

            flag = ((long)(attributes.typeProp & GalleryProp.NeedPen) != 0);
            flag1 = !attributes.IsFlag(AttributesFlags.NoBorders);
            // When neither a line pen nor a border is needed, any entry that passed the two checks
            // above counts as a match.
            if (!flag && !flag1)
            {
                return true;
            }

            if (entries[index].borderEffect != attributes.borderEffect)
            {
                return false;
            }

            if (attributes.color != entries[index].lineColor)
            {
                return false;
            }

            if (attributes.border.color != entries[index].border.color)
            {
                return false;
            }

            // Width is compared only when a line pen already exists, against the requested marker
            // width.
            if (entries[index].linePen != null && attributes.markerWidth != entries[index].linePen.Width)
            {
                return false;
            }

            // A NeedPen request compares the full line settings. Otherwise only the border
            // settings decide the match.
            if (flag)
            {
                return attributes.line.Equals(ref entries[index].line);
            }

            return attributes.border.Equals(ref entries[index].border);
        }
    }
}
}
