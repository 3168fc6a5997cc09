/*
 * Prints a chart through a System.Drawing.Printing PrintDocument and keeps six print settings in a
 * property manager so they can be saved and loaded. Print, PrintDialog and PrintPreview call
 * iPrepareComponents to build the document and hook its BeginPrint, PrintPage and EndPrint
 * handlers. BeginPrint saves the chart's style and views, sets the page range and the scale units.
 * The first PrintPage lays the chart out and works out the page count and the scroll step per
 * page, and each PrintPage scrolls the X axes to its page and paints. EndPrint puts the saved
 * state back. Each of those three methods disposes the document and clears it afterwards, so the
 * next call builds a fresh one from the current Orientation and Margins.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Security.Permissions;
using System.Windows.Forms;

using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	/// <include file='docs.xml' path='doc/member[@name="T:DravoTec.WinForms.Printer"]/*' />
	public class Printer: IPropertyManagerContainer, IPersistable, IRequiresAmbient, IDisposable
	{
		/// <summary>
		/// the order here must match the PropertyIndexes constants, since each index picks its name
		/// from this array, so index 4 is Margins.
		/// </summary>
		private static readonly string[] iPropertyNames = 
			{"ForceColors", "UsePrinterResolution", "Compress", "Orientation", "Margins", "DrawBackground"};

		/// <summary>
		/// set together with iAmbient, by the internal constructor or by SetAmbient, and both then
		/// point at the same chart object.
		/// </summary>
		private Chart				iChart;
		private IAmbient			iAmbient;
		private bool				iForceColors;
		private bool				iUsePrinterResolution;
		private bool				iCompress;
		private bool				iDrawBackground;
		private PageOrientation		iOrientation;
		private PrintMargins		iMargins;
		/// <summary>
		/// iLayoutFlag is set by BeginPrint, overwritten by Frame.BeginPaint on the first page, and
		/// handed back to Frame.EndPaint in EndPrint.
		/// </summary>
		private LayoutFlag			iPaintFlag;
		private LayoutFlag			iLayoutFlag;
		/// <summary>
		/// these three hold the chart's style and views from BeginPrint until EndPrint restores
		/// them.
		/// </summary>
		private ChartStyles			iCurrentChartStyle;
		private int[]				iCurrentScrollPositions;
		private double[][]			iCurrentViews;
		/// <summary>
		/// iPages is the first page number to print and iPagesTo the last; both are clamped to the
		/// real page count when the first page is laid out.
		/// </summary>
		private int					iPages;
		private int					iPagesTo;
		private PrintDocument		iPrintDocument;
		private int					iCurrentPage;
		/// <summary>
		/// how far the X axes scroll from one page to the next, worked out once per print job.
		/// </summary>
		private double				iPageScroll;
		/// <summary>
		/// true from BeginPrint until the first PrintPage, so the layout and the page count are
		/// computed once per job.
		/// </summary>
		private bool				iSerializePrintChart;
		/// <summary>
		/// when true only one page is printed, at the chart's current scroll position, and the axes
		/// are not scrolled.
		/// </summary>
		private bool				iPrintRangeSelection;

		private PropertyManager.ContainerCollection iAmbientSynchronizedContainers()
		{
			return null;
		}

		/// <include file='docs.xml' path='doc/member[@name="M:DravoTec.WinForms.Printer.ResolveNestedProperties(System.IO.BinaryWriter,System.Int32,System.Int32,System.Boolean,System.Boolean@,System.Boolean@)"]/*' />
		[CLSCompliant(false)]
		protected virtual void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			iPropertyManager.SaveState(savedPropertyManagers, level, index);
			isAnyPropertySet = iPropertyManager.IsAnySet;
			isAnyPropertyDirty = iPropertyManager.IsAnyDirty;
		}

		/// <summary>
		/// the explicit interface members forward to the protected virtual ones so a subclass can
		/// change the behaviour by overriding.
		/// </summary>
		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			ResolveNestedProperties(savedPropertyManagers, level, index, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
		}
		
		/// <include file='docs.xml' path='doc/member[@name="M:DravoTec.WinForms.Printer.RestorePropertyManagers(System.IO.BinaryReader,System.Int32,System.Int32,System.Boolean)"]/*' />
		[CLSCompliant(false)]
		protected virtual void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			iPropertyManager.RestoreFromState(savedPropertyManagers, level, index);
		}

		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			RestorePropertyManagers(savedPropertyManagers, level, index, reverseOperations);
		}
		
		/// <include file='docs.xml' path='doc/member[@name="M:DravoTec.WinForms.Printer.ResetDirty"]/*' />
		protected virtual void ResetDirty()
		{
			iPropertyManager.ResetDirty();
		}

		void IPropertyManagerContainer.ResetDirty()
		{
			ResetDirty();
		}
		
		/// <include file='docs.xml' path='doc/member[@name="M:DravoTec.WinForms.Printer.MakeSetDirty"]/*' />
		protected virtual void MakeSetDirty()
		{
			iPropertyManager.MakeSetDirty();
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
			MakeSetDirty();
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			Save(writer);
		}

		/// <include file='docs.xml' path='doc/member[@name="M:DravoTec.WinForms.Printer.Save(SysaVo.WinForms.Internal.IPersistWriter)"]/*' />
		[CLSCompliant(false)]
		protected virtual void Save(IPersistWriter writer)
		{
			// the manager's own state is written first; each property after it is written only
			// when the manager says it should be for this writer, except Margins, which is always
			// written.
			iPropertyManager.Save(writer);
			if (iPropertyManager.ShouldSerialize(writer, PropertyIndexes.ForceColorsIndex))
			{
				writer.Write("ForceColors", iForceColors);
			}
			if (iPropertyManager.ShouldSerialize(writer, PropertyIndexes.UsePrinterResolutionIndex))
			{
				writer.Write("UsePrinterResolution", iUsePrinterResolution);
			}
			if (iPropertyManager.ShouldSerialize(writer, PropertyIndexes.CompressIndex))
			{
				writer.Write("Compress", iCompress);
			}
			if (iPropertyManager.ShouldSerialize(writer, PropertyIndexes.OrientationIndex))
			{
				writer.WriteEnum("Orientation", (ulong)iOrientation, typeof(PageOrientation));
			}
			writer.WriteObject("Margins", iMargins, typeof(PrintMargins));
			if (iPropertyManager.ShouldSerialize(writer, PropertyIndexes.DrawBackgroundIndex))
			{
				writer.Write("DrawBackground", iDrawBackground);
			}
		}

		void IPersistable.Load(IPersistReader reader)
		{
			Load(reader);
		}

		/// <include file='docs.xml' path='doc/member[@name="M:DravoTec.WinForms.Printer.Load(SysaVo.WinForms.Internal.IPersistReader)"]/*' />
		[CLSCompliant(false)]
		protected virtual void Load(IPersistReader reader)
		{
			iPropertyManager.Load(reader);
			// when the stream was not written sparse, every property absent from it is reset to
			// its default, so loading replaces all earlier settings; with sparse writing an absent
			// property keeps its current value.
			bool		resetUnread = (reader.Style & PersistWriteStyle.SparseWrite) == 0;
			bool		read = false;
			if (iPropertyManager.ShouldSerialize(reader, PropertyIndexes.ForceColorsIndex))
			{
				bool		forceColors = false;
				read = reader.Read("ForceColors", ref forceColors);
				if (read)
					iForceColors = iPropertyManager.Set<bool>(forceColors, PropertyIndexes.ForceColorsIndex);
			}
			if (resetUnread && !read)
			{
				ResetForceColors();
			}
			// read is cleared before each property, otherwise a property skipped by
			// ShouldSerialize would take over the flag left by the one before it.
			read = false;
			if (iPropertyManager.ShouldSerialize(reader, PropertyIndexes.UsePrinterResolutionIndex))
			{
				bool		usePrinterResolution = false;
				read = reader.Read("UsePrinterResolution", ref usePrinterResolution);
				if (read)
					iUsePrinterResolution = iPropertyManager.Set<bool>(usePrinterResolution, PropertyIndexes.UsePrinterResolutionIndex);
			}
			if (resetUnread && !read)
			{
				ResetUsePrinterResolution();
			}
			read = false;
			if (iPropertyManager.ShouldSerialize(reader, PropertyIndexes.CompressIndex))
			{
				bool		compress = false;
				read = reader.Read("Compress", ref compress);
				if (read)
					iCompress = iPropertyManager.Set<bool>(compress, PropertyIndexes.CompressIndex);
			}
			if (resetUnread && !read)
			{
				ResetCompress();
			}
			read = false;
			if (iPropertyManager.ShouldSerialize(reader, PropertyIndexes.OrientationIndex))
			{
				PageOrientation		orientation = (PageOrientation)reader.ReadEnum("Orientation", typeof(PageOrientation), out read);
				if (read)
					iOrientation = iPropertyManager.Set<PageOrientation>(orientation, PropertyIndexes.OrientationIndex);
			}
			if (resetUnread && !read)
			{
				ResetOrientation();
			}
			read = false;
			if (iPropertyManager.ShouldSerialize(reader, PropertyIndexes.MarginsIndex))
			{
				// the current margins object is handed to the reader along with the type.
				PrintMargins		margins = (PrintMargins)reader.ReadObject("Margins", iMargins, typeof(PrintMargins), out read);
				if (read)
					iMargins = margins;
			}
			// margins have no Reset method; left null, they make iPrepareComponents and PageSetup
			// keep the page settings' own margins.
			if (resetUnread && !read)
			{
				// Later check whether the Margins objects is not null.
				iMargins = null;
			}
			read = false;
			if (iPropertyManager.ShouldSerialize(reader, PropertyIndexes.DrawBackgroundIndex))
			{
				bool		drawBackground = false;
				read = reader.Read("DrawBackground", ref drawBackground);
				if (read)
					iDrawBackground = iPropertyManager.Set<bool>(drawBackground, PropertyIndexes.DrawBackgroundIndex);
			}
			if (resetUnread && !read)
			{
				ResetDrawBackground();
			}
		}

		/// <summary>
		/// each ShouldSerialize method reports whether the manager marks that property as set, and
		/// its Reset method stores the default the manager returns.
		/// </summary>
		private bool ShouldSerializeForceColors()
		{
			return iPropertyManager.IsSet(PropertyIndexes.ForceColorsIndex);
		}
		
		/// <include file='docs.xml' path='doc/member[@name="M:DravoTec.WinForms.Printer.ResetForceColors"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetForceColors()
		{
			iForceColors = iPropertyManager.Reset(PropertyIndexes.ForceColorsIndex, false);
		}

		private bool ShouldSerializeUsePrinterResolution()
		{
			return iPropertyManager.IsSet(PropertyIndexes.UsePrinterResolutionIndex);
		}
		
		/// <include file='docs.xml' path='doc/member[@name="M:DravoTec.WinForms.Printer.ResetUsePrinterResolution"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetUsePrinterResolution()
		{
			iUsePrinterResolution = iPropertyManager.Reset(PropertyIndexes.UsePrinterResolutionIndex, false);
		}
		
		private bool ShouldSerializeCompress()
		{
			return iPropertyManager.IsSet(PropertyIndexes.CompressIndex);
		}
		
		/// <include file='docs.xml' path='doc/member[@name="M:DravoTec.WinForms.Printer.ResetCompress"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetCompress()
		{
			iCompress = iPropertyManager.Reset(PropertyIndexes.CompressIndex, false);
		}
		
		private bool ShouldSerializeOrientation()
		{
			return iPropertyManager.IsSet(PropertyIndexes.OrientationIndex);
		}
		
		/// <include file='docs.xml' path='doc/member[@name="M:DravoTec.WinForms.Printer.ResetOrientation"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetOrientation()
		{
			// Default means iPrepareComponents leaves the Landscape setting of the document's page
			// settings as it is.
			iOrientation = iPropertyManager.Reset<PageOrientation>(PropertyIndexes.OrientationIndex, PageOrientation.Default);
		}
		
		private bool ShouldSerializeDrawBackground()
		{
			return iPropertyManager.IsSet(PropertyIndexes.DrawBackgroundIndex);
		}
		
		/// <include file='docs.xml' path='doc/member[@name="M:DravoTec.WinForms.Printer.ResetDrawBackground"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetDrawBackground()
		{
			iDrawBackground = iPropertyManager.Reset(PropertyIndexes.DrawBackgroundIndex, false);
		}
		
		/// <summary>
		/// declared below the methods that use it, but like every field initializer it runs before
		/// the constructor body.
		/// </summary>
		private PropertyManager		iPropertyManager = new PropertyManager(iPropertyNames, new int[]{PropertyIndexes.MarginsIndex});

		/// <include file='docs.xml' path='doc/member[@name="M:DravoTec.WinForms.Printer.#ctor"]/*' />
		public Printer()
		{
			// margins start at 50 on all four sides; a later Load that does not read them may set
			// them to null.
			iMargins = new PrintMargins(50, 50, 50, 50);
		}

		internal Printer(Chart chart): this()
		{
			iChart = chart;
			iAmbient = chart;
		}

		void IDisposable.Dispose()
		{
			// only a document created and not yet printed or previewed is still held here; the
			// print methods dispose their own.
			if (iPrintDocument != null)
				iPrintDocument.Dispose();
		}

		void IRequiresAmbient.SetAmbient(IAmbient ambient)
		{
			iAmbient = ambient;
			// the cast requires the ambient to be a Chart; any other IAmbient throws
			// InvalidCastException here.
			iChart = (Chart)ambient;
		}
		
		private void iPrepareComponents()
		{
			// returns early when a document exists, so its settings and handlers are kept.
			if (iPrintDocument != null)
				return;
			iPrintDocument = new PrintDocument();
			if (iOrientation != PageOrientation.Default)
				iPrintDocument.DefaultPageSettings.Landscape = iOrientation == PageOrientation.Landscape;
			// the first title names the print job when titles are serialized and it is plain text;
			// otherwise the ambient's string table supplies the name for "Chart".
			if (iChart.ShouldSerializeTitles() && iChart.Titles[0] != null && !iChart.Titles[0].RichText)
				iPrintDocument.DocumentName = iChart.Titles[0].Text;
			else
				iPrintDocument.DocumentName = ((IStringAmbient)iAmbient).GetStringFromTable("Chart");
			if (iMargins != null)
				iPrintDocument.DefaultPageSettings.Margins = (System.Drawing.Printing.Margins)iMargins;
			// these handlers drive the whole print job, so each document built here gets them
			// once.
			iPrintDocument.BeginPrint += iOnPrintDocumentBeginPrint;
			iPrintDocument.EndPrint += iOnPrintDocumentEndPrint;
			iPrintDocument.PrintPage += iOnPrintDocumentPrintPage;
			// each new document starts by printing a page range; Print or PrintDialog switches to
			// selection afterwards.
			iPrintRangeSelection = false;
		}

		/// <include file='docs.xml' path='doc/member[@name="P:DravoTec.WinForms.Printer.Document"]/*' />
		public System.Drawing.Printing.PrintDocument Document
		{
			get
			{
				// the document is created on first access, with the current settings and handlers.
				if (iPrintDocument == null)
					iPrepareComponents();
				return iPrintDocument;
			}
			set
			{
				// the printer owns the document from here on: the previous one is disposed, and
				// the new one is disposed by Dispose or by the next print method.
				if (iPrintDocument != null)
				{
					iPrintDocument.Dispose();
				}
				iPrintDocument = value;
			}
		}

		/// <include file='docs.xml' path='doc/member[@name="M:DravoTec.WinForms.Printer.Print"]/*' />
		public void Print()
		{
			// 0 and 0 print every page: BeginPrint turns FromPage 0 into 1 and the first PrintPage
			// turns ToPage 0 into the last page.
			Print(0, 0);
		}

		/// <include file='docs.xml' path='doc/member[@name="M:DravoTec.WinForms.Printer.Print(System.Int32,System.Int32)"]/*' />
		public void Print(int fromPage, int toPage)
		{
			iPrepareComponents();
			// -1 for both prints the current view as one page; any other negative bound leaves
			// that printer setting unchanged.
			if (fromPage == -1 && toPage == -1)
			{
				iPrintRangeSelection = true;
			}
			else
			{
				if (fromPage >= 0)
					iPrintDocument.PrinterSettings.FromPage = fromPage;
				if (toPage >= 0)
					iPrintDocument.PrinterSettings.ToPage = toPage;
			}
			// PrintDocument.Print runs BeginPrint, each PrintPage and EndPrint before it returns,
			// so the document can be disposed right after.
			iPrintDocument.Print();
			iPrintDocument.Dispose();
			iPrintDocument = null;
		}

		/// <include file='docs.xml' path='doc/member[@name="M:DravoTec.WinForms.Printer.PrintDialog"]/*' />
		public DialogResult PrintDialog()
		{
			return PrintDialog(false);
		}

		/// <include file='docs.xml' path='doc/member[@name="M:DravoTec.WinForms.Printer.PrintDialog(System.Boolean)"]/*' />
		public DialogResult PrintDialog(bool fromTo)
		{
			DialogResult			result;
			iPrepareComponents();
			// selection is always offered; choosing it prints the current view as a single page.
			PrintDialog		dialog = new PrintDialog();
			dialog.Document = iPrintDocument;
			dialog.AllowSomePages = fromTo;
			dialog.AllowSelection = true;
			result = dialog.ShowDialog(iChart);
			if (result == DialogResult.OK)
			{
				iPrintDocument = dialog.Document;
				iPrintRangeSelection = dialog.PrinterSettings.PrintRange == PrintRange.Selection;
				// any exception thrown while printing is dropped and OK is still returned.
				try
				{
					iPrintDocument.Print();
				}
				catch {}
			}
			dialog.Dispose();
			// the document is disposed whether or not it was printed, so the next call builds a
			// new one.
			iPrintDocument.Dispose();
			iPrintDocument = null;
			return result;
		}

		/// <include file='docs.xml' path='doc/member[@name="M:DravoTec.WinForms.Printer.PrintPreview"]/*' />
		public DialogResult PrintPreview()
		{
			// the preview dialog prints the document into the preview, which runs the same
			// BeginPrint, PrintPage and EndPrint handlers.
			iPrepareComponents();
			PrintPreviewDialog			dialog = new PrintPreviewDialog();
			dialog.Document = iPrintDocument;
			DialogResult				result = dialog.ShowDialog(iChart);
			dialog.Dispose();
			iPrintDocument.Dispose();
			iPrintDocument = null;
			return result;
		}

		/// <include file='docs.xml' path='doc/member[@name="M:DravoTec.WinForms.Printer.PageSetup"]/*' />
		public DialogResult PageSetup()
		{
			// the dialog edits a fresh PageSettings rather than the document, with paper and
			// printer choices hidden.
			PageSetupDialog		psd = new PageSetupDialog();
			PageSettings		ps = new PageSettings();
			if (iOrientation != PageOrientation.Default)
				ps.Landscape = iOrientation == PageOrientation.Landscape;
			if (iMargins != null)
				ps.Margins = (System.Drawing.Printing.Margins)iMargins;
			psd.PageSettings = ps;
			psd.AllowPaper = false;
			psd.AllowPrinter = false;
			DialogResult		result = psd.ShowDialog(iChart);
			if (result == DialogResult.OK)
			{
				// on OK the fields are set directly, not through iPropertyManager.Set as the
				// property setters do, and Orientation becomes Landscape or Portrait, never
				// Default.
				iMargins = new PrintMargins(ps.Margins);
				iOrientation = ps.Landscape ? 
					PageOrientation.Landscape: PageOrientation.Portrait;
			}
			return result;
		}

		private void iOnPrintDocumentBeginPrint(object sender, PrintEventArgs e)
		{
			// this flag reaches Frame.EndPaint in EndPrint when no page was laid out; otherwise
			// BeginPaint replaces it.
			iLayoutFlag = LayoutFlag.FullLayout | LayoutFlag.NoVisible | LayoutFlag.Interactive;
			// BeginUpdate and the decrement of IgnoreLayout are undone by the increment and
			// CancelUpdate in EndPrint.
			iChart.BeginUpdate(); --iChart.Frame.IgnoreLayout;
			if (iPrintRangeSelection)
			{
				// a selection prints exactly one page.
				iPages = iPagesTo = 1;
			}
			else
			{
				iPages = iPrintDocument.PrinterSettings.FromPage;
				iPagesTo = iPrintDocument.PrinterSettings.ToPage;
				// a FromPage of 0 or below starts at page 1.
				if (iPages <= 0)
					iPages = 1;
			}
			iCurrentChartStyle = iChart.ExtraStyle;
			// a zoom the chart has painted is printed as one not painted yet: the pages lay it out from its view (the one at the control's size), not from the screen's pixel total
			iChart.RecalculateBounds();
			foreach (Axis axis in iChart.GetAllAxes(true))
			{
				if (axis != null && axis.Zoomed)
					axis.FreezeCurrentView = true;
			}
			iChart.SaveViews(out iCurrentScrollPositions, out iCurrentViews);
			// Compress clears Monochrome first, but the next step sets it again for a printer
			// without colour unless ForceColors is true.
			if (iCompress)
				iChart.ExtraStyle &= ~ChartStyles.Monochrome;
			if (!iPrintDocument.PrinterSettings.SupportsColor && !iForceColors)
				iChart.ExtraStyle |= ChartStyles.Monochrome;
			// with UsePrinterResolution the scale takes the printer's dots per inch, which
			// PrintPage uses to turn the margins into printer pixels; 0 turns that scaling off.
			ScaleInfoBase	scaleInfo = iAmbient.ScaleInfo;
			if (iUsePrinterResolution)
			{
				scaleInfo.m_logicalUnitsX = (short)iPrintDocument.DefaultPageSettings.PrinterResolution.X;
				scaleInfo.m_logicalUnitsY = (short)iPrintDocument.DefaultPageSettings.PrinterResolution.Y;
			}
			else
			{
				scaleInfo.m_logicalUnitsX = scaleInfo.m_logicalUnitsY = 0;
			}
			iSerializePrintChart = true;
		}

		private void iOnPrintDocumentEndPrint(object sender, PrintEventArgs e)
		{
			// the units go back to 0 before the views are restored, so later screen painting is
			// not scaled for the printer.
			iAmbient.ScaleInfo.m_logicalUnitsX = iAmbient.ScaleInfo.m_logicalUnitsY = 0;
			iChart.ExtraStyle = iCurrentChartStyle;
			iChart.RestoreViews(iCurrentScrollPositions, iCurrentViews);
			
			iChart.Frame.EndPaint(null, iLayoutFlag);
			++iChart.Frame.IgnoreLayout;
			iChart.CancelUpdate();
			// the views set again while the update held the paint are painted now
			iChart.Repaint(RepaintFlags.Invalidate);
		}

		private void iOnPrintDocumentPrintPage(object sender, PrintPageEventArgs e)
		{
			IGraphicsEx		graphics;
			PaintBar		paintBar;
			// MarginBounds come in hundredths of an inch; once PageUnit is Pixel they are scaled
			// by the printer's dots per inch over 100.
			Rectangle		margins = e.MarginBounds;
			ScaleInfoBase	scaleInfo = iAmbient.ScaleInfo;

			if (iUsePrinterResolution)
			{
				e.Graphics.PageUnit = GraphicsUnit.Pixel;
				margins.X = AlphaColors.MulDiv(margins.X, scaleInfo.m_logicalUnitsX, 100);
				margins.Width = AlphaColors.MulDiv(margins.Width, scaleInfo.m_logicalUnitsX, 100);
				margins.Y = AlphaColors.MulDiv(margins.Y, scaleInfo.m_logicalUnitsY, 100);
				margins.Height = AlphaColors.MulDiv(margins.Height, scaleInfo.m_logicalUnitsY, 100);
			}

			graphics = new GraphicsEx(e.Graphics);
			// without DrawBackground only the chart contents are printed, with no background or
			// border.
			paintBar = PaintBar.Adornments | PaintBar.EmptyPageWhenNoData;
			if (iDrawBackground)
			{
				paintBar |= PaintBar.Background | PaintBar.Border;
			}

			// on the first page of a job the chart is laid out into the page margins, and the page
			// count and scroll step are taken from that layout.
			if (iSerializePrintChart)
			{
				iSerializePrintChart = false;
				iChart.Repaint(RepaintFlags.SizeChanged | RepaintFlags.CommandsOther | RepaintFlags.CommandsGallery | 
					RepaintFlags.Commands3D | RepaintFlags.CommandsAxis);
				iChart.Frame.BeginPaint(graphics, ref margins, paintBar, out iPaintFlag, out iLayoutFlag);
				// the pages scroll from the view laid out for them, also before the first page is painted
				iChart.AxisX.FreezeCurrentView = false;
				int			pageCount = 0;
				int			pointsPerPage = scaleInfo.m_pointsPerPage;
				double		min, max;
				iChart.AxisX.GetScaleRange(out min, out max);
				// a scrolled page holds the points it shows whole (a view laid out from pixels, or a drag ending a pixel or two short, may miss one by a hair); the next page starts at the point after them
				if (pointsPerPage < scaleInfo.m_pointCount)
					pointsPerPage = Math.Max((int)(max - min + 0.1), 1);
				// for example 95 points, 20 per page and a scale range of 0 to 19.98 give 20
				// points per page, a scroll of 20 × ScrollPageSize / 19.98 per page, and (95 + 19)
				// / 20 = 5 pages.
				iPageScroll = pointsPerPage * iChart.AxisX.ScrollPageSize / (max - min);
				// when no points fit a page the count stays 0, so iPagesTo and iPages become 0 and
				// exactly one page is printed.
				if (pointsPerPage != 0)
					pageCount = (scaleInfo.m_pointCount + pointsPerPage - 1) / pointsPerPage;
				// a ToPage of 0 or past the end prints to the last page; ToPage 9 with 5 pages
				// stops at 5.
				if (iPagesTo <= 0 || iPagesTo > pageCount)
				{
					iPagesTo = pageCount;
				}
				// a FromPage beyond the end prints only the last page.
				if (iPages > iPagesTo)
				{
					iPages = iPagesTo;
				}
				iCurrentPage = iPages;
			}

			if (!iPrintRangeSelection)
			{
				// page n starts at (n - 1) × iPageScroll, so page 1 is scrolled to 0.
				iChart.AxisXCollection.ScrollTo((iCurrentPage - 1) * iPageScroll);
			}

			// the page is painted straight onto the printer graphics, with no double buffer.
			paintBar |= PaintBar.Immediate | PaintBar.DoubleBufferDisable;
			iChart.Frame.Paint(graphics, ref margins, paintBar, Rectangle.Empty);
			++iCurrentPage; 
			// the print job ends once the page after iPagesTo would come next.
			e.HasMorePages = iCurrentPage <= iPagesTo;
		}

		/// <include file='docs.xml' path='doc/member[@name="P:DravoTec.WinForms.Printer.ForceColors"]/*' />
		public bool ForceColors
		{
			get{return iForceColors;}
			set{iForceColors = iPropertyManager.Set<bool>(value, PropertyIndexes.ForceColorsIndex);}
		}
		
		/// <include file='docs.xml' path='doc/member[@name="P:DravoTec.WinForms.Printer.Compress"]/*' />
		public bool Compress
		{
			get{return iCompress;}
			set{iCompress = iPropertyManager.Set<bool>(value, PropertyIndexes.CompressIndex);}
		}

		/// <include file='docs.xml' path='doc/member[@name="P:DravoTec.WinForms.Printer.UsePrinterResolution"]/*' />
		public bool UsePrinterResolution
		{
			get{return iUsePrinterResolution;}
			set{iUsePrinterResolution = iPropertyManager.Set<bool>(value, PropertyIndexes.UsePrinterResolutionIndex);}
		}
		
		/// <include file='docs.xml' path='doc/member[@name="P:DravoTec.WinForms.Printer.Orientation"]/*' />
		public PageOrientation Orientation
		{
			get{return iOrientation;}
			set{iOrientation = iPropertyManager.Set<PageOrientation>(value, PropertyIndexes.OrientationIndex);}
		}
		
		/// <include file='docs.xml' path='doc/member[@name="P:DravoTec.WinForms.Printer.Margins"]/*' />
		public System.Drawing.Printing.Margins Margins
		{
			get{return iMargins;}
			set{iMargins = iPropertyManager.Set<PrintMargins>(new PrintMargins(value), PropertyIndexes.MarginsIndex);}
		}
		
		/// <include file='docs.xml' path='doc/member[@name="P:DravoTec.WinForms.Printer.DrawBackground"]/*' />
		public bool DrawBackground
		{
			get{return iDrawBackground;}
			set{iDrawBackground = iPropertyManager.Set<bool>(value, PropertyIndexes.DrawBackgroundIndex);}
		}
		
		/// <include file='docs.xml' path='doc/member[@name="P:DravoTec.WinForms.Printer.CurrentPage"]/*' />
		public int CurrentPage
		{
			// during printing this is the number of the next page; after a job it is one past the
			// last page printed.
			get{return iCurrentPage;}
		}

		/// <summary>
		/// these values index iPropertyNames and the manager's properties, so both must keep the
		/// same order.
		/// </summary>
		private static class PropertyIndexes
		{
			public const int ForceColorsIndex = 0;
			public const int UsePrinterResolutionIndex = 1;
			public const int CompressIndex = 2;
			public const int OrientationIndex = 3;
			public const int MarginsIndex = 4;
			public const int DrawBackgroundIndex = 5;
		}
	}
}
