using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Data.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// Binds the chart to a data source: any IList, IListSource (a DataTable, a DataSet's first table)
	// or IDataProvider. The columns become DataFields; each field gets a role (Y value, "from" value,
	// X value, label, key label) from its type or its ExtendedDataFieldChartSettings.Usage, and the rows
	// fill Chart.Data, after the analysis transformer (filter, group, pivot, sort) when there is one.
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class DataSourceSettings : IDataFieldContainer, IPersistable, IPropertyManagerContainer
	{
		private Chart chart;
		private object dataSource;
		private IDataProvider dataProvider;
		private readonly DataFieldCollection dataFields;
		/// <summary>
		/// Only the first entry is used as the chart's own transformer.
		/// </summary>
		private readonly List<IDataAnalysisTransformer> transformers = new List<IDataAnalysisTransformer>();
		private DataSourceStyles style;
		private bool readError;
		private bool fieldsFromSchema;
		private int fillingFields;
		private DataSourceBinding binding;
		/// <summary>
		/// Replaced on each read. pointRows and the groups hold indexes into it.
		/// </summary>
		private List<object> items = new List<object>();
		private List<int> pointRows = new List<int>();
		private List<string> seriesTexts = new List<string>();
		private List<DataField> seriesMeasures = new List<DataField>();
		// the fields whose series were removed (Data.RemoveSeries: the remove icon of the Y axis fields menu) and that
		// no series shows since
		internal readonly HashSet<string> removedFields = new HashSet<string>();
		private DataValues ownData;
		private List<string> ownLabels;
		private List<string> ownKeyLabels;

		public DataSourceSettings() : this(null)
		{
		}

		public DataSourceSettings(Chart chart)
		{
			this.chart = chart;
			this.dataFields = new DataFieldCollection(this);
		}

		internal void Attach(Chart chart)
		{
			this.chart = chart;
		}

		#region Properties

		// The object the chart reads: an IList, an IListSource (DataTable, DataSet) or an IDataProvider.
		[DefaultValue(null)]
		public object DataSource
		{
			get { return this.dataSource; }
			set
			{
				this.dataSource = value;
				this.dataProvider = CreateProvider(value);
				// Only fields the schema created are dropped with the old source. Fields the user
				// added or changed (InvalidateData clears fieldsFromSchema) are kept for the new
				// one. The counter keeps the clear from triggering a repaint.
				if (this.fieldsFromSchema)
				{
					this.fillingFields++;
					this.dataFields.Clear();
					this.fillingFields--;
					this.fieldsFromSchema = false;
				}
				// In design mode, or while the designer's output is being applied, only a rebind
				// on the next paint is requested instead of reading now.
				if (this.dataProvider != null && (this.chart == null ||
					(!((IAmbient)this.chart).DesignMode && !this.chart.IsInitializingFromDesignerOutput)))
					this.ReadData();
				else if (this.chart != null)
					((IAmbient)this.chart).Repaint(RepaintFlags.DataBind | RepaintFlags.RecalcScale | RepaintFlags.Invalidate);
			}
		}

		[Browsable(false)]
		public IDataProvider DataProvider
		{
			get
			{
				DataAnalysisView view = this.CurrentView;
				// A view with its own data source is read in place of the chart's.
				if (view != null && view.HasOwnDataSource && view.DataSource != null)
					return CreateProvider(view.DataSource);
				return this.dataProvider;
			}
		}

		[Browsable(false)]
		public bool HasDataSource
		{
			get { return this.dataProvider != null; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DataFieldCollection DataFields
		{
			get { return this.dataFields; }
		}

		[DefaultValue(DataSourceStyles.None)]
		public DataSourceStyles Style
		{
			get { return this.style; }
			set { this.style = value; }
		}

		// The transformer of the current analysis view, or the chart's own one (null: no analysis).
		[Browsable(false)]
		[DefaultValue(null)]
		public IDataAnalysisTransformer DataAnalysisTransformer
		{
			get
			{
				DataAnalysisView view = this.CurrentView;
				if (view != null)
					return view.Transformer;
				return this.transformers.Count == 0 ? null : this.transformers[0];
			}
			set
			{
				// the views that show the chart's own transformer (its Default View) take the new one
				if (this.chart != null && this.transformers.Count > 0)
				{
					foreach (DataAnalysisView view in this.chart.DataAnalysisViews)
					{
						if (view.Transformer == this.transformers[0])
							view.Transformer = value;
					}
				}
				this.transformers.Clear();
				if (value != null)
					this.transformers.Add(value);
				DataAnalysisTransformer transformer = value as DataAnalysisTransformer;
				// Links the transformer's field references to this collection's fields.
				if (transformer != null)
					transformer.ResolveReferences(this.dataFields);
			}
		}

		[Browsable(false)]
		public bool HasDataAnalysisTransformer
		{
			get { return this.transformers.Count > 0 || this.CurrentView != null; }
		}

		[Browsable(false)]
		public bool ShowDataAnalysisTransformerUI
		{
			get { return this.HasDataAnalysisTransformer && this.DataAnalysisTransformer.EnableUI; }
		}

		[Browsable(false)]
		public List<IDataAnalysisTransformer> Transformers
		{
			get { return this.transformers; }
		}

		// Whether the last read failed (the chart paints a message instead of the data).
		[Browsable(false)]
		public bool ReadError
		{
			get { return this.readError; }
		}

		[Browsable(false)]
		public DataSourceBinding Binding
		{
			get
			{
				if (this.binding == null)
					this.binding = new DataSourceBinding(this);
				return this.binding;
			}
		}

		// Where the values go: the chart's data, or, for settings not attached to a chart, their own.
		internal DataValues Data
		{
			get
			{
				if (this.chart != null)
					return this.chart.Data;
				if (this.ownData == null)
					this.ownData = new DataValues();
				return this.ownData;
			}
		}

		internal IList<string> Labels
		{
			get
			{
				if (this.chart != null)
					return this.chart.AxisX.Labels;
				if (this.ownLabels == null)
					this.ownLabels = new List<string>();
				return this.ownLabels;
			}
		}

		internal IList<string> KeyLabels
		{
			get
			{
				if (this.chart != null)
					return this.chart.AxisX.KeyLabels;
				if (this.ownKeyLabels == null)
					this.ownKeyLabels = new List<string>();
				return this.ownKeyLabels;
			}
		}

		// The series names of the last read.
		internal IList<string> SeriesTexts
		{
			get { return this.seriesTexts; }
		}

		private DataAnalysisView CurrentView
		{
			get
			{
				if (this.chart == null)
					return null;
				return this.chart.DataAnalysisViews.Current;
			}
		}

		// Whether the field holds one value in all the rows read: a view drilled down into a group
		// reads the rows where each field its parent grouped by is the group's value.
		private bool IsDrilledGroupField(DataField field)
		{
			// Walks up through the views that were opened by drilling into a group.
			for (DataAnalysisView view = this.CurrentView; view != null && view.FromGroup && view.Parent != null; view = view.Parent)
			{
				if (view.Parent.Transformer.Grouping.Find(field.ID) != null)
					return true;
			}
			return false;
		}

		private bool IsAnalysing
		{
			get
			{
				if (!this.HasDataAnalysisTransformer)
					return false;
				IDataAnalysisTransformer transformer = this.DataAnalysisTransformer;
				return transformer.Grouping.Count > 0 || transformer.Pivoting.Count > 0;
			}
		}

		#endregion

		#region Reading

		// Creates a field for each column of the data source (fields already there are kept).
		public void FillFromSchema()
		{
			IDataProvider provider = this.DataProvider;
			if (provider == null)
				return;
			// A counter, not a flag, because Load and the DataSource setter nest their own
			// increments. InvalidateData repaints only at zero.
			this.fillingFields++;
			try
			{
				foreach (PropertyDescriptor pd in provider.GetItemProperties())
				{
					if (this.dataFields.Find(pd.Name) != null)
						continue;
					DataField field = CreateField(pd);
					this.dataFields.Add(field);
				}
				this.fieldsFromSchema = true;
			}
			finally
			{
				this.fillingFields--;
			}
		}

		// Reads the data source into the chart data.
		public void ReadData()
		{
			IDataProvider provider = this.DataProvider;
			if (provider == null)
				return;
			this.readError = false;
			try
			{
				// A source with no fields yet gets one field per column.
				if (this.dataFields.Count == 0)
					this.FillFromSchema();
				if (this.chart != null)
					this.chart.LoadCurrentAnalysisView();
				this.Read(provider, this.dataFields, false);
			}
			catch (FormatException)
			{
				this.readError = true;
			}
			catch (InvalidCastException)
			{
				this.readError = true;
			}
			catch (InvalidOperationException)
			{
				this.readError = true;
			}
		}

		// Reads another provider (the random sample data) through the same mapping, without binding to it.
		public void ReadFromDataProvider(IDataProvider provider)
		{
			// A fresh field set that leaves the chart's fields untouched. Read then uses the
			// type-based usages only.
			DataFieldCollection fields = new DataFieldCollection();
			foreach (PropertyDescriptor pd in provider.GetItemProperties())
				fields.Add(CreateField(pd));
			this.Read(provider, fields, true);
		}

		// The data item (row) the chart read at the given index.
		public object GetDataItem(int index)
		{
			if (index < 0 || index >= this.items.Count)
				return null;
			return this.items[index];
		}

		// The index of the row shown at a point (the first row of its group when the data is grouped).
		public int GetDataRowIndex(int series, int point)
		{
			// The series is ignored: all series share the row of a point.
			if (point < 0 || point >= this.pointRows.Count)
				return -1;
			return this.pointRows[point];
		}

		internal object GetDataValue(int row, int column)
		{
			object item = this.GetDataItem(row);
			if (item == null || column < 0 || column >= this.dataFields.Count)
				return null;
			return this.dataFields[column].GetValue(item);
		}

		private void Read(IDataProvider provider, DataFieldCollection fields, bool random)
		{
			ItemProperties properties = provider.GetItemProperties();
			DataFieldMappingCollection mappings = new DataFieldMappingCollection();
			foreach (DataField field in fields)
			{
				if (!field.Visible)
					continue;
				PropertyDescriptor descriptor;
				// A field without a column is still read when it has a value delegate. Its
				// descriptor is then null, and ReadValue goes through GetItemValue.
				if (!FindDescriptor(field, properties, out descriptor) && field.GetValueDelegate == null)
					continue;
				DataFieldUsage usage = random ? DataFieldUsage.Default : field.GetChartExtendedSettings().Usage;
				if (usage == DataFieldUsage.Default)
					usage = DataFieldMappingCollection.FieldUsageFromType(field, this.style);
				// A drilled group field holds one value in every row, so it gives no useful
				// labels.
				if (usage == DataFieldUsage.Default || (usage == DataFieldUsage.Label && this.IsDrilledGroupField(field)))
					continue;
				mappings.Add(field, descriptor, usage);
			}
			DataProviderBase usageProvider = provider as DataProviderBase;
			if (usageProvider != null)
			{
				// The provider may change the usages, and the mapping indices are then renumbered.
				usageProvider.GetUsages(mappings);
				mappings.Renumber();
			}
			bool bound = !random && this.chart != null && this.ApplyBindings(mappings, properties);
			if (!random && this.chart != null)
			{
				this.ApplyLabelBinding(mappings, this.chart.AxisX.Bindings.Label, DataFieldUsage.Label, properties);
				this.ApplyLabelBinding(mappings, this.chart.AxisX.Bindings.KeyLabel, DataFieldUsage.KeyLabel, properties);
			}

			// The rows are enumerated again on each read. Point rows and group rows are indexes
			// into this list.
			this.items = new List<object>();
			foreach (object item in provider)
				this.items.Add(item);

			DataValues data = this.Data;
			this.seriesTexts = new List<string>();
			this.seriesMeasures = new List<DataField>();
			// EndFill runs even when a value fails to convert; ReadData catches those exceptions.
			data.BeginFill();
			try
			{
				data.Clear();
				this.Labels.Clear();
				this.KeyLabels.Clear();
				if (!random && this.IsAnalysing)
					this.FillAnalysis(data, mappings, fields);
				else
					this.FillRows(data, mappings, fields, random);
			}
			finally
			{
				data.EndFill(random);
			}
			if (this.chart != null)
			{
				for (int i = 0; i < this.seriesTexts.Count; i++)
				{
					if (this.chart.Series != null && i < this.chart.Series.Count)
					{
						this.chart.Series[i].Text = this.seriesTexts[i];
						// seriesMeasures is only filled by an analysis read. The binding set here
						// is marked kept like an automatic one.
						if (i < this.seriesMeasures.Count && this.chart.Series[i].Bindings.Y != this.seriesMeasures[i])
						{
							this.chart.Series[i].Bindings.Y = this.seriesMeasures[i];
							this.chart.Series[i].Bindings.kept = true;
						}
					}
				}
				// Only an automatic mapping without analysis is recorded into the series bindings.
				if (!random && !bound && !this.IsAnalysing)
					this.KeepBindings(mappings);
			}
			// The binding is created lazily and is refreshed only after someone has asked for it.
			if (this.binding != null)
				this.binding.Refresh();
		}

		// When series are bound to fields (Series[i].Bindings), they say which fields are read:
		// the Y, "from" and X values of each bound series, and the axis label fields.
		private bool ApplyBindings(DataFieldMappingCollection mappings, ItemProperties properties)
		{
			SeriesAttributesCollection series = this.chart.SeriesAttributes;
			if (series == null)
				return false;
			// Goes backwards because RemoveSeries shifts the later indices. A field still bound to
			// a series is no longer counted as removed.
			for (int i = series.Count - 1; i >= 0; i--)
			{
				if (series[i].Bindings.Y != null)
					this.removedFields.Remove(series[i].Bindings.Y.ID);
				if (this.IsLeftOut(series[i].Bindings, series[i].Bindings.Y, DataFieldUsage.YValue))
					series.RemoveSeries(i);
			}
			bool any = false;
			// Starts true only when no shared X field is set. A single series not bound by the
			// chart itself (kept false) sends the read down the explicit binding path below.
			bool kept = this.chart.AllSeries.Bindings.X == null;
			foreach (SeriesAttributes attributes in series)
			{
				DataField y = attributes.Bindings.Y;
				if (y == null)
					continue;
				// A bound Y field that is no longer in the collection drops all the bindings, and
				// the read falls back to the automatic mapping.
				if (this.dataFields.Find(y.ID) == null)
					return false;
				any = true;
				kept &= attributes.Bindings.kept;
			}
			if (!any)
				return false;
			// series all bound by the chart itself read what the automatic mapping reads, less the fields the user removed:
			// a field shown again or given another use is read as a fresh chart reads it
			if (kept)
			{
				for (int i = mappings.Count - 1; i >= 0; i--)
				{
					if (mappings[i].Usage == DataFieldUsage.YValue && this.removedFields.Contains(mappings[i].DataField.ID))
						mappings.RemoveAt(i);
				}
				// a field that has a series keeps it, at the place the user gave it (Bring to Front, Send to Back, undo);
				// the fields of a new table are not yet bound and come in its order
				((ChartScale)((IAmbient)this.chart).ScaleInfo).ReorderSeriesData();
				// Mapping positions that own a series are refilled with those same mappings in the
				// order of their series. Example: Y mappings A, B, C at positions 0, 1, 2, where
				// C's series is first and A's second, while B has no series. The slots are [0, 2]
				// and the sorted list holds {0: C, 1: A}, so the result is C, B, A.
				List<int> slots = new List<int>();
				SortedList<int, DataFieldMapping> bound = new SortedList<int, DataFieldMapping>();
				for (int i = 0; i < mappings.Count; i++)
				{
					SeriesAttributes owner = mappings[i].Usage == DataFieldUsage.YValue ? this.chart.FindSeriesByBinding(mappings[i].DataField.ID) : null;
					if (owner != null && owner.Bindings.Y == mappings[i].DataField)
					{
						slots.Add(i);
						bound.Add(series.IndexOf(owner), mappings[i]);
					}
				}
				for (int i = 0; i < slots.Count; i++)
					mappings[slots[i]] = bound.Values[i];
				mappings.Renumber();
				// a field read again gets a series of its own at its place; the others keep theirs
				int position = 0;
				foreach (DataFieldMapping mapping in mappings)
				{
					if (mapping.Usage != DataFieldUsage.YValue)
						continue;
					if (position < series.Count && this.chart.FindSeriesByBinding(mapping.DataField.ID) == null)
						series.InsertSeries(position);
					position++;
				}
				// False lets Read fill by the automatic mapping and then run KeepBindings on it.
				return false;
			}
			// Explicit path: the automatic value mappings go and are rebuilt from the series
			// bindings. Label and key label mappings stay.
			for (int i = mappings.Count - 1; i >= 0; i--)
			{
				DataFieldUsage usage = mappings[i].Usage;
				if (usage == DataFieldUsage.YValue || usage == DataFieldUsage.FromValue || usage == DataFieldUsage.XValue)
					mappings.RemoveAt(i);
			}
			DataField sharedX = this.chart.AllSeries.Bindings.X;
			int index = 0;
			foreach (SeriesAttributes attributes in series)
			{
				SeriesAttributes.SeriesBindings bindings = attributes.Bindings;
				// the series of the other pivot groups repeat the fields of the first group's
				if (bindings.Y == null || this.chart.FindSeriesByBinding(bindings.Y.ID) != attributes)
					continue;
				this.AddBinding(mappings, bindings.Y, DataFieldUsage.YValue, index, properties);
				if (bindings.YFrom != null && !this.IsLeftOut(bindings, bindings.YFrom, DataFieldUsage.FromValue))
					this.AddBinding(mappings, bindings.YFrom, DataFieldUsage.FromValue, index, properties);
				if (bindings.X != null && !this.IsLeftOut(bindings, bindings.X, DataFieldUsage.XValue))
					this.AddBinding(mappings, bindings.X, DataFieldUsage.XValue, index, properties);
				index++;
			}
			if (sharedX != null)
				this.AddBinding(mappings, sharedX, DataFieldUsage.XValue, 0, properties);
			// The Y count is the number of series given a Y mapping, which is the index reached
			// above.
			FieldUsageCount count = mappings.UsageCount;
			count.yValues = index;
			mappings.UsageCount = count;
			// True keeps Read from calling KeepBindings over these user-made bindings.
			return true;
		}

		// A binding the automatic mapping made follows its field's Visible and usage as that mapping does: a field hidden
		// or given another use since is left out (its series goes, as by the remove icon of the Y axis fields menu).
		private bool IsLeftOut(SeriesAttributes.SeriesBindings bindings, DataField field, DataFieldUsage usage)
		{
			// Only bindings the automatic mapping made (kept) can be left out. The field is looked
			// up by ID in the current collection, and one that is missing is not left out.
			field = bindings.kept && field != null ? this.dataFields.Find(field.ID) : null;
			if (field == null)
				return false;
			DataFieldUsage set = field.GetChartExtendedSettings().Usage;
			return !field.Visible || (set != DataFieldUsage.Default && set != usage);
		}

		// The field set as the X axis labels (or key labels) replaces the automatic one.
		private void ApplyLabelBinding(DataFieldMappingCollection mappings, DataField field, DataFieldUsage usage, ItemProperties properties)
		{
			if (field == null)
				return;
			// A bound label field replaces every automatic mapping of the same usage.
			for (int i = mappings.Count - 1; i >= 0; i--)
			{
				if (mappings[i].Usage == usage)
					mappings.RemoveAt(i);
			}
			this.AddBinding(mappings, field, usage, 0, properties);
		}

		private void AddBinding(DataFieldMappingCollection mappings, DataField field, DataFieldUsage usage, int index, ItemProperties properties)
		{
			// The reference is resolved against this collection's fields before its column is
			// looked up.
			DataField.ResolveReference(ref field, this.dataFields);
			PropertyDescriptor descriptor;
			if (!FindDescriptor(field, properties, out descriptor) && field.GetValueDelegate == null)
				return;
			DataFieldMapping mapping = new DataFieldMapping(field, descriptor, usage);
			mapping.BindingIndex = index;
			mappings.Add(mapping);
		}

		// After an automatic mapping, the series remember the fields they show (menus and later reads use them).
		private void KeepBindings(DataFieldMappingCollection mappings)
		{
			System.Collections.ObjectModel.Collection<SeriesAttributes> series = this.chart.Series;
			if (series == null)
				return;
			foreach (DataFieldMapping mapping in mappings)
			{
				if (mapping.Usage != DataFieldUsage.YValue && mapping.Usage != DataFieldUsage.FromValue && mapping.Usage != DataFieldUsage.XValue)
					continue;
				// Mappings past the last series have no series to record into.
				if (mapping.BindingIndex >= series.Count)
					continue;
				SeriesAttributes.SeriesBindings bindings = series[mapping.BindingIndex].Bindings;
				if (mapping.Usage == DataFieldUsage.YValue && bindings.Y != mapping.DataField)
					bindings.Y = mapping.DataField;
				else if (mapping.Usage == DataFieldUsage.FromValue && bindings.YFrom != mapping.DataField)
					bindings.YFrom = mapping.DataField;
				else if (mapping.Usage == DataFieldUsage.XValue && bindings.X != mapping.DataField)
					bindings.X = mapping.DataField;
				bindings.kept = true;
			}
		}

		// One point a row.
		private void FillRows(DataValues data, DataFieldMappingCollection mappings, DataFieldCollection fields, bool random)
		{
			List<int> rows = new List<int>();
			IFilteringCondition filter = !random && this.HasDataAnalysisTransformer ? this.DataAnalysisTransformer.ItemsFilter : null;
			for (int i = 0; i < this.items.Count; i++)
			{
				if (filter == null || filter.Evaluate(this.items[i], fields))
					rows.Add(i);
			}
			if (!random && this.HasDataAnalysisTransformer && (this.DataAnalysisTransformer.Sorting.Count > 0 || this.DataAnalysisTransformer.SortingExpression != null))
				rows.Sort(this.CreateRowComparer());
			// Stored even when nothing is filled below, so GetDataRowIndex matches this read.
			this.pointRows = rows;

			FieldUsageCount count = mappings.UsageCount;
			int series = count.yValues;
			// No Y field or no row passing the filter leaves the data as cleared.
			if (series == 0 || rows.Count == 0)
				return;
			data.Series = series;
			data.Points = rows.Count;
			foreach (DataFieldMapping mapping in mappings)
				((IDataFieldEx)mapping.DataField).OnReadStart();
			for (int p = 0; p < rows.Count; p++)
			{
				object item = this.items[rows[p]];
				foreach (DataFieldMapping mapping in mappings)
				{
					DataField field = mapping.DataField;
					object value = ReadValue(field, mapping, item);
					int index = mapping.BindingIndex;
					switch (mapping.Usage)
					{
						case DataFieldUsage.YValue:
							double y = field.ToDouble(value);
							// The Y binding index is used unchecked. From and X indexes are
							// checked against the series count because explicit bindings can set
							// them for any series.
							data.Y[index, p] = y;
							((IDataFieldEx)field).OnRowRead(y);
							break;
						case DataFieldUsage.FromValue:
							if (index < series)
								data.YFrom[index, p] = field.ToDouble(value);
							break;
						case DataFieldUsage.XValue:
							if (index < series)
								data.X[index, p] = field.ToDouble(value);
							break;
						case DataFieldUsage.Label:
							// Label mappings are added at binding index 0, so only they set
							// labels.
							if (index == 0)
								this.SetLabel(this.Labels, p, field.ToText(value));
							break;
						case DataFieldUsage.KeyLabel:
							if (index == 0)
								this.SetLabel(this.KeyLabels, p, field.ToText(value));
							break;
					}
				}
			}
			// Sample data leaves the series names of the last real read.
			if (random)
				return;
			foreach (DataFieldMapping mapping in mappings)
			{
				if (mapping.Usage == DataFieldUsage.YValue)
					this.SetSeriesText(mapping.BindingIndex, mapping.DataField.DisplayName);
			}
		}

		// One point a group of rows (Grouping), one series a pivot value and measure (Pivoting).
		private void FillAnalysis(DataValues data, DataFieldMappingCollection mappings, DataFieldCollection fields)
		{
			IDataAnalysisTransformer transformer = this.DataAnalysisTransformer;
			List<DataField> measures = new List<DataField>();
			foreach (DataFieldMapping mapping in mappings)
			{
				DataField field = mapping.DataField;
				if (mapping.Usage == DataFieldUsage.YValue && field.IsMeasure &&
					!transformer.Grouping.Contains(field) && !transformer.Pivoting.Contains(field))
					measures.Add(field);
			}
			// No Y measure outside grouping and pivoting: one CountDataField series is used
			// instead.
			if (measures.Count == 0)
				measures.Add(new CountDataField());

			// group the filtered rows
			List<AnalysisGroup> groups = new List<AnalysisGroup>();
			Dictionary<GroupKey, AnalysisGroup> groupIndex = new Dictionary<GroupKey, AnalysisGroup>();
			List<GroupKey> pivots = new List<GroupKey>();
			Dictionary<GroupKey, int> pivotIndex = new Dictionary<GroupKey, int>();
			IFilteringCondition itemsFilter = transformer.ItemsFilter;
			for (int i = 0; i < this.items.Count; i++)
			{
				object item = this.items[i];
				if (itemsFilter != null && !itemsFilter.Evaluate(item, fields))
					continue;
				GroupKey key = GroupKey.Create(transformer.Grouping, item);
				AnalysisGroup group;
				// Groups and pivots keep first-seen order until sorted. With pivoting only, every
				// row has the same empty group key and forms one group.
				if (!groupIndex.TryGetValue(key, out group))
				{
					group = new AnalysisGroup(this, key, i, measures);
					groupIndex.Add(key, group);
					groups.Add(group);
				}
				GroupKey pivot = GroupKey.Create(transformer.Pivoting, item);
				if (!pivotIndex.ContainsKey(pivot))
				{
					pivotIndex.Add(pivot, pivots.Count);
					pivots.Add(pivot);
				}
				group.AddRow(i, pivotIndex[pivot]);
			}
			pivots.Sort();

			// filter and sort the groups
			groups.RemoveAll(delegate(AnalysisGroup g)
			{
				return (transformer.GroupsFilter != null && !transformer.GroupsFilter.Evaluate(g, fields)) ||
					(transformer.ThresholdGroupFilter != null && !transformer.ThresholdGroupFilter.Evaluate(g, fields));
			});
			if (transformer.SortingExpression != null)
				groups.Sort(delegate(AnalysisGroup a, AnalysisGroup b) { return transformer.SortingExpression.Compare(a, b); });
			else if (transformer.Sorting.Count > 0)
				groups.Sort(delegate(AnalysisGroup a, AnalysisGroup b) { return CompareBy(transformer.Sorting, a, b); });
			else
				groups.Sort(delegate(AnalysisGroup a, AnalysisGroup b) { return a.Key.CompareTo(b.Key); });

			// Set before the empty check, so point-to-row lookups always match this read.
			this.pointRows = new List<int>();
			foreach (AnalysisGroup group in groups)
				this.pointRows.Add(group.FirstRow);
			if (groups.Count == 0)
				return;

			int seriesCount = pivots.Count * measures.Count;
			data.Series = seriesCount;
			data.Points = groups.Count;
			for (int p = 0; p < groups.Count; p++)
			{
				AnalysisGroup group = groups[p];
				for (int pv = 0; pv < pivots.Count; pv++)
				{
					// Pivots were sorted after the groups recorded their rows, and rowPivots hold
					// the first-seen positions. This maps a sorted pivot back to that position.
					int pivotPosition = pivotIndex[pivots[pv]];
					for (int m = 0; m < measures.Count; m++)
						data.Y[pv * measures.Count + m, p] = group.Aggregate(measures[m], pivotPosition);
				}
				this.SetLabel(this.Labels, p, group.Key.GetLabel(transformer.Grouping));
			}
			for (int pv = 0; pv < pivots.Count; pv++)
			{
				string pivotLabel = pivots[pv].GetLabel(transformer.Pivoting);
				for (int m = 0; m < measures.Count; m++)
				{
					// Empty pivot label gives the measure name. One measure gives the pivot label
					// alone. Otherwise the result is "pivot measure".
					string text = pivotLabel.Length == 0 ? measures[m].DisplayName :
						(measures.Count == 1 ? pivotLabel : pivotLabel + " " + measures[m].DisplayName);
					this.SetSeriesText(pv * measures.Count + m, text);
					// each pivot group's series are bound to their measures, as the series of a read without analysis
					if (!(measures[m] is CountDataField))
						this.seriesMeasures.Add(measures[m]);
				}
			}
		}

		private static int CompareBy(DataFieldCollection sorting, object a, object b)
		{
			foreach (DataField field in sorting)
			{
				int c = SysaVo.WinForms.Data.Expressions.Compare.CompareValues(field.GetValue(a), field.GetValue(b));
				if (c != 0)
					return c;
			}
			return 0;
		}

		private Comparison<int> CreateRowComparer()
		{
			IDataAnalysisTransformer transformer = this.DataAnalysisTransformer;
			if (transformer.SortingExpression != null)
				return delegate(int a, int b) { return transformer.SortingExpression.Compare(this.items[a], this.items[b]); };
			return delegate(int a, int b)
			{
				int c = CompareBy(transformer.Sorting, this.items[a], this.items[b]);
				// List.Sort is not stable. The row index decides ties, so equal rows keep source
				// order. A SortingExpression comparer gets no such tie-break.
				return c != 0 ? c : a.CompareTo(b);
			};
		}

		// The chart's label collections grow to fit; a plain list is grown here.
		private void SetLabel(IList<string> labels, int point, string text)
		{
			if (this.chart == null)
			{
				while (labels.Count <= point)
					labels.Add(null);
			}
			labels[point] = text;
		}

		private void SetSeriesText(int series, string text)
		{
			while (this.seriesTexts.Count <= series)
				this.seriesTexts.Add(null);
			this.seriesTexts[series] = text;
		}

		private static object ReadValue(DataField field, DataFieldMapping mapping, object item)
		{
			// A dotted path leaves no single descriptor, so the field walks the path itself.
			// DBNull is read as null.
			if (field.GetValueDelegate != null || mapping.PropertyDescriptor == null)
				return field.GetItemValue(item);
			object value = mapping.GetValue(item);
			return value is DBNull ? null : value;
		}

		// The column a field reads; a dotted path ("Customer.Name") is followed from each item when read.
		private static bool FindDescriptor(DataField field, ItemProperties properties, out PropertyDescriptor descriptor)
		{
			IDataFieldEx ex = field;
			string path = field.DataPath;
			descriptor = null;
			if (string.IsNullOrEmpty(path))
			{
				// Empty path: the column cached when the field was made, or the item descriptor.
				descriptor = ex.PropertyDescriptors != null ? ex.PropertyDescriptors[0] : ex.ItemDescriptor;
				return true;
			}
			int dot = path.IndexOf('.');
			// Only the first segment of a dotted path must exist as a column. The cache is cleared
			// for a dotted path so the value is read along the full path.
			PropertyDescriptor pd = properties.Find(dot < 0 ? path : path.Substring(0, dot), true);
			if (pd == null)
				return false;
			if (dot < 0)
			{
				ex.PropertyDescriptors = new PropertyDescriptor[] { pd };
				descriptor = pd;
			}
			else
			{
				ex.PropertyDescriptors = null;
			}
			return true;
		}

		// The field that suits the type of a column.
		private static DataField CreateField(PropertyDescriptor pd)
		{
			// Nullable columns take the field of their underlying type, so int? gives the same
			// field as int.
			Type type = Nullable.GetUnderlyingType(pd.PropertyType) ?? pd.PropertyType;
			DataField field;
			if (NumericDataField.SupportsDataType(type))
				field = new NumericDataField(pd.Name);
			else if (type == typeof(DateTime))
				field = new DateTimeDataField(pd.Name);
			else if (type == typeof(TimeSpan))
				field = new TimeSpanDataField(pd.Name);
			else if (type == typeof(bool))
				field = new BooleanDataField(pd.Name);
			else if (typeof(Image).IsAssignableFrom(type))
				field = new ImageDataField(pd.Name);
			else
				field = new DataField(pd.Name);
			if (!string.IsNullOrEmpty(pd.DisplayName) && pd.DisplayName != pd.Name)
				field.DisplayName = pd.DisplayName;
			((IDataFieldEx)field).PropertyDescriptors = new PropertyDescriptor[] { pd };
			return field;
		}

		// Wraps a data source in a provider.
		private static IDataProvider CreateProvider(object source)
		{
			if (source == null)
				return null;
			IDataProvider provider = source as IDataProvider;
			if (provider != null)
				return provider;
			IListSource listSource = source as IListSource;
			DataSet dataSet = source as DataSet;
			// A DataSet with tables reads its first table instead of its own list.
			if (dataSet != null && dataSet.Tables.Count > 0)
				listSource = dataSet.Tables[0];
			if (listSource != null)
				return new ListDataProvider(listSource.GetList());
			IList list = source as IList;
			if (list != null)
				return new ListDataProvider(list);
			IEnumerable enumerable = source as IEnumerable;
			// A string is enumerable but is not taken as a list of characters. Other enumerables
			// are copied once into a list.
			if (enumerable != null && !(source is string))
				return new ListDataProvider(new ArrayList(new List<object>(Cast(enumerable))));
			// The parameter name is "value" because the DataSource setter is the caller.
			throw new ArgumentException("The data source must be an IList, an IListSource or an IDataProvider.", "value");
		}

		private static IEnumerable<object> Cast(IEnumerable enumerable)
		{
			foreach (object item in enumerable)
				yield return item;
		}

		#endregion

		#region IDataFieldContainer / IPersistable

		DataFieldCollection IDataFieldContainer.DataFields
		{
			get { return this.dataFields; }
		}

		// A field changed or was added: read the data again on the next paint.
		void IDataFieldContainer.InvalidateData(ListChangedEventArgs e)
		{
			// Changes made while fields are being filled, or before a chart is attached, ask for
			// no repaint.
			if (this.fillingFields > 0 || this.chart == null)
				return;
			// An added field or a reset marks the fields as the user's, so a new source keeps
			// them.
			if (e.ListChangedType == ListChangedType.ItemAdded || e.ListChangedType == ListChangedType.Reset)
				this.fieldsFromSchema = false;
			((IAmbient)this.chart).Repaint(RepaintFlags.DataBind | RepaintFlags.RecalcScale | RepaintFlags.Invalidate);
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			writer.WriteEnum("Style", (ulong)this.style, typeof(DataSourceStyles));
			writer.WriteCollection("DataFields", this.dataFields, typeof(DataFieldCollection), typeof(DataField));
			if (this.transformers.Count > 0)
				writer.WriteObject("DataAnalysisTransformer", this.transformers[0], null);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			bool read;
			object value = reader.ReadEnum("Style", typeof(DataSourceStyles), out read);
			if (read)
				this.style = (DataSourceStyles)Convert.ToInt32(value);
			DataFieldCollection fields = (DataFieldCollection)reader.ReadCollection("DataFields", null, typeof(DataFieldCollection), typeof(DataField), out read);
			// The collection is refilled in place because it is readonly and already held by the
			// chart. The reader may also hand back this same instance.
			if (read && fields != null && fields != this.dataFields)
			{
				this.fillingFields++;
				this.dataFields.Clear();
				foreach (DataField field in fields)
					this.dataFields.Add(field);
				this.fillingFields--;
			}
			// read in place: the transformer the host holds stays the chart's own
			this.fillingFields++;
			IDataAnalysisTransformer transformer = (IDataAnalysisTransformer)reader.ReadObject("DataAnalysisTransformer", this.transformers.Count > 0 ? this.transformers[0] : null, null, out read);
			this.fillingFields--;
			if (read && transformer != null)
				this.DataAnalysisTransformer = transformer;
		}

		// The settings count as set in the chart (and are saved with it) when they hold fields or a transformer.
		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// Set and dirty both mean the same thing here: there are fields or a transformer.
			isAnyPropertySet = isAnyPropertyDirty = this.dataFields.Count > 0 || this.transformers.Count > 0;
		}

		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
		}

		void IPropertyManagerContainer.ResetDirty()
		{
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
		}

		#endregion

		#region Nested types

		// The rows of the data source as the chart's list (Chart as an IListSource).
		public sealed class DataSourceBinding : IListSource
		{
			private readonly DataSourceSettings owner;
			private readonly BindingList<object> list = new BindingList<object>();

			internal DataSourceBinding(DataSourceSettings owner)
			{
				this.owner = owner;
			}

			public IList List
			{
				get { return this.list; }
			}

			bool IListSource.ContainsListCollection
			{
				get { return false; }
			}

			IList IListSource.GetList()
			{
				return this.list;
			}

			// Takes the rows of the last read and tells the bound controls.
			public void Refresh()
			{
				// Events are held off while refilling, and one reset then tells the bound
				// controls.
				this.list.RaiseListChangedEvents = false;
				this.list.Clear();
				foreach (object item in this.owner.items)
					this.list.Add(item);
				this.list.RaiseListChangedEvents = true;
				this.list.ResetBindings();
			}
		}

		// A data source read through IList (IListSource lists, DataViews, arrays and generic lists).
		private sealed class ListDataProvider : IDataProvider, IRandomAccessDataProvider
		{
			private readonly IList list;

			internal ListDataProvider(IList list)
			{
				this.list = list;
			}

			public int Count
			{
				get { return this.list.Count; }
			}

			public object this[int index]
			{
				get { return this.list[index]; }
			}

			public IEnumerator GetEnumerator()
			{
				return this.list.GetEnumerator();
			}

			public ItemProperties GetItemProperties()
			{
				PropertyDescriptorCollection properties = System.Windows.Forms.ListBindingHelper.GetListItemProperties(this.list);
				// A list of plain values, or one with no item properties, reads as one "Value"
				// column typed from its first item, or object when the list is empty.
				if (properties == null || properties.Count == 0 || (this.list.Count > 0 && IsPlainValue(this.list[0])))
					return new ItemProperties(new PropertyDescriptor[] { new ValueDescriptor(this.list.Count > 0 && this.list[0] != null ? this.list[0].GetType() : typeof(object)) });
				PropertyDescriptor[] result = new PropertyDescriptor[properties.Count];
				properties.CopyTo(result, 0);
				return new ItemProperties(result);
			}

			private static bool IsPlainValue(object item)
			{
				return item != null && (item.GetType().IsPrimitive || item is string || item is DateTime || item is decimal || item is TimeSpan);
			}
		}

		// The column of a list of plain values (numbers, dates, strings): the item itself.
		private sealed class ValueDescriptor : TypedPropertyDescriptor
		{
			internal ValueDescriptor(Type type) : base("Value", type)
			{
			}

			public override object GetValue(object component)
			{
				return component;
			}
		}

		// The values that identify a group (or a pivot series): one key a grouping field.
		internal sealed class GroupKey : IComparable<GroupKey>
		{
			private readonly object[] keys;

			private GroupKey(object[] keys)
			{
				this.keys = keys;
			}

			internal static GroupKey Create(DataFieldCollection fields, object item)
			{
				object[] keys = new object[fields.Count];
				for (int i = 0; i < keys.Length; i++)
				{
					DataField field = fields[i];
					IGroupMembershipEx membership = field.GroupMembership as IGroupMembershipEx;
					object value = field.GetItemValue(item);
					// With a membership, the membership's group key replaces the raw value.
					keys[i] = membership == null ? value : membership.GetGroupKey(value);
				}
				return new GroupKey(keys);
			}

			internal object this[int index]
			{
				get { return this.keys[index]; }
			}

			internal string GetLabel(DataFieldCollection fields)
			{
				System.Text.StringBuilder text = new System.Text.StringBuilder();
				for (int i = 0; i < this.keys.Length; i++)
				{
					DataField field = fields[i];
					IGroupMembershipEx membership = field.GroupMembership as IGroupMembershipEx;
					if (i > 0)
						text.Append(" - ");
					// Keys are joined with " - ", so "North" and 4 give "North - 4".
					text.Append(membership == null ? field.ToText(this.keys[i]) : membership.GetGroupLabel(this.keys[i], field));
				}
				return text.ToString();
			}

			public int CompareTo(GroupKey other)
			{
				for (int i = 0; i < this.keys.Length; i++)
				{
					int c = SysaVo.WinForms.Data.Expressions.Compare.CompareValues(this.keys[i], other.keys[i]);
					if (c != 0)
						return c;
				}
				return 0;
			}

			public override bool Equals(object obj)
			{
				GroupKey other = obj as GroupKey;
				if (other == null || other.keys.Length != this.keys.Length)
					return false;
				for (int i = 0; i < this.keys.Length; i++)
				{
					// Null keys equal each other and hash as 0, so rows with no value form one
					// group.
					if (!object.Equals(this.keys[i], other.keys[i]))
						return false;
				}
				return true;
			}

			public override int GetHashCode()
			{
				int hash = 17;
				foreach (object key in this.keys)
					hash = hash * 31 + (key == null ? 0 : key.GetHashCode());
				return hash;
			}
		}

		// The rows of one group; as a filtered or sorted item it gives the group key for a grouping
		// field, the aggregate for a measure, and the first row's value for any other field.
		internal sealed class AnalysisGroup
		{
			private readonly DataSourceSettings owner;
			private readonly GroupKey key;
			private readonly int firstRow;
			private readonly List<DataField> measures;
			private readonly List<int> rows = new List<int>();
			private readonly List<int> rowPivots = new List<int>();

			internal AnalysisGroup(DataSourceSettings owner, GroupKey key, int firstRow, List<DataField> measures)
			{
				this.owner = owner;
				this.key = key;
				this.firstRow = firstRow;
				this.measures = measures;
			}

			internal GroupKey Key
			{
				get { return this.key; }
			}

			internal int FirstRow
			{
				get { return this.firstRow; }
			}

			internal void AddRow(int row, int pivot)
			{
				this.rows.Add(row);
				this.rowPivots.Add(pivot);
			}

			// The aggregate of a measure over the rows of a pivot (-1: all the rows).
			internal double Aggregate(DataField measure, int pivot)
			{
				List<double> values = new List<double>();
				for (int i = 0; i < this.rows.Count; i++)
				{
					// Pivot -1 takes every row of the group.
					if (pivot >= 0 && this.rowPivots[i] != pivot)
						continue;
					double value = measure.ToDouble(measure.GetItemValue(this.owner.items[this.rows[i]]));
					if (!DataUnit.IsValueHidden(value))
						values.Add(value);
				}
				// Hidden values are skipped, and a group with none gives Hidden. Without an
				// aggregation method the last row's value is used.
				if (values.Count == 0)
					return DataUnit.Hidden;
				DataField.IAggregationMethod method = measure.AggregationMethod;
				return method == null ? values[values.Count - 1] : method.Aggregate(values);
			}

			internal object GetValue(DataField field)
			{
				int index = this.owner.DataAnalysisTransformer.Grouping.IndexOf(field);
				// A grouping field gives the group key, after any membership mapping, rather than
				// a row value.
				if (index >= 0)
					return this.key[index];
				if (field.IsMeasure)
					return this.Aggregate(field, -1);
				return field.GetItemValue(this.owner.items[this.firstRow]);
			}
		}

		#endregion
	}
}
