using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// A saved analysis of the bound data: its fields, its transformer (grouping, pivoting, filters,
	// sorting), its own data source if any, and the view its points drill down to.
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class DataAnalysisView : IRequiresAmbient, IPersistable
	{
		private IAmbient ambient;
		private string name;
		private string id;
		private object dataSource;
		private bool hasOwnDataSource;
		private bool fromGroup;
		private bool isLoaded;
		private DataFieldCollection dataFields = new DataFieldCollection();
		private IDataAnalysisTransformer transformer = new DataAnalysisTransformer();
		private DataAnalysisView drillDownView;
		private DataAnalysisView parent;
		private readonly Collection<DataAnalysisViewParameter> parameters = new Collection<DataAnalysisViewParameter>();

		public DataAnalysisView()
		{
		}

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		// The key of the view in the collection (the name unless set apart).
		public string ID
		{
			get { return this.id ?? this.name; }
			set { this.id = value; }
		}

		[DefaultValue(null)]
		public object DataSource
		{
			get { return this.dataSource; }
			set
			{
				this.dataSource = value;
				this.Invalidate();
			}
		}

		public bool HasOwnDataSource
		{
			get { return this.hasOwnDataSource; }
			set { this.hasOwnDataSource = value; }
		}

		// Whether the view was made by drilling down into a group of its parent.
		public bool FromGroup
		{
			get { return this.fromGroup; }
			set { this.fromGroup = value; }
		}

		public DataFieldCollection DataFields
		{
			get { return this.dataFields; }
			set { this.dataFields = value ?? new DataFieldCollection(); }
		}

		public IDataAnalysisTransformer Transformer
		{
			get { return this.transformer; }
			set
			{
				this.transformer = value ?? new DataAnalysisTransformer();
				this.Invalidate();
			}
		}

		public DataAnalysisView DrillDownView
		{
			get { return this.drillDownView; }
			set
			{
				this.drillDownView = value;
				if (value != null)
				{
					value.parent = this;
					if (value.ambient == null)
						value.ambient = this.ambient;
				}
			}
		}

		[Browsable(false)]
		public DataAnalysisView Parent
		{
			get { return this.parent; }
		}

		public Collection<DataAnalysisViewParameter> Parameters
		{
			get { return this.parameters; }
		}

		// Whether the view took the chart's fields since it became current.
		[Browsable(false)]
		public bool IsLoaded
		{
			get { return this.isLoaded; }
		}

		// Prepares the view to be shown by the chart: it takes the chart's fields, and the chart
		// reads its data again through the view.
		public void Load(Chart chart)
		{
			this.ambient = chart;
			this.BindDataFields(chart.DataSourceSettings.DataFields);
			this.isLoaded = chart.DataSourceSettings.DataFields.Count > 0;
			this.Invalidate();
		}

		public IDataAnalysisTransformer CloneTransformer(IDataAnalysisTransformer source)
		{
			if (source == null)
				return new DataAnalysisTransformer();
			IDataAnalysisTransformer clone = source.CloneAnalysisTransformer();
			DataAnalysisTransformer transformer = clone as DataAnalysisTransformer;
			if (transformer != null)
				transformer.ResolveReferences(this.dataFields);
			return clone;
		}

		// Takes the chart's fields and points the transformer's field lists at them.
		public void BindDataFields(DataFieldCollection fields)
		{
			this.dataFields = fields;
			DataAnalysisTransformer transformer = this.transformer as DataAnalysisTransformer;
			if (transformer != null)
				transformer.ResolveReferences(fields);
			foreach (DataAnalysisViewParameter parameter in this.parameters)
			{
				DataField field = parameter.DataField;
				DataField.ResolveReference(ref field, fields);
				parameter.DataField = field;
			}
		}

		public override string ToString()
		{
			return this.Name ?? string.Empty;
		}

		private void Invalidate()
		{
			if (this.ambient != null)
				this.ambient.Repaint(RepaintFlags.DataBind | RepaintFlags.RecalcScale | RepaintFlags.Invalidate);
		}

		void IRequiresAmbient.SetAmbient(IAmbient ambient)
		{
			this.ambient = ambient;
			if (this.drillDownView != null)
				((IRequiresAmbient)this.drillDownView).SetAmbient(ambient);
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			writer.Write("Name", this.name);
			if (this.id != null)
				writer.Write("ID", this.id);
			writer.Write("HasOwnDataSource", this.hasOwnDataSource);
			writer.Write("FromGroup", this.fromGroup);
			writer.WriteObject("Transformer", this.transformer, typeof(DataAnalysisTransformer));
			if (this.drillDownView != null)
				writer.WriteObject("DrillDownView", this.drillDownView, typeof(DataAnalysisView));
		}

		void IPersistable.Load(IPersistReader reader)
		{
			bool read;
			reader.Read("Name", ref this.name);
			reader.Read("ID", ref this.id);
			reader.Read("HasOwnDataSource", ref this.hasOwnDataSource);
			reader.Read("FromGroup", ref this.fromGroup);
			IDataAnalysisTransformer loaded = (IDataAnalysisTransformer)reader.ReadObject("Transformer", null, typeof(DataAnalysisTransformer), out read);
			if (read && loaded != null)
				this.transformer = loaded;
			// the loaded field lists hold references by ID: the view takes the chart's fields again
			this.isLoaded = false;
			DataAnalysisView child = (DataAnalysisView)reader.ReadObject("DrillDownView", null, typeof(DataAnalysisView), out read);
			if (read && child != null)
				this.DrillDownView = child;
		}
	}
}
