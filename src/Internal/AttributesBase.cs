/*
 * Holds the drawing attributes the chart uses (colors, border and line settings, markers, point
 * labels, gallery type, axes) in public fields, and gives keyed access to them through an
 * AttributeCode. GetAttribute, SetAttribute and ResetAttribute each switch over the same codes to
 * read, write or restore one field. Reset restores a batch of defaults and runs from the
 * constructor. Several on/off settings share one flags field, and two of them are stored inverted,
 * so the visibility codes translate between "visible" and a hide bit. Clone makes a shallow copy
 * that drops source and multiMask, and AttributeCodeToMultiFlag maps each code to a MultiFlag
 * through a positional table.
 */
using SysaVo.WinForms;
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

namespace DravoTec.WinForms.Internal{
    /// <summary>
    /// Every field is public, so code can read and write them directly; the code-based accessors
    /// add only casting, flag translation and per-code defaults on top of the same storage.
    /// </summary>
    public sealed class AttributesBase
    {
        /// <summary>
        /// Runs Reset so a new instance starts with the defaults Reset writes; fields that Reset
        /// does not assign keep their language defaults.
        /// </summary>
        public AttributesBase()
        {
            this.Reset();
        }

        /// <summary>
        /// Restores the main defaults in place. Fields it does not assign keep whatever value they
        /// held: image, link, effects, the axes, sliceSeparation, line caps and dash styles, border
        /// color and markerFont. ResetAttribute restores those one code at a time.
        /// </summary>
        public void Reset()
        {
            // These widths match what ResetAttribute restores per code: 3 for Line_Width and 1 for
            // Border_Width.
            this.line.width = 3;
            this.border.width = 1;
            // Clearing every bit turns HideSeries and NoBorders off, so GetAttribute then reports
            // both Visible and Border_Visible as true.
            this.flags = AttributesFlags.None;
            this.volume = 75;

            // Replacing the whole point-label block first zeroes every label setting (visible
            // false, font and format null, colors Color.Empty, angle 0, offset Point.Empty). The
            // three non-zero defaults below are applied afterwards; writing them before this line
            // would have them wiped out.
            this.pointLabels = default(PointLabelAttributesBase);
            this.pointLabels.alignment = StringAlignment.Center;
            this.pointLabels.lineAlignment = StringAlignment.Far;
            this.pointLabels.borderWidth = 1;

            this.fillMode = FillMode.Solid;
            // Both colors get Color.Empty, the same value ResetAttribute writes for the Color and
            // AlternateColor codes.
            this.color = this.alternateColor = Color.Empty;

            // Uses the DefaultGallery constant (Gallery.Lines), so Reset and
            // ResetAttribute(Gallery) agree.
            this.gallery = DefaultGallery;
            this.stacked = Stacked.No;

            this.markerStep = 1;
            // This is the same value as MarkerShapeDefault, which ResetAttribute uses for the
            // MarkerShape code.
            this.markerShape = MarkerShape.Circle;
            this.markerWidth = 2;
            this.markerSize = 2;
            this.markerStyle = MarkerStyle.Hollow;

            this.borderEffect =  AttributesBase.BorderEffectDefault;


            this.text = null;

            this.barShape = BarShape.Rectangle;
            // -1 lies outside HatchStyle's named values. ResetAttribute(Pattern) writes this same
            // value, so any test for the default pattern has to compare against (HatchStyle)(-1).
            this.pattern = (HatchStyle)(-1);
            this.markerTemplate = null;        
        }

        /// <summary>
        /// MemberwiseClone copies field by field. Reference-typed fields such as image, markerFont,
        /// text, effects, the three attribute objects, galleryType and the axes therefore point to
        /// the same objects as the original, and a change inside one of those objects shows in both
        /// instances.
        /// </summary>
        public AttributesBase Clone()
        {
            AttributesBase at = (AttributesBase)MemberwiseClone();

            // The copy starts with no source and an empty mask; every other field matches the
            // original at the moment of cloning.
            at.source = null;
            at.multiMask = 0;

            return at;
        }

