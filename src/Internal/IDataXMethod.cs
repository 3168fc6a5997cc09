/*
 * Identifies data methods by id; DataChanged, 0, is the only one.
 */
namespace DravoTec.WinForms.Internal
{
	public enum IDataXMethod
	{
		DataChanged = 0
	}
}
