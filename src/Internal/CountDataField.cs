using SysaVo.WinForms.Data;

namespace DravoTec.WinForms.Internal
{
	// A measure that counts the items of each group (every item counts one).
	public class CountDataField : DataField
	{
		public CountDataField()
		{
			this.ID = "Count";
			this.GetValueDelegate = delegate(object item) { return 1; };
		}

		public override bool IsMeasure
		{
			get { return true; }
		}

		public override bool CanFilterBy
		{
			get { return false; }
		}

		public override System.Collections.Generic.IEnumerable<DataField.IAggregationMethod> AggregationMethodList
		{
			get { return new DataField.IAggregationMethod[] { AggregationMethods.Sum }; }
		}
	}
}
