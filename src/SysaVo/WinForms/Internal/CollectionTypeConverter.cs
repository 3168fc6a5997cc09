using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace SysaVo.WinForms.Internal
{
	// Shows a collection property as "(Collection)" in the property grid, without expanding it.
	public class CollectionTypeConverter : TypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is ICollection)
				return "(Collection)";
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return false;
		}
	}
}
