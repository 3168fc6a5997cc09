using System.Windows.Forms;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;
using ContextMenu = SysaVo.WinForms.Internal.ContextMenu;

namespace DravoTec.WinForms.Internal.UI
{
	// A field in the X axis menu: the fields labelling the axis come first; clicking one of the others
	// makes it the axis labels, the right icon of a labelling field removes it.
	internal class XAxisField : ContextMenuItemBase
	{
		public XAxisField(DataField field, int index, ContextMenuItemBase.ChartPaintHolder holder) : base(field, index, holder)
		{
			SetCloseOnClick(false);
		}

		// The menu the item is in (the X axis field form adds its copies there).
		public ContextMenu MenuItem
		{
			get { return GetContainer(); }
		}

		public override string ControlTypeName
		{
			get { return typeof(XAxisFieldsForm).AssemblyQualifiedName; }
		}

		public override bool AfterSeparator
		{
			get { return GetChart().FindAxisByLabel(GetSourceField().ID) == null; }
		}

		public override void OnClick(MouseEventArgs ev)
		{
			Chart chart = GetChart();
			DataField field = GetSourceField();
			if (AfterSeparator)
			{
				ExtendedDataFieldChartSettings settings = field.GetChartExtendedSettings();
				if (settings.Usage != DataFieldUsage.Label && settings.Usage != DataFieldUsage.KeyLabel)
					settings.Usage = DataFieldUsage.Label;
				chart.AxisX.Bindings.Label = field;
			}
			else if (GetPaintHandler().InsideRightIcon(this, ev.Location))
			{
				chart.AxisX.Bindings.Label = null;
			}
			chart.ApplyRepaint(RepaintFlags.DataBind | RepaintFlags.RecalcLayout);
			RefreshMenuItems();
		}
	}
}
