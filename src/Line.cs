/*
 * Holds the attributes of a drawn line (width, color, dash style, end caps and an optional series
 * index) and turns them into a GDI+ Pen. Each attribute lives in a field, and a PropertyManager
 * slot records whether it was explicitly set. Setters and Reset methods store a value through the
 * manager, then ask the ambient to repaint. Color falls back to a default supplied by the ambient:
 * the series color when a series index is set, otherwise the element color. Save and Load persist
 * the attributes through the persist reader and writer, gated by the FileContents flags.
 */
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DravoTec.WinForms
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Line : MarshalByRefObject, IPropertyManagerContainer, IPersistable, IRequiresAmbient
    {
        /// <summary>
        /// Sentinel meaning the line belongs to no series, so GetDefaultColor takes its color from
        /// elementColor instead of the series palette.
        /// </summary>
        private const int NoSeries = -1;
        /// <summary>
        /// Assigned in the static constructor, which runs before any instance exists, so the array
        /// is ready when the instance field initializer below builds the PropertyManager.
        /// </summary>
        private static readonly string[] PropertyNames;

        /// <summary>
        /// May be null, for example after the parameterless or ElementColor constructors;
        /// RequestRepaint tolerates that, but GetDefaultColor dereferences it.
        /// </summary>
        private IAmbient ambientContext;
        private PropertyManager propertyManager = new PropertyManager(PropertyNames, new int[0]);

        // Series property Indexes
        private static class PropertyIndices
        {
            public const int WidthIndex = 0;
            public const int ColorIndex = 1;
            public const int StyleIndex = 2;
            public const int StartCapIndex = 3;
            public const int EndCapIndex = 4;
            public const int SeriesIndexSlot = 5;
        }

        private int lineWidth;
        private Color lineColor;
        /// <summary>
        /// The width that ResetWidth restores; the constructors set it to 1 unless a caller passes
        /// another value.
        /// </summary>
        private int defaultLineWidth;
        private ElementColor elementColor;
        private DashStyle lineStyle;
        private LineCap lineStartCap, lineEndCap;
        /// <summary>
        /// Starts at NoSeries, so a line not built with a series index takes its default color from
        /// elementColor.
        /// </summary>
        private int lineSeriesIndex = -1;

        static Line()
        {
            PropertyNames = new string[] { "Width", "Color", "Style", "StartCap", "EndCap", "SeriesIndex" };
        }

        /// <summary>
        /// Initializes a new instance of the Line class.
        /// </summary>
        public Line()
        {
            // No ambient is assigned here, so repaint requests do nothing until SetAmbient is
            // called.
            defaultLineWidth = 1;
        }

        /// <summary>
        /// Initializes a new instance of the Line class.
        /// </summary>
        public Line(IAmbient ambient, int seriesIndex)
        {
            // Goes through the private setter, so the SeriesIndex slot is recorded as set and Save
            // will write it; elementColor keeps its default value.
            SeriesIndex = seriesIndex;
            ambientContext = ambient;
            lineWidth = defaultLineWidth = 1;
        }

        /// <summary>
        /// Initializes a new instance of the Line class.
        /// </summary>
        public Line(ElementColor elementColor)
            : this(elementColor, 1)
        {
        }

        /// <summary>
        /// Initializes a new instance of the Line object.
        /// </summary>
        public Line(ElementColor elementColor, int defaultLineWidth)
            : this((IAmbient)null, elementColor)
        {
            // Overrides the width of 1 set by the chained constructor. For example, Line(ec, 2)
            // gives Width 2, and ResetWidth later returns to 2.
            lineWidth = this.defaultLineWidth = defaultLineWidth;
        }

        // For internal use
        internal Line(IAmbient ambient, ElementColor elementColor)
        {
            // These fields are written directly rather than through the manager, so none of these
            // values counts as explicitly set.
            ambientContext = ambient;
            lineWidth = defaultLineWidth = 1;
            this.elementColor = elementColor;
        }

        void IRequiresAmbient.SetAmbient(IAmbient ambient)
        {
            SetAmbient(ambient);
        }

        /// <summary>
        /// Virtual so a subclass can extend ambient assignment; the explicit IRequiresAmbient
        /// implementation above forwards here.
        /// </summary>
        protected virtual void SetAmbient(IAmbient ambient)
        {
            ambientContext = ambient;
        }

        internal IAmbient Ambient { get { return ambientContext; } }

        /// <summary>
        /// Every setter and Reset method calls this after storing its value. A non-null ambient
        /// must also implement IDisplayAmbient, because of the cast.
        /// </summary>
        private void RequestRepaint()
        {
            if (ambientContext != null)
            {
                ((IDisplayAmbient)ambientContext).Repaint();
            }
        }

        /// <summary>
        /// Creates a pen with the attributes of this line.
        /// </summary>
        /// <remarks>
        /// When the color argument is Color.Empty, the pen uses the color specified by the Color property.
        /// </remarks>
        [HiddenAPI, EditorBrowsable(EditorBrowsableState.Never)]
        public Pen CreatePen(Color color)
        {
            Pen result;

            // An empty color means "use this line's own color", which may in turn be the ambient
            // default.
            if (color.IsEmpty)
                color = Color;

            // The caller receives a new Pen and is responsible for disposing it.
            result = new Pen(color, this.lineWidth);

            // Custom is not copied, so the pen keeps the Solid style a new Pen starts with rather
            // than a custom dash pattern.
            if (this.lineStyle != DashStyle.Custom)
                result.DashStyle = this.lineStyle;

            result.StartCap = this.lineStartCap;
            result.EndCap = this.lineEndCap;

            return result;
        }

        /// <summary>
        /// Determines the default line style, which is assigned when the style is reset
        /// </summary>
        protected virtual DashStyle DefaultStyle { get { return DashStyle.Solid; } }

        /// <summary>
        /// Private, and only reachable through the constructor, Load and ResetSeriesIndex.
        /// </summary>
        [DefaultValue(NoSeries)]
        private int SeriesIndex
        {
            get { return lineSeriesIndex; }
            set { lineSeriesIndex = propertyManager.Set(value, PropertyIndices.SeriesIndexSlot); }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            return "Line attributes";
        }

        /// <summary>
        /// Gets or sets the color of the Line. <see cref="System.Drawing.Color"/>
        /// </summary>
        /// <remarks>
        /// <br/>
        /// <table border='1' width='100%'>
        /// <tr bgcolor='silver'>
        /// <th width='50'></th>
        /// <th width='125'>Property</th>
        /// <th width='250'>Primary</th>
        /// <th width='600'>Secondary</th>
        /// </tr>
        /// <tr>
        /// <td><img src="../Photos/LineColor.gif" width="32" height="25" border="0" /></td>
        /// <td align="center">
        /// LineColor
        /// </td>
        /// <td align="center">
        /// No
        /// </td>
        /// <td align="center">
        /// No
        /// </td>
        /// </tr>
        /// </table>
        /// </remarks>
        [NotifyParentProperty(true), LocalizedDescription("Line.Color")]
        public Color Color
        {
            // The stored field is passed to the manager together with GetDefaultColor as the
            // source of the fallback value, so after ResetColor the result can come from the
            // ambient.
            get { return propertyManager.Get(lineColor, PropertyIndices.ColorIndex, new PropertyManager.GetValueDelegate<Color>(GetDefaultColor)); }
            set
            {
                // The field takes whatever Set returns; Set also records the Color slot as set, so
                // ShouldSerializeColor becomes true.
                lineColor = propertyManager.Set(value, PropertyIndices.ColorIndex);
                RequestRepaint();
            }
        }

        /// <summary>
        /// Gets or sets the width of the Line. <see cref="System.Int32"/>
        /// </summary>
        /// <remarks>
        /// <br/>
        /// <table border='1' width='100%'>
        /// <tr bgcolor='silver'>
        /// <th width='50'></th>
        /// <th width='125'>Property</th>
        /// <th width='250'>Primary</th>
        /// <th width='600'>Secondary</th>
        /// </tr>
        /// <tr>
        /// <td><img src="../Photos/LineWidth.gif" width="32" height="25" border="0" /></td>
        /// <td align="center">
        /// LineWidth
        /// </td>
        /// <td align="center">
        /// No
        /// </td>
        /// <td align="center">
        /// No
        /// </td>
        /// </tr>
        /// </table>
        /// </remarks>
        [NotifyParentProperty(true), LocalizedDescription("Line.Width")]
        public int Width
        {
            get { return lineWidth; }
            set
            {
                // Width is not range-checked here; the value reaches the Pen constructor in
                // CreatePen as is.
                lineWidth = propertyManager.Set(value, PropertyIndices.WidthIndex);
                RequestRepaint();
            }
        }

        /// <summary>
        /// Gets or sets the dash style of the line. <see cref="System.Drawing.Drawing2D.DashStyle"/>
        /// </summary>
        /// <remarks>
        /// <br/>
        /// <table border='1' width='100%'>
        /// <tr bgcolor='silver'>
        /// <th width='50'></th>
        /// <th width='125'>Property</th>
        /// <th width='250'>Primary</th>
        /// <th width='600'>Secondary</th>
        /// </tr>
        /// <tr>
        /// <td><img src="../Photos/LineStyle.gif" width="32" height="25" border="0" /></td>
        /// <td align="center">
        /// LineStyle
        /// </td>
        /// <td align="center">
        /// No
        /// </td>
        /// <td align="center">
        /// No
        /// </td>
        /// </tr>
        /// </table>
        /// </remarks>
        [NotifyParentProperty(true), LocalizedDescription("Line.Style")]
        public DashStyle Style
        {
            get { return lineStyle; }
            set
            {
                // DashStyle.Custom can be stored, but CreatePen does not apply it.
                lineStyle = propertyManager.Set(value, PropertyIndices.StyleIndex);
                RequestRepaint();
            }
        }

        /// <summary>
        /// Gets or sets the start cap of the line. <see cref="System.Drawing.Drawing2D.LineCap"/>
        /// </summary>
        /// <remarks>
        /// The start cap dictates the shape of the start of each line segment.
        /// </remarks>
        [NotifyParentProperty(true), DefaultValue(LineCap.Flat), LocalizedDescription("Line.StartCap")]
        public LineCap StartCap
        {
            get { return lineStartCap; }
            set
            {
                lineStartCap = propertyManager.Set(value, PropertyIndices.StartCapIndex);
                RequestRepaint();
            }
        }

        /// <summary>
        /// Gets or sets the end cap of the line. <see cref="System.Drawing.Drawing2D.LineCap"/>
        /// </summary>
        /// <remarks>
        /// The end cap determines the shape that is drawn at the end of each line segment.
        /// </remarks>
        [NotifyParentProperty(true), DefaultValue(LineCap.Flat), LocalizedDescription("Line.EndCap")]
        public LineCap EndCap
        {
            get { return lineEndCap; }
            set
            {
                lineEndCap = propertyManager.Set(value, PropertyIndices.EndCapIndex);
                RequestRepaint();
            }
        }

        /// <summary>
        /// Requires an ambient. With a series index, for example 2, the color is the ambient's
        /// default for series 2. With NoSeries, it is the element color resolved through
        /// IDisplayAmbient.
        /// </summary>
        private Color GetDefaultColor()
        {
            if (lineSeriesIndex != NoSeries)
                return ambientContext.GetDefaultSeriesColor(lineSeriesIndex);
            else
                return ((IDisplayAmbient)ambientContext).GetElementColor(elementColor);
        }

        /// <summary>
        /// ShouldSerializeX and ResetX pairs follow the component-model naming pattern that
        /// property descriptors find by reflection, including the private ones. Each pair reports
        /// or clears one manager slot.
        /// </summary>
        [HiddenAPI, EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeWidth()
        {
            return propertyManager.IsSet(PropertyIndices.WidthIndex);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetWidth()
        {
            // Restores defaultLineWidth, not a fixed 1, so the value passed to the two-argument
            // constructor survives a reset.
            lineWidth = propertyManager.Reset(PropertyIndices.WidthIndex, defaultLineWidth);
            RequestRepaint();
        }

        private bool ShouldSerializeColor()
        {
            return propertyManager.IsSet(PropertyIndices.ColorIndex);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetColor()
        {
            // Color.Empty stands for "unset"; later reads go through the manager with
            // GetDefaultColor.
            lineColor = propertyManager.Reset(PropertyIndices.ColorIndex, Color.Empty);
            RequestRepaint();
        }

        private bool ShouldSerializeStyle()
        {
            return propertyManager.IsSet(PropertyIndices.StyleIndex);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetStyle()
        {
            // Uses the virtual DefaultStyle, so a subclass that overrides it gets its own reset
            // style.
            lineStyle = propertyManager.Reset(PropertyIndices.StyleIndex, DefaultStyle);
            RequestRepaint();
        }

        private bool ShouldSerializeStartCap()
        {
            return propertyManager.IsSet(PropertyIndices.StartCapIndex);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetStartCap()
        {
            lineStartCap = propertyManager.Reset(PropertyIndices.StartCapIndex, LineCap.Flat);
            RequestRepaint();
        }

        private bool ShouldSerializeEndCap()
        {
            return propertyManager.IsSet(PropertyIndices.EndCapIndex);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetEndCap()
        {
            lineEndCap = propertyManager.Reset(PropertyIndices.EndCapIndex, LineCap.Flat);
            RequestRepaint();
        }

        private bool ShouldSerializeSeriesIndex()
        {
            return propertyManager.IsSet(PropertyIndices.SeriesIndexSlot);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetSeriesIndex()
        {
            // Returning to NoSeries also switches the default color source from the series palette
            // to elementColor.
            lineSeriesIndex = propertyManager.Reset(PropertyIndices.SeriesIndexSlot, NoSeries);
            RequestRepaint();
        }

        #region serialization functions
        /// <summary>
        /// Writes the manager's state to the binary stream at the given level and index. It then
        /// reports whether any property is set or dirty, so a container can decide how to treat
        /// this nested object.
        /// </summary>
        [CLSCompliant(false)]
        protected virtual void ResolveNestedProperties(System.IO.BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
        {
            propertyManager.SaveState(savedPropertyManagers, level, index);
            isAnyPropertySet = propertyManager.IsAnySet;
            isAnyPropertyDirty = propertyManager.IsAnyDirty;
        }

        /// <summary>
        /// The explicit interface members forward to protected virtual methods, so subclasses with
        /// more state can override them and still be called through the interface.
        /// </summary>
        void IPropertyManagerContainer.ResolveNestedProperties(System.IO.BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
        {
            ResolveNestedProperties(savedPropertyManagers, level, index, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
        }

        [CLSCompliant(false)]
        protected virtual void RestorePropertyManagers(System.IO.BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
        {
            // Reads back state written by ResolveNestedProperties and should be given the same
            // level and index used when saving.
            propertyManager.RestoreFromState(savedPropertyManagers, level, index);
        }

        void IPropertyManagerContainer.RestorePropertyManagers(System.IO.BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
        {
            RestorePropertyManagers(savedPropertyManagers, level, index, reverseOperations);
        }

        protected virtual void ResetDirty()
        {
            propertyManager.ResetDirty();
        }

        void IPropertyManagerContainer.ResetDirty()
        {
            ResetDirty();
        }

        protected virtual void MakeSetDirty()
        {
            propertyManager.MakeSetDirty();
        }

        void IPropertyManagerContainer.MakeSetDirty()
        {
            MakeSetDirty();
        }

        void IPersistable.Save(IPersistWriter writer)
        {
            Save(writer);
        }

        [CLSCompliant(false)]
        protected virtual void Save(IPersistWriter writer)
        {
            // The manager's own data is written before the individual properties, matching the
            // order in Load.
            propertyManager.Save(writer);
            FileContents fc = (FileContents)writer.FileContents;

            // Width, color, style and caps are written only when the writer's FileContents
            // includes ColorsAndStyles. SeriesIndex below is written outside this check.
            if ((fc & FileContents.ColorsAndStyles) != 0)
            {
                if (propertyManager.ShouldSerialize(writer, PropertyIndices.WidthIndex))
                    writer.Write("Width", this.lineWidth);

                // Writes the stored field, which is Color.Empty after ResetColor, not the
                // ambient-derived color the Color getter returns.
                if (propertyManager.ShouldSerialize(writer, PropertyIndices.ColorIndex))
                    writer.Write("Color", this.lineColor);

                // Enums are written as ulong together with their type, and Load reads them back
                // with ReadEnum under the same names.
                if (propertyManager.ShouldSerialize(writer, PropertyIndices.StyleIndex))
                    writer.WriteEnum("Style", (ulong)this.lineStyle, typeof(DashStyle));

                if (propertyManager.ShouldSerialize(writer, PropertyIndices.StartCapIndex))
                    writer.WriteEnum("StartCap", (ulong)this.lineStartCap, typeof(LineCap));

                if (propertyManager.ShouldSerialize(writer, PropertyIndices.EndCapIndex))
                    writer.WriteEnum("EndCap", (ulong)this.lineEndCap, typeof(LineCap));
            }

            if (propertyManager.ShouldSerialize(writer, PropertyIndices.SeriesIndexSlot))
                writer.Write("SeriesIndex", this.lineSeriesIndex);
        }

        void IPersistable.Load(IPersistReader reader)
        {
            Load(reader);
        }

        [CLSCompliant(false)]
        protected virtual void Load(IPersistReader reader)
        {
            bool flag = false;

            // Loads the manager's data first, mirroring Save, so its later ShouldSerialize checks
            // see the loaded state.
            propertyManager.Load(reader);
            // A reader without dirty-flag support cannot say which properties were left out on
            // purpose. In that case any property that is not read back is reset to its default
            // rather than kept.
            bool resetMissing = (reader.Style & ReaderWriterStyle.DirtyFlagsSupport) == ReaderWriterStyle.None;
            FileContents fc = (FileContents)reader.FileContents;

            // If ColorsAndStyles is absent, the visual properties are neither read nor reset, even
            // when resetMissing is true.
            if ((fc & FileContents.ColorsAndStyles) != 0)
            {
                // flag is cleared before each property so a successful read of the previous one
                // cannot suppress this one's reset.
                flag = false;
                if (propertyManager.ShouldSerialize(reader, PropertyIndices.WidthIndex))
                {
                    int width = 0;
                    flag = reader.Read("Width", ref width);
                    if (flag)
                        this.lineWidth = propertyManager.Set<int>(width, PropertyIndices.WidthIndex);
                }
                // Covers both a slot the manager skipped and a Width entry missing from the data.
                // Example: an old file without "Width" on a reader lacking DirtyFlagsSupport calls
                // ResetWidth, which restores defaultLineWidth.
                if (resetMissing && !flag)
                    ResetWidth();

                flag = false;
                if (propertyManager.ShouldSerialize(reader, PropertyIndices.ColorIndex))
                {
                    Color color = default(Color);
                    flag = reader.Read("Color", ref color);
                    if (flag)
                        this.lineColor = propertyManager.Set<Color>(color, PropertyIndices.ColorIndex);
                }
                if (resetMissing && !flag)
                    ResetColor();

                flag = false;
                if (propertyManager.ShouldSerialize(reader, PropertyIndices.StyleIndex))
                {
                    // ReadEnum returns the value through a generic type that is cast to int before
                    // converting to DashStyle; flag reports whether the entry existed.
                    DashStyle style = (DashStyle)(int)reader.ReadEnum("Style", typeof(DashStyle), out flag);
                    if (flag)
                        this.lineStyle = propertyManager.Set<DashStyle>(style, PropertyIndices.StyleIndex);
                }
                if (resetMissing && !flag)
                    ResetStyle();

                flag = false;
                if (propertyManager.ShouldSerialize(reader, PropertyIndices.StartCapIndex))
                {
                    LineCap startCap = (LineCap)(int)reader.ReadEnum("StartCap", typeof(LineCap), out flag);
                    if (flag)
                        this.lineStartCap = propertyManager.Set<LineCap>(startCap, PropertyIndices.StartCapIndex);
                }
                if (resetMissing && !flag)
                    ResetStartCap();

                flag = false;
                if (propertyManager.ShouldSerialize(reader, PropertyIndices.EndCapIndex))
                {
                    LineCap endCap = (LineCap)(int)reader.ReadEnum("EndCap", typeof(LineCap), out flag);
                    if (flag)
                        this.lineEndCap = propertyManager.Set<LineCap>(endCap, PropertyIndices.EndCapIndex);
                }
                if (resetMissing && !flag)
                    ResetEndCap();
            }

            flag = false;
            if (propertyManager.ShouldSerialize(reader, PropertyIndices.SeriesIndexSlot))
            {
                int si = 0;
                flag = reader.Read("SeriesIndex", ref si);
                if (flag)
                    this.lineSeriesIndex = propertyManager.Set<int>(si, PropertyIndices.SeriesIndexSlot);
            }
            // This reset sits outside the ColorsAndStyles block. A missing "SeriesIndex" therefore
            // returns the line to NoSeries, and its default color source to elementColor, whatever
            // FileContents says.
            if (resetMissing && !flag)
                ResetSeriesIndex();
        }
        #endregion
    }
}
