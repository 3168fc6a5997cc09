namespace DravoTec.WinForms.Internal.UI
{
	// The items after the separator are the fields not yet in the list.
	internal sealed partial class PivotFieldItem
	{
		public override bool AfterSeparator => IsUnlisted;

		public override string ControlTypeName => ContainerTypeName;
	}
}
