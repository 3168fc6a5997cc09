/*
 * Flags naming the parts of a chart that a file holds; each member is a distinct bit, so parts
 * combine with |.
 */
using System;

namespace DravoTec.WinForms
{
	[Flags]
	public enum FileContents
	{
		Data = 0x1,
		ColorsAndStyles = 0x2,
		Fonts = 0x4,
		Titles = 0x8,
		DataBind = 0x10,
		ScrollZoomInfo = 0x20,
		Commands = 0x40,
		Scale = 0x80,
		AxisSections = 0x100,
		CustomGridlines = 0x200,
		DataAnalysisViews = 0x400,
		DockableBars = 0x800,
		Extensions = 0x1000,
		Internet = 0x2000,
		License = 0x4000,
		PerPointAttributes = 0x8000,
		Personalization = 0x10000,
		PrinterInfo = 0x20000,
		SeriesAttributes = 0x40000,
		Text = 0x80000,
		UndoStack = 0x100000,
		NoAliasing = 0x200000,
		/// <summary>
		/// Template leaves out, among others, Data, DataBind, Text and UndoStack.
		/// </summary>
		Template = ColorsAndStyles | Fonts | Titles | Scale | AxisSections | CustomGridlines | DockableBars | Extensions | PerPointAttributes | SeriesAttributes,
		/// <summary>
		/// Default is every single flag except License and NoAliasing.
		/// </summary>
		Default = Data | ColorsAndStyles | Fonts | Titles | DataBind | ScrollZoomInfo | Commands | Scale | AxisSections | CustomGridlines
			| DataAnalysisViews | DockableBars | Extensions | Internet | PerPointAttributes | Personalization | PrinterInfo | SeriesAttributes | Text | UndoStack,
	}
}
