namespace DravoTec.WinForms.Internal
{
	// marks an adornment that can serve as a background
	public interface IBackgroundAdornment
	{
	}
}
