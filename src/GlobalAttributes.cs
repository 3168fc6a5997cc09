using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The attributes of all series (Chart.AllSeries). Unlike a series, they hold a complete AttributesBase:
	// every series and point falls back to it (IAmbient.GlobalAttributes), and what is set here is written into it.
	// They also own the chart's gallery objects, one per gallery, so that every series of a gallery shares it.
	public sealed partial class GlobalAttributes : SeriesAttributes, IDisposable
	{
		private readonly AttributesBase attributes = new AttributesBase();
		private readonly Dictionary<Gallery, IGalleryType> galleryObjects = new Dictionary<Gallery, IGalleryType>();
		private readonly AllSeriesCalculator calculators;
		private readonly PointLabelOrganizer pointLabelOrganizer = new PointLabelOrganizer();
		private bool multipleColors;
		private int notificationsSuspended;
		private bool galleryPending;

		internal GlobalAttributes(Chart chart) : base(chart, -1)
		{
			this.calculators = new AllSeriesCalculator(chart);
			AmbientUtils.SetAmbient(this.pointLabelOrganizer, chart);
		}

		// The values every series and point inherits.
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AttributesBase Attributes
		{
			get { return this.attributes; }
		}

		// The attributes in which some series differ from the global ones.
		internal MultiFlag MultiMask
		{
			get { return this.attributes.multiMask; }
			set { this.attributes.multiMask = value; }
		}

		internal bool IsMultiFlagSet(MultiFlag flag)
		{
			return (this.attributes.multiMask & flag) != 0;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PointLabelOrganizer PointLabelOrganizer
		{
			get { return this.pointLabelOrganizer; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AllSeriesCalculator AllCalculators
		{
			get { return this.calculators; }
		}

		// Each point of a one-series chart takes its own palette color.
		[DefaultValue(false)]
		public bool MultipleColors
		{
			get { return this.multipleColors; }
			set
			{
				this.multipleColors = value;
				Invalidate(RepaintFlags.Invalidate | RepaintFlags.LegendBox);
			}
		}

		// Whether points, rather than series, take the colors (MultipleColors).
		internal bool IsMultipleColors()
		{
			return this.multipleColors;
		}

		// The number of series in the chart.
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Count
		{
			get
			{
				Chart chart = this.Ambient as Chart;
				return chart == null ? 0 : chart.Series.Count;
			}
		}

		#region Attribute store

		internal override AttributesBase FallBackAttributes
		{
			get { return this.attributes; }
		}

		internal override object GetAttribute(AttributeCode attributeCode, bool useFallBack)
		{
			// Tag is never copied into the shared attributes (Store skips it), so it is always
			// read from the base. Unset codes without fall-back are also read from the base.
			if (attributeCode == AttributeCode.Tag || !(useFallBack || IsAttributeSet(attributeCode)))
				return base.GetAttribute(attributeCode, useFallBack);
			return this.attributes.GetAttribute(attributeCode);
		}

		protected internal override bool SetAttribute(AttributeCode attributeCode, object attributeValue)
		{
			bool result = base.SetAttribute(attributeCode, attributeValue);
			// The value is mirrored into the attributes every series and point falls back to.
			Store(attributeCode, attributeValue);
			return result;
		}

		internal override void RemoveAttribute(AttributeCode attributeCode)
		{
			base.RemoveAttribute(attributeCode);
			// The shared attributes return to the default too, or series would keep inheriting the
			// removed value.
			this.attributes.ResetAttribute(attributeCode);
			if (attributeCode == AttributeCode.Gallery)
				UpdateGallery();
			// series go back on the main axes
			Chart chart = this.Ambient as Chart;
			if (attributeCode == AttributeCode.AxisX && chart != null)
				this.attributes.axisX = chart.AxisX;
			if (attributeCode == AttributeCode.AxisY && chart != null)
				this.attributes.axisY = chart.AxisY;
		}

		private void Store(AttributeCode attributeCode, object attributeValue)
		{
			if (attributeCode == AttributeCode.Tag)
				return;
			this.attributes.SetAttribute(attributeCode, attributeValue);
			if (attributeCode == AttributeCode.Gallery)
				UpdateGallery();
		}

		// Puts the gallery object of the current gallery into the attributes, unless notifications are off
		// (while the chart loads, its extensions are detached): then it is done when they come back on.
		private void UpdateGallery()
		{
			// Suspension is a counter: each EnableNotifications(false) needs its own
			// EnableNotifications(true).
			if (this.notificationsSuspended > 0)
			{
				this.galleryPending = true;
				return;
			}
			this.galleryPending = false;
			IGalleryType type;
			IGalleryTypeEx typeEx;
			GetGalleryObject(this.attributes.gallery, out type, out typeEx);
			this.attributes.galleryType = type;
			this.attributes.galleryTypeEx = typeEx;
			UpdateGalleryProperties();
			Invalidate(RepaintFlags.CommandsGallery);
		}

		// Re-reads the properties of the current gallery object.
		internal void UpdateGalleryProperties()
		{
			IGalleryType type = this.attributes.galleryType;
			// A gallery without an object (CreateGalleryType returned null) has no properties.
			this.attributes.typeProp = type == null ? (GalleryProp)0 : type.GetProperties((int)this.attributes.gallery);
		}

		internal void EnableNotifications(bool enable)
		{
			if (enable)
			{
				// Extra enables are ignored; the count never goes below 0.
				if (this.notificationsSuspended > 0)
					this.notificationsSuspended--;
				// The deferred gallery update runs once, when the last suspension ends.
				if (this.notificationsSuspended == 0 && this.galleryPending)
					UpdateGallery();
			}
			else
			{
				this.notificationsSuspended++;
			}
		}

		#endregion

		#region Galleries

		// The chart's object for the gallery, made the first time it is asked for.
		internal void GetGalleryObject(Gallery gallery, out IGalleryType type, out IGalleryTypeEx typeEx)
		{
			// Cached by gallery, not by class: Lines and Step each get their own Line object. A
			// null result is not cached, so it is asked for again next time.
			if (!this.galleryObjects.TryGetValue(gallery, out type))
			{
				type = ExtensionCollection.CreateGalleryType(gallery);
				if (type != null)
				{
					AmbientUtils.SetAmbient(type, this.Ambient);
					this.galleryObjects[gallery] = type;
				}
			}
			typeEx = type as IGalleryTypeEx;
		}

		// Makes the given object the chart's gallery (Chart.GalleryAttributes); with resetSeries, the series that
		// chose their own gallery go back to this one.
		internal void SetGalleryObject(Gallery gallery, IGalleryType type, IGalleryTypeEx typeEx, bool resetSeries)
		{
			if (type != null)
			{
				AmbientUtils.SetAmbient(type, this.Ambient);
				// Stored before the gallery changes, so any later GetGalleryObject for that
				// gallery returns this object instead of making a new one.
				this.galleryObjects[gallery] = type;
			}
			this.Gallery = gallery;
			Chart chart = this.Ambient as Chart;
			if (resetSeries && chart != null)
			{
				foreach (SeriesAttributes series in chart.Series)
					series.RemoveAttribute(AttributeCode.Gallery);
			}
		}

		// The attributes of a series that has none of its own: the global ones.
		internal SeriesAttributes GetSeriesAttributes(int series)
		{
			return this;
		}

		internal bool IsHorizontal()
		{
			GalleryProp props = this.attributes.typeProp;
			// AlwaysHorz wins whatever the Horizontal flag says; Horz only allows the flag to turn
			// the chart.
			if ((props & GalleryProp.AlwaysHorz) != 0)
				return true;
			return (props & GalleryProp.Horz) != 0 && this.attributes.IsFlag(AttributesFlags.Horizontal);
		}

		#endregion

		#region Chart life

		// Gives the attributes (back) to a chart, after they were read from a stream.
		internal void Attach(Chart chart)
		{
			SetAmbient(chart);
		}

		internal override void SetAmbient(IAmbient ambient)
		{
			base.SetAmbient(ambient);
			this.calculators.SetChart(ambient as Chart);
			AmbientUtils.SetAmbient(this.pointLabelOrganizer, ambient);
			// Gallery objects follow the chart; a null ambient detaches them along with the
			// calculators and label organizer.
			foreach (IGalleryType type in this.galleryObjects.Values)
				AmbientUtils.SetAmbient(type, ambient);
		}

		// The default values, with the default gallery's object.
		internal void InitializeDefaults()
		{
			this.attributes.Reset();
			this.attributes.ResetAttribute(AttributeCode.MarkerFont);
			// After defaults, no series differs from the global attributes.
			this.attributes.multiMask = 0;
			Chart chart = this.Ambient as Chart;
			if (chart != null)
			{
				// series go on the main axes unless they name others
				this.attributes.axisX = chart.AxisX;
				this.attributes.axisY = chart.AxisY;
			}
			// Fetches the default gallery's object, or defers it while notifications are
			// suspended.
			UpdateGallery();
		}

		// Removes everything set on the global attributes and goes back to the defaults.
		internal void ResetDefaults()
		{
			foreach (AttributeCode code in Enum.GetValues(typeof(AttributeCode)))
			{
				if (IsAttributeSet(code))
					base.RemoveAttribute(code);
			}
			this.multipleColors = false;
			InitializeDefaults();
		}

		// The chart is going away: its gallery objects go with it.
		void IDisposable.Dispose()
		{
			foreach (IGalleryType type in this.galleryObjects.Values)
			{
				IDisposable disposable = type as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}
			// Cleared, so the next request makes new objects and the attributes no longer point at
			// disposed ones.
			this.galleryObjects.Clear();
			this.attributes.galleryType = null;
			this.attributes.galleryTypeEx = null;
		}

		// The chart's data fields are gone: the global bindings no longer hold.
		internal void UnbindError()
		{
			SeriesBindings bindings = this.Bindings;
			bindings.X = null;
			bindings.Y = null;
			bindings.YFrom = null;
		}

		#endregion

		#region Persistence

		[CLSCompliant(false)]
		protected override void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			base.RestorePropertyManagers(savedPropertyManagers, level, index, reverseOperations);
			foreach (AttributeCode code in Enum.GetValues(typeof(AttributeCode)))
			{
				// Codes not set in the restored state go back to their defaults in the shared
				// attributes, so earlier values do not linger.
				if (!IsAttributeSet(code))
					this.attributes.ResetAttribute(code);
			}
			UpdateGallery();
		}

		[CLSCompliant(false)]
		protected override void Load(IPersistReader reader)
		{
			base.Load(reader);
			foreach (AttributeCode code in Enum.GetValues(typeof(AttributeCode)))
			{
				// Copies each loaded value into the shared attributes. When Gallery is among them,
				// Store also updates the gallery object.
				if (IsAttributeSet(code))
					Store(code, base.GetAttribute(code, false));
			}
		}

		#endregion
	}
}
