/*
 * Turns a Type into a string, with OptionFlags passed by reference, plus Reset.
 */
using System;

namespace SysaVo.WinForms.Internal
{
	internal interface IValueFormatter
	{
		string FormatValue(Type type, ref OptionFlags flags);
		void Reset();
	}
}
