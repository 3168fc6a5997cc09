/*
 * Stores an axis's grid settings: a major grid line, a minor grid line created on first access, an
 * interlaced flag and the interlaced strip color. A PropertyManager records which of these four
 * have been explicitly set, using the GridPropertyIndex positions. Save and Load persist each
 * property only when the manager reports it should be serialized, and they handle the color only
 * when the file contents include colors and styles. The major and minor lines are grouped into a
 * container collection so that binary state save and restore, dirty reset and dirty marking also
 * reach them. Setters record the new value with the manager and ask the ambient, if any, to
 * repaint.
 */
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
		private static readonly string[] propertyNames;

		private IAmbient ambient;
		private GridLine major;
		private GridLine minor;
		private Color interlacedColor;
		private bool interlaced;
		private bool defaultInterlaced;

		static Grids()
		{
			// The order of these names matches GridPropertyIndex, so "Major" is 0 and
			// "InterlacedColor" is 3. The static constructor fills this array before any instance
			// initializer builds a PropertyManager from it.
			propertyNames = new string[] { "Major", "Minor", "Interlaced", "InterlacedColor" };
		}

		#region Serialization:

		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter state, int version, int containerIndex, bool isDefault, out bool allResolved, out bool hasSetProperty)
			=> ResolveNestedProperties(state, version, containerIndex, isDefault, out allResolved, out hasSetProperty);

		private void ResolveNestedProperties(BinaryWriter state, int version, int containerIndex, bool isDefault, out bool allResolved, out bool hasSetProperty)
		{
			// This container's own state is written first, and then the nested grid lines are
			// written one version level deeper. RestorePropertyManagers reads them back in the
			// same order.
			propertyManager.SaveState(state, version, containerIndex);
			allResolved = hasSetProperty = false;
			ResolveNestedProperties().ResolveNestedProperties(ref propertyManager, state, version + 1, 0, isDefault, ref allResolved, ref hasSetProperty);
		}

		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader state, int version, int containerIndex, bool isDefault)
			=> RestorePropertyManagers(state, version, containerIndex, isDefault);

		private void RestorePropertyManagers(BinaryReader state, int version, int containerIndex, bool isDefault)
		{
			propertyManager.RestoreFromState(state, version, containerIndex);
			ResolveNestedProperties().RestorePropertyManagers(ref propertyManager, state, version + 1, 0, isDefault);
		}

		private PropertyManager.ContainerCollection ResolveNestedProperties()
		{
			const int NestedPropertyCount = 2;
			// The collection is sized for the two nested GridLine properties. Interlaced and
			// InterlacedColor are plain values and have no nested state.
			var containers = new PropertyManager.ContainerCollection(NestedPropertyCount);

			containers.Add(major, GridPropertyIndex.MajorIndex);
			containers.Add(minor, GridPropertyIndex.MinorIndex);
			return containers;
		}

		void IPropertyManagerContainer.ResetDirty()
			=> ResetDirty();

		private void ResetDirty()
			=> ResolveNestedProperties().ResetDirty(ref propertyManager);

		void IPropertyManagerContainer.MakeSetDirty()
			=> MakeSetDirty();

		private void MakeSetDirty()
			=> ResolveNestedProperties().MakeSetDirty(ref propertyManager);

		void IPersistable.Save(IPersistWriter state)
			=> Save(state);

		private void Save(IPersistWriter state)
		{
			propertyManager.Save(state);

			// This is read up front because the color is only written when the ColorsAndStyles
			// flag is present.
			var fileContents = (FileContents)((IPersistBase)state).FileContents;

			if (propertyManager.ShouldSerialize(state, GridPropertyIndex.MajorIndex))
				state.WriteObject("Major", major, typeof(GridLine));

			if (propertyManager.ShouldSerialize(state, GridPropertyIndex.MinorIndex))
				state.WriteObject("Minor", minor, typeof(GridLine));

			if (propertyManager.ShouldSerialize(state, GridPropertyIndex.InterlacedIndex))
				state.Write("Interlaced", interlaced);

			// The early return skips the color when styles are not part of the file. Load applies
			// the same gate, so both sides stay aligned.
			if ((fileContents & FileContents.ColorsAndStyles) == 0)
				return;

			if (propertyManager.ShouldSerialize(state, GridPropertyIndex.InterlacedColorIndex))
				state.Write("InterlacedColor", interlacedColor);
		}

		void IPersistable.Load(IPersistReader state)
			=> Load(state);

		private void Load(IPersistReader state)
		{
			bool found;
			GridLine tmpmajor;
			GridLine tmpMinor;

			propertyManager.Load(state);

			// When bit 0 of the reader's Style is clear, any property missing from the stream is
			// reset to its default instead of keeping its current value.
			var styleApplied = ((int)((IPersistBase)state).Style & 1) == 0;
			var fileContents = (FileContents)((IPersistBase)state).FileContents;

			// Found is cleared before each property so that one property's successful read cannot
			// suppress the reset of the next one.
			found = false;
			if (propertyManager.ShouldSerialize(state, GridPropertyIndex.MajorIndex))
			{
				tmpmajor = (GridLine) state.ReadObject("Major",
					major, typeof(GridLine), out found);
				if (found)
					major = propertyManager.Set<GridLine>(tmpmajor, GridPropertyIndex.MajorIndex);
			}

			// A reset with a null default can leave major empty. The CheckCreateGrids call at the
			// end of Load covers that case.
			if (styleApplied && !found)
				major = propertyManager.Reset<GridLine>(GridPropertyIndex.MajorIndex, null);

			found = false;
			if (propertyManager.ShouldSerialize(state, GridPropertyIndex.MinorIndex))
			{
				tmpMinor = (GridLine) state.ReadObject("Minor",
					minor, typeof(GridLine), out found);
				if (found)
					minor = propertyManager.Set<GridLine>(tmpMinor, GridPropertyIndex.MinorIndex);
			}

			if (styleApplied && !found)
				minor = propertyManager.Reset<GridLine>(GridPropertyIndex.MinorIndex, null);

			found = false;
			if (propertyManager.ShouldSerialize(state, GridPropertyIndex.InterlacedIndex))
			{
				bool tmpInterlaced = false;

				found = state.Read("Interlaced", ref tmpInterlaced);

				if (found)
					interlaced = propertyManager.Set(tmpInterlaced, GridPropertyIndex.InterlacedIndex);
			}

			if (styleApplied && !found)
				ResetInterlaced();

			if ((fileContents & FileContents.ColorsAndStyles) != 0)
			{
				found = false;
				if (propertyManager.ShouldSerialize(state, GridPropertyIndex.InterlacedColorIndex))
				{
					Color tmpInterlacedColor = default(Color);

					found = state.Read("InterlacedColor", ref tmpInterlacedColor);

					if (found)
						interlacedColor = propertyManager.Set(tmpInterlacedColor, GridPropertyIndex.InterlacedColorIndex);
				}

				if (styleApplied && !found)
					ResetInterlacedColor();
			}

			// This runs after every property is handled, so major is never null after a load and
			// always carries its Major flag, even when it was loaded or reset.
			CheckCreateGrids();
		}

		#endregion

		#region Reset/ShouldSerialize methods:

		private bool ShouldSerializeInterlaced()
		{
			return propertyManager.IsSet(GridPropertyIndex.InterlacedIndex);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetInterlaced()
		{
			// The reset target is DefaultInterlaced, which the owner can change through the
			// internal property, rather than a fixed false.
			interlaced = propertyManager.Reset(GridPropertyIndex.InterlacedIndex, DefaultInterlaced);
		}

		internal bool ShouldSerializeInterlacedColor()
		{
			return propertyManager.IsSet(GridPropertyIndex.InterlacedColorIndex);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetInterlacedColor()
		{
			// Color.Empty is stored here. The InterlacedColor getter supplies
			// GetDefaultInterlacedColor to the manager as the fallback.
			interlacedColor = propertyManager.Reset(GridPropertyIndex.InterlacedColorIndex, Color.Empty);
		}

		#endregion


		/// <summary>
		/// Initializes a new instance of the Grids class with default settings.
		/// </summary>
		public Grids() : this(null) { }

		/// <summary>
		/// This field initializer runs before any constructor body, so propertyManager already
		/// exists when the constructor below registers major.
		/// </summary>
		private PropertyManager propertyManager = new PropertyManager(propertyNames, new int[0]);

		/// <summary>
		/// The major line is created with the ambient, registered as set and flagged as major
		/// before its style and visibility are reset. The minor line is left unset until the Minor
		/// getter first runs.
		/// </summary>
		internal Grids(IAmbient ch)
		{
			major = propertyManager.Set(new GridLine(ch), GridPropertyIndex.MajorIndex);
			major.Major = true;
			major.ResetStyle();
			major.ResetVisible();

			ambient = ch;
		}

		void IRequiresAmbient.SetAmbient(IAmbient ch)
		{
			// The new ambient is stored and passed on to both nested lines. The minor line may
			// still be unset at this point if Minor was never read.
			ambient = ch;
			AmbientUtils.SetAmbient(major, ambient);
			AmbientUtils.SetAmbient(minor, ambient);
		}

		/// <summary>
		/// Creates the major grid line if there isn't one and marks it as major.
		/// </summary>
		private void CheckCreateGrids()
		{
			if (major is null)
			{
				major = new GridLine();
			}

			major.Major = true;
		}

		/// <summary>
		/// Repaint the axis.
		/// </summary>
		private void Repaint(RepaintFlags repaintFlags)
		{
			// Without an ambient, for example after the parameterless constructor, property
			// changes are stored but nothing is repainted.
			if (ambient != null)
				ambient.Repaint(repaintFlags);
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
				return major;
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
				// On first read, the minor line is created with the current ambient and marked as
				// set in the manager, so it then takes part in serialization.
				if (minor is null)
					minor = propertyManager.Set(new GridLine(ambient), GridPropertyIndex.MinorIndex);

				return minor;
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
				return interlaced;
			}
			set
			{
				// A change here also passes CommandsAxis, so the axis is processed again. An
				// InterlacedColor change only invalidates.
				interlaced = propertyManager.Set(value, GridPropertyIndex.InterlacedIndex);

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
				// The stored field is passed together with a delegate, so the manager can supply
				// the ambient's alternate axes color when no color has been set.
				return propertyManager.Get(interlacedColor, GridPropertyIndex.InterlacedColorIndex, new PropertyManager.GetValueDelegate<Color>(GetDefaultInterlacedColor));
			}

			set
			{
				interlacedColor = propertyManager.Set(value, GridPropertyIndex.InterlacedColorIndex);

				Repaint(RepaintFlags.Invalidate);
			}
		}

		internal bool DefaultInterlaced
		{
			get { return defaultInterlaced; }
			set { defaultInterlaced = value; }
		}

		private Color GetDefaultInterlacedColor()
		{
			// The default strip color comes from the ambient's AxesAlternate element color,
			// through its IDisplayAmbient interface.
			return
				((IDisplayAmbient)ambient).GetElementColor(
					ElementColor.AxesAlternate);
		}

		#endregion

		#region GridPropertyIndex
		/// <summary>
		/// These constants are positions in propertyNames and are used with every PropertyManager
		/// call in this class.
		/// </summary>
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
