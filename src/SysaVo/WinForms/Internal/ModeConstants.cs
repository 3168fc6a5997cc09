/*
 * Four integer mode constants, numbered 0 to 3.
 */
namespace SysaVo.WinForms.Internal
{
	internal static class ModeConstants
	{
		internal const int Mode0 = 0;
		internal const int Mode1 = 1;
		internal const int Mode2 = 2;
		internal const int Mode3 = 3;
	}
}
