using System;

namespace DravoTec.WinForms {	
		/// <summary>
	/// Get informed about the changes of an axis's visibility.
	/// </summary>
	/// <remarks>Parameters of the event arguments: Element - sender axis, Index - 1 to show, 0 to hide</remarks>
	public delegate void AxisEventHandler(object sender, AxisEventArgs e);
	/// <summary>
	/// Create a custom axis label. User should set changed as true.
	/// </summary>
	/// <remarks>Parameters of the event arguments: Element - sender axis, Index - label index, Text - label's text</remarks>
	public delegate void AxisLabelEventHandler(object sender, AxisLabelEventArgs e);
}
