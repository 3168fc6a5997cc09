using System;

namespace SysaVo.WinForms.Internal
{
	// Marks public members that are not part of the documented API.
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
	public sealed class HiddenAPIAttribute : Attribute
	{
	}
}
