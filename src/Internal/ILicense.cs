namespace DravoTec.WinForms.Internal
{
	// The licence of a container, as its parts see it (SysaVo.WinForms.Internal.ChartLicense).
	public interface ILicense
	{
	}
}
