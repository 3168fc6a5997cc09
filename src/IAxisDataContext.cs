using System.Collections;
using System.Drawing;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// An element of the chart (axis, section, legend box, data grid) that shows a data-field drop-down and its commands.
	// The implementers name the same eight members differently; the interface carries every name they use.
	internal interface IAxisDataContext
	{
		int[] Commands { get; }
		int[] CommandMenus { get; }
		int[] a();
		int[] GetCommands();

		DataField GetDataField();
		DataField b();
		DataField GetField();

		Rectangle Bounds { get; }
		Rectangle SelectionBounds { get; }
		Rectangle c();
		Rectangle GetBounds();

		bool IsSeries { get; }
		bool IsScrollable { get; }
		bool IsMultiField { get; }
		bool d();
		bool IsActive();

		AxisDirection Direction { get; }
		AxisDirection e();
		AxisDirection GetDirection();

		void SetDataField(DataField field, IDataAnalysisTransformer transformer);
		void UpdateData(DataField field, IDataAnalysisTransformer transformer);
		void a(DataField field, IDataAnalysisTransformer transformer);
		void SetField(DataField field, IDataAnalysisTransformer transformer);

		void BindData(ICollection items, FieldChooserForm chooser);
		void a(ICollection items, FieldChooserForm chooser);
		void PrepareItems(ICollection items, FieldChooserForm chooser);

		ICommandContext GetCommandContext(Point location);
		ICommandContext a(Point location);
	}
}
