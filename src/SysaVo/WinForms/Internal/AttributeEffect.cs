/*
 * Base for effects that alter the attributes of a point or series: subclasses implement Apply and
 * may override the protected virtual hooks. The explicit IPropertyManagerContainer and
 * IPersistable members forward to those hooks one to one. The defaults do nothing, so an effect
 * without settings of its own saves and loads nothing and reports no property as set or dirty.
 */
using System;
using System.IO;
using DravoTec.WinForms.Internal;

namespace SysaVo.WinForms.Internal
{
	// A change applied to the attributes of a point or series when a condition or highlight holds
	// (DimColorEffect, IncrementNumericEffect). Subclasses keep and persist their own settings.
	public abstract class AttributeEffect : IPropertyManagerContainer, IPersistable
	{
		/// <summary>
		/// The one abstract member: each concrete effect decides which of the given attributes it
		/// changes, and how.
		/// </summary>
		protected internal abstract void Apply(AttributesBase attributes);

		[CLSCompliant(false)]
		protected virtual void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// Both outs must be assigned, and false/false reports that nothing is set or dirty; a
			// subclass with settings must override this to report them.
			isAnyPropertySet = false;
			isAnyPropertyDirty = false;
		}

		[CLSCompliant(false)]
		protected virtual void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
		}

		protected virtual void ResetDirty()
		{
		}

		protected virtual void MakeSetDirty()
		{
		}

		[CLSCompliant(false)]
		protected virtual void Save(IPersistWriter writer)
		{
		}

		[CLSCompliant(false)]
		protected virtual void Load(IPersistReader reader)
		{
		}

		/// <summary>
		/// The interface members stay hidden from users of the class and only forward, so a
		/// subclass changes behaviour by overriding the protected virtuals, not by reimplementing
		/// the interfaces.
		/// </summary>
		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			ResolveNestedProperties(savedPropertyManagers, level, index, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
		}

		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			RestorePropertyManagers(savedPropertyManagers, level, index, reverseOperations);
		}

		void IPropertyManagerContainer.ResetDirty()
		{
			ResetDirty();
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
			MakeSetDirty();
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			Save(writer);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			Load(reader);
		}
	}
}
