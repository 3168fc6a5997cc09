using System;
using System.IO;
using System.Globalization;
using System.ComponentModel;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Data.Internal;

namespace DravoTec.WinForms
{
	/// <summary>
	/// Declares an X axis of a Chart.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed partial class AxisX : Axis, IVisualHitTestElement
	{
		//
		// Properties
		//

		#region Data Bindings

		/// <summary>
		/// Data bindings of the X axis.
		/// </summary>
		/// <remarks>
		/// This property contains Data Bindings for the X axis. Please refer
		/// to the <see cref="AxisBindings"/> class for details.
		/// </remarks>
		/// <seealso cref="AxisBindings"/>
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Content)]
		public AxisBindings Bindings
		{
			get
			{
				// Created lazily and registered with the property manager on first access, so
				// d_axisBindings stays null until then; SetAmbient, PMCC and Save can all see that
				// null.
				if (d_axisBindings == null)
					d_axisBindings = m_propertyManager.Set (new AxisBindings (Ambient), AxisIndexes.DefaultIndex);
				return d_axisBindings;
			}
		}

		internal void ResetBindings ()
		{
			d_axisBindings = m_propertyManager.Reset (
				AxisIndexes.DefaultIndex, (AxisBindings)null);
		}

		#endregion Data Bindings

		#region Scale

		/// <summary>
		/// Scale of the X axis.
		/// </summary>
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Content)]
		public AxisScale Scale
		{
			// Requires at least one scale to exist in Scales.
			get { return Scales[0]; }
			set { Scales[0] = value; }
		}
		#endregion Scale

		#region AxisX
		public AxisX () : this (false)
		{
		}

		internal AxisX (bool autoCreateScale): base (false, autoCreateScale)
		{
			// Major grid lines are always forced hidden on an X axis.
			Grids.Major.ForceHide = true;
		}
		#endregion AxisX

		#region SetAmbient

		protected override void SetAmbient (IAmbient ambient)
		{
			base.SetAmbient (ambient);
			// d_axisBindings may still be null if Bindings was never read.
			AmbientUtils.SetAmbient (d_axisBindings, ambient);
		}
		#endregion SetAmbient

		#region OffsetToAbsolute
		/// <summary>
		/// Maps an offset along the axis to a pixel, counted from the left edge or, when inverted,
		/// back from the right edge. For example, with m_minXPix 100, m_maxXPix 500 and m_xSign 1,
		/// offset 50 gives 150, or 450 when inverted.
		/// </summary>
		protected override int OffsetToAbsolute (ScaleInfoBase scaleInfo, int offset)
		{
			if (Inverted)
				return scaleInfo.m_maxXPix - scaleInfo.m_xSign * offset;
			else
				return scaleInfo.m_minXPix + scaleInfo.m_xSign * offset;
		}
		#endregion OffsetToAbsolute

		#region AbsoluteToOffset
		/// <summary>
		/// Inverse of OffsetToAbsolute when m_xSign is 1 or -1: with the numbers above, inverted
		/// pixel 450 gives (500 - 450) * 1 = 50.
		/// </summary>
		protected override int AbsoluteToOffset (ScaleInfoBase scaleInfo, int pixel)
		{
			if (Inverted)
				return (scaleInfo.m_maxXPix - pixel) * scaleInfo.m_xSign;
			else
				return (pixel - scaleInfo.m_minXPix) * scaleInfo.m_xSign;
		}
		#endregion AbsoluteToOffset
		
		#region GetSign
		/// <summary>
		/// Negated when inverted, matching the direction OffsetToAbsolute uses.
		/// </summary>
		protected internal override int GetSign (ScaleInfoBase scaleInfo)
		{ 
			if (!Inverted)
				return scaleInfo.m_xSign;
			else
				return - scaleInfo.m_xSign;
		}
		#endregion GetSign

		#region SetDataFieldInternal

		protected override void SetDataFieldInternal (DataField dataField, IDataAnalysisTransformer dataAnalysisTransformer)
		{
			// Only Label and Grouping have an effect; any other preference leaves the axis
			// unchanged.
			XAxisPreference xAxisPreference = dataField.GetChartExtendedSettings ().XAxisPreference;
			switch (xAxisPreference)
			{
				case XAxisPreference.Label:
					Bindings.SetLabelField (dataField);
					break;
				case XAxisPreference.Grouping:
					// Grouping sets the label field and also adds the field to the transformer's
					// grouping.
					Bindings.SetLabelField (dataField);
					dataAnalysisTransformer.Grouping.Add (dataField);
					break;
			}
		}
		#endregion SetDataFieldInternal

		#region GetCommandsInternal

		protected override int[] GetCommandsInternal ()
		{
			// Throws InvalidCastException if Ambient is not a Chart.
			Chart chart = (Chart)Ambient;
			// Command states are updated before the id list is returned, so the menu shows the
			// current position.
			Ambient.GetCommand (CommandId.MoveUpDown).Checked = Position == AxisPosition.Far;
			if (chart.DataSourceSettings.ShowDataAnalysisTransformerUI)
			{
				Ambient.GetCommand (CommandId.Grouping).Visible = chart.GroupingCommandVisible;
				Ambient.GetCommand (CommandId.GroupFiltering).Visible = chart.GroupFilterCommandVisible;
				// Title, Grouping and GroupFiltering are offered only when the data analysis
				// transformer UI is shown.
				return new int[] {(int)CommandId.MoveUpDown, (int)CommandId.Title, (int)CommandId.Grouping, (int)CommandId.GroupFiltering};
			}
			else
			{
				return new int[] {(int)CommandId.MoveUpDown};
			}
		}

		#endregion GetCommandsInternal

		#region ToString

		public override string ToString ()
		{
			// Index 0 and 1 have fixed names; higher indexes are shown one-based, so Index 2 gives
			// "X Axis #3".
			return Index == 0 ? "Main X Axis" :
				Index == 1 ? "Secondary X Axis" :
				String.Format (CultureInfo.InvariantCulture, "X Axis #{0}", Index + 1);
		}

		#endregion ToString

		#region ISerializable

		#region PropertyManagerContainers
		PropertyManager.ContainerCollection PMCC ()
		{
			// d_axisBindings can still be null here if Bindings was never read; it is added at
			// DefaultIndex regardless.
			PropertyManager.ContainerCollection containers = new PropertyManager.ContainerCollection (1);
			containers.Add (d_axisBindings, AxisIndexes.DefaultIndex);
			return containers;
		}
		#endregion PropertyContainers

		#region ResolveNestedProperties
		[CLSCompliant (false)]
		protected override void ResolveNestedProperties (BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// Own state is saved at (level, index), the base class one level deeper at slot 0, and
			// the bindings container at slot 1. RestorePropertyManagers must use the same levels
			// and slots in the same order, or state is restored into the wrong manager.
			m_propertyManager.SaveState (savedPropertyManagers, level, index);

			base.ResolveNestedProperties (savedPropertyManagers, level + 1, 0, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);

			PMCC ().ResolveNestedProperties (ref m_propertyManager, savedPropertyManagers, level + 1, 1, reverseOperations, ref isAnyPropertySet, ref isAnyPropertyDirty);
		}
		#endregion ResolveNestedProperties

		#region RestorePropertyManagers
		[CLSCompliant (false)]
		protected override void RestorePropertyManagers (BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			// Mirrors ResolveNestedProperties step for step: own manager, then base at level + 1
			// slot 0, then nested containers at level + 1 slot 1.
			m_propertyManager.RestoreFromState (savedPropertyManagers, level, index);

			base.RestorePropertyManagers (savedPropertyManagers, level + 1, 0, reverseOperations);

			PMCC ().RestorePropertyManagers (ref m_propertyManager, savedPropertyManagers, level + 1, 1, reverseOperations);
		}
		#endregion RestorePropertyManagers

		#region ResetDirty
		protected override void ResetDirty ()
		{
			base.ResetDirty ();

			PMCC ().ResetDirty (ref m_propertyManager);
		}
		#endregion ResetDirty

		#region MakeSetDirty
		protected override void MakeSetDirty ()
		{
			base.MakeSetDirty ();

			PMCC ().MakeSetDirty (ref m_propertyManager);
		}
		#endregion MakeSetDirty

		[CLSCompliant (false)]
		protected override void Save (IPersistWriter writer)
		{
			base.Save (writer);

			m_propertyManager.Save (writer);
			FileContents fileContents = (FileContents)writer.FileContents;

			// write bindings
			if ((fileContents & FileContents.DataBind) != 0 && m_propertyManager.ShouldSerialize (writer, AxisIndexes.DefaultIndex))
			{
				writer.WriteObject ("Bindings", d_axisBindings, typeof (AxisBindings));
			}
		}

		[CLSCompliant (false)]
		protected override void Load (IPersistReader reader)
		{
			base.Load (reader);

			m_propertyManager.Load (reader);

			bool loadProperties = (reader.Style & PersistContents.Properties) != 0;
			FileContents fileContents = (FileContents)reader.FileContents;

			// read bindings
			if ((fileContents & FileContents.DataBind) != 0)
			{
				bool wasRead = false;
				if (m_propertyManager.ShouldSerialize (reader, AxisIndexes.DefaultIndex))
				{
					AxisBindings axisBindings;
					// Both a read and a set are needed before the loaded bindings replace the
					// current ones; a skipped or absent entry leaves d_axisBindings as it was.
					axisBindings = (AxisBindings)reader.ReadObject ("Bindings", d_axisBindings, typeof (AxisBindings), out wasRead);
					if (wasRead)
						d_axisBindings = m_propertyManager.Set (axisBindings, AxisIndexes.DefaultIndex);
				}

				// When the reader is not restoring properties and no "Bindings" entry was read,
				// the bindings go back to their default instead of keeping stale values.
				if (!loadProperties && !wasRead)
					ResetBindings ();
			}
		}
		#endregion ISerializable

