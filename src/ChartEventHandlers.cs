/*
 * Delegate types for the chart's events. All but the last two take a sender and their event args
 * and return nothing. CompactFormulaHandler returns one double for a group of an IDataArray
 * between a first and a last index. CustomStudyDelegate receives a DataValues.
 */
namespace DravoTec.WinForms
{
	public delegate void ChangedByUserEventHandler(object sender, ChangedByUserEventArgs e);

	public delegate void CustomPaintEventHandler(object sender, CustomPaintEventArgs e);

	public delegate void DrillDownEventHandler(object sender, DrillDownEventArgs e);

	public delegate void GetTipEventHandler(object sender, GetTipEventArgs e);

	public delegate void PaintMarkerEventHandler(object sender, PaintMarkerEventArgs e);

	public delegate void PointLabelEventHandler(object sender, PointLabelEventArgs e);

	public delegate void ProcessUrlEventHandler(object sender, ProcessUrlEventArgs e);

	public delegate void UserZoomingEventHandler(object sender, UserZoomingEventArgs e);

	public delegate void ConditionalAttributesEventHandler(object sender, ConditionalAttributesEventArgs e);

	public delegate double CompactFormulaHandler(IDataArray data, int groupIndex, int firstIndex, int lastIndex);

	public delegate void CustomStudyDelegate(DataValues data);
}
