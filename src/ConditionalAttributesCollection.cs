/*
 * Holds an ordered list of conditional attribute rules and picks, for a given series and point,
 * the first rule whose condition matches the data. The chart's ConditionalAttributes event can
 * override the choice or move the lookup to another series or point, in which case matching runs
 * again. A ShowInLegend flag is tracked through a property manager, so its set/dirty state is
 * saved, loaded and restored together with the base collection's. Adding, removing or clearing
 * rules triggers repaints, and a suspend counter can switch the lookup and recalculation off.
 */
using System;
using System.ComponentModel;
using Cfx = DravoTec.WinForms;


#pragma warning disable 1591
namespace DravoTec.WinForms
{
	#region ConditionalAttributesCollection
	//========================================



	internal sealed partial class ConditionalAttributesCollection : ItemsCollection<ConditionalAttributes>, SysaVo.WinForms.Internal.IPropertyManagerContainer, IConditionalAttributesCollection, Cfx.Internal.ILegendItemCollection, ILegendBoxItemCollection, Cfx.Internal.IRequiresAmbient
	{
		/// <summary>
		/// Positions must match the PropertyIndex constants: Properties tracks set/dirty state by
		/// these indices, so ShowInLegend is slot 0.
		/// </summary>
		private static readonly String[] PropertyNames = new string[] { "ShowInLegend" };
		private static class PropertyIndex
		{
			public const int ShowInLegend = 0;
		}
		/// <summary>
		/// Nesting counter: while it is above zero Active is false, so GetConditionalAttributes
		/// returns null and Recalculate does nothing.
		/// </summary>
		private int m_suspendUpdate;
		private bool m_showInLegend;
		private SysaVo.WinForms.Internal.PropertyManager Properties = new SysaVo.WinForms.Internal.PropertyManager(PropertyNames,
			new int[0]);

		private SysaVo.WinForms.Internal.PropertyManager.ContainerCollection GetPropertyManagerContainers()
		{
			return null;
		}

		/// <summary>
		/// Writes this collection's property state at the given level and index, then the base
		/// state one level deeper at index 0. The output flags OR the base results with this
		/// collection's own set and dirty state.
		/// </summary>
		protected override void ResolveNestedProperties(System.IO.BinaryWriter savedPropertyManagers, int level,
			int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			Properties.SaveState(savedPropertyManagers, level, index);
			base.ResolveNestedProperties(savedPropertyManagers, level + 1, 0, reverseOperations, out isAnyPropertySet,
				out isAnyPropertyDirty);
			isAnyPropertySet = isAnyPropertySet || Properties.IsAnySet;
			isAnyPropertyDirty = isAnyPropertyDirty || Properties.IsAnyDirty;
		}

		/// <summary>
		/// Reads in exactly the order ResolveNestedProperties wrote, own state first and then base
		/// at level + 1. Any other order would restore mismatched state.
		/// </summary>
		protected override void RestorePropertyManagers(System.IO.BinaryReader savedPropertyManagers, int level, int index,
			bool reverseOperations)
		{
			Properties.RestoreFromState(savedPropertyManagers, level, index);
			base.RestorePropertyManagers(savedPropertyManagers, level + 1, 0, reverseOperations);
		}

		protected override void ResetDirty()
		{
			base.ResetDirty();
			Properties.ResetDirty();
		}

		protected override void MakeSetDirty()
		{
			base.MakeSetDirty();
			Properties.MakeSetDirty();
		}

		protected override void Save(SysaVo.WinForms.Internal.IPersistWriter writer)
		{
			base.Save(writer);
			Properties.Save(writer);
			if (Properties.ShouldSerialize(writer, PropertyIndex.ShowInLegend))
			{
				writer.Write("ShowInLegend", m_showInLegend);
			}
		}

		protected override void Load(SysaVo.WinForms.Internal.IPersistReader reader)
		{
			base.Load(reader);
			Properties.Load(reader);
			// Holds when the PerformEncode bit is clear. In that case a stream without a
			// ShowInLegend value resets it to its default instead of keeping the current value.
			bool performAction = ((reader.Style & SysaVo.WinForms.Internal.PersistStyle.PerformEncode) == 0);
			var readShowInLegend = false;
			if (Properties.ShouldSerialize(reader, PropertyIndex.ShowInLegend))
			{
				var readVal = false;
				readShowInLegend = reader.Read("ShowInLegend", ref readVal);
				if (readShowInLegend)
					m_showInLegend = Properties.Set<bool>(readVal, PropertyIndex.ShowInLegend);
			}
			if (performAction && !readShowInLegend)
				ResetShowInLegend();
		}

