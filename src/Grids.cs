using System.Drawing;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms;
using SysaVo.WinForms.Internal;
using System.IO;
using System.ComponentModel;

#pragma warning disable 1591

namespace DravoTec.WinForms
{
	// Class encapsulating appearance of axis grid as well as minor ticks and interlaced strips.
	[TypeConverter(typeof(global::System.ComponentModel.ExpandableObjectConverter))]
	public sealed class Grids : IPropertyManagerContainer, IRequiresAmbient, IPersistable
	{
		private static readonly string[] amn;

		private IAmbient amp;
		private GridLine amq;
		private GridLine amr;
		private Color ams;
		private bool amt;
		private bool h;

		static Grids()
		{
			amn = new string[] { "Major", "Minor", "Interlaced", "InterlacedColor" };
		}

		#region Serialization:

		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter state, int version, int containerIndex, bool isDefault, out bool allResolved, out bool hasSetProperty)
			=> ResolveNestedProperties(state, version, containerIndex, isDefault, out allResolved, out hasSetProperty);

		private void ResolveNestedProperties(BinaryWriter state, int version, int containerIndex, bool isDefault, out bool allResolved, out bool hasSetProperty)
		{
			amo.SaveState(state, version, containerIndex);
			allResolved = hasSetProperty = false;
			ResolveNestedProperties().ResolveNestedProperties(ref amo, state, version + 1, 0, isDefault, ref allResolved, ref hasSetProperty);
		}

		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader state, int version, int containerIndex, bool isDefault)
			=> RestorePropertyManagers(state, version, containerIndex, isDefault);

		private void RestorePropertyManagers(BinaryReader state, int version, int containerIndex, bool isDefault)
		{
			amo.RestoreFromState(state, version, containerIndex);
			ResolveNestedProperties().RestorePropertyManagers(ref amo, state, version + 1, 0, isDefault);
		}

		private PropertyManager.ContainerCollection ResolveNestedProperties()
		{
			const int NestedPropertyCount = 2;
			var containers = new PropertyManager.ContainerCollection(NestedPropertyCount);

			containers.Add(amq, GridPropertyIndex.MajorIndex);
			containers.Add(amr, GridPropertyIndex.MinorIndex);
			return containers;
		}

		void IPropertyManagerContainer.ResetDirty()
			=> ResetDirty();

		private void ResetDirty()
			=> ResolveNestedProperties().ResetDirty(ref amo);

		void IPropertyManagerContainer.MakeSetDirty()
			=> MakeSetDirty();

		private void MakeSetDirty()
			=> ResolveNestedProperties().MakeSetDirty(ref amo);

		void IPersistable.Save(IPersistWriter state)
			=> Save(state);

		private void Save(IPersistWriter state)
		{
			amo.Save(state);

			var fileContents = (FileContents)((IPersistBase)state).FileContents;

			if (amo.ShouldSerialize(state, GridPropertyIndex.MajorIndex))
				state.WriteObject("Major", amq, typeof(GridLine));

			if (amo.ShouldSerialize(state, GridPropertyIndex.MinorIndex))
				state.WriteObject("Minor", amr, typeof(GridLine));

			if (amo.ShouldSerialize(state, GridPropertyIndex.InterlacedIndex))
				state.Write("Interlaced", amt);

			if ((fileContents & FileContents.ColorsAndStyles) == 0)
				return;

			if (amo.ShouldSerialize(state, GridPropertyIndex.InterlacedColorIndex))
				state.Write("InterlacedColor", ams);
		}

		void IPersistable.Load(IPersistReader state)
			=> Load(state);

		private void Load(IPersistReader state)
		{
			bool found;
			GridLine tmpmajor;
			GridLine tmpMinor;

			amo.Load(state);

			var styleApplied = ((int)((IPersistBase)state).Style & 1) == 0;
			var fileContents = (FileContents)((IPersistBase)state).FileContents;

			found = false;
			if (amo.ShouldSerialize(state, GridPropertyIndex.MajorIndex))
			{
				tmpmajor = (GridLine) state.ReadObject("Major",
					amq, typeof(GridLine), out found);
				if (found)
					amq = amo.Set<GridLine>(tmpmajor, GridPropertyIndex.MajorIndex);
			}

			if (styleApplied && !found)
				amq = amo.Reset<GridLine>(GridPropertyIndex.MajorIndex, null);

			found = false;
			if (amo.ShouldSerialize(state, GridPropertyIndex.MinorIndex))
			{
				tmpMinor = (GridLine) state.ReadObject("Minor",
					amr, typeof(GridLine), out found);
				if (found)
					amr = amo.Set<GridLine>(tmpMinor, GridPropertyIndex.MinorIndex);
			}

			if (styleApplied && !found)
				amr = amo.Reset<GridLine>(GridPropertyIndex.MinorIndex, null);

			found = false;
			if (amo.ShouldSerialize(state, GridPropertyIndex.InterlacedIndex))
			{
				bool tmpInterlaced = false;

				found = state.Read("Interlaced", ref tmpInterlaced);

				if (found)
					amt = amo.Set(tmpInterlaced, GridPropertyIndex.InterlacedIndex);
			}

			if (styleApplied && !found)
				ResetInterlaced();

			if ((fileContents & FileContents.ColorsAndStyles) != 0)
			{
				found = false;
				if (amo.ShouldSerialize(state, GridPropertyIndex.InterlacedColorIndex))
				{
					Color tmpInterlacedColor = default(Color);

					found = state.Read("InterlacedColor", ref tmpInterlacedColor);

					if (found)
						ams = amo.Set(tmpInterlacedColor, GridPropertyIndex.InterlacedColorIndex);
				}

				if (styleApplied && !found)
					ResetInterlacedColor();
			}

			CheckCreateGrids();
		}

		#endregion

		#region Reset/ShouldSerialize methods:

		private bool ShouldSerializeInterlaced()
		{
			return amo.IsSet(GridPropertyIndex.InterlacedIndex);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetInterlaced()
		{
			amt = amo.Reset(GridPropertyIndex.InterlacedIndex, DefaultInterlaced);
		}

		internal bool ShouldSerializeInterlacedColor()
		{
			return amo.IsSet(GridPropertyIndex.InterlacedColorIndex);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetInterlacedColor()
		{
			ams = amo.Reset(GridPropertyIndex.InterlacedColorIndex, Color.Empty);
		}

		#endregion


		/// <summary>
		/// Initializes a new instance of the Grids class with default settings.
		/// </summary>
		public Grids() : this(null) { }

		private PropertyManager amo = new PropertyManager(amn, new int[0]);

		internal Grids(IAmbient ch)
		{
			amq = amo.Set(new GridLine(ch), GridPropertyIndex.MajorIndex);
			amq.Major = true;
			amq.ResetStyle();
			amq.ResetVisible();

			amp = ch;
		}

		void IRequiresAmbient.SetAmbient(IAmbient ch)
		{
			amp = ch;
			AmbientUtils.SetAmbient(amq, amp);
			AmbientUtils.SetAmbient(amr, amp);
		}

		/// <summary>
		/// Creates the major grid line if there isn't one and marks it as major.
		/// </summary>
		private void CheckCreateGrids()
		{
			if (amq is null)
			{
				amq = new GridLine();
			}

			amq.Major = true;
		}

		/// <summary>
		/// Repaint the axis.
		/// </summary>
		private void Repaint(RepaintFlags repaintFlags)
		{
			if (amp != null)
				amp.Repaint(repaintFlags);
		}

		#region Overrides

		public override string ToString()
		{
			return "Gridlines and Tickmarks";
		}

		#endregion

		#region Public API for Grids and Tickmarks

		/// <summary>
		/// Gets object which describes appearance of axis grid lines.
		/// </summary>
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("Grids.Major")]
		public GridLine Major
		{
			get
			{
				return amq;
			}
		}

		/// <summary>
		/// Gets object which describes appearance of minor ticks.
		/// </summary>
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("Grids.Minor")]
		public GridLine Minor
		{
			get
			{
				if (amr is null)
					amr = amo.Set(new GridLine(amp), GridPropertyIndex.MinorIndex);

				return amr;
			}
		}

		/// <summary>
		/// Determines if axis shows alternating background strips on the chart plotting area.
		/// </summary>
		[NotifyParentProperty(true)]
		[LocalizedDescription("Axis.Interlaced")]
		public bool Interlaced
		{
			get
			{
				return amt;
			}
			set
			{
				amt = amo.Set(value, GridPropertyIndex.InterlacedIndex);

				Repaint(RepaintFlags.Invalidate | RepaintFlags.CommandsAxis);
			}
		}

		/// <summary>
		/// When axis is interlaced this color value is used to display alternating strip.
		/// </summary>
		[NotifyParentProperty(true)]
		[LocalizedDescription("Axis.InterlacedColor")]
		public Color InterlacedColor
		{
			get
			{
				return amo.Get(ams, GridPropertyIndex.InterlacedColorIndex, new PropertyManager.GetValueDelegate<Color>(GetDefaultInterlacedColor));
			}

			set
			{
				ams = amo.Set(value, GridPropertyIndex.InterlacedColorIndex);

				Repaint(RepaintFlags.Invalidate);
			}
		}

		internal bool DefaultInterlaced
		{
			get { return h; }
			set { h = value; }
		}

		private Color GetDefaultInterlacedColor()
		{
			return
				((IDisplayAmbient)amp).GetElementColor(
					ElementColor.AxesAlternate);
		}

		#endregion

		#region GridPropertyIndex
		private static class GridPropertyIndex
		{
			public const int MajorIndex = 0;
			public const int MinorIndex = 1;
			public const int InterlacedIndex = 2;
			public const int InterlacedColorIndex = 3;
		}
		#endregion
	}
}
