/*
 * Holds three highlighting settings for an axis section: a point value, an enabled flag and a
 * condition. Each setter passes the new value through a PropertyManager, which keeps per-property
 * set and dirty state by index, and stores whatever the manager returns in a backing field. The
 * same state is persisted in two ways: as binary manager state through IPropertyManagerContainer,
 * and as named values through IPersistable. Save writes only the properties the manager says
 * should be serialized, and Load can reset the ones it does not find.
 */
namespace DravoTec.WinForms {
	using System.ComponentModel;
	using System.Drawing.Design;
	using SysaVo.WinForms;
	using SysaVo.WinForms.Data;
	using SysaVo.WinForms.Internal;

	/// <summary>Defines the highlighting attributes for axis sections.</summary>
	public sealed class AxisSectionHighlightAttributes : IPropertyManagerContainer,
		IPersistable {
		static AxisSectionHighlightAttributes() {
			// The positions of these names line up with the PropertyIndex constants (Point 0,
			// Enabled 1, Condition 2), so reordering one requires reordering the other.
			propertiesNames = new string[] {
				"Point", "Enabled", "Condition",
			};
		}

		/// <summary>Constructs a new instance of the <see cref="AxisSectionHighlightAttributes" /> class.</summary>
		public AxisSectionHighlightAttributes() {
			// These start values must agree with the DefaultValue attributes and the Reset
			// methods; conditionEnum is not assigned, so it starts at its type's default value.
			pointInt = -3;
			enabledBool = true;
		}

		/// <summary>Gets or sets the axis section highlighting condition.</summary>
		[DefaultValue(AxisSectionCondition.Inside)]
		public AxisSectionCondition Condition {
			get { return conditionEnum; }
			// The field takes the value returned by Set rather than the raw argument, so the
			// manager's result is what the getter sees.
			set { conditionEnum = properties.Set(value, PropertyIndex.ConditionIndex); }
		}

		/// <summary>Gets or sets the axis section highlighting point value.</summary>
		[DefaultValue(-3)]
		public int Point {
			get { return pointInt; }
			set { pointInt = properties.Set(value, PropertyIndex.PointIndex); }
		}

		/// <summary>Gets or sets a value indicating whether the axis section highlight point is drawn.</summary>
		[DefaultValue(true)]
		public bool Enabled {
			get { return enabledBool; }
			set { enabledBool = properties.Set(value, PropertyIndex.EnabledIndex); }
		}

		#region IPropertyManagerContainer

		/// <summary>
		/// Writes the manager's state and reports whether any property is set or dirty, which lets
		/// the caller decide whether this container matters.
		/// </summary>
		void IPropertyManagerContainer.ResolveNestedProperties(System.IO.BinaryWriter writer, int dataSetKey, int x, bool alwaysSave, out bool containerChanged, out bool containerDirty) {
			properties.SaveState(writer, dataSetKey, x);
			containerChanged = properties.IsAnySet;
			containerDirty = properties.IsAnyDirty;
		}

		void IPropertyManagerContainer.RestorePropertyManagers(System.IO.BinaryReader reader, int version, int dataSet, bool lazy) {
			properties.RestoreFromState(reader, version, dataSet);
		}

		void IPropertyManagerContainer.ResetDirty() {
			properties.ResetDirty();
		}

		void IPropertyManagerContainer.MakeSetDirty() {
			properties.MakeSetDirty();
		}

		#endregion


		#region IPersistable

		void IPersistable.Save(IPersistWriter writer) {
			properties.Save(writer);
			if (properties.ShouldSerialize(writer, PropertyIndex.PointIndex)) {
				writer.Write("Point", pointInt);
			}
			if (properties.ShouldSerialize(writer, PropertyIndex.EnabledIndex)) {
				writer.Write("Enabled", enabledBool);
			}
			if (properties.ShouldSerialize(writer, PropertyIndex.ConditionIndex)) {
				writer.WriteEnum("Condition", (ulong)(int)conditionEnum, typeof(AxisSectionCondition));
			}
		}

		void IPersistable.Load(IPersistReader reader) {
			bool read;
			properties.Load(reader);
			// Missing values are reset only when the lowest bit of the reader's Style is clear:
			// Style 0 resets absent properties to defaults, while Style 1 keeps their current
			// values.
			bool resetMissing = ((int)((IPersistBase)reader).Style & 1) == 0;

			// The flag is cleared before each property so that a successful read of an earlier
			// property does not stop a missing later one from being reset.
			read = false;
			if (properties.ShouldSerialize(reader, PropertyIndex.PointIndex)) {
				int i = 0;
				read = reader.Read("Point", ref i);
				if (read)
					pointInt = properties.Set(i, PropertyIndex.PointIndex);
			}
			if (resetMissing && !read)
				ResetPoint();

			read = false;
			if (properties.ShouldSerialize(reader, PropertyIndex.EnabledIndex)) {
				bool e = false;
				read = reader.Read("Enabled", ref e);
				if (read)
					enabledBool = properties.Set(e, PropertyIndex.EnabledIndex);
			}
			if (resetMissing && !read)
				ResetEnabled();

			read = false;
			if (properties.ShouldSerialize(reader, PropertyIndex.ConditionIndex)) {
				AxisSectionCondition c;
				// ReadEnum reports through read whether the name was present, and the value is
				// only applied when it was.
				c = (AxisSectionCondition)(int)reader.ReadEnum("Condition", typeof(AxisSectionCondition), out read);
				if (read)
					conditionEnum = properties.Set(c, PropertyIndex.ConditionIndex);
			}
			if (resetMissing && !read)
				ResetCondition();
		}

		#endregion


		/// <summary>
		/// Follows the designer's ShouldSerialize/Reset naming convention: the property is
		/// serialized only when the manager marks it as set.
		/// </summary>
		bool ShouldSerializePoint() {
			return properties.IsSet(PropertyIndex.PointIndex);
		}

		/// <include file='Docs/Properties.xml' path='docs/resets/item[@name="Point" and @preset="" and @class="AxisSectionHighlightAttributes"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetPoint() {
			// Reset receives the default and returns it, so -3 here must stay in step with the
			// constructor and the DefaultValue attribute.
			pointInt = properties.Reset(PropertyIndex.PointIndex, -3);
		}

		bool ShouldSerializeEnabled() {
			return properties.IsSet(PropertyIndex.EnabledIndex);
		}

		/// <include file='Docs/Properties.xml' path='docs/resets/item[@name="Enabled" and @preset="" and @class="AxisSectionHighlightAttributes"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetEnabled() {
			enabledBool = properties.Reset(PropertyIndex.EnabledIndex, true);
		}

		bool ShouldSerializeCondition() {
			return properties.IsSet(PropertyIndex.ConditionIndex);
		}

		/// <include file='Docs/Properties.xml' path='docs/resets/item[@name="Condition" and @preset="" and @class="AxisSectionHighlightAttributes"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetCondition() {
			conditionEnum = properties.Reset(PropertyIndex.ConditionIndex, AxisSectionCondition.Inside);
		}

		static readonly string[] propertiesNames;
		/// <summary>
		/// Each instance gets its own manager, and all instances share the static name list.
		/// </summary>
		PropertyManager properties = new PropertyManager(propertiesNames, new int[0]);
		private int pointInt;
		private bool enabledBool;
		private AxisSectionCondition conditionEnum;

		/// <summary>
		/// These indices are the keys used for every Set, Reset, IsSet and ShouldSerialize call.
		/// </summary>
		private static class PropertyIndex {
			public const int PointIndex = 0;
			public const int EnabledIndex = 1;
			public const int ConditionIndex = 2;
		}
	}
}
