/*
 * Exposes the border of a point as properties kept in the owner's attribute table, one
 * AttributeCode each. Reads call GetAttribute with true. Writes store the value and then ask the
 * owner to invalidate. ResetColor removes the color entry. ShouldSerializeColor calls GetAttribute
 * with false and treats a non-null result as a color of the owner's own.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The border of a point or series marker (PointAttributes.Border): reads and writes the owner's attributes.
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class BorderAttributes
	{
		private readonly PointAttributes owner;

		internal BorderAttributes(PointAttributes owner)
		{
			this.owner = owner;
		}

		private object Get(AttributeCode code)
		{
			// Getters unbox the result straight to the property type, so a null, or a value of
			// another type, throws instead of giving a default.
			return this.owner.GetAttribute(code, true);
		}

		private void Set(AttributeCode code, object value, RepaintFlags flags)
		{
			// The value is stored before the repaint is asked for, so the redraw sees the new
			// value.
			this.owner.SetAttribute(code, value);
			this.owner.Repaint(flags);
		}

		[NotifyParentProperty(true)]
		public bool Visible
		{
			get { return (bool)this.Get(AttributeCode.Border_Visible); }
			set { this.Set(AttributeCode.Border_Visible, value, RepaintFlags.Invalidate); }
		}

		[NotifyParentProperty(true)]
		public Color Color
		{
			get { return (Color)this.Get(AttributeCode.Border_Color); }
			set { this.Set(AttributeCode.Border_Color, value, RepaintFlags.Invalidate); }
		}

		[NotifyParentProperty(true)]
		public short Width
		{
			get { return (short)this.Get(AttributeCode.Border_Width); }
			set { this.Set(AttributeCode.Border_Width, value, RepaintFlags.Invalidate); }
		}

		[NotifyParentProperty(true)]
		public DashStyle Style
		{
			get { return (DashStyle)this.Get(AttributeCode.Border_Style); }
			set { this.Set(AttributeCode.Border_Style, value, RepaintFlags.Invalidate); }
		}

		[NotifyParentProperty(true)]
		public BorderEffect Effect
		{
			get { return (BorderEffect)this.Get(AttributeCode.Border_Effect); }
			set { this.Set(AttributeCode.Border_Effect, value, RepaintFlags.Invalidate); }
		}

		// Whether the border pen also draws the lines of line galleries.
		[NotifyParentProperty(true)]
		public bool UseForLines
		{
			get { return (bool)this.Get(AttributeCode.Border_UseForLines); }
			set { this.Set(AttributeCode.Border_UseForLines, value, RepaintFlags.Invalidate); }
		}

		[NotifyParentProperty(true)]
		public bool BetweenSegments
		{
			get { return (bool)this.Get(AttributeCode.Border_BetweenSegments); }
			set { this.Set(AttributeCode.Border_BetweenSegments, value, RepaintFlags.Invalidate); }
		}

		public void ResetColor()
		{
			// Removing the entry, rather than writing a default value, is what makes
			// ShouldSerializeColor return false afterwards.
			this.owner.RemoveAttribute(AttributeCode.Border_Color);
			this.owner.Repaint(RepaintFlags.Invalidate);
		}

		internal bool ShouldSerializeColor()
		{
			return this.owner.GetAttribute(AttributeCode.Border_Color, false) != null;
		}

		public override string ToString()
		{
			return "Border";
		}
	}
}
