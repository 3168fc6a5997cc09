using System.ComponentModel;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The point the user selected by clicking it (when Enabled), painted with Attributes applied.
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class SelectionAttributes : IPersistable, IRequiresAmbient
	{
		private IAmbient ambient;
		private bool enabled;
		/// <summary>
		/// Both indexes at -1 means nothing is selected. A series of -1 with a point set would
		/// match that point in every series.
		/// </summary>
		private int selectedSeries = -1;
		private int selectedPoint = -1;
		private PointAttributes attributes;

		private SelectionAttributes()
		{
		}

		internal SelectionAttributes(Chart chart)
		{
			this.ambient = chart;
		}

		void IRequiresAmbient.SetAmbient(IAmbient ambient)
		{
			this.ambient = ambient;
			// Attributes made under the old ambient are moved to the new one.
			if (this.attributes != null)
				this.attributes.SetAmbient(ambient);
		}

		[DefaultValue(false), NotifyParentProperty(true)]
		public bool Enabled
		{
			get { return this.enabled; }
			set
			{
				this.enabled = value;
				if (!value)
					this.ClearSelection();
			}
		}

		// What a selected point is painted with, over its own attributes.
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PointAttributes Attributes
		{
			get
			{
				if (this.attributes == null)
					this.attributes = new PointAttributes(this.ambient);
				return this.attributes;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedSeries
		{
			get { return this.selectedSeries; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedPoint
		{
			get { return this.selectedPoint; }
		}

		// A selected point of a one-series selection (series -1) is selected in every series.
		internal bool IsSelected(int series, int point)
		{
			return this.enabled && this.selectedPoint >= 0 && point == this.selectedPoint
				&& (this.selectedSeries < 0 || series == this.selectedSeries);
		}

		public void ClearSelection()
		{
			// When nothing is selected this returns without a repaint, so turning Enabled off does
			// not redraw a chart with no selection.
			if (this.selectedSeries == -1 && this.selectedPoint == -1)
				return;
			this.selectedSeries = -1;
			this.selectedPoint = -1;
			this.Repaint();
		}

		// A click: selects the clicked point, or clears the selection when no point was clicked.
		internal void HandleClick(HitTestEventArgs args)
		{
			if (!this.enabled)
				return;
			// A hit with a negative point or series is a click beside the points.
			if (args.Point >= 0 && args.Series >= 0)
			{
				// Clicking the selected point again repaints nothing.
				if (args.Series == this.selectedSeries && args.Point == this.selectedPoint)
					return;
				this.selectedSeries = args.Series;
				this.selectedPoint = args.Point;
				this.Repaint();
			}
			else
				this.ClearSelection();
		}

		// The object a drill-down acts on: the clicked data object itself.
		internal object ResolveDataObject(object userState, IDataProvider provider, ExtensionCollection extensions)
		{
			return userState;
		}

		private void Repaint()
		{
			// Without an ambient the selection still changes, but nothing is repainted.
			if (this.ambient != null)
				this.ambient.Repaint(RepaintFlags.Invalidate);
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			writer.Write("Enabled", this.enabled);
			// This reads the field, not Attributes, so saving never creates an object. An object
			// with nothing set is not written.
			if (this.attributes != null && this.attributes.HasAttributes)
				writer.WriteObject("Attributes", this.attributes, typeof(PointAttributes));
		}

		void IPersistable.Load(IPersistReader reader)
		{
			reader.Read("Enabled", ref this.enabled);
			bool found;
			// Attributes creates the object to read into. The object the reader returns replaces
			// it only when the key was found.
			PointAttributes read = (PointAttributes)reader.ReadObject("Attributes", this.Attributes, typeof(PointAttributes), out found);
			if (found && read != null)
				this.attributes = read;
		}

		public override string ToString()
		{
			return "Selection";
		}
	}
}