        /// <summary>
        /// Returns true when any bit of flag is set. For example, a combined mask such as
        /// HideSeries | NoBorders yields true even if only NoBorders is on.
        /// </summary>
        public bool IsFlag(AttributesFlags flag)
        {
            if ((this.flags & flag) != 0)
                return true;
            return false;
        }

        /// <summary>
        /// SetFlag(NoBorders, true) ORs the bit in, and SetFlag(NoBorders, false) ANDs with its
        /// complement; other bits stay untouched, and repeating a call with the same value changes
        /// nothing.
        /// </summary>
        public void SetFlag(AttributesFlags flag, bool set)
        {
            if (set) this.flags |= flag;
            else this.flags &= ~flag;
        }

        /// <summary>
        /// Asks the galleryType object how many series the current gallery needs, passing gallery
        /// as its integer value. Nothing in this class assigns galleryType, so it must be set
        /// before calling, or a NullReferenceException follows.
        /// </summary>
        public int GetReqSeries()
        {
            return this.galleryType.GetNumSeries((int)this.gallery);
        }

        /// <summary>
        /// Returns the field for the code boxed as object, so callers must unbox to the exact
        /// stored type: short for widths, volume, slice separation, angle, marker size and step;
        /// int for marker width. Codes without a case throw ArgumentException, with message text
        /// from Chart.GetStringResource.
        /// </summary>
        public object GetAttribute(AttributeCode attributeCode)
        {
            switch (attributeCode){
                case AttributeCode.Picture:
                    return this.image;
                case AttributeCode.Pattern:
                    return this.pattern;

                // Visibility is stored as a hide bit, so the result is negated: with HideSeries
                // set, Visible reads false.
                case AttributeCode.Visible:
                    return !this.IsFlag(AttributesFlags.HideSeries);
                // Same inversion as Visible, this time using the NoBorders bit.
                case AttributeCode.Border_Visible:
                        return !this.IsFlag(AttributesFlags.NoBorders);

                case AttributeCode.Border_Width:
                    return this.border.width;
                case AttributeCode.Border_UseForLines:
                    return this.IsFlag(AttributesFlags.UseBorderForLines);

                case AttributeCode.Border_BetweenSegments:
                        return this.IsFlag(AttributesFlags.InternalBorder);

                case AttributeCode.Effects:
                        return this.effects;

                case AttributeCode.AlternateColor:
                    return this.alternateColor;               

                case AttributeCode.Line_Style:
                    return this.line.dashStyle;
                case AttributeCode.Line_Width:
                    return this.line.width;
                case AttributeCode.Border_Color:
                    return this.border.color;

                // Always reads as a boxed int 0 and ignores the multiMask field; SetAttribute
                // accepts this code but stores nothing.
                case AttributeCode.DelayedMultiMask:
                    return (int)0;

                case AttributeCode.Text:
                    return this.text;

                case AttributeCode.Color:
                    return this.color;

                case AttributeCode.Link:
                    return this.link;

                case AttributeCode.SeparateSlice:
                    return this.sliceSeparation;
                case AttributeCode.PointLabels_LineAlignment:
                    return this.pointLabels.lineAlignment;
                case AttributeCode.Line_StartCap:
                    return this.line.startCap;
                case AttributeCode.Line_EndCap:
                    return this.line.endCap;

                case AttributeCode.MarkerFont:
                    return this.markerFont;
                case AttributeCode.PointLabels_Alignment:
                    return this.pointLabels.alignment;
                case AttributeCode.Border_Style:
                    return this.border.dashStyle;

                case AttributeCode.PointLabels_Angle:
                        return this.pointLabels.angle;

                case AttributeCode.Gallery:
                    return this.gallery;

                case AttributeCode.BarShape:
                    return this.barShape;

                case AttributeCode.AxisX:
                    return this.axisX;

                case AttributeCode.Border_Effect:
                    return this.borderEffect;

                case AttributeCode.MarkerStep:
                    return this.markerStep;

                case AttributeCode.BorderAttributes:
                        return this.borderAttributes;

                case AttributeCode.MarkerStyle:
                    return this.markerStyle;
                case AttributeCode.MarkerShape:
                    return this.markerShape;

                case AttributeCode.LineAttributes:
                        return this.lineAtributes;
                case AttributeCode.FillMode:
                        return this.fillMode;
                case AttributeCode.Volume:
                    return this.volume;

                case AttributeCode.PointLabels_Format:
                    return this.pointLabels.format;

                case AttributeCode.MarkerSize:
                    return this.markerSize;
                case AttributeCode.Stacked:
                    return this.stacked;

                case AttributeCode.PointLabels_BackColor:
                        return this.pointLabels.backColor;

                case AttributeCode.AxisY:
                    return this.axisY;

                case AttributeCode.PointLabels_RichText:
                        return this.pointLabels.richText;

                // Tag has no storage here: it always reads null, and SetAttribute discards
                // whatever is passed.
                case AttributeCode.Tag:
                    return null;

                case AttributeCode.PointLabels_Font:
                        return this.pointLabels.font;

                case AttributeCode.MarkerTemplate:
                        return this.markerTemplate;
                case AttributeCode.MarkerWidth:
                        return this.markerWidth;

                case AttributeCode.PointLabels_Visible:
                        return this.pointLabels.visible;

                case AttributeCode.PointLabels_BorderWidth:
                        return this.pointLabels.borderWidth;

                case AttributeCode.PointLabels_BorderColor:
                        return this.pointLabels.borderColor;

                case AttributeCode.PointLabels_TextColor:
                        return this.pointLabels.textColor;

                case AttributeCode.PointLabelAttributes:
                        return this.pointLabelAtributes;

                case AttributeCode.PointLabels_Offset:
                        return this.pointLabels.offset;
                default:
                    // Reached for any AttributeCode value without a case above, including values
                    // outside the enum's named members.
                    throw new ArgumentException(Chart.GetStringResource("ErrAttrCode"));
                }
        }

