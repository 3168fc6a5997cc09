/*
 * Reads and writes one DataUnit by series and point index.
 */
namespace DravoTec.WinForms
{
	public interface IDataArray
	{
		DataUnit this[int series, int point] { get; set; }
	}
}