#region AxisBindings Class

		/// <summary>
		/// Defines a group of data bindings of an X axis.
		/// </summary>
		/// <remarks>
		/// A group of data bindings describe how the data fields of the
		/// associated series item are used to form the axis labels, and,
		/// sometimes, axis units themselves. Data fields are
		/// required when the axis is data bound.
		/// </remarks>
		/// <seealso cref="DataField"/>
		/// <seealso cref="AxisBindings.Label"/>
		/// <seealso cref="AxisBindings.KeyLabel"/>
		[TypeConverter (typeof (ExpandableObjectConverter))]
		public sealed partial class AxisBindings : IRequiresAmbient, IDataFieldContainer, IPersistable, IPropertyManagerContainer
		{
			#region Nested types
			private static class PropertyIndexes
			{
				public const int Label2             = 0;
				public const int KeyLabel2          = 1;
				public const int IsAnyLabelSet2     = 2;
			}
			#endregion Nested types

			#region Data and constants

			// properties
			static readonly string[] m_propertyNames = new string [] {"Label", "KeyLabel", "IsAnyLabelSet"};

			// data
			DataField m_label, m_keyLabel;
			IAmbient m_ambient;
			PropertyManager m_propertyManager = new PropertyManager (m_propertyNames, new int[]{PropertyIndexes.IsAnyLabelSet2});

#endregion Data and constants

#region Constructor (internal)
			public AxisBindings () {}

			internal AxisBindings (IAmbient ambient)
			{
				m_ambient = ambient;
			}
#endregion Constructor

#region ---IRequiresAmbient---
			void IRequiresAmbient.SetAmbient (IAmbient ambient)
			{
				// ambient must not be null. Fields assigned before the ambient was known are
				// reported to it now; either of them may be null.
				m_ambient = ambient;
				m_ambient.OnDataFieldAdded (m_label);
				m_ambient.OnDataFieldAdded (m_keyLabel);
			}
#endregion ---IRequiresAmbient---
#region ---IDataFieldContainer---
			DataFieldCollection IDataFieldContainer.DataFields
			{
				get
				{
					// Returns null when the ambient does not hold data fields.
					IDataFieldContainer dataFieldContainer = m_ambient as IDataFieldContainer;
					return dataFieldContainer == null ? null : dataFieldContainer.DataFields;
				}
			}
			
			void IDataFieldContainer.InvalidateData (ListChangedEventArgs eventArgs)
			{
				IDataFieldContainer dataFieldContainer = m_ambient as IDataFieldContainer;
				// Does nothing when the ambient does not hold data fields.
				if (dataFieldContainer != null)
					dataFieldContainer.InvalidateData (eventArgs);
			}
#endregion ---IDataFieldContainer---

#region PrivateProperties

			bool m_isAnyLabelSet;

			internal bool IsAnyLabelSet
			{
				get { return m_isAnyLabelSet; }
				private set { m_isAnyLabelSet = value; }
			}
#endregion PrivateProperties

			#region On Datafield Changed
			internal void SetLabelField (DataField dataField)
			{
				// Bypasses the property manager: does not mark the value as set, change
				// IsAnyLabelSet or notify the ambient.
				m_label = dataField;
			}

			internal void SetKeyLabelField (DataField dataField)
			{
				m_keyLabel = dataField;
			}

			internal void ResolveReferences (DataFieldCollection dataFields)
			{
				// Replaces each held reference with the matching field from dataFields.
				DataField.ResolveReference (ref m_label, dataFields);
				DataField.ResolveReference (ref m_keyLabel, dataFields);
			}
			#endregion On Datafield Changed

#region Properties

			/// <summary>
			/// Data field used to provide series labels.
			/// </summary>
			/// <remarks>
			/// When set to null (the default value), the
			/// data source is assumed to be organized as a
			/// matrix, where series names and groups names
			/// are not directly available. If this is the
			/// case, the chart uses the series and group
			/// index as series label and X value.
			///
			/// If set to a valid datafield, the specified datafield
			/// provides the labels for the X axis. The labels
			/// are applied to each (Y, Y2, Y3, etc) data items,
			/// unless one of the keyX options is specified.
			/// </remarks>
			/// <seealso cref="KeyLabel"/>
			[NotifyParentProperty(true)]
			[DefaultValue((string)(null))]
			[TypeConverter (typeof (DataFieldReferenceConverter))]
			public DataField Label
			{
				get { return m_label; }

				set
				{
					m_label = m_propertyManager.Set (value, PropertyIndexes.Label2);
					// IsAnyLabelSet becomes true even when value is null; only Clear or loading
					// sets it back to false.
					IsAnyLabelSet = true;
					if (m_ambient != null)
						m_ambient.OnDataFieldAdded (m_label);
				}
			}

			/// <summary>
			/// Data field used to provide series labels.
			/// </summary>
			/// <remarks>
			/// When set to null (the default value), the
			/// data source is assumed to be organized as a
			/// matrix, where series names and groups names
			/// are not directly available. If this is the
			/// case, the chart uses the series and group
			/// index as series label and X value.
			///
			/// If set to a valid datafield, the specified datafield
			/// provides the labels for the X axis. The labels
			/// are applied to each (Y, Y2, Y3, etc) data items,
			/// unless one of the keyX options is specified.
			/// </remarks>
			/// <seealso cref="Label"/>
			[DefaultValue((string)(null))]
			[TypeConverter (typeof (DataFieldReferenceConverter))]
			[NotifyParentProperty(true)]
			public DataField KeyLabel
			{
				get { return m_keyLabel; }
				set
				{
					m_keyLabel = m_propertyManager.Set (value, PropertyIndexes.KeyLabel2);
					IsAnyLabelSet = true;
					if (m_ambient != null)
						m_ambient.OnDataFieldAdded (m_keyLabel);
				}
			}
#endregion Properties
			
#region Clear
			/// <summary>
			/// Clear data bindings.
			/// </summary>
			/// <remarks>
			/// Clear all data bindings without modifying
			/// any other chart setting.
			/// </remarks>
			public void Clear ()
			{
				// Resets both fields through the property manager and then asks the ambient, if
				// present, for a full data rebind and repaint.
				IsAnyLabelSet = false;
				m_label = m_propertyManager.Reset (PropertyIndexes.Label2, (DataField)null);
				m_keyLabel = m_propertyManager.Reset (PropertyIndexes.KeyLabel2, (DataField)null);

				if (m_ambient != null)
				{
					m_ambient.Repaint (RepaintFlags.Invalidate | RepaintFlags.RecalcLayout | RepaintFlags.DataBind | RepaintFlags.ApplyToAll);
				}
			}
#endregion Clear

#region ToString
			public override string ToString ()
			{
				return "Data Bindings";
			}
#endregion ToString

#region ISerializable
			private PropertyManager.ContainerCollection PMCC()
			{
				// Each container is added at the index its property uses in m_propertyManager, so
				// Label2 and KeyLabel2 must stay in step with PropertyIndexes.
				PropertyManager.ContainerCollection containers = new PropertyManager.ContainerCollection (2);
				containers.Add (m_label, PropertyIndexes.Label2);
				containers.Add (m_keyLabel, PropertyIndexes.KeyLabel2);
				return containers;
			}
			private void ResolveNestedProperties (BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
			{
				m_propertyManager.SaveState (savedPropertyManagers, level, index);

				isAnyPropertySet = isAnyPropertyDirty = false;
				// The out flags start false, so these results come only from the nested DataField
				// containers.
				PMCC().ResolveNestedProperties (ref m_propertyManager, savedPropertyManagers, level + 1, 0, reverseOperations, ref isAnyPropertySet, ref isAnyPropertyDirty);
			}
			void IPropertyManagerContainer.ResolveNestedProperties (BinaryWriter stream, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
			{
				ResolveNestedProperties (stream, level, index, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
			}
			private void RestorePropertyManagers (BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
			{
				m_propertyManager.RestoreFromState (savedPropertyManagers, level, index);

				PMCC().RestorePropertyManagers (ref m_propertyManager, savedPropertyManagers, level + 1, 0, reverseOperations);
			}
			void IPropertyManagerContainer.RestorePropertyManagers (BinaryReader stream, int level, int index, bool reverseOperations)
			{
				RestorePropertyManagers (stream, level, index, reverseOperations);
			}
			private void ResetDirty ()
			{
				PMCC().ResetDirty (ref m_propertyManager);
			}
			void IPropertyManagerContainer.ResetDirty ()
			{
				ResetDirty ();
			}
			private void MakeSetDirty ()
			{
				PMCC().MakeSetDirty (ref m_propertyManager);
			}
			void IPropertyManagerContainer.MakeSetDirty ()
			{
				MakeSetDirty ();
			}
			void IPersistable.Save (IPersistWriter writer)
			{
				Save (writer);
			}
			private void Save (IPersistWriter writer)
			{
				m_propertyManager.Save (writer);

				// properties
				if (m_propertyManager.ShouldSerialize (writer, PropertyIndexes.Label2))
					writer.WriteObject ("Label", m_label, null);
				if (m_propertyManager.ShouldSerialize (writer, PropertyIndexes.KeyLabel2))
					writer.WriteObject ("KeyLabel", m_keyLabel, null);

				writer.Write ("IsAnyLabelSet", IsAnyLabelSet);
			}

			void IPersistable.Load (IPersistReader reader)
			{
				Load (reader);
			}

			private void Load (IPersistReader reader)
			{
				m_propertyManager.Load (reader);

				bool loadProps = (reader.Style & PersistContents.Properties) != 0;
				bool wasRead = false;

				if (m_propertyManager.ShouldSerialize (reader, PropertyIndexes.Label2))
				{
					DataField label;
					label = (DataField)reader.ReadObject ("Label", m_label, null, out wasRead);
					if (wasRead)
						m_label = m_propertyManager.Set (label, PropertyIndexes.Label2);
				}
				// When the reader is not restoring properties, a label that was not read is reset
				// to null. wasRead is cleared before each later property so one property's result
				// never decides another's reset.
				if (!loadProps && !wasRead)
					m_label = m_propertyManager.Reset (PropertyIndexes.Label2, (DataField)null);

				wasRead = false;
				if (m_propertyManager.ShouldSerialize (reader, PropertyIndexes.KeyLabel2))
				{
					DataField keyLabel;
					keyLabel = (DataField)reader.ReadObject ("KeyLabel", m_keyLabel, null, out wasRead);
					if (wasRead)
						m_keyLabel = m_propertyManager.Set (keyLabel, PropertyIndexes.KeyLabel2);
				}
				if (!loadProps && !wasRead)
					m_keyLabel = m_propertyManager.Reset (PropertyIndexes.KeyLabel2, (DataField)null);

				wasRead = false;
				// IsAnyLabelSet is always written by Save, but it is read back only when the
				// property manager asks for it at IsAnyLabelSet2.
				if (m_propertyManager.ShouldSerialize (reader, PropertyIndexes.IsAnyLabelSet2))
				{
					bool isAnyLabelSet = false;
					wasRead = reader.Read ("IsAnyLabelSet", ref isAnyLabelSet);
					if (wasRead)
						IsAnyLabelSet = isAnyLabelSet;
				}
				if (!loadProps && !wasRead)
					IsAnyLabelSet = false;
			}
#endregion ISerializable
		}
#endregion AxisBindings Class

		//
		// Data fields
		//

		#region Data

		private static class AxisIndexes
		{
			public const int DefaultIndex = 0;
		}

		// properties
		static readonly string[] m_propertyNames = new string [] {"Bindings"};
		PropertyManager m_propertyManager = new PropertyManager (m_propertyNames, new int[0]);

		// subcontainers
		AxisBindings d_axisBindings;

		#endregion
	}
}
