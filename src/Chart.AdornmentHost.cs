/*
 * Implements the chart's adornment-host hooks and the internal helpers behind them: repaint-flag
 * expansion, a palette-name cache shared across instances, lazy creation of series attributes,
 * highlight-state lookup, and back-color and border-title handling for adornments. ProcessRepaint
 * widens a request into every flag it implies and merges the result into the scale's pending
 * updates. LoadSeriesData and EnsureSeriesAttributes share the SeriesAttributes field, and both
 * skip data work while designer output is being loaded. The IAdornmentHost methods convert
 * adornment color values to the chart's own ElementColor values before using them.
 */
using System;
using System.Drawing;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	public partial class Chart
	{
		/// <summary>
		/// Expands the flags in cascading order, so later checks also see bits added by earlier
		/// ones. For example, DataBind adds RecalcLayout, which adds the four margins and
		/// Invalidate, and the margins then add SizeChanged. The caller's variable receives the
		/// expanded set by ref, and the same set is OR-ed into pending updates, so earlier requests
		/// are kept.
		/// </summary>
		private void ProcessRepaint(ref DravoTec.WinForms.Internal.RepaintFlags flags)
        {
            if ((flags & RepaintFlags.AttributesChanged) != 0)
            {
                this.OnAttributesChanged(EventArgs.Empty);
            }

            // A data rebind or rescale invalidates the layout, so it is handled as a layout
            // request.
            if ((flags & (RepaintFlags.DataBind | RepaintFlags.RecalcScale)) != 0)
            {
                flags |= RepaintFlags.RecalcLayout;
            }

            if ((flags & RepaintFlags.RecalcLayout) != 0)
            {
                flags |= RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin | RepaintFlags.BottomMargin | RepaintFlags.Invalidate;
            }

            // Any margin, 3D, series-order or command change sets SizeChanged. This check must
            // stay after the margin expansion above, or layout requests would miss it.
            if ((flags & (RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin | RepaintFlags.BottomMargin | RepaintFlags.Update3D | RepaintFlags.ReorderSeries | RepaintFlags.CommandsOther | RepaintFlags.CommandsGallery | RepaintFlags.Commands3D | RepaintFlags.CommandsAxis)) != 0)
            {
                flags |= RepaintFlags.SizeChanged;
            }

            this.chartScale.m_pendingUpdates |= flags;
        }

		/// <summary>
		/// Fills the palette-name array once per process and shares it. The instance check skips
		/// the lock on later calls, and the static check inside the lock makes sure that racing
		/// instances fill the array only once.
		/// </summary>
		private void InitializePalettes()
		{
            if (this.loadedSubPalettes == null)
            {
                // The lock is taken on the Chart type because subPaletteNames is static and shared
                // by every Chart.
                lock (typeof(Chart))
                {
                    if (subPaletteNames == null)
                    {
                        // The array has 11 slots. Across the calls below, the non-negative indices
                        // passed are 0 through 10, each used once, so every slot is targeted.
                        subPaletteNames = new string[11];
                        defaultPaletteInstance.GetSubPalettes("Default", subPaletteNames, new int[1]);
                        defaultPaletteInstance.GetSubPalettes("DravoTec7", subPaletteNames, new int[] { 1 });
                        defaultPaletteInstance.GetSubPalettes("Schemes", subPaletteNames, new int[] { -1, 2, 7, 9 });
                        defaultPaletteInstance.GetSubPalettes("Schemes2", subPaletteNames, new int[] { -1, 3, 6 });
                        defaultPaletteInstance.GetSubPalettes("DravoTec6", subPaletteNames, new int[] { -1, -1, 5, 4 });
                        defaultPaletteInstance.GetSubPalettes("Schemes3", subPaletteNames, new int[] { 8 });
                        defaultPaletteInstance.GetSubPalettes("HighContrast", subPaletteNames, new int[] { 10 });
                        defaultPaletteInstance.GetSubPalettes("Belltown", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Blues", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Breeze", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Cardinal", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Citrus", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Granite", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Greens", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Jet", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Lacquer", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Lichen", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Magentas", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Metro", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Mobile", subPaletteNames, new int[] { -1, -1 });
                        defaultPaletteInstance.GetSubPalettes("Mono", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Obsidian", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Oranges", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Petal", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Plastic", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Pocket", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Purples", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Reds", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Reflector", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Robot", subPaletteNames, new int[] { -1, -1 });
                        defaultPaletteInstance.GetSubPalettes("SP_Classic", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("SP_Default", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("SP_Simple", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Verdant", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Vintage", subPaletteNames, new int[] { -1 });
                        defaultPaletteInstance.GetSubPalettes("Wheat", subPaletteNames, new int[] { -1 });
                    }

                    // Every instance references the same array. Changing an element here changes
                    // it for all charts.
                    this.loadedSubPalettes = subPaletteNames;
                }
            }
		}

		/// <summary>
		/// Returns false whenever SeriesAttributes is null, even if globalAttributes.MultiMask is
		/// nonzero.
		/// </summary>
		internal bool IsMultiMaskSet()
		{
            if (this.SeriesAttributes != null)
            {
                return !(this.globalAttributes.MultiMask == 0);
            }

            return false;
        }

		/// <summary>
		/// Does nothing while the chart loads designer output or serializes, so neither the series
		/// state nor the data values are touched during those phases.
		/// </summary>
		internal void EnsureSeriesAttributes()
		{
            if (this.IsInitializingFromDesignerOutput || this.IsSerializing)
            {
                return;
            }

            if (this.SeriesAttributes == null)
            {
                this.SeriesAttributes = new SeriesAttributesCollection(this);
            }

            // RandomIfNeeded is called only when no data provider is set.
            if (this.DataSourceSettings.DataProvider == null)
            {
                ((IDataEx)this.dataValues).RandomIfNeeded(false);
            }

            // Runs every time, so series that were added to the data after the collection was
            // created still get attributes.
            this.SeriesAttributes.AddMissingSeries(this.chartData);
        }

		private bool HasClickEvent
		{
			get
			{
                return !((this.internalFlags & ChartFlags.HasClickEvent) == 0);
			}
		}

		/// <summary>
		/// Creates the collection on first use. If a data source exists but no series are loaded
		/// yet, it reads the data first, and then it adds attributes for the series. During
		/// designer initialization it only creates the empty collection, and the later
		/// EnsureSeriesAttributes call returns early.
		/// </summary>
		private void LoadSeriesData()
		{
            if (this.SeriesAttributes == null)
            {
                this.SeriesAttributes = new SeriesAttributesCollection(this);
                if (!this.IsInitializingFromDesignerOutput)
                {
                    if (this.Data.Series == 0 && this.DataSourceSettings.DataSource != null)
                    {
                        this.DataSourceSettings.ReadData();
                    }

                    this.SeriesAttributes.AddMissingSeries(this.chartData);
                }
            }

            this.EnsureSeriesAttributes();
        }

		/// <summary>
		/// When the active chartData is not dataValues and a series store exists, the store's
		/// collection is returned in place of SeriesAttributes.
		/// </summary>
		internal SeriesAttributesCollection RawSeriesAttributes
		{
			get
			{
                if (this.chartData != this.dataValues && this.seriesStore != null)
                {
                    return this.seriesStore.SeriesCollection;
                }

                return this.SeriesAttributes;
			}
		}

		/// <summary>
		/// Before a painter exists, the result is always Normal.
		/// </summary>
		internal HighlightState GetHighlightState(int series, int point)
		{
            DravoTec.WinForms.Internal.Highlight.HighlightType highlightType;
            DravoTec.WinForms.Internal.Highlight.SeriesPointInfo seriesPointInfo;
            if (this.painter == null)
            {
                return HighlightState.Normal;
            }

            seriesPointInfo = new DravoTec.WinForms.Internal.Highlight.SeriesPointInfo();
            // A series of -1 selects a point-only lookup even when point is negative. For example,
            // (-1, 3) queries Point 3, (2, -1) queries Series 2, and (2, 3) queries SeriesPoint
            // (2, 3).
            if (series == -1)
            {
                highlightType = DravoTec.WinForms.Internal.Highlight.HighlightType.Point;
                seriesPointInfo.Point = point;
            }
            else if (point < 0)
            {
                highlightType = DravoTec.WinForms.Internal.Highlight.HighlightType.Series;
                seriesPointInfo.Series = series;
            }
            else
            {
                highlightType = DravoTec.WinForms.Internal.Highlight.HighlightType.SeriesPoint;
                seriesPointInfo.Series = series;
                seriesPointInfo.Point = point;
            }

            return this.painter.m_highlightManager.GetState(highlightType, seriesPointInfo);
        }

        /// <summary>
        /// Stores the color through the property manager, then copies the stored value to the base
        /// Control. This keeps the control's own BackColor in step with the chart's field.
        /// </summary>
        void DravoTec.WinForms.Adornments.Internal.IAdornmentHost.SetBackColor(Color color)
        {
            this.ResetBackColorElementIfEmpty(color);
            this.backColor = this.propertyManager.Set<Color>(color, 18);
            base.BackColor = this.backColor;
        }

        void DravoTec.WinForms.Adornments.Internal.IAdornmentHost.SetBackColor(AdornmentElementColor color)
        {
            this.backColorElement = ToElementColor(color);
        }

        Color DravoTec.WinForms.Adornments.Internal.IAdornmentHost.GetElementColor(AdornmentElementColor color)
        {
            return ((DravoTec.WinForms.Internal.IDisplayAmbient)this).GetElementColor(ToElementColor(color));
        }

        /// <summary>
        /// Values other than the four handled cases map to Background, so an unrecognized value
        /// does not throw.
        /// </summary>
        private static DravoTec.WinForms.Internal.ElementColor ToElementColor(AdornmentElementColor color)
        {
            switch (color)
            {
                case AdornmentElementColor.Background:
                    return DravoTec.WinForms.Internal.ElementColor.Background;
                case AdornmentElementColor.AlternateBackground:
                    return DravoTec.WinForms.Internal.ElementColor.AlternateBackground;
                case AdornmentElementColor.Border:
                    return DravoTec.WinForms.Internal.ElementColor.Border;
                case AdornmentElementColor.BorderLight:
                    return DravoTec.WinForms.Internal.ElementColor.BorderLight;
            }

            return DravoTec.WinForms.Internal.ElementColor.Background;
        }

		/// <summary>
		/// Looks for a title that is docked at the top with ShowInBorder set. If there is no title
		/// collection or no matching title, it returns early and frame.Title is left unchanged.
		/// </summary>
		void DravoTec.WinForms.Adornments.Internal.IAdornmentHost.DrawTitle(IGraphicsEx graphics, int top, ref Rectangle bounds)
		{
            Title title;
            ChartPainter painter;

            if (this.TitleCollection == null)
            {
                return;
            }

            title = this.TitleCollection.FindDocked(DockArea.Top, TitleOptions.ShowInBorder);
            if (title == null)
            {
                return;
            }

            // A non-null graphics paints the title into bounds, which can be updated by ref, and
            // marks it PaintedInBorder. A null graphics only sets flag f. In both cases the title
            // is recorded on the frame.
            if (graphics != null)
            {
                painter = new ChartPainter(graphics);
                title.Paint(painter, (Rectangle[])null, ref bounds, true, HighlightState.Normal);
                title.Flags |= TitleOptions.PaintedInBorder;
            }
            else
            {
                title.Flags |= TitleOptions.f;
            }

            this.frame.Title = title;
        }
	}
}
