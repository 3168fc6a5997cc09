/*
 * Supplies the chart's axis list and its tooltip text. The tooltip format is the user-set format
 * when it is non-empty; otherwise a default is chosen from the gallery properties and the shape of
 * the data. ExpandMacros fills the tokens in a format through a per-call state object bound to one
 * series and one point. AlignToGroupStart moves a series index back to the first series of its
 * group.
 */
using System;
using System.Collections.Generic;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

//! @cond Doxygen_Suppress
namespace DravoTec.WinForms
{
	public partial class Chart
	{
		#region Implementation
		/// <summary>
		/// Collects the Y axes of every pane first, then appends the X axes only when includeAxisX
		/// is true.
		/// </summary>
		internal Axis[] GetAllAxes(bool includeAxisX)
		{
			List<Axis> list = new List<Axis>();
			foreach (Pane pane in PaneCollection)
			{
				foreach (AxisY y in pane.Axes)
				{
					list.Add(y);
				}
			}
			if (includeAxisX)
			{
				foreach (AxisX x in AxisXCollection)
				{
					list.Add(x);
				}
			}
			return list.ToArray();
		}

		object GetDataSourceValue(int index)
		{
			// A negative index yields null instead of being passed to the data source.
			if (index < 0)
				return null;
			return this.DataSourceSettings.GetDataItem(index);
		}

		#region data access
		object GetDataSourceValue(int column, int row)
		{
			if (row < 0 || column < 0)
				return null;
			return this.DataSourceSettings.GetDataValue(row, column);
		}
		#endregion

		internal string ExpandMacros(string format, HitType hitType, int seriesIndex, int pointIndex, ExpandMacroStyles styles)
		{
			FormatStringExpander.MacroExpanderDelegate macroExpanderDelegate;
			// Negative indexes are clamped, so a series or point index of -1 expands as 0.
			seriesIndex = Math.Max(seriesIndex, 0);
			pointIndex = Math.Max(pointIndex, 0);
			FormatStringExpander macroReplacer = new FormatStringExpander(format);
			macroExpanderDelegate = this.CreateMacroExpander(seriesIndex, pointIndex);
			// Delegate.Combine appends this expander to any handler already set; if none is set,
			// the result is just this expander.
			macroReplacer.MacroExpander = (FormatStringExpander.MacroExpanderDelegate)Delegate.Combine(macroReplacer.MacroExpander, macroExpanderDelegate);
			return macroReplacer.Expand();
		}

		internal FormatStringExpander.MacroExpanderDelegate CreateMacroExpander(int seriesIndex, int pointIndex)
		{
			// Each call gets its own state object, so expanders from separate calls never share
			// indexes.
			MacroExpansionState state = new MacroExpansionState();
			state.SeriesIndex = seriesIndex;
			state.PointIndex = pointIndex;
			state.Owner = this;
			return new FormatStringExpander.MacroExpanderDelegate(state.ExpandToken);
		}

		internal string GetToolTipFormat(SeriesAttributes attributes, HitType hitType)
		{
			if (!string.IsNullOrEmpty(toolTipFormatValue))
			{
				return toolTipFormatValue;
			}
			return this.GetDefaultToolTipFormat(attributes, hitType);
		}

		string GetDefaultToolTipFormat(SeriesAttributes attributes, HitType hitType)
		{
			string mask;
			IData data = chartData;
			GalleryProp typeProp = attributes.TypeProp;
			bool useIniValues = data.YFrom.HasData && (typeProp & GalleryProp.UseIniValues) != 0;
			bool numericX = data.X.HasData && AxisX.LabelsFormat.IsNumeric;
			if ((typeProp & GalleryProp.InfoString) != 0)
			{
				// The hit type's value is reused as flag bits, and the XData and IniData bits are
				// ORed in before the gallery lookup.
				GalleryAttrFlag flags = (GalleryAttrFlag)hitType;
				if (numericX)
				{
					flags |= GalleryAttrFlag.XData;
				}
				if (useIniValues)
				{
					flags |= GalleryAttrFlag.IniData;
				}
				return (string)attributes.GalleryType.GetAttr((int)attributes.Gallery, GalleryAttribute.ToolTipFormat, (object)(int)flags, null);
			}
			// The order of checks sets priority: a percentage gallery with ini data still gets
			// Mask.Percentage.
			if ((typeProp & GalleryProp.Percentage) != 0)
			{
				mask = "Mask.Percentage";
			}
			else if (useIniValues)
			{
				mask = "Mask.Ini";
			}
			else if (numericX)
			{
				mask = "Mask.XY";
			}
			else if (hitType == HitType.Between)
			{
				mask = "Mask.Between";
			}
			else
			{
				mask = "Mask.Default";
			}
			return this.LookupString(mask);
		}

		void AlignToGroupStart(SeriesAttributes attributes, ref int index)
		{
			int groupSize = attributes.GetRequiredSeries();
			if (groupSize <= 1)
			{
				return;
			}
			Gallery gallery = attributes.Gallery;
			if (!this.globalAttributes.IsMultiFlagSet(MultiFlag.Gallery))
			{
				// Groups are fixed blocks here: with groupSize 3, index 7 becomes 7 / 3 * 3 = 6.
				index = index / groupSize * groupSize;
				return;
			}
			// With mixed galleries, the index steps back while the previous series has the same
			// gallery; if series 2 to 5 share it, index 5 becomes 2.
			while (index > 0 && this.GetSeries(index - 1).Gallery == gallery)
			{
				index = index - 1;
			}
		}
		#endregion
	}
}
//! @endcond
