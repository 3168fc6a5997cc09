using System.ComponentModel;

namespace SysaVo.WinForms.Internal
{
	// The fields (columns) of the items a data provider gives.
	public sealed class ItemProperties : PropertyDescriptorCollection
	{
		public ItemProperties(PropertyDescriptor[] properties) : base(properties, true)
		{
		}
	}
}
