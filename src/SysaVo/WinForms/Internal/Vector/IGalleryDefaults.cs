using System.Collections;
using DravoTec.WinForms.Internal;

namespace SysaVo.WinForms.Internal.Vector
{
	// the attribute values a gallery's template brings with it
	public interface IGalleryDefaults
	{
		object GetAttribute(AttributeCode code);
		IEnumerator GetAttributeKeys();
	}
}