        /// <summary>
        /// Unboxes thisValue with direct casts, so the boxed type must match exactly. For example,
        /// passing a boxed int 2 for Border_Width throws InvalidCastException because the field is
        /// short; pass (short)2 instead. A null value throws for value-typed fields, while
        /// reference-typed ones (image, text, fonts, template, format) accept null. Codes not
        /// listed throw ArgumentException.
        /// </summary>
        public void SetAttribute(AttributeCode attributeCode,  object thisValue)
        {
            switch (attributeCode){
                case AttributeCode.Picture:
                    this.image = (Image)thisValue;
                    break;
                case AttributeCode.Pattern:
                    // Pattern is the only case converted with Convert.ToInt32. Any convertible
                    // numeric box, or the enum itself, is therefore accepted, -1 restores the
                    // default, and a null value becomes 0.
                    this.pattern = (HatchStyle)Convert.ToInt32(thisValue);
                        break;
                case AttributeCode.Visible:
                    // The caller's visible value is negated into HideSeries: setting Visible to
                    // false sets the bit, and setting it to true clears it.
                    this.SetFlag(AttributesFlags.HideSeries, !(bool)thisValue);
                    break;
                case AttributeCode.Border_Visible:
                    this.SetFlag(AttributesFlags.NoBorders, !(bool)thisValue);
                    break;

                case AttributeCode.Border_Width:
                    this.border.width = (short)thisValue;
                    break;
                case AttributeCode.Border_UseForLines:
                    this.SetFlag(AttributesFlags.UseBorderForLines, (bool)thisValue);
                    break;

                case AttributeCode.Border_BetweenSegments:
                    this.SetFlag(AttributesFlags.InternalBorder, (bool)thisValue);
                    break;
                case AttributeCode.MarkerTemplate:
                    this.markerTemplate = (string)thisValue;
                    break;

                case AttributeCode.AlternateColor:
                    this.alternateColor = (Color)thisValue;
                    break;
            
                case AttributeCode.Line_Style:
                    this.line.dashStyle = (DashStyle)thisValue;
                    break;
                case AttributeCode.Volume:
                    this.volume = (short)thisValue;
                    break;
                case AttributeCode.Border_Style:
                    this.border.dashStyle = (DashStyle)thisValue;
                    break;
                case AttributeCode.BorderAttributes:
                    // The three attribute objects and effects are stored as given, with no type
                    // check, and GetAttribute hands back the same reference.
                    this.borderAttributes = thisValue;
                    break;                

                case AttributeCode.Text:
                    this.text = (string)thisValue;
                    break;

                case AttributeCode.Color:
                    this.color = (Color)thisValue;
                    break;

                case AttributeCode.Border_Effect:
                    this.borderEffect = (BorderEffect)thisValue;
                    break;

                case AttributeCode.SeparateSlice:
                    this.sliceSeparation = (short)thisValue;
                    break;
                case AttributeCode.PointLabels_LineAlignment:
                    this.pointLabels.lineAlignment = (StringAlignment)thisValue;
                        break;
                case AttributeCode.Line_StartCap:
                    this.line.startCap = (System.Drawing.Drawing2D.LineCap)thisValue;
                    break;
                case AttributeCode.Line_EndCap:
                    this.line.endCap = (System.Drawing.Drawing2D.LineCap)thisValue;
                    break;

                case AttributeCode.PointLabels_Format:
                    this.pointLabels.format = (string)thisValue;
                        break;
                case AttributeCode.PointLabels_Alignment:
                    this.pointLabels.alignment = (StringAlignment)thisValue;
                    break;
                case AttributeCode.Border_Color:
                    this.border.color = (Color)thisValue;
                    break;

                case AttributeCode.PointLabels_Angle:
                    this.pointLabels.angle = (short)thisValue;
                    break;

                case AttributeCode.Gallery:
                    this.gallery = (Gallery)thisValue;
                    break;

                case AttributeCode.BarShape:
                    this.barShape = (BarShape)thisValue;
                    break;

                case AttributeCode.AxisX:
                    this.axisX = (AxisX)thisValue;
                    break;

                case AttributeCode.Link:
                    this.link = (Link)thisValue;
                    break;

                case AttributeCode.MarkerStep:
                    this.markerStep = (short)thisValue;
                    break;

                case AttributeCode.LineAttributes:
                    this.lineAtributes = thisValue;
                        break;
                case AttributeCode.MarkerWidth:
                    // MarkerWidth is the one marker size held as int rather than short, so it
                    // needs a boxed int.
                    this.markerWidth = (int)thisValue;
                        break;

                case AttributeCode.MarkerShape:
                    this.markerShape = (MarkerShape)thisValue;
                    break;
                case AttributeCode.Effects:
                    this.effects = thisValue;
                    break;
                case AttributeCode.FillMode:
                    this.fillMode = (FillMode)thisValue;
                    break;

                case AttributeCode.Line_Width:
                    this.line.width = (short)thisValue;
                    break;

                case AttributeCode.MarkerFont:
                    this.markerFont = (Font)thisValue;
                       break;

                case AttributeCode.MarkerSize:
                    this.markerSize = (short)thisValue;
                        break;
                case AttributeCode.Stacked:
                    this.stacked = (Stacked)thisValue;
                        break;                

                case AttributeCode.PointLabels_BorderWidth:
                    this.pointLabels.borderWidth = (short)thisValue;
                        break;

                case AttributeCode.AxisY:
                    this.axisY = (AxisY)thisValue;
                        break;

                case AttributeCode.PointLabels_RichText:
                    this.pointLabels.richText = (bool)thisValue;
                        break;

                case AttributeCode.PointLabels_Font:
                    this.pointLabels.font = (Font)thisValue;
                        break;               

                case AttributeCode.PointLabels_TextColor:
                    this.pointLabels.textColor = (Color)thisValue;
                    break;

                case AttributeCode.MarkerStyle:
                    this.markerStyle = (MarkerStyle)thisValue;
                        break;

                case AttributeCode.PointLabels_Visible:
                    this.pointLabels.visible = (bool)thisValue;
                        break;               

                case AttributeCode.PointLabels_BackColor:
                    this.pointLabels.backColor = (Color)thisValue;
                        break;
                case AttributeCode.PointLabels_BorderColor:
                    this.pointLabels.borderColor = (Color)thisValue;
                        break;

                case AttributeCode.PointLabels_Offset:
                    this.pointLabels.offset = (Point)thisValue;
                        break;
                // DelayedMultiMask and Tag are accepted and discarded: they never throw, but they
                // have no effect.
                case AttributeCode.DelayedMultiMask:
                        break;
                case AttributeCode.Tag:
                        break;

                case AttributeCode.PointLabelAttributes:
                    this.pointLabelAtributes = thisValue;
                        break;

                default:
                    throw new ArgumentException(Chart.GetStringResource("ErrAttrCode"));
                }
        }

