namespace DravoTec.WinForms.Internal.UI
{
	// The items after the separator are the fields not yet in the list.
	internal sealed partial class FilterItem
	{
		public override bool AfterSeparator => IsUnfiltered;

		public override string ControlTypeName => ContainerTypeName;
	}
}
