/*
 * Draws one series as a line chart, either as a single straight segment that joins its outermost
 * points or as a polyline, step line or set of 3D planes split into segments. IGalleryType.Paint
 * picks a segment painter from the Step gallery, the Show3D flag and pixel compression.
 * PaintSegment then passes that painter and a break test to EnumerateSegments. The 2D painters end
 * in SegmentLine2Paint, which draws with the border pen or through the vector template. The
 * Template value is held by a PropertyManager at index 0 and is persisted through IPersistable and
 * the nested container calls. It is parsed lazily into a cached DataTemplate, and every change to
 * Template discards that cache.
 */
namespace DravoTec.WinForms.Galleries {
  using System.Collections;
  using System.ComponentModel;
  using System.Drawing;
  using System.IO;
  using DravoTec.WinForms.Adornments;
  using DravoTec.WinForms.Internal;
  using SysaVo.WinForms.Internal;
  using SysaVo.WinForms.Internal.Vector;
  using ResourceDictionary=SysaVo.WinForms.Internal.Vector.ResourceDictionary;

  public sealed partial class Line : IPropertyManagerContainer, IGalleryType, IGallery, IExtension, IPersistable, IGalleryDefaults {
    #region members
    /// <summary>
    /// The only persisted property name; its position 0 is the index that every propertyManager
    /// Set, Reset and ShouldSerialize call below uses.
    /// </summary>
    static readonly string[] vectorLineValueProperties = new[] { "Template" };

    /// <summary>
    /// Set from the DesignString attribute; ToString returns it in place of "Line" whenever it is
    /// not null.
    /// </summary>
    string designString;
    /// <summary>
    /// Highlight attributes, created on the first Highlight request and returned to every later
    /// one.
    /// </summary>
    PointAttributes pointAttrib;
    /// <summary>
    /// Set only by a constructor; when true, Paint draws one straight segment and the one-dimension
    /// properties drop the marker flags.
    /// </summary>
    bool singleLineSegment;
    VectorLineValue template;
    /// <summary>
    /// Parsed form of template.Template; it is cleared to null on every template change so the
    /// DataTemplate getter parses the new string.
    /// </summary>
    DataTemplate dataTemplate;
    /// <summary>
    /// Tracks the Template property; the nested container calls save and restore its state before
    /// the template's own.
    /// </summary>
    PropertyManager propertyManager=new PropertyManager(vectorLineValueProperties, new int[0]);
    
    /// <summary>
    /// Returns null when there is no template, when it converts to VectorLineTemplate.Default, or
    /// when its string is empty. Otherwise it parses the string once, with ParseAttributeCode as
    /// the resource key parser, and keeps the result until the template changes.
    /// </summary>
    DataTemplate DataTemplate {
      get {
        if(template == null || (VectorLineTemplate)template == VectorLineTemplate.Default || string.IsNullOrEmpty(template.Template)) {
          return null;
        }
        return dataTemplate != null 
          ? dataTemplate : (dataTemplate = new DataTemplate(template.Template, new ResourceDictionary.ResourceKeyParser(TemplateBindingHelpers.ParseAttributeCode)));
      }
    }
    
    /// <summary>
    /// With no data template, every attribute comes back with no default, as null.
    /// </summary>
    object IGalleryDefaults.GetAttribute(AttributeCode attributeCode) {
      return DataTemplate == null ? null : DataTemplate.GetDefaultValue(attributeCode);
    }
    
