using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// ILegendCollectionOwner names its one call twice (see ILegendCollectionOwner.cs); this forwards the other name.
	public partial class AxisSection
	{
		void ILegendCollectionOwner.a(LegendItemStore store)
		{
			((ILegendCollectionOwner)this).SetLegendCollection(store);
		}
	}
}
