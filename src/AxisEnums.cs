using System;

namespace DravoTec.WinForms
{
	/// <summary>Specifies the axis format that DravoTec uses to communicate the appearance and physical magnitude of value on an axis.</summary>
	public enum AxisFormat
	{
		/// <summary>Use Custom format type as defined by <see cref="AxisFormatSettings.FormatString"/></summary>
		None,
		/// <summary>Use Standard numeric format by default ("N").</summary>
		Number,
		/// <summary>Use Currency numeric value, applying corresponding currency symbol (see at culture info).</summary>
		Currency,
		/// <summary>Use Scientific numeric value ("E") e.g. 1.0e000.</summary>
		Scientific,
		/// <summary>Use Percentage numeric shorthand notation ("P")</summary>
		Percentage,
		/// <summary>Use Short date representation, using short date format defined in the locale-type format information (see Microsoft documentation).</summary>
		Date,
		/// <summary>Use Long date representation, using long date format defined in the locale-type format information(see Microsoft documentation) .</summary>
		LongDate,
		/// <summary>Use Short time representation, using short time format defined in the locale-type format information (see Microsoft documentation).</summary>
		Time,
		/// <summary>Use Short date and time representation, using the desired day and time full patterns defined as pair in the locale-type format information (see Microsoft documentation).</summary>
		DateTime,
		/// <summary>Use Full date representation, showing only days when value does not reach more then a day, otherwise it will show as hours (e.g. used with ValueMeasure.Time type).</summary>
		TimeSpan
	}

	#region Enum AxisPosition
	/// <summary>Specifies the positions in which DravoTec can render a value on an axis.</summary>
	public enum AxisPosition:int
	{
		/// Position an item near the beginning of the container.
		Near,
		/// Position an item near the end of the container.
		Far = 2
	}
	#endregion

	#region Enum AxesStyle
	/// <summary>Properties defining the style of the rendering of various axis in the chart.</summary>
	public enum AxesStyle
	{
		/// Do not show any axes.
		None,
		///Show all 3 axis (x, y, z) using a 3D frame.
		Frame3D,
		/// Show all 3 axes, X and Y pass through zero, irrespective of the scale's Min and Max. Relevant only when the data includes negative values; otherwise, equivalent to another setting.
		Math,
		/// Show the Y and X axes using a flat frame.
		FlatFrame,
		/// Show only the X axis.
		XAxisOnly,
		/// Show only the Y axis.
		YAxisOnly,
		///Default: show only the X axis.
		Default = XAxisOnly
	}
	#endregion//axes style
}
