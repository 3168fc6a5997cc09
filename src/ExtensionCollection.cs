using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Galleries;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The extensions of a chart (Chart.Extensions): custom gallery types and objects that take part in painting,
	// keyboard and data events. It also numbers the gallery types: the built-in ones by their Gallery value, the
	// custom ones from after the last built-in value.
	public sealed class ExtensionCollection : Collection<object>, IPersistable
	{
		private Chart chart;
		private readonly List<IGalleryType> customGalleries = new List<IGalleryType>();
		private readonly List<string> hiddenCategories = new List<string>();
		private readonly Dictionary<int, GalleryCategory> galleryCategories = new Dictionary<int, GalleryCategory>();

		private ExtensionCollection()
		{
		}

		internal ExtensionCollection(Chart chart)
		{
			this.chart = chart;
		}

		// The gallery categories (by command id) that extensions add to the gallery menu.
		internal Dictionary<int, GalleryCategory> GalleryCategories
		{
			get { return this.galleryCategories; }
		}

		// The names of the gallery categories the gallery menu does not show.
		internal List<string> HiddenCategories
		{
			get { return this.hiddenCategories; }
		}

		protected override void InsertItem(int index, object item)
		{
			base.InsertItem(index, item);
			// Inserted first, then given the chart held now; while SetChart(null) has detached the
			// collection, new items get null.
			this.Attach(item, this.chart);
		}

		protected override void RemoveItem(int index)
		{
			// Detached before removal, while this[index] still refers to the item being removed.
			this.Attach(this[index], null);
			base.RemoveItem(index);
		}

		private void Attach(object item, Chart owner)
		{
			IRequiresAmbient requiresAmbient = item as IRequiresAmbient;
			if (requiresAmbient != null)
				requiresAmbient.SetAmbient(owner);
		}

		// Gives the extensions the chart (or takes it away, with null, while the chart loads or saves).
		internal void SetChart(Chart chart)
		{
			this.chart = chart;
			foreach (object item in this)
				this.Attach(item, chart);
		}

		// Detaches every extension from the chart and empties the collection.
		internal void Release(bool repaint)
		{
			foreach (object item in this)
				this.Attach(item, null);
			// Items.Clear bypasses RemoveItem, so nothing is detached twice. Clearing
			// customGalleries makes numbering start again at Gantt + 1.
			this.Items.Clear();
			this.customGalleries.Clear();
			if (repaint && this.chart != null)
				((IAmbient)this.chart).Repaint(RepaintFlags.Invalidate);
		}

		// Calls, on every extension that has it, the public method named after the event method (PaintBefore,
		// KeyDown, DataChanged...) with the arguments. True when an extension handled it (returned true).
		internal bool InvokeExtensions(ExtensionEvents events, object method, params object[] arguments)
		{
			bool handled = false;
			string name = method.ToString();
			// Works on a copy, so an extension that adds or removes extensions during the call
			// does not break the enumeration.
			object[] items = new object[this.Count];
			this.CopyTo(items, 0);
			foreach (object item in items)
			{
				MethodInfo info = item.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance);
				// Matched by name and argument count only. If the argument types differ, Invoke
				// throws; if a type has several public overloads of the name, GetMethod throws
				// AmbiguousMatchException.
				if (info == null || info.GetParameters().Length != arguments.Length)
					continue;
				object result = info.Invoke(item, arguments);
				// Every extension is still called after one returns true; a false or non-bool
				// result counts as not handled.
				if (result is bool && (bool)result)
					handled = true;
			}
			return handled;
		}

		internal void RaiseEvent(ExtensionEvents events, object method, object[] arguments)
		{
			this.InvokeExtensions(events, method, arguments);
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			writer.Write("Count", this.Count);
			for (int i = 0; i < this.Count; i++)
				writer.WriteObject("Item" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), this[i], null);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			int count = 0;
			reader.Read("Count", ref count);
			// Empties and detaches the current extensions without repainting. If the stream has no
			// Count, count stays 0 and the collection is left empty.
			this.Release(false);
			for (int i = 0; i < count; i++)
			{
				bool found;
				object item = reader.ReadObject("Item" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), null, null, out found);
				// Missing or null items are skipped, so later items move down: with Item1 missing,
				// stream Item2 becomes index 1.
				if (found && item != null)
					this.Add(item);
			}
		}

		// The Gallery value of a gallery type: its built-in value, the number it was registered with, or 0.
		internal int GetGalleryValue(IGalleryType galleryType)
		{
			Gallery gallery = GetBuiltInGallery(galleryType);
			if (gallery != Gallery.None)
				return (int)gallery;
			int index = this.customGalleries.IndexOf(galleryType);
			// Custom numbers follow the last built-in one: list index 0 is Gantt + 1, index 2 is
			// Gantt + 3. An unregistered, non-built-in type gives 0.
			return index < 0 ? 0 : (int)Gallery.Gantt + 1 + index;
		}

		// Registers a custom gallery type and returns the number it paints with.
		internal int RegisterGallery(IGalleryType galleryType)
		{
			// Added again even if already registered. A second registration gets a new number, but
			// GetGalleryValue still reports the first.
			this.customGalleries.Add(galleryType);
			if (!this.Contains(galleryType))
				this.Add(galleryType);
			// Equals Gantt + Count: the first registration gets Gantt + 1.
			return (int)Gallery.Gantt + 1 + this.customGalleries.Count - 1;
		}

		// The registered gallery type with that number, or null.
		internal IGalleryType GetCustomGallery(int gallery)
		{
			// The inverse of the numbering above. Any number up to Gantt gives a negative index,
			// so it returns null.
			int index = gallery - (int)Gallery.Gantt - 1;
			if (index < 0 || index >= this.customGalleries.Count)
				return null;
			return this.customGalleries[index];
		}

		private static Gallery GetBuiltInGallery(IGalleryType galleryType)
		{
			// A class that paints several galleries maps back to one value: a Line object answers
			// Lines even if it was made for Step.
			if (galleryType is DravoTec.WinForms.Galleries.Line)
				return Gallery.Lines;
			if (galleryType is Bar)
				return Gallery.Bar;
			if (galleryType is Curve)
				return Gallery.Curve;
			if (galleryType is Scatter)
				return Gallery.Scatter;
			if (galleryType is Pareto)
				return Gallery.Pareto;
			if (galleryType is Pyramid)
				return Gallery.Pyramid;
			if (galleryType is Bubble)
				return Gallery.Bubble;
			if (galleryType is Surface)
				return Gallery.Surface;
			if (galleryType is Doughnut)
				return Gallery.Doughnut;
			if (galleryType is Pie)
				return Gallery.Pie;
			if (galleryType is AreaGallery)
				return Gallery.Area;
			if (galleryType is Radar)
				return Gallery.Radar;
			if (galleryType is Candlestick)
				return Gallery.Candlestick;
			if (galleryType is HighLow)
				return Gallery.HighLowClose;
			return Gallery.None;
		}

		// A new gallery object that paints the gallery (one class paints several related galleries), or null
		// for the galleries whose painter is not in the library.
		internal static IGalleryType CreateGalleryType(Gallery gallery)
		{
			// Null for None and for every gallery not listed. GetGalleryObject then caches nothing
			// for it.
			switch (gallery)
			{
				case Gallery.Lines:
				case Gallery.Step:
					return new DravoTec.WinForms.Galleries.Line();
				case Gallery.Bar:
				case Gallery.Cube:
				case Gallery.Gantt:
					return new Bar();
				case Gallery.Area:
					return new AreaGallery();
				case Gallery.Curve:
				case Gallery.CurveArea:
					return new Curve();
				case Gallery.Pie:
					return new Pie();
				case Gallery.Doughnut:
					return new Doughnut();
				case Gallery.Scatter:
					return new Scatter();
				case Gallery.Pareto:
					return new Pareto();
				case Gallery.Pyramid:
					return new Pyramid();
				case Gallery.Bubble:
					return new Bubble();
				case Gallery.Surface:
				case Gallery.Contour:
					return new Surface();
				case Gallery.Radar:
					return new Radar();
				case Gallery.HighLowClose:
				case Gallery.OpenHighLowClose:
					return new HighLow();
				case Gallery.Candlestick:
					return new Candlestick();
				default:
					return null;
			}
		}
	}
}
