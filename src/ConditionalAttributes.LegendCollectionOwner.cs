using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// ILegendCollectionOwner names its one call twice (see ILegendCollectionOwner.cs); this forwards the other name.
	public partial class ConditionalAttributes
	{
		void ILegendCollectionOwner.SetLegendCollection(LegendItemStore collection)
		{
			((ILegendCollectionOwner)this).a(collection);
		}
	}
}
