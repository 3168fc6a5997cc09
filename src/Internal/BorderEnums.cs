using System;

namespace DravoTec.WinForms.Internal
{
	// colors an adornment asks its host for
	public enum AdornmentElementColor
	{
		Background = 0,
		AlternateBackground = 1,
		Border = 2,
		BorderLight = 3
	}

	public enum AttachOperation
	{
		PhysicalToLogical = 0,
		LogicalToPhysical = 1
	}

	// sides drawn by SimpleBorderCore.DrawEdge
	[Flags]
	public enum BorderCoreFlag
	{
		None = 0,
		Left = 0x1,
		Top = 0x2,
		Right = 0x4,
		Bottom = 0x8
	}

	public enum BorderCoreType
	{
		Normal = 0
	}

	public enum VectorBorderType
	{
		Class1 = 0
	}
}
