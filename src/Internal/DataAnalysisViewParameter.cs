using SysaVo.WinForms.Data;

namespace DravoTec.WinForms.Internal
{
	// A value a drill-down view takes from the item clicked in its parent view.
	public class DataAnalysisViewParameter
	{
		private DataField dataField;
		private object value;

		public DataAnalysisViewParameter()
		{
		}

		public DataAnalysisViewParameter(DataField dataField)
		{
			this.dataField = dataField;
		}

		public DataField DataField
		{
			get { return this.dataField; }
			set { this.dataField = value; }
		}

		public object Value
		{
			get { return this.value; }
			set { this.value = value; }
		}
	}
}