    /// <summary>
    /// Returns null rather than an empty enumerator when no data template applies; otherwise it
    /// returns the template's default value keys.
    /// </summary>
    IEnumerator IGalleryDefaults.GetAttributeKeys() {
      return DataTemplate == null ? null : DataTemplate.GetDefaultValueKeys();
    }
    #endregion
    #region IGalleryType members
    /// <summary>
    /// Always one series, whatever the dimension size; Paint, in turn, reads only index 0 of
    /// stepAttributes and logicalItems.
    /// </summary>
    int IGalleryType.GetNumSeries(int dimSize) {
      return 1;
    }
    /// <summary>
    /// All three results share Stacked, NeedPen, Connected, Horz, XY, Centered and Axis. A
    /// single-segment line with one dimension drops Marker and MarkerAlternate, and eight
    /// dimensions add ClipStraight.
    /// </summary>
    GalleryProp IGalleryType.GetProperties(int dims) {
      switch(dims) {
        case 1 :    
          return singleLineSegment ? GalleryProp.NeedPen | GalleryProp.Connected | GalleryProp.Stacked | GalleryProp.Horz | GalleryProp.XY | GalleryProp.Centered | GalleryProp.Axis
            : GalleryProp.Stacked | GalleryProp.NeedPen | GalleryProp.Connected | GalleryProp.Marker | GalleryProp.MarkerAlternate | GalleryProp.Horz | GalleryProp.XY | GalleryProp.Centered | GalleryProp.Axis;
        case 8 :
          return GalleryProp.Stacked | GalleryProp.NeedPen | GalleryProp.Connected | GalleryProp.Marker | GalleryProp.MarkerAlternate | GalleryProp.Horz | GalleryProp.XY | GalleryProp.Centered | GalleryProp.Axis | GalleryProp.ClipStraight;
        default:
          return GalleryProp.Stacked | GalleryProp.NeedPen | GalleryProp.Connected | GalleryProp.Marker | GalleryProp.MarkerAlternate | GalleryProp.Horz | GalleryProp.XY | GalleryProp.Centered | GalleryProp.Axis;
      }
    }
    /// <summary>
    /// DesignString stores the argument, or null if it is not a string, and returns null. Highlight
    /// returns the shared PointAttributes, whose effects add 1 to the line width and 1 to the
    /// marker size. Every other attribute, NumSeriesPaint included, yields null.
    /// </summary>
    object IGalleryType.GetAttr(int seriesIdentifier, GalleryAttribute attrType, object arg, PaintMarkBase paintmarkBase) {
      switch(attrType) {
        case GalleryAttribute.DesignString :
          designString = arg as string;
          return null;
        case GalleryAttribute.Highlight :
          if(pointAttrib == null) {
            pointAttrib = new PointAttributes();
            pointAttrib.Effects.Add(new IncrementNumericEffect("Line.Width", 1));
            pointAttrib.Effects.Add(new IncrementNumericEffect("MarkerSize", 1));
          }
          return pointAttrib;
        case GalleryAttribute.NumSeriesPaint :
          return null;
      }
      return null;
    }
    
    void IGalleryType.Paint(PaintMarkBase paintmarkBase,AttributesBase[] stepAttributes, LogicalItem[][] logicalItems) {
      // A non-empty template string hands the parsed template to the first step's attributes. A
      // default template makes the getter return null, so m_template becomes null and drawing
      // falls back to the border pen. With no template string, m_template keeps its earlier value.
      if(Template != null && !string.IsNullOrEmpty(template.Template)) {
        stepAttributes[0].m_template=this.DataTemplate;
      }
      // The single-segment path uses neither compression nor a break test; it draws one segment
      // from all logical items.
      if(singleLineSegment) {
        if(paintmarkBase.IsFlag(AttributesFlags.Show3D))  {
          PaintLine3D(paintmarkBase, stepAttributes[0], logicalItems[0]);
        } else {
          PaintLine2D(paintmarkBase, stepAttributes[0], logicalItems[0]);
        }
        return;
      }
      SegmentPainterDelegate painter;
      // Compression is consulted only by the 2D painters; 3D always draws planes.
      bool compress = paintmarkBase.ShouldCompressEqualXPixels();
      // Example: a Step gallery without Show3D but with compression gets PaintCompressedStepLine,
      // while a plain 2D gallery without compression gets CollectPoints, one polyline per segment.
      if(stepAttributes[0].gallery == Gallery.Step ) {
        if(paintmarkBase.IsFlag(AttributesFlags.Show3D))  {
          painter=new SegmentPainterDelegate(PaintStep);
        } else if(compress) {
          painter=new SegmentPainterDelegate(PaintCompressedStepLine);
        } else {
          painter=new SegmentPainterDelegate(PaintStepLine);
        }
      } else if(paintmarkBase.IsFlag(AttributesFlags.Show3D))  {
        painter=new SegmentPainterDelegate(PaintSegmentPlanes);
      } else if(compress) {
        painter=new SegmentPainterDelegate(PaintCompressedLine);
      } else {
        painter=new SegmentPainterDelegate(CollectPoints);
      }
      // The chosen painter is called by EnumerateSegments with the break test selected in
      // PaintSegment.
      PaintSegment(paintmarkBase, logicalItems[0] , stepAttributes[0], painter);
    }
    #endregion

