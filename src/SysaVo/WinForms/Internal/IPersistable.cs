/*
 * An object that loads and saves its own named values.
 */
namespace SysaVo.WinForms.Internal
{
	public interface IPersistable
	{
		void Load(IPersistReader reader);
		void Save(IPersistWriter writer);
	}
}
