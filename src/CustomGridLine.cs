/*
 * Holds a value, an Adjustable switch, and Title, Series and Highlight objects created on first
 * read, each stored through a PropertyManager slot. It acts as a legend item whose key is a line
 * in the major grid color, and as a hit-test element that reports Axis hits with itself as
 * context. Persistence handles this manager, the base one level deeper, then the nested objects.
 * Save writes a property only when the manager says so and skips nested objects never created;
 * Load reads them back in the same order.
 */
using System;
using System.ComponentModel;
using System.IO;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// A line across the plot area at a value of an axis, with an optional title; drawn with its Grids.Major line.
	public class CustomGridLine : AxisSectionBase, IHitTestElement, IRequiresIndex, ILegendItem
	{
		/// <summary>
		/// Each PropertyIndex constant is a position in this array, Value 0 through Highlight 4, so
		/// a new property needs both a name here and a constant in the same place.
		/// </summary>
		private static readonly string[] propertyNames = new string[] { "Value", "Adjustable", "Title", "Series", "Highlight" };

		private static class PropertyIndex
		{
			public const int Value = 0;
			public const int Adjustable = 1;
			public const int Title = 2;
			public const int Series = 3;
			public const int Highlight = 4;
		}

		private PropertyManager propertyManager = new PropertyManager(propertyNames, new int[0]);
		private CustomGridLineValue value;
		private bool adjustable;
		private Title title;
		private SeriesReference series;
		private ConditionalHighlightAttributes highlight;
		private Axis axis;
		private int index;

		public CustomGridLine()
			: base((IAmbient)null)
		{
			value = new CustomGridLineValue();
		}

		public CustomGridLine(double value)
			: this()
		{
			Value = value;
		}

		public CustomGridLineValue Value
		{
			get { return value; }
			set
			{
				// A null value is replaced with a new CustomGridLineValue, the manager's Set
				// returns what is kept, and the chart is invalidated.
				this.value = propertyManager.Set(value ?? new CustomGridLineValue(), PropertyIndex.Value);
				Repaint(RepaintFlags.Invalidate);
			}
		}

		// The value the line stands at.
		[Browsable(false)]
		public double NumericValue
		{
			get { return value != null ? value.Value : 0.0; }
		}

		[DefaultValue(false)]
		public bool Adjustable
		{
			get { return adjustable; }
			// Unlike Value, changing Adjustable asks for no repaint.
			set { adjustable = propertyManager.Set(value, PropertyIndex.Adjustable); }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Title Title
		{
			get
			{
				// Simply reading Title creates the object, registers it with the manager and gives
				// it the ambient current at that moment.
				if (title == null)
				{
					title = propertyManager.Set(new Title(), PropertyIndex.Title);
					AmbientUtils.SetAmbient(title, Ambient);
				}
				return title;
			}
		}

		public SeriesReference Series
		{
			get
			{
				if (series == null)
					series = propertyManager.Set(new SeriesReference(Ambient), PropertyIndex.Series);
				return series;
			}
		}

		[Browsable(false)]
		public ConditionalHighlightAttributes Highlight
		{
			get
			{
				if (highlight == null)
					highlight = propertyManager.Set(new ConditionalHighlightAttributes(), PropertyIndex.Highlight);
				return highlight;
			}
		}

		[Browsable(false)]
		public Axis Axis
		{
			get { return axis; }
			internal set { axis = value; }
		}

		internal bool HasTitle
		{
			// A title whose text is empty counts as no title, both for the legend text and for
			// ToString.
			get { return title != null && !string.IsNullOrEmpty(title.Text); }
		}

		public override string ToString()
		{
			return HasTitle ? title.Text : "Custom Grid Line";
		}

		protected override void SetAmbient(IAmbient ambient)
		{
			base.SetAmbient(ambient);
			// Title and Series may still be null here; objects created later take the ambient
			// current when they are made.
			AmbientUtils.SetAmbient(series, ambient);
			AmbientUtils.SetAmbient(title, ambient);
		}

		void IRequiresIndex.SetIndex(int index)
		{
			this.index = index;
		}

		#region ILegendItem

		int ILegendItem.Index
		{
			get { return index; }
		}

		ILegendItemCollection ILegendItem.Collection
		{
			// There is no collection while the line is not attached to an axis.
			get { return axis == null ? null : (ILegendItemCollection)axis.CustomGridLines; }
		}

		LegendItemReference ILegendItem.Parent
		{
			get { return null; }
		}

		string ILegendItem.LegendText
		{
			get { return HasTitle ? title.Text : null; }
		}

		string ILegendItem.KeyText
		{
			get { return null; }
		}

		bool ILegendItem.ContinousMarker
		{
			get { return false; }
		}

		// the key of a line is a line of its colour
		AttributesBase ILegendItem.GetAttributes(PaintMarkBase paintMark)
		{
			// The global attributes are cloned so that the shared object stays unchanged; the
			// clone loses its marker and takes the major grid color.
			AttributesBase attr = paintMark.m_attributesGlobal.Clone();
			attr.markerShape = MarkerShape.None;
			attr.color = Grids.Major.Color;
			return attr;
		}

		bool ILegendItem.ShouldDrawLine(AttributesBase attributes)
		{
			return true;
		}

		#endregion

		HitType IHitTestElement.HitType
		{
			get { return HitType.Axis; }
		}

		object IHitTestElement.Context
		{
			get { return this; }
		}

		#region persistence

		private PropertyManager.ContainerCollection GetNestedContainers()
		{
			// Adjustable is a plain value, so only the four objects are added, each under its own
			// PropertyIndex; objects never created go in as null.
			PropertyManager.ContainerCollection containers = new PropertyManager.ContainerCollection(4);
			containers.Add(value, PropertyIndex.Value);
			containers.Add(title, PropertyIndex.Title);
			containers.Add(series, PropertyIndex.Series);
			containers.Add(highlight, PropertyIndex.Highlight);
			return containers;
		}

		[CLSCompliant(false)]
		protected override void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// The order matters: this manager's state at (level, index), then the base one level
			// deeper at index 0, then the nested containers one level deeper from index 1.
			// RestorePropertyManagers reads them back in the same order, so the two methods must
			// change together.
			propertyManager.SaveState(savedPropertyManagers, level, index);
			base.ResolveNestedProperties(savedPropertyManagers, level + 1, 0, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
			GetNestedContainers().ResolveNestedProperties(ref propertyManager, savedPropertyManagers, level + 1, 1, reverseOperations, ref isAnyPropertySet, ref isAnyPropertyDirty);
		}

		[CLSCompliant(false)]
		protected override void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			propertyManager.RestoreFromState(savedPropertyManagers, level, index);
			base.RestorePropertyManagers(savedPropertyManagers, level + 1, 0, reverseOperations);
			GetNestedContainers().RestorePropertyManagers(ref propertyManager, savedPropertyManagers, level + 1, 1, reverseOperations);
		}

		protected override void ResetDirty()
		{
			base.ResetDirty();
			GetNestedContainers().ResetDirty(ref propertyManager);
		}

		protected override void MakeSetDirty()
		{
			base.MakeSetDirty();
			GetNestedContainers().MakeSetDirty(ref propertyManager);
		}

		[CLSCompliant(false)]
		protected override void Save(IPersistWriter writer)
		{
			base.Save(writer);
			// The manager's own data goes first, then each property the manager marks for this
			// writer.
			propertyManager.Save(writer);
			if (propertyManager.ShouldSerialize(writer, PropertyIndex.Value))
				writer.WriteObject("Value", value, typeof(CustomGridLineValue));
			if (propertyManager.ShouldSerialize(writer, PropertyIndex.Adjustable))
				writer.Write("Adjustable", adjustable);
			if (title != null && propertyManager.ShouldSerialize(writer, PropertyIndex.Title))
				writer.WriteObject("Title", title, typeof(Title));
			if (series != null && propertyManager.ShouldSerialize(writer, PropertyIndex.Series))
				writer.WriteObject("Series", series, typeof(SeriesReference));
			if (highlight != null && propertyManager.ShouldSerialize(writer, PropertyIndex.Highlight))
				writer.WriteObject("Highlight", highlight, typeof(ConditionalHighlightAttributes));
		}

		[CLSCompliant(false)]
		protected override void Load(IPersistReader reader)
		{
			base.Load(reader);
			propertyManager.Load(reader);
			bool found;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.Value))
			{
				// Only a found, non-null result replaces the current value, so a missing entry
				// keeps it.
				CustomGridLineValue read = (CustomGridLineValue)reader.ReadObject("Value", value, typeof(CustomGridLineValue), out found);
				if (found && read != null)
					value = propertyManager.Set(read, PropertyIndex.Value);
			}
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.Adjustable))
			{
				bool flag = false;
				if (reader.Read("Adjustable", ref flag))
					adjustable = propertyManager.Set(flag, PropertyIndex.Adjustable);
			}
			// found is cleared so that the check after the Title read reflects only that read and
			// not the Value read.
			found = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.Title))
			{
				Title read = (Title)reader.ReadObject("Title", Title, typeof(Title), out found);
				if (found && read != null)
					title = propertyManager.Set(read, PropertyIndex.Title);
			}
			// When the lowest bit of the reader style is clear and no title was read, the Title
			// slot is reset through the manager with null passed, replacing any title created
			// before.
			if (((int)reader.Style & 1) == 0 && !found)
				title = propertyManager.Reset<Title>(PropertyIndex.Title, null);
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.Series))
			{
				// As with Title above, the Series and Highlight getters create their objects
				// before the read.
				SeriesReference read = (SeriesReference)reader.ReadObject("Series", Series, typeof(SeriesReference), out found);
				if (found && read != null)
					series = propertyManager.Set(read, PropertyIndex.Series);
			}
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.Highlight))
			{
				ConditionalHighlightAttributes read = (ConditionalHighlightAttributes)reader.ReadObject("Highlight", Highlight, typeof(ConditionalHighlightAttributes), out found);
				if (found && read != null)
					highlight = propertyManager.Set(read, PropertyIndex.Highlight);
			}
		}

		#endregion
	}
}