    #region IPropertyManagerContainer members
    /// <summary>
    /// Builds a fresh collection on each call, holding one container: the template at index 0 under
    /// this manager.
    /// </summary>
    PropertyManager.ContainerCollection GetContainers() {
      var containers = new PropertyManager.ContainerCollection(1);
      containers.Add((IPropertyManagerContainer)template, 0);
      return containers;
    }
    /// <summary>
    /// Writes this manager's state first, then the template's at level + 1. RestorePropertyManagers
    /// reads in the same order, so the two must change together. nested and dirty start false and
    /// are changed only by the container pass.
    /// </summary>
    void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter writer, int level, int index, bool force, out bool nested, out bool dirty) {
      propertyManager.SaveState(writer, level, index);
      nested = dirty = false;
      GetContainers().ResolveNestedProperties(ref propertyManager, writer, level + 1, 0, force, ref nested, ref dirty);
    }
    void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader reader, int level, int index, bool force) {
      propertyManager.RestoreFromState(reader, level, index);
      GetContainers().RestorePropertyManagers(ref propertyManager, reader, level + 1, 0, force);
    }
    /// <summary>
    /// Both dirty calls pass this manager by reference into the container pass, alongside the
    /// template.
    /// </summary>
    void IPropertyManagerContainer.ResetDirty() {
      GetContainers().ResetDirty(ref propertyManager);
    }
    void IPropertyManagerContainer.MakeSetDirty() {
      GetContainers().MakeSetDirty(ref propertyManager);
    }
    #endregion

    #region IPersistable members
    /// <summary>
    /// The manager's own data goes first, then Template, but only when index 0 should be serialized
    /// for this writer.
    /// </summary>
    void IPersistable.Save(IPersistWriter writer) {
      propertyManager.Save(writer);
      if(propertyManager.ShouldSerialize(writer, 0)) {
        writer.WriteObject("Template", template, typeof(VectorLineValue));
      }
    }
    void IPersistable.Load(IPersistReader reader) {
      propertyManager.Load(reader);
      // When bit 0 of the reader style is clear, a Template absent from the stream is reset to
      // VectorLineTemplate.Default. When it is set, an absent value leaves the current template in
      // place.
      bool resetMissing = ((int)((IPersistBase)reader).Style & 1) == 0;
      bool found = false;
      if(propertyManager.ShouldSerialize(reader, 0)) {
        var value = (VectorLineValue)reader.ReadObject("Template", template, typeof(VectorLineValue), out found);
        if(found) {
          // The value is stored through the manager, and the cached parse is dropped so the next
          // DataTemplate read uses the loaded string.
          template = propertyManager.Set(value, 0);
          dataTemplate = null;
        }
      }
      // found stays false when ShouldSerialize skips the read, so such a load also resets the
      // template when resetMissing holds.
      if(resetMissing && !found) {
        template = propertyManager.Reset(0, (VectorLineValue)VectorLineTemplate.Default);
        dataTemplate = null;
      }
    }
    #endregion
    #region constructors
    /// <summary>
    /// Leaves singleLineSegment false, which selects the segmented painters.
    /// </summary>
    public Line() {
      template = null;
    }
    public Line(bool singleLineSegment) {
      this.singleLineSegment = singleLineSegment;
      template = null;
    }
    #endregion
    #region Properties
    [
    DefaultValue(VectorLineTemplate.Default),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
    ]
    public VectorLineValue Template {
      get {
        return template;
      }
      // Every assignment goes through the manager at index 0 and discards the cached parse, even
      // when the same value is set again.
      set{
          template = propertyManager.Set(value, 0);
          dataTemplate = null;
        }
    }
    #endregion

    public override string ToString() {
      return designString != null ? designString : "Line";
    }

    #region internal members

    #region single segment painters
    /// <summary>
    /// Joins the items with the smallest and largest yValuePixel on a horizontal chart, or
    /// xValuePixel otherwise. left starts at item 0 and right at item Length-2, and only the items
    /// between them are scanned, so the last item is never used. Example: xValuePixel 10, 40, 5,
    /// 30, 99 gives last 3 and right 30; at i=1, 40 becomes right, and at i=2, 5 becomes left, so
    /// the line runs from 5 to 40. With two items, last is 0 and both ends are item 0.
    /// </summary>
    static void PaintLine2D(PaintMarkBase paintmarkBase, AttributesBase attr, LogicalItem[] logicalItems) {
      int last=logicalItems.Length-2, i=1;
      LogicalItem left=logicalItems[0], right=logicalItems[last];
      while(i<last) {
        LogicalItem item=logicalItems[i++];
        if(paintmarkBase.m_scaleInfo.m_horizontalChart) {
          if(item.yValuePixel < left.yValuePixel) {
            left=item;
          } else if(item.yValuePixel > right.yValuePixel) {
            right=item;
          }
        } else {
          if(item.xValuePixel < left.xValuePixel) {
            left=item;
          } else if(item.xValuePixel > right.xValuePixel) {
            right=item;
          }
        }
      }
      Point[] pts;
      // Horizontal charts swap the coordinates, so yValuePixel becomes screen X.
      if(paintmarkBase.m_scaleInfo.m_horizontalChart)  {
        pts=new Point[] {
          new Point(left.yValuePixel, left.xValuePixel), 
          new Point(right.yValuePixel, right.xValuePixel)
        };
      } else  {
        pts=new Point[] {
          new Point(left.xValuePixel, left.yValuePixel),
          new Point(right.xValuePixel, right.yValuePixel)
        };
      }
      // Measuring skips the template and draws the plain line.
      if(!paintmarkBase.m_measureOnly && attr.m_template != null) {
        PaintVectorLine(paintmarkBase, logicalItems, pts, attr);
        return;
      }
      paintmarkBase.m_gx.DrawLine(paintmarkBase.GetBorderPen(attr), pts[0].X, pts[0].Y, pts[1].X, pts[1].Y);
    }
    
    /// <summary>
    /// Uses the same outermost-item scan as PaintLine2D, then extrudes the joining line from zPixel
    /// to zPixel + slotDepth into a four-corner plane: left front, left back, right back, right
    /// front.
    /// </summary>
    static void PaintLine3D(PaintMarkBase paintmarkBase, AttributesBase attr, LogicalItem[] logicalItems) {
      int last=logicalItems.Length-2, i=1;
      LogicalItem left=logicalItems[0], right=logicalItems[last];
      while(i<last) {
        LogicalItem item=logicalItems[i++];
        if(paintmarkBase.m_scaleInfo.m_horizontalChart) {
          if(item.yValuePixel < left.yValuePixel) {
            left=item;
          } else if(item.yValuePixel > right.yValuePixel) {
            right=item;
          }
        } else {
          if(item.xValuePixel < left.xValuePixel) {
            left=item;
          } else if(item.xValuePixel > right.xValuePixel) {
            right=item;
          }
        }
      }
      Point3D[] pts=new Point3D[4];
      if(paintmarkBase.m_scaleInfo.m_horizontalChart)  {
        pts[0]=new Point3D(left.yValuePixel, left.xValuePixel, left.zPixel);
        pts[1]=new Point3D(left.yValuePixel, left.xValuePixel, left.zPixel+left.slotDepth);
        pts[2]=new Point3D(right.yValuePixel, right.xValuePixel, right.zPixel+right.slotDepth);
        pts[3]=new Point3D(right.yValuePixel, right.xValuePixel, right.zPixel);
      }  else  {
        pts[0]=new Point3D(left.xValuePixel, left.yValuePixel, left.zPixel);
        pts[1]=new Point3D(left.xValuePixel, left.yValuePixel, left.zPixel+left.slotDepth);
        pts[2]=new Point3D(right.xValuePixel, right.yValuePixel, right.zPixel+right.slotDepth);
        pts[3]=new Point3D(right.xValuePixel, right.yValuePixel, right.zPixel);
      }
      Brush fill=paintmarkBase.GetFillBrush(attr);
      Pen border=paintmarkBase.GetBorderPen(attr);
      // ExtraClass tags the drawn plane and is cleared afterwards, so later drawing is not tagged.
      paintmarkBase.m_gx.ExtraClass="Plane";
      paintmarkBase.m_engine3D.SelectColor(paintmarkBase.m_gx, fill, attr.color, attr.borderEffect);
      paintmarkBase.m_engine3D.Plane(paintmarkBase.m_gx, pts, 4, true, fill, border);
      paintmarkBase.m_gx.ExtraClass = string.Empty;
    }
    
    /// <summary>
    /// Adapter matching SegmentBreakTestDelegate that tests clipping against the Y values.
    /// </summary>
    static bool EquivalentTest(PaintMarkBase paintmarkBase, AttributesBase attr, AttributesBase attrNext, LogicalItem[] logicalItems, int start, int end) {
      return IsSegmentClippedBy(paintmarkBase, attr, attrNext, logicalItems, start, end, ClippingMember.YValues);
    }

    /// <summary>
    /// Returns true for a segment break reported by ChartPainter. Returns false when both ends are
    /// clipped, or when end is the last item so no end + 1 exists. Otherwise it is true only when
    /// EquivalentLine gives different results at end and end + 1; YFromValues sets bothVertical for
    /// those two calls.
    /// </summary>
    static internal bool IsSegmentClippedBy(PaintMarkBase paintmarkBase, AttributesBase attr, AttributesBase attrNext, LogicalItem[] logicalItems, int start, int end, ClippingMember clippingMember) {
      if(ChartPainter.IsSegmentBreak(paintmarkBase, attr, attrNext, logicalItems, start, end)) {
        return true;
      }
      if(logicalItems[start].IsClipped(clippingMember) && logicalItems[end].IsClipped(clippingMember)) {
        return false;
      }
      if(end >= logicalItems.Length - 1) {
        return false;
      }
      bool bothVertical = clippingMember==ClippingMember.YFromValues;
      int firstConfidence = EquivalentLine(paintmarkBase.m_engine3D, logicalItems, end, bothVertical);
      int secondConfidence = EquivalentLine(paintmarkBase.m_engine3D, logicalItems, end + 1, bothVertical);
      return firstConfidence != secondConfidence;
    }
    #endregion

    #region 2D line painters
    /// <summary>
    /// Builds one point per item from start to end inclusive; for example, start 2 and end 5 give
    /// four points. Horizontal charts put yValuePixel in X.
    /// </summary>
    internal static void CollectPoints(PaintMarkBase paintmarkBase, AttributesBase attr, LogicalItem[] logicalItems, int start, int end) {
      var points = new Point[end-start+1];

      int pos=start;
      int position = 0;
      while(pos<=end) {
        if(paintmarkBase.m_scaleInfo.m_horizontalChart) {
          points[position] = new Point(logicalItems[pos].yValuePixel, logicalItems[pos].xValuePixel);
        }
        else {
          points[position] = new Point(logicalItems[pos].xValuePixel,logicalItems[pos].yValuePixel);
        }
        pos++;
        position++;
      }
      SegmentLine2Paint(paintmarkBase, logicalItems, points, attr);
    }

    /// <summary>
    /// BuildStepPoints works on X/Y pixel pairs; PaintOutline then transposes them for horizontal
    /// charts.
    /// </summary>
    static void PaintCompressedLine(PaintMarkBase paintmarkBase, AttributesBase attr, LogicalItem[] logicalItems, int start, int end) {
      var points = ChartPainter.BuildStepPoints(logicalItems, start, end, LogicalItem.GetYValuePixelDelegate);
      PaintOutline(paintmarkBase, attr, logicalItems, points.ToArray());
    }

    /// <summary>
    /// n items give n - 1 steps of two points each, plus the last item. For example, start 0 and
    /// end 2 give five points: p0, corner, p1, corner, p2. Each corner pairs the second item's
    /// first screen coordinate with the first item's second.
    /// </summary>
    static void PaintStepLine(PaintMarkBase paintmarkBase, AttributesBase attr, LogicalItem[] logicalItems, int start, int end) {
      var points = new Point[(end - start + 1)*2 - 1];
      int position = 0, pos = start;
      while(pos<end) {
        int current=pos, next=pos+1;
        if(paintmarkBase.m_scaleInfo.m_horizontalChart) {
          points[position++]=new Point(logicalItems[current].yValuePixel,logicalItems[current].xValuePixel);
          points[position++]=new Point(logicalItems[next].yValuePixel,logicalItems[current].xValuePixel);
        } else {
          // When a pair runs right to left the two items are swapped, so the pair is written from
          // the item further left and the corner keeps that item's yValuePixel.
          if(logicalItems[current].xValuePixel > logicalItems[next].xValuePixel) {
            current=pos+1;
            next=pos;
          }
          points[position++]=new Point(logicalItems[current].xValuePixel,logicalItems[current].yValuePixel);
          points[position++]=new Point(logicalItems[next].xValuePixel,logicalItems[current].yValuePixel);
        }
        pos++;
      }
      // The last item fills the one slot the loop leaves, index 2(n - 1), and closes the line.
      if(paintmarkBase.m_scaleInfo.m_horizontalChart) {
        points[position]=new Point(logicalItems[end].yValuePixel,logicalItems[end].xValuePixel);
      } else {
        points[position]=new Point(logicalItems[end].xValuePixel,logicalItems[end].yValuePixel);
      }
      SegmentLine2Paint(paintmarkBase, logicalItems, points, attr);
    }

    // The points of a compressed line are built across the X axis: a horizontal chart paints them transposed.
    static void PaintOutline(PaintMarkBase paintmarkBase, AttributesBase attr, LogicalItem[] logicalItems, Point[] outline) {
      if(paintmarkBase.m_scaleInfo.m_horizontalChart) {
        int j = 0;
        while(j<outline.Length) {
          outline[j]=new Point(outline[j].Y,outline[j].X);
          j++;
        }
      }
      SegmentLine2Paint(paintmarkBase, logicalItems, outline, attr);
    }

    /// <summary>
    /// k step points become 2k - 1 outline points, with a corner (next X, current Y) between
    /// neighbours; for example, 3 points give 5.
    /// </summary>
    static void PaintCompressedStepLine(PaintMarkBase paintmarkBase, AttributesBase attr, LogicalItem[] logicalItems, int start, int end) {
      var points = ChartPainter.BuildStepPoints(logicalItems, start, end, LogicalItem.GetYValuePixelDelegate);
      var outline = new Point[points.Count*2-1];
      int position = 0, i = 0;
      while(i<points.Count-1) {
        outline[position++]=points[i];
        outline[position++]=new Point(points[i+1].X,points[i].Y);
        i++;
      }
      outline[position]=points[points.Count-1];
      PaintOutline(paintmarkBase, attr, logicalItems, outline);
    }
    #endregion

    #region 3D plane painters
    /// <summary>
    /// Walks from start to end collecting a run of screen points; a clipped item ends the run. Each
    /// run of at least two points is drawn as a PlaneSequence from baseZ, the start item's zPixel,
    /// with the end item's slotDepth. YFromValues takes each item's yFromValuePixel in place of
    /// yValuePixel.
    /// </summary>
    internal static void PaintClippedPlanes(PaintMarkBase paintmarkBase, AttributesBase attr, LogicalItem[] logicalItems, int start, int end, ClippingMember clippingMember, bool showSurfaceContour) {
      var fill = paintmarkBase.GetFillBrush(attr);
      var border = paintmarkBase.GetBorderPen(attr);
      paintmarkBase.m_engine3D.SelectColor(paintmarkBase.m_gx, fill, attr.color, attr.borderEffect);

      bool isFromValueContext = clippingMember == ClippingMember.YFromValues;
      int baseZ = logicalItems[start].zPixel;

      var position = new Point[(end-start+1)*2];
      int positionPos = 0;
      int pos=start;
      while(pos<=end) {
        var ci=logicalItems[pos].GetClippingInfo(clippingMember);
        Point[] outline=ci.breaks;
        // Break points recorded on an item other than the first go in before its own point. For a
        // clipped item they close the run that is then drawn, and after a clipped item they open
        // the new run.
        if(pos != start && outline != null) {
          int records = 0;
          while(records<outline.Length) {
            if(paintmarkBase.m_scaleInfo.m_horizontalChart) {
              position[positionPos++]=new Point(outline[records].Y, outline[records].X);
            } else {
              position[positionPos++]=new Point(outline[records].X, outline[records].Y);
            }
            records++;
          }
        }
        if(ci.IsClipped) {
          // A run of zero or one point is discarded rather than drawn.
          if(positionPos > 1) {
            paintmarkBase.m_engine3D.PlaneSequence(paintmarkBase.m_gx, position, positionPos, baseZ, logicalItems[end].slotDepth, showSurfaceContour, fill, border);
          }
          positionPos = 0;
        } else {
          int verticalValue = logicalItems[pos].xValuePixel;
          int value = isFromValueContext ? logicalItems[pos].yFromValuePixel : logicalItems[pos].yValuePixel;
          if(paintmarkBase.m_scaleInfo.m_horizontalChart) {
            position[positionPos++]=new Point(value, verticalValue);
          } else {
            position[positionPos++]=new Point(verticalValue, value);
          }
        }
        pos++;
      }
      // Draws the run still open when the loop ends.
      if(positionPos > 1) {
        paintmarkBase.m_engine3D.PlaneSequence(paintmarkBase.m_gx, position, positionPos, baseZ, logicalItems[end].slotDepth, showSurfaceContour, fill, border);
      }
    }

    /// <summary>
    /// Each neighbouring pair becomes two planes extruded by the item's slotDepth: one from the
    /// item to a corner, then one from the corner to the next item, using the same corners as
    /// PaintStepLine. Only x and y change between the two planes; z is set once per pair.
    /// </summary>
    static void PaintStep(PaintMarkBase paintmarkBase, AttributesBase attr, LogicalItem[] logicalItems, int start, int end) {  
      var fill = paintmarkBase.GetFillBrush(attr);
      var border = paintmarkBase.GetBorderPen(attr);
      paintmarkBase.m_engine3D.SelectColor(paintmarkBase.m_gx, fill, attr.color, attr.borderEffect);
      int pos=start;
      while(pos<end) {
        LogicalItem item=logicalItems[pos], next=logicalItems[pos+1];
        var pts=new Point3D[4];
        if(paintmarkBase.m_scaleInfo.m_horizontalChart) {
          pts[0].z=pts[3].z=item.zPixel;
          pts[1].z=pts[2].z=item.zPixel+item.slotDepth;
          pts[2].x=pts[3].x=item.yValuePixel;
          pts[2].y=pts[3].y=item.xValuePixel;
          pts[0].x=pts[1].x=next.yValuePixel;
          pts[0].y=pts[1].y=item.xValuePixel;
          paintmarkBase.m_engine3D.Plane(paintmarkBase.m_gx, pts, 4, true, fill, border);
          pts[2].x=pts[3].x=next.yValuePixel;
          pts[2].y=pts[3].y=item.xValuePixel;
          pts[0].x=pts[1].x=next.yValuePixel;
          pts[0].y=pts[1].y=next.xValuePixel;
          paintmarkBase.m_engine3D.Plane(paintmarkBase.m_gx, pts, 4, true, fill, border);
        } else if(item.xValuePixel < next.xValuePixel) {
          pts[0].z=pts[3].z=item.zPixel;
          pts[1].z=pts[2].z=item.zPixel+item.slotDepth;
          pts[2].x=pts[3].x=item.xValuePixel;
          pts[2].y=pts[3].y=item.yValuePixel;
          pts[0].x=pts[1].x=next.xValuePixel;
          pts[0].y=pts[1].y=item.yValuePixel;
          paintmarkBase.m_engine3D.Plane(paintmarkBase.m_gx, pts, 4, true, fill, border);
          pts[2].x=pts[3].x=next.xValuePixel;
          pts[2].y=pts[3].y=item.yValuePixel;
          pts[0].x=pts[1].x=next.xValuePixel;
          pts[0].y=pts[1].y=next.yValuePixel;
          paintmarkBase.m_engine3D.Plane(paintmarkBase.m_gx, pts, 4, true, fill, border);
        } else {
          pts[0].z=pts[3].z=next.zPixel;
          pts[1].z=pts[2].z=next.zPixel+item.slotDepth;
          pts[2].x=pts[3].x=item.xValuePixel;
          pts[2].y=pts[3].y=next.yValuePixel;
          pts[0].x=pts[1].x=item.xValuePixel;
          pts[0].y=pts[1].y=item.yValuePixel;
          paintmarkBase.m_engine3D.Plane(paintmarkBase.m_gx, pts, 4, true, fill, border);
          pts[2].x=pts[3].x=next.xValuePixel;
          pts[2].y=pts[3].y=next.yValuePixel;
          pts[0].x=pts[1].x=item.xValuePixel;
          pts[0].y=pts[1].y=next.yValuePixel;
          paintmarkBase.m_engine3D.Plane(paintmarkBase.m_gx, pts, 4, true, fill, border);
        }
        pos++;
      }
    }

    /// <summary>
    /// The 3D painter for non-step lines uses the Y values and shows the surface contour.
    /// </summary>
    internal static void PaintSegmentPlanes(PaintMarkBase paintmarkBase, AttributesBase attr, LogicalItem[] logicalItems, int start, int end) {
      PaintClippedPlanes(paintmarkBase, attr, logicalItems, start, end, ClippingMember.YValues, true);
    }

    /// <summary>
    /// 3D lines break with EquivalentTest, 2D lines with ChartPainter.IsClippedBreak.
    /// </summary>
    static void PaintSegment(PaintMarkBase paintmarkBase, LogicalItem[] logicalItems, AttributesBase attr, SegmentPainterDelegate painterDelegate) {
      SegmentBreakTestDelegate breakTest;
      if(paintmarkBase.IsFlag(AttributesFlags.Show3D)) {
        breakTest=new SegmentBreakTestDelegate( EquivalentTest );
      } else {
        breakTest = new SegmentBreakTestDelegate(ChartPainter.IsClippedBreak);
      }
      paintmarkBase.EnumerateSegments( logicalItems, attr, painterDelegate, breakTest );
    }
    #endregion

    #region rendering
    /// <summary>
    /// ExtraClass tags the polyline or template drawing and is reset afterwards. Measuring always
    /// uses the plain polyline with the border pen.
    /// </summary>
    static void SegmentLine2Paint(PaintMarkBase paintmarkBase, LogicalItem[] logicalItems, Point[] points, AttributesBase attr) {
      paintmarkBase.m_gx.ExtraClass="SeriesBorder";
      if(paintmarkBase.m_measureOnly || attr.m_template == null) {
        paintmarkBase.m_gx.DrawPolyLine(paintmarkBase.GetBorderPen(attr), points);
      } else {
        PaintVectorLine(paintmarkBase, logicalItems, points, attr);
      }
      paintmarkBase.m_gx.ExtraClass=string.Empty;
    }

    /// <summary>
    /// Bindings named "Points" or "P" receive the screen points. Every other binding is filled by
    /// BindAttribute from the attributes and the first logical item. The template is then painted
    /// with RectangleF.Empty as the scale.
    /// </summary>
    static void PaintVectorLine(PaintMarkBase paintmarkBase, LogicalItem[] logicalItems, Point[] points, AttributesBase attr) {
      var dataTemplate = attr.m_template;
      foreach(Binding binding in dataTemplate.Bindings) {
        string propertyName=binding.Name;
        if(propertyName == "Points" || propertyName == "P") {
          binding.Value=points;
        } else {
          TemplateBindingHelpers.BindAttribute(dataTemplate, binding, paintmarkBase, attr, logicalItems[0]);
        }
      }
      PaintTemplate(paintmarkBase, dataTemplate, RectangleF.Empty);
    }

    internal static void PaintTemplate(PaintMarkBase paintmarkBase, DataTemplate dataTemplate, RectangleF scale) {
      // A dimmed highlight state paints the template at quarter opacity; any other state paints it
      // at full opacity.
      float alpha = paintmarkBase.m_highlightState == HighlightState.Dimmed ? 0.25f : 1.0f;
      dataTemplate.Paint(paintmarkBase.m_gx, scale, alpha, (DataTemplatePaintFlags)2);
    }
    #endregion
    #endregion
  }
}