        // this function is able to reset one attribute to its default value
        public void ResetAttribute(AttributeCode attributeCode)
        {
            // Where Reset sets a field, the case here writes the same default. For fields that
            // Reset leaves alone, it supplies its own defaults: sliceSeparation 0, image null, a
            // new Link, line caps Flat, dash styles Solid, and a Wingdings 8-point marker font.
            switch (attributeCode){
                case AttributeCode.SeparateSlice:
                    this.sliceSeparation = (short)0;
                    break;

                case AttributeCode.Volume:
                    this.volume = 75;
                        break;

                case AttributeCode.Picture:
                    this.image = null;
                    break;

                case AttributeCode.Link:
                    // A fresh Link instance replaces the old one rather than null, so the field is
                    // non-null after this reset.
                    this.link = new Link();
                    break;

                case AttributeCode.MarkerTemplate:
                    this.markerTemplate = null;
                        break;

                case AttributeCode.PointLabels_Offset:
                    this.pointLabels.offset = Point.Empty;
                        break;
                case AttributeCode.PointLabels_Angle:
                    this.pointLabels.angle = 0;
                        break;
                case AttributeCode.PointLabels_Alignment:
                    this.pointLabels.alignment = StringAlignment.Center;
                        break;
                case AttributeCode.PointLabels_LineAlignment:
                    this.pointLabels.lineAlignment = StringAlignment.Far;
                        break;
                case AttributeCode.PointLabels_BackColor:
                    this.pointLabels.backColor = Color.Empty;
                        break;

                case AttributeCode.PointLabels_BorderWidth:
                    this.pointLabels.borderWidth = 1;
                        break;
                case AttributeCode.PointLabels_BorderColor:
                    this.pointLabels.borderColor = Color.Empty;
                        break;
                case AttributeCode.PointLabels_RichText:
                    this.pointLabels.richText = false;
                        break;
                case AttributeCode.PointLabels_Format: 
                    this.pointLabels.format = null;
                        break;
                case AttributeCode.PointLabels_Visible:
                    this.pointLabels.visible = false;
                        break;
                case AttributeCode.PointLabels_TextColor:
                    this.pointLabels.textColor = Color.Empty;
                    break;
                case AttributeCode.PointLabels_Font:
                    this.pointLabels.font = null;
                        break;

                case AttributeCode.Visible:
                    // Clearing HideSeries makes Visible read true again; Border_Visible below does
                    // the same with NoBorders.
                    this.SetFlag(AttributesFlags.HideSeries, false);
                        break;

                case AttributeCode.Border_Visible:
                    this.SetFlag(AttributesFlags.NoBorders, false);
                        break;

                case AttributeCode.Color:
                    this.color = Color.Empty;
                        break;
                case AttributeCode.AlternateColor:
                    this.alternateColor = Color.Empty;
                        break;

                case AttributeCode.Line_StartCap:
                    this.line.startCap = System.Drawing.Drawing2D.LineCap.Flat;
                        break;
                case AttributeCode.Line_EndCap:
                    this.line.endCap = System.Drawing.Drawing2D.LineCap.Flat;
                        break;
                case AttributeCode.Line_Width:
                    this.line.width = (short)3;
                        break;
                case AttributeCode.Line_Style:
                    this.line.dashStyle = DashStyle.Solid;
                        break;

                case AttributeCode.Border_Width:
                    this.border.width = (short)1;
                        break;
                case AttributeCode.Border_Color:
                    this.border.color = Color.Empty;
                        break;
                case AttributeCode.Border_Style:
                    this.border.dashStyle = DashStyle.Solid;
                        break;
                case AttributeCode.Border_UseForLines:
                    this.SetFlag(AttributesFlags.UseBorderForLines, false);
                        break;
                case AttributeCode.Border_Effect:
                    this.borderEffect = AttributesBase.BorderEffectDefault;
                        break;
                case AttributeCode.Border_BetweenSegments:
                    this.SetFlag(AttributesFlags.InternalBorder, false);
                        break;

                case AttributeCode.FillMode:
                    this.fillMode = FillMode.Solid;
                        break;
                // These codes fall through to the single break at Effects and change no field, so
                // their values survive a per-code reset.
                case AttributeCode.AxisY:
                case AttributeCode.AxisX:
                case AttributeCode.Tag:
                case AttributeCode.DelayedMultiMask:
                case AttributeCode.PointLabelAttributes:
                case AttributeCode.BorderAttributes:
                case AttributeCode.LineAttributes:

                case AttributeCode.Effects:
                    break;

                case AttributeCode.MarkerWidth:
                    this.markerWidth = (int)2;
                        break;
                case AttributeCode.MarkerSize:
                    this.markerSize = (short)2;
                        break;
                case AttributeCode.MarkerFont:
                    // Each call creates a new Font, so repeated resets of this code leave distinct
                    // Font instances in markerFont.
                    this.markerFont = new Font("Wingdings", 8.0f);
                        break;
                case AttributeCode.MarkerStyle:
                    this.markerStyle = MarkerStyle.Hollow;
                        break;
                case AttributeCode.MarkerShape:
                    // Goes through the constant, which equals the literal Circle that Reset
                    // writes.
                    this.markerShape = AttributesBase.MarkerShapeDefault;
                        break;
                case AttributeCode.MarkerStep:
                    this.markerStep = (short)1;
                        break;

                case AttributeCode.Text:
                    this.text = null;
                        break;

                case AttributeCode.Gallery:
                    this.gallery = DefaultGallery;
                        break;

                case AttributeCode.BarShape:
                    this.barShape = BarShape.Rectangle;
                        break;

                case AttributeCode.Pattern:
                    // The same -1 value that Reset writes, outside HatchStyle's named members.
                    this.pattern = (HatchStyle) (-1);
                        break;
                case AttributeCode.Stacked:
                    this.stacked = Stacked.No;
                        break;

                default:
                    throw new ArgumentException(Chart.GetStringResource("ErrAttrCode"));
                }
        }

