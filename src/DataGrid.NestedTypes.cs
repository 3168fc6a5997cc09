/*
 * Part of the DataGrid class: it supplies the table of property names, the scroll state for one
 * scrolling direction, the grid's side of the axis data context (selection bounds and context-menu
 * commands), a few properties, and an adapter that exposes a data set's X values as editable text
 * labels. The hidden and ReadOnly properties write through the property manager using the
 * PropertyIndex constants, and these constants line up with the PropertyNames table. Each
 * ScrollState ties an item count and a visible count to an embedded scroll bar whose position runs
 * from 0 to 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using SysaVo.WinForms;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;

namespace DravoTec.WinForms
{
	/// <summary>
	/// Provides display of chart's raw data in a tabular form.
	/// </summary>
	public sealed partial class DataGrid : DockableBar, IPropertyManagerContainer,
		Internal.IRequiresAmbient, IHitTestElement, IHotSpot, IScrollBarContainer,
		IAxisDataContext, SysaVo.WinForms.Internal.ICommandContext, IHighlightSource,
		IDataBinder, IHitTest, IDockableBarMouse
	{
		static DataGrid()
		{
			// Entry i of this table matches the PropertyIndex constant with value i, from Font = 0
			// through HideXValues = 22. If you reorder one, you must reorder the other in the same
			// way.
			PropertyNames =
				new string[] {"Font", "ContentLayout", "Interlaced", "BackColorData", "TextColorData",
					"BackColorDataAlternate", "TextColorDataAlternate", "VerticalGridColor",
					"HorizontalGridColor", "BackColorHeader", "TextColorHeader", "ShowMarkers", "ShowHeader",
					"ShowHiddenSeries", "MaxSizePercentage", "ReadOnly", "UseRawData", "XValuesAsHeaders",
					"Cells", "Highlight", "FirstColumn", "FirstRow", "HideXValues"};
		}

		/// <summary>
		/// This is a value type. Attach sets ScrollBar only on the instance it is called on, so
		/// calling it on a copy leaves the stored state without a scroll bar.
		/// </summary>
		internal struct ScrollState
		{
			public int ColumnIndex;
			public ILegendItemCollection LegendItems;
			public IEnumerable<ILegendItem> LegendItemSequence;
			public int ScrollBarOffset;
			public int Offset;
			public int ItemCount;
			public int ScrollPosition;
			public int VisibleCount;
			public EmbeddedScrollBar ScrollBar;

			internal double GetRatio()
			{
				// With 5 visible items out of 20, v = 0.25 and the ratio is 0.25 / 0.75 ≈ 0.333.
				// The math is done in double, so a zero divisor yields infinity or NaN rather than
				// throwing.
				double v = ((double)VisibleCount) / ItemCount;
				return v / (1.0 - v);
			}

			internal double GetStep()
			{
				// With 5 of 20 the step is 0.333 / 5 ≈ 0.0667, so ScrollPosition 15, the last full
				// page, maps to position 1.0. In general, position (ItemCount - VisibleCount) ×
				// step always equals 1.
				return (1.0 / VisibleCount) * GetRatio();
			}

			/// <summary>
			/// The scroll bar is created on the first call and reused after that. Each call
			/// re-initializes it with the current ratio and step, then restores the position from
			/// ScrollPosition.
			/// </summary>
			public void Attach(IScrollBarContainer c, int xy, EmbeddedScrollBar.Flags flags)
			{
				if (this.ScrollBar == null)
					this.ScrollBar = new EmbeddedScrollBar(c);
				ScrollBar.Initialize(xy, GetRatio(), GetStep(), flags);
				ScrollBar.Position = ScrollPosition * GetStep();
			}

			public void UpdateScrollBarPosition()
			{
				if (this.ScrollBar != null)
					this.ScrollBar.Position = ScrollPosition * GetStep();
			}
		}

		DataField IAxisDataContext.GetDataField()
		{
			return null;
		}

		/// <summary>
		/// The selection bounds are empty when no series point is selected. Under top or bottom
		/// docking, series + 1 is passed as the first GetCellBounds argument with 0 as the second;
		/// under any other dock the two are swapped. Math.Max makes a series index below 0 map to
		/// 1.
		/// </summary>
		Rectangle IAxisDataContext.SelectionBounds
		{
			get
			{
				if (Dock != DockArea.Bottom)
				{
					if (Dock != DockArea.Top)
						return seriesPointIndex == null ? Rectangle.Empty :
							GetCellBounds(0, Math.Max(seriesPointIndex.series + 1, 1));
				}
					
				return seriesPointIndex == null ? Rectangle.Empty :
					GetCellBounds(Math.Max(seriesPointIndex.series + 1, 1), 0);
			}
		}

		bool IAxisDataContext.IsScrollable
		{
			get
			{
				return false;
			}
		}

		AxisDirection IAxisDataContext.Direction
		{
			get
			{
				return AxisDirection.Vertical2;
			}
		}

		void IAxisDataContext.UpdateData(DataField field, IDataAnalysisTransformer analysis)
		{
		}

		void IAxisDataContext.BindData(ICollection updateContext, FieldChooserForm fieldChooser)
		{
		}

		/// <summary>
		/// HitTest runs on pt only for its side effects, and its result is discarded. The grid
		/// itself is returned as the command context.
		/// </summary>
		SysaVo.WinForms.Internal.ICommandContext IAxisDataContext.GetCommandContext(Point pt)
		{
			((IHitTest)this).HitTest(pt);
			return this;
		}

		/// <summary>
		/// When a series point is selected, the only command is the menu built for that series.
		/// Otherwise the command whose id is offset from 29517 by the Dock value is checked on the
		/// ambient, and the single id 29600 is returned.
		/// </summary>
		int[] IAxisDataContext.Commands
		{
			get
			{
				string text;
				if (seriesPointIndex != null)
				{
					return new int[] {BuildSeriesMenu(seriesPointIndex.series, out text)};
				}
				string title = Chart.GetStringResource("MenuTitleDataGrid");
				CommandId id = (CommandId)(29517 + (int)Dock);
				ICommand c = ambient.GetCommand(id);
				c.Checked = true;
				return new int[] {29600};
			}
		}

		#region Public Properties (Hidden)
		/// <summary>
		/// Gets or sets a value determining whether the X-values of the series are used as headers for the data grid.
		/// </summary>
		/// <value>
		/// <c>true</c> if the X-values are used for the data grid; otherwise, <c>false</c>.
		/// </value>
		[DefaultValue(true), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		LocalizedDescription("DataGrid.XValuesAsHeaders")]
		public bool XValuesAsHeaders
		{
			get
			{
				return xValuesAsHeaders;
			}
			set
			{
				// The value kept is the one returned by propertyManager.Set, not the raw argument.
				// The layout is then rebuilt; the ReadOnly setter below skips that step.
				xValuesAsHeaders = propertyManager.Set<bool>(value, PropertyIndex.XValuesAsHeadersIndex);
				this.RecalcFrameLayout(true);
			}
		}

		/// <summary>
		/// Gets a container for highlight attributes.
		/// </summary>
		/// <seealso cref="HighlightDataGridAttributes"/>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public HighlightDataGridAttributes Highlight
		{
			get
			{
				return highlightAttributes;
			}
		}

		/// <summary>
		/// Gets or sets a value determining whether to display the data of the series
		/// in the chart's internal format.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool UseRawData
		{
			get
			{
				return useRawData;
			}
			set
			{
				useRawData = propertyManager.Set<bool>(value, PropertyIndex.UseRawDataIndex);
				this.RecalcFrameLayout(true);
			}
		}
		#endregion

		/// <summary>
		/// Gets or sets a value that specifies whether the user can edit the data
		/// shown in the chart.
		/// </summary>
		[LocalizedDescription("DataGrid.ReadOnly"), DefaultValue(true),
		NotifyParentProperty(true)]
		public bool ReadOnly
		{
			get
			{
				return readOnly;
			}
			set
			{
				readOnly = propertyManager.Set<bool>(value, PropertyIndex.ReadOnlyIndex);
			}
		}

		/// <summary>
		/// Gets the collection of the <see cref="DravoTec.WinForms.DataGrid"/>'s cells attributes description.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CellAttributesCollection Cells
		{
			get
			{
				// The collection is created on first access and bound to the ambient.
				if (cellAttributes == null)
				{
					cellAttributes = new CellAttributesCollection(ambient);
				}
				return cellAttributes;
			}
		}


		/// <summary>
		/// Presents the X values of an IData as labels formatted with the axis value format. Both
		/// counts equal data.Points, and the collection never reports itself as empty.
		/// </summary>
		private class LabelCollection2 : ILabelCollection
		{
			ValueFormat valueFormat;
			IData data;
			public LabelCollection2(Axis axis, IData data)
			{
				this.valueFormat = axis.GetValueFormat();
				this.data = data;
			}
			string ILabelCollection.this[int index]
			{
				get
				{
					double d = data.X[index];
					// Hidden X values are shown as an empty string instead of a formatted number.
					return (!DataUnit.IsValueHidden(d)) ? valueFormat.FormatNumber(d) : string.Empty;
				}
				set
				{
					double d;
					// A negative index is folded back, so -1 maps to 0 and -2 maps to 1.
					if (index < 0)
						index = -(index + 1);
					try
					{
						double old = data.X[index];
						// Null or empty text clears the value to NaN. Text that fails to parse
						// leaves the data unchanged. Because NaN never equals NaN, writing an
						// empty string over a NaN still assigns it.
						d = (string.IsNullOrEmpty(value) ? double.NaN : valueFormat.Parse(value));
						if (d == old)
							return;
					}
					catch (FormatException)
					{
						return;
					}
					data.X[index] = d;
				}
			}
			int ILabelCollection.CountNotEmpty
			{
				get
				{
					return data.Points;
				}
			}
			int ILabelCollection.Count
			{
				get
				{
					return data.Points;
				}
			}
			bool ILabelCollection.IsEmpty
			{
				get
				{
					return false;
				}
			}
			public Size GetTextExtent(SysaVo.WinForms.Internal.IGraphicsEx gfx, Font font,bool vertical,
				out bool hitTest)
			{
				// The labels take no space and report no hit.
				hitTest = false;
				return Size.Empty;
			}
			public void Clear()
			{
			}
		}

		/// <summary>
		/// These values are the slots passed to propertyManager.Set and must match the
		/// PropertyNames order.
		/// </summary>
		private static class PropertyIndex
		{
			public const int FontIndex = 0,
				ContentLayoutIndex = 1,
				InterlacedIndex = 2,
				BackColorDataIndex = 3,
				TextColorDataIndex = 4,
				BackColorDataAlternateIndex = 5,
				TextColorDataAlternateIndex = 6,
				VerticalGridColorIndex = 7,
				HorizontalGridColorIndex = 8,
				BackColorHeaderIndex = 9,
				TextColorHeaderIndex = 10,
				ShowMarkersIndex = 11,
				ShowHeaderIndex = 12,
				ShowHiddenSeriesIndex = 13,
				MaxSizePercentageIndex = 14,
				ReadOnlyIndex = 15,
				UseRawDataIndex = 16,
				XValuesAsHeadersIndex = 17,
				CellsIndex = 18,
				HighlightIndex = 19,
				FirstColumnIndex = 20,
				FirstRowIndex = 21,
				HideXValuesIndex = 22;
		}
	}
}
