using SysaVo.WinForms.Data;

namespace DravoTec.WinForms.Internal
{
	// the label bindings of the X axis, as the data field mapping sets them
	internal sealed class BindingsX
	{
		private readonly AxisX.AxisBindings bindings;

		private BindingsX(AxisX.AxisBindings bindings)
		{
			this.bindings = bindings;
		}

		public static implicit operator BindingsX(AxisX.AxisBindings bindings)
		{
			return bindings == null ? null : new BindingsX(bindings);
		}

		internal bool IsAnyLabelSet
		{
			get { return this.bindings.IsAnyLabelSet; }
		}

		internal void SetLabelField(DataField dataField)
		{
			this.bindings.SetLabelField(dataField);
		}

		internal void SetKeyLabelField(DataField dataField)
		{
			this.bindings.SetKeyLabelField(dataField);
		}
	}
}
