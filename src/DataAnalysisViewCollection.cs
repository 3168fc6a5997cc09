/*
 * Keeps a chart's analysis views and which one is current, and hands the collection's ambient to
 * every view as it is inserted. Setting Current adds a missing view, loads it into the chart when
 * it has not yet taken the chart's fields, then asks the chart for a data rebind and repaint. Each
 * insert can move the current view: the first view goes current when none is, and so does any view
 * whose ID matches the one Load read. Save writes only the current view's ID, and Load selects it
 * again if a view with that ID is already present.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The analysis views of a chart, and the one the chart shows (Current).
	public class DataAnalysisViewCollection : Collection<DataAnalysisView>, IRequiresAmbient, IPersistable
	{
		private IAmbient ambient;
		private DataAnalysisView current;
		/// <summary>
		/// Stays set after Load, so any later insert whose ID equals it becomes current, even if
		/// another view was chosen meanwhile.
		/// </summary>
		private string currentId;

		public DataAnalysisViewCollection()
		{
		}

		public DataAnalysisViewCollection(IAmbient ambient)
		{
			this.ambient = ambient;
		}

		// The view whose transformer and fields the chart reads its data through (null: none).
		public DataAnalysisView Current
		{
			get { return this.current; }
			set
			{
				if (value != null && !this.Contains(value))
					this.Add(value);
				this.current = value;
				// Load is skipped when the ambient is not a Chart or the chart is serializing, so
				// here the view stays unloaded.
				if (value != null && !value.IsLoaded && this.ambient is Chart && !((Chart)this.ambient).IsSerializing)
					value.Load((Chart)this.ambient);
				if (this.ambient != null)
					this.ambient.Repaint(RepaintFlags.DataBind | RepaintFlags.RecalcScale | RepaintFlags.Invalidate);
			}
		}

		public DataAnalysisView this[string id]
		{
			get
			{
				// A linear search on ID, which falls back to Name; the first match wins when IDs
				// repeat, and null means none.
				foreach (DataAnalysisView view in this)
				{
					if (view.ID == id)
						return view;
				}
				return null;
			}
		}

		public bool Contains(string id)
		{
			return this[id] != null;
		}

		// Adds the views saved in a file (binary or XML).
		public void Import(FileFormat format, Stream stream)
		{
			using (IPersistReader reader = format == FileFormat.Xml ?
				(IPersistReader)new PersistXmlRead(stream, CultureInfo.InvariantCulture) :
				new PersistBinaryRead(stream))
			{
				bool read;
				reader.AddAssemblyReference(typeof(Chart).Assembly.GetName());
				reader.Start(this, string.Empty);
				DataAnalysisViewCollection views = (DataAnalysisViewCollection)reader.ReadCollection("DataAnalysisViews", null, typeof(DataAnalysisViewCollection), typeof(DataAnalysisView), out read);
				// If the reader filled this same instance, its views are already here, and adding
				// them again while enumerating would change the collection being looped over.
				if (read && views != null && views != this)
				{
					foreach (DataAnalysisView view in views)
						this.Add(view);
				}
			}
		}

		protected override void InsertItem(int index, DataAnalysisView item)
		{
			base.InsertItem(index, item);
			if (this.ambient != null)
				((IRequiresAmbient)item).SetAmbient(this.ambient);
			// Example: in an empty collection, adding A makes A current; adding B then leaves A
			// current unless B.ID equals currentId.
			if (this.current == null || (this.currentId != null && item.ID == this.currentId))
				this.Current = item;
		}

		protected override void RemoveItem(int index)
		{
			// Current is cleared before the removal so the chart stops reading through the view;
			// no other view is picked in its place.
			if (this[index] == this.current)
				this.Current = null;
			base.RemoveItem(index);
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			// Only Current is reset; currentId keeps its value for later inserts.
			this.Current = null;
		}

		void IRequiresAmbient.SetAmbient(IAmbient ambient)
		{
			this.ambient = ambient;
			foreach (DataAnalysisView view in this)
				((IRequiresAmbient)view).SetAmbient(ambient);
		}

		// A file keeps which view was current: the views read after it (or already there) take it back.
		void IPersistable.Save(IPersistWriter writer)
		{
			if (this.current != null)
				writer.Write("Current", this.current.ID);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			this.currentId = null;
			if (reader.Read("Current", ref this.currentId) && this.currentId != null && this.Contains(this.currentId))
				this.Current = this[this.currentId];
		}
	}
}
