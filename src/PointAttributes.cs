/*
 * Holds the visual attributes of a series or point as an array of values indexed by AttributeCode,
 * with a PropertyManager recording which slots are actually set. A read returns the value set
 * here, or else the value from FallBackAttributes: the ambient's global attributes, with the
 * series' own attributes laid over a clone of them when this object belongs to one series of a
 * Chart. When neither exists, the read uses a shared default. Setting a value makes the owning
 * PointAttributesCollection store the object. Apply copies the set values onto an AttributesBase
 * for painting. Save and Load persist the set values by name, and axes are written as indexes that
 * FindAxes turns back into the chart's axes once the ambient is a Chart.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The visual attributes set on a point (and, through SeriesAttributes, on a series). Only the attributes set here
	// are stored; the others are read from the attributes this object inherits from (FallBackAttributes): the global
	// attributes for a series, the global attributes with the point's series applied for a point.
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class PointAttributes : IPropertyManagerContainer, IPersistable, IRequiresAmbient
	{
		// Called for each attribute set on the object (see a(gr)).
		public delegate void AttributeCallback(AttributeCode code, object value);

		/// <summary>
		/// Each AttributeCode is cast to an index into this array and into values, so the code
		/// relies on the codes running from zero without gaps; the same name is the key used when
		/// persisting.
		/// </summary>
		private static readonly string[] propertyNames = Enum.GetNames(typeof(AttributeCode));
		/// <summary>
		/// Supplies values when no ambient gives fallback attributes, and serves ReadValue as a
		/// sample whose runtime type decides how each code is read.
		/// </summary>
		private static readonly AttributesBase defaultAttributes = new AttributesBase();

		/// <summary>
		/// Knows which slots of values are set (and dirty); a slot's content only counts where the
		/// manager reports it set.
		/// </summary>
		private PropertyManager propertyManager = new PropertyManager(propertyNames, new int[0]);
		private readonly object[] values = new object[propertyNames.Length];
		private IAmbient ambient;
		/// <summary>
		/// Default -1 means the attributes apply to all series, and FallBackAttributes then returns
		/// the global attributes unchanged.
		/// </summary>
		private int series = -1;
		private Collection<AttributeEffect> effects;
		private PointLabelAttributes pointLabels;
		private BorderAttributes border;
		private LineAttributes line;
		/// <summary>
		/// Tag is kept in this field as well as in its attribute slot; the getter reads only the
		/// field, so Tag never inherits a value.
		/// </summary>
		private object tag;

		// The collection that holds this point once something is set on it, and the point index it holds it at.
		internal PointAttributesCollection owner;
		/// <summary>
		/// Stays -1 until the collection's indexer or SetItem gives the point index used for the
		/// collection key.
		/// </summary>
		internal int point = -1;

		public PointAttributes()
		{
		}

		internal PointAttributes(IAmbient ambient)
		{
			this.ambient = ambient;
		}

		#region Attribute store

		internal IAmbient Ambient
		{
			get { return this.ambient; }
		}

		void IRequiresAmbient.SetAmbient(IAmbient ambient)
		{
			this.SetAmbient(ambient);
		}

		internal virtual void SetAmbient(IAmbient ambient)
		{
			this.ambient = ambient;
			// Resolves axes that Load left as index placeholders while no Chart was known.
			this.FindAxes();
		}

		// The index of the series these attributes belong to; -1 when they apply to all series.
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Series
		{
			get { return this.series; }
			set { this.series = value; }
		}

		// The attributes read where this object sets nothing.
		internal virtual AttributesBase FallBackAttributes
		{
			get
			{
				if (this.ambient == null)
					return null;
				AttributesBase global = this.ambient.GlobalAttributes;
				Chart chart = this.ambient as Chart;
				// With no global attributes, no series or an ambient that is not a Chart, the
				// global attributes are the whole fallback.
				if (global == null || this.series < 0 || chart == null)
					return global;
				SeriesAttributes seriesAttributes = chart.GetSeries(this.series);
				// The series object itself and a series with nothing set add nothing, so global is
				// returned without cloning; skipping self keeps a series from overlaying its own
				// values on its own fallback.
				if (seriesAttributes == null || ReferenceEquals(seriesAttributes, this) || !seriesAttributes.HasAttributes)
					return global;
				// Cloning keeps the shared global attributes untouched. Example: series 2 sets
				// Color red, so a point of series 2 with no Color of its own reads red, while a
				// point with Series -1 reads the global color.
				AttributesBase result = global.Clone();
				seriesAttributes.Apply(result);
				return result;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasAttributes
		{
			// Effects count as attributes even when no property slot is set.
			get { return this.propertyManager.IsAnySet || (this.effects != null && this.effects.Count > 0); }
		}

		internal bool IsAttributeSet(AttributeCode code)
		{
			return this.propertyManager.IsSet((int)code);
		}

		// The value set here for the attribute; with useFallBack, the inherited value when nothing is set here.
		internal virtual object GetAttribute(AttributeCode attributeCode, bool useFallBack)
		{
			int index = (int)attributeCode;
			if (this.propertyManager.IsSet(index))
				return this.values[index];
			if (!useFallBack)
				return null;
			// Tag has no inherited value, so an unset Tag is null even with useFallBack.
			if (attributeCode == AttributeCode.Tag)
				return null;
			AttributesBase fallBack = this.FallBackAttributes;
			// Without an ambient or global attributes, reads end at the shared default instance,
			// so getters that unbox never meet a null from a missing fallback.
			if (fallBack == null)
				fallBack = defaultAttributes;
			return fallBack.GetAttribute(attributeCode);
		}

		protected internal virtual bool SetAttribute(AttributeCode attributeCode, object attributeValue)
		{
			int index = (int)attributeCode;
			// The slot stores what the manager's Set returns, not attributeValue directly.
			this.values[index] = this.propertyManager.Set<object>(attributeValue, index);
			// The first set on an object handed out by the collection indexer makes the collection
			// store it; later sets find the key present and do nothing there.
			if (this.owner != null)
				this.owner.Register(this);
			return true;
		}

		internal virtual void RemoveAttribute(AttributeCode attributeCode)
		{
			int index = (int)attributeCode;
			// Clears the set flag so reads fall back again; the object stays in its owner's
			// collection and no repaint is requested here.
			this.values[index] = this.propertyManager.Reset<object>(index, null);
		}

		internal void Repaint(RepaintFlags flags)
		{
			if (this.ambient != null)
				this.ambient.Repaint(flags);
		}

		// Calls the callback with each attribute set here.
		internal void ForEachAttribute(AttributeCallback callback)
		{
			for (int i = 0; i < this.values.Length; i++)
			{
				if (this.propertyManager.IsSet(i))
					callback((AttributeCode)i, this.values[i]);
			}
		}

		internal virtual object GetAttributeValue(AttributeCode attributeCode, int seriesIndex, int pointIndex, IHotSpot hotSpot)
		{
			IContainerX container = this.ambient as IContainerX;
			if (container != null)
			{
				// A container that resolves attributes for this series and point takes precedence
				// over this object's own value and fallback.
				AttributesBase resolved = container.GetAttributesBase(seriesIndex, pointIndex, this);
				if (resolved != null)
					return resolved.GetAttribute(attributeCode);
			}
			return this.GetAttribute(attributeCode, true);
		}

		// Writes the attributes set here over the given ones (then runs the effects). True when anything was applied.
		public virtual bool Apply(AttributesBase attributes)
		{
			bool applied = false;
			for (int i = 0; i < this.values.Length; i++)
			{
				if (!this.propertyManager.IsSet(i))
					continue;
				AttributeCode code = (AttributeCode)i;
				// Tag is not painted and Effects are applied below from the collection, so neither
				// slot is copied.
				if (code == AttributeCode.Tag || code == AttributeCode.Effects)
					continue;
				attributes.SetAttribute(code, this.values[i]);
				applied = true;
			}
			// Effects run after the set values are copied, so they act on attributes that already
			// hold this object's values.
			if (this.effects != null)
			{
				foreach (AttributeEffect effect in this.effects)
				{
					effect.Apply(attributes);
					applied = true;
				}
			}
			return applied;
		}

		// The attributes a legend item of this object is painted with.
		internal AttributesBase GetLegendAttributes(PaintMarkBase paintMark)
		{
			// Working on a clone keeps the paint mark's global attributes unchanged by the legend
			// item's values.
			AttributesBase attributes = paintMark.m_attributesGlobal.Clone();
			this.Apply(attributes);
			return attributes;
		}

		#endregion

		#region Properties

		[NotifyParentProperty(true)]
		public Color Color
		{
			get { return (Color)this.GetAttribute(AttributeCode.Color, true); }
			set
			{
				this.SetAttribute(AttributeCode.Color, value);
				this.Repaint(RepaintFlags.Invalidate);
			}
		}

		[NotifyParentProperty(true)]
		public Color AlternateColor
		{
			get { return (Color)this.GetAttribute(AttributeCode.AlternateColor, true); }
			set
			{
				this.SetAttribute(AttributeCode.AlternateColor, value);
				this.Repaint(RepaintFlags.Invalidate);
			}
		}

		[NotifyParentProperty(true)]
		public FillMode FillMode
		{
			get { return (FillMode)this.GetAttribute(AttributeCode.FillMode, true); }
			set
			{
				this.SetAttribute(AttributeCode.FillMode, value);
				this.Repaint(RepaintFlags.Invalidate);
			}
		}

		[NotifyParentProperty(true)]
		public HatchStyle Pattern
		{
			get
			{
				object value = this.GetAttribute(AttributeCode.Pattern, true);
				// The setter stores Pattern as a short, while a fallback may hold a HatchStyle, so
				// both forms are unboxed here.
				if (value is short)
					return (HatchStyle)(short)value;
				return (HatchStyle)value;
			}
			set
			{
				this.SetAttribute(AttributeCode.Pattern, (short)value);
				this.Repaint(RepaintFlags.Invalidate);
			}
		}

		[NotifyParentProperty(true), DefaultValue(null)]
		public Image Picture
		{
			get { return (Image)this.GetAttribute(AttributeCode.Picture, true); }
			set
			{
				this.SetAttribute(AttributeCode.Picture, value);
				this.Repaint(RepaintFlags.Invalidate);
			}
		}

		[NotifyParentProperty(true)]
		public MarkerShape MarkerShape
		{
			get { return (MarkerShape)this.GetAttribute(AttributeCode.MarkerShape, true); }
			set
			{
				this.SetAttribute(AttributeCode.MarkerShape, value);
				this.Repaint(RepaintFlags.Invalidate);
			}
		}

		[NotifyParentProperty(true)]
		public short MarkerSize
		{
			get { return (short)this.GetAttribute(AttributeCode.MarkerSize, true); }
			set
			{
				this.SetAttribute(AttributeCode.MarkerSize, value);
				this.Repaint(RepaintFlags.Invalidate);
			}
		}

		[NotifyParentProperty(true)]
		public MarkerStyle MarkerStyle
		{
			get { return (MarkerStyle)this.GetAttribute(AttributeCode.MarkerStyle, true); }
			set
			{
				this.SetAttribute(AttributeCode.MarkerStyle, value);
				this.Repaint(RepaintFlags.Invalidate);
			}
		}

		[NotifyParentProperty(true), DefaultValue(null)]
		public string MarkerTemplate
		{
			get { return (string)this.GetAttribute(AttributeCode.MarkerTemplate, true); }
			set
			{
				this.SetAttribute(AttributeCode.MarkerTemplate, value);
				this.Repaint(RepaintFlags.Invalidate);
			}
		}

		[NotifyParentProperty(true)]
		public short Volume
		{
			get { return (short)this.GetAttribute(AttributeCode.Volume, true); }
			set
			{
				this.SetAttribute(AttributeCode.Volume, value);
				this.Repaint(RepaintFlags.Invalidate);
			}
		}

		[NotifyParentProperty(true)]
		public short SeparateSlice
		{
			get { return (short)this.GetAttribute(AttributeCode.SeparateSlice, true); }
			set
			{
				this.SetAttribute(AttributeCode.SeparateSlice, value);
				this.Repaint(RepaintFlags.Invalidate);
			}
		}

		[NotifyParentProperty(true)]
		public bool Visible
		{
			get { return (bool)this.GetAttribute(AttributeCode.Visible, true); }
			set
			{
				this.SetAttribute(AttributeCode.Visible, value);
				// Visible is the only property here that also asks for RecalcScale besides
				// invalidating.
				this.Repaint(RepaintFlags.Invalidate | RepaintFlags.RecalcScale);
			}
		}

		[NotifyParentProperty(true), DefaultValue(null)]
		public string Text
		{
			get { return (string)this.GetAttribute(AttributeCode.Text, true); }
			set
			{
				this.SetAttribute(AttributeCode.Text, value);
				this.Repaint(RepaintFlags.Invalidate);
			}
		}

		[Browsable(false), DefaultValue(null)]
		public object Tag
		{
			get { return this.tag; }
			set
			{
				this.tag = value;
				// Storing Tag as an attribute also marks it set, which registers a collection
				// point and makes HasAttributes true.
				this.SetAttribute(AttributeCode.Tag, value);
			}
		}

		// The link of the series or point: a click on it raises ProcessUrl with the macros of its Url expanded.
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SysaVo.WinForms.Link Link
		{
			get
			{
				// Read without fallback, so an inherited Link is never returned; the first get
				// creates one and sets it, which marks the Link attribute set and registers a
				// collection point.
				SysaVo.WinForms.Link link = (SysaVo.WinForms.Link)this.GetAttribute(AttributeCode.Link, false);
				if (link == null)
				{
					link = new SysaVo.WinForms.Link(null, this.ambient);
					this.SetAttribute(AttributeCode.Link, link);
				}
				return link;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BorderAttributes Border
		{
			get
			{
				// Border, Line and PointLabels are created on first access with this object as
				// their parent.
				if (this.border == null)
					this.border = new BorderAttributes(this);
				return this.border;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LineAttributes Line
		{
			get
			{
				if (this.line == null)
					this.line = new LineAttributes(this);
				return this.line;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PointLabelAttributes PointLabels
		{
			get
			{
				if (this.pointLabels == null)
					this.pointLabels = new PointLabelAttributes(this);
				return this.pointLabels;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Collection<AttributeEffect> Effects
		{
			get
			{
				// Creating the collection alone does not change HasAttributes; only added effects
				// do.
				if (this.effects == null)
					this.effects = new Collection<AttributeEffect>();
				return this.effects;
			}
		}

		public void ResetColor()
		{
			// Removing the value lets the getter fall back to the series, global or default color.
			this.RemoveAttribute(AttributeCode.Color);
			this.Repaint(RepaintFlags.Invalidate);
		}

		public void ResetAlternateColor()
		{
			this.RemoveAttribute(AttributeCode.AlternateColor);
			this.Repaint(RepaintFlags.Invalidate);
		}

		public void ResetText()
		{
			this.RemoveAttribute(AttributeCode.Text);
			this.Repaint(RepaintFlags.Invalidate);
		}

		internal bool ShouldSerializeColor()
		{
			return this.IsAttributeSet(AttributeCode.Color);
		}

		internal bool ShouldSerializeAlternateColor()
		{
			return this.IsAttributeSet(AttributeCode.AlternateColor);
		}

		internal bool ShouldSerializeText()
		{
			return this.IsAttributeSet(AttributeCode.Text);
		}

		#endregion

		#region Property managers and persistence

		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			this.ResolveNestedProperties(savedPropertyManagers, level, index, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
		}

		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			this.RestorePropertyManagers(savedPropertyManagers, level, index, reverseOperations);
		}

		void IPropertyManagerContainer.ResetDirty()
		{
			this.ResetDirty();
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
			this.MakeSetDirty();
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			this.Save(writer);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			this.Load(reader);
		}

		[CLSCompliant(false)]
		protected virtual void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// Writes the manager's state for this object at the given level and index; the out
			// flags tell the caller whether anything is set or dirty.
			this.propertyManager.SaveState(savedPropertyManagers, level, index);
			isAnyPropertySet = this.propertyManager.IsAnySet;
			isAnyPropertyDirty = this.propertyManager.IsAnyDirty;
		}

		[CLSCompliant(false)]
		protected virtual void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			this.propertyManager.RestoreFromState(savedPropertyManagers, level, index);
			// After the flags are restored, slots reported unset are cleared so values holds
			// nothing where the manager says unset.
			for (int i = 0; i < this.values.Length; i++)
			{
				if (!this.propertyManager.IsSet(i))
					this.values[i] = null;
			}
		}

		protected virtual void ResetDirty()
		{
			this.propertyManager.ResetDirty();
		}

		protected virtual void MakeSetDirty()
		{
			this.propertyManager.MakeSetDirty();
		}

		[CLSCompliant(false)]
		protected virtual void Save(IPersistWriter writer)
		{
			this.propertyManager.Save(writer);
			for (int i = 0; i < this.values.Length; i++)
			{
				if (this.propertyManager.ShouldSerialize(writer, i))
					WriteValue(writer, (AttributeCode)i, this.values[i] != null ? this.values[i] : this.GetAttribute((AttributeCode)i, true));
			}
		}

		[CLSCompliant(false)]
		protected virtual void Load(IPersistReader reader)
		{
			this.propertyManager.Load(reader);
			// When bit 1 of the reader's style is clear, attributes set here but absent from the
			// stream are removed; when it is set, they keep their values.
			bool resetMissing = ((int)reader.Style & 1) == 0;
			for (int i = 0; i < this.values.Length; i++)
			{
				if (!this.propertyManager.ShouldSerialize(reader, i))
					continue;
				AttributeCode code = (AttributeCode)i;
				bool found;
				object value = ReadValue(reader, code, out found);
				// A found value goes through the manager so the slot is marked set.
				if (found)
					this.values[i] = this.propertyManager.Set<object>(value, i);
				else if (resetMissing && this.propertyManager.IsSet(i))
					this.RemoveAttribute(code);
			}
			// Axes read as placeholders become real axes here if the ambient is already a Chart;
			// otherwise SetAmbient does it later.
			this.FindAxes();
		}

		// An axis is read as its place in the chart (see WriteValue): once the chart is known, it is the chart's axis there.
		private void FindAxes()
		{
			Chart chart = this.ambient as Chart;
			if (chart == null)
				return;
			// ReadValue returns axis places as Point(pane, index); for AxisX only Y, the axis
			// index, is used.
			if (this.values[(int)AttributeCode.AxisX] is Point)
				this.values[(int)AttributeCode.AxisX] = chart.AxesX[((Point)this.values[(int)AttributeCode.AxisX]).Y];
			if (this.values[(int)AttributeCode.AxisY] is Point)
			{
				Point place = (Point)this.values[(int)AttributeCode.AxisY];
				// Example: an AxisY written with index 1 and pane 0 is read as Point(0, 1) and
				// becomes chart.Panes[0].Axes[1].
				this.values[(int)AttributeCode.AxisY] = chart.Panes[place.X].Axes[place.Y];
			}
		}

		private static void WriteValue(IPersistWriter writer, AttributeCode code, object value)
		{
			string name = propertyNames[(int)code];
			// Types are tested in this order, so bool, short and int are handled before the
			// general Enum case; a null value writes nothing.
			if (value is Color)
				writer.Write(name, (Color)value);
			else if (value is bool)
				writer.Write(name, (bool)value);
			else if (value is short)
				writer.Write(name, (short)value);
			else if (value is int)
				writer.Write(name, (int)value);
			else if (value is string)
				writer.Write(name, (string)value);
			else if (value is Font)
				writer.Write(name, (Font)value);
			else if (value is Enum)
				writer.WriteEnum(name, unchecked((ulong)Convert.ToInt64(value)), value.GetType());
			else if (value is Point)
			{
				Point point = (Point)value;
				writer.Write(name + ".X", point.X);
				writer.Write(name + ".Y", point.Y);
			}
			else if (value is Axis)
			{
				// the chart's axis is written as its place: its index, and the index of its pane for a Y axis
				writer.Write(name, ((Axis)value).Index);
				if (value is AxisY)
					writer.Write(name + ".Pane", ((AxisY)value).Pane.Index);
			}
			else if (value != null)
				writer.WriteObject(name, value, null);
		}

		private static object ReadValue(IPersistReader reader, AttributeCode code, out bool found)
		{
			string name = propertyNames[(int)code];
			// The default's runtime type chooses how the value is read; Pattern is forced to short
			// because its setter stores a short.
			object sample = defaultAttributes.GetAttribute(code);
			if (code == AttributeCode.Pattern)
				sample = (short)0;
			found = false;
			if (sample is Color)
			{
				Color value = Color.Empty;
				found = reader.Read(name, ref value);
				return value;
			}
			if (sample is bool)
			{
				bool value = false;
				found = reader.Read(name, ref value);
				return value;
			}
			if (sample is short)
			{
				short value = 0;
				found = reader.Read(name, ref value);
				return value;
			}
			if (sample is int)
			{
				int value = 0;
				found = reader.Read(name, ref value);
				return value;
			}
			if (sample is Enum)
			{
				ulong value = reader.ReadEnum(name, sample.GetType(), out found);
				// The ulong is cast back unchecked through long so the enum is rebuilt with the
				// bits it was written with.
				return Enum.ToObject(sample.GetType(), unchecked((long)value));
			}
			if (sample is Point)
			{
				int x = 0, y = 0;
				found = reader.Read(name + ".X", ref x);
				// The point counts as found when either coordinate is present; a missing one stays
				// 0.
				found = reader.Read(name + ".Y", ref y) || found;
				return new Point(x, y);
			}
			// Codes whose default is not one of the types above are matched by code.
			switch (code)
			{
				case AttributeCode.Text:
				case AttributeCode.MarkerTemplate:
				case AttributeCode.PointLabels_Format:
				{
					string value = null;
					found = reader.Read(name, ref value);
					return value;
				}
				case AttributeCode.PointLabels_Font:
				case AttributeCode.MarkerFont:
				{
					Font value = null;
					found = reader.Read(name, ref value);
					return value;
				}
				case AttributeCode.Picture:
					return reader.ReadObject(name, null, typeof(Image), out found);
				case AttributeCode.Link:
					return reader.ReadObject(name, null, typeof(SysaVo.WinForms.Link), out found);
				case AttributeCode.AxisX:
				case AttributeCode.AxisY:
				{
					int pane = 0, index = 0;
					found = reader.Read(name, ref index);
					// A missing pane stays 0, and found rests only on the axis index.
					reader.Read(name + ".Pane", ref pane);
					return new Point(pane, index);
				}
			}
			// Any other code reads nothing and reports not found, so Load may remove it when
			// missing values are reset.
			return null;
		}

		#endregion
	}
}
