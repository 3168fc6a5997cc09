using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// A macro of a chart format string ("%v", "%s", "%[Field]"), as the chart expands it for labels and tips.
	internal sealed class Token : ExpandableMacro
	{
	}
}
