/*
 * Supplies the chart's shared services to the parts that ask for them through the IAmbient and
 * IDataAmbient interfaces. These services cover series lookups (visibility, stacking, axes),
 * swapping an axis everywhere it is used, adding data fields, a registry of overlay items, command
 * lookup, smoothing settings for graphics, and layout updates. The legend's item collections are
 * gathered once and cached until ReloadLegendBox clears the cache. When the chart's own data
 * changes size, the series attributes are synced to it and a repaint with layout recalculation is
 * requested.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
    public partial class Chart : Control, IDualData, IAmbient, IDataAmbient
    {
        #region IAmbient Members

        bool IAmbient.HasDataSource => DataSource != null;

        bool IAmbient.IsSeriesVisible(int series)
        {
            return GetSeries(series).Visible;
        }

        bool IAmbient.IsSeriesStacked(int series)
        {
            var sa = GetSeries(series);
            // A series counts as stacked only when its gallery type supports stacking and its own
            // Stacked flag is set; if the gallery lacks the Stacked property, the flag is ignored.
            if ((sa.TypeProp & GalleryProp.Stacked) == 0) return false;
            return sa.Stacked;
        }

        void IAmbient.GetSeriesAxes(int series, out AxisX axisx, out AxisY axisy)
        {
            var sa = GetSeries(series);
            axisx = sa.AxisX;
            axisy = sa.AxisY;
        }

        void IAmbient.OnDataFieldAdded(DataField df)
        {
            // Nothing is registered while designer output is being loaded. Reference fields and
            // fields without a DataPath are never added.
            if (IsInitializingFromDesignerOutput) return;
            if (df == null || df is ReferenceDataField || string.IsNullOrEmpty(df.DataPath)) return;

            // The lookup by ID keeps duplicates out. The field goes into the data source settings
            // first and then into the current analysis view, if one exists.
            if (DataSourceSettings.DataFields.Find(df.ID) == null)
            {
                DataSourceSettings.DataFields.Add(df);
            }

            // A null view list means no analysis views have been created, so only the data source
            // settings get the field.
            if (dataAnalysisViewList == null) return;

            var current = DataAnalysisViews.Current;
            if (current != null)
            {
                if (current.DataFields.Find(df.ID) == null)
                {
                    current.DataFields.Add(df);
                }
            }
        }

        void IAmbient.ReplaceAxis(Axis oldAxis, Axis newAxis)
        {
            // X is checked before Y for each series and for the global attributes. The cast of
            // newAxis therefore has to match the kind of oldAxis, or it throws
            // InvalidCastException.
            foreach (SeriesAttributes a in Series)
            {
                if (a.AxisX == oldAxis) a.AxisX = (AxisX)newAxis;
                else if (a.AxisY == oldAxis) a.AxisY = (AxisY)newAxis;
            }

            if (globalAttributes.AxisX == oldAxis) globalAttributes.AxisX = (AxisX)newAxis;
            else if (globalAttributes.AxisY == oldAxis) globalAttributes.AxisY = (AxisY)newAxis;
        }

        void IAmbient.RegisterOverlayItem(IOverlayItem item)
        {
            // The list is created on first use. The Contains check makes repeated registration
            // harmless, and DrawingAsOverlay tracks whether the item is currently registered.
            if (overlayItems == null)
            {
                overlayItems = new List<IOverlayItem>();
            }

            if (!overlayItems.Contains(item))
            {
                overlayItems.Add(item);
                item.DrawingAsOverlay = true;
            }
        }

        void IAmbient.UnregisterOverlayItem(IOverlayItem item)
        {
            if (overlayItems != null)
            {
                if (overlayItems.Contains(item))
                {
                    overlayItems.Remove(item);
                    item.DrawingAsOverlay = false;
                }
            }
        }

        SysaVo.WinForms.Internal.ICommand IAmbient.GetCommand(CommandId id)
        {
            // Command ids are turned into collection indexes by subtracting a fixed base.
            return ((SysaVo.WinForms.Internal.ICommandCollection)Commands).GetCommandFromIndex((int)id - 29440);
        }

        ScaleInfoBase IAmbient.ScaleInfo => m_cScaleInfo;

        AttributesBase IAmbient.GlobalAttributes => globalAttributes == null ? null : globalAttributes.Attributes;

        void IAmbient.PrepareGraphics(IGraphicsEx g)
        {
            var flags = smoothFlags;
            // When alpha colours are restricted, transform and border smoothing are turned off;
            // all other smoothing flags are kept.
            if (AlphaColors.IsRestricted())
            {
                flags &= ~(SmoothFlags.Transform | SmoothFlags.Border);
            }

            g.Smooth = flags;
        }

        Internal.Highlight.IHighlightManager IAmbient.HighlightManager => highlightAttributes;

        AllSeriesCalculator IAmbient.Calculators => AllSeries.AllCalculators;

        ILegendItemCollection[] IAmbient.LegendBoxItems
        {
            get
            {
                // Collections are added in this order: series, conditional attributes, X axis,
                // then each axis's custom grid lines and sections (only when they would be
                // serialized), legend custom items, and finally the gallery if it provides legend
                // items.
                if (legendItems == null)
                {
                    var list = new List<ILegendItemCollection>();

                    list.Add(Series as ILegendItemCollection);

                    if (ConditionalAttributesCollection != null)
                    {
                        list.Add((ILegendItemCollection)ConditionalAttributesCollection);
                    }

                    list.Add((ILegendItemCollection)AxisX);
                    var ichs = GetAxes(true);
                    for (int n = 0; n < ichs.Length; n++)
                    {
                        var ich = ichs[n];
                        if (ich.ShouldSerializeCustomGridLines())
                        {
                            list.Add(ich.CustomGridLines as ILegendItemCollection);
                        }

                        if (ich.ShouldSerializeSections()) list.Add(ich.Sections as ILegendItemCollection);
                    }

                    if (legendBox != null)
                    {
                        if (legendBox.ShouldSerializeCustomItems())
                        {
                            list.Add(legendBox.CustomItems as ILegendItemCollection);
                        }
                    }

                    if (globalAttributes.GalleryType != null)
                    {
                        if (globalAttributes.GalleryType is ILegendItemCollection galleryLegendItems)
                        {
                            list.Add(galleryLegendItems);
                        }
                    }

                    legendItems = new ILegendItemCollection[list.Count];
                    list.CopyTo(legendItems);
                }

                return legendItems;
            }
        }

        void IAmbient.ReloadLegendBox()
        {
            legendItems = null;
        }

        void IAmbient.UpdateScaleInfo(IGraphicsEx g, bool calcul, Rectangle area)
        {
            // Layout is measured into the given area only when calculating with a non-empty area;
            // every other case does a full recalculation.
            if (calcul && !area.IsEmpty)
            {
                MeasureLayout(g, calcul, ref area);
            }
            else
            {
                RecalculateLayout(g, calcul);
            }
        }

        void IAmbient.RemoveSeriesAttributes(int series)
        {
            if (SeriesAttributes != null)
            {
                // The removed series' Y field ID is recorded before RemoveSeries runs, because
                // after removal the series can no longer be found.
                SeriesAttributes removed = SeriesAttributes.FindSeries(series);
                if (removed != null && removed.Bindings.Y != null)
                    DataSourceSettings.removedFields.Add(removed.Bindings.Y.ID);
                SeriesAttributes.RemoveSeries(series);
            }
        }

        bool IAmbient.HasExtensions
        {
            get
            {
                // Both a missing collection and an empty one report false.
                if (extensions != null)
                {
                    return extensions.Count > 0;
                }

                return false;
            }
        }

        #endregion IAmbient Members

        #region IDataAmbient Members

        void IDataAmbient.DataSizeChanged(Internal.IData sender)
        {
            // Only the chart's own data object triggers a sync, but the repaint is requested for
            // any sender.
            if (SeriesAttributes != null && sender == chartData)
            {
                SeriesAttributes.SyncWithData(chartData);
            }

            Repaint(RepaintFlags.RecalcLayout | RepaintFlags.GalleryCheck);
        }

        #endregion IDataAmbient Members
    }
}
