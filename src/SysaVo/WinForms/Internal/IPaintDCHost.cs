using System;

namespace SysaVo.WinForms.Internal
{
	// the control a graphics paints for: it makes the hot spot of an object being painted
	public interface IPaintDCHost
	{
		IHotSpot BuildHotSpot(object obj);
	}
}
