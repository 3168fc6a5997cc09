using System;
using System.ComponentModel;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Data.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The attributes of one series: what PointAttributes holds plus gallery, axes, pane, stacking, bindings and
	// study. What the series does not set is read from the global attributes (Chart.AllSeries). Setting an attribute
	// marks it in the global multiMask, which tells the painter that series differ in it.
	public partial class SeriesAttributes : PointAttributes
	{
		// The data fields a series is bound to.
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public sealed class SeriesBindings : IPersistable
		{
			private readonly SeriesAttributes owner;
			private DataField x;
			private DataField y;
			private DataField yFrom;
			// set when the chart binds the series itself (the fields a read chose, a pivot group's measure, the fields
			// menu's add); a binding set afterwards is the host's
			internal bool kept;

			internal SeriesBindings(SeriesAttributes owner)
			{
				this.owner = owner;
			}

			public DataField X
			{
				get { return this.x; }
				set
				{
					this.x = value;
					this.kept = false;
					this.owner.Invalidate(RepaintFlags.DataBind);
				}
			}

			public DataField Y
			{
				get { return this.y; }
				set
				{
					this.y = value;
					this.kept = false;
					this.owner.Invalidate(RepaintFlags.DataBind);
				}
			}

			public DataField YFrom
			{
				get { return this.yFrom; }
				set
				{
					this.yFrom = value;
					this.kept = false;
					this.owner.Invalidate(RepaintFlags.DataBind);
				}
			}

			internal bool IsAnySet
			{
				get { return this.x != null || this.y != null || this.yFrom != null; }
			}

			public override string ToString()
			{
				return "Bindings";
			}

			// A chart file, and so an undo or redo, gives each series back its own fields (the chart's fields when it has them).
			void IPersistable.Save(IPersistWriter writer)
			{
				writer.WriteObject("X", this.x, null);
				writer.WriteObject("Y", this.y, null);
				writer.WriteObject("YFrom", this.yFrom, null);
				writer.Write("Kept", this.kept);
			}

			void IPersistable.Load(IPersistReader reader)
			{
				IDataFieldContainer container = this.owner.Ambient as IDataFieldContainer;
				DataFieldCollection fields = container == null ? null : container.DataFields;
				bool found;
				this.x = (DataField)reader.ReadObject("X", null, null, out found);
				this.y = (DataField)reader.ReadObject("Y", null, null, out found);
				this.yFrom = (DataField)reader.ReadObject("YFrom", null, null, out found);
				// The fields are resolved against the chart's DataFields, which is null when the
				// ambient is not an IDataFieldContainer.
				DataField.ResolveReference(ref this.x, fields);
				DataField.ResolveReference(ref this.y, fields);
				DataField.ResolveReference(ref this.yFrom, fields);
				// Reset first, so a file without "Kept" never leaves the value held before the
				// read.
				this.kept = false;
				reader.Read("Kept", ref this.kept);
			}
		}

		private IGalleryType galleryType;
		private IGalleryTypeEx galleryTypeEx;
		private SeriesBindings bindings;
		private SeriesStatistics calculator;
		private SeriesStudy study;
		/// <summary>
		/// This stays -1 until the series is placed; the collection then sets it to the insertion
		/// index.
		/// </summary>
		private int originalPosition = -1;

		public SeriesAttributes()
		{
		}

		internal SeriesAttributes(IAmbient ambient, int series) : base(ambient)
		{
			this.Series = series;
			this.originalPosition = series;
		}

		// The gallery object belongs to the chart: it is looked up again in the new one.
		internal override void SetAmbient(IAmbient ambient)
		{
			base.SetAmbient(ambient);
			// OwnGalleryType looks the objects up again on next use.
			this.galleryType = null;
			this.galleryTypeEx = null;
		}

		// A series inherits from the global attributes.
		internal override AttributesBase FallBackAttributes
		{
			get { return this.Ambient == null ? null : this.Ambient.GlobalAttributes; }
		}

		protected internal override bool SetAttribute(AttributeCode attributeCode, object attributeValue)
		{
			// The multi flag is marked whatever base.SetAttribute returns.
			bool result = base.SetAttribute(attributeCode, attributeValue);
			this.MarkMulti(attributeCode);
			return result;
		}

		// The global attributes hold the AttributesBase they fall back to: they are never "multi".
		private void MarkMulti(AttributeCode attributeCode)
		{
			if (this.Ambient == null || this is GlobalAttributes)
				return;
			AttributesBase global = this.Ambient.GlobalAttributes;
			if (global != null)
				global.multiMask |= AttributesBase.AttributeCodeToMultiFlag(attributeCode);
		}

		public override bool Apply(AttributesBase attributes)
		{
			bool applied = base.Apply(attributes);
			IGalleryType own = this.OwnGalleryType;
			if (own != null)
			{
				// The series' own gallery object replaces the one in attributes. typeProp is
				// looked up for attributes.gallery as it stands after base.Apply.
				attributes.galleryType = own;
				attributes.galleryTypeEx = this.galleryTypeEx;
				attributes.typeProp = own.GetProperties((int)attributes.gallery);
			}
			return applied;
		}

		internal void Invalidate(RepaintFlags flags)
		{
			this.Repaint(flags);
		}

		// The series' text, or "Series N" (1-based) while it has none.
		public override string ToString()
		{
			// Series 0 shows as "Series 1".
			return string.IsNullOrEmpty(this.Text) ? "Series " + (this.Series + 1) : this.Text;
		}

		#region Gallery

		[NotifyParentProperty(true)]
		public Gallery Gallery
		{
			get { return (Gallery)this.GetAttribute(AttributeCode.Gallery, true); }
			set
			{
				// Cleared before SetAttribute so no old object outlives the change; the new one is
				// resolved right after.
				this.galleryType = null;
				this.SetAttribute(AttributeCode.Gallery, value);
				this.ResolveGalleryType(value);
				this.Invalidate(RepaintFlags.RecalcLayout | RepaintFlags.GalleryCheck | RepaintFlags.Invalidate);
			}
		}

		// The gallery object of the gallery this series sets (the chart's object for it), or null when it sets none.
		private IGalleryType OwnGalleryType
		{
			get
			{
				// Null here sends GalleryType and GalleryTypeEx to the global attributes.
				if (!this.IsAttributeSet(AttributeCode.Gallery))
					return null;
				if (this.galleryType == null)
					this.ResolveGalleryType((Gallery)this.GetAttribute(AttributeCode.Gallery, false));
				return this.galleryType;
			}
		}

		private void ResolveGalleryType(Gallery gallery)
		{
			IGalleryType type = null;
			IContainerX container = this.Ambient as IContainerX;
			if (container != null)
				type = container.GetGalleryObj(gallery);
			if (type == null)
				type = ExtensionCollection.CreateGalleryType(gallery);
			this.galleryType = type;
			this.galleryTypeEx = type as IGalleryTypeEx;
		}

		// The gallery object that paints this series (the global one when the series sets no gallery).
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGalleryType GalleryType
		{
			get
			{
				IGalleryType own = this.OwnGalleryType;
				if (own != null)
					return own;
				AttributesBase fallBack = this.FallBackAttributes;
				if (fallBack != null && fallBack.galleryType != null)
					return fallBack.galleryType;
				// With neither an own nor a global object, a new one is made on each call.
				return ExtensionCollection.CreateGalleryType(this.Gallery);
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGalleryTypeEx GalleryTypeEx
		{
			get
			{
				if (this.OwnGalleryType != null)
					return this.galleryTypeEx;
				AttributesBase fallBack = this.FallBackAttributes;
				// Unlike GalleryType, nothing is created here: the result is null when neither the
				// series nor the global attributes hold one.
				return fallBack == null ? null : fallBack.galleryTypeEx;
			}
		}

		internal int GalleryIndex
		{
			get { return (int)this.Gallery; }
		}

		internal GalleryProp TypeProp
		{
			get
			{
				IGalleryType type = this.GalleryType;
				// No gallery object gives no properties, so CanStack, CanMoveToNewAxis and
				// CanAddLinearRegression are false.
				return type == null ? (GalleryProp)0 : type.GetProperties((int)this.Gallery);
			}
		}

		// The number of data series that one series of this gallery takes (high-low-close takes three).
		internal int RequiredSeries
		{
			get
			{
				IGalleryType type = this.GalleryType;
				// At least one, even when the gallery reports zero or less.
				return type == null ? 1 : Math.Max(1, type.GetNumSeries((int)this.Gallery));
			}
		}

		internal int GetRequiredSeries()
		{
			return this.RequiredSeries;
		}

		internal bool CanStack
		{
			get { return (this.TypeProp & GalleryProp.Stacked) != 0; }
		}

		#endregion

		#region Axes, pane, stacking, visibility

		[NotifyParentProperty(true)]
		public AxisX AxisX
		{
			get { return (AxisX)this.GetAttribute(AttributeCode.AxisX, true); }
			set
			{
				this.SetAttribute(AttributeCode.AxisX, value);
				this.Invalidate(RepaintFlags.RecalcLayout | RepaintFlags.RecalcScale | RepaintFlags.Invalidate);
			}
		}

		[NotifyParentProperty(true)]
		public AxisY AxisY
		{
			get { return (AxisY)this.GetAttribute(AttributeCode.AxisY, true); }
			set
			{
				if (value == null)
					this.RemoveAttribute(AttributeCode.AxisY);
				else
					this.SetAttribute(AttributeCode.AxisY, value);
				this.Invalidate(RepaintFlags.RecalcLayout | RepaintFlags.RecalcScale | RepaintFlags.Invalidate);
			}
		}

		// The pane of the series' Y axis; null puts the series back on the main pane.
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Pane Pane
		{
			get
			{
				AxisY axis = this.AxisY;
				return axis == null ? null : axis.Pane;
			}
			set
			{
				// The series goes on the pane's own AxisY.
				this.AxisY = value == null ? null : value.AxisY;
			}
		}

		// Moves the series to the given pane, or to a new one when pane is null.
		internal void MoveToPane(Pane pane)
		{
			if (pane == null)
			{
				// The new pane joins the chart's panes before the series moves to it. The ambient
				// must be a Chart here.
				pane = new Pane();
				((Chart)this.Ambient).Panes.Add(pane);
			}
			this.Pane = pane;
		}

		// Moves the series to the given Y axis, or to a new one in the series' pane when axis is null.
		internal void MoveToAxisY(AxisY axis)
		{
			if (axis == null)
			{
				axis = new AxisY();
				// The new axis is added to the series' current pane, so Pane must not be null.
				this.Pane.Axes.Add(axis);
			}
			this.AxisY = axis;
		}

		internal bool CanMoveToNewAxis
		{
			// False for a single series, and when the ambient is not a Chart (count 0).
			get { return (this.TypeProp & GalleryProp.Axis) != 0 && this.SeriesCount > 1; }
		}

		internal bool CanMoveToNewPane
		{
			get { return (this.TypeProp & GalleryProp.Axis) != 0 && this.SeriesCount > 1; }
		}

		private int SeriesCount
		{
			get
			{
				Chart chart = this.Ambient as Chart;
				return chart == null ? 0 : chart.Series.Count;
			}
		}

		// Whether the series stacks on the series before it (when the gallery stacks).
		[NotifyParentProperty(true)]
		public bool Stacked
		{
			// Any value but No counts as stacked; the setter only writes Normal or No.
			get { return (Stacked)this.GetAttribute(AttributeCode.Stacked, true) != DravoTec.WinForms.Internal.Stacked.No; }
			set
			{
				this.SetAttribute(AttributeCode.Stacked, value ? DravoTec.WinForms.Internal.Stacked.Normal : DravoTec.WinForms.Internal.Stacked.No);
				this.Invalidate(RepaintFlags.RecalcScale | RepaintFlags.Invalidate);
			}
		}

		[NotifyParentProperty(true)]
		public short MarkerStep
		{
			get { return (short)this.GetAttribute(AttributeCode.MarkerStep, true); }
			set
			{
				this.SetAttribute(AttributeCode.MarkerStep, value);
				this.Invalidate(RepaintFlags.Invalidate);
			}
		}

		internal int GetMarkerStep()
		{
			// Zero or a negative step counts as 1.
			return Math.Max(1, (int)this.MarkerStep);
		}

		#endregion

		#region Order

		internal int OriginalPosition
		{
			get { return this.originalPosition; }
			set { this.originalPosition = value; }
		}

		// Moves the series first: the series are painted from the last to the first, so it comes in front of the others.
		public void BringToFront()
		{
			System.Collections.ObjectModel.Collection<SeriesAttributes> series = ((Chart)this.Ambient).Series;
			// Series and OriginalPosition survive the move, because the collection fills them in
			// only when they are negative. Remove and Insert each repaint, then the reorder flag
			// is added.
			series.Remove(this);
			series.Insert(0, this);
			this.Invalidate(RepaintFlags.ReorderSeries | RepaintFlags.Invalidate);
		}

		// Moves the series last (behind the others).
		public void SendToBack()
		{
			System.Collections.ObjectModel.Collection<SeriesAttributes> series = ((Chart)this.Ambient).Series;
			series.Remove(this);
			series.Add(this);
			this.Invalidate(RepaintFlags.ReorderSeries | RepaintFlags.Invalidate);
		}

		#endregion

		#region Persistence

		// A calculated series also keeps its study (which series it is calculated from, and how).
		[CLSCompliant(false)]
		protected override void Save(IPersistWriter writer)
		{
			base.Save(writer);
			if (this.IsCalculated)
				writer.WriteObject("Study", this.study, typeof(SeriesStudy));
			// Bindings are written only when a field is set and the file carries data binding.
			if (this.HasBindings && ((FileContents)writer.FileContents & FileContents.DataBind) != 0)
				writer.WriteObject("Bindings", this.bindings, typeof(SeriesBindings));
		}

		[CLSCompliant(false)]
		protected override void Load(IPersistReader reader)
		{
			base.Load(reader);
			// The loaded gallery may differ, so its object is resolved again on next use.
			this.galleryType = null;
			bool found;
			// Study creates the object to read into. A different object returned by the reader
			// gets this series as owner and replaces it.
			SeriesStudy read = (SeriesStudy)reader.ReadObject("Study", this.Study, typeof(SeriesStudy), out found);
			if (found && read != null && !ReferenceEquals(read, this.study))
			{
				read.OwnerSeries = this;
				this.study = read;
			}
			// Without data binding in the file, the current bindings stay as they are.
			if (((FileContents)reader.FileContents & FileContents.DataBind) == 0)
				return;
			reader.ReadObject("Bindings", this.Bindings, typeof(SeriesBindings), out found);
			// A file with data binding but no "Bindings" leaves the series unbound.
			if (!found)
				this.bindings = null;
		}

		#endregion

		#region Bindings, statistics, study

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SeriesBindings Bindings
		{
			get
			{
				if (this.bindings == null)
					this.bindings = new SeriesBindings(this);
				return this.bindings;
			}
		}

		internal bool HasBindings
		{
			// Bindings would create an empty object, so the field is tested.
			get { return this.bindings != null && this.bindings.IsAnySet; }
		}

		internal SeriesStatistics Calculator
		{
			get
			{
				if (this.calculator == null)
					this.calculator = new SeriesStatistics(this);
				return this.calculator;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SeriesStudy Study
		{
			get
			{
				if (this.study == null)
					this.study = new SeriesStudy(this);
				return this.study;
			}
		}

		// Whether the values of this series come from a study of another series.
		internal bool IsCalculated
		{
			// Tests the field so that asking does not create a study.
			get { return this.study != null && this.study.SeriesStudyType != SeriesStudyType.None; }
		}

		// Whether another series holds the linear regression of this one.
		internal bool HasLinearRegression
		{
			get
			{
				Chart chart = this.Ambient as Chart;
				if (chart == null)
					return false;
				foreach (SeriesAttributes other in chart.Series)
				{
					if (other.IsCalculated && other.Study.SeriesStudyType == SeriesStudyType.LinearRegression
						&& other.Study.TargetSeries.SeriesIndex == this.Series)
						return true;
				}
				return false;
			}
		}

		internal bool CanAddLinearRegression
		{
			get { return !this.IsCalculated && (this.TypeProp & GalleryProp.Axis) != 0; }
		}

		#endregion
	}
}
