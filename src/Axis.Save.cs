/*
 * Writes an axis's persisted state to an IPersistWriter, starting with the base class and the
 * property manager and then writing named values in a fixed order. Most values are guarded by
 * propertyManager.ShouldSerialize with their own numeric slot, from 1 up to 31. Groups of values
 * are also gated by FileContents flags on the writer. Bit 2 of the writer's Style chooses between
 * writing the axis index and writing the Notify, Visible, ForceBaseline, Staggered and Inverted
 * flags.
 */
namespace DravoTec.WinForms
{
    using DravoTec.WinForms.Internal;
    using DravoTec.WinForms.Internal.Highlight;
    using SysaVo.WinForms.Internal;
    using System;
    using System.Drawing;

    public abstract partial class Axis : AxisSectionBase, IRequiresIndex, IDisposable, IPersistable, ILegendItemCollection, ILegendBoxItemCollection, IVisualHitTestElement, IScrollBarContainer, IHighlightObject, IAxisDataContext, IUIObjPaint, ITrackableHitTestElement, IHitTestElement, IHotSpot, ICommandContext, IPropertyManagerContainer
    {
        [CLSCompliant(false)]
        protected override void Save(IPersistWriter writer)
        {
            // The base class's values are written ahead of the axis's own, since base.Save runs
            // first.
            base.Save(writer);

            // The property manager writes its own state here, before any of the per-slot
            // ShouldSerialize checks below consult it.
            this.propertyManager.Save(writer);

            // Style is cast to int and only bit 2 is tested. For example, a Style of 3 gives 3 & 2
            // = 2, so the mode is on; a Style of 1 gives 0, so it is off.
            var savingDataEvents = ((int)writer.Style & 2) != 0;
            // A flags value; each gated group below tests one bit of it, so several groups can be
            // written in the same pass.
            var contents = (FileContents)writer.FileContents;

            // Index is written only when bit 2 is clear, and it skips ShouldSerialize. This makes
            // Index and the slot 2 to 6 flags mutually exclusive in any one save.
            if (!savingDataEvents)
                writer.Write("Index", this.axisIndex);

            // The enum is widened to ulong and passed with its type, so WriteEnum receives both
            // the raw value and the enum type it belongs to.
            if (this.propertyManager.ShouldSerialize(writer, 1))
                writer.WriteEnum("Style", (ulong)this.styles, typeof(AxisStyles));

            if (savingDataEvents)
            {
                if (this.propertyManager.ShouldSerialize(writer, 2))
                    writer.Write("Notify", this.Notify);

                if (this.propertyManager.ShouldSerialize(writer, 3))
                    writer.Write("Visible", this.Visible);

                if (this.propertyManager.ShouldSerialize(writer, 4))
                    writer.Write("ForceBaseline", this.ForceBaseline);

                if (this.propertyManager.ShouldSerialize(writer, 5))
                    writer.Write("Staggered", this.Staggered);

                if (this.propertyManager.ShouldSerialize(writer, 6))
                    writer.Write("Inverted", this.Inverted);
            }

            // Scales are written only when the Scale flag is set and slot 7 also allows it. If
            // either check fails, the collection is left out.
            if ((contents & FileContents.Scale) != 0 && this.propertyManager.ShouldSerialize(writer, 7))
                writer.WriteCollection("Scales", this.scales, typeof(AxisScaleCollection), null);

            if (this.propertyManager.ShouldSerialize(writer, 8))
                writer.WriteObject("LabelsFormat", this.labelsFormat, typeof(ValueFormat));

            if (this.propertyManager.ShouldSerialize(writer, 9))
                writer.WriteObject("DataFormat", this.dataFormat, typeof(ValueFormat));

            if (this.propertyManager.ShouldSerialize(writer, 10))
                writer.Write("LabelAngle", this.labelAngle);

            if (this.propertyManager.ShouldSerialize(writer, 11))
                writer.WriteObject("Line", this.axisLine, typeof(Line));

            if (this.propertyManager.ShouldSerialize(writer, 12))
                writer.WriteEnum("Position", (ulong)this.position, typeof(AxisPosition));

            if (this.propertyManager.ShouldSerialize(writer, 13))
                writer.Write("Separation", this.separation);

            if (this.propertyManager.ShouldSerialize(writer, 14))
                writer.Write("LineSpacing", this.lineSpacing);

            if (this.propertyManager.ShouldSerialize(writer, 15))
                writer.Write("MaxSizePercentage", this.maxSizePercentage);

            if (this.propertyManager.ShouldSerialize(writer, 16))
                writer.WriteEnum("LabelTrimming", (ulong)this.labelTrimming, typeof(StringTrimming));

            // Labels and KeyLabels both need the Data flag and are written as collections of
            // strings.
            if ((contents & FileContents.Data) != 0)
            {
                if (this.propertyManager.ShouldSerialize(writer, 17))
                    writer.WriteCollection("Labels", this.labels, typeof(LabelCollection), typeof(string));

                if (this.propertyManager.ShouldSerialize(writer, 18))
                    writer.WriteCollection("KeyLabels", this.keyLabels, typeof(LabelCollection), typeof(string));
            }

            if ((contents & FileContents.Fonts) != 0 && this.propertyManager.ShouldSerialize(writer, 19))
                writer.Write("Font", this.font);

            // The zoom and scroll values in slots 20 to 23 are written only when the
            // ScrollZoomInfo flag is set.
            if ((contents & FileContents.ScrollZoomInfo) != 0)
            {
                if (this.propertyManager.ShouldSerialize(writer, 20))
                    writer.Write("Zoomed", this.hasPendingZoom);

                if (this.propertyManager.ShouldSerialize(writer, 21))
                    writer.Write("ScrollPositionPixel", this.labelPadding);

                if (this.propertyManager.ShouldSerialize(writer, 22))
                    writer.Write("PixelsPerUnit", this.pixelsPerUnit);

                if (this.propertyManager.ShouldSerialize(writer, 23))
                    writer.Write("TotalSizeInPixels", this.totalPixels);
            }

            if ((contents & FileContents.Titles) != 0 && this.propertyManager.ShouldSerialize(writer, 24))
                writer.WriteObject("Title", this.title, typeof(Title));

            if ((contents & FileContents.AxisSections) != 0 && this.propertyManager.ShouldSerialize(writer, 25))
                writer.WriteCollection("Sections", this.sections, typeof(AxisSectionCollection), typeof(AxisSection));

            if ((contents & FileContents.CustomGridlines) != 0 && this.propertyManager.ShouldSerialize(writer, 26))
                writer.WriteCollection("CustomGridLines", this.customGridLines, typeof(AxisScaleBreaks), typeof(CustomGridLine));

            if (this.propertyManager.ShouldSerialize(writer, 27))
                writer.Write("MarginFromMin", this.marginFromMin);

            if (this.propertyManager.ShouldSerialize(writer, 28))
                writer.Write("MarginFromMax", this.marginFromMax);

            // DataMin and DataMax skip ShouldSerialize entirely. They are written from
            // PreviousMinimum and PreviousMaximum whenever the Data flag is set.
            if ((contents & FileContents.Data) != 0)
            {
                writer.Write("DataMin", this.PreviousMinimum);
                writer.Write("DataMax", this.PreviousMaximum);
            }

            // Baseline is checked against slot 31 and does not depend on any FileContents flag, so
            // it closes every save.
            if (this.propertyManager.ShouldSerialize(writer, 31))
                writer.Write("Baseline", this.baseline);
        }
    }
}
