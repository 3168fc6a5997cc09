/*
 * Moves the chart's settings and data in and out of streams and files, and paints the chart to
 * other targets. Import and the format switch in WriteFormat pick a persist reader or writer for
 * binary, template or XML content and hand it to Load or Save. Text goes through a temporary
 * TextProvider data source, and images go through bitmap or metafile rendering. When the chart is
 * painted at a size other than the control's, each axis's scroll position and frozen view are
 * saved first and restored afterwards, so the on-screen layout is rebuilt.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using System.Xml;

using SysaVo.WinForms;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;
using System.ComponentModel.Design.Serialization;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Data.Internal;

namespace DravoTec.WinForms
{
	public partial class Chart : 
        Control
		, IPropertyManagerContainer, IFrameClient, IAdornmentHost, IContainerX
        , IDualData, IDataAmbient, IAmbient, IFrameAmbient, IDisplayAmbient
        , IStringAmbient, ILinkHost, IPaintDCHost, IPersistable
        , IItemSelectionProvider, IToolTipSelectionProvider
        , IListSource, IDataFieldContainer, IReversibleOperationProvider
        , ISerializable, ISupportInitialize, IChartComponent
	{
        /// <summary>
        /// Builds an EmfPlusDual metafile measured in pixels, using g's device only as the
        /// reference. The HDC is held just while the metafile is constructed and is released before
        /// any drawing. With a stream, the metafile records into it and null is returned. Without
        /// one, the in-memory metafile is returned and the caller owns it.
        /// </summary>
        private Metafile RenderMetafile(Stream stream, Size size, Graphics g)
        {
            Metafile metafile;
            IntPtr graphicsHandle = g.GetHdc();
            Rectangle rect = new Rectangle(new Point(0, 0), size);
            if (stream != null)
            {
                metafile = new Metafile(stream, graphicsHandle, rect,
                    MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
            }
            else
            {
                metafile = new Metafile(graphicsHandle, rect,
                    MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
            }
            g.ReleaseHdc(graphicsHandle);

            // as Paint does, the chart on screen gets its views and its layout back
            int[] scrollPositions;
            double[][] views;
            SaveViews(out scrollPositions, out views);
            frame.PaintToMetafile(metafile, size);
            RestoreScreenLayout(scrollPositions, views);

            // Disposing the metafile ends the recording, so the stream holds the finished image.
            // Setting the reference to null keeps the caller from receiving a disposed object.
            if (stream != null)
            {
                metafile.Dispose();
                metafile = null;
            }
            return metafile;
        }

        /// <summary>
        /// The graphics returned by Measure serves only as the reference device, and the image is
        /// rendered at GetDisplaySize(). That graphics is disposed after rendering. When
        /// WriteFormat calls this with a stream, the null result is discarded.
        /// </summary>
        internal Metafile CreateMetafile(Stream stream)
        {
            IGraphicsEx g = Measure();
            Metafile metafile = RenderMetafile(stream, GetDisplaySize(), g.Graphics);
            ((IDisposable)g).Dispose();
            return metafile;
        }

        private void WriteValues(Stream stream, Encoding encoding)
        {
            if (null != chartData)
            {
                // Nothing is written when no chart data exists. The ExportXValues style decides
                // whether X values go into the text output.
                chartData.Write(stream, encoding, HasStyle(ChartStyles.ExportXValues));
            }
		}

		public void Export(FileFormat format, string fileName)
		{
			// File.Create truncates an existing file, so exporting overwrites it.
			Stream stream = File.Create(fileName);
			Export(format, stream);
			stream.Close();
		}

		public void Import(FileFormat format, string fileName)
		{
			// The file is opened read-only with FileShare.Read, so other readers can keep it open.
			// The finally block closes it even when Import throws.
			Stream stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            try
            {
			    Import(format, stream);
            }
            finally
            {
                stream.Close();
            }
		}

		/// <summary>
		/// Binary, template and XML formats become a persist reader that is passed to Load, while
		/// text is read as data rather than as settings. Bitmap and Metafile are not handled here
		/// and fall through to the default, which throws InvalidEnumArgumentException.
		/// </summary>
		public void Import(FileFormat format, Stream stream)
		{
			IPersistReader persist;
			switch (format)
			{
				case FileFormat.Binary:
					persist = new PersistBinaryRead(stream);
					break;
				case FileFormat.BinaryTemplate:
					persist = new PersistBinaryRead(stream);
					((IPersistBase)persist).Style |= PersistableStyle.Template;
					break;
				case FileFormat.Xml:
					persist = new PersistXmlRead(stream, Culture);
					((IPersistBase)persist).FileContents = (int)(fileContents & ~FileContents.NoAliasing);
					break;
				case FileFormat.Text:
					TextReader dataReader = new StreamReader(stream);
					try
					{
						// The text stream is wrapped as a temporary data source. FillFromSchema
						// runs first to build the field settings from the provider's schema, and
						// then ReadData pulls in the values.
						DataSource = new TextProvider(dataReader);
						DataSourceSettings.FillFromSchema();
						DataSourceSettings.ReadData();
                    }
					finally
					{
						dataReader.Close();
						// DataSource is cleared in the finally block, even when reading throws, so
						// the chart is not left bound to a provider whose reader has been closed.
						DataSource = null;
					}
					// Text import has no persist reader to load or dispose, so it returns here.
					return; 
				default:
					throw new InvalidEnumArgumentException("format", (int)format, typeof(FileFormat));
			}
			Load(persist);
			((IDisposable)persist).Dispose();
		}

        /// <summary>
        /// Lets internal callers pass an already created reader to Load. The reader is not disposed
        /// here, so the caller keeps ownership of it.
        /// </summary>
        internal void LoadPersisted(IPersistReader r)
        {
            Load(r);
        }

        /// <summary>
        /// The stream-only overloads of Export and Import both default to Binary, so data written
        /// by one can be read back by the other.
        /// </summary>
        public void Export(Stream stream)
        {
            Export(FileFormat.Binary, stream);
        }

        public void Import(Stream stream)
        {
            Import(FileFormat.Binary, stream);
        }

        /// <summary>
        /// Chooses the content set by format. Binary writes fileContents, BinaryTemplate writes
        /// binaryFileContents instead, and XML writes fileContents without NoAliasing. Text, Bitmap
        /// and Metafile write straight to the stream and return without creating a persist writer.
        /// LoadCurrentAnalysisView runs before every branch, including the text and image ones.
        /// </summary>
        private void WriteFormat(FileFormat format, Stream stream)
		{
			IPersistWriter persist;
			LoadCurrentAnalysisView();
			FileContents contents = fileContents;
			switch (format)
			{
				case FileFormat.Binary:
					persist = new PersistBinaryWrite(stream);
					break;
				case FileFormat.BinaryTemplate:
                    persist = new PersistBinaryWrite(stream);
					contents = binaryFileContents;
					break;
				case FileFormat.Xml:
					persist = new PersistXmlWrite(stream, Culture);
                    contents &= ~FileContents.NoAliasing;
					break;
				case FileFormat.Text:
                    WriteValues(stream, Encoding.Unicode);
					return;
				case FileFormat.Bitmap:
					Export_GetBitmap(stream);
					return;
				case FileFormat.Metafile:
					CreateMetafile(stream);
					return;
				default:
					throw new InvalidEnumArgumentException("format", (int)format, typeof(FileFormat));
			}

            // doAlias is passed as true, so SaveToMemory sets layoutPending before Save runs.
            SaveToMemory(persist, contents, true);
            ((IDisposable)persist).Dispose();
		}

        /// <summary>
        /// Stamps the writer with the content flags and sets layoutPending from doAlias before Save
        /// runs. The result is whatever memoryStream holds after Save. The field is then cleared,
        /// so each call hands its stream out once and the caller takes ownership.
        /// </summary>
        internal MemoryStream SaveToMemory(IPersistWriter persist, FileContents contents, bool doAlias)
		{
			((IPersistBase)persist).FileContents = (int)contents;
			layoutPending = doAlias;
            Save(persist);
			MemoryStream result = memoryStream; 
			memoryStream = null;
			return result; 
		}

        /// <summary>
        /// Resets whole the Chart.
        /// </summary>
        public void Reset()
		{
            // Collections go back to the standard defaults first. A PersistInit reader then
            // reloads default property values through the same Load path that imports use. The
            // scale is reset last, and a full layout recalculation is queued.
            ResetCollections(ChartDefaults.Standard);

            using (PersistInit persist = new PersistInit(0))
			{
				Load(persist);
			}

			if (randomData != null)
				randomData.Reset();

			chartScale.Reset();
			MyInvalidate(RepaintFlags.RecalcLayoutFull);
		}

		/// <summary>
		/// Retrieves the location of a specific marker.
		/// </summary>
		/// <param name="series">The series index.</param>
		/// <param name="point">The index of the point.</param>
		/// <returns>Returns the location of the marker.</returns>
		public Point MarkerToPixel(int series, int point)
		{
			// Uses the live painter when one exists; otherwise a temporary ChartPainter is built
			// for this chart.
			ChartPainter periodicalValueMarker = painter;
			if (periodicalValueMarker == null)
				periodicalValueMarker = new ChartPainter(this, false);

			AttributesBase attributes = periodicalValueMarker.GetSeriesAttributes(series);
			double doubleX = periodicalValueMarker.GetXValue(series, point, attributes.axisX, attributes.typeProp);

			if ((attributes.typeProp & GalleryProp.Centered) == 0)
			{
				double groupWidth = attributes.volume / 100d;
				int paneIndex = attributes.axisY.Pane.Index;
				int groupLength = chartScale.m_paneInfo[paneIndex].sideBySide;
				double barWidthObjectively = groupWidth / groupLength;
				double barWidthSubjectively = (1d - groupWidth) / 2d;
				double lastEndPixel = 0d;

				// Counts the earlier series on the same pane that are also not centered. That
				// count is this series' slot within its side-by-side group.
				for (int sameAxisAttributesIndex = 0; sameAxisAttributesIndex < series; ++sameAxisAttributesIndex)
				{
					AttributesBase sameAxisAttributes = periodicalValueMarker.GetSeriesAttributes(sameAxisAttributesIndex);

					if (sameAxisAttributes.axisY.Pane.Index == paneIndex
						&& (sameAxisAttributes.typeProp & GalleryProp.Centered) == 0)
					{
						lastEndPixel++;
					}
				}

				// volume is the percentage of the category slot that the group fills. Example:
				// volume 80 and sideBySide 2 give groupWidth 0.8, a width of 0.4 per series and a
				// 0.1 margin. A series with one earlier sibling is then centred at doubleX + 0.1 +
				// 1.5 × 0.4, which is doubleX + 0.7.
				doubleX += barWidthSubjectively + (lastEndPixel + 0.5) * barWidthObjectively;
			}

			int pixelX = attributes.axisX.PixelX(chartScale, attributes.axisX.Scale, doubleX);
			// The Y pixel comes straight from the data value at [series, point] on the series' own
			// Y axis.
			int pixelY = attributes.axisY.ValueToPixel(Data[series, point]);
			return new Point(pixelX, pixelY);
		}

		// the scroll positions of the axes and the zooms the chart has not laid out yet, set again after a page or an image of another size
		internal void SaveViews(out int[] scrollPositions, out double[][] views)
		{
			Axis[]		axis = GetAllAxes(true);
			scrollPositions = new int[axis.Length];
			views = new double[axis.Length][];
			Axis		currentAxis;
			int			ix = 0;
			// viewsSaved stays true until RestoreViews clears it.
			viewsSaved = true;
			// Entries follow the order of GetAllAxes(true), and null axes are skipped without
			// advancing ix. RestoreViews must therefore walk the same array in the same order.
			// views[ix] stays null for an axis with no frozen view.
			foreach (Axis a in axis)
			{
				currentAxis = a;
				if (a == null)
					continue;
				// a zoom the chart has not laid out yet is laid out by the pages or the image; it is set again after them
				if (currentAxis.FreezeCurrentView)
				{
					views[ix] = new double[2];
					currentAxis.GetScaleRange(out views[ix][0], out views[ix][1]);
				}
				scrollPositions[ix++] = currentAxis.ScrollPositionPixel;
			}
		}

		internal void RestoreViews(int[] scrollPositions, double[][] views)
		{
			Axis		currentAxis;
			int			ix = 0;
			Axis[]		axis = GetAllAxes(true);
			viewsSaved = false;
			foreach (Axis a in axis)
			{
				currentAxis = a;
				if (a == null)
					continue;
				// Only axes that had a frozen view get their range back. Every axis gets its
				// scroll position back, and this happens after the range is set.
				if (views[ix] != null)
					currentAxis.SetScaleRange(views[ix][0], views[ix][1]);
				currentAxis.ScrollPositionPixel = scrollPositions[ix++];
			}
		}

		// after an image of another size, the chart on screen gets its views back, measures its margins again and is laid out again at its own size
		private void RestoreScreenLayout(int[] scrollPositions, double[][] views)
		{
			RestoreViews(scrollPositions, views);
			Repaint(RepaintFlags.Margins);
			RecalculateBounds();
		}

		public void Paint(Graphics g, Rectangle r, PaintStyles paintFlags)
		{
			RefreshLayout(false, false, true);

			// painted in another size than the control's, the chart on screen gets its views and its layout back
			int[] scrollPositions = null;
			double[][] views = null;
			bool otherSize = r.Size != ClientSize;
			if (otherSize)
				SaveViews(out scrollPositions, out views);

            IGraphicsEx igraphicsEx = new GraphicsEx(g, false);
            // The cast keeps the PaintStyles bits unchanged and adds CalledByChart on top of them.
            PaintBar paintBarStyles = (PaintBar)paintFlags | PaintBar.CalledByChart;

			if ((paintFlags & PaintStyles.Print) != 0)
			{
				Point[] points = new Point[2];
				points[0] = new Point(r.X, r.Y);
				points[1] = new Point(r.Right, r.Bottom);

				// When printing, r is given in page units. Its corners are converted to device
				// coordinates and PageUnit is switched to Pixel, so the frame paints in printer
				// pixels. Example: at 100 dpi with PageUnit set to Inch, corners (1,1) and (3,2)
				// become (100,100) and (300,200), giving a 200 by 100 rectangle.
				g.TransformPoints(CoordinateSpace.Device, CoordinateSpace.Page, points);
                r.X = points[0].X;
                r.Y = points[0].Y;
                r.Width = points[1].X - points[0].X;
                r.Height = points[1].Y - points[0].Y;

				g.PageUnit = GraphicsUnit.Pixel;
				// The printer resolution is stored in the scale for this paint only and is set
				// back to zero at the end.
				chartScale.m_logicalUnitsX = (short)g.DpiX;
				chartScale.m_logicalUnitsY = (short)g.DpiY;

				// A nonzero resolution turns on print scaling and adds NoMetafile to the bar paint
				// flags.
				if (chartScale.m_logicalUnitsX != 0 || chartScale.m_logicalUnitsY != 0)
				{
					paintBarStyles |= PaintBar.NoMetafile;
					chartScale.m_flags |= ScaleFlags.Print;
				}
			}

			// A pending layout recalculation runs here and its flag is cleared, so the frame
			// paints from an initialized scale.
			if ((chartScale.m_pendingUpdates & RepaintFlags.RecalcLayout) != 0)
			{
				chartScale.Initialize();
				chartScale.m_pendingUpdates &= ~RepaintFlags.RecalcLayout;
			}

            frame.PaintToGraphics(igraphicsEx, ref r, paintBarStyles);
			if (otherSize)
				RestoreScreenLayout(scrollPositions, views);

			chartScale.m_logicalUnitsX = chartScale.m_logicalUnitsY = 0;
			igraphicsEx.Dispose();
		}

		/// <summary>
		/// Zooms the Chart viewing window to a percentage of the total chart data.
		/// </summary>
		/// <param name="percentage">Specifies the zooming percentage. Must be a value greater than 0 and less or equal to 100.</param>
		/// <remarks>
		/// <para>If you pass 25 (%), the Chart will be subsequently zoomed to a quarter of the view.</para>
		/// </remarks>
		public void ZoomToPercentage(int percentage)
		{
			Zoom = false;
            RecalculateBounds();

			Rectangle bounds = chartScale.m_plotAreaBounds;
            // Zoom is turned off before the bounds are recalculated, so the plot area is measured
            // unzoomed. mul shrinks that area around its centre. Example: 25 on a 400 by 200 area
            // gives mul -0.375 and an inflate of -150 and -75. That leaves a centred 100 by 50
            // rectangle, which ApplyUserZoom takes as the zoom window. 100 gives mul 0, which
            // keeps the whole area.
            double mul = (percentage / 100d - 1d) / 2d;
            bounds.Inflate((int) (bounds.Width*mul),(int) (bounds.Height*mul));

			Zoom = true;
			ApplyUserZoom(bounds.X, bounds.Y, bounds.Right, bounds.Bottom);
            RecalculateBounds();
        }
		
		/// <summary>
		/// Zooms the Chart viewing window to a selected rectangle of the <see cref="DravoTec.WinForms.Chart.Data"/> grid.
		/// </summary>
		/// <param name="x1">Specifies the zero-based x1 coordinate of the requested zooming window</param>
		/// <param name="y1">Specifies the zero-based y1 coordinate of the requested zooming window</param>
		/// <param name="x2">Specifies the zero-based x2 coordinate of the requested zooming window</param>
		/// <param name="y2">Specifies the zero-based y2 coordinate of the requested zooming window</param>
		public void ZoomToWindow(int x1, int y1, int x2, int y2)
		{
			UpdateSizeNow();
			ApplyUserZoom(x1, y1, x2, y2);
		}

		/// <summary>
		/// Clears all data bindings.
		/// </summary>
		public void ClearBindings()
		{
			if (SeriesAttributes != null)
			{
				SeriesAttributes.Clear();
			}
			AxisXCollection.ClearBindings();
			AllSeries.UnbindError();
            DataSourceSettings.DataFields.Clear();
            DataSourceSettings.Transformers.Clear();
			// RecalcLayout and DataBind are queued together, so the chart binds and lays out again
			// after its binding settings are emptied.
			MyInvalidate(RepaintFlags.RecalcLayout | RepaintFlags.DataBind);
		}

        /// <summary>
        /// Returns early when the provider reports valid for keepCurrent, or when keepCurrent is
        /// set and the provider was already in evaluation state. Otherwise Renew replaces the
        /// provider. With updateBackground set, the background is updated instead of calling
        /// Refresh on the new provider.
        /// </summary>
        private void RefreshLayout(bool reset, bool keepCurrent, bool updateBackground)
        {
            bool wasEvaluation = errorCodeProvider.IsEvaluation();
            if (errorCodeProvider.IsValid(keepCurrent))
                return;

            if (keepCurrent && wasEvaluation)
                return;

            errorCodeProvider = errorCodeProvider.Renew(true, reset);
            if (updateBackground)
            {
                ApplyBackground();
                return;
            }

            errorCodeProvider.Refresh();
        }

        internal void ApplyBackground()
        {
            // Keeps the logo adornment in step with the provider. The logo is detached when the
            // provider is not in evaluation state. It is created and attached only when the
            // provider is in evaluation state and no logo is present, so repeated calls add no
            // duplicates.
            DevStudioLogoAdornment logo = frame.Background as DevStudioLogoAdornment;
            if (!errorCodeProvider.IsEvaluation())
            {
                if (logo != null)
                    logo.Detach();
            }
            else if (logo == null)
            {
                logo = new DevStudioLogoAdornment(this);
                logo.Attach();
            }
        }

        internal int NagMessageHeight
        {
            get
            {
				// Gives 15 only when the provider has nag text and is not valid with keepCurrent
				// set to true; in every other case it gives 0.
				if (errorCodeProvider.GetNagText() == null)
				{
					return 0;
				}
				if (errorCodeProvider.IsValid(true))
				{
					return 0;
				}
				return 15;
            }
        }
	}
}
