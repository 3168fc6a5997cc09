namespace SysaVo.WinForms.Internal
{
	// A legend item that keeps the collection listing it (to report its text changes and to answer ILegendItem.Collection).
	// SetLegendCollection and a are the two names the implementers use for the same call.
	internal interface ILegendCollectionOwner
	{
		void SetLegendCollection(LegendItemStore collection);
		void a(LegendItemStore store);
	}
}
