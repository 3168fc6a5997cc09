/*
 * The name and version text of a product.
 */
namespace SysaVo.WinForms.Internal
{
	public interface IProductInfo
	{
		string Name { get; }
		string Version { get; }
	}
}
