/*
 * Draws one data series as a stack of slices forming a pyramid, cone or funnel, and keeps the
 * gallery's settings in a PropertyManager that records which values were set, so only those are
 * persisted. Save and Load walk the same property ids in the same order, and the nested-container
 * methods pass the template's own state along with this object's. Paint takes the first series and
 * turns each visible point's running share of the series total into a slice edge measured from the
 * apex. It draws each slice through the 3D engine, or through a parsed DataTemplate when one is
 * set, and queues percentage labels so they are painted after every slice. Setters and Reset
 * methods repaint through the ambient object supplied by SetAmbient.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.IO;

using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Internal.Vector;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms.Galleries {

    /// <summary>Represents the pyramid gallery.</summary>
    [DesignerSerializer("DravoTec.Designer.GalleryObjSerializer,DravoTec.Designer.8, Version=8.0.5693.19342, Culture=neutral, PublicKeyToken=a1878e2052c08dce", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public sealed class Pyramid : IPropertyManagerContainer, IGalleryType, IGallery, IExtension, IRequiresAmbient, IPersistable, IGalleryDefaults
    {
        /// <summary>
        /// Holds the same value as PropertyIds.TemplateId below.
        /// </summary>
        internal const int TemplateKey = 5;
        const int DefaultFaces = 4;
        /// <summary>
        /// Fraction of the plot height used as the funnel neck height in Paint; for example, a plot
        /// height of 300 gives a neck 60 pixels tall.
        /// </summary>
        const double DefaultndistSepMax = 0.2;

        /// <summary>
        /// The PropertyManager is built from this array, so each name must sit at the index given
        /// by the matching constant in PropertyIds; a new property needs an entry in both, in the
        /// same position.
        /// </summary>
        static readonly string[] keys = new string[] {
            "Faces",
            "Shadow2D",
            "Separation",
            "DistributeHeight",
            "Style",
			"Template"
        };

        /// <summary>
        /// Indices into keys, used by ppty to track whether each property was set and whether it
        /// should be serialized.
        /// </summary>
        private static class PropertyIds
        {
            public const int FacesId = 0;
            public const int Shadow2DId = 1;
            public const int SeparationId = 2;
            public const int DistributeHeightId = 3;
            public const int StyleId = 4;
            public const int TemplateId = 5;
        }

        /// <summary>
        /// Set by SetAmbient; Repaint checks it for null, but Paint casts it to Chart without a
        /// check when deciding whether to use the template body.
        /// </summary>
        IAmbient _ambient;
        /// <summary>
        /// Tracks which of the keys have been set; Save, Load, the ShouldSerialize methods and the
        /// Reset methods all go through it.
        /// </summary>
        PropertyManager ppty = new PropertyManager(keys, new int[0]);
        int _faces;

        bool _shadow2D;
        /// <summary>
        /// Gap in pixels between slices; Paint may shrink its local copy when the gaps would not
        /// fit in the plot height.
        /// </summary>
        int _sep;
        /// <summary>
        /// Assigned only in the constructor and read only by Paint and the label placement for the
        /// funnel neck.
        /// </summary>
        double _distSepMax;
        PyramidStyle _drawFlags;
        /// <summary>
        /// Backs DistributeHeight: when true, slice heights are proportional to the values; when
        /// false, slice areas are.
        /// </summary>
        bool _sortVal;
        VectorPyramidValue m_template1;
        /// <summary>
        /// Parsed form of m_template1.Template, built lazily by TmpTemeplete and cleared by the
        /// Template setter and by Load so it is parsed again from the new value.
        /// </summary>
        DataTemplate m_tmptemeplate;

        /// <summary>Initializes a new instance of the Pyramid class.</summary>
        public Pyramid()
        {
            // These starting values must match the ones the Reset methods restore and the
            // DefaultValue attributes declare, or a freshly created gallery and a reset one would
            // differ.
            m_template1 = (VectorPyramidValue)VectorPyramidTemplate.Default;
            _faces = DefaultFaces;
            _sep = 5;
            _distSepMax = DefaultndistSepMax;
            _drawFlags = PyramidStyle.UprightPyramid;
            _sortVal = true;
        }

        #region IPropertyManagerContainer Members

        /// <summary>
        /// The template is the only nested container, and it is registered under TemplateId so its
        /// state is saved and restored along with this gallery's.
        /// </summary>
        PropertyManager.ContainerCollection GetNestedContainers()
        {
            var deCol1 = new PropertyManager.ContainerCollection(1);
            deCol1.Add(m_template1, PropertyIds.TemplateId);
            return deCol1;
        }

        /// <summary>
        /// Writes this object's own binding state first, then the template's, whose bindings start
        /// at firstBinding + 1; restoreNestedPropertyManagers reads them back in the same order.
        /// </summary>
        void saveNestedPropertyManagers(BinaryWriter writer, int firstBinding, int lastBinding, bool isStylePersisted, out bool isImplicit, out bool isExplicit)
        {
            ppty.SaveState(writer, firstBinding, lastBinding);
            isImplicit = isExplicit = false;
            this.GetNestedContainers().ResolveNestedProperties(ref ppty, writer, firstBinding + 1, 0, isStylePersisted, ref isImplicit, ref isExplicit);
        }

        void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter writer, int firstBinding, int lastBinding, bool isStylePersisted, out bool isImplicit, out bool isExplicit)
        {
            saveNestedPropertyManagers(writer, firstBinding, lastBinding, isStylePersisted, out isImplicit, out isExplicit);
        }

        /// <summary>
        /// Must mirror saveNestedPropertyManagers: own state first, then the template's from
        /// firstBinding + 1, or the reader would be out of step with what was written.
        /// </summary>
        private void restoreNestedPropertyManagers(BinaryReader reader, int firstBinding, int lastBinding, bool restore_defaults)
        {
            ppty.RestoreFromState(reader, firstBinding, lastBinding);
            GetNestedContainers().RestorePropertyManagers(ref ppty, reader, firstBinding + 1, 0, restore_defaults);
        }

        void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader reader, int firstBinding, int lastBinding, bool restore_defaults)
        {
            restoreNestedPropertyManagers(reader, firstBinding, lastBinding, restore_defaults);
        }

        /// <summary>
        /// Only the nested template's dirty state is cleared here; ppty is passed by reference so
        /// the nested collection can update it.
        /// </summary>
        private void resetDirtyProperties()
        {
            GetNestedContainers().ResetDirty(ref ppty);
        }

        void IPropertyManagerContainer.ResetDirty()
        {
            resetDirtyProperties();
        }

        /// <summary>
        /// Forwards to the nested template only, marking it as set within ppty.
        /// </summary>
        private void setProperties()
        {
            GetNestedContainers().MakeSetDirty(ref ppty);
        }

        void IPropertyManagerContainer.MakeSetDirty()
        {
            setProperties();
        }

        #endregion

        #region IPersistable Members

        void IPersistable.Save(IPersistWriter writer)
        {
            save(writer);
        }

        /// <summary>
        /// ppty writes its own state first; each property is then written only when ppty reports it
        /// should be, under the same names that load reads back.
        /// </summary>
        void save(IPersistWriter writer)
        {
            ppty.Save(writer);

            if (ppty.ShouldSerialize(writer, PropertyIds.FacesId))
                writer.Write("Faces", _faces);
            if (ppty.ShouldSerialize(writer, PropertyIds.Shadow2DId))
                writer.Write("Shadow2D", _shadow2D);
            if (ppty.ShouldSerialize(writer, PropertyIds.SeparationId))
                writer.Write("Separation", _sep);
            if (ppty.ShouldSerialize(writer, PropertyIds.DistributeHeightId))
                writer.Write("DistributeHeight", _sortVal);
            if (ppty.ShouldSerialize(writer, PropertyIds.StyleId))
                writer.WriteEnum("Style", (ulong)(int)_drawFlags, typeof(PyramidStyle));
            if (ppty.ShouldSerialize(writer, PropertyIds.TemplateId))
                writer.WriteObject("Template", m_template1, typeof(VectorPyramidValue));
        }

        void IPersistable.Load(IPersistReader reader)
        {
            load(reader);
        }

        void load(IPersistReader reader)
        {
            ppty.Load(reader);
            // True when the reader's style lacks the Personal flag; in that case any property
            // missing from the stream is reset to its default, while in personal mode missing
            // properties keep their current values.
            bool styled = (((IPersistBase)reader).Style & PersistStyle.Personal) == PersistStyle.None;

            // Every block below follows one pattern: read only when ppty allows it, store through
            // ppty.Set so the property is marked as set, and reset on a miss when styled; read is
            // cleared before each block so one property's result never carries into the next.
            bool read = false;
            if (ppty.ShouldSerialize(reader, PropertyIds.FacesId))
            {
                int faces = 0;
                read = reader.Read("Faces", ref faces);
                if (read)
                    _faces = ppty.Set<int>(faces, PropertyIds.FacesId);
            }
            if (styled && !read)
                ResetFaces();

            read = false;
            if (ppty.ShouldSerialize(reader, PropertyIds.Shadow2DId))
            {
                bool shadow2D = false;
                read = reader.Read("Shadow2D", ref shadow2D);
                if (read)
                    _shadow2D = ppty.Set<bool>(shadow2D, PropertyIds.Shadow2DId);
            }
            if (styled && !read)
                ResetShadow2D();

            read = false;
            if (ppty.ShouldSerialize(reader, PropertyIds.SeparationId))
            {
                int sep = 0;
                read = reader.Read("Separation", ref sep);
                if (read)
                    _sep = ppty.Set<int>(sep, PropertyIds.SeparationId);
            }
            if (styled && !read)
                ResetSeparation();

            read = false;
            if (ppty.ShouldSerialize(reader, PropertyIds.DistributeHeightId))
            {
                bool sortVal = false;
                read = reader.Read("DistributeHeight", ref sortVal);
                if (read)
                    _sortVal = ppty.Set<bool>(sortVal, PropertyIds.DistributeHeightId);
            }
            if (styled && !read)
                ResetDistributeHeight();

            read = false;
            if (ppty.ShouldSerialize(reader, PropertyIds.StyleId))
            {
                PyramidStyle style = (PyramidStyle)(int)reader.ReadEnum("Style", typeof(PyramidStyle), out read);
                if (read)
                    _drawFlags = ppty.Set<PyramidStyle>(style, PropertyIds.StyleId);
            }
            if (styled && !read)
                ResetStyle();

            read = false;
            if (ppty.ShouldSerialize(reader, PropertyIds.TemplateId))
            {
                // The current template is passed in alongside the name, which lets the reader work
                // from the existing object.
                VectorPyramidValue template = (VectorPyramidValue)reader.ReadObject("Template", m_template1, typeof(VectorPyramidValue), out read);
                if (read)
                    this.m_template1 = ppty.Set<VectorPyramidValue>(template, PropertyIds.TemplateId);
            }
            if (styled && !read)
                this.m_template1 = ppty.Reset<VectorPyramidValue>(PropertyIds.TemplateId, (VectorPyramidValue)VectorPyramidTemplate.Default);
            // Clears the cached DataTemplate so the next TmpTemeplete call parses whatever
            // template is now in place.
            m_tmptemeplate = null;
        }

        /// <summary>
        /// Each ShouldSerialize method returns true only when ppty records the property as set, so
        /// defaults are left out of designer-generated code.
        /// </summary>
        bool ShouldSerializeFaces()
        {
            return ppty.IsSet(PropertyIds.FacesId);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetFaces()
        {
            // ppty.Reset returns the default, and that value is stored in the field so the field
            // and the tracked state agree; the same holds for the other Reset methods.
            this._faces = ppty.Reset(PropertyIds.FacesId, DefaultFaces);
            Repaint();
        }

        bool ShouldSerializeShadow2D()
        {
            return ppty.IsSet(PropertyIds.Shadow2DId);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetShadow2D()
        {
            this._shadow2D = ppty.Reset(PropertyIds.Shadow2DId, false);
            Repaint();
        }

        bool ShouldSerializeSeparation()
        {
            return ppty.IsSet(PropertyIds.SeparationId);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetSeparation()
        {
            this._sep = ppty.Reset(PropertyIds.SeparationId, 5);
            Repaint();
        }

        bool ShouldSerializeDistributeHeight()
        {
            return ppty.IsSet(PropertyIds.DistributeHeightId);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetDistributeHeight()
        {
            this._sortVal = ppty.Reset(PropertyIds.DistributeHeightId, true);
            Repaint();
        }

        bool ShouldSerializeStyle()
        {
            return ppty.IsSet(PropertyIds.StyleId);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetStyle()
        {
            this._drawFlags = ppty.Reset(PropertyIds.StyleId, PyramidStyle.UprightPyramid);
            Repaint();
        }

        #endregion

        #region IGalleryDefaults

        /// <summary>
        /// Returns null when there is no template, when it is the default template, or when its
        /// text is empty; otherwise it parses the text once and caches the result until
        /// m_tmptemeplate is cleared.
        /// </summary>
        DataTemplate TmpTemeplete
        {
            get
            {
                if (m_template1 == null)
                    return null;
                if ((VectorPyramidTemplate)m_template1 == VectorPyramidTemplate.Default)
                    return null;
                if (string.IsNullOrEmpty(m_template1.Template))
                    return null;
                if (m_tmptemeplate == null)
                    m_tmptemeplate = new DataTemplate(m_template1.Template, new ResourceDictionary.ResourceKeyParser(TemplateBindingHelpers.ParseAttributeCode));
                return m_tmptemeplate;
            }
        }

        /// <summary>
        /// Supplies the template's default value for the code, or null when TmpTemeplete yields no
        /// template.
        /// </summary>
        object IGalleryDefaults.GetAttribute(AttributeCode code)
        {
            DataTemplate t = TmpTemeplete;
            if (t != null)
                return t.GetDefaultValue(code);
            return null;
        }

        /// <summary>
        /// Returns null rather than an empty enumerator when there is no custom template.
        /// </summary>
        IEnumerator IGalleryDefaults.GetAttributeKeys()
        {
            DataTemplate t = TmpTemeplete;
            if (t != null)
                return t.GetDefaultValueKeys();
            return null;
        }

        #endregion

        #region IRequiresAmbient Members

        void IRequiresAmbient.SetAmbient(IAmbient amb)
        {
            this._ambient = amb;
        }

        #endregion

        #region IGalleryType Members

        /// <summary>
        /// Always reports a single series, whatever count is passed in.
        /// </summary>
        int IGalleryType.GetNumSeries(int nSeries)
        {
            return 1;
        }

        GalleryProp IGalleryType.GetProperties(int nSeries)
        {
            return
                 GalleryProp.OneSeries |
                 GalleryProp.NoDetect |
                 GalleryProp.Percentage |
                 GalleryProp.NoCluster |
                 GalleryProp.AcumSeries;
        }

        /// <summary>
        /// Only the Highlight attribute is answered, with the pie gallery; every other attribute
        /// returns null.
        /// </summary>
        object IGalleryType.GetAttr(int nSeries, GalleryAttribute nAttr, object oAttr, PaintMarkBase pdm)
        {
            if (nAttr == GalleryAttribute.Highlight)
                return Gallery.Pie;

            return null;
        }

        void IGalleryType.Paint(PaintMarkBase pdm, AttributesBase[] attr, LogicalItem[][] rgItems)
        {
            PercLabelInfo pli;
            // Only the first attribute set is used, so the gallery draws the single series it
            // names.
            pdm.InitPercentageLabel(attr[0], out pli);
            int seriesNumber = attr[0].seriesIndex;
            IData data = pdm.m_scaleInfo.m_data;
            int numpoints = data.Points;

            double min, max;
            // The total is the denominator for every slice edge and label percentage below.
            double total = data.GetSeriesTotal(seriesNumber, out min, out max);

            Rectangle bounds = pdm.m_plotAreaBounds;
            // Removes the room taken by the 3D projection: the width shrinks and the top moves
            // down by the same amount as the height shrinks.
            bounds.Width -= pdm.m_scaleInfo.m_3DProyectionWaste;
            bounds.Y += pdm.m_scaleInfo.m_3DProyectionWaste;
            bounds.Height -= pdm.m_scaleInfo.m_3DProyectionWaste;

            // Also guarantees plot_height is positive for the divisions below.
            if (bounds.Height <= 0)
                return;

            int plot_height = bounds.Height;
            int plot_width = bounds.Width;
            int sepp = _sep;
            // Height left for slices after the gaps; if the gaps do not fit, the gap is shrunk so
            // that about one pixel per gap remains. For example, height 100, 3 points and
            // separation 60 give -20, so sepp becomes (100 - 2) / 2 = 49 and z_HEIGHT becomes 2.
            // With a single point z_HEIGHT equals plot_height, so the division by numpoints - 1 is
            // not reached.
            int z_HEIGHT = plot_height - sepp * (numpoints - 1);
            if (z_HEIGHT <= 0)
            {
                sepp = (plot_height - (numpoints - 1)) / (numpoints - 1);
                z_HEIGHT = plot_height - sepp * (numpoints - 1);
            }

            // Area of the triangle with the plot's width as base and its height as height, the
            // total that area mode divides among the points.
            double baseArea = (double)plot_height * (double)bounds.Width / 2d;
            // Height-to-width ratio, used to turn an area back into a depth from the apex and to
            // size the funnel neck.
            double ratio = (double)plot_height / (double)plot_width;

            // Side faces are always drawn; shadows are turned off in 2D without Shadow2D, and top
            // and bottom caps are added whenever slices are separated.
            Face baseFaces = (Face)attr[0].borderEffect | Face.Left | Face.Right | Face.Front | Face.Back;
            if (!pdm.IsFlag(AttributesFlags.Show3D) && !_shadow2D)
                baseFaces |= Face.NoShadows;
            if (sepp != 0)
                baseFaces |= Face.Top | Face.Bottom;

            bool inverted = IsInverted;
            int signedHeight;
            int sign;
            int apexY;
            int baseY;
            // For inverted styles the apex sits at the bottom and edges grow upward, so sign flips
            // every offset measured from the apex.
            if (inverted)
            {
                signedHeight = -plot_height;
                sign = -1;
                apexY = bounds.Bottom;
                baseY = bounds.Y;
            }
            else
            {
                signedHeight = plot_height;
                sign = 1;
                apexY = bounds.Y;
                baseY = bounds.Bottom;
            }

            Point3D startpoint = new Point3D();
            Point3D par2 = new Point3D();
            // startpoint and par2 are the slice's edges nearer and farther from the apex; they
            // start just beyond the base and just beyond the apex so the first update in either
            // walking direction lands on the base or the apex itself.
            startpoint.x = bounds.Left;
            startpoint.y = baseY + sign * sepp;
            startpoint.z = 0;
            par2.x = bounds.Right;
            par2.y = apexY - sign * sepp;
            par2.z = pdm.m_scaleInfo.m_zMax;

            int step;
            int index;
            // Points are walked from the last index backward when fromBase differs from the
            // hit-testing flag, so hit testing visits slices in the reverse of paint order and its
            // first hit is the slice drawn last.
            bool fromBase = (pdm.m_engine3D.AngleX > 90) == inverted;
            if (fromBase != pdm.m_hitTesting)
            {
                step = -1;
                index = numpoints - 1;
            }
            else
            {
                step = 1;
                index = 0;
            }

            // The Faces setting applies only in 3D; in 2D a four-sided pyramid is always used.
            int faceCount = pdm.IsFlag(AttributesFlags.Show3D) ? _faces : 4;

            bool round;
            // Cones are always round and pyramids never are; a funnel is round only when shadowed
            // or shown in 3D.
            if (_drawFlags == PyramidStyle.UprightCone || _drawFlags == PyramidStyle.InvertedCone)
                round = true;
            else if (_drawFlags != PyramidStyle.Funnel)
                round = false;
            else
                round = _shadow2D || pdm.IsFlag(AttributesFlags.Show3D);

            int centerX = (bounds.Right + bounds.Left) / 2;
            double accum = 0d;
            List<PaintAction> labels = new List<PaintAction>();

            // Only funnels get a neck. For example, plot 300 high and 200 wide gives ratio 1.5, a
            // neck 60 high and 40 wide, with depth 60 * zMax / 300 centered in z; the neck box is
            // widened by one pixel on each side.
            int neckHeight = (_drawFlags == PyramidStyle.Funnel) ? (int)(_distSepMax * plot_height) : 0;
            int neckWidth = (int)(neckHeight / ratio);
            int neckDepth = neckHeight * pdm.m_scaleInfo.m_zMax / plot_height;
            // int.MaxValue marks that no slice has been drawn yet, which forces the first funnel
            // slice through the neck test.
            int lastBound = int.MaxValue;
            Point3D neckFrom = new Point3D();
            Point3D neckTo = new Point3D();
            neckFrom.x = centerX - neckWidth / 2 - 1;
            neckFrom.z = (pdm.m_scaleInfo.m_zMax - neckDepth) / 2 - 1;
            neckTo.x = centerX + neckWidth / 2 + 1;
            neckTo.z = (pdm.m_scaleInfo.m_zMax + neckDepth) / 2 + 1;

            for (int i = 0; i < numpoints; i++, index += step)
            {
                double val = data.Y[seriesNumber, index];
                // Hidden points add nothing to the running total and leave lastBound unchanged,
                // but index still advances.
                if (DataUnit.IsValueHidden(val))
                    continue;

                // Negative values are drawn by their magnitude.
                val = Math.Abs(val);
                accum += val;

                int bound;
                // Forward walk: bound is the slice's far edge measured from the apex. In height
                // mode, values 1, 2 and 3 with z_HEIGHT 90 and sepp 5 give edges 15, 50 and 100.
                // In area mode the depth is sqrt(2 * area * ratio); with height 100 and width 200,
                // a quarter of the total gives area 2500 and depth 50.
                if (step >= 0)
                {
                    if (_sortVal)
                        bound = (int)(accum / total * z_HEIGHT) + sepp * index;
                    else
                    {
                        double area = accum * baseArea / total;
                        bound = (int)Math.Sqrt(Math.Abs(2d * area * ratio));
                    }
                    // The near edge is the previous far edge plus the gap.
                    startpoint.y = par2.y + sign * sepp;
                    par2.y = apexY + sign * bound;
                }
                else
                {
                    // Backward walk: bound is the slice's near edge measured from the apex. Using
                    // the same values 1, 2, 3 in reverse gives 55, 20 and 0, the same slices the
                    // forward walk produces.
                    if (_sortVal)
                        bound = plot_height - ((int)(accum / total * z_HEIGHT) + sepp * (numpoints - index - 1));
                    else
                    {
                        double area = baseArea - accum / total * baseArea;
                        bound = (int)Math.Sqrt(Math.Abs(2d * area * ratio));
                    }
                    // The far edge is the previous near edge minus the gap, starting from the
                    // base.
                    par2.y = startpoint.y - sign * sepp;
                    startpoint.y = apexY + sign * bound;
                }

                // Distance from the far edge to the plot's top or bottom, passed to the engine
                // along with signedHeight to size the slice's taper.
                int height = inverted ? bounds.Y - par2.y : bounds.Bottom - par2.y;

                Flag3D flag3D = Flag3D.None;
                if (!pdm.IsFlag(AttributesFlags.Show3D) && !_shadow2D)
                    flag3D |= Flag3D.NoShadow;
                if (pdm.IsFlag(AttributesFlags.InternalBorder))
                    flag3D |= Flag3D.InternalBorder;

                AttributesBase pAttr = pdm.GetPointAttributes(attr[0], index);
                Face face = baseFaces;
                // The last point always gets caps, even when there is no gap.
                if (index == numpoints - 1)
                    face |= Face.Top | Face.Bottom;

                Brush fillBrush = pdm.GetFillBrush(pAttr);
                Pen borderPen = pdm.GetBorderPen(pAttr);
                pdm.m_engine3D.SelectColor(pdm.m_gx, fillBrush, pAttr.color, pAttr.borderEffect);

                // Funnel slices take this path when they are the first drawn, or when either their
                // own edge or the previous one falls inside the neck.
                if (_drawFlags == PyramidStyle.Funnel && (lastBound == int.MaxValue || lastBound < neckHeight || bound < neckHeight))
                {
                    neckFrom.y = startpoint.y;
                    neckTo.y = par2.y;

                    // A slice lying wholly in the neck is drawn as one cylinder or box between its
                    // edges; otherwise it is split into a neck part and a tapered part.
                    bool wholeNeck = (step > 0) ? bound < neckHeight : lastBound < neckHeight;
                    if (wholeNeck)
                    {
                        if (round)
                            pdm.m_engine3D.Cylinder(pdm.m_gx, neckFrom, neckTo, fillBrush, borderPen, null, face, flag3D);
                        else
                            pdm.m_engine3D.Cuboid(pdm.m_gx, neckFrom, neckTo, fillBrush, borderPen, null, face, flag3D);
                    }
                    else
                    {
                        // The neck piece ends one pixel past the neck boundary and the tapered
                        // piece starts one pixel before it, so the two overlap there; both are
                        // drawn without a border pen.
                        neckTo.y = apexY - neckHeight - 1;
                        if (round)
                            pdm.m_engine3D.Cylinder(pdm.m_gx, neckFrom, neckTo, fillBrush, null, null, face & (~Face.NoShadows), flag3D);
                        else
                            pdm.m_engine3D.Cuboid(pdm.m_gx, neckFrom, neckTo, fillBrush, null, null, face & (~Face.NoShadows), flag3D);

                        // startpoint.y is restored afterwards because the next slice and the label
                        // placement read it as the real edge.
                        int savedY = startpoint.y;
                        startpoint.y = apexY - neckHeight + 1;
                        if (round)
                            pdm.m_engine3D.Cone(pdm.m_gx, startpoint, par2, fillBrush, null, null, face & (~Face.SoftEdges), flag3D, signedHeight, height);
                        else
                            pdm.m_engine3D.Pyramid(pdm.m_gx, startpoint, par2, fillBrush, null, null, face & (~Face.SoftEdges), flag3D, signedHeight, height, faceCount);
                        startpoint.y = savedY;
                    }
                }
                else if (round)
                {
                    pdm.m_engine3D.Cone(pdm.m_gx, startpoint, par2, fillBrush, borderPen, null, face, flag3D, signedHeight, height);
                }
                else if (string.IsNullOrEmpty(m_template1.Template) || ((Chart)_ambient).View3D.Enabled)
                {
                    pdm.m_engine3D.Pyramid(pdm.m_gx, startpoint, par2, fillBrush, borderPen, null, face, flag3D, signedHeight, height, faceCount);
                }
                else
                {
                    PaintBody(pdm.m_gx, pAttr, startpoint, par2, flag3D, signedHeight, height, pdm);
                }

                double percent = val / total;
                // When hit testing, the walk stops at the first slice hit and no labels are
                // queued.
                if (pdm.m_hitTesting)
                {
                    if (pdm.HitTestCheck())
                    {
                        pdm.SetHitPoint(seriesNumber, index, true, attr[0].typeProp);
                        break;
                    }
                }
                else if (pAttr.pointLabels.visible)
                {
                    // startpoint and par2 are passed by reference, but the label code only reads
                    // them.
                    PaintPercentLabel(pdm, pAttr, labels, ref pli, plot_width, plot_height, ref startpoint, ref par2, centerX, apexY, percent, index, neckWidth, neckHeight);
                }

                // Updated only after a visible slice, so the neck test compares against the last
                // slice actually drawn.
                lastBound = bound;
            }

            // Labels run after every slice is drawn so that no slice covers them.
            foreach (PaintAction label in labels)
            {
                label();
            }
        }

        #endregion

        /// <summary>
        /// Builds the slice's outline as four corners on its near and far edges, feeds them to the
        /// template's polygon binding, binds every other binding from the point's attributes, and
        /// paints the template unscaled.
        /// </summary>
        internal void PaintBody(IGraphicsEx gx, AttributesBase attr, Point3D from, Point3D to, Flag3D flags, int signedHeight, int height, PaintMarkBase pdm)
        {
            Point3D[] toPoints = new Point3D[4];
            Point3D[] fromPoints = new Point3D[4];
            int centerX = (from.x + to.x) / 2;
            int centerY = (from.y + to.y) / 2;
            int centerZ = (from.z + to.z) / 2;
            bool horizontal = (flags & Flag3D.Horizontal) != 0;
            // When the x sum is odd, the horizontal case lowers to.y by one after rotating.
            bool odd = ((from.x + to.x) & 1) != 0;

            // Horizontal slices are rotated a quarter turn about the slice center, and the x ends
            // are swapped if the rotation left them reversed.
            if (horizontal)
            {
                Rotate(ref from, centerX, centerY);
                Rotate(ref to, centerX, centerY);
                if (from.x > to.x)
                    ColorMath.Swap(ref from.x, ref to.x);
                if (odd)
                    to.y = to.y - 1;
            }

            int dy = to.y - from.y;
            int radiusX = (to.x - from.x) / 2;
            int radiusZ = (to.z - from.z) / 2;
            int sides = 4;
            double angle;

            // Radii shrink in proportion to distance along the taper: shrink = height * radius /
            // signedHeight. For example, radius 100, height 50 and signedHeight 200 leave a radius
            // of 75 on the far edge; the near edge uses height + dy.
            if (signedHeight != 0)
            {
                int shrinkX = ColorMath.MulDiv(height, radiusX, signedHeight);
                int shrinkZ = ColorMath.MulDiv(height, radiusZ, signedHeight);
                BuildPolygon(sides, centerX, to.y, centerZ, radiusX - shrinkX, radiusZ - shrinkZ, toPoints, out angle, -1);
                shrinkX = ColorMath.MulDiv(height + dy, radiusX, signedHeight);
                shrinkZ = ColorMath.MulDiv(height + dy, radiusZ, signedHeight);
                BuildPolygon(sides, centerX, from.y, centerZ, radiusX - shrinkX, radiusZ - shrinkZ, fromPoints, out angle, -1);
            }
            else
            {
                // With no taper both edges share one outline, snapped on its widest side to to.x
                // and copied to from.y.
                BuildPolygon(sides, centerX, to.y, centerZ, radiusX, radiusZ, toPoints, out angle, to.x);
                for (int i = 0; i < sides; i++)
                    fromPoints[i] = toPoints[i];
                for (int i = 0; i < sides; i++)
                    fromPoints[i].y = from.y;
            }

            int polygonSize = 4;
            Point[] polygon = null;
            if (signedHeight != 0)
            {
                polygon = new Point[polygonSize];
                // BuildPolygon places corner 1 at the leftmost x and corner 3 at the rightmost, so
                // these four points form a trapezoid: far edge left to right, then near edge right
                // to left.
                polygon[0].X = toPoints[1].x;
                polygon[0].Y = to.y;
                polygon[1].X = toPoints[3].x;
                polygon[1].Y = to.y;
                polygon[2].Y = from.y;
                polygon[2].X = fromPoints[3].x;
                polygon[3].X = fromPoints[1].x;
                polygon[3].Y = from.y;

                if (horizontal)
                {
                    for (int i = 0; i < polygonSize; i++)
                        Rotate(ref polygon[i], centerX, centerY);
                }
            }

            // A slice with no height is not painted, and the template bindings are left untouched.
            if (to.y == from.y)
                return;

            RectangleF rect = RectangleF.Empty;
            DataTemplate template = TmpTemeplete;
            // Bindings named PointsPolygon or P receive the outline; every other binding is filled
            // from the point's attributes.
            foreach (Binding binding in template.Bindings)
            {
                if (binding.Name == "PointsPolygon" || binding.Name == "P")
                    binding.Value = polygon;
                else
                    TemplateBindingHelpers.BindAttribute(template, binding, pdm, attr, default(LogicalItem));
            }

            template.Paint(gx, rect, 1f, DataTemplatePaintFlags.NoScale);
        }

        /// <summary>
        /// Places up to four points on an ellipse in the x-z plane by stepping a sine and cosine
        /// pair through a rotation; the side count is clamped to 2 through 4. With four sides the
        /// angle steps 0, -90, -180 and -270 degrees, giving front, left, back and right points.
        /// Adding 0.5 before Floor rounds to the nearest pixel, which also absorbs the small error
        /// of the stepped rotation.
        /// </summary>
        private static int BuildPolygon(int sides, int centerX, int y, int centerZ, int radiusX, int radiusZ, Point3D[] points, out double angle, int maxX)
        {
            sides = Math.Max(Math.Abs(sides), 2);
            sides = Math.Min(sides, 4);
            double step = 2 * Math.PI / sides;
            double stepSin = Math.Sin(step);
            double stepCos = Math.Cos(step);
            double cos = 1d;
            double sin = 0d;

            for (int i = 0; i < sides; i++)
            {
                points[i].y = y;
                points[i].x = centerX + (int)Math.Floor(radiusX * sin + 0.5);
                points[i].z = centerZ + (int)Math.Floor(radiusZ * cos + 0.5);
                double next = cos * stepCos + sin * stepSin;
                sin = sin * stepCos - cos * stepSin;
                cos = next;
            }

            angle = step;

            // When maxX is given, every point sharing the largest x is moved to maxX so the
            // outline's right edge lands exactly on the requested pixel.
            if (maxX != -1)
            {
                int largest = int.MinValue;
                int largestIndex = -1;
                for (int i = 0; i < sides; i++)
                {
                    if (points[i].x > largest)
                    {
                        largestIndex = i;
                        largest = points[i].x;
                    }
                }

                if (largestIndex != -1)
                {
                    for (int i = 0; i < sides; i++)
                    {
                        if (points[i].x == largest)
                            points[i].x = maxX;
                    }
                }
            }

            return sides;
        }

        /// <summary>
        /// Quarter turn about the center: a point at (12, 10) with center (10, 10) moves to (10,
        /// 12), and applying the turn again gives (8, 10).
        /// </summary>
        private static void Rotate(ref Point3D point, int centerX, int centerY)
        {
            int x = point.x;
            int y = point.y;
            point.x = centerX + (centerY - y);
            point.y = centerY - (centerX - x);
        }

        private static void Rotate(ref Point point, int centerX, int centerY)
        {
            int x = point.X;
            int y = point.Y;
            point.X = centerX + (centerY - y);
            point.Y = centerY - (centerX - x);
        }

        /// <summary>
        /// Queues a label for one slice. Its y comes from the line alignment, with near and far
        /// swapped when inverted, and its x is either the center or the slice's half-width at that
        /// y plus half a font height outward. The label is projected at mid depth in z.
        /// </summary>
        private void PaintPercentLabel(PaintMarkBase pdm, AttributesBase attr, List<PaintAction> labels, ref PercLabelInfo pli, int width, int height, ref Point3D from, ref Point3D to, int centerX, int apexY, double percent, int index, int neckWidth, int neckHeight)
        {
            PointLabelContext context = new PointLabelContext();
            context.Mark = pdm;
            context.Attributes = attr;
            context.Alignment = context.Attributes.pointLabels.alignment;
            context.LineAlignment = context.Attributes.pointLabels.lineAlignment;
            // In 3D the horizontal alignment is always Near, so labels sit beside the slice
            // instead of on it.
            if (context.Mark.IsFlag(AttributesFlags.Show3D))
                context.Alignment = StringAlignment.Near;

            bool inverted = IsInverted;
            Point3D location = new Point3D();
            switch (context.LineAlignment)
            {
                case StringAlignment.Near:
                    location.y = inverted ? to.y : from.y;
                    break;
                case StringAlignment.Far:
                    location.y = inverted ? from.y : to.y;
                    break;
                default:
                    location.y = (from.y + to.y) / 2;
                    break;
            }

            if (context.Alignment == StringAlignment.Center)
            {
                location.x = centerX;
            }
            else
            {
                int offset;
                if (apexY - location.y < neckHeight && _drawFlags == PyramidStyle.Funnel)
                    offset = -neckWidth / 2;
                else
                    offset = ColorMath.MulDiv(location.y - apexY, width / 2, height);

                bool toLeft = inverted ? context.Alignment == StringAlignment.Near : context.Alignment == StringAlignment.Far;
                if (toLeft)
                    location.x = centerX - offset;
                else
                    location.x = centerX + offset;

                int fontHeight = (int)context.Mark.m_gx.GetFontHeight(context.Attributes.pointLabels.font);
                if (context.Alignment == StringAlignment.Far)
                    location.x = location.x - fontHeight / 2;
                else
                    location.x = location.x + fontHeight / 2;
            }

            location.z = context.Mark.m_scaleInfo.m_zMax / 2;
            context.Location = context.Mark.m_engine3D.Project(ref location);
            // The percentage text is built first and then passed to GetAxisLabelFromEvent, which
            // produces the final label text.
            context.Text = context.Mark.GetPercentageLabel(context.Attributes, pli, percent, index);
            context.Text = context.Mark.GetAxisLabelFromEvent(context.Attributes.axisY, context.Text);
            context.Attributes.Clone();
            // The context object is captured by the delegate, so the label is painted later with
            // the values set here.
            labels.Add(new PaintAction(context.Paint));
        }

        /// <summary>
        /// Does nothing until SetAmbient has supplied an ambient object.
        /// </summary>
        private void Repaint()
        {
            if (_ambient != null)
                _ambient.Repaint(RepaintFlags.Invalidate | RepaintFlags.RefreshSpecialObjects);
        }

        /// <summary>
        /// Funnels count as inverted, with the apex at the bottom, as well as both inverted styles.
        /// </summary>
        private bool IsInverted
        {
            get
            {
                if (_drawFlags == PyramidStyle.InvertedPyramid)
                    return true;
                if (_drawFlags == PyramidStyle.InvertedCone)
                    return true;
                return _drawFlags == PyramidStyle.Funnel;
            }
        }

        public override string ToString()
        {
            return "Pyramid";
        }

        /// <summary>
        /// Gets or sets a value indicating whether the gallery is inverted. 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Obsolete("Use Style property instead", false)]
        public bool Inverted
        {
            get
            {
                return IsInverted;
            }
            set
            {
                // Funnel is left out of this test, so setting true on a Funnel switches it to
                // InvertedCone, while setting false leaves it a Funnel that the getter still
                // reports as inverted.
                bool current = _drawFlags == PyramidStyle.InvertedPyramid || _drawFlags == PyramidStyle.InvertedCone;
                if (current == value)
                    return;

                if (value)
                    Style = (_drawFlags == PyramidStyle.UprightPyramid) ? PyramidStyle.InvertedPyramid : PyramidStyle.InvertedCone;
                else
                    Style = (_drawFlags == PyramidStyle.InvertedPyramid) ? PyramidStyle.UprightPyramid : PyramidStyle.UprightCone;
            }
        }

        /// <summary>
        /// Gets or sets the pyramid template.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(VectorPyramidTemplate.Default)]
        public VectorPyramidValue Template
        {
            get
            {
                return m_template1;
            }
            set
            {
                // Clears the parsed cache so TmpTemeplete parses the new template on next use.
                m_template1 = ppty.Set<VectorPyramidValue>(value, PropertyIds.TemplateId);
                m_tmptemeplate = null;
                Repaint();
            }
        }

        /// <summary>
        /// Gets or sets the number of faces for the pyramid.
        /// </summary>
        [DefaultValue(DefaultFaces)]
        [LocalizedDescription("Pyramid.Faces")]
        [NotifyParentProperty(true)]
        public int Faces
        {
            get
            {
                return _faces;
            }
            set
            {
                // Values below 3 are raised to 3; for example, 1 is stored as 3.
                _faces = ppty.Set<int>(Math.Max(value, 3), PropertyIds.FacesId);
                Repaint();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the gallery shows the pyramid with shadow or not. 
        /// </summary>
        [DefaultValue(false)]
        [LocalizedDescription("Pyramid.Shadow2D")]
        [NotifyParentProperty(true)]
        public bool Shadow2D
        {
            get
            {
                return _shadow2D;
            }
            set
            {
                _shadow2D = ppty.Set<bool>(value, PropertyIds.Shadow2DId);
                Repaint();
            }
        }

        /// <summary>
        /// Gets or sets the pyramid style in which the data is drawn.
        /// </summary>
        /// <value>Style applied when drawing the pyramid gallery.</value>
        [LocalizedDescription("Pyramid.Style")]
        [NotifyParentProperty(true)]
        [DefaultValue(PyramidStyle.UprightPyramid)]
        public PyramidStyle Style
        {
            get
            {
                return _drawFlags;
            }
            set
            {
                _drawFlags = ppty.Set<PyramidStyle>(value, PropertyIds.StyleId);
                Repaint();
            }
        }

        /// <summary>
        /// Gets or sets the margin between pyramid segments.
        /// </summary>
        [NotifyParentProperty(true)]
        [LocalizedDescription("Pyramid.Separation")]
        [DefaultValue(5)]
        public int Separation
        {
            get
            {
                return _sep;
            }
            set
            {
                // No range check is applied here; Paint shrinks the gap when it does not fit the
                // plot height.
                _sep = ppty.Set<int>(value, PropertyIds.SeparationId);
                Repaint();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the segment heights, instead of their areas, are proportional to the values.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [NotifyParentProperty(true)]
        [HiddenAPI]
        [Browsable(false)]
        [DefaultValue(true)]
        public bool DistributeHeight
        {
            get
            {
                return _sortVal;
            }
            set
            {
                // Assigned directly rather than through ppty.Set, unlike the other setters.
                _sortVal = value;
                Repaint();
            }
        }

        /// <summary>
        /// Holds everything one label needs, so the label can be painted after all slices have been
        /// drawn.
        /// </summary>
        private sealed class PointLabelContext
        {
            public StringAlignment Alignment;
            public StringAlignment LineAlignment;
            public Point Location;
            public string Text;
            public PaintMarkBase Mark;
            public AttributesBase Attributes;

            public void Paint()
            {
                this.Mark.PaintPointLabelAtLocation(this.Attributes, Alignment, this.LineAlignment, this.Text, this.Location);
            }
        }

        private delegate void PaintAction();
    }

}
