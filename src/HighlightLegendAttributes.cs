/*
 * Keeps legend highlight options in one LegendOptions bit set and connects a legend to the ambient
 * highlight manager. Enabled and the highlight mode are both read from and written to that bit
 * set, which the property manager also saves and restores. SetAmbient supplies the manager, and
 * the Control setter or SetControlVisibility supplies visibility. After any of these changes,
 * SubscribeHighlightManager attaches or detaches the Highlighted handler. Mouse, enter, leave,
 * lock, point and clear calls reach the manager only while Enabled2 is set, and hand cursors and
 * URL clicks also need both Hoverable and Clickable.
 */
namespace DravoTec.WinForms
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.IO;

	using SysaVo.WinForms.Internal;
	using DravoTec.WinForms.Internal;
	using DravoTec.WinForms.Internal.Highlight;

	/// <summary>
	/// Defines attributes for legend highlighting behavior.
	/// </summary>
	public class HighlightLegendAttributes : IPropertyManagerContainer, IPersistable, IRequiresAmbient
	{
		/// <summary>
		/// The position of each name must match PropertyIndex: "Flags" is index 0 and "Enabled" is
		/// index 1.
		/// </summary>
		private static readonly string[] propertyNames = new string[] {"Flags", "Enabled"};

		/// <summary>
		/// Holds the control's visibility; it is set by the Control setter and by
		/// SetControlVisibility.
		/// </summary>
		private bool m_active;
		/// <summary>
		/// Holds the delegate currently attached to HighlightManager.Highlighted, or null when
		/// nothing is attached.
		/// </summary>
		private HighlightEventHandler m_eventHandler;

		private SysaVo.WinForms.Internal.PropertyManager properties = new SysaVo.WinForms.Internal.PropertyManager(propertyNames, new int[0]);

		private static class PropertyIndex
		{
			public const int FlagsIndex = 0;
			public const int EnabledIndex = 1;
		}

		[Flags]
		internal enum LegendOptions : int
		{
			/// <summary>
			/// Defaults is 1792 = Enabled2 (256) | Active (512) | Clickable (1024), so Hoverable is
			/// clear unless set another way; the low three bits hold the highlight mode.
			/// </summary>
			Hoverable = 32,
			Enabled2 = 256,
			Active = 512,
			Clickable = 1024,
			Defaults = 1792,
			Standard = 1792,
		}

		[CLSCompliant(false)]
		protected virtual void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			properties.SaveState(savedPropertyManagers, level, index);

			isAnyPropertySet = properties.IsAnySet;
			isAnyPropertyDirty = properties.IsAnyDirty;
		}

		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// Explicit interface members forward to protected virtual ones so that derived classes
			// can override them.
			ResolveNestedProperties(savedPropertyManagers, level, index, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
		}

		[CLSCompliant(false)]
		protected virtual void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			properties.RestoreFromState(savedPropertyManagers, level, index);
		}

		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			RestorePropertyManagers(savedPropertyManagers, level, index, reverseOperations);
		}

		protected virtual void ResetDirty()
		{
			properties.ResetDirty();
		}

		void IPropertyManagerContainer.ResetDirty()
		{
			ResetDirty();
		}

		protected virtual void MakeSetDirty()
		{
			properties.MakeSetDirty();
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
			MakeSetDirty();
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			Save(writer);
		}

		[CLSCompliant(false)]
		protected virtual void Save(IPersistWriter writer)
		{
			properties.Save(writer);

			// When this style bit is clear, only Flags is written and Enabled is skipped.
			bool isProperties = ((int)writer.Style & 2) != 0;

			if (properties.ShouldSerialize(writer, PropertyIndex.FlagsIndex))
				writer.WriteEnum("Flags", (ulong)(int)Flags, typeof(LegendOptions));

			if (!isProperties)
				return;

			if (properties.ShouldSerialize(writer, PropertyIndex.EnabledIndex))
				writer.Write("Enabled", Enabled);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			Load(reader);
		}

		[CLSCompliant(false)]
		protected virtual void Load(IPersistReader reader)
		{
			properties.Load(reader);

			bool isProperties = ((int)reader.Style & 2) != 0;
			// When style bit 1 is clear, any value that is not read is reset to its default.
			bool resetMissing = ((int)reader.Style & 1) == 0;
			bool isRead = false;

			LegendOptions flags_value;
			bool enabled_value;

			if (properties.ShouldSerialize(reader, PropertyIndex.FlagsIndex))
			{
				// The enum arrives as a number and is cast back, for example 1792 becomes Enabled2
				// | Active | Clickable.
				flags_value = (LegendOptions)(int)reader.ReadEnum("Flags", typeof(LegendOptions), out isRead);
				if (isRead)
					Flags = properties.Set<LegendOptions>(flags_value, PropertyIndex.FlagsIndex);
			}
			if (resetMissing && !isRead)
				ResetFlags();

			if (!isProperties)
				return;

			// This clears the result of the Flags read, so a missing Enabled value still triggers
			// ResetEnabled.
			isRead = false;
			if (properties.ShouldSerialize(reader, PropertyIndex.EnabledIndex))
			{
				enabled_value = false;
				isRead = reader.Read("Enabled", ref enabled_value);
				// Only Enabled2 changes here and Active is left as it is. For example, reading
				// false with Flags 1792 gives 1792 & ~256 = 1536.
				flags_value = enabled_value ? (Flags | LegendOptions.Enabled2) : (Flags & ~LegendOptions.Enabled2);
				if (isRead)
					Flags = properties.Set<LegendOptions>(flags_value, PropertyIndex.EnabledIndex);
			}
			if (resetMissing && !isRead)
				ResetEnabled();
		}

		private bool ShouldSerializeFlags()
		{
			return properties.IsSet(PropertyIndex.FlagsIndex);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetFlags()
		{
			Flags = properties.Reset<LegendOptions>(PropertyIndex.FlagsIndex, LegendOptions.Defaults);
		}

		private bool ShouldSerializeEnabled()
		{
			return properties.IsSet(PropertyIndex.EnabledIndex);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetEnabled()
		{
			// The default restored here adds Enabled2 and Active to the current flags, and the
			// subscription is then brought up to date.
			Flags = properties.Reset<LegendOptions>(PropertyIndex.EnabledIndex, Flags | LegendOptions.Enabled2 | LegendOptions.Active);
			SubscribeHighlightManager();
		}


		/// <summary>
		/// This constructor does not call SetDefaultFlags, so Flags stays 0 (Enabled false, Active
		/// clear) until flags are set or loaded.
		/// </summary>
		public HighlightLegendAttributes()
		{
		}

		internal HighlightLegendAttributes(Target target)
		{
			SetDefaultFlags();
			Target = target;
		}

		[DefaultValue(LegendOptions.Defaults)]
		private LegendOptions Flags
		{
			get { return m_flags; }
			set { m_flags = value; }
		}
		private LegendOptions m_flags;

		void IRequiresAmbient.SetAmbient(IAmbient ambient)
		{
			// The order matters: HighlightManager must be set before its mode is copied and before
			// SubscribeHighlightManager, which does nothing while the manager is null.
			Ambient = ambient;
			HighlightManager = Ambient.HighlightManager;
			SetHighlightMode(HighlightManager.Mode);
			SubscribeHighlightManager();
		}

		internal IAmbient Ambient
		{
			get { return m_ambient; }
			private set { m_ambient = value; }
		}
		private IAmbient m_ambient;

		internal IHighlightManager HighlightManager
		{
			get { return m_highlightManager; }
			private set { m_highlightManager = value; }
		}
		private IHighlightManager m_highlightManager;

		internal Target Target
		{
			get { return m_target; }
			set { m_target = value; }
		}
		private Target m_target;

		private void SetDefaultFlags()
		{
			Flags = LegendOptions.Defaults;
		}

		public bool Enabled
		{
			get { return (Flags & LegendOptions.Enabled2) != 0; }
			set
			{
				LegendOptions flags;

				flags = Flags;
				// The bool returned by properties.Set decides whether Enabled2 and Active are both
				// set or both cleared, and the new flags are then recorded under FlagsIndex.
				if (properties.Set<bool>(value, PropertyIndex.EnabledIndex))
				{
					flags |= LegendOptions.Enabled2 | LegendOptions.Active;
				}
				else
				{
					flags &= ~(LegendOptions.Enabled2 | LegendOptions.Active);
				}
				Flags = properties.Set<LegendOptions>(flags, PropertyIndex.FlagsIndex);
				SubscribeHighlightManager();
			}
		}

		internal void HandleHighlightLeave(IHighlightSource source)
		{
			if ((Flags & LegendOptions.Enabled2) != 0)
			{
				HighlightManager.OnMouseLeave(source);
			}
		}

		internal void HandleHighlightEnter(IHighlightSource source)
		{
			if ((Flags & LegendOptions.Enabled2) != 0)
			{
				HighlightManager.OnMouseEnter(source);
			}
		}

		internal void SetControlVisibility(bool visible)
		{
			m_active = visible;
			SubscribeHighlightManager();
		}

		internal void SetHighlightMode(HighlightModes mode)
		{
			// Replaces the low three bits with the mode's low three bits. For example, 1797 (1792
			// | 5) with mode 3 becomes 1795.
			Flags &= (LegendOptions)~7;
			Flags = (LegendOptions)((int)Flags | (int)mode & 7);
		}

		internal void HighlightPoint(Chart chart, int series, int point)
		{
			HighlightEventArgs args;
			if ((Flags & LegendOptions.Enabled2) != 0)
			{
				// The args start with On, then Mode is overwritten with Immediate, and the
				// resolver identifies the series and point to highlight.
				args = new HighlightEventArgs(HighlightModes.On);
				args.Resolver = new SeriesPointResolver(chart, series, point);
				args.Mode = HighlightModes.Immediate;
				HighlightManager.HighlightItem(Target, args);
			}
		}

		internal void ClearHighlight()
		{
			if ((Flags & LegendOptions.Enabled2) != 0)
			{
				HighlightManager.ClearHighlight(Target);
			}
		}

		internal void LockHighlight(int value)
		{
			if ((Flags & LegendOptions.Enabled2) != 0)
			{
				HighlightManager.Lock(value);
			}
		}

		private IHitTestElement GetHitTestElement(int x, int y, IHighlightSource source)
		{
			IHitTestElement tmp;
			HighlightEventArgs args;
			ILink link;

			args = new HighlightEventArgs();
			args.Mode = HighlightModes.Immediate;
			// An element counts only if the source reports a highlight at the point, the manager
			// returns an element, and that element has a link whose FinalUrl is not null.
			if (!source.IsHighlight(null, new Point(x, y), args))
				return null;

			tmp = HighlightManager.GetHitTestElement(args);
			if (tmp == null)
				return null;

			// The element must implement IHotSpot, or the cast throws InvalidCastException.
			link = ((IHotSpot)tmp).Link;
			// Casting to object makes this a reference comparison, which bypasses any == operator
			// defined for the link type.
			if ((object)link == null)
				return null;

			if (link.FinalUrl == null)
				return null;

			return tmp;
		}

		private void SubscribeHighlightManager()
		{
			// Attaches only while the control is visible and Active is set; otherwise any existing
			// handler is detached.
			if (m_active && (Flags & LegendOptions.Active) != 0)
			{
				// The non-null handler check keeps the handler from being attached twice, and the
				// null manager check defers attaching until SetAmbient runs.
				if (m_eventHandler != null || HighlightManager == null)
				{
					return;
				}
				m_eventHandler = new HighlightEventHandler(Target.Highlighted);
				HighlightManager.Highlighted += m_eventHandler;
				// The mode is copied again after attaching, so the low flag bits match the
				// manager.
				SetHighlightMode(HighlightManager.Mode);
			}
			else if (m_eventHandler != null)
			{
				if (HighlightManager != null)
				{
					HighlightManager.Highlighted -= m_eventHandler;
				}
				m_eventHandler = null;
			}
		}

		internal Control Control
		{
			get { return m_control; }
			set
			{
				m_control = value;
				if (m_control != null)
				{
					// A null control leaves visibility and the subscription unchanged.
					m_active = m_control.Visible;
					SubscribeHighlightManager();
				}
			}
		}
		private Control m_control;

		internal void HandleMouseMove(MouseEventArgs e, IHighlightSource source)
		{
			if ((Flags & LegendOptions.Enabled2) != 0)
			{
				HighlightManager.OnMouseMove(e.Location, source);
			}

			// This needs both Hoverable and Clickable, so with Defaults alone the cursor is never
			// changed; Control must be non-null here.
			if ((Flags & (LegendOptions.Hoverable | LegendOptions.Clickable)) == (LegendOptions.Hoverable | LegendOptions.Clickable))
			{
				if (GetHitTestElement(e.X, e.Y, source) != null)
				{
					Control.Cursor = Cursors.Hand;
				}
				else
				{
					Control.Cursor = Cursors.Arrow;
				}
			}
		}

		internal void HandleMouseClick(MouseEventArgs e, IHighlightSource source)
		{
			IHitTestElement tmp;

			if ((Flags & (LegendOptions.Hoverable | LegendOptions.Clickable)) == (LegendOptions.Hoverable | LegendOptions.Clickable))
			{
				tmp = GetHitTestElement(e.X, e.Y, source);
				if (tmp == null)
					return;
				// A click raises the URL event only on an element that GetHitTestElement accepted.
				HighlightManager.GenerateEvent(HighlightEvent.Url, tmp);
			}
		}
	}
}
