/*
 * Declares an interface with no members, usable only as a type tag.
 */
namespace DravoTec.WinForms.Internal
{
	public interface IStatistics
	{
	}
}
