/*
 * Six single-bit view flags, each a distinct power of two.
 */
using System;

namespace DravoTec.WinForms.Internal
{
	[Flags]
	internal enum ViewOptions
	{
		Option1 = 1,
		Option2 = 2,
		Option3 = 4,
		Option4 = 8,
		Option5 = 16,
		Option6 = 32
	}
}
