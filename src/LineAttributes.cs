/*
 * Exposes a PointAttributes owner's line width, dash style and caps as an expandable nested
 * property object. Getters read the owner's attribute through GetAttribute(code, true) and cast
 * it. Setters store the value and then ask the owner for an Invalidate repaint. No value is held
 * here, so every LineAttributes of the same owner sees the same values.
 */
using System.ComponentModel;
using System.Drawing.Drawing2D;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The line of a line-like gallery (PointAttributes.Line): reads and writes the owner's attributes.
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class LineAttributes
	{
		private readonly PointAttributes owner;

		internal LineAttributes(PointAttributes owner)
		{
			this.owner = owner;
		}

		private object Get(AttributeCode code)
		{
			return this.owner.GetAttribute(code, true);
		}

		private void Set(AttributeCode code, object value)
		{
			this.owner.SetAttribute(code, value);
			this.owner.Repaint(RepaintFlags.Invalidate);
		}

		[NotifyParentProperty(true)]
		public short Width
		{
			// Unboxing to short requires the stored value to be a boxed short.
			get { return (short)this.Get(AttributeCode.Line_Width); }
			set { this.Set(AttributeCode.Line_Width, value); }
		}

		[NotifyParentProperty(true)]
		public DashStyle Style
		{
			get { return (DashStyle)this.Get(AttributeCode.Line_Style); }
			set { this.Set(AttributeCode.Line_Style, value); }
		}

		[NotifyParentProperty(true)]
		public LineCap StartCap
		{
			get { return (LineCap)this.Get(AttributeCode.Line_StartCap); }
			set { this.Set(AttributeCode.Line_StartCap, value); }
		}

		[NotifyParentProperty(true)]
		public LineCap EndCap
		{
			get { return (LineCap)this.Get(AttributeCode.Line_EndCap); }
			set { this.Set(AttributeCode.Line_EndCap, value); }
		}

		public override string ToString()
		{
			return "Line";
		}
	}
}
