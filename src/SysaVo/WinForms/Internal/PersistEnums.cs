using System;

namespace SysaVo.WinForms.Internal
{
	// Bit 1: do not reset what the stream leaves out; bit 2: template / header only.
	[Flags]
	public enum PersistStyles
	{
		Light = 1,
		Binary = 1,
		Defaults = 1,
		Design = 1,
		DynamicPropertyManager = 1,
		FullAttributes = 1,
		HeaderOnlyAttributes = 2,
	}

	[Flags]
	public enum PersistableStyle
	{
		None = 0,
		Template = 2,
	}
}
