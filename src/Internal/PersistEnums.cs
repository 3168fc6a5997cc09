using System;

namespace DravoTec.WinForms.Internal
{
	// Flag names some classes test on IPersistBase.Style; bit 1 keeps what the stream leaves out.
	[Flags]
	public enum PersistContents
	{
		Properties = 1,
	}

	[Flags]
	public enum PersistWriteStyle
	{
		SparseWrite = 1,
	}

	[Flags]
	public enum ReaderWriterStyle
	{
		None = 0,
		DirtyFlagsSupport = 1,
	}

	[Flags]
	public enum SerializationStyle
	{
		Template = 1,
	}
}
