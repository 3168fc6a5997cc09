namespace DravoTec.WinForms.Internal.UI
{
	// The items after the separator are the fields not yet in the list.
	internal sealed partial class SeriesFieldItem
	{
		public override bool AfterSeparator => IsUnbound;

		public override string ControlTypeName => ContainerTypeName;
	}
}
