using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Internal.Vector;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;

namespace DravoTec.WinForms.Galleries
{
    [DesignerSerializer("DravoTec.Designer.GalleryObjSerializer,DravoTec.Designer.8, Version=8.0.5693.19342, Culture=neutral, PublicKeyToken=a1878e2052c08dce", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public sealed class Bar : IPropertyManagerContainer, IGalleryType, IGallery, IExtension, IRequiresAmbient, IPersistable, IGalleryDefaults
    {
        private const short DefaultIntraSeriesGap = 0x10;
        private static readonly string[] PropertyNames = new string[] { "Overlap", "ShowMarkers", "IntraSeriesGap", "Template" };
        private IAmbient ambient;
        private string designString;
        private bool overlap;
        private bool showMarkers;
        private short intraSeriesGap;
        private DataTemplate dataTemplate;
        private VectorBarValue template;
        private SysaVo.WinForms.Internal.PropertyManager.ContainerCollection GetContainers()
        {
            SysaVo.WinForms.Internal.PropertyManager.ContainerCollection containers = new SysaVo.WinForms.Internal.PropertyManager.ContainerCollection(1);
            containers.Add((IPropertyManagerContainer)this.template, 3);
            return containers;
        }

        private void ResolveNestedPropertiesCore(System.IO.BinaryWriter writer, int level, int index, bool force, out bool dirty, out bool set)
        {
            bool ret;
            this.propertyManager.SaveState(writer, level, index);
            set = ret = false;
            dirty = ret;
            this.GetContainers().ResolveNestedProperties(ref this.propertyManager, writer, level + 1, 0, force, ref dirty, ref set);
        }

        void IPropertyManagerContainer.ResolveNestedProperties(System.IO.BinaryWriter writer, int level, int index, bool force, out bool dirty, out bool set)
        {
            this.ResolveNestedPropertiesCore(writer, level, index, force, out dirty, out set);
        }

        private void RestorePropertyManagersCore(System.IO.BinaryReader reader, int level, int index, bool force)
        {
            this.propertyManager.RestoreFromState(reader, level, index);
            this.GetContainers().RestorePropertyManagers(ref this.propertyManager, reader, level + 1, 0, force);
        }

        void IPropertyManagerContainer.RestorePropertyManagers(System.IO.BinaryReader reader, int level, int index, bool force)
        {
            this.RestorePropertyManagersCore(reader, level, index, force);
        }

        private void ResetDirtyCore()
        {
            this.GetContainers().ResetDirty(ref this.propertyManager);
        }

        void IPropertyManagerContainer.ResetDirty()
        {
            this.ResetDirtyCore();
        }

        private void MakeSetDirtyCore()
        {
            this.GetContainers().MakeSetDirty(ref this.propertyManager);
        }

        void IPropertyManagerContainer.MakeSetDirty()
        {
            this.MakeSetDirtyCore();
        }

        void IPersistable.Save(IPersistWriter writer)
        {
            this.SaveCore(writer);
        }

        private void SaveCore(IPersistWriter writer)
        {
            this.propertyManager.Save(writer);
            if (this.propertyManager.ShouldSerialize(writer, 0))
            {
                writer.Write("Overlap", this.overlap);
            }
            if (this.propertyManager.ShouldSerialize(writer, 1))
            {
                writer.Write("ShowMarkers", this.showMarkers);
            }
            if (this.propertyManager.ShouldSerialize(writer, 2))
            {
                writer.Write("IntraSeriesGap", this.intraSeriesGap);
            }
            if (this.propertyManager.ShouldSerialize(writer, 3))
            {
                writer.WriteObject("Template", this.template, typeof(VectorBarValue));
            }
        }

        void IPersistable.Load(IPersistReader reader)
        {
            this.LoadCore(reader);
        }

        private void LoadCore(IPersistReader reader)
        {
            this.propertyManager.Load(reader);
            bool resetMissing = ((int)((IPersistBase)reader).Style & 1) == 0;

            bool read = false;
            if (this.propertyManager.ShouldSerialize(reader, 0))
            {
                bool overlapValue = false;
                read = reader.Read("Overlap", ref overlapValue);
                if (read)
                {
                    this.overlap = this.propertyManager.Set<bool>(overlapValue, 0);
                }
            }
            if (resetMissing && !read)
            {
                this.ResetOverlap();
            }

            read = false;
            if (this.propertyManager.ShouldSerialize(reader, 1))
            {
                bool showMarkersValue = false;
                read = reader.Read("ShowMarkers", ref showMarkersValue);
                if (read)
                {
                    this.showMarkers = this.propertyManager.Set<bool>(showMarkersValue, 1);
                }
            }
            if (resetMissing && !read)
            {
                this.ResetShowMarkers();
            }

            read = false;
            if (this.propertyManager.ShouldSerialize(reader, 2))
            {
                short gapValue = 0;
                read = reader.Read("IntraSeriesGap", ref gapValue);
                if (read)
                {
                    this.intraSeriesGap = this.propertyManager.Set<short>(gapValue, 2);
                }
            }
            if (resetMissing && !read)
            {
                this.ResetIntraSeriesGap();
            }

            read = false;
            if (this.propertyManager.ShouldSerialize(reader, 3))
            {
                VectorBarValue templateValue = (VectorBarValue)reader.ReadObject("Template", this.template, typeof(VectorBarValue), out read);
                if (read)
                {
                    this.template = this.propertyManager.Set<VectorBarValue>(templateValue, 3);
                }
            }
            if (resetMissing && !read)
            {
                this.template = this.propertyManager.Reset<VectorBarValue>(3, (VectorBarValue)VectorBarTemplate.BarDefault);
            }
            this.dataTemplate = null;
        }

        private bool ShouldSerializeOverlap()
        {
            return this.propertyManager.IsSet(0);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetOverlap()
        {
            this.overlap = this.propertyManager.Reset<bool>(0, false);
        }

        private bool ShouldSerializeShowMarkers()
        {
            return this.propertyManager.IsSet(1);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetShowMarkers()
        {
            this.showMarkers = this.propertyManager.Reset<bool>(1, false);
        }

        private bool ShouldSerializeIntraSeriesGap()
        {
            return this.propertyManager.IsSet(2);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetIntraSeriesGap()
        {
            this.intraSeriesGap = this.propertyManager.Reset<short>(2, 0x10);
        }
        private SysaVo.WinForms.Internal.PropertyManager propertyManager = new SysaVo.WinForms.Internal.PropertyManager(PropertyNames, new int[0]);

        public Bar()
        {
            this.intraSeriesGap = 0x10;
            this.template = (VectorBarValue)VectorBarTemplate.BarDefault;
            this.dataTemplate = new DataTemplate(this.template.Template, new ResourceDictionary.ResourceKeyParser(TemplateBindingHelpers.ParseAttributeCode));
        }

        public Bar(VectorBarTemplate template)
        {
            this.intraSeriesGap = 0x10;
            this.template = this.propertyManager.Set<VectorBarValue>((VectorBarValue)template, 3);
            this.dataTemplate = new DataTemplate(this.template.Template, new ResourceDictionary.ResourceKeyParser(TemplateBindingHelpers.ParseAttributeCode));
        }

        void IRequiresAmbient.SetAmbient(IAmbient ambient)
        {
            this.ambient = ambient;
        }

        int IGalleryType.GetNumSeries(int gallery)
        {
            return 1;
        }

        GalleryProp IGalleryType.GetProperties(int gallery)
        {
            GalleryProp ret = 0;
            if (gallery == 2)
            {
                ret = (GalleryProp.Stacked | GalleryProp.Horz | GalleryProp.Cylinder | GalleryProp.Axis | GalleryProp.UseIniValues);
            }
            else if (gallery == 12)
            {
                ret = (GalleryProp.Horz | GalleryProp.Cylinder | GalleryProp.Axis | GalleryProp.NoValueClipping);
            }
            else if (gallery == 20)
            {
                ret = (GalleryProp.Stacked | GalleryProp.Horz | GalleryProp.Cylinder | GalleryProp.Axis | GalleryProp.UseIniValues | GalleryProp.AlwaysHorz);
            }
            if (!this.overlap)
            {
                ret |= GalleryProp.SideBySide;
            }
            if (this.showMarkers)
            {
                ret |= GalleryProp.Marker;
            }
            return ret;
        }

        object IGalleryType.GetAttr(int gallery, GalleryAttribute attribute, object value, PaintMarkBase paint)
        {
            switch (attribute)
            {
                case GalleryAttribute.DesignString:
                    this.designString = (value as string);
                    break;
            }
            return null;
        }

        private DataTemplate DataTemplate
        {
            get
            {
                if ((object)this.template == null || (int)(VectorBarTemplate)this.template == 0 || string.IsNullOrEmpty(this.template.Template))
                {
                    return null;
                }
                if ((object)this.dataTemplate == null)
                {
                    this.dataTemplate = new DataTemplate(this.template.Template, new ResourceDictionary.ResourceKeyParser(TemplateBindingHelpers.ParseAttributeCode));
                }
                return this.dataTemplate;
            }
        }

        object IGalleryDefaults.GetAttribute(AttributeCode code)
        {
            if (this.DataTemplate == null)
            {
                return null;
            }
            return this.DataTemplate.GetDefaultValue(code);
        }

        System.Collections.IEnumerator IGalleryDefaults.GetAttributeKeys()
        {
            if (this.DataTemplate == null)
            {
                return null;
            }
            return this.DataTemplate.GetDefaultValueKeys();
        }

        public override string ToString()
        {
            if (this.designString == null)
            {
                return "Bar";
            }
            return this.designString;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [LocalizedDescription("Bar.Template")]
        [NotifyParentProperty(true)]
        [DefaultValue(VectorBarTemplate.BarDefault)]
        public VectorBarValue Template
        {
            get
            {
                return this.template;
            }
            set
            {
                this.template = this.propertyManager.Set<VectorBarValue>(value, 3);
                this.dataTemplate = null;
                if (this.ambient != null)
                {
                    this.ambient.Repaint(RepaintFlags.Invalidate | RepaintFlags.SizeChanged | RepaintFlags.RefreshSpecialObjects);
                }
            }
        }

        [LocalizedDescription("Bar.IntraSeriesGap")]
        [NotifyParentProperty(true)]
        [DefaultValue((short)0x10)]
        public short IntraSeriesGap
        {
            get
            {
                return this.intraSeriesGap;
            }
            set
            {
                this.intraSeriesGap = this.propertyManager.Set<short>(value, 2);
                if (this.ambient != null)
                {
                    this.ambient.Repaint(RepaintFlags.Invalidate | RepaintFlags.SizeChanged | RepaintFlags.RefreshSpecialObjects);
                }
            }
        }

        [DefaultValue(false)]
        [LocalizedDescription("Bar.Overlap")]
        [NotifyParentProperty(true)]
        public bool Overlap
        {
            get
            {
                return this.overlap;
            }
            set
            {
                this.overlap = this.propertyManager.Set<bool>(value, 0);
                bool hasAmbient = this.ambient != null;
                if (hasAmbient)
                {
                    DravoTec.WinForms.Internal.AttributesBase globalAttributes = this.ambient.GlobalAttributes;
                    globalAttributes.typeProp = globalAttributes.galleryType.GetProperties((int)globalAttributes.gallery);
                    this.ambient.Repaint(RepaintFlags.Invalidate | RepaintFlags.SizeChanged | RepaintFlags.RefreshSpecialObjects);
                }
            }
        }

        [DefaultValue(false)]
        [LocalizedDescription("Bar.ShowMarkers")]
        [NotifyParentProperty(true)]
        public bool ShowMarkers
        {
            get
            {
                return this.showMarkers;
            }
            set
            {
                this.showMarkers = this.propertyManager.Set<bool>(value, 1);
                bool hasAmbient = this.ambient != null;
                if (hasAmbient)
                {
                    DravoTec.WinForms.Internal.AttributesBase globalAttributes = this.ambient.GlobalAttributes;
                    globalAttributes.typeProp = globalAttributes.galleryType.GetProperties((int)globalAttributes.gallery);
                    this.ambient.Repaint(RepaintFlags.Invalidate | RepaintFlags.SizeChanged | RepaintFlags.RefreshSpecialObjects);
                }
            }
        }

        void IGalleryType.Paint(PaintMarkBase paint, DravoTec.WinForms.Internal.AttributesBase[] seriesAttributes, LogicalItem[][] items)
        {
            if (!paint.IsFlag(AttributesFlags.Show3D) || items.Length == 1)
            {
                Face face = GetStackFaces(paint, seriesAttributes[0].seriesIndex);
                LogicalItemPainterDelegate painter = CreateSideBySidePainter(paint, face, (int)this.intraSeriesGap);
                if (!paint.m_measureOnly && (object)this.Template != null && !string.IsNullOrEmpty(this.Template.Template))
                {
                    bool narrow = false;
                    LogicalItem[] firstSeries = items[0];
                    for (int index = 0; index < firstSeries.Length; index++)
                    {
                        LogicalItem item = firstSeries[index];
                        if (item.IsEndMarker || item.IsHidden || item.slotWidth == 0)
                        {
                            continue;
                        }
                        narrow |= item.slotWidth <= 3;
                    }
                    seriesAttributes[0].m_template = narrow ? null : this.DataTemplate;
                }
                paint.EnumerateLogicalItems(items[0], seriesAttributes[0], painter);
                return;
            }
            int pointCount = Math.Abs(paint.m_lastPoint - paint.m_firstPoint) + 1;
            for (int point = 0; point < pointCount; point++)
            {
                Face[] faces = GetPointFaces(paint, items, point, seriesAttributes);
                for (int series = 0; series < items.Length; series++)
                {
                    if (items[series] == null)
                    {
                        continue;
                    }
                    int pointIndex = items[series][point].pointIndex;
                    DravoTec.WinForms.Internal.AttributesBase pointAttributes = paint.GetPointAttributes(seriesAttributes[series], pointIndex);
                    ApplyIntraSeriesGap((int)this.intraSeriesGap, ref items[series][point]);
                    Paint3DBar(paint, pointAttributes, ref items[series][point], faces[series]);
                    if (paint.HitTestPoint(seriesAttributes[series].seriesIndex, pointIndex))
                    {
                        return;
                    }
                }
            }
        }

        internal static LogicalItemPainterDelegate CreateSideBySidePainter(PaintMarkBase paint, Face face, int slotIndex)
        {
            SideBySidePainter painter = new SideBySidePainter();
            painter.face = face;
            painter.slotIndex = slotIndex;
            if (paint.IsFlag(AttributesFlags.Show3D))
            {
                return new LogicalItemPainterDelegate(painter.PaintOffset);
            }
            return new LogicalItemPainterDelegate(painter.PaintFlat);
        }

        private static void ApplyIntraSeriesGap(int gap, ref LogicalItem item)
        {
            if (gap <= 0)
            {
                return;
            }
            int width = item.slotWidth;
            int reduction = width * Math.Min(gap, 100) / 100;
            if (width > 4)
            {
                reduction = Math.Max(reduction, 2);
            }
            item.xValuePixel += reduction / 2;
            item.slotWidth -= reduction;
        }

        internal static LogicalItemPainterDelegate CreateFacePainter(PaintMarkBase paint, Face face)
        {
            FacePainter painter = new FacePainter();
            painter.face = face;
            if (paint.IsFlag(AttributesFlags.Show3D))
            {
                return new LogicalItemPainterDelegate(painter.Paint3D);
            }
            return new LogicalItemPainterDelegate(painter.Paint2D);
        }

        private static Face GetStackFaces(PaintMarkBase paint, int seriesIndex)
        {
            bool hasAbove = paint.m_scaleInfo.HasSeriesAbove(seriesIndex);
            bool hasBelow = paint.m_scaleInfo.HasSeriesBelow(seriesIndex);
            if (!(hasAbove || hasBelow) || !paint.IsFlag(AttributesFlags.Show3D))
            {
                return Face.All;
            }
            Face face = Face.Front | Face.Back | Face.Right | Face.Left;
            if (paint.m_hitTesting)
            {
                return face;
            }
            if (!hasAbove)
            {
                face |= Face.Top;
            }
            if (!hasBelow)
            {
                face |= Face.Bottom;
            }
            return face;
        }

        private static Face[] GetPointFaces(PaintMarkBase paint, LogicalItem[][] items, int point, DravoTec.WinForms.Internal.AttributesBase[] seriesAttributes)
        {
            Face[] ret = new Face[items.Length];
            bool stacked = paint.m_scaleInfo.m_multiStacked || paint.m_attributesGlobal.stacked != Stacked.No;
            if (!stacked)
            {
                for (int series = 0; series < items.Length; series++)
                {
                    if (items[series] != null)
                    {
                        ret[series] = Face.All;
                    }
                }
                return ret;
            }
            double min = 0.0;
            double max = 0.0;
            int minIndex = 0;
            int maxIndex = 0;
            for (int series = 0; series < items.Length; series++)
            {
                if (items[series] == null)
                {
                    continue;
                }
                ret[series] = (Face.Front | Face.Back | Face.Right | Face.Left);
                double value = items[series][point].yValue;
                bool startsStack = !paint.m_scaleInfo.IsSeriesStacked(seriesAttributes[series].seriesIndex) || series == 0;
                if (startsStack)
                {
                    if (series > 0)
                    {
                        ret[minIndex] |= Face.Bottom;
                        ret[maxIndex] |= Face.Top;
                    }
                    min = max = value;
                    minIndex = maxIndex = series;
                }
                else if (value < min)
                {
                    min = value;
                    minIndex = series;
                }
                else if (value > max)
                {
                    max = value;
                    maxIndex = series;
                }
            }
            ret[minIndex] |= Face.Bottom;
            ret[maxIndex] |= Face.Top;
            return ret;
        }

        private static void Paint2DBar(PaintMarkBase paint, DravoTec.WinForms.Internal.AttributesBase attributes, ref LogicalItem item, Face faces)
        {
            if ((int)attributes.barShape != 0)
            {
                Paint3DBar(paint, attributes, ref item, faces);
                return;
            }
            if (!paint.m_measureOnly && attributes.m_template != null)
            {
                PaintTemplateBar(paint, attributes, ref item, faces);
                return;
            }
            System.Drawing.Brush brush = paint.GetFillBrush(attributes);
            Pen pen = paint.GetBorderPen(attributes);
            int x = item.xValuePixel;
            int width = item.slotWidth;
            if (width < 0)
            {
                x += width;
                width = -width;
            }
            int top = item.yValuePixel;
            int basePixel = GetBarBasePixel(paint, attributes, item, width, top);
            System.Drawing.Rectangle rect;
            if (paint.m_scaleInfo.m_horizontalChart)
            {
                rect = new System.Drawing.Rectangle(Math.Min(top, basePixel), x, Math.Abs(basePixel - top), width);
                if (rect.Width == 0 && attributes.IsFlag(AttributesFlags.NoBorders))
                {
                    rect.Width += 1;
                }
            }
            else
            {
                rect = new System.Drawing.Rectangle(x, Math.Min(top, basePixel), width, Math.Abs(basePixel - top));
                if (rect.Height == 0 && attributes.IsFlag(AttributesFlags.NoBorders))
                {
                    rect.Height += 1;
                }
            }
            if (pen == null || pen.Color.A == 0)
            {
                if (brush != null)
                {
                    paint.m_gx.PaintRectangle(brush, (Pen)null, rect);
                }
                return;
            }
            if (rect.Width < 1 || rect.Height < 1)
            {
                if (item.yValue == 0d)
                {
                    return;
                }
                if (rect.Height >= 1)
                {
                    paint.m_gx.DrawLine(pen, rect.Left, rect.Top, rect.Left, rect.Bottom);
                }
                else
                {
                    paint.m_gx.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top);
                }
                return;
            }
            paint.m_gx.PaintRectangle(brush, pen, rect);
        }

        private static void PaintTemplateBar(PaintMarkBase paint, DravoTec.WinForms.Internal.AttributesBase attributes, ref LogicalItem item, Face faces)
        {
            int x = item.xValuePixel;
            int width = item.slotWidth;
            if (width < 0)
            {
                x += width;
                width = -width;
            }
            int top = item.yValuePixel;
            int basePixel = GetBarBasePixel(paint, attributes, item, width, top);
            System.Drawing.Rectangle rect;
            if (paint.m_scaleInfo.m_horizontalChart)
            {
                rect = new System.Drawing.Rectangle(Math.Min(top, basePixel), x, Math.Abs(basePixel - top), width);
                if (rect.Width == 0 && attributes.IsFlag(AttributesFlags.NoBorders))
                {
                    rect.Width += 1;
                }
            }
            else
            {
                rect = new System.Drawing.Rectangle(x, Math.Min(top, basePixel), width, Math.Abs(basePixel - top));
                if (rect.Height == 0 && attributes.IsFlag(AttributesFlags.NoBorders))
                {
                    rect.Height += 1;
                }
            }
            DataTemplate template = attributes.m_template;
            if (attributes.stacked != Stacked.No)
            {
                StackedTemplateSelector stackTemplate = new StackedTemplateSelector(template);
                template = stackTemplate.SelectTemplate(faces);
            }
            Pen pen = paint.GetBorderPen(attributes);
            if ((rect.Width < 1 || rect.Height < 1) && item.yValue != 0d && pen != null && pen.Color.A != 0)
            {
                if (rect.Height >= 1)
                {
                    paint.m_gx.DrawLine(pen, rect.Left, rect.Top, rect.Left, rect.Bottom);
                }
                else
                {
                    paint.m_gx.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top);
                }
                return;
            }
            foreach (Binding binding in template.Bindings)
            {
                if (binding.Name == "NonLastStack")
                {
                    binding.Value = (faces & Face.Bottom) != 0 && (faces & Face.Top) != 0;
                }
                else
                {
                    TemplateBindingHelpers.BindAttribute(template, binding, paint, attributes, item);
                }
            }
            template.Paint(paint.m_gx, (RectangleF)rect, 1f, (DataTemplatePaintFlags)2);
        }

        private static int GetBarBasePixel(PaintMarkBase paint, DravoTec.WinForms.Internal.AttributesBase attributes, LogicalItem item, int width, int valuePixel)
        {
            int basePixel;
            if (attributes.gallery != Gallery.Cube)
            {
                basePixel = item.yFromValuePixel;
            }
            else
            {
                basePixel = valuePixel + ((item.yFromValuePixel < valuePixel) ? -width : width);
            }
            if (paint.m_scaleInfo.m_horizontalChart)
            {
                basePixel = Math.Min(basePixel, attributes.bounds.Right);
                basePixel = Math.Max(basePixel, attributes.bounds.Left);
            }
            else
            {
                basePixel = Math.Min(basePixel, attributes.bounds.Bottom);
                basePixel = Math.Max(basePixel, attributes.bounds.Top);
            }
            return basePixel;
        }

        private static void Paint3DBar(PaintMarkBase paint, DravoTec.WinForms.Internal.AttributesBase attributes, ref LogicalItem item, Face faces)
        {
            if (!paint.m_measureOnly)
            {
                faces = (Face)((int)faces | (int)attributes.borderEffect);
            }
            ScaleInfoBase scaleInfo = paint.m_scaleInfo;
            int depth = Math.Max(item.zPixel, 0);
            int x = item.xValuePixel;
            int width = item.slotWidth;
            if (width < 0)
            {
                x += width;
                width = -width;
            }
            int top = item.yValuePixel;
            int basePixel = GetBarBasePixel(paint, attributes, item, width, top);
            bool isCube = attributes.gallery == Gallery.Cube;
            if ((isCube || ((ushort)item.flags & 3) != 0) && top == basePixel)
            {
                return;
            }
            System.Drawing.Brush clipBrush = null;
            if (((ushort)item.flags & 3) != 0)
            {
                int sign = attributes.axisY.GetSign(paint.m_scaleInfo);
                Point3D visiblePoint;
                bool clipped = !(sign * top < sign * basePixel == paint.m_engine3D.IsVisible(scaleInfo.m_horizontalChart ? 100 : 0, scaleInfo.m_horizontalChart ? 0 : 100, 0, out visiblePoint)) == (((ushort)item.flags & 1) != 0);
                if (clipped)
                {
                    clipBrush = paint.m_brushClipped;
                    faces |= Face.Top | Face.Bottom;
                }
            }
            if (top == basePixel && !attributes.IsFlag(AttributesFlags.Show3D) && attributes.IsFlag(AttributesFlags.NoBorders))
            {
                basePixel++;
            }
            if (scaleInfo.m_horizontalChart)
            {
                int lastPixel = width - 1;
                width = top - basePixel;
                top = x + lastPixel;
                ColorMath.Swap(ref x, ref basePixel);
                top--;
                basePixel--;
                if (top > basePixel)
                {
                    ColorMath.Swap(ref top, ref basePixel);
                }
            }
            Point3D from = default(Point3D);
            from.x = x;
            from.y = top;
            from.z = depth;
            Point3D to = default(Point3D);
            to.x = x + width;
            to.y = basePixel;
            to.z = depth + item.slotDepth;
            Flag3D flags3D = Flag3D.None;
            if (scaleInfo.m_horizontalChart)
            {
                flags3D |= Flag3D.Horizontal;
            }
            if (attributes.IsFlag(AttributesFlags.InternalBorder))
            {
                flags3D |= Flag3D.InternalBorder;
            }
            System.Drawing.Brush fill = paint.GetFillBrush(attributes);
            Pen border = paint.GetBorderPen(attributes);
            paint.m_engine3D.SelectColor(paint.m_gx, fill, attributes.color, attributes.borderEffect);
            switch (attributes.barShape)
            {
                case BarShape.Rectangle:
                    paint.m_engine3D.Cuboid(paint.m_gx, from, to, fill, border, clipBrush, faces, flags3D);
                    return;
                case BarShape.Cylinder:
                    paint.m_engine3D.Cylinder(paint.m_gx, from, to, fill, border, clipBrush, faces, flags3D);
                    return;
                case BarShape.Cone:
                case BarShape.Pyramid:
                    break;
                default:
                    return;
            }
            int totalPixels = 0;
            int basePixels = 0;
            if (attributes.stacked != Stacked.No)
            {
                double total;
                if (attributes.stacked == Stacked.Stacked100)
                {
                    total = attributes.axisY.LabelsFormat.IsPercentage ? 1 : 100;
                }
                else
                {
                    total = item.pointTotal;
                }
                int origin = attributes.axisY.ToAbsolutePosition(scaleInfo, attributes.scaleY, 0d);
                totalPixels = Math.Abs(attributes.axisY.ToAbsolutePosition(scaleInfo, attributes.scaleY, total) - origin);
                basePixels = Math.Abs(attributes.axisY.ToAbsolutePosition(scaleInfo, attributes.scaleY, item.yFromValue) - origin);
            }
            if (!paint.IsFlag(AttributesFlags.Show3D))
            {
                faces |= Face.NoShadows;
            }
            if (attributes.barShape == BarShape.Cone)
            {
                paint.m_engine3D.Cone(paint.m_gx, from, to, fill, border, clipBrush, faces, flags3D, totalPixels, basePixels);
                return;
            }
            paint.m_engine3D.Pyramid(paint.m_gx, from, to, fill, border, clipBrush, faces, flags3D, totalPixels, basePixels, 4);
        }

        private sealed class SideBySidePainter
        {
            public Face face;

            public int slotIndex;

            public SideBySidePainter()
            {
            }

            public void PaintOffset(PaintMarkBase paint, DravoTec.WinForms.Internal.AttributesBase attributes, ref LogicalItem item)
            {
                if (paint.m_scaleInfo.m_sideBySideCount > 1)
                {
                    Bar.ApplyIntraSeriesGap(this.slotIndex, ref item);
                }
                Bar.Paint3DBar(paint, attributes, ref item, this.face);
            }

            public void PaintFlat(PaintMarkBase paint, DravoTec.WinForms.Internal.AttributesBase attributes, ref LogicalItem item)
            {
                if (paint.m_scaleInfo.m_sideBySideCount > 1)
                {
                    Bar.ApplyIntraSeriesGap(this.slotIndex, ref item);
                }
                Bar.Paint2DBar(paint, attributes, ref item, this.face);
            }
        }

        private sealed class FacePainter
        {
            public Face face;

            public FacePainter()
            {
            }

            public void Paint3D(PaintMarkBase paint, DravoTec.WinForms.Internal.AttributesBase attributes, ref LogicalItem item)
            {
                Bar.Paint3DBar(paint, attributes, ref item, this.face);
            }

            public void Paint2D(PaintMarkBase paint, DravoTec.WinForms.Internal.AttributesBase attributes, ref LogicalItem item)
            {
                Bar.Paint2DBar(paint, attributes, ref item, this.face);
            }
        }

        private static class BarLayoutModes
        {
            public const int Default = 0;

            public const int Offset = 1;

            public const int Flat = 2;

            public const int Stacked = 3;
        }
    }
}
