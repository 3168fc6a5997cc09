/*
 * Serves as the base for read-only property descriptors whose type is given at construction rather
 * than taken from a component. Such a descriptor applies to any object, is not reset and is never
 * serialized. SetValue throws NotSupportedException, and GetValue is left to subclasses.
 */
using System;
using System.ComponentModel;

namespace SysaVo.WinForms.Internal
{
	// A read-only property of a given name and type; subclasses say how to read it.
	public abstract class TypedPropertyDescriptor : PropertyDescriptor
	{
		private readonly Type propertyType;

		protected TypedPropertyDescriptor(string name, Type propertyType) : base(name, null)
		{
			this.propertyType = propertyType;
		}

		public override Type PropertyType
		{
			get { return this.propertyType; }
		}

		public override Type ComponentType
		{
			get { return typeof(object); }
		}

		public override bool IsReadOnly
		{
			get { return true; }
		}

		public override bool CanResetValue(object component)
		{
			return false;
		}

		public override void ResetValue(object component)
		{
		}

		public override void SetValue(object component, object value)
		{
			throw new NotSupportedException();
		}

		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}
	}
}
