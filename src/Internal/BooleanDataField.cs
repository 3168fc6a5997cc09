/*
 * A data field of yes/no values, made empty or from a path.
 */
using SysaVo.WinForms.Data;

namespace DravoTec.WinForms.Internal
{
	// A yes/no column.
	public class BooleanDataField : DataField
	{
		public BooleanDataField()
		{
		}

		public BooleanDataField(string dataPath) : base(dataPath)
		{
		}
	}
}
