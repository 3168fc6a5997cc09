namespace SysaVo.WinForms.Internal
{
	// A legend item that keeps the collection listing it (to report its text changes and to answer ILegendItem.Collection).
	internal interface ILegendCollectionOwner
	{
		void SetLegendCollection(LegendItemStore collection);
	}
}
