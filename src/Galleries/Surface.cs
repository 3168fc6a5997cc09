/*
 * Renders a surface chart from a grid of points, where each row of values is one series, and
 * splits it into horizontal level bands. Each band is colored either by an automatic blend between
 * the series color and its alternate color, or from a user array of colors. Paint gets the band
 * count and step from the vertical axis through ShowVAxis and AutoStep and prepares the blender.
 * It then walks each pair of adjacent rows and columns and hands each visible cell to DrawPolygon,
 * which clips the cell once per band, fills it and may trace contour lines. The legend uses the
 * same range and step to produce one labelled item per band, and those items reuse the owner's
 * blender so their swatches match the drawn bands. Property setters record values in
 * PropertyManager slots 0 to 3 and request repaints through the ambient object; Save and Load
 * persist the same slots.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Text;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms;
using SysaVo.WinForms.Internal;

#endregion Imports

namespace DravoTec.WinForms.Galleries
{
    /// <summary>
    /// <para>Gallery type attributes and methods.</para>
    /// <para>You can access this object from code using code similar to following one:</para>
    /// <example>
    /// <para>CS Sample:</para>
    /// <code>
    /// chart.Galleries.Surface.ShowContourLines = true;
    /// chart.Galleries.Surface.ShowGridLines = true;
    /// </code>
    /// <para>VB Sample:</para>
    /// <code>
    /// chart.Galleries.Surface.ShowContourLines = True
    /// chart.Galleries.Surface.ShowGridLines = True
    /// </code>
    /// </example>
    /// </summary>
    [DesignerSerializer ("DravoTec.Designer.GalleryObjSerializer,DravoTec.Designer.8, Version=8.0.5693.19342, Culture=neutral, PublicKeyToken=a1878e2052c08dce", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public sealed class Surface : IPropertyManagerContainer, IGalleryType, IGallery, IExtension, IRequiresAmbient, IPersistable, ILegendItemCollection, ILegendBoxItemCollection
    {
        /// <summary>
        /// Slot order matters: GalleryConstants.Zero through Three index these names
        /// (ShowContourLines, ShowGridLines, Colors, Step), so reordering this array breaks the
        /// mapping used by every setter, Reset method and Save/Load.
        /// </summary>
        private static readonly string[] preservedPropertyNames = {
			"ShowContourLines", "ShowGridLines", "Colors", "Step"
		};

        /// <summary>
        /// Ambient object received through SetAmbient; it stays null until then. While it is null,
        /// Repaint does nothing and ShowInLegend returns false. Paint, the legend text code and
        /// GetSurfaceColor dereference it without a check.
        /// </summary>
        private IAmbient                axisMap;
        /// <summary>
        /// Tracks set/dirty state for the four slots named above; the second argument singles out
        /// slot Two, the Colors entry.
        /// </summary>
        private PropertyManager         myManager = new PropertyManager (preservedPropertyNames,
                                                                         new int[] { GalleryConstants.Two });
        /// <summary>
        /// Shared with ContourLegendItem, which may rebuild it through SetColorBlender so legend
        /// swatches use the same band colors as the plot.
        /// </summary>
        private ColorBlender            blender;
        /// <summary>
        /// Null or empty selects automatic blending (see UseColorBlender); otherwise band n uses
        /// entry n modulo the array length.
        /// </summary>
        private System.Drawing.Color[]  colors;
        private bool                    showContourLines;
        private bool                    showGridLines;
        /// <summary>
        /// A positive value is a user step. AutoStep stores its computed step negated here, so a
        /// negative value marks an automatic step that the Step getter hides and that is recomputed
        /// on the next AutoStep call.
        /// </summary>
        private double                  step;
        /// <summary>
        /// Filled from GalleryAttribute.DesignString in GetAttr and returned by ToString when not
        /// null.
        /// </summary>
        private string                  caption;

        #region Public Properties

        /// <summary>Determines whether to show the contour lines or not.</summary>
        [LocalizedDescription("Surface.ShowContourLines")]
        [DefaultValue(false)]
        [NotifyParentProperty(true)]
        public bool ShowContourLines
        {
            get {return (showContourLines);}
            set
            {
                // The field takes whatever the manager returns for slot Zero. Only Invalidate is
                // requested because line visibility does not change band count or layout.
                showContourLines = myManager.Set<bool>(value,
                                                       GalleryConstants.Zero);
                Repaint();
            }
        }
        
        /// <summary>Determines whether to show the grid lines or not.</summary>
        [DefaultValue(false)]
        [LocalizedDescription("Surface.ShowGridLines")]
        [NotifyParentProperty(true)]
        public bool ShowGridLines
        {
            get {return (showGridLines);}
            set
            {
                // Same pattern as ShowContourLines, using slot One.
                showGridLines = myManager.Set<bool>(value,
                                                    GalleryConstants.One);
                Repaint();
            }
        }

        /// <summary>Holds an array of colors used for the surface levels.</summary>
        [DefaultValue(null)]
        [Browsable(false)]
        public Color[] Colors
        {
            get {return (colors);}
            set
            {
                // Null clears the user colors and switches drawing back to automatic blending.
                if (value == null)
                {
                    colors = null;
                }
                else
                {
                    // Stores a copy, so later edits to the caller's array do not change the
                    // surface. The getter, however, hands out this internal array.
                    colors = new Color[value.Length];
                    value.CopyTo (colors, 0);
                }

                // Colors also drive the legend swatches, so layout and legend box are refreshed,
                // not just invalidated.
                Repaint(RepaintFlags.SizeChanged | RepaintFlags.Invalidate | RepaintFlags.LegendBox);
            }
        }

        /// <summary>Specifies the value step between the surface levels.</summary>
        [LocalizedDescription("Surface.Step")]
        [NotifyParentProperty(true)]
        public double Step
        {
            // An automatic step stored negatively by AutoStep is reported as 0, the same as 'not
            // set'.
            get {return (step < 0 ? 0 : step);}
            set
            {
                // A new step changes the number of bands and therefore the number of legend items,
                // hence the layout and legend flags.
                step = myManager.Set<double>(value,
                                             GalleryConstants.Three);
                Repaint(RepaintFlags.SizeChanged | RepaintFlags.Invalidate | RepaintFlags.LegendBox);
            }
        }
        #endregion Public Properties

        #region Constructors

        /// <summary>Default constructor.</summary>
        public Surface() {}

        #endregion Constructors

        #region IRequiresAmbient Members

        /// <summary>
        /// Must be called before painting or measuring the legend, since those paths read axisMap
        /// directly.
        /// </summary>
        void DravoTec.WinForms.Internal.IRequiresAmbient.SetAmbient (IAmbient value)
        {
            axisMap = value;
        }

        #endregion IRequiresAmbient Members

        #region IGalleryType Members

        /// <summary>
        /// The gallery reports a single series whatever headerTopCount is.
        /// </summary>
        int IGalleryType.GetNumSeries (int headerTopCount)
        {
            return 1;
        }

        /// <summary>Returns gallery properties.</summary>
        GalleryProp IGalleryType.GetProperties (int headerTopCount)
        {
            // Fixed capability flags for this gallery; the only variable part is No3D below.
            GalleryProp properties = GalleryProp.NoDetect |
                                     GalleryProp.MustCluster |
                                     GalleryProp.Axis |
                                     GalleryProp.NoMulti |
                                     GalleryProp.NoValueClipping |
                                     GalleryProp.ConnectedZAxis |
                                     GalleryProp.XY |
                                     GalleryProp.Centered |
                                     GalleryProp.CustomLegend;
            // No3D is added for every headerTopCount except 10.
            if (headerTopCount != 10)
            {
                properties |= GalleryProp.No3D;
            }
            return properties;
        }

        /// <summary>Returns gallery attributes, specified by <c>type</c>.</summary>
        /// <returns>Gallery type last design object if <c>type</c> is equal to <see cref="GalleryAttribute.DesignObject" />.</returns>
        object IGalleryType.GetAttr (int headerTopCount, GalleryAttribute type,
                                     object design, PaintMarkBase sf)
        {
            switch (type)
            {
                // A new design object is created on every request.
                case GalleryAttribute.DesignObject:
                    return (new RandomDataGalleryDesign());

                case GalleryAttribute.DesignString:
                    // A design value that is not a string sets caption to null, so ToString falls
                    // back to "Surface".
                    caption = design as string;
                    break;

                case GalleryAttribute.NumSeriesPaint:
                    // Reported as -1 for NumSeriesPaint; every other attribute yields null.
                    return (-1);
            }

            return (null);
        }

        /// <summary>Paints the gallery.</summary>
        void IGalleryType.Paint (PaintMarkBase sf, AttributesBase[] seriesAttr, LogicalItem[][] values)
        {
            // Paint assumes seriesAttr and values have matching row counts and that ShowVAxis
            // yields a usable step. When the step is 0, contourCount is 0 and DrawPolygon's band
            // loop draws nothing.
            Axis axisY;
            Pen outline;
            double zValueMin, zValueMax, zStep;
            int contourCount, depthCount, contourNum, contourNum2;

            // Retrieving axes parameters
            contourCount = ShowVAxis (out zValueMin, out zValueMax, out zStep);

            // Line attributes
            outline = null;
            // The border pen is fetched only when some line type is visible. Otherwise outline
            // stays null and DrawPolygon makes a per-band pen from the fill brush.
            if (showGridLines || showContourLines)
            {
                outline = sf.GetBorderPen (seriesAttr[0]);
            }

            // Blend endpoints come from the last series when m_seriesSign is negative, else from
            // the first. The color is the start, the alternate color is the end, and the step
            // count is the band count.
            SetColorBlender (seriesAttr [sf.m_seriesSign < 0 ? seriesAttr.Length - 1 : 0].color,
                             seriesAttr [sf.m_seriesSign < 0 ? seriesAttr.Length - 1 : 0].alternateColor,
                             contourCount);

            axisY = seriesAttr[0].axisY;
            // Clamped to at least 1, so a cluster count of 0 or 1 still gives a usable depth
            // divisor for GetDepth.
            depthCount = Math.Max (1, sf.m_scaleInfo.m_clusterCount - 1);

            // Drawing chart
            for (int y = values.Length - 1; y >= 1; --y)
            {
                // Rows are processed from the highest index down, pairing row y with row y-1. A
                // pair is skipped when either of its two series is hidden.
                if (seriesAttr[y - 1].IsFlag (AttributesFlags.HideSeries) ||
                    seriesAttr[y].IsFlag (AttributesFlags.HideSeries))
                {
                    continue;
                }

                // Columns run from 1 until row y hits its end marker. Row y-1 is indexed with the
                // same x, so it must be at least as long as row y.
                for (int x = 1; !values[y][x].IsEndMarker; x++)
                {
                    // A cell is drawn only when all four of its corners are visible.
                    if (!values[y][x].IsHidden &&
                        !values[y - 1][x].IsHidden &&
                        !values[y][x - 1].IsHidden &&
                        !values[y - 1][x - 1].IsHidden)
                    {
                        // Each row gets a z depth from AlphaColors.GetDepth, so the two edges of a
                        // cell sit at different depths.
                        contourNum = AlphaColors.GetDepth (y, sf.m_scaleInfo.m_zMax, depthCount);
                        contourNum2 = AlphaColors.GetDepth (y - 1, sf.m_scaleInfo.m_zMax, depthCount);
                        // Argument mapping: xValue1 is column x and xValue2 is column x-1. yValue1
                        // is (y,x), yValue2 is (y,x-1), yValue3 is (y-1,x-1) and yValue4 is
                        // (y-1,x).
                        DrawPolygon (sf,
                                     axisY,
                                     zValueMin,
                                     zValueMax,
                                     zStep,
                                     contourCount,
                                     outline,
                                     values[y][x].xValuePixel,
                                     values[y][x - 1].xValuePixel,
                                     values[y][x].yValuePixel,
                                     values[y][x - 1].yValuePixel,
                                     values[y - 1][x - 1].yValuePixel,
                                     values[y - 1][x].yValuePixel,
                                     contourNum,
                                     contourNum2);
                    }
                }
            }
        }

        /// <summary>Draws one cell of the surface, split into its level bands.</summary>
        private void DrawPolygon (PaintMarkBase sf, Axis axisY,
                                  double zValueMin, double zValueMax, double step,
                                  int contourCount,
                                  Pen outline,
                                  int xValue1, int xValue2,
                                  int yValue1, int yValue2, int yValue3, int yValue4,
                                  int contourNum, int contourNum2)
        {
            IEngine3D engine3D;
            Point3D[] points;
            Point3D[] plines;
            int       cpoints;
            bool      isSaddle;
            double    levelValue;
            int       levelPixel, lowPixel;
            Brush     fill;
            Pen       border, contourPen;

            // A pixel value of -1 on any corner skips the whole cell.
            if (yValue1 == -1 || yValue2 == -1 || yValue3 == -1 || yValue4 == -1)
            {
                return;
            }

            engine3D = sf.m_engine3D;
            points = new Point3D[4];
            plines = new Point3D[8];

            // Corners form a loop around the cell: 0 is (x-1, row y), 1 is (x-1, row y-1), 2 is
            // (x, row y-1), 3 is (x, row y). For example, y pixels 30, 10, 30, 10 put corners 0
            // and 2 both below 1 and 3 on screen, which makes the cell a saddle.
            points[0].x = xValue2; points[0].y = yValue2; points[0].z = contourNum;
            points[1].x = xValue2; points[1].y = yValue3; points[1].z = contourNum2;
            points[2].x = xValue1; points[2].y = yValue4; points[2].z = contourNum2;
            points[3].x = xValue1; points[3].y = yValue1; points[3].z = contourNum;

            // Opposite corners both above or both below the other two
            isSaddle = (points[0].y > points[1].y && points[0].y > points[3].y &&
                        points[2].y > points[1].y && points[2].y > points[3].y) ||
                       (points[0].y < points[1].y && points[0].y < points[3].y &&
                        points[2].y < points[1].y && points[2].y < points[3].y);

            // Bands start at the pixel of zValueMin. Each iteration raises levelValue by one step,
            // clamped to zValueMax. With min 0, max 25 and step 10, the bands are 0–10, 10–20 and
            // 20–25.
            levelPixel = axisY.GetPixelPosition (sf.m_scaleInfo, zValueMin);
            levelValue = zValueMin;
            // Runs once per cell, after Paint's SetColorBlender call has ensured a blender exists
            // whenever automatic colors are used.
            CalculateColorBlender();

            // Iterating trough the contours
            for (int contourIndex = 0; contourIndex < contourCount; contourIndex++)
            {
                // A new brush is made for each band and disposed at the end of the iteration.
                fill = new SolidBrush (GetSurfaceColor (contourIndex));
                // With grid lines, the shared outline pen draws cell edges. Otherwise a pen built
                // from the fill hides the polygon edges, and that pen is disposed after the band.
                border = (outline != null && showGridLines) ? outline : new Pen (fill);
                // A contour pen is passed only for contour lines without grid lines, the same
                // condition DrawLines checks.
                contourPen = (showContourLines && !showGridLines) ? outline : null;

                levelValue += step;
                if (levelValue > zValueMax)
                {
                    levelValue = zValueMax;
                }

                // The lower bound starts one pixel past the previous level, so neighbouring bands
                // do not both cover the boundary pixel row.
                lowPixel = levelPixel + 1;
                levelPixel = axisY.GetPixelPosition (sf.m_scaleInfo, levelValue);

                // A saddle cell is drawn as two triangles split along the 0–2 diagonal: first
                // corners 0,1,2, then with corner 1 overwritten by corner 3's data, corners 0,3,2.
                // ClipPolygon with count 3 reads only the first three points.
                if (isSaddle)
                {
                    // Restores corner 1 on every band, since the previous band's second triangle
                    // left corner 3's data in that slot.
                    points[1].x = xValue2; points[1].y = yValue3; points[1].z = contourNum2;
                    // Clips the polygon to the pixel range between levelPixel and lowPixel,
                    // writing into plines (room for 8 points). A result of 0 means nothing lies in
                    // this band and drawing is skipped.
                    cpoints = Renderer3D.ClipPolygon (points, plines, levelPixel, lowPixel, 3);
                    if (cpoints != 0)
                    {
                        engine3D.Polygon3D (sf.m_gx, plines, cpoints, fill, border);
                        DrawLines (sf.m_gx, engine3D, plines, cpoints, lowPixel, contourPen);
                    }

                    points[1].x = xValue1; points[1].y = yValue1; points[1].z = contourNum;
                    cpoints = Renderer3D.ClipPolygon (points, plines, levelPixel, lowPixel, 3);
                    if (cpoints != 0)
                    {
                        engine3D.Polygon3D (sf.m_gx, plines, cpoints, fill, border);
                        DrawLines (sf.m_gx, engine3D, plines, cpoints, lowPixel, contourPen);
                    }
                }
                else
                {
                    cpoints = Renderer3D.ClipPolygon (points, plines, levelPixel, lowPixel, 4);
                    if (cpoints != 0)
                    {
                        engine3D.Polygon3D (sf.m_gx, plines, cpoints, fill, border);
                        DrawLines (sf.m_gx, engine3D, plines, cpoints, lowPixel, contourPen);
                    }
                }

                fill.Dispose();
                // The shared outline pen belongs to the caller and is not disposed; only pens
                // created here are.
                if (border != outline)
                {
                    border.Dispose();
                }
            }
        }


        /// <summary>Draws the contour lines of a clipped polygon.</summary>
        private void DrawLines(IGraphicsEx gx, IEngine3D engine3D, Point3D[] points,
                               int numPoints, int contourLevel, Pen outline)
        {
            // Redundant with the contourPen choice in DrawPolygon, but keeps a null pen from
            // reaching DrawLine.
            if (!showContourLines || showGridLines)
            {
                return;
            }

            for (int i = 0, i1; i < numPoints; i++)
            {
                // Wraps around so the closing edge from the last point back to the first is also
                // tested.
                i1 = (i + 1) % numPoints;

                // Only horizontal edges lying exactly on contourLevel, the band's lower pixel row
                // passed in as lowPixel, are drawn as contour segments.
                if (points[i1].y != points[i].y ||
                    points[i].y != contourLevel)
                {
                    continue;
                }

                engine3D.DrawLine (gx, outline,
                                   points[i1].x, points[i1].y, points[i1].z,
                                   points[i].x,  points[i].y,  points[i].z);
            }
        }

        /// <summary>Starts blending when automatic colors are used.</summary>
        private void CalculateColorBlender()
        {
            // Requires that blender was created by SetColorBlender, which Paint calls before any
            // DrawPolygon.
            if (UseColorBlender)
            {
                blender.StartBlending();
            }
        }

        /// <summary>Use automatic colors or user-defined colors.</summary>
        private bool UseColorBlender
        {
            // Automatic colors apply when no user colors are set or the array is empty.
            get { return ((colors == null) || (colors.Length == 0)); }
        }

        /// <summary>Sets new color blender.</summary>
        private void SetColorBlender (Color mixedColor, Color mainColor, int numSteps)
        {
            // With user colors the existing blender, possibly null, is left untouched.
            if (!UseColorBlender)
            {
                return;
            }

            // Reuses the current blender unless an endpoint or the step count differs. The
            // comparison uses mainColor as passed, before the empty-color substitution below.
            if (blender == null ||
                blender.ColorFrom  != mixedColor ||
                blender.ColorTo    != mainColor  ||
                blender.StepCount  != numSteps)
            {
                if (mainColor.IsEmpty)
                {
                    // An empty alternate color is replaced by AlphaColors.Darken of the main color
                    // with factor 0f.
                    mainColor = AlphaColors.Darken(mixedColor, 0f);
                }
                blender = new ColorBlender(mixedColor, mainColor, numSteps);
            }
        }

        /// <summary>Returns a color, based on number from a palette or from colors, provided by surface.</summary>
        private Color GetSurfaceColor (int n)
        {
            Color color;

            if (UseColorBlender)
            {
                return(blender.GetLevelColor(n));
            }
            // Wraps around the user array: with 3 colors, band 4 uses colors[1].
            color = colors[n % colors.Length];
            if (color.IsEmpty)
            {
                // An empty entry falls back to the ambient default series color for the same
                // wrapped index.
                color = axisMap.GetDefaultSeriesColor(n % colors.Length);
            }
            return(color);
        }

        /// <summary>Auto-scale steps.</summary>
        /// <returns>Step between levels.</returns>
        private double AutoStep (Axis axisY, double zValueMin, double zValueMax)
        {
            AxisScale scale;
            
            // A positive user step wins and leaves the field unchanged.
            if (step > 0.0)
            {
                return(step);
            }

            scale = axisY.Scales[0];
            // With the axis on auto step and the Contour gallery active, the axis step is ignored
            // and the range/10 rule below applies.
            if (scale.IsAutoStep && axisMap.GlobalAttributes.gallery == Gallery.Contour)
            {
                step = 0.0;
            }
            else
            {
                // Stores the axis step negated, marking it as automatic.
                step = -scale.CurrentStep;
            }

            // Reached when the axis step was zero or not positive. With min 0 and max 50 the field
            // becomes -5 and 5 is returned.
            if (step >= 0.0)
            {
                step = -Math.Abs((zValueMax - zValueMin) / 10.0);
            }
            // The field holds the negated value, so the result is positive and the next call
            // recomputes it.
            return(-step);
        }

        /// <summary>Retrieves the value range and step of the vertical axis.</summary>
        /// <returns>Number of contours.</returns>
        private int ShowVAxis(out double minValue, out double maxValue, out double step)
        {
            Axis  axisY;
            int   contourNum;
            
            axisY   = axisMap.GlobalAttributes.axisY;
            // The out parameter step shadows the field, so the assignment below sets only the
            // caller's variable; AutoStep updates the field itself.
            axisY.GetScaleRange(out minValue, out maxValue);
            
            step = AutoStep(axisY, minValue, maxValue);
            // A zero step, for example when min equals max so range/10 is 0, yields no bands
            // instead of dividing by zero.
            if (step == 0)
            {
                return(0);
            }

            // The band count uses axisY.Max minus axisY.Min, rounded up: Min 0, Max 25, step 10
            // gives ceil(2.5) = 3 bands.
            contourNum = (int)System.Math.Ceiling((axisY.Max - axisY.Min) / step);

            return (contourNum);
        }

        #endregion IGalleryType Members

        #region ILegendItemCollection Members

        /// <summary>Tests whether this object is the current gallery type and so shown in the legend.</summary>
        bool ILegendItemCollection.ShowInLegend
        {
            get
            {
                // Without an ambient object the gallery cannot be current, so it stays out of the
                // legend.
                if (axisMap == null)
                {
                    return (false);
                }
                // Reference comparison: only the instance installed as the current gallery type
                // appears.
                return ((object) axisMap.GlobalAttributes.galleryType == this);
            }
        }

        /// <summary>Tests whether this object handles custom key legends item.</summary>
        /// <returns>Whether this object handles custom key legends item.</returns>
        bool ILegendItemCollection.HasKeyLegends
        {
            get {return (false);}
        }

        /// <summary>Measures the widest legend text.</summary>
        Size ILegendItemCollection.GetTextExtent (IGraphicsEx gx, Font font, out bool fixedWidth, out Size markerSize)
        {
            Axis axisY;
            ValueFormat yFormat;
            int maxLen;
            string s;

            // No marker size is reported; the measured text alone sets the item size.
            markerSize = Size.Empty;
            axisY     = axisMap.GlobalAttributes.axisY;
            yFormat   = axisY.GetValueFormat();
            maxLen    = Math.Max(yFormat.FormatNumber(axisY.Max).Length, yFormat.FormatNumber(axisY.Min).Length);
            // Sizes the widest label as two numbers of the wider formatted axis bound plus " - ".
            // For maxLen 3 this measures "999999 - ", which matches the shape of the labels built
            // in GetItems.
            s = string.Empty.PadLeft(maxLen * 2, '9');
            s += " - ";
            fixedWidth = true;
            return gx.MeasureString(s, font, 0, false).ToSize();
        }

        bool ILegendItemCollection.GetHighlightArgs (Chart chart, int index, DravoTec.WinForms.Internal.Highlight.HighlightEventArgs args)
        {
            return (false);
        }

        /// <summary>Returns one legend item per level band.</summary>
        IEnumerable<ILegendItem> ILegendItemCollection.GetItems (bool reverseOrder, bool includeHidden, bool design)
        {
            // As an iterator, this body runs only when enumeration starts, so ShowVAxis reads the
            // axis at that moment, not when GetItems is called.
            double rangeMin, rangeMax, rangeStep;
            int levelCount;
            AxisY axis;
            ValueFormat valueFormat;
            int labelWidth;
            StringBuilder labelBuilder;
            int level;
            double levelValue;
            string levelText;

            // Uses the same band count and step as Paint, so items line up with the drawn bands.
            levelCount   = ShowVAxis(out rangeMin, out rangeMax, out rangeStep);
            axis         = axisMap.GlobalAttributes.axisY;
            valueFormat  = axis.GetValueFormat();
            labelWidth   = Math.Max(valueFormat.FormatNumber(axis.Max).Length, valueFormat.FormatNumber(axis.Min).Length);
            labelBuilder = new StringBuilder();

            for (int index = 0; index < levelCount; index++)
            {
                // The builder is reused by clearing it for each item.
                labelBuilder.Length = 0;
                // reverseOrder true lists levels ascending; false lists them from the top band
                // down. With 3 levels and false, the order is 2, 1, 0.
                level = reverseOrder ? index : levelCount - index - 1;

                // Bounds are axis.Min + step*level to axis.Min + step*(level+1), with no clamp at
                // axis.Max. With Min 0, Max 25 and step 10, the top label reads "20 - 30".
                levelValue = axis.Min + rangeStep * level;
                levelText = valueFormat.FormatNumber(levelValue);
                levelText = levelText.PadLeft(labelWidth, ' ');
                labelBuilder.Append(levelText);

                labelBuilder.Append(" - ");
                levelValue = axis.Min + rangeStep * (level + 1);
                levelText = valueFormat.FormatNumber(levelValue);
                levelText = levelText.PadLeft(labelWidth, ' ');
                labelBuilder.Append(levelText);

                // Carries the level and count so the item can fetch the matching band color from
                // the owner's blender.
                yield return new ContourLegendItem(level, levelCount, labelBuilder.ToString(), this);
            }
        }

        #endregion
        
        /// <summary>Displays caption.</summary>
        public override string ToString()
        {
            // Shows the design caption when one was set through GetAttr, otherwise the gallery
            // name.
            if(caption != null)
            {
                return(caption);
            }
            return("Surface");
        }

        #region IPersistable Members

        void IPersistable.Save (IPersistWriter writer)
        {
            // Manager state is written before the individual values.
            myManager.Save (writer);
            FileContents fileContents = (FileContents) writer.FileContents;

            // Each slot is written only when the manager says it should be for this writer.
            if (myManager.ShouldSerialize (writer, GalleryConstants.Zero))
            {
                writer.Write ("ShowContourLines", showContourLines);
            }
            if (myManager.ShouldSerialize (writer, GalleryConstants.One))
            {
                writer.Write ("ShowGridLines", showGridLines);
            }
            // Colors depend on the ColorsAndStyles content flag, not on a slot check.
            if ((fileContents & FileContents.ColorsAndStyles) != 0)
            {
                writer.WriteArray ("Colors", colors, typeof(Color[]), null);
            }
            if (myManager.ShouldSerialize (writer, GalleryConstants.Three))
            {
                writer.Write ("Step", step);
            }
        }

        void IPersistable.Load (IPersistReader reader)
        {
            // Manager state is loaded first, before the ShouldSerialize checks that consult it.
            myManager.Load (reader);

            // Outside design-style loading, properties missing from the stream are reset to
            // defaults; in design style they keep their current values.
            bool resetMissing = (reader.Style & PersistStyles.Design) == 0;
            FileContents fileContents = (FileContents) reader.FileContents;
            bool found;

            found = false;
            if (myManager.ShouldSerialize (reader, GalleryConstants.Zero))
            {
                bool value = false;
                found = reader.Read ("ShowContourLines", ref value);
                if (found)
                {
                    // A value that was found is stored through the manager, as a setter would, but
                    // without requesting a repaint.
                    showContourLines = myManager.Set<bool>(value,
                                                           GalleryConstants.Zero);
                }
            }
            if (resetMissing && !found)
            {
                ResetShowContourLines();
            }

            found = false;
            if (myManager.ShouldSerialize (reader, GalleryConstants.One))
            {
                bool value = false;
                found = reader.Read ("ShowGridLines", ref value);
                if (found)
                {
                    showGridLines = myManager.Set<bool>(value,
                                                        GalleryConstants.One);
                }
            }
            if (resetMissing && !found)
            {
                ResetShowGridLines();
            }

            if ((fileContents & FileContents.ColorsAndStyles) != 0)
            {
                found = false;
                if (myManager.ShouldSerialize (reader, GalleryConstants.Two))
                {
                    Color[] c = (Color[])reader.ReadArray ("Colors", null,
                                                           typeof(Color[]), null, out found);
                    if (found)
                    {
                        // The loaded array is stored directly, without the copy the Colors setter
                        // makes.
                        colors = c;
                    }
                }
                if (resetMissing && !found)
                {
                    // Missing colors clear the user array, switching back to automatic blending.
                    colors = null;
                }
            }

            found = false;
            if (myManager.ShouldSerialize (reader, GalleryConstants.Three))
            {
                double value = 0.0;
                found = reader.Read ("Step", ref value);
                if (found)
                {
                    step = myManager.Set<double>(value,
                                                 GalleryConstants.Three);
                }
            }
            if (resetMissing && !found)
            {
                // Resets to 0.0, which makes AutoStep derive the step again.
                ResetStep();
            }
        }

        #endregion
        
        #region Reset/ShouldSerialize Methods

        /// <summary>
        /// ShouldSerializeX and ResetX follow the System.ComponentModel naming pattern for designer
        /// serialization of the matching property.
        /// </summary>
        private bool ShouldSerializeShowContourLines()
        {
            return (myManager.IsSet(GalleryConstants.Zero));
        }

        /// <summary>
        /// Resets the <see cref="ShowContourLines"/> property.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetShowContourLines()
        {
            // The default is false; the manager also clears slot Zero's set state.
            showContourLines =
                myManager.Reset<bool> (GalleryConstants.Zero,
                                       false);
            Repaint();
        }

        private bool ShouldSerializeShowGridLines()
        {
            return (myManager.IsSet(GalleryConstants.One));
        }

        /// <summary>
        /// Resets the <see cref="ShowGridLines"/> property.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetShowGridLines()
        {
            showGridLines =
                myManager.Reset<bool> (GalleryConstants.One,
                                       false);
            Repaint();
        }

        private bool ShouldSerializeStep()
        {
            return (myManager.IsSet(GalleryConstants.Three));
        }

        /// <summary>
        /// Resets the <see cref="Step"/> property.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetStep()
        {
            // The default 0.0 hands step selection back to AutoStep.
            step =
                myManager.Reset<double> (GalleryConstants.Three,
                                         0.0);
            Repaint();
        }

        #endregion

        private void Repaint()
        {
            // Plain invalidation for changes that leave layout and legend alone.
            Repaint(RepaintFlags.Invalidate);
        }

        private void Repaint(RepaintFlags flags)
        {
            // Before SetAmbient this does nothing; RefreshSpecialObjects is added to every
            // request.
            if (axisMap != null)
            {
                axisMap.Repaint(flags | RepaintFlags.RefreshSpecialObjects);
            }
        }
        
        #region IPropertyManagerContainer Members

        PropertyManager.ContainerCollection Containers
        {
            // Reports no nested property containers.
            get {return (null);}
        }

        void IPropertyManagerContainer.ResolveNestedProperties (System.IO.BinaryWriter w, 
                                                                    int idx,
                                                                    int count, 
                                                                    bool shouldSaveAll,
                                                                    out bool didSave,
                                                                    out bool hasDirty)
        {
            // Writes this manager's slot state; didSave and hasDirty report whether any slot is
            // set or dirty.
            myManager.SaveState (w, idx, count);
            didSave = myManager.IsAnySet;
            hasDirty = myManager.IsAnyDirty;
        }

        void IPropertyManagerContainer.RestorePropertyManagers (	System.IO.BinaryReader r, 
                                                                    int idx, 
                                                                    int count, 
                                                                    bool shouldSaveAll)
        {
            // Restores the slot state written by ResolveNestedProperties.
            myManager.RestoreFromState (r, idx, count);
        }

        void IPropertyManagerContainer.ResetDirty()
        {
            myManager.ResetDirty();
        }

        void IPropertyManagerContainer.MakeSetDirty()
        {
            myManager.MakeSetDirty();
        }

        #endregion

        /// <summary>Legend item for one level band.</summary>
        private sealed class ContourLegendItem : ILegendItem
        {
            /// <summary>
            /// Owner reference gives access to the shared blender and the color lookup.
            /// </summary>
            private Surface owner;
            private int     index;
            private int     levelCount;
            private string  text;

            public ContourLegendItem (int index, int levelCount, string text, Surface owner)
            {
                this.index      = index;
                this.levelCount = levelCount;
                this.text       = text;
                this.owner      = owner;
            }

            LegendItemReference ILegendItem.Parent
            {
                get {return (null);}
            }

            /// <summary>
            /// Reports a continuous marker for the band swatch.
            /// </summary>
            bool ILegendItem.ContinousMarker
            {
                get {return (true);}
            }

            string ILegendItem.KeyText
            {
                get {return (null);}
            }

            string ILegendItem.LegendText
            {
                get {return (text);}
            }

            int ILegendItem.Index
            {
                get {return (index);}
            }

            ILegendItemCollection ILegendItem.Collection
            {
                get {return (owner);}
            }

            AttributesBase ILegendItem.GetAttributes (PaintMarkBase sf)
            {
                // Starts from the first series' attributes and drops the marker shape so only the
                // color swatch remains.
                AttributesBase attributes = sf.GetSeriesAttributes(0);
                attributes.markerShape = MarkerShape.None;

                ColorBlender currentBlender = owner.blender;
                // Rebuilds the owner's blender when it does not match the legend's band count or
                // the series colors, since the legend can be drawn before Paint has set it up.
                if (currentBlender == null ||
                    currentBlender.StepCount != levelCount ||
                    currentBlender.ColorFrom != attributes.color ||
                    currentBlender.ColorTo != attributes.alternateColor)
                {
                    owner.SetColorBlender(attributes.color, attributes.alternateColor, levelCount);
                }

                // Uses the same lookup as DrawPolygon, so the swatch matches band index's fill.
                attributes.color = owner.GetSurfaceColor(index);
                return (attributes);
            }

            bool ILegendItem.ShouldDrawLine (AttributesBase attributes)
            {
                return (false);
            }
        }

        /// <summary>
        /// Slot indices for the PropertyManager; their values must match positions in
        /// preservedPropertyNames.
        /// </summary>
        private static class GalleryConstants
        {
            public const int Zero  = 0;
            public const int One   = 1;
            public const int Two   = 2;
            public const int Three = 3;
        }
    }
}
