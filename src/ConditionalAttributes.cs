using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;

using SysaVo.WinForms;
using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	/// <summary>
	/// Represents visual attributes of a chart element that has to be painted with previously specified values when a certain condition holds.
	/// </summary>
	[TypeConverter(typeof(SysaVo.WinForms.Internal.InstanceDescriptorConverter))]
	public partial class ConditionalAttributes : PointAttributes, IPropertyManagerContainer, IPersistable, ConditionHost, ILegendItemWithAttributes, ILegendItem, IRequiresIndex, ILegendCollectionOwner, IRequiresAmbient
	{
		private static class PropertyIndex
		{
			public const int SeriesIndex = 0;	// Series
			public const int ConditionIndex = 1;	// Condition
		}

		private static readonly string[] propertyNames;
		private LegendItemStore legendStore;
		private int legendIndex;

		/// <summary>
		/// Slots follow the order of propertyNames, which the static constructor fills before any
		/// instance exists. PropertyIndex must stay in step with that array.
		/// </summary>
		private PropertyManager propertyManager = new PropertyManager(propertyNames, new int[0]);

		private PropertyManager.ContainerCollection GetNestedContainers()
		{
			PropertyManager.ContainerCollection containers = new PropertyManager.ContainerCollection(1);
			// Holds the current condition, which may still be null, under the Condition slot.
			containers.Add(condition, PropertyIndex.ConditionIndex);
			return containers;
		}

		[CLSCompliant(false)]
		protected override void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations,
			out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// Own state goes at this level, base state at level+1 slot 0, and the nested condition
			// at level+1 slot 1. RestorePropertyManagers must read in the same order and slots.
			this.propertyManager.SaveState(savedPropertyManagers, level, index);
			base.ResolveNestedProperties(savedPropertyManagers, level + 1, 0, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
			this.GetNestedContainers().ResolveNestedProperties(ref this.propertyManager, savedPropertyManagers, level + 1, 1, reverseOperations, ref isAnyPropertySet, ref isAnyPropertyDirty);
		}

		[CLSCompliant(false)]
		protected override void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			this.propertyManager.RestoreFromState(savedPropertyManagers, level, index);
			base.RestorePropertyManagers(savedPropertyManagers, level + 1, 0, reverseOperations);
			this.GetNestedContainers().RestorePropertyManagers(ref this.propertyManager, savedPropertyManagers, level + 1, 1, reverseOperations);
		}

		protected override void ResetDirty()
		{
			base.ResetDirty();
			this.GetNestedContainers().ResetDirty(ref this.propertyManager);
		}

		protected override void MakeSetDirty()
		{
			base.MakeSetDirty();
			this.GetNestedContainers().MakeSetDirty(ref this.propertyManager);
		}

		[CLSCompliant(false)]
		protected override void Save(IPersistWriter writer)
		{
			base.Save(writer);
			this.propertyManager.Save(writer);
			if (this.propertyManager.ShouldSerialize(writer, PropertyIndex.SeriesIndex))
			{
				writer.Write("Series", this.series);
			}
			if (this.propertyManager.ShouldSerialize(writer, PropertyIndex.ConditionIndex))
			{
				writer.WriteObject("Condition", this.condition, null);
			}
		}

		[CLSCompliant(false)]
		protected override void Load(IPersistReader reader)
		{
			base.Load(reader);
			this.propertyManager.Load(reader);
			// When style bit 1 is clear, properties absent from the stream are reset to their
			// defaults. When it is set, absent properties keep their current values.
			bool resetMissing = ((int) ((IPersistBase) reader).Style & 1) == 0;
			bool found = false;
			if (this.propertyManager.ShouldSerialize(reader, PropertyIndex.SeriesIndex))
			{
				int seriesValue = 0;
				found = reader.Read("Series", ref seriesValue);
				if (found)
				{
					this.series = this.propertyManager.Set<int>(seriesValue, PropertyIndex.SeriesIndex);
				}
			}
			if (resetMissing && !found)
			{
				this.ResetSeries();
			}
			// Cleared so that the Series result cannot suppress the Condition reset below.
			found = false;
			if (this.propertyManager.ShouldSerialize(reader, PropertyIndex.ConditionIndex))
			{
				Condition loadedCondition = (Condition) reader.ReadObject("Condition", this.condition, null, out found);
				if (found)
				{
					this.condition = this.propertyManager.Set<Condition>(loadedCondition, PropertyIndex.ConditionIndex);
				}
			}
			if (resetMissing && !found)
			{
				this.condition = this.propertyManager.Reset<Condition>(PropertyIndex.ConditionIndex, null);
			}
			// The loaded condition may be a new instance, so it must be pointed back at this host.
			this.AttachCondition(reader);
		}

		private bool ShouldSerializeSeries()
		{
			return this.propertyManager.IsSet(PropertyIndex.SeriesIndex);
		}

		/// <summary>
		/// Resets the <see cref="Series" /> property to its default value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetSeries()
		{
			this.series = this.propertyManager.Reset<int>(PropertyIndex.SeriesIndex, -1);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConditionalAttributes" /> class.
		/// </summary>
		public ConditionalAttributes() : base()
		{
			// -1 means any series. It agrees with DefaultValue(-1) and ResetSeries.
			this.series = -1;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConditionalAttributes" /> class.
		/// </summary>
		/// <param name="from">The lower bound of the data range.</param>
		/// <param name="to">The upper bound of the data range.</param>
		/// <param name="color">The color of the point when the condition holds.</param>
		public ConditionalAttributes(double from, double to, Color color) : this()
		{
			// Assigned directly rather than through the property manager, so the condition is not
			// marked as set.
			this.condition = new RangeCondition(from, to);
			this.AttachCondition(null);
			Color = color;
		}

		#region ILegendItemWithAttributes Members

		PointAttributes ILegendItemWithAttributes.Attributes
		{
			get
			{
				return this;
			}
		}

		#endregion

		#region IRequiresIndex Members

		void IRequiresIndex.SetIndex(int value)
		{
			this.legendIndex = value;
		}

		#endregion

		#region IRequiresAmbient Members

		void IRequiresAmbient.SetAmbient(IAmbient ambient)
		{
			SetAmbient(ambient);
			// The condition receives the same ambient as these attributes.
			DravoTec.WinForms.Internal.AmbientUtils.SetAmbient(this.condition, ambient);
		}

		private void AttachCondition(IPersistReader reader)
		{
			if (this.condition != null)
			{
				this.condition.host = this;
			}
		}

		void ILegendCollectionOwner.SetLegendCollection(LegendItemStore store)
		{
			this.legendStore = store;
		}

		void ConditionHost.OnConditionChanged()
		{
			// The legend collection is recalculated only in design mode. The repaint happens in
			// every case.
			if (Ambient != null && Ambient.DesignMode)
			{
				this.RecalculateCollection();
			}
			base.Repaint(RepaintFlags.Invalidate);
		}

		#endregion

		#region ILegendItem Members

		LegendItemReference ILegendItem.Parent
		{
			get
			{
				return null;
			}
		}

		bool ILegendItem.ContinousMarker
		{
			get
			{
				return false;
			}
		}

		string ILegendItem.KeyText
		{
			get
			{
				return null;
			}
		}

		string ILegendItem.LegendText
		{
			get
			{
				return this.Text;
			}
		}

		int ILegendItem.Index
		{
			get
			{
				return this.legendIndex;
			}
		}

		ILegendItemCollection ILegendItem.Collection
		{
			get
			{
				return (ILegendItemCollection) this.legendStore;
			}
		}

		AttributesBase ILegendItem.GetAttributes(PaintMarkBase paintMark)
		{
			return this.GetLegendAttributes(paintMark);
		}

		bool ILegendItem.ShouldDrawLine(AttributesBase attributes)
		{
			// A legend line is drawn only when the gallery needs a pen and 3D is off.
			return ((attributes.typeProp & GalleryProp.NeedPen) != 0) && !attributes.IsFlag(AttributesFlags.Show3D);
		}

		#endregion

		/// <param name="attributes">The attributes to apply.</param>
		/// <returns>True if something was applied, false otherwise.</returns>
		public override bool Apply(AttributesBase attributes)
		{
			bool result = base.Apply(attributes);
			if (result && condition is PercentageRangeCondition)
			{
				PercentageRangeCondition percentageCondition = (PercentageRangeCondition) condition;
				double ValueRatio = percentageCondition.ConditionPercentage;
				double AltValueRatio = 1.0 - percentageCondition.ConditionPercentage;
				Color Clr = attributes.color;
				Color AltClr = attributes.alternateColor;
				// Blends the main and alternate colors by ConditionPercentage, with alpha forced
				// to 255. For example, a ratio of 0.25 with R values of 200 and 100 gives 0.25*200
				// + 0.75*100 = 125. Channels are truncated toward zero.
				attributes.color = Color.FromArgb(255, (int)(ValueRatio * Clr.R + AltValueRatio * AltClr.R),
				(int)(ValueRatio * Clr.G + AltValueRatio * AltClr.G), (int)(ValueRatio * Clr.B + AltValueRatio * AltClr.B));
			}
			return result;
		}

		private void RecalculateCollection()
		{
			// The store is expected to be a ConditionalAttributesCollection. The cast throws
			// otherwise.
			if (this.legendStore != null)
			{
				((ConditionalAttributesCollection) this.legendStore).Recalculate();
			}
		}

		protected internal override bool SetAttribute(AttributeCode attributeCode, object attributeValue)
		{
			// Text is copied to the legend store before the base stores it, keeping the legend
			// entry in step.
			if (attributeCode == AttributeCode.Text && this.legendStore != null)
			{
				this.legendStore.SetText(this.legendIndex, (string) attributeValue);
			}
			return base.SetAttribute(attributeCode, attributeValue);
		}

		internal override object GetAttributeValue(AttributeCode attributeCode, int seriesIndex, int pointIndex, IHotSpot hotSpot)
		{
			// Without fallback attributes Text reads as empty. Without an ambient, every other
			// attribute reads as null.
			if (FallBackAttributes == null && attributeCode == AttributeCode.Text)
			{
				return string.Empty;
			}
			if (Ambient != null)
			{
				return base.GetAttributeValue(attributeCode, seriesIndex, pointIndex, hotSpot);
			}
			return null;
		}

		internal bool MatchesData(IData data, int seriesIndex, int pointIndex)
		{
			// With no condition assigned, nothing matches.
			if (this.condition == null)
			{
				return false;
			}
			// A Series of -1 matches every series index.
			if (this.series != -1 && this.series != seriesIndex)
			{
				return false;
			}
			return this.condition.Evaluate(null, data, seriesIndex, pointIndex);
		}

		/// <summary>
		/// Returns the text of these attributes or, when it is empty, the string representation of the condition.
		/// </summary>
		public override string ToString() {
			// An empty or null Text falls back to the condition's description.
			if (condition != null && string.IsNullOrEmpty(Text))
			{
				return condition.ToString();
			}
			return Text;
		}

		private Condition condition;

		/// <summary>
		/// Gets or sets the condition that must hold in order for these attributes to be used instead of the store ones.
		/// </summary>
		[LocalizedDescription("ConditionalAttributes.Condition")]
		public Condition Condition
		{
			get
			{
				if (this.condition == null)
				{
					// Lazily created bound to this host. It bypasses the property manager, so it
					// is not marked as set and does not affect ShouldSerialize.
					this.condition = new RangeCondition((ConditionHost) this);
				}
				return this.condition;
			}

			set
			{
				// Marks the value as set, then attaches the host and passes on the current
				// ambient. A null value stays null until the getter recreates it.
				this.condition = this.propertyManager.Set<Condition>(value, PropertyIndex.ConditionIndex);
				this.AttachCondition(null);
				DravoTec.WinForms.Internal.AmbientUtils.SetAmbient(this.condition, Ambient);
			}
		}

		private int series;

		/// <summary>
		/// Gets or sets the index of the series which members the chart element that visual attributes are applied to. A value of -1 indicates that series index is irrelevant for chart elements to use these attributes.
		/// </summary>
		[LocalizedDescription("ConditionalAttributes.Series")]
		[DefaultValue(-1)]
		[TypeConverter(typeof(SeriesIndexConverter))]
		[NotifyParentProperty(true)]
		public int Series
		{
			get
			{
				return this.series;
			}

			set
			{
				series = propertyManager.Set<int>(value, PropertyIndex.SeriesIndex);
				// Also pushed to the base class so both copies agree, then the collection is
				// recalculated.
				base.Series = value;
				this.RecalculateCollection();
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="RangeCondition" /> object which is used to determine whether to use these visual attributes instead of the ones specified in the corresponding store.
		/// </summary>
		/// <seealso cref="RangeCondition" />
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use Condition")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RangeCondition RangeCondition
		{
			get
			{
				// Returns null when the condition is not a RangeCondition. The read may create a
				// default condition.
				return (this.Condition) as RangeCondition;
			}
		}

		static ConditionalAttributes()
		{
			propertyNames = new string[] {"Series", "Condition"};
		}
	}
}