        /// <summary>
        /// Indexes the static table by the code's numeric value, so the mapping holds only while
        /// the table order matches AttributeCode's numbering. A code whose value lies past the 51
        /// entries throws IndexOutOfRangeException, and entries written as 0 map to no flag.
        /// </summary>
        public static MultiFlag AttributeCodeToMultiFlag(AttributeCode attribute)
        {
            return AttributesBase.multiFlags[(int) attribute];
        }
        
        /// <summary>
        /// Bit set read through IsFlag and written through SetFlag. HideSeries and NoBorders hold
        /// the negative sense of the Visible and Border_Visible codes.
        /// </summary>
        public AttributesFlags flags;
        public System.Drawing.Image image;
        public System.Drawing.Color color, alternateColor;
        /// <summary>
        /// SetAttribute fills this through Convert.ToInt32, so it may hold values outside the named
        /// HatchStyle members, including the -1 default.
        /// </summary>
        public System.Drawing.Drawing2D.HatchStyle pattern;
        public FillMode fillMode;
        public SysaVo.WinForms.Link link;
        public LineInfo border, line;
        public BorderEffect borderEffect;
        /// <summary>
        /// Opaque object passed through unchanged by SetAttribute and GetAttribute; ResetAttribute
        /// leaves it as it is.
        /// </summary>
        public object effects;
        public object borderAttributes, lineAtributes, pointLabelAtributes;

