using SysaVo.WinForms.Data;

namespace SysaVo.WinForms.Internal
{
	// Stands for a data field known only by its ID (as read from a file or typed in the property grid);
	// DataField.ResolveReference swaps it for the field of that ID.
	public class ReferenceDataField : DataField
	{
		public ReferenceDataField()
		{
		}

		public ReferenceDataField(string id)
		{
			this.ID = id;
		}
	}
}
