/*
 * Gives the designer a way to describe a value as code: it reports that it can convert to an
 * InstanceDescriptor, and builds one from the value's parameterless constructor. Property editing
 * is inherited from ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace SysaVo.WinForms.Internal
{
	// Lets the designer create the object through its parameterless constructor and set its properties.
	public class InstanceDescriptorConverter : ExpandableObjectConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Answering true here is what lets the serializer ask ConvertTo for a descriptor at
			// all.
			if (destinationType == typeof(InstanceDescriptor))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor) && value != null)
			{
				// Only a public constructor with no parameters qualifies; a type without one, or a
				// null value, falls through to the base conversion.
				ConstructorInfo constructor = value.GetType().GetConstructor(Type.EmptyTypes);
				// Passing false for isComplete means the constructor call alone does not rebuild
				// the object, so its properties are written as well.
				if (constructor != null)
					return new InstanceDescriptor(constructor, null, false);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
