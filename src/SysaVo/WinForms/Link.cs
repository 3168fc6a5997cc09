/*
 * Holds a URL, a target and a tooltip, each stored both in a field and in a PropertyManager slot
 * that tracks whether it is set or dirty. The host is optional: when it is an ILinkHost, it is
 * told that URLs exist and it expands macros in FinalUrl for the hot spot. Bind and Clone give
 * each element its own copy with its own property manager. Save and Load persist only what the
 * manager says should be serialized.
 */
using System;
using System.IO;
using SysaVo.WinForms.Internal;

namespace SysaVo.WinForms
{
	// The URL (and target frame) attached to a chart element; its macros are expanded
	// by the host for the element the link belongs to.
	public class Link : ILink, IPersistable, IPropertyManagerContainer, ICloneable
	{
		/// <summary>
		/// The order gives the slot indexes used with propertyManager (0 Url, 1 Target, 2 ToolTip)
		/// and the names written on save.
		/// </summary>
		private static readonly string[] propertyNames = new string[] { "Url", "Target", "ToolTip" };

		private PropertyManager propertyManager = new PropertyManager(propertyNames, new int[0]);
		private string url;
		private string target;
		private string toolTip;
		private IHotSpot hotSpot;
		private object host;

		public Link()
		{
		}

		public Link(IHotSpot hotSpot, object host)
		{
			Init(hotSpot, host);
		}

		public void Init(IHotSpot hotSpot, object host)
		{
			this.hotSpot = hotSpot;
			this.host = host;
			// A URL that was set or loaded before the host was known is reported to the host now.
			if (!string.IsNullOrEmpty(this.url))
				MarkHostHasUrls();
		}

		public string Url
		{
			get { return this.url; }
			set
			{
				// Only a non-empty value marks the host, and clearing the URL never unsets
				// HasUrls.
				this.url = this.propertyManager.Set(value, 0);
				if (!string.IsNullOrEmpty(value))
					MarkHostHasUrls();
			}
		}

		public string Target
		{
			get { return this.target; }
			set { this.target = this.propertyManager.Set(value, 1); }
		}

		public string ToolTip
		{
			get { return this.toolTip; }
			set { this.toolTip = this.propertyManager.Set(value, 2); }
		}

		// The URL with its macros expanded for the element.
		public string FinalUrl
		{
			get
			{
				if (string.IsNullOrEmpty(this.url))
					return null;
				ILinkHost linkHost = this.host as ILinkHost;
				// Without an ILinkHost the raw URL is returned unexpanded.
				return (linkHost != null) ? linkHost.ExpandMacros(this.url, this.hotSpot) : this.url;
			}
		}

		private void MarkHostHasUrls()
		{
			ILinkHost linkHost = this.host as ILinkHost;
			if (linkHost != null)
				linkHost.HasUrls = true;
		}

		// A copy for one element of the host, whose FinalUrl expands the macros for that element.
		internal Link Bind(IHotSpot hotSpot, object host)
		{
			Link link = (Link)Clone();
			link.hotSpot = hotSpot;
			link.host = host;
			return link;
		}

		public object Clone()
		{
			Link link = (Link)MemberwiseClone();
			// MemberwiseClone would share one property manager between both links. A new manager
			// receives this one's state through SaveState and RestoreFromState over a memory
			// stream, so set and dirty flags carry over while later changes stay separate.
			link.propertyManager = new PropertyManager(propertyNames, new int[0]);
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				this.propertyManager.SaveState(writer, 0, 0);
				writer.Flush();
				stream.Position = 0;
				link.propertyManager.RestoreFromState(new BinaryReader(stream), 0, 0);
			}
			return link;
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			this.propertyManager.Save(writer);
			if (this.propertyManager.ShouldSerialize(writer, 0))
				writer.Write(propertyNames[0], this.url);
			if (this.propertyManager.ShouldSerialize(writer, 1))
				writer.Write(propertyNames[1], this.target);
			if (this.propertyManager.ShouldSerialize(writer, 2))
				writer.Write(propertyNames[2], this.toolTip);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			this.propertyManager.Load(reader);
			// Each read starts from null, so a value read for one key never carries over to the
			// next.
			string value = null;
			if (this.propertyManager.ShouldSerialize(reader, 0) && reader.Read(propertyNames[0], ref value))
				this.url = this.propertyManager.Set(value, 0);
			value = null;
			if (this.propertyManager.ShouldSerialize(reader, 1) && reader.Read(propertyNames[1], ref value))
				this.target = this.propertyManager.Set(value, 1);
			value = null;
			if (this.propertyManager.ShouldSerialize(reader, 2) && reader.Read(propertyNames[2], ref value))
				this.toolTip = this.propertyManager.Set(value, 2);
		}

		/// <summary>
		/// A link has no nested containers, so only its own manager is saved and reported.
		/// </summary>
		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			this.propertyManager.SaveState(savedPropertyManagers, level, index);
			isAnyPropertySet = this.propertyManager.IsAnySet;
			isAnyPropertyDirty = this.propertyManager.IsAnyDirty;
		}

		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			this.propertyManager.RestoreFromState(savedPropertyManagers, level, index);
		}

		void IPropertyManagerContainer.ResetDirty()
		{
			this.propertyManager.ResetDirty();
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
			this.propertyManager.MakeSetDirty();
		}
	}
}
