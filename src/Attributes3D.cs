/*
 * Holds the settings of a chart's 3D view: on/off, rotation, two view angles, perspective, depth,
 * cluster, box edge thickness and shadow style. It also turns the two angles into rotations of 3D
 * points. Each public setter stores its value through a PropertyManager, which records which
 * properties were explicitly set. The setter may then switch Rotated and/or Enabled on, and asks
 * the owning IAmbient to repaint with flags for what changed. Angles are kept as indices into
 * shared sine and cosine tables in 5-degree steps, and each angle change recomputes a cached
 * combined angle. Persistence writes and reads named values, or the manager's binary state, and
 * loading assigns fields directly instead of going through the setters.
 */
using System;
using System.ComponentModel;
using System.IO;

using SysaVo.WinForms.Internal;

using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	/// <summary>
	/// Determines properties and appearance of a 3D chart.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class Attributes3D : IPropertyManagerContainer, IPersistable, IRequiresAmbient
	{
		/// <summary>
		/// Slot numbers into the PropertyManager; each must equal the position of the same name in
		/// PropertyNames, because the manager is built from that array.
		/// </summary>
		private static class PropertyIndices
		{
			public const int Enabled = 0, Rotated = 1, AngleX = 2, AngleY = 3, Perspective = 4, Depth = 5,
				Cluster = 6, BoxThickness = 7, Shadow = 8;
		}

		/// <summary>
		/// Degrees per stored angle step: angleX and angleY hold degrees divided by 5, so 30
		/// degrees is stored as 6 and read back as 6 * 5.
		/// </summary>
		private const int AngleScaleRelation = 5;
		private const int DefaultAngle = 30;

		/// <summary>
		/// Order must match PropertyIndices, for example "Depth" at index 5.
		/// </summary>
		private static readonly string[] PropertyNames = new string[] { 
			"Enabled", "Rotated", "AngleX", "AngleY", "Perspective",
			"Depth", "Cluster", "BoxThickness", "Shadow"
		};

		/// <summary>
		/// Tracks, per property slot, whether a value was explicitly set, which drives
		/// ShouldSerialize and the Reset methods.
		/// </summary>
		PropertyManager manager = new PropertyManager(PropertyNames, new int[0]);

		/// <summary>
		/// Owner notified of changes; null after Clone until SetAmbient is called, in which case
		/// repaint does nothing.
		/// </summary>
		IAmbient ambient;
		bool rotated, enabled;
		int angleY, angleX, perspective;
		Shadow shadow;
		int boxThickness;

		private bool cluster;
		/// <summary>
		/// Backing field of Depth.
		/// </summary>
		private int breakY;

		/// <summary>
		/// Shared by every instance and filled once, on the first construction; index i holds the
		/// value for i * 5 degrees.
		/// </summary>
		private static double[] sineTable;
		private static double[] cosineTable;

		internal Attributes3D(IAmbient ambient)
		{
			this.ambient = ambient;
			// Both angles start at 30 / 5 = 6, the index for 30 degrees, matching the DefaultValue
			// attributes of AngleX and AngleY.
			angleX = angleY = DefaultAngle / AngleScaleRelation;
			shadow = Shadow.Fixed;
			// Matches the DefaultValue(100) of Depth and the value ResetDepth restores.
			breakY = 100;
			if (sineTable == null)
			{
				// 360 / 5 + 1 = 73 entries, indices 0 to 72, so both 0 and 360 degrees have an
				// entry.
				sineTable = new double[360 / AngleScaleRelation + 1];
				cosineTable = new double[360 / AngleScaleRelation + 1];
				for (int i = 0; i <= 360 / AngleScaleRelation; ++i)
				{
					sineTable[i] = Math.Sin(GeometryMath.DegreesToRadians(i * AngleScaleRelation));
					cosineTable[i] = Math.Cos(GeometryMath.DegreesToRadians(i * AngleScaleRelation));
				}
			}
			// Needs the tables filled above, since it reads them at the current angle indices.
			countAngleAdjustByAngleY();
		}

		void IRequiresAmbient.SetAmbient(IAmbient ambient)
		{
			this.ambient = ambient;
		}

		private void repaint(RepaintFlags f)
		{
			if (ambient != null)
				ambient.Repaint(f);
		}

		/// <summary>
		/// Goes through the Enabled setter, so Enabled is marked as set and a full repaint is
		/// requested as a side effect.
		/// </summary>
		private void forceEnableBasedOnCombinesAngles()
		{
			if (!Enabled)
				Enabled = true;
		}

		/// <summary>
		/// Goes through the Rotated setter, which in turn forces Enabled, so changing an angle or
		/// Perspective switches on both Rotated and Enabled.
		/// </summary>
		private void forceRotatedBasedOnCombinesAngles()
		{
			if (!Rotated)
				Rotated = true;
		}

		/// <summary>
		/// Load assigns angleX and angleY directly, so the cached combined angle has to be
		/// refreshed once all values are read.
		/// </summary>
		private void restoreFromStream(IPersistReader reader)
		{
			countAngleAdjustByAngleY();
		}

		#region Angle Conversion

		private double combinedAngle;

		/// <summary>
		/// Cached result of countAngleAdjustByAngleY; it is only current if every write to angleX
		/// or angleY is followed by that call.
		/// </summary>
		internal double CombinedAngle
		{
			get
			{
				return combinedAngle;
			}
		}

		/// <summary>
		/// Computes atan2(tan X, cos Y) in degrees plus 90, with the tangent taken as sine over
		/// cosine from the tables. With both angles at 30: tan 30 ≈ 0.577 and cos 30 ≈ 0.866, so
		/// atan2 gives about 33.69, and the result is about 123.69.
		/// </summary>
		private void countAngleAdjustByAngleY()
		{
			combinedAngle = (GeometryMath.RadiansToDegrees(Math.Atan2(sineTable[angleX] / cosineTable[angleX], cosineTable[angleY])) + 90.0);
		}

		/// <summary>
		/// Rotates the point in place about the Y axis first and then about the X axis. Each step
		/// is skipped when its angle index is 0, and each result is truncated toward zero by the
		/// int cast.
		/// </summary>
		internal void RotatePoint(ref Point3D p)
		{
			int x = p.x;
			int y = p.y;
			int z = p.z;
			if (angleY != 0)
			{
				p.z = (int)(z * cosineTable[angleY] - x * sineTable[angleY]);
				p.x = (int)(x * cosineTable[angleY] + z * sineTable[angleY]);
				// The X rotation below must use the z already rotated about Y; without refreshing
				// the locals it would use the original z.
				x = p.x;
				z = p.z;
			}
			// Example with both angles at 30 and p = (100, 0, 0): the Y step gives z = -50 and x =
			// 86.6, stored as 86. This step then gives y = -50 * 0.5 = -25 and z = -50 * 0.866 =
			// -43.3, stored as -43.
			if (angleX != 0)
			{
				p.y = (int)(y * cosineTable[angleX] + z * sineTable[angleX]);
				p.z = (int)(z * cosineTable[angleX] - y * sineTable[angleX]);
			}
		}

		#endregion

		/// <summary>
		/// Shallow copy of every field, the manager reference included. The ambient is cleared so
		/// that setters on the copy do not repaint the original's owner.
		/// </summary>
		internal Attributes3D Clone()
		{
			Attributes3D clone = (Attributes3D)MemberwiseClone();
			clone.ambient = null;
			return clone;
		}

		#region ToString Override

		/// <summary>
		/// Converts this object to a string.
		/// </summary>
		/// <returns>A string representation of the object.</returns>
		public override string ToString()
		{
			// Fixed label, shown as the collapsed text of the expandable property in a property
			// grid.
			return "3D Attributes";
		}

		#endregion

		#region Custom Properties

		/// <summary>
		/// Turns 3D mode on and off.
		/// </summary>
		/// <remarks>
		/// <para>Set <b>true</b> to turn 3D mode on, <b>false</b> to turn it off.</para>
		/// </remarks>
		[LocalizedDescription("Attributes3D.Enabled")]
		[DefaultValue(false)]
		[NotifyParentProperty(true)]
		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				// manager.Set returns the value that is stored into the field and also marks the
				// slot as set.
				enabled = manager.Set(value, PropertyIndices.Enabled);
				repaint(RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin | RepaintFlags.BottomMargin | RepaintFlags.Invalidate
					| RepaintFlags.Update3D | RepaintFlags.LegendBox | RepaintFlags.Commands3D | RepaintFlags.ApplyToAll);
			}
		}

		/// <summary>
		/// Specifies the thickness of the edges of the 3D plot area.
		/// </summary>
		/// <remarks>
		/// <para>This property is used to change the thickness of the border of the 3-dimensional plot area.
		/// The default is 0.</para>
		/// </remarks>
		[LocalizedDescription("Attributes3D.BoxThickness")]
		[DefaultValue(0)]
		[NotifyParentProperty(true)]
		public int BoxThickness
		{
			get
			{
				return boxThickness;
			}
			set
			{
				boxThickness = manager.Set(value, PropertyIndices.BoxThickness);
				// Any box thickness, including 0, turns 3D mode on.
				forceEnableBasedOnCombinesAngles();
				repaint(RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin | RepaintFlags.BottomMargin | RepaintFlags.Invalidate);
			}
		}

		/// <summary>
		/// Gets or sets the depth of a 3D chart.
		/// </summary>  
		/// <remarks>
		/// <para>If this is not set, it will return 100.</para>
		/// </remarks>
		[LocalizedDescription("Attributes3D.Depth")]
		[DefaultValue(100)]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		public int Depth
		{
			get { return breakY; }
			set
			{
				breakY = manager.Set(value, PropertyIndices.Depth);
				forceEnableBasedOnCombinesAngles();
				repaint(RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin | RepaintFlags.BottomMargin | RepaintFlags.Invalidate);
			}
		}

		/// <summary>
		/// Displays the chart with a 3D cluster around the plot area.
		/// </summary>
		[LocalizedDescription("Attributes3D.Cluster")]
		[DefaultValue(false)]
		public bool Cluster
		{
			get { return cluster; }
			set
			{
				cluster = manager.Set(value, PropertyIndices.Cluster);
				// Only turning Cluster on forces 3D mode; turning it off leaves Enabled as it is.
				if (cluster)
					forceEnableBasedOnCombinesAngles();
				repaint(RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin | RepaintFlags.BottomMargin | RepaintFlags.Invalidate
					| RepaintFlags.Update3D | RepaintFlags.CommandsOther);
			}
		}

		/// <summary>
		/// Specifies the shadows style.
		/// </summary>
		/// <remarks>
		/// <para>Shadows can be pre-defined or variable, depending on the view angle.</para>
		/// </remarks>
		[LocalizedDescription("Attributes3D.Shadows")]
		[NotifyParentProperty(true)]
		[DefaultValue((Shadow)Shadow.Fixed)]
		public Shadow Shadow
		{
			get
			{
				return shadow;
			}
			set
			{
				shadow = manager.Set(value, PropertyIndices.Shadow);
				forceEnableBasedOnCombinesAngles();
				repaint(RepaintFlags.Invalidate);
			}
		}

		/// <summary>
		/// Displays the chart with a 3D rotated plot area.
		/// </summary>
		[LocalizedDescription("Attributes3D.Rotated")]
		[NotifyParentProperty(true)]
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		public bool Rotated
		{
			get { return rotated; }
			set
			{
				rotated = manager.Set(value, PropertyIndices.Rotated);
				forceEnableBasedOnCombinesAngles();
				repaint(RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin | RepaintFlags.BottomMargin | RepaintFlags.Invalidate
					| RepaintFlags.Commands3D);
			}
		}

		/// <summary>
		/// Gets or sets the rotation angle of a 3D chart.
		/// </summary>
		/// <remarks>
		/// <para>Values between 90 and 270 degrees are limited to the nearest of these two angles.</para>
		/// </remarks>
		[LocalizedDescription("Attributes3D.AngleX")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(DefaultAngle)]
		[NotifyParentProperty(true)]
		public int AngleX
		{
			// Returns the stored index times 5, so a value set to 37 is stored as 7 and reads back
			// as 35.
			get { return angleX * AngleScaleRelation; }
			set
			{
				GeometryMath.NormalizeAngle(ref value);
				// Values above 180 are raised to at least 270 and the rest lowered to at most 90,
				// then divided by 5. For example, 120 becomes 90 (index 18), 200 becomes 270
				// (index 54), and 350 stays 350 (index 70). The table lookups need the result
				// within 0 to 72.
				angleX = manager.Set((value > 180 ? Math.Max(270, value) :
					Math.Min(90, value)) / AngleScaleRelation, PropertyIndices.AngleX);
				// Must follow the assignment so CombinedAngle and RotatePoint agree with the new
				// angle.
				countAngleAdjustByAngleY();
				forceRotatedBasedOnCombinesAngles();
				repaint(RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin | RepaintFlags.BottomMargin | RepaintFlags.Invalidate);
			}
		}

		/// <summary>
		/// Gets or sets the rotation angle of a 3D chart.
		/// </summary>
		/// <remarks>
		/// <para>If this is not set, it will return 30.</para>
		/// </remarks>
		[DefaultValue(DefaultAngle)]
		[LocalizedDescription("Attributes3D.AngleY")]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		public int AngleY
		{
			get
			{
				return angleY * AngleScaleRelation;
			}
			set
			{
				GeometryMath.NormalizeAngle(ref value);
				// Unlike AngleX there is no clamping; the normalized angle is only divided down to
				// a 5-degree index.
				angleY = manager.Set(value / AngleScaleRelation, PropertyIndices.AngleY);
				countAngleAdjustByAngleY();
				forceRotatedBasedOnCombinesAngles();
				repaint(RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin | RepaintFlags.BottomMargin | RepaintFlags.Invalidate);
			}
		}

		#endregion

		#region RenderStrategy 3D

		/// <summary>
		/// Gets or sets a value that determines the perspective effect in a 3D chart.
		/// </summary>
		/// <remarks>
		/// <para>If this is not set, it will return 0.</para>
		/// </remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public int Perspective
		{
			get
			{
				return perspective;
			}
			set
			{
				perspective = manager.Set(value, PropertyIndices.Perspective);
				forceRotatedBasedOnCombinesAngles();
				repaint(
					RepaintFlags.SizeChanged |
					RepaintFlags.Invalidate
					);
			}
		}

		#endregion

		#region Legacy

		/// <summary>
		/// Resets EnabledProperty to the default value of 'false'.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetEnabled()
		{
			// Reset methods assign the default through the manager without repainting or forcing
			// other properties.
			enabled = manager.Reset(PropertyIndices.Enabled, (bool)false);
		}

		/// <summary>
		/// Found by name through the component-model ShouldSerialize/Reset convention, so it can
		/// stay private.
		/// </summary>
		private bool ShouldSerializeEnabled()
		{
			return manager.IsSet(PropertyIndices.Enabled);
		}

		/// <summary>
		/// Resets RotatedProperty to the default value of 'false'.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetRotated()
		{
			rotated = manager.Reset(PropertyIndices.Rotated, (bool)false);
		}

		private bool ShouldSerializeRotated()
		{
			return manager.IsSet(PropertyIndices.Rotated);
		}

		/// <summary>
		/// Resets AngleXProperty to its default value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetAngleX()
		{
			// The default is passed as an index (30 / 5 = 6), not as degrees, and the combined
			// angle is refreshed as in the setter.
			angleX = manager.Reset(PropertyIndices.AngleX, DefaultAngle / AngleScaleRelation);
			countAngleAdjustByAngleY();
		}

		private bool ShouldSerializeAngleX()
		{
			return manager.IsSet(PropertyIndices.AngleX);
		}

		/// <summary>
		/// Resets AngleYProperty to its default value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetAngleY()
		{
			angleY = manager.Reset(PropertyIndices.AngleY, DefaultAngle / AngleScaleRelation);
			countAngleAdjustByAngleY();
		}

		private bool ShouldSerializeAngleY()
		{
			return manager.IsSet(PropertyIndices.AngleY);
		}

		/// <summary>
		/// Resets PerspectiveProperty to default value of 0.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetPerspective()
		{
			perspective = manager.Reset(PropertyIndices.Perspective, 0);
		}

		private bool ShouldSerializePerspective()
		{
			return manager.IsSet(PropertyIndices.Perspective);
		}

		/// <summary>
		/// Resets DepthProperty to the default value of 100.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetDepth()
		{
			breakY = manager.Reset(PropertyIndices.Depth, 100);
		}

		private bool ShouldSerializeDepth()
		{
			return manager.IsSet(PropertyIndices.Depth);
		}

		/// <summary>
		/// Resets ClusterProperty to the default value of 'false'.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetCluster()
		{
			cluster = manager.Reset(PropertyIndices.Cluster, (bool)false);
		}

		private bool ShouldSerializeCluster()
		{
			return manager.IsSet(PropertyIndices.Cluster);
		}

		/// <summary>
		/// Resets BoxThicknessProperty to the default value of 0.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetBoxThickness()
		{
			boxThickness = manager.Reset(PropertyIndices.BoxThickness, 0);
		}

		private bool ShouldSerializeBoxThickness()
		{
			return manager.IsSet(PropertyIndices.BoxThickness);
		}

		/// <summary>
		/// Resets ShadowProperty to the default value of 'Fixed' (ChartShadow.Fixed).
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetShadow()
		{
			// Same default as the constructor sets, so a reset object matches a new one.
			shadow = manager.Reset(PropertyIndices.Shadow, DravoTec.WinForms.Shadow.Fixed);
		}

		private bool ShouldSerializeShadow()
		{
			return manager.IsSet(PropertyIndices.Shadow);
		}

		#endregion

		#region IPropertyManagerContainer Members

		/// <summary>
		/// Writes the manager's state to the binary stream and reports whether any slot is set or
		/// dirty; the field values themselves are not written here.
		/// </summary>
		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter writer, int tag, int idx, bool force, out bool anyset, out bool dirty)
		{
			manager.SaveState(writer, tag, idx);
			anyset = manager.IsAnySet;
			dirty = manager.IsAnyDirty;
		}
		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader reader, int tag, int idx, bool force)
		{
			manager.RestoreFromState(reader, tag, idx);
		}
		void IPropertyManagerContainer.ResetDirty()
		{
			manager.ResetDirty();
		}
		void IPropertyManagerContainer.MakeSetDirty()
		{
			manager.MakeSetDirty();
		}

		#endregion

		#region IPersistable Members

		/// <summary>
		/// Each value is written only if the manager says its slot should be serialized for this
		/// writer. AngleX and AngleY are written as stored indices, not degrees.
		/// </summary>
		void IPersistable.Save(IPersistWriter writer)
		{
			manager.Save(writer);
			if (manager.ShouldSerialize(writer, PropertyIndices.Enabled))
				writer.Write("Enabled", enabled);
			if (manager.ShouldSerialize(writer, PropertyIndices.Rotated))
				writer.Write("Rotated", rotated);
			if (manager.ShouldSerialize(writer, PropertyIndices.AngleX))
				writer.Write("AngleX", angleX);
			if (manager.ShouldSerialize(writer, PropertyIndices.AngleY))
				writer.Write("AngleY", angleY);
			if (manager.ShouldSerialize(writer, PropertyIndices.Perspective))
				writer.Write("Perspective", perspective);
			if (manager.ShouldSerialize(writer, PropertyIndices.Depth))
				writer.Write("Depth", breakY);
			if (manager.ShouldSerialize(writer, PropertyIndices.Cluster))
				writer.Write("Cluster", cluster);
			if (manager.ShouldSerialize(writer, PropertyIndices.BoxThickness))
				writer.Write("BoxThickness", boxThickness);
			if (manager.ShouldSerialize(writer, PropertyIndices.Shadow))
				writer.WriteEnum("Shadow", (ulong)shadow, typeof(Shadow));
		}

		/// <summary>
		/// Reads each value into a local and stores it through manager.Set only when found. The
		/// setters, with their clamping, forcing and repaints, are bypassed, and the angle indices
		/// are taken as written by Save.
		/// </summary>
		void IPersistable.Load(IPersistReader reader)
		{
			bool enabledValue = false, rotatedValue = false, clusterValue = false, found;
			int angX = 0, angY = 0, perspectiveValue = 0, depth = 0, boxThic = 0;

			manager.Load(reader);
			// Without the Defaults style flag, any property that is skipped or absent from the
			// stream is reset to its default rather than kept.
			bool resetMissing = ((reader.Style & PersistStyle.Defaults) == 0);

			// Cleared before each property so a value found for the previous one does not stop the
			// reset of this one.
			found = false;
			if (manager.ShouldSerialize(reader, PropertyIndices.Enabled))
			{
				found = reader.Read("Enabled", ref enabledValue);
				if (found)
					enabled = manager.Set(enabledValue, PropertyIndices.Enabled);
			}
			if (resetMissing && !found) { ResetEnabled(); }

			found = false;
			if (manager.ShouldSerialize(reader, PropertyIndices.Rotated))
			{
				found = reader.Read("Rotated", ref rotatedValue);
				if (found)
					rotated = manager.Set(rotatedValue, PropertyIndices.Rotated);
			}
			if (resetMissing && !found) { ResetRotated(); }

			found = false;
			if (manager.ShouldSerialize(reader, PropertyIndices.AngleX))
			{
				found = reader.Read("AngleX", ref angX);
				if (found)
					angleX = manager.Set(angX, PropertyIndices.AngleX);
			}
			if (resetMissing && !found) { ResetAngleX(); }

			found = false;
			if (manager.ShouldSerialize(reader, PropertyIndices.AngleY))
			{
				found = reader.Read("AngleY", ref angY);
				if (found)
					angleY = manager.Set(angY, PropertyIndices.AngleY);
			}
			if (resetMissing && !found) { ResetAngleY(); }

			found = false;
			if (manager.ShouldSerialize(reader, PropertyIndices.Perspective))
			{
				found = reader.Read("Perspective", ref perspectiveValue);
				if (found)
					perspective = manager.Set(perspectiveValue, PropertyIndices.Perspective);
			}
			if (resetMissing && !found) { ResetPerspective(); }

			found = false;
			if (manager.ShouldSerialize(reader, PropertyIndices.Depth))
			{
				found = reader.Read("Depth", ref depth);
				if (found)
					breakY = manager.Set(depth, PropertyIndices.Depth);
			}
			if (resetMissing && !found) { ResetDepth(); }

			found = false;
			if (manager.ShouldSerialize(reader, PropertyIndices.Cluster))
			{
				found = reader.Read("Cluster", ref clusterValue);
				if (found)
					cluster = manager.Set(clusterValue, PropertyIndices.Cluster);
			}
			if (resetMissing && !found) { ResetCluster(); }

			found = false;
			if (manager.ShouldSerialize(reader, PropertyIndices.BoxThickness))
			{
				found = reader.Read("BoxThickness", ref boxThic);
				if (found)
					boxThickness = manager.Set(boxThic, PropertyIndices.BoxThickness);
			}
			if (resetMissing && !found) { ResetBoxThickness(); }

			found = false;
			if (manager.ShouldSerialize(reader, PropertyIndices.Shadow))
			{
				// The enum is read through its integer value and cast back to Shadow.
				Shadow shadowValue = (Shadow)(int)reader.ReadEnum("Shadow", typeof(Shadow), out found);
				if (found)
					shadow = manager.Set(shadowValue, PropertyIndices.Shadow);
			}
			if (resetMissing && !found) { ResetShadow(); }

			// Must come last, after both angle indices have been loaded or reset.
			restoreFromStream(reader);
		}

		#endregion
	}
}
