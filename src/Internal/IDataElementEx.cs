/*
 * Exposes a settable IDataEx reference on a data element.
 */
namespace DravoTec.WinForms.Internal
{
	public interface IDataElementEx
	{
		IDataEx Data { get; set; }
	}
}
