using System;
using System.ComponentModel;
using System.Drawing;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// Chart.Highlight: the chart's highlight manager. The sources under the mouse (plot, legend box, data grid)
	// hand it a resolver for what they show; while one is current, the painters ask it the state of each series,
	// point, axis and section, and what the resolver does not highlight is dimmed.
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class HighlightAttributes : IHighlightManager, IPersistable, IRequiresAmbient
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

		private static readonly IHighlightResolver noHighlight = new NoHighlight();

		private Chart chart;
		private bool enabled = true;
		private bool dimmed = true;
		private bool ignorePointAttributes;
		private bool url;
		private PointAttributes pointAttributes;
		private IHighlightResolver current;
		private object currentSource;
		private IHighlightSource ignoredSource;
		private int lockCount;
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
			set
			{
				if (enabled == value)
					return;
				enabled = value;
				if (!value)
					SetResolver(null, null);
				RaiseHighlighted(HighlightModes.GlobalChange);
			}
		}

		[DefaultValue(true)]
		public bool Dimmed
		{
			get { return dimmed; }
			set
			{
				dimmed = value;
				RaiseHighlighted(HighlightModes.GlobalChange);
				Invalidate();
			}
		}

		[DefaultValue(false)]
		public bool IgnorePointAttributes
		{
			get { return ignorePointAttributes; }
			set { ignorePointAttributes = value; }
		}

		// The attributes the highlighted points are painted with.
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PointAttributes PointAttributes
		{
			get
			{
				if (pointAttributes == null)
					pointAttributes = new PointAttributes();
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
			if (highlighted == null)
				return;
			HighlightEventArgs args = new HighlightEventArgs(Mode | extra);
			args.Resolver = Resolver;
			highlighted(this, args);
		}

		private void SetResolver(IHighlightResolver resolver, object source)
		{
			currentSource = source;
			if (object.Equals(resolver, current))
				return;
			current = resolver;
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
			if (source.IsHighlight(chart, location, args))
				resolver = args.Resolver;
			SetResolver(resolver, resolver != null ? source : null);
		}

		public void OnMouseLeave(IHighlightSource source)
		{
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
			held = false;
			SetResolver(null, null);
		}

		public int Lock(int increment)
		{
			lockCount = Math.Max(0, lockCount + increment);
			return lockCount;
		}

		public void ApplyHighlight(AttributesBase result)
		{
			if (pointAttributes != null && pointAttributes.HasAttributes)
				pointAttributes.Apply(result);
		}

		public IHitTestElement GetHitTestElement(HighlightEventArgs args)
		{
			if (args.Resolver == null)
				return null;
			return args.Resolver.GetHighlightingEventArgs().Element as IHitTestElement;
		}

		public void GenerateEvent(HighlightEvent highlightEvent, IHitTestElement uiObject)
		{
			if (highlightEvent == HighlightEvent.Url && chart != null)
				chart.OnProcessUrl(uiObject);
		}

		public HighlightState GetState(HighlightType itemType, object item)
		{
			if (current == null)
				return HighlightState.Normal;
			HighlightState state = current.GetState(itemType, item);
			if (state == HighlightState.Dimmed && !dimmed)
				return HighlightState.Normal;
			return state;
		}

		public Highlightable CanHighlight(HighlightType itemType, object item)
		{
			return Resolver.CanHighlight(itemType, item);
		}

		public void ShowHighlightedObject(IHighlightObject highlightObject, bool locked)
		{
			if (highlightObject == null)
			{
				ClearHighlight(this);
				return;
			}
			HighlightEventArgs args = new HighlightEventArgs();
			args.Locked = locked;
			if (!highlightObject.IsHighlight(chart, null, args) || args.Resolver == null)
				return;
			SetResolver(args.Resolver, highlightObject);
			held = locked;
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
			writer.Write("Enabled", enabled);
			writer.Write("Dimmed", dimmed);
			writer.Write("IgnorePointAttributes", ignorePointAttributes);
			writer.WriteObject("PointAttributes", pointAttributes, typeof(PointAttributes));
		}

		[CLSCompliant(false)]
		protected virtual void Load(IPersistReader reader)
		{
			bool resetMissing = ((int)reader.Style & 1) == 0;
			bool value = false;
			if (reader.Read("Enabled", ref value))
				Enabled = value;
			else if (resetMissing)
				Enabled = true;
			if (reader.Read("Dimmed", ref value))
				dimmed = value;
			else if (resetMissing)
				dimmed = true;
			if (reader.Read("IgnorePointAttributes", ref value))
				ignorePointAttributes = value;
			else if (resetMissing)
				ignorePointAttributes = false;
			bool found;
			PointAttributes attributes = (PointAttributes)reader.ReadObject("PointAttributes", pointAttributes, typeof(PointAttributes), out found);
			if (found)
				pointAttributes = attributes;
			else if (resetMissing)
				pointAttributes = null;
		}

		private bool ShouldSerializePointAttributes()
		{
			return pointAttributes != null && pointAttributes.HasAttributes;
		}
	}
}
