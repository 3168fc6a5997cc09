/*
 * Keeps the chart's current highlight resolver and decides when it may change. Mouse moves and
 * leaves from sources, direct HighlightItem calls and ShowHighlightedObject all go through
 * SetResolver, which records the resolver and the object that supplied it, raises Highlighting for
 * a new non-null resolver, then raises Highlighted and repaints. Painters call GetState and
 * CanHighlight, which fall back to a shared no-highlight resolver when none is current. Hover
 * changes are blocked while a locked highlight is held, while the Lock counter is above zero, or
 * for the ignored source. The four persisted properties go through a PropertyManager so Save and
 * Load can tell set values from defaults.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// Chart.Highlight: the chart's highlight manager. The sources under the mouse (plot, legend box, data grid)
	// hand it a resolver for what they show; while one is current, the painters ask it the state of each series,
	// point, axis and section, and what the resolver does not highlight is dimmed.
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class HighlightAttributes : IHighlightManager, IPersistable, IRequiresAmbient, IPropertyManagerContainer
	{
		// The resolver when nothing is highlighted.
		private sealed class NoHighlight : IHighlightResolver
		{
			HighlightState IHighlightResolver.GetState(HighlightType itemType, object item)
			{
				return HighlightState.Normal;
			}

			Highlightable IHighlightResolver.CanHighlight(HighlightType itemType, object item)
			{
				return Highlightable.No;
			}

			HighlightingEventArgs IHighlightResolver.GetHighlightingEventArgs()
			{
				return new HighlightingEventArgs(null);
			}

			bool IHighlightResolver.OnKey()
			{
				return false;
			}
		}

		/// <summary>
		/// One shared stateless instance, returned by Resolver when nothing is current, so callers
		/// of Resolver never get null.
		/// </summary>
		private static readonly IHighlightResolver noHighlight = new NoHighlight();
		/// <summary>
		/// The order must match the PropertyIndex constants, because the manager addresses each
		/// property by its position here.
		/// </summary>
		private static readonly string[] propertyNames = new string[] { "Enabled", "Dimmed", "IgnorePointAttributes", "PointAttributes" };

		private static class PropertyIndex
		{
			public const int Enabled = 0;
			public const int Dimmed = 1;
			public const int IgnorePointAttributes = 2;
			public const int PointAttributes = 3;
		}

		private PropertyManager properties = new PropertyManager(propertyNames, new int[0]);

		private Chart chart;
		private bool enabled = true;
		private bool dimmed = true;
		private bool ignorePointAttributes;
		private bool url;
		private PointAttributes pointAttributes;
		/// <summary>
		/// Null means nothing is highlighted; IsHighlighting and GetState test this field, not
		/// Resolver.
		/// </summary>
		private IHighlightResolver current;
		/// <summary>
		/// The object that supplied the current resolver; OnMouseLeave and Ignore compare against
		/// it, so only that owner's leave or ignore clears the highlight.
		/// </summary>
		private object currentSource;
		/// <summary>
		/// Mouse moves from this source are skipped until OnMouseEnter from the same source clears
		/// it.
		/// </summary>
		private IHighlightSource ignoredSource;
		/// <summary>
		/// Nesting count kept by Lock; while it is above zero, hover and leave leave the current
		/// highlight as it is.
		/// </summary>
		private int lockCount;
		/// <summary>
		/// Set by a locked ShowHighlightedObject that found something; cleared by ClearHighlight or
		/// by a later ShowHighlightedObject call that gets past its guard.
		/// </summary>
		private bool held;
		private HighlightEventHandler highlighted;
		private HighlightingEventHandler highlighting;

		public HighlightAttributes(Chart chart)
		{
			this.chart = chart;
		}

		[DefaultValue(true)]
		public bool Enabled
		{
			get { return enabled; }
			// Set records the value in the manager and returns it; ApplyEnabled then acts only if
			// the value really changed.
			set { ApplyEnabled(properties.Set<bool>(value, PropertyIndex.Enabled)); }
		}

		private void ApplyEnabled(bool value)
		{
			if (enabled == value)
				return;
			enabled = value;
			// Disabling clears the current resolver first, so the GlobalChange event that follows
			// carries the no-highlight resolver.
			if (!value)
				SetResolver(null, null);
			RaiseHighlighted(HighlightModes.GlobalChange);
		}

		[DefaultValue(true)]
		public bool Dimmed
		{
			get { return dimmed; }
			set
			{
				// Unlike Enabled, this raises the event and repaints even when the value is
				// unchanged, since GetState reads dimmed on every paint.
				dimmed = properties.Set<bool>(value, PropertyIndex.Dimmed);
				RaiseHighlighted(HighlightModes.GlobalChange);
				Invalidate();
			}
		}

		[DefaultValue(false)]
		public bool IgnorePointAttributes
		{
			get { return ignorePointAttributes; }
			set { ignorePointAttributes = properties.Set<bool>(value, PropertyIndex.IgnorePointAttributes); }
		}

		// The attributes the highlighted points are painted with.
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PointAttributes PointAttributes
		{
			get
			{
				// Created on first read; it gets the chart as ambient when one is known, and
				// SetAmbient passes a later ambient to an instance that already exists.
				if (pointAttributes == null)
				{
					pointAttributes = new PointAttributes();
					if (chart != null)
						AmbientUtils.SetAmbient(pointAttributes, chart);
				}
				return pointAttributes;
			}
		}

		internal bool Url
		{
			get { return url; }
			set { url = value; }
		}

		public event HighlightingEventHandler Highlighting
		{
			add { highlighting += value; }
			remove { highlighting -= value; }
		}

		public HighlightModes Mode
		{
			get
			{
				// Dimmed is reported only together with On. Example: enabled true, dimmed false,
				// url true gives On | Url.
				HighlightModes mode = HighlightModes.None;
				if (enabled)
				{
					mode |= HighlightModes.On;
					if (dimmed)
						mode |= HighlightModes.Dimmed;
				}
				if (url)
					mode |= HighlightModes.Url;
				return mode;
			}
		}

		internal bool IsHighlighting
		{
			get { return current != null; }
		}

		// A key went down or up while something is highlighted: the resolver may change what it highlights.
		internal void OnKey(ChartScale scale)
		{
			// Repaints only when the resolver reports that its highlight changed.
			if (current != null && current.OnKey())
				Invalidate();
		}

		public IHighlightResolver Resolver
		{
			get { return current ?? noHighlight; }
		}

		event HighlightEventHandler IHighlightManager.Highlighted
		{
			add { highlighted += value; }
			remove { highlighted -= value; }
		}

		void IRequiresAmbient.SetAmbient(IAmbient ambient)
		{
			chart = ambient as Chart;
			if (pointAttributes != null)
				AmbientUtils.SetAmbient(pointAttributes, ambient);
		}

		private void Invalidate()
		{
			if (chart != null)
				chart.Invalidate();
		}

		private void RaiseHighlighted(HighlightModes extra)
		{
			// No arguments are built when nobody listens; listeners get Mode combined with the
			// extra flag.
			if (highlighted == null)
				return;
			HighlightEventArgs args = new HighlightEventArgs(Mode | extra);
			args.Resolver = Resolver;
			highlighted(this, args);
		}

		private void SetResolver(IHighlightResolver resolver, object source)
		{
			// The source is stored even when the resolver is unchanged, so a second source that
			// yields an equal resolver takes over ownership for OnMouseLeave.
			currentSource = source;
			// object.Equals covers null on either side. Two moves over the same item that yield
			// equal resolvers cause one event and one repaint, not two.
			if (object.Equals(resolver, current))
				return;
			current = resolver;
			// Highlighting is sent only for a non-null resolver, with the chart as sender.
			if (resolver != null && highlighting != null)
				highlighting(chart, resolver.GetHighlightingEventArgs());
			RaiseHighlighted(HighlightModes.None);
			Invalidate();
		}

		public void OnMouseMove(Point location, IHighlightSource source)
		{
			if (!enabled || held || lockCount > 0 || source == ignoredSource)
				return;
			HighlightEventArgs args = new HighlightEventArgs();
			IHighlightResolver resolver = null;
			// A miss clears the highlight, even one that another source set.
			if (source.IsHighlight(chart, location, args))
				resolver = args.Resolver;
			SetResolver(resolver, resolver != null ? source : null);
		}

		public void OnMouseLeave(IHighlightSource source)
		{
			// A leave ignores Enabled but clears only when the leaving source owns the current
			// highlight.
			if (held || lockCount > 0 || currentSource != source)
				return;
			SetResolver(null, null);
		}

		public void OnMouseEnter(IHighlightSource source)
		{
			if (ignoredSource == source)
				ignoredSource = null;
		}

		public void HighlightItem(object sender, HighlightEventArgs args)
		{
			if (!enabled)
				return;
			// Bypasses held and the lock count and leaves held unchanged, so it can replace a held
			// highlight.
			SetResolver(args.Resolver, sender);
		}

		public void Ignore(IHighlightSource source)
		{
			ignoredSource = source;
			if (currentSource == source)
				SetResolver(null, null);
		}

		public void ClearHighlight(object sender)
		{
			// Releases the hold so hovering works again; the lock count is not touched.
			held = false;
			SetResolver(null, null);
		}

		public int Lock(int increment)
		{
			// Clamped at zero. Example: Lock(1) twice, then Lock(-1) returns 1; Lock(-1) at 0
			// returns 0. Lock(0) just reads the count.
			lockCount = Math.Max(0, lockCount + increment);
			return lockCount;
		}

		public void ApplyHighlight(AttributesBase result)
		{
			// Does nothing while PointAttributes has never been read or has no attributes set; it
			// does not create them.
			if (pointAttributes != null && pointAttributes.HasAttributes)
				pointAttributes.Apply(result);
		}

		public IHitTestElement GetHitTestElement(HighlightEventArgs args)
		{
			if (args.Resolver == null)
				return null;
			// Builds fresh highlighting arguments from the resolver only to read the element they
			// carry.
			return args.Resolver.GetHighlightingEventArgs().Element as IHitTestElement;
		}

		public void GenerateEvent(HighlightEvent highlightEvent, IHitTestElement uiObject)
		{
			// Only Url events are handled; every other event is ignored.
			if (highlightEvent == HighlightEvent.Url && chart != null)
				chart.OnProcessUrl(uiObject);
		}

		public HighlightState GetState(HighlightType itemType, object item)
		{
			if (current == null)
				return HighlightState.Normal;
			HighlightState state = current.GetState(itemType, item);
			// With Dimmed off, a dimmed answer is turned into Normal; every other state passes
			// through.
			if (state == HighlightState.Dimmed && !dimmed)
				return HighlightState.Normal;
			return state;
		}

		public Highlightable CanHighlight(HighlightType itemType, object item)
		{
			return Resolver.CanHighlight(itemType, item);
		}

		// The chart's element under the mouse (or a locked one): its resolver becomes current, none clears it.
		// An element that is a hit test element is asked with its context (the series and point, the value...).
		public void ShowHighlightedObject(IHighlightObject highlightObject, bool locked)
		{
			// A locked call gets past held and the lock count, but never past Enabled being false.
			if (!enabled || (!locked && (held || lockCount > 0)))
				return;
			IHighlightResolver resolver = null;
			if (highlightObject != null)
			{
				IHitTestElement element = highlightObject as IHitTestElement;
				HighlightEventArgs args = new HighlightEventArgs();
				args.Locked = locked;
				if (highlightObject.IsHighlight(chart, element != null ? element.Context : null, args))
					resolver = args.Resolver;
			}
			// A null object or a miss clears the current highlight.
			SetResolver(resolver, resolver != null ? highlightObject : null);
			// A locked call that finds nothing releases the hold as well.
			held = locked && resolver != null;
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			Save(writer);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			Load(reader);
		}

		[CLSCompliant(false)]
		protected virtual void Save(IPersistWriter writer)
		{
			// Copies the attributes into the manager first, so ShouldSerialize for PointAttributes
			// can see that they are set.
			if (pointAttributes != null && pointAttributes.HasAttributes)
				properties.Set<PointAttributes>(pointAttributes, PropertyIndex.PointAttributes);
			properties.Save(writer);
			if (properties.ShouldSerialize(writer, PropertyIndex.Enabled))
				writer.Write("Enabled", enabled);
			if (properties.ShouldSerialize(writer, PropertyIndex.Dimmed))
				writer.Write("Dimmed", dimmed);
			if (properties.ShouldSerialize(writer, PropertyIndex.IgnorePointAttributes))
				writer.Write("IgnorePointAttributes", ignorePointAttributes);
			if (properties.ShouldSerialize(writer, PropertyIndex.PointAttributes))
				writer.WriteObject("PointAttributes", pointAttributes, typeof(PointAttributes));
		}

		[CLSCompliant(false)]
		protected virtual void Load(IPersistReader reader)
		{
			properties.Load(reader);
			// When bit 1 of the reader style is clear, any value absent from the stream is reset
			// to its default (Enabled true, Dimmed true, IgnorePointAttributes false,
			// PointAttributes null); when it is set, current values are kept.
			bool resetMissing = ((int)reader.Style & 1) == 0;
			bool found = false;
			bool value = false;
			if (properties.ShouldSerialize(reader, PropertyIndex.Enabled))
			{
				found = reader.Read("Enabled", ref value);
				if (found)
					ApplyEnabled(properties.Set<bool>(value, PropertyIndex.Enabled));
			}
			if (resetMissing && !found)
				ApplyEnabled(properties.Reset<bool>(PropertyIndex.Enabled, true));

			// value is shared by the boolean reads, but found must start false for each property
			// so the reset test judges only that property.
			found = false;
			if (properties.ShouldSerialize(reader, PropertyIndex.Dimmed))
			{
				found = reader.Read("Dimmed", ref value);
				if (found)
					dimmed = properties.Set<bool>(value, PropertyIndex.Dimmed);
			}
			if (resetMissing && !found)
				dimmed = properties.Reset<bool>(PropertyIndex.Dimmed, true);

			found = false;
			if (properties.ShouldSerialize(reader, PropertyIndex.IgnorePointAttributes))
			{
				found = reader.Read("IgnorePointAttributes", ref value);
				if (found)
					ignorePointAttributes = properties.Set<bool>(value, PropertyIndex.IgnorePointAttributes);
			}
			if (resetMissing && !found)
				ignorePointAttributes = properties.Reset<bool>(PropertyIndex.IgnorePointAttributes, false);

			found = false;
			if (properties.ShouldSerialize(reader, PropertyIndex.PointAttributes))
			{
				PointAttributes attributes = (PointAttributes)reader.ReadObject("PointAttributes", pointAttributes, typeof(PointAttributes), out found);
				if (found)
					pointAttributes = properties.Set<PointAttributes>(attributes, PropertyIndex.PointAttributes);
			}
			if (resetMissing && !found)
				pointAttributes = properties.Reset<PointAttributes>(PropertyIndex.PointAttributes, null);
		}

		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// Only this object's own manager is saved; the results report whether any of its
			// properties is set or dirty.
			properties.SaveState(savedPropertyManagers, level, index);
			isAnyPropertySet = properties.IsAnySet;
			isAnyPropertyDirty = properties.IsAnyDirty;
		}

		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			properties.RestoreFromState(savedPropertyManagers, level, index);
		}

		void IPropertyManagerContainer.ResetDirty()
		{
			properties.ResetDirty();
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
			properties.MakeSetDirty();
		}

		/// <summary>
		/// Found by name by the designer serializer, so PointAttributes is written only when it
		/// exists and has attributes.
		/// </summary>
		private bool ShouldSerializePointAttributes()
		{
			return pointAttributes != null && pointAttributes.HasAttributes;
		}
	}
}
