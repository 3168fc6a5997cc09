namespace DravoTec.WinForms.Internal.UI
{
	// The items after the separator are the fields not yet in the list.
	internal sealed partial class SortingMenuItem
	{
		public override bool AfterSeparator => IsNotSorted;

		public override string ControlTypeName => GetContainerTypeName;
	}
}
