/*
 * Supplies Margins objects through a single CreateNew factory method.
 */
namespace DravoTec.WinForms.Internal
{
	public interface IMarginCreator
	{
		Margins CreateNew();
	}
}
