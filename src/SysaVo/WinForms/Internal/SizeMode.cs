/*
 * Four sizing phases, numbered 0 to 3.
 */
namespace SysaVo.WinForms.Internal
{
	internal enum SizeMode
	{
		Phase0 = 0,
		Phase1 = 1,
		Phase2 = 2,
		Phase3 = 3
	}
}
