using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Windows.Forms;
#if !DNXCORE50
using System.Xml.Serialization;
#endif
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Compatibility;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Data.Internal;
using SysaVo.WinForms.Drawing;
using SysaVo.WinForms.Handles;
using SysaVo.WinForms.Internal;
using ImageCollection = DravoTec.WinForms.Adornments.ImageCollection;


namespace DravoTec.WinForms
{
	public partial class Chart
		: Control,
		IPropertyManagerContainer,
		IFrameClient,
		IAdornmentHost,
		IContainerX,
		IDualData,
		IDataAmbient,
		IAmbient,
		IFrameAmbient,
		IDisplayAmbient,
		IStringAmbient,
		ILinkHost,
		IPaintDCHost,
		IPersistable,
		IItemSelectionProvider,
		IToolTipSelectionProvider,
		IListSource,
		IDataFieldContainer,
		IReversibleOperationProvider
		, ISerializable,
		ISupportInitialize,
		IChartComponent
	{
		void IDataAmbient.DataChanged(IData data)
		{
			EnsureSeriesAttributes();
			AllSeries.AllCalculators.ApplyData(data);
			if (data == this.dataValues)
			{
				if (extensions != null)
				{
					extensions.RaiseEvent(ExtensionEvents.DataEvent, IDataXMethod.DataChanged, new object[0]);
				}
				if (globalAttributes.GalleryTypeEx != null)
				{
					globalAttributes.GalleryTypeEx.ConvertData();
				}
			}
			if (this.ConditionalAttributesCollection != null)
			{
				this.ConditionalAttributesCollection.Recalculate();
			}
			DataSourceSettings.DataSourceBinding binding = (DataSourceSettings.DataSourceBinding)BindingSource;
			binding.Refresh();
			if (BindingContext != null && BindingContext.Contains(this, "All"))
			{
				CurrencyManager manager = BindingContext[this, "All"] as CurrencyManager;
				if (manager != null && manager.List != null)
				{
					manager.Refresh();
				}
			}
			OnDataChanged(EventArgs.Empty);
			if ((int)globalAttributes.Attributes.stacked != 0 || globalAttributes.IsMultiFlagSet(MultiFlag.Stacked))
			{
				this.ScheduleRepaint(RepaintFlags.RecalcScale);
			}
		}

		void IDataAmbient.AdjustAxesScale()
		{
			Axis[] axes = this.GetAxes(true);
			for (int i = 0; i < axes.Length; i++)
			{
				Axis axis = axes[i];
				if (!axis.HasFixedMin && !axis.HasFixedMax)
				{
					axis.AdjustScale();
				}
			}
		}

		void IDataAmbient.ResetAxesScale()
		{
			if ((internalFlags & ChartFlags.Loaded) != 0)
			{
				chartScale.m_pendingUpdates |= RepaintFlags.RecalcScale;
			}
			Axis[] axes = this.GetAxes(true);
			for (int i = 0; i < axes.Length; i++)
			{
				axes[i].ResetScale(false);
			}
		}

		ILabelCollection IDataAmbient.GetSeriesLegend(IData data)
		{
			if (data != this.chartData && this.seriesStore != null)
			{
				return this.seriesStore.SeriesCollection;
			}
			return Series as ILabelCollection;
		}

		ILabelCollection IDataAmbient.GetValuesLegend(IData data, Boolean keyLabels)
		{
			if (data != this.chartData && this.seriesStore != null)
			{
				return keyLabels ? this.seriesStore.SecondaryLabels : this.seriesStore.PrimaryLabels;
			}
			IList<string> labels = keyLabels ? this.AxisX.KeyLabels : this.AxisX.Labels;
			return labels as ILabelCollection;
		}

		void IDataAmbient.ReadFromDataProvider(IDataProvider provider)
		{
			this.DataSourceSettings.ReadFromDataProvider(provider);
		}

		void IDataAmbient.SetData(DataValues data)
		{
			chartData = data;
			chartScale.ResetData();
		}

		void IDataAmbient.ClearBindings()
		{
			if (IsDesignMode)
			{
				this.ClearBindings();
			}
		}

		object IDataAmbient.GetDataItemByIndex(int series, int point)
		{
			return this.GetDataItem(series, point);
		}

		DataFieldCollection IDataFieldContainer.DataFields
		{
			get
			{
				return this.DataSourceSettings.DataFields;
			}
		}

		void IDataFieldContainer.InvalidateData(ListChangedEventArgs e)
		{
			((IDataFieldContainer)this.DataSourceSettings).InvalidateData(e);
		}

		string ILinkHost.ExpandMacros(string text, IHotSpot hotSpot)
		{
			IHitTestElement hitTestElement = hotSpot as IHitTestElement;
			if (hitTestElement == null)
			{
				return text;
			}
			SeriesPointIndex index = hitTestElement.Context as SeriesPointIndex;
			if (index == null)
			{
				return text;
			}
			return this.ExpandMacros(text, hitTestElement.HitType, index.series, index.point, ExpandMacroStyles.Url);
		}

		bool ILinkHost.HasUrls
		{
			get
			{
				return (internalFlags & ChartFlags.HasUrls) != 0;
			}
			set
			{
				if (value)
				{
					internalFlags |= ChartFlags.HasUrls;
				}
				else
				{
					internalFlags &= ~ChartFlags.HasUrls;
				}
				this.highlightAttributes.Url = value;
			}
		}

		void IFrameClient.GetAdornmentInfo(ref AdornmentInfo info)
		{
			info.clrBack = BackColor;
			info.adornmentBack = frame.Background;
			info.clrExternal = PageColor;
			info.host = this;
			info.dockBorder = DockBorder.None;
		}

		IDataEx IDualData.Data
		{
			get
			{
				return chartData;
			}
		}

		IDataEx IDualData.RawData
		{
			get
			{
				return dataValues;
			}
		}

		bool IDualData.DualData
		{
			get
			{
				if (chartData == dataValues)
				{
					return false;
				}
				return !(((IDataEx)dataValues).CompactedData == chartData);
			}
			set
			{
				if (value == ((IDualData)this).DualData)
				{
					return;
				}
				if (value)
				{
					seriesStore = new ChartCache();
					seriesStore.Flags = globalAttributes.MultiMask;
					seriesStore.SeriesCollection = SeriesAttributes;
					seriesStore.PointCollection = PointAttributes;
					AxisX.ExchangeLabelCollections(ref seriesStore.PrimaryLabels, ref seriesStore.SecondaryLabels);
					SeriesAttributes = null;
					PointAttributes = null;
					globalAttributes.MultiMask = MultiFlag.None;
					chartData = dataValues.Compact();
				}
				else
				{
					chartData = dataValues;
					if (seriesStore != null)
					{
						globalAttributes.MultiMask = seriesStore.Flags;
						SeriesAttributes = seriesStore.SeriesCollection;
						PointAttributes = seriesStore.PointCollection;
						AxisX.ExchangeLabelCollections(ref seriesStore.PrimaryLabels, ref seriesStore.SecondaryLabels);
					}
					seriesStore = null;
				}
				chartScale.ResetData();
				if (this.ConditionalAttributesCollection != null && !value)
				{
					this.ConditionalAttributesCollection.Recalculate();
				}
				((IAmbient)this).ReloadLegendBox();
				ScheduleRepaint(RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin | RepaintFlags.BottomMargin | RepaintFlags.Invalidate | RepaintFlags.RecalcLayout | RepaintFlags.ApplyToAll);
			}
		}

		bool IDualData.RecalculateScaleIfNeeded()
		{
			if ((chartScale.m_pendingUpdates & RepaintFlags.RecalcScale) == 0)
			{
				return false;
			}
			chartData.RecalculateScale();
			chartScale.m_pendingUpdates &= ~RepaintFlags.RecalcScale;
			return true;
		}

		void IDualData.PrepareRandomDataIfNeeded()
		{
			this.EnsureSeriesAttributes();
		}

		Font IContainerX.DefaultFont()
		{
			return Font;
		}

		Color[] IContainerX.GetPaletteColors()
		{
			return palette.Colors;
		}
	}
}
