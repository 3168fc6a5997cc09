/*
 * Adds no members; both constructors just pass through to DataField.
 */
using SysaVo.WinForms.Data;

namespace DravoTec.WinForms.Internal
{
	// A duration column.
	public class TimeSpanDataField : DataField
	{
		public TimeSpanDataField()
		{
		}

		public TimeSpanDataField(string dataPath) : base(dataPath)
		{
		}
	}
}