        public BarShape barShape;
        /// <summary>
        /// Defaults to 75 in both Reset and ResetAttribute(Volume).
        /// </summary>
        public short volume;
        public short sliceSeparation;

        public PointLabelAttributesBase pointLabels;

        public AxisX axisX;
        public AxisY axisY;
        public AxisScale scaleY;

        public string text;
        public Stacked stacked;
        public string markerTemplate;
        public MarkerStyle markerStyle;
        public MarkerShape markerShape;
        public short markerSize;
        public int markerWidth;
        public short markerStep;
        public Gallery gallery;
        public System.Drawing.Font markerFont;
        public int seriesIndex, pointIndex;
        /// <summary>
        /// Cleared by Clone, so copies never carry the original's source.
        /// </summary>
        public object source;
        public System.Drawing.Rectangle bounds;
        /// <summary>
        /// Cleared to 0 by Clone. GetAttribute does not read it and reports 0 for DelayedMultiMask
        /// regardless of its value.
        /// </summary>
        public MultiFlag multiMask;
        /// <summary>
        /// Used by GetReqSeries; this class never assigns it, so it stays null until set from
        /// outside.
        /// </summary>
        public IGalleryType galleryType;
        public IGalleryTypeEx galleryTypeEx;
        public GalleryProp typeProp;

