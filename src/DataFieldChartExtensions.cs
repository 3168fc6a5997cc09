/*
 * Extension methods that copy chart data fields and analysis transformers through a binary
 * write-then-read round trip, give copied fields unique IDs, map field types to small integer
 * codes, and bind a field into a chart's series or X-axis according to its usage. Each field's
 * chart settings are kept in a dynamic property on the field. GetChartExtendedSettings creates
 * them on first use, and CreateUniqueCopy and BindDataFieldToChart both reach them through it.
 * Both clone methods resolve nested properties before the object is written.
 */
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Data.Internal;
using SysaVo.WinForms.Internal;
using System;
using System.IO;

#pragma warning disable CS0419
#pragma warning disable CS1574
#pragma warning disable CS0105
#pragma warning disable CS1573

namespace DravoTec.WinForms
{
	/// <summary>Provides static extension methods for data field management.</summary>
	public static class DataFieldChartExtensions
	{
		// ---------------------------------------------------
		// ---------------- CONSTANTS/FIELDS -----------------
		// ---------------------------------------------------
		#region Constants/Fields
		private const string PerDataFieldChartProperty = "ChartDataFieldProperties";
		#endregion Constants/Fields

		// ---------------------------------------------------
		// ------------- METHODS (INTERNAL) ------------------
		// ---------------------------------------------------
		#region Methods (Internal)
		internal static DataField CloneDataField(this DataField dataField)
		{
			DataField cld;
			MemoryStream ms = new MemoryStream();
			using (IPersistWriter pw = new PersistBinaryWrite(ms))
			{
				((IPropertyManagerContainer) dataField).ResolveNestedProperties(new BinaryWriter(new MemoryStream()), 0, 0, false, out var _, out var _);
				pw.Start(dataField, String.Empty);
				pw.WriteObject(null, dataField, null);
			}
			// Rewind so the reader starts at the first byte the writer produced.
			ms.Position = 0;
			using (IPersistReader pr = new PersistBinaryRead(ms))
			{
				pr.AddAssemblyReference(typeof(Chart).Assembly.GetName());
				pr.Start(dataField, String.Empty);
				cld = (DataField) pr.ReadObject(null, null, null, out var _);
			}
			ms.Close();
			// The delegate and descriptors are assigned from the source after the read, so the
			// copy uses the same ones as the original.
			cld.GetValueDelegate = dataField.GetValueDelegate;
			((IDataFieldEx) cld).PropertyDescriptors = ((IDataFieldEx) dataField).PropertyDescriptors;
			((IPropertyManagerContainer) cld).MakeSetDirty();
			return cld;
		}

		internal static DataField CreateUniqueCopy(this DataField dataField, DataFieldCollection dataFields)
		{
			// The counter starts at 1 and rises until no field in the collection has the candidate
			// ID. For example, for ID "Sales" with "Sales Copy 1" taken, the clone ends as "Sales
			// Copy 2". Only the ID is checked for clashes; DisplayName just takes the same number.
			int i = 1;
			DataField clone = dataField.CloneDataField();
			clone.ID = dataField.ID + " Copy " + i;
			clone.DisplayName = dataField.DisplayName + " Copy " + i;
			while (dataFields.Find(clone.ID) != null)
			{
				clone.ID = dataField.ID + " Copy " + ++i;
				clone.DisplayName = dataField.DisplayName + " Copy " + i;
			}
			// we now need to reset preferred color index.
			clone.GetChartExtendedSettings().ResetPreferredColorIndex();
			return clone;
		}

		internal static int GetDataFieldTypeCode(this DataField dataField)
		{
			// Returns codes 1 to 6 for the listed field types. Any other type, and null (since
			// "is" is false for null), gives 0.
			if (dataField is NumericDataField)
				return 1;
			else if (dataField is DateTimeDataField)
				return 2;
			else if (dataField is TimeSpanDataField)
				return 3;
			else if (dataField is BooleanDataField)
				return 4;
			else if (dataField is ReferenceDataField)
				return 5;
			else if (dataField is ImageDataField)
				return 6;
			else
				return 0;
		}