		#region Serialization-related
		//===============================
		private bool ShouldSerializeShowInLegend()
		{
			return Properties.IsSet(PropertyIndex.ShowInLegend);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetShowInLegend()
		{
			// Restores the default of true, clears the property's set state so
			// ShouldSerializeShowInLegend returns false, and repaints if an ambient exists.
			m_showInLegend = Properties.Reset<bool>(PropertyIndex.ShowInLegend, true);
			Repaint();
		}
		//===============================
		#endregion


		#region Constructors
		//======================
		public ConditionalAttributesCollection() : this(null, null)
		{
			Repaint();
		}


		internal ConditionalAttributesCollection(Cfx.Internal.IAmbient ambient, PointAttributesCollection perPointAttributes)
			: base(ambient, Cfx.Internal.RepaintFlags.Invalidate | Cfx.Internal.RepaintFlags.RecalcLayout | Cfx.Internal.RepaintFlags.ApplyToAll)
		{
			// Matches the DefaultValue(true) attribute and the default used by ResetShowInLegend.
			m_showInLegend = true;
		}

		//======================
		#endregion


		void Cfx.Internal.IRequiresAmbient.SetAmbient(Cfx.Internal.IAmbient ambient)
		{
			base.SetAmbient(ambient);
		}

		bool Cfx.Internal.ILegendItemCollection.ShowInLegend { get { return m_showInLegend; } }


		/// <summary>
		/// The lookup runs only when updates are not suspended and at least one rule exists.
		/// </summary>
		private bool Active
		{
			get { return m_suspendUpdate == 0 && Count > 0; }
		}

		/// <summary>
		/// Internal attributes processing method.
		/// </summary>
		private void ProcessConditions(Cfx.Internal.IData data, ConditionalAttributesEventArgs e)
		{
			// First match wins, and e.Attributes receives that rule's zero-based position. For
			// example, if rules 0 and 1 fail and rule 2 matches, Attributes becomes 2. If nothing
			// matches, e.Attributes keeps its previous value.
			int selSeries = e.Series;
			int selPoint = e.Point;
			int index = 0;
			foreach (ConditionalAttributes each in this)
			{
				if (each.MatchesData(data, selSeries, selPoint))
				{
					e.Attributes = index;
					break;
				}
				else
				{
					++index;
				}
			}
		}

		public IConditionalAttributesCollection CreateNew()
		{
			return new ConditionalAttributesCollection();
		}

		/// <summary>
		/// If the event handler changes Series or Point, for example Point from 5 to 7, then 7 is
		/// mapped through data.GetPointIndex, Attributes is reset to -1 and matching reruns. If the
		/// handler only changes Attributes, that index is used directly. An index outside
		/// 0..Count-1 yields null.
		/// </summary>
		public PointAttributes GetConditionalAttributes(Cfx.Internal.IData data, int seriesIndex, int pointIndex)
		{
			if (!Active)
				return null;
			var eventArgs = new ConditionalAttributesEventArgs(seriesIndex, pointIndex);
			ProcessConditions(data, eventArgs);
			((Chart)Ambient).OnConditionalAttributes(eventArgs);
			if (seriesIndex != eventArgs.Series || pointIndex != eventArgs.Point)
			{
				if (pointIndex != eventArgs.Point)
					eventArgs.Point = data.GetPointIndex(eventArgs.Point);
				eventArgs.Attributes = -1;
				ProcessConditions(data, eventArgs);
			}
			int conditionIndex = eventArgs.Attributes;
			if (conditionIndex < 0 || conditionIndex >= Count)
				return null;
			return this[conditionIndex];
		}

		private void RepaintLegend()
		{
			Repaint(Cfx.Internal.RepaintFlags.Invalidate | Cfx.Internal.RepaintFlags.RecalcLayout);
		}

		private void Repaint()
		{
			if (Ambient != null)
				((Cfx.Internal.IDisplayAmbient)Ambient).Repaint();
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			return "Conditional Attributes";
		}

		[Browsable(false)]
		[DefaultValue(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowInLegend
		{
			get
			{
				return m_showInLegend;
			}
			set
			{
				m_showInLegend = Properties.Set<bool>(value, PropertyIndex.ShowInLegend);
				RepaintLegend();
			}
		}

		#region Public methods
		//========================
		public void Recalculate()
		{
			// Skipped when inactive, when there is no ambient, or when it has no scale data yet.
			// The legend is relaid out only when the rules are shown in it.
			if (!Active || Ambient == null || Ambient.ScaleInfo.m_data == null)
				return;
			if (m_showInLegend)
			{
				RepaintLegend();
			}
			Repaint(Cfx.Internal.RepaintFlags.Invalidate | Cfx.Internal.RepaintFlags.RecalcConditions);
		}

		public void SuspendUpdate()
		{
			m_suspendUpdate++;
		}

		public void ResumeUpdate()
		{
			// Clamping at zero means surplus ResumeUpdate calls cannot leave the counter negative,
			// so an unmatched resume cannot cancel a later SuspendUpdate.
			m_suspendUpdate = Math.Max(0, m_suspendUpdate - 1);
		}

		//========================
		#endregion

		#region Overrides
		//==================
		protected override void ClearItems()
		{
			base.ClearItems();
			Repaint(Cfx.Internal.RepaintFlags.AttributesChanged);
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			Repaint(Cfx.Internal.RepaintFlags.AttributesChanged);
			if (Count > 0)
				Recalculate();
		}

		protected override void InsertItem(int index, ConditionalAttributes item)
		{
			base.InsertItem(index, item);
			// Flags the attribute change first, then recalculates. Recalculate is a no-op while
			// updates are suspended.
			Repaint(Cfx.Internal.RepaintFlags.AttributesChanged);
			Recalculate();
		}
		//==================
		#endregion
	}
	//=======================================
	#endregion
}
#pragma warning restore 1591
