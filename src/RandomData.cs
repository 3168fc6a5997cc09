using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;

using SysaVo.WinForms;
using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DisplayName("Data")]
	public class RandomData : IPropertyManagerContainer, IPersistable
	{
		/// <summary>
		/// Index 0 in the property manager (Constants.Zero) is "Style", the first entry here.
		/// </summary>
		static readonly string[] propertyDirtyFlags = new string[]{"Style"};
		DataValues dataValues;
		RandomDataStyles style;
		PropertyManager properties = new PropertyManager(propertyDirtyFlags, new int[0]);

		#region Private Methods
		
		PropertyManager.ContainerCollection NestedContainers()
		{
			return null;
		}

		[CLSCompliant(false)]
		protected virtual void ResolveNestedProperties(
			BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, 
			out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			properties.SaveState(savedPropertyManagers, level, index);

			isAnyPropertySet = properties.IsAnySet;
			isAnyPropertyDirty = properties.IsAnyDirty;
		}

		void IPropertyManagerContainer.ResolveNestedProperties(
			BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, 
			out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			ResolveNestedProperties(
				savedPropertyManagers, level, index,
				reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
		}

		[CLSCompliant(false)]
		protected virtual void RestorePropertyManagers(BinaryReader savedPropertyManagers,
			int level, int index, bool reverseOperations)
		{
			properties.RestoreFromState(savedPropertyManagers, level, index);
		}

		void IPropertyManagerContainer.RestorePropertyManagers(
			BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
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
		#endregion

		#region Serialization
		void IPersistable.Save(IPersistWriter reader)
		{
			Save(reader);
		}
		[CLSCompliant(false)]
		protected virtual void Save(IPersistWriter writer)
		{
			properties.Save(writer);

			// Style is written only when the manager reports it should be serialized.
			if (properties.ShouldSerialize(writer, Constants.Zero))
				writer.WriteEnum("Style", (ulong)style, typeof(RandomDataStyles));

		}

		void IPersistable.Load(IPersistReader reader)
		{
			Load(reader);
		}
		[CLSCompliant(false)]
		protected virtual void Load(IPersistReader reader)
		{
			RandomDataStyles iStyle = RandomDataStyles.None;
			bool bPropLoaded = false;

			properties.Load(reader);

			// Bit 0 of the reader style clear means a Style missing from the stream is reset to
			// None rather than kept.
			bool resetMissing = ((int)((IPersistBase)reader).Style & 1) == 0;

			if (properties.ShouldSerialize(reader, Constants.Zero))
			{
				iStyle = (RandomDataStyles)reader.ReadEnum("Style", typeof(RandomDataStyles), out bPropLoaded);
				if (bPropLoaded)
					style = properties.Set(iStyle, Constants.Zero);
			}

			// Runs only when Style was not read, either because the manager skipped it or because
			// the stream lacks it.
			if (resetMissing && !bPropLoaded)
				ResetStyle();
		}
		#endregion Serialization
	

		#region Style
		private bool ShouldSerializeStyle()
		{
			return properties.IsSet(Constants.Zero);
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetStyle()
		{
			style = properties.Reset(Constants.Zero, RandomDataStyles.None);

		}
		#endregion

		#region Construction
		/// <summary>
		/// Leaves dataValues null; AttachValues must run before File, Series, Points, CompactedBy
		/// or Update are used.
		/// </summary>
		public RandomData()
		{
		}

		internal RandomData(DataValues dataValues)
		{
			this.dataValues = dataValues;
		}
		#endregion

		#region Private Properties
		bool DesignMode
		{
			get
			{
				// Throws if dataValues has not been attached.
				return ((IAmbient)dataValues.Ambient).DesignMode;			
			}
		}
		#endregion

		#region Public Methods
		public void Update()
		{
			this.SetRandom(0, 0, false);
		}
		void SetRandom(int series, int points, bool reset)
		{
			// Disabled suppresses every generation request, including the one made by Reset.
			if ((this.style & RandomDataStyles.Disabled) != 0)
				return;
			dataValues.SetRandom(series, points, reset);
		}
		#endregion

		#region Internal Methods
		internal void AttachValues(DataValues dataValues)
		{
			this.dataValues = dataValues;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Retrieves the short message describing the data settings. Normally this message is
		/// displayed in the designer.
		/// </summary>
		/// <returns>The message describing the data settings.</returns>
		public override string ToString()
		{
			return "Data Settings";
		}
		#endregion

		#region Properties

		/// <summary>
		/// Sets or retrieves the pathname to a file containing the data arranged in columns.
		/// Each column represents either the X coordinate, Y coordinate or a label.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		[NotifyParentProperty(true)]
		public string File
		{
			set
			{
				dataValues.RandomDataFile = value;
			}
			get
			{
				return dataValues.RandomDataFile;
			}
		}

		/// <summary>
		/// Sets or retrieves the number of series to generate if no data file is provided.
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue(3)]
		[LocalizedDescription("Data.Series")]
		public int Series
		{
			set
			{
				// When no points exist yet, the Points default of 10 is requested together with
				// the new series count.
				this.SetRandom(value, Points == 0 ? 10 : 0, false);
			}
			get
			{
				return dataValues.Series;
			}
		}

		/// <summary>
		/// Sets or retrieves the number of values in each series when no data file has been
		/// provided.
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue(10)]
		[LocalizedDescription("Data.Points")]
		public int Points
		{
			set
			{
				// When no series exist yet, the Series default of 3 is requested together with the
				// new point count.
				this.SetRandom(Series == 0 ? 3 : 0, value, false);
			}
			get
			{
				return dataValues.Points;
			}
		}

		/// <summary>
		/// Sets or retrieves the options that control the generation of random data.
		/// </summary>
		[NotifyParentProperty(true)]
        [DefaultValue(RandomDataStyles.None)]
		[Browsable(false)]
		public RandomDataStyles Style
		{
			set
			{
				RandomDataStyles oldStyle = style;
				style = properties.Set(value, Constants.Zero);
				// XOR isolates the changed flags: when only Disabled toggles, the existing data is
				// left alone; any other change regenerates. SetRandom itself returns early while
				// Disabled is set.
				if ((style ^ oldStyle) != RandomDataStyles.Disabled)
					this.SetRandom(0, 0, false);
			}
			get
			{
				return style;
			}
		}

		/// <summary>
		/// Sets or retrieves modifier amount for each Y value for compacted charts.
		/// </summary>
		[NotifyParentProperty(true)]
		[LocalizedDescription("Data.CompactedBy")]
		public DataUnit CompactedBy
		{
			set
			{
				dataValues.CompactedBy = value;
			}
			get
			{
				return dataValues.CompactedBy;
			}
		}	
		
		/// <summary>Discards all data and set the properties to their default values</summary>
		public void Reset()
		{
			// Assigns the field directly, so the property manager's set and dirty state for Style
			// is left unchanged.
			style = RandomDataStyles.None;
			this.SetRandom(3, 10, true);
		}

		#endregion

		#region "CompactedBy" Style Method Associated with DataValues...
		private bool ShouldSerializeCompactedBy()
		{
			return dataValues.ShouldSerializeCompactedBy();
		}
		#endregion

		private static class Constants
		{
			public const int Zero = 0;
		}
	}
}