		internal static void BindDataFieldToChart(this DataField dataField, Chart chart)
		{
			ExtendedDataFieldChartSettings x = dataField.GetChartExtendedSettings();
			var usage = x.Usage;
			// An unset Usage is inferred from the field's type, with dates treated as labels.
			if (usage == default(DataFieldUsage))
				usage = DataFieldMappingCollection.FieldUsageFromType(dataField, DataSourceStyles.DatesAsLabels);
			switch (usage)
			{
				case DataFieldUsage.YValue:
					// If a series is already bound to this field's ID, nothing is added, so
					// binding a field twice does not create a second series.
					if (chart.FindSeriesByBinding(dataField.ID) != null)
						break;
					// The new series takes index equal to the old count. For example, Data.Series
					// 2 gives idx 2 and the count becomes 3. Series is padded with new
					// SeriesAttributes until it holds 3 entries, then Series[2] is bound.
					var idx = chart.Data.Series;
					chart.Data.Series = idx + 1;
					while (chart.Series.Count < idx + 1)
						chart.Series.Add(new SeriesAttributes());
					chart.Series[idx].Bindings.Y = dataField;
					chart.Series[idx].Bindings.YFrom = null;
					chart.Series[idx].Bindings.kept = true;
					dataField.GetChartExtendedSettings().ComputePreferredColorIndex(ref idx);
					break;
				case DataFieldUsage.FromValue:
					// The field becomes the YFrom of the series bound to the related field. If no
					// such series exists yet, nothing is bound, so the Y field must be bound
					// first.
					var from = x.RelatedFieldId;
					var fromSeries = chart.FindSeriesByBinding(from);
					if (fromSeries != null)
						fromSeries.Bindings.YFrom = dataField;
					break;
				case DataFieldUsage.XValue:
					var relatedFieldId = x.RelatedFieldId;
					// If no series is bound to the related field, the X field is applied through
					// AllSeries.
					var set = chart.FindSeriesByBinding(relatedFieldId);
					if (set != null)
						set.Bindings.X = dataField;
					else
						chart.AllSeries.Bindings.X = dataField;
					break;
				case DataFieldUsage.Label:
					BindingsX currentLabel = chart.AxisX.Bindings;
					// Only the first label-type field is applied; once any label or key label is
					// set, later Label and KeyLabel fields are ignored.
					if (!currentLabel.IsAnyLabelSet)
					{
						currentLabel.SetLabelField(dataField);
						chart.AxisX.Position = AxisPosition.Near;
					}
					break;
				case DataFieldUsage.KeyLabel:
					BindingsX curKeyLabel = chart.AxisX.Bindings;
					if (!curKeyLabel.IsAnyLabelSet)
					{
						curKeyLabel.SetKeyLabelField(dataField);
						chart.AxisX.Position = AxisPosition.Near;
					}
					break;
				default:
					break;
			}
		}

		internal static IDataAnalysisTransformer CloneAnalysisTransformer(this IDataAnalysisTransformer analysis)
		{
			IDataAnalysisTransformer clone;
			using (MemoryStream resolveStream = new MemoryStream())
			{
				((IPropertyManagerContainer) analysis).ResolveNestedProperties(new BinaryWriter(resolveStream), 0, 0, false, out var _, out var _);
			}
			using (MemoryStream ms = new MemoryStream())
			{
				using (IPersistWriter pw = new PersistBinaryWrite(ms))
				{
					pw.Start(analysis, String.Empty);
					pw.WriteObject(null, analysis, null);
				}
				ms.Position = 0;
				using (IPersistReader pr = new PersistBinaryRead(ms))
				{
					pr.AddAssemblyReference(typeof(Chart).Assembly.GetName());
					pr.Start(analysis, String.Empty);
					clone = (IDataAnalysisTransformer) pr.ReadObject(null, null, null, out var _);
				}
			}

			// Each filter and the sorting expression are taken from the source only when the read
			// left them null, so in that case the clone shares the source's instance.
			if (analysis.ItemsFilter != null && clone.ItemsFilter == null)
				clone.ItemsFilter = analysis.ItemsFilter;

			if (analysis.GroupsFilter != null && clone.GroupsFilter == null)
				clone.GroupsFilter = analysis.GroupsFilter;

			if (analysis.ThresholdGroupFilter != null && clone.ThresholdGroupFilter == null)
				clone.ThresholdGroupFilter = analysis.ThresholdGroupFilter;

			if (analysis.SortingExpression != null && clone.SortingExpression == null)
				clone.SortingExpression = analysis.SortingExpression;
			return clone;
		}
		#endregion Methods (Internal)

		// ---------------------------------------------------
		// -------------- METHODS (PUBLIC) -------------------
		// ---------------------------------------------------
		#region Methods (Public)
		/// <summary>Retrieves or creates extended data column/field settings for chart-related bindings.</summary>
		/// <param name="dataField">The data column/field.</param>
		public static ExtendedDataFieldChartSettings GetChartExtendedSettings(this DataField dataField)
		{
			// A null field throws ArgumentNullException.
			if (dataField is null)
				throw new ArgumentNullException(nameof(dataField));
			ExtendedDataFieldChartSettings bindings;
			var ex = (IDataFieldEx) dataField;
			// Settings are created and stored on first access; later calls return that stored
			// instance.
			if ((bindings = (ExtendedDataFieldChartSettings) ex.GetDynamicProperty(PerDataFieldChartProperty)) == null)
				ex.SetDynamicProperty(PerDataFieldChartProperty, bindings = new ExtendedDataFieldChartSettings(dataField));
			return bindings;
		}
		#endregion Methods (Public)
	}
}
