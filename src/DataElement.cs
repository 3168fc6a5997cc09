/*
 * Names which value of a point an element refers to; Y and X alias YValue and XValue.
 */
namespace DravoTec.WinForms
{
	public enum DataElement
	{
		YValue = 0,
		XValue = 1,
		IniValue = 2,
		DataField = 3,
		Y = YValue,
		X = XValue
	}
}
