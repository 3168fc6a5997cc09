/*
 * Bit flags passed by reference to IValueFormatter.FormatValue. Flag20 is a three-bit mask,
 * 0x70000000, not a single bit.
 */
using System;

namespace SysaVo.WinForms.Internal
{
	[Flags]
	internal enum OptionFlags
	{
		Flag1 = 1,
		Flag2 = 2,
		Flag3 = 4,
		Flag4 = 8,
		Flag5 = 16,
		Flag6 = 32,
		Flag7 = 64,
		Flag8 = 128,
		Flag9 = 256,
		Flag10 = 512,
		Flag11 = 1024,
		Flag12 = 2048,
		Flag13 = 4096,
		Flag14 = 8192,
		Flag15 = 16384,
		Flag16 = 32768,
		Flag17 = 65536,
		Flag18 = 131072,
		Flag19 = 262144,
		Flag20 = 1879048192
	}
}
