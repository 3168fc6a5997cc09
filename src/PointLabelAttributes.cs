/*
 * Exposes the point-label settings of a PointAttributes owner as one nested, expandable property
 * group. Each property reads and writes the owner's attribute store under its own AttributeCode.
 * Getters pass true for the fallback flag. Setters store the value and then ask the owner to
 * repaint. The ShouldSerialize and Reset methods follow the .NET designer naming pattern. For a
 * GlobalAttributes owner they compare against a default value. For any other owner they read with
 * the flag false and treat a non-null result as a value set on that owner.
 */
using System.ComponentModel;
using System.Drawing;
using DravoTec.WinForms.Internal;
namespace DravoTec.WinForms {
	/// <summary>
	/// The expandable converter lets a property grid open this object into its sub-properties, and
	/// ToString supplies the caption shown while it is collapsed.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class PointLabelAttributes {
		/// <summary>
		/// All values live in this owner, and this object keeps no state of its own, so several
		/// instances bound to the same owner see the same settings.
		/// </summary>
		PointAttributes parentAttributes;
		/// <summary>
		/// The constructor is internal, so instances are only created inside the assembly and are
		/// always tied to an owner.
		/// </summary>
		internal PointLabelAttributes(PointAttributes attributes){
			parentAttributes = attributes;
		}
		object GetAttribute(AttributeCode attributeCode, bool useFallBack)
		{
			return parentAttributes.GetAttribute(attributeCode, useFallBack);
		}
		void SetAttribute(AttributeCode attributeCode, object value)
		{
			parentAttributes.SetAttribute(attributeCode, value);
		}
		void RemoveAttribute(AttributeCode attributeCode)
		{
			parentAttributes.RemoveAttribute(attributeCode);
		}
		void Repaint(RepaintFlags flags) {
			parentAttributes.Repaint(flags);
		}
		public override string ToString() {
			return "Point Labels";
		}
		[NotifyParentProperty(true)]
		public bool Visible {
			// The result is unboxed directly, so a null or differently typed stored value throws
			// rather than giving a default.
			get { return (bool)GetAttribute(AttributeCode.PointLabels_Visible, true);}
			set 
			{
				SetAttribute(AttributeCode.PointLabels_Visible, value); 
				// When the chart's label organizer is enabled, showing or hiding labels changes
				// what it must arrange, so it is refreshed first. A null Ambient skips this step,
				// and an Ambient that is not a Chart makes the cast throw.
				if (parentAttributes.Ambient != null && ((Chart)parentAttributes.Ambient).AllSeries.PointLabelOrganizer.Enabled)
					((Chart)parentAttributes.Ambient).AllSeries.PointLabelOrganizer.ForceRefresh();
				// This flag pair is used by every setter whose value can change a label's size or
				// placement.
				Repaint(RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
			}
		}
		[NotifyParentProperty(true)]
		public StringAlignment Alignment {
			get { return (StringAlignment)GetAttribute(AttributeCode.PointLabels_Alignment, true);}
			set 
			{
				SetAttribute(AttributeCode.PointLabels_Alignment, value); 
				Repaint(RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
			}
		}
		[NotifyParentProperty(true)]
		public StringAlignment LineAlignment {
			get { return (StringAlignment)GetAttribute(AttributeCode.PointLabels_LineAlignment, true);}
			set
			{
				SetAttribute(AttributeCode.PointLabels_LineAlignment, value);
				Repaint(RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
			}
		}
		[NotifyParentProperty(true)]
		public short Angle {
			get { return (short)GetAttribute(AttributeCode.PointLabels_Angle, true);}
			set 
			{
				SetAttribute(AttributeCode.PointLabels_Angle, value); 
				Repaint(RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
			}
		}
		[NotifyParentProperty(true)]
		public Color TextColor {
			get { return (Color)GetAttribute(AttributeCode.PointLabels_TextColor, true);}
			set 
			{
				SetAttribute(AttributeCode.PointLabels_TextColor, value); 
				// The colour setters request only Invalidate, since a colour change leaves label
				// size and layout unchanged.
				Repaint(RepaintFlags.Invalidate);
			}
		}
		[NotifyParentProperty(true)]
		public Color BackColor {
			get { return (Color)GetAttribute(AttributeCode.PointLabels_BackColor, true);}
			set 
			{
				SetAttribute(AttributeCode.PointLabels_BackColor, value); 
				Repaint(RepaintFlags.Invalidate);
			}
		}
		[NotifyParentProperty(true)]
		public Color BorderColor {
			get { return (Color)GetAttribute(AttributeCode.PointLabels_BorderColor, true);}
			set 
			{
				SetAttribute(AttributeCode.PointLabels_BorderColor, value); 
				Repaint(RepaintFlags.Invalidate);
			}
		}
		[NotifyParentProperty(true)]
		public short BorderWidth {
			get { return (short)GetAttribute(AttributeCode.PointLabels_BorderWidth, true);}
			set 
			{
				SetAttribute(AttributeCode.PointLabels_BorderWidth, value); 
				Repaint(RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
			}
		}
		[NotifyParentProperty(true)]
		public Font Font {
			get {
				Font font;
				// When neither this owner nor its fallback holds a font, the Ambient's AmbientFont
				// is used. This path therefore needs a non-null Ambient.
				if ((font = (Font)GetAttribute(AttributeCode.PointLabels_Font, true)) == null)
					font = ((IDisplayAmbient)parentAttributes.Ambient).AmbientFont;
				return font;
			}
			set 
			{
				// The font stored on this owner, read without fallback, is passed to
				// AlphaColors.LookupRemove before it is overwritten. Once SetAttribute runs, that
				// old value can no longer be reached.
				AlphaColors.LookupRemove(GetAttribute(AttributeCode.PointLabels_Font, false));
				SetAttribute(AttributeCode.PointLabels_Font, value);
				Repaint(RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
			}
		}
		/// <summary>
		/// Offset, Format and RichText are hidden from the property grid and from designer code
		/// serialization.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Point Offset {
			get { return (Point)GetAttribute(AttributeCode.PointLabels_Offset, true);}
			set 
			{
				SetAttribute(AttributeCode.PointLabels_Offset, value); 
				Repaint(RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
			}
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Format {
			get { return (string)GetAttribute(AttributeCode.PointLabels_Format, true);}
			set 
			{
				SetAttribute(AttributeCode.PointLabels_Format, value); 
				Repaint(RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
			}
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool RichText {
			get { return (bool)GetAttribute(AttributeCode.PointLabels_RichText, true);}
			set { 
				SetAttribute(AttributeCode.PointLabels_RichText, value);
				Repaint(RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
			}
		}
		/// <summary>
		/// For the global owner, Visible is written only when true. For example, a global false is
		/// skipped, while a point that stores false locally is still written.
		/// </summary>
		internal bool ShouldSerializeVisible() {
			if (parentAttributes is GlobalAttributes)
				return Visible;
			return GetAttribute(AttributeCode.PointLabels_Visible, false) != null;
		}
		internal bool ShouldSerializeTextColor() {
			if (parentAttributes is GlobalAttributes)
				return !parentAttributes.FallBackAttributes.pointLabels.textColor.IsEmpty;
			return GetAttribute(AttributeCode.PointLabels_TextColor, false) != null;
		}
		internal bool ShouldSerializeBackColor() {
			if (parentAttributes is GlobalAttributes)
				return !parentAttributes.FallBackAttributes.pointLabels.backColor.IsEmpty;
			return GetAttribute(AttributeCode.PointLabels_BackColor, false) != null;
		}
		internal bool ShouldSerializeBorderColor() {
			if (parentAttributes is GlobalAttributes)
				return !parentAttributes.FallBackAttributes.pointLabels.borderColor.IsEmpty;
			return GetAttribute(AttributeCode.PointLabels_BorderColor, false) != null;
		}
		internal bool ShouldSerializeBorderWidth() {
			// The global defaults compared here are BorderWidth 1, Alignment Center, LineAlignment
			// Far, Angle 0 and an empty Offset. For example, a global Angle of 0 is skipped, while
			// a point with a locally stored Angle of 0 is written because the value exists there.
			if (parentAttributes is GlobalAttributes)
				return BorderWidth != 1;
			return GetAttribute(AttributeCode.PointLabels_BorderWidth, false) != null;
		}
		internal bool ShouldSerializeFont() {
			if (parentAttributes is GlobalAttributes)
				return parentAttributes.FallBackAttributes.pointLabels.font != null;
			return GetAttribute(AttributeCode.PointLabels_Font, false) != null;
		}
		internal bool ShouldSerializeAlignment() {
			if (parentAttributes is GlobalAttributes)
				return Alignment != StringAlignment.Center;
			return GetAttribute(AttributeCode.PointLabels_Alignment, false) != null;
		}
		internal bool ShouldSerializeLineAlignment() {
			if (parentAttributes is GlobalAttributes)
				return LineAlignment != StringAlignment.Far;
			return GetAttribute(AttributeCode.PointLabels_LineAlignment, false) != null;
		}
		internal bool ShouldSerializeAngle() {
			if (parentAttributes is GlobalAttributes)
				return Angle != 0;
			return GetAttribute(AttributeCode.PointLabels_Angle, false) != null;
		}
		internal bool ShouldSerializeOffset() {
			if (parentAttributes is GlobalAttributes)
				return !Offset.IsEmpty;
			return GetAttribute(AttributeCode.PointLabels_Offset, false) != null;
		}
		/// <summary>
		/// Reset methods exist only for the three colours and the font. Each removes the owner's
		/// value so that the getter falls back again.
		/// </summary>
		internal void ResetTextColor() {
			RemoveAttribute(AttributeCode.PointLabels_TextColor);
		}
		internal void ResetBackColor() {
			RemoveAttribute(AttributeCode.PointLabels_BackColor);
		}
		internal void ResetBorderColor() {
			RemoveAttribute(AttributeCode.PointLabels_BorderColor);
		}
		internal void ResetFont() {
			RemoveAttribute(AttributeCode.PointLabels_Font);
		}
	}
}
