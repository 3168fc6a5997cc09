/*
 * Abstract base that holds a product's name and version, settable only by subclasses.
 */
namespace SysaVo.WinForms.Internal
{
	public abstract class ProductInfoBase<T> : IProductInfo where T : ProductInfoBase<T>
	{
		public string Name { get; protected set; }
		public string Version { get; protected set; }
	}
}