        public SysaVo.WinForms.Internal.Vector.DataTemplate m_template;

        /// <summary>
        /// Shared by Reset and ResetAttribute so both restore the same marker shape, border effect
        /// and gallery.
        /// </summary>
        public const MarkerShape MarkerShapeDefault = MarkerShape.Circle;
        public const BorderEffect BorderEffectDefault = BorderEffect.Dark;
        public const Gallery DefaultGallery = Gallery.Lines;
        /// <summary>
        /// Positional table: entry n is the MultiFlag for the AttributeCode whose numeric value is
        /// n. Several codes share a flag; for example, BorderWidth and LineCap appear twice, and
        /// PointLabelAlignment and PointLabels three times each. A single flag can therefore stand
        /// for more than one code.
        /// </summary>
        private static MultiFlag[] multiFlags = {
            MultiFlag.BarShape, MultiFlag.MarkerShape, MultiFlag.MarkerSize, MultiFlag.Picture,
            MultiFlag.Volume, MultiFlag.BorderWidth,
            MultiFlag.BorderStyle, MultiFlag.BorderWidth, MultiFlag.BorderStyle,
            MultiFlag.BorderColor, MultiFlag.PointLabelAlignment, MultiFlag.PointLabelAngle,
            MultiFlag.FillMode, MultiFlag.BorderEffect, MultiFlag.Color,
            MultiFlag.BkColor, MultiFlag.Link, MultiFlag.MarkerStep,
            MultiFlag.Stacked, MultiFlag.AxisY, MultiFlag.AxisX,
            MultiFlag.Gallery, MultiFlag.Pattern, MultiFlag.Visible,
            MultiFlag.Border, MultiFlag.PointLabels, MultiFlag.SeparateSlice,            
            MultiFlag.PointLabelTextColor, MultiFlag.PointLabelBackColor, MultiFlag.PointLabelBorderColor, 
            MultiFlag.PointLabelBorderWidth, MultiFlag.PointLabelFont, MultiFlag.Tag,
            MultiFlag.Text, MultiFlag.LineCap, MultiFlag.LineCap, 
            MultiFlag.InternalBorder, MultiFlag.MarkerFont, MultiFlag.PointLabelAlignment,
            MultiFlag.PointLabelAlignment, MultiFlag.PointLabels, MultiFlag.PointLabels,
            MultiFlag.Border, 0, 0,
            0, 0, 0, 
            MultiFlag.MarkerWidth, MultiFlag.MarkerStyle, 0
        };
    }
}
