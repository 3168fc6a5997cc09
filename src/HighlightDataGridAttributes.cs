/*
 * Holds the appearance settings for highlighted data in a grid: background, border and text
 * colors, font style, which data cells to highlight, and two booleans (Immediate and DimText)
 * packed as bits into one flags field. Every setter goes through propertyManager.Set with a
 * PropertyIndex slot, so the manager tracks which properties were given values, and
 * ShouldSerialize and Reset work per slot. Color getters resolve through AmbientUtils.GetColor
 * with the ambient environment, while the other getters return their fields directly. Save and
 * Load persist each property by name when the manager says to serialize it. ApplyStyle copies the
 * resolved values onto a HighlightManagerAdapter for drawing.
 */
using System;
using System.Drawing;
using System.IO;

using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	#region HighlightDataGridAttributes class

	/// <summary>
	/// Represents a set of attributes for changing the appearance of Highlight Data.
	/// This class cannot be inherited.
	/// </summary>
	/// <seealso cref="HighlightLegendAttributes"/>
	public sealed class HighlightDataGridAttributes : HighlightLegendAttributes, IPropertyManagerContainer, IPersistable 
	{
		#region class PropertyIndex for masked property setting/retrieving
		///////////////////////////////////////////////////////////////////
		/// class PropertyIndex for masked property setting/retrieving
		///////////////////////////////////////////////////////////////////
		private static class PropertyIndex
		{
			/// <summary>
			/// Slot numbers in the manager, one per entry of the static properties array, in the
			/// same order (0 is "GridFlags", 7 is "FontStyle"); reordering either side pairs names
			/// with the wrong slots in Save, Load and the Reset methods.
			/// </summary>
			public const Int32 GridFlagsIndex = 0x00000000;
			public const Int32 DataCellsIndex = 0x00000001;
			public const Int32 DimTextIndex = 0x00000002;
			public const Int32 ImmediateIndex = 0x00000003;
			public const Int32 ColorIndex = 0x00000004;
			public const Int32 BorderColorIndex = 0x00000005;
			public const Int32 TextColorIndex = 0x00000006;
			public const Int32 FontStyleIndex = 0x00000007;
		}
		#endregion

        #region HighlightFlags enum
		///////////////////////////////////////////////////////////////////
		/// HighlightFlags enum
		///////////////////////////////////////////////////////////////////
		/// <summary>
		/// Used for a serialization internal purposes                         
		/// </summary>
		[Flags]
		internal enum HighlightFlags
		{
			/// <summary>
			/// Bit values stored in gridFlags: Immediate2 backs the Immediate property and DimText2
			/// backs DimText, so a value of 3 means both are on.
			/// </summary>
			None		= 0x00000000,
			Immediate2	= 0x00000001,
			DimText2	= 0x00000002,
		}
		#endregion

		///////////////////////////////////////////////////////////////////
		/// Class HighlightDataGridAttributes 
		///////////////////////////////////////////////////////////////////
        #region Fields
        private static readonly string[] properties;

		/// <summary>
		/// Raw stored values; legendTextColor holds the value of the public Color property, and the
		/// color fields are what Save writes, not what the getters return.
		/// </summary>
		Color legendTextColor, borderColor, textColor;
		FontStyle fontStyle;
		DataGridHighlightStyle dataGridHighlightStyle; 
		/// <summary>
		/// Holds both the Immediate and DimText bits, so changing one property must keep the
		/// other's bit intact.
		/// </summary>
		HighlightDataGridAttributes.HighlightFlags gridFlags;
		
		// Property Manager
		private PropertyManager propertyManager = new PropertyManager(properties, new int[0]);
        #endregion

		#region Ctor
		/// <summary>
		/// Fills the static names array before the first instance is built, so the propertyManager
		/// field initializer always receives a non-null array.
		/// </summary>
		static HighlightDataGridAttributes()
		{
			properties = new string[] { "GridFlags", "DataCells", "DimText", "Immediate", "Color", "BorderColor", "TextColor", "FontStyle" };
		}

		/// <summary>
		/// Both constructors end in Init for the same defaults; the internal one also passes the
		/// ambient environment to the base class.
		/// </summary>
		public HighlightDataGridAttributes() { Init(); }
		internal HighlightDataGridAttributes(AmbientEnvironment ambient) : base (ambient) { Init(); }
		#endregion

		#region Properties
		/// <summary>
		/// Private backing accessor for the packed flags; its setter only assigns the field, so
		/// writing through it does not mark any manager slot as set.
		/// </summary>
		[System.ComponentModel.DefaultValue(HighlightFlags.None)]
		private HighlightDataGridAttributes.HighlightFlags GridFlags
		{
			get { return this.gridFlags; }
			set { this.gridFlags = value; }
		}
		#endregion

		#region Methods

        #region Initialization [private] {Init()}
		///////////////////////////////////////////////////////////////////
		/// Initialization [private] {Init()}
		///////////////////////////////////////////////////////////////////
		private void Init() 
		{
			// Defaults are written straight to fields, so no slot is marked set: Immediate on,
			// DimText off, Marker cells, and Empty colors. fontStyle is not assigned and keeps the
			// enum's zero value, FontStyle.Regular.
			GridFlags = HighlightFlags.Immediate2;
			dataGridHighlightStyle = DataGridHighlightStyle.Marker;
			textColor = Color.Empty;
			legendTextColor = Color.Empty;
			borderColor = Color.Empty;
		}
        #endregion

        #region GetContainers [private] {GetContainers()}
		///////////////////////////////////////////////////////////////////
		/// GetContainers [private] {GetContainers()}
		///////////////////////////////////////////////////////////////////
		private PropertyManager.ContainerCollection GetContainers()
		{
			return null;
		}
        #endregion

        #region ApplyStyle [internal] {ApplyStyle(HighlightManagerAdapter va)} 
		///////////////////////////////////////////////////////////////////
		/// ApplyStyle [internal] {ApplyStyle(HighlightManagerAdapter va)}                   
		/// <summary>                      
		/// Modifies environment data for drawing (according class attributes)     
		/// </summary>                             
		/// <param name="va">Visual attributes</param>			         
		///                                      
		///////////////////////////////////////////////////////////////////
		internal void ApplyStyle(HighlightManagerAdapter va)
		{
			// Reads through the public getters, so colors come out resolved by
			// AmbientUtils.GetColor; a new brush and pen are created on every call and assigned to
			// va, replacing what it held.
			va.background = new SolidBrush(Color);
			va.bdrpen = new Pen(BorderColor);
			va.fontColor = TextColor;

			// A fully transparent text color (alpha 0) is replaced with Color.Empty, so va never
			// receives an invisible but non-empty color.
			if (va.fontColor.A == 0)
				va.fontColor = Color.Empty;

			// Only a non-Regular style builds a new Font from va.fnt and raises fntChanged; with
			// Regular, both the adapter's font and its flag stay as they were.
			if (fontStyle != FontStyle.Regular)
			{
				va.fnt = new Font(va.fnt, fontStyle);
				va.fntChanged = true;
			}

			va.dimText = DimText;
		}
		#endregion

        #region MakeSetDirty [protected virtual] {MakeSetDirty()}
		///////////////////////////////////////////////////////////////////
		/// MakeSetDirty [protected virtual] {MakeSetDirty()}                      
		/// <summary>                      
        /// Sets dirty flag.
		/// </summary>                             
		///////////////////////////////////////////////////////////////////
		protected override void MakeSetDirty()
		{
			// Clears the base class's state first, then this class's own manager, so both layers
			// end up dirty together.
			base.MakeSetDirty();
			
			// Property Manager
			propertyManager.MakeSetDirty();
		}
        #endregion

        #region ResetDirty [protected virtual] {ResetDirty()}
		///////////////////////////////////////////////////////////////////
		/// ResetDirty protected virtual {ResetDirty()}                   
		/// <summary>                      
        /// Resets dirty flag.
		/// </summary>		                             
		///////////////////////////////////////////////////////////////////
		protected override void ResetDirty()
		{
			// Mirrors MakeSetDirty: base first, then this class's manager.
			base.ResetDirty();
			
			// Property Manager
			propertyManager.ResetDirty();
		}
        #endregion

        #region ResolveNestedProperties [protected virtual] {ResolveNestedProperties(BinaryWriter savedPropertyManagers, Int32 level, Int32 index, Boolean reverseOperations, out Boolean isAnyPropertySet, out Boolean isAnyPropertyDirty)}
		///////////////////////////////////////////////////////////////////
		/// ResolveNestedProperties [protected virtual] {ResolveNestedProperties(BinaryWriter savedPropertyManagers, Int32 level, Int32 index, Boolean reverseOperations, out Boolean isAnyPropertySet, out Boolean isAnyPropertyDirty)}
		///////////////////////////////////////////////////////////////////
		[System.CLSCompliant(false)]
		protected override void ResolveNestedProperties(BinaryWriter savedPropertyManagers, Int32 level, Int32 index, Boolean reverseOperations, out Boolean isAnyPropertySet, out Boolean isAnyPropertyDirty)
		{
			// Saves this layer's manager at the given level and index, then hands the base level +
			// 1 and index 0, giving each inheritance layer its own level in the stream.
			// RestorePropertyManagers reads back in the same order.
			propertyManager.SaveState(savedPropertyManagers, level, index);

			base.ResolveNestedProperties(savedPropertyManagers, level + 1, 0, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
			
			// The base reports only its own layers, so this layer's set and dirty state is ORed
			// in; either being true makes the result true.
			isAnyPropertySet = isAnyPropertySet || propertyManager.IsAnySet;
			isAnyPropertyDirty = isAnyPropertyDirty || propertyManager.IsAnyDirty;
		}
		///////////////////////////////////////////////////////////////////
		#endregion

        #region RestorePropertyManagers [protected virtual] {RestorePropertyManagers (BinaryReader savedPropertyManagers, Int32 level, Int32 index, Boolean reverseOperations)}
		///////////////////////////////////////////////////////////////////
		/// RestorePropertyManagers [protected virtual] {RestorePropertyManagers (BinaryReader savedPropertyManagers, Int32 level, Int32 index, Boolean reverseOperations)}
		/// <summary>                  
        /// Resolves property managers when the nested operation is completed. 
		/// </summary>           
		/// <param name="savedPropertyManagers">Saved property state</param>
		/// <param name="level">Level number</param>
		/// <param name="index">Index</param>
		/// <param name="reverseOperations">Reverse operations</param>
		///////////////////////////////////////////////////////////////////
		[System.CLSCompliant(false)]
		protected override void RestorePropertyManagers (BinaryReader savedPropertyManagers, Int32 level, Int32 index, Boolean reverseOperations)
		{
			// Restores in the same order that ResolveNestedProperties saved: this layer at level,
			// then the base at level + 1, index 0.
			propertyManager.RestoreFromState(savedPropertyManagers, level, index);

			base.RestorePropertyManagers(savedPropertyManagers, level + 1, 0, reverseOperations);
		}
		///////////////////////////////////////////////////////////////////
		#endregion

		#region Save [protected virtual] {Save (IPersistWriter writer)}
		///////////////////////////////////////////////////////////////////
		/// Save [protected virtual] {Save (IPersistWriter writer)}                   
		/// <summary>                      
		/// Saves current settings    
		/// </summary>             
		/// <param name="writer">Writer interface</param>	
		///    
		///////////////////////////////////////////////////////////////////
		[System.CLSCompliant(false)]
		protected override void Save(IPersistWriter writer) 
		{
			// Base state and the manager's own data come first, then each property under its name,
			// only where ShouldSerialize allows. Load reads the same names in the same sequence.
			base.Save(writer);
			propertyManager.Save(writer);

			// DimText and Immediate are written as separate booleans only for binary settings; in
			// every style their bits still travel inside GridFlags.
			bool settingBinary = ((writer.Style & PersistStyle.BinarySettings) == PersistStyle.BinarySettings);

			// The packed flags go out as an unsigned enum value, e.g. Immediate2 | DimText2 is
			// written as 3.
			if (propertyManager.ShouldSerialize(writer, PropertyIndex.GridFlagsIndex))
				writer.WriteEnum("GridFlags", (UInt64) GridFlags, typeof(HighlightFlags));

			if (propertyManager.ShouldSerialize(writer, PropertyIndex.DataCellsIndex))
				writer.WriteEnum("DataCells", (UInt64) dataGridHighlightStyle, typeof(DataGridHighlightStyle));

			if (settingBinary)
			{
				if (propertyManager.ShouldSerialize(writer, PropertyIndex.DimTextIndex))
					writer.Write("DimText", DimText);

				if (propertyManager.ShouldSerialize(writer, PropertyIndex.ImmediateIndex))
					writer.Write("Immediate", Immediate);
			}

			// Writes the raw field rather than the Color getter, so a value resolved from the
			// ambient environment is not persisted; the same holds for BorderColor and TextColor.
			if (propertyManager.ShouldSerialize(writer, PropertyIndex.ColorIndex))
				writer.Write("Color", legendTextColor);

			if (propertyManager.ShouldSerialize(writer, PropertyIndex.BorderColorIndex))
				writer.Write("BorderColor", borderColor);

			if (propertyManager.ShouldSerialize(writer, PropertyIndex.TextColorIndex))
				writer.Write("TextColor", textColor);

			if (propertyManager.ShouldSerialize(writer, PropertyIndex.FontStyleIndex))
				writer.WriteEnum("FontStyle", (UInt64) fontStyle, typeof(FontStyle));
		}
		#endregion

		#region Load [protected virtual] {Load (IPersistReader reader)}
		///////////////////////////////////////////////////////////////////
		/// Load [protected virtual] {Load (IPersistReader reader)}                   
		/// <summary>                      
		/// Loads attributes     
		/// </summary>             
		/// <param name="reader">Reader interface</param>
		//////////////////////////////////////////////////////////////////////
		[System.CLSCompliant(false)]
		protected override void Load(IPersistReader reader) 
		{
			// Reads in the same order Save wrote: base, manager, then each named property.
			base.Load(reader);
			propertyManager.Load(reader);

			bool settingBinary = ((reader.Style & PersistStyle.BinarySettings) == PersistStyle.BinarySettings);
			// When the Compatibility bit is clear, every property that is absent or fails to read
			// is reset to its default through its Reset method. When the bit is set, such
			// properties keep their current values.
			bool forceTextData = ((reader.Style & PersistStyle.Compatibility) == 0);
			// flag records whether the last read succeeded and is cleared before each property, so
			// a missing entry never inherits the previous property's result.
			bool flag = false;

			// GridFlags
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.GridFlagsIndex))
			{
				// The enum is read as a number and cast back; the field is only replaced when the
				// reader reports success.
				HighlightFlags flags = (HighlightFlags) (int) reader.ReadEnum("GridFlags", typeof(HighlightFlags), out flag);
				if (flag)
					GridFlags = propertyManager.Set(flags, PropertyIndex.GridFlagsIndex);
			}
			// A missing GridFlags resets the flags to None, which clears both bits, including the
			// Immediate bit that Init turned on.
			if (forceTextData && !flag)
				ResetGridFlags();

			// DataCells
			flag = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.DataCellsIndex))
			{
				DataGridHighlightStyle style = (DataGridHighlightStyle) (int) reader.ReadEnum("DataCells", typeof(DataGridHighlightStyle), out flag);
				if (flag)
					dataGridHighlightStyle = propertyManager.Set(style, PropertyIndex.DataCellsIndex);
			}
			if (forceTextData && !flag)
				ResetDataCells();

			if (settingBinary)
			{
				// DimText
				flag = false;
				if (propertyManager.ShouldSerialize(reader, PropertyIndex.DimTextIndex))
				{
					bool dimTextValue = false;
					flag = reader.Read("DimText", ref dimTextValue);
					// The boolean is merged into the current flags, which may have just been
					// loaded: with GridFlags = Immediate2 (1), true gives 3 and false gives 1. The
					// result is stored under DimTextIndex, not GridFlagsIndex.
					HighlightFlags flags = dimTextValue ? (GridFlags | HighlightFlags.DimText2) : (GridFlags & ~HighlightFlags.DimText2);
					if (flag)
						GridFlags = propertyManager.Set(flags, PropertyIndex.DimTextIndex);
				}
				// ResetDimText clears only the DimText2 bit and leaves Immediate2 as it is.
				if (forceTextData && !flag)
					ResetDimText();

				// Immediate
				flag = false;
				if (propertyManager.ShouldSerialize(reader, PropertyIndex.ImmediateIndex))
				{
					bool immediateValue = false;
					flag = reader.Read("Immediate", ref immediateValue);
					// Same merge for the Immediate bit: with GridFlags = DimText2 (2), true gives
					// 3 and false gives 2.
					HighlightFlags flags = immediateValue ? (GridFlags | HighlightFlags.Immediate2) : (GridFlags & ~HighlightFlags.Immediate2);
					if (flag)
						GridFlags = propertyManager.Set(flags, PropertyIndex.ImmediateIndex);
				}
				// ResetImmediate turns the Immediate2 bit back on, which matches the true default
				// set in Init.
				if (forceTextData && !flag)
					ResetImmediate();
			}

			// Color
			flag = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.ColorIndex))
			{
				// Starts as Empty; the field is only replaced when the read succeeds.
				Color color = Color.Empty;
				flag = reader.Read("Color", ref color);
				if (flag)
					legendTextColor = propertyManager.Set(color, PropertyIndex.ColorIndex);
			}
			if (forceTextData && !flag)
				ResetColor();

			// BorderColor
			flag = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.BorderColorIndex))
			{
				Color color = Color.Empty;
				flag = reader.Read("BorderColor", ref color);
				if (flag)
					borderColor = propertyManager.Set(color, PropertyIndex.BorderColorIndex);
			}
			if (forceTextData && !flag)
				ResetBorderColor();

			// TextColor
			flag = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.TextColorIndex))
			{
				Color color = Color.Empty;
				flag = reader.Read("TextColor", ref color);
				if (flag)
					textColor = propertyManager.Set(color, PropertyIndex.TextColorIndex);
			}
			if (forceTextData && !flag)
				ResetTextColor();

			// FontStyle
			flag = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.FontStyleIndex))
			{
				// Read as a number and cast to FontStyle; applied only when the read succeeds.
				FontStyle style = (FontStyle) (int) reader.ReadEnum("FontStyle", typeof(FontStyle), out flag);
				if (flag)
					fontStyle = propertyManager.Set(style, PropertyIndex.FontStyleIndex);
			}
			if (forceTextData && !flag)
				ResetFontStyle();
		}
		#endregion

		#region ShouldSerialize and Reset methods for Property Browser and Serializer
		///////////////////////////////////////////////////////////////////
		/// GridFlags
		///////////////////////////////////////////////////////////////////
		private bool ShouldSerializeGridFlags()
		{
			// Each ShouldSerialize method asks the manager whether its slot was set, and each
			// Reset method stores the default value the manager returns for that slot.
			return propertyManager.IsSet(PropertyIndex.GridFlagsIndex);
		}
		///////////////////////////////////////////////////////////////////
		[System.ComponentModel.EditorBrowsable(
			System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetGridFlags()
		{
			// Resets to None, which clears both the Immediate and DimText bits at once.
			GridFlags = propertyManager.Reset(PropertyIndex.GridFlagsIndex, HighlightFlags.None);
		}
		///////////////////////////////////////////////////////////////////


		///////////////////////////////////////////////////////////////////
		/// DataCells
		///////////////////////////////////////////////////////////////////
		private bool ShouldSerializeDataCells()
		{
			return propertyManager.IsSet(PropertyIndex.DataCellsIndex);
		}
		///////////////////////////////////////////////////////////////////
		[System.ComponentModel.EditorBrowsable(
			System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetDataCells()
		{
			// Resets to DataGridHighlightStyle.None, not the Marker value that Init assigns.
			dataGridHighlightStyle = propertyManager.Reset(PropertyIndex.DataCellsIndex, 
				DataGridHighlightStyle.None);
		}
		///////////////////////////////////////////////////////////////////


		///////////////////////////////////////////////////////////////////
		/// DimText
		///////////////////////////////////////////////////////////////////
		private bool ShouldSerializeDimText()
		{
			return propertyManager.IsSet(PropertyIndex.DimTextIndex);
		}
		///////////////////////////////////////////////////////////////////
		[System.ComponentModel.EditorBrowsable(
			System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetDimText()
		{
			// Clears only the DimText2 bit, e.g. 3 becomes 1, so the Immediate setting survives.
			GridFlags = propertyManager.Reset(PropertyIndex.DimTextIndex, 
				GridFlags & ~HighlightFlags.DimText2);
		}
		///////////////////////////////////////////////////////////////////


		///////////////////////////////////////////////////////////////////
		/// Immediate
		///////////////////////////////////////////////////////////////////
		private bool ShouldSerializeImmediate()
		{
			return propertyManager.IsSet(PropertyIndex.ImmediateIndex);
		}
		///////////////////////////////////////////////////////////////////
		[System.ComponentModel.EditorBrowsable(
			System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetImmediate()
		{
			// Sets the Immediate2 bit, e.g. 2 becomes 3, so the DimText setting survives.
			GridFlags = propertyManager.Reset(PropertyIndex.ImmediateIndex, 
				GridFlags | HighlightFlags.Immediate2);
		}
		///////////////////////////////////////////////////////////////////


		///////////////////////////////////////////////////////////////////
		/// Color
		///////////////////////////////////////////////////////////////////
		private bool ShouldSerializeColor()
		{
			return propertyManager.IsSet(PropertyIndex.ColorIndex);
		}
		///////////////////////////////////////////////////////////////////
		[System.ComponentModel.EditorBrowsable(
			System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetColor()
		{
			// Resetting to Empty stores no explicit color; the getter then resolves the value
			// through AmbientUtils.GetColor.
			legendTextColor = propertyManager.Reset(
				PropertyIndex.ColorIndex, Color.Empty);
		}
		///////////////////////////////////////////////////////////////////


		///////////////////////////////////////////////////////////////////
		/// BorderColor
		///////////////////////////////////////////////////////////////////
		private bool ShouldSerializeBorderColor()
		{
			return propertyManager.IsSet(PropertyIndex.BorderColorIndex);
		}
		///////////////////////////////////////////////////////////////////
		[System.ComponentModel.EditorBrowsable(
			System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetBorderColor()
		{
			// Same as ResetColor: Empty is stored and the getter resolves the value through
			// AmbientUtils.GetColor.
			borderColor = propertyManager.Reset(
				PropertyIndex.BorderColorIndex, Color.Empty);
		}
		///////////////////////////////////////////////////////////////////


		///////////////////////////////////////////////////////////////////
		/// TextColor
		///////////////////////////////////////////////////////////////////
		private bool ShouldSerializeTextColor()
		{
			return propertyManager.IsSet(PropertyIndex.TextColorIndex);
		}
		///////////////////////////////////////////////////////////////////
		[System.ComponentModel.EditorBrowsable(
			System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetTextColor()
		{
			// Same as ResetColor: Empty is stored and the getter resolves the value through
			// AmbientUtils.GetColor.
			textColor = propertyManager.Reset(
				PropertyIndex.TextColorIndex, Color.Empty);
		}
		///////////////////////////////////////////////////////////////////


		///////////////////////////////////////////////////////////////////
		/// FontStyle
		///////////////////////////////////////////////////////////////////
		private bool ShouldSerializeFontStyle()
		{
			return propertyManager.IsSet(PropertyIndex.FontStyleIndex);
		}
		///////////////////////////////////////////////////////////////////
		[System.ComponentModel.EditorBrowsable(
			System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetFontStyle()
		{
			// Regular is the style that makes ApplyStyle leave the adapter's font untouched.
			fontStyle = propertyManager.Reset(
				PropertyIndex.FontStyleIndex, FontStyle.Regular);
		}
		#endregion
		#endregion

		#region Properties
		///////////////////////////////////////////////////////////////////
		/// Property Color
		///////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets the background color of the highlighted data cells. Default color is <see cref="Color.Empty"/>.
		/// </summary>
		public Color Color
		{
			get
			{
				// The result comes from AmbientUtils.GetColor, given the manager, the ambient
				// environment, the stored field, the slot and the HighlightBackText key, so it can
				// differ from the field that Save writes.
				return AmbientUtils.GetColor(propertyManager, Ambient, legendTextColor, PropertyIndex.ColorIndex, ElementColor.HighlightBackText);
			}
			set
			{
				// Stores whatever propertyManager.Set returns for this slot, so the manager knows
				// the slot was assigned.
				legendTextColor = propertyManager.Set(value, PropertyIndex.ColorIndex);
			}
		}
		///////////////////////////////////////////////////////////////////

		
		///////////////////////////////////////////////////////////////////
		/// Property BorderColor
		///////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets the border color of Highlight Data Grid. Default color is <see cref="Color.Empty"/>.
		/// </summary>
		public Color BorderColor
		{
			get
			{
				// Resolved the same way as Color, but with the HighlightBorder key.
				return AmbientUtils.GetColor(propertyManager, Ambient, borderColor, PropertyIndex.BorderColorIndex, ElementColor.HighlightBorder);
			}
			set {
				borderColor = propertyManager.Set(value, PropertyIndex.BorderColorIndex);
			}
		}
		///////////////////////////////////////////////////////////////////


		///////////////////////////////////////////////////////////////////
		/// Property TextColor
		///////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets the color used to draw highlight data labels. Default fore color is <b>Color.Empty</b>.
		/// </summary>
		public Color TextColor
		{
			get
			{
				// Resolved the same way as Color, but with the HighlightText key; ApplyStyle then
				// turns a zero-alpha result into Empty.
				return AmbientUtils.GetColor(propertyManager, Ambient, textColor, PropertyIndex.TextColorIndex, ElementColor.HighlightText);
			}
			set
			{
				textColor = propertyManager.Set(value, PropertyIndex.TextColorIndex);
			}
		}
		///////////////////////////////////////////////////////////////////

		
		///////////////////////////////////////////////////////////////////
		/// Property FontStyle
		///////////////////////////////////////////////////////////////////
		/// <summary>
		/// Returns a <see cref="FontStyle"/> that applies to the text. Default is <see cref="FontStyle.Regular"/>.
		/// </summary>
		public FontStyle FontStyle 
		{ 
			get 
			{
				// Returns the field directly, with no ambient lookup, unlike the color properties.
				return fontStyle;
			}
			set 
			{
				fontStyle = propertyManager.Set(value, PropertyIndex.FontStyleIndex);
			}
		}
		///////////////////////////////////////////////////////////////////


		///////////////////////////////////////////////////////////////////
		/// Property Immediate
		///////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets a Boolean value indicating showing highlight data immediately. Default is true.
		/// </summary>
		public bool Immediate
		{
			get
			{
				// Derived from the packed flags rather than stored on its own.
				return (GridFlags & HighlightFlags.Immediate2) != 0;
			}
			set
			{
				HighlightDataGridAttributes.HighlightFlags flags = GridFlags;

				// The boolean goes through its own slot first, and the value returned picks
				// whether the bit is set or cleared. The new flags are then stored under
				// GridFlagsIndex, so both slots are marked. Example: GridFlags = 3 and value false
				// gives 3 & ~1 = 2.
				if (propertyManager.Set(value, PropertyIndex.ImmediateIndex)) 
				{
					flags |= HighlightFlags.Immediate2;
				}
				else 
				{
					flags &= ~HighlightFlags.Immediate2;
				}
				GridFlags = propertyManager.Set(flags, PropertyIndex.GridFlagsIndex);
			}
		}
		///////////////////////////////////////////////////////////////////

		
		///////////////////////////////////////////////////////////////////
		/// Property DimText
		///////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets a Boolean value indicating whether to dim text. Default is false.
		/// </summary>
		public bool DimText
		{
			get
			{
				// Derived from the packed flags rather than stored on its own.
				return (GridFlags & HighlightFlags.DimText2) != 0;
			}
			set
			{
				HighlightDataGridAttributes.HighlightFlags flags = GridFlags;

				// Same two-slot pattern as Immediate: with GridFlags = 1, true gives 1 | 2 = 3 and
				// false leaves 1.
				if (propertyManager.Set(value, PropertyIndex.DimTextIndex)) {
					flags |= HighlightFlags.DimText2;
				}
				else 
				{
					flags &= ~HighlightFlags.DimText2;
				}
				GridFlags = propertyManager.Set(flags, PropertyIndex.GridFlagsIndex);
			}
		}
		///////////////////////////////////////////////////////////////////

		
		///////////////////////////////////////////////////////////////////
		/// Property DataCells
		///////////////////////////////////////////////////////////////////
		/// <summary>
		/// Gets or sets a value indicating what data cells of a highlighted data entry should be highlighted.
		/// </summary>
		public DataGridHighlightStyle DataCells 
		{
			get 
			{
				return dataGridHighlightStyle;
			}
			set 
			{
				// Stored under DataCellsIndex; Save writes it as a numeric enum named "DataCells".
				dataGridHighlightStyle = propertyManager.Set(value, PropertyIndex.DataCellsIndex);
			}
		}
		///////////////////////////////////////////////////////////////////
		#endregion
	}
	#endregion
}
