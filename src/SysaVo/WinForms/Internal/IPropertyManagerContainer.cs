/*
 * A container whose nested property managers are saved to and restored from binary streams by
 * level and index, and whose set and dirty state it reports.
 */
using System.IO;

namespace SysaVo.WinForms.Internal
{
	public interface IPropertyManagerContainer
	{
		void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty);
		void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations);
		void ResetDirty();
		void MakeSetDirty();
	}
}
