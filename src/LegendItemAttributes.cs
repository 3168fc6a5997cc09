/*
 * Holds the settings of one legend item (visibility, inversion, order index, text color, font
 * style, expansion and a child flag), each backed by a field and a slot in one shared
 * PropertyManager. Every public setter stores the value the manager returns for its slot, then
 * asks the ambient, once SetAmbient has supplied one, to repaint the legend box. Save and Load
 * write and read only the slots the manager says should be serialized. Load may also reset unread
 * values to their defaults, depending on the reader's style.
 */
namespace DravoTec.WinForms
{
   #region Imports

   using System;
   using System.ComponentModel;
   using System.Drawing;

   using DravoTec.WinForms.Internal;
   using SysaVo.WinForms.Internal;

   #endregion

   public class LegendItemAttributes : IPropertyManagerContainer, IRequiresAmbient, IPersistable
   {
      #region Local implementation
#pragma warning disable 169, 414, 219

      /// <summary>
      /// Hands the writer, level and index to the manager's SaveState, then reports through the out
      /// flags whether the manager has any slot set or dirty. The reverseOperations argument is not
      /// consulted here.
      /// </summary>
      [CLSCompliant (false)]
      protected virtual void ResolveNestedProperties (System.IO.BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
      {
         properties.SaveState (savedPropertyManagers, level, index);
         isAnyPropertySet = properties.IsAnySet;
         isAnyPropertyDirty = properties.IsAnyDirty;
      }
      /// <summary>
      /// This and the other explicit interface members forward to protected virtual versions, so a
      /// derived class can override the behaviour while callers going through the interface still
      /// reach the override.
      /// </summary>
      void IPropertyManagerContainer.ResolveNestedProperties (System.IO.BinaryWriter A_0, int A_1, int A_2, bool A_3, out bool A_4, out bool A_5)
      {
         ResolveNestedProperties (A_0, A_1, A_2, A_3, out A_4, out A_5);
      }

      /// <summary>
      /// Counterpart of ResolveNestedProperties: only the manager receives the reader, level and
      /// index, and the backing fields such as visible or orderIndex are not reassigned here.
      /// </summary>
      [CLSCompliant (false)]
      protected virtual void RestorePropertyManagers (System.IO.BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
      {
         properties.RestoreFromState (savedPropertyManagers, level, index);
      }
      void IPropertyManagerContainer.RestorePropertyManagers (System.IO.BinaryReader A_0, int A_1, int A_2, bool A_3)
      {
         RestorePropertyManagers (A_0, A_1, A_2, A_3);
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

      void IPersistable.Save (IPersistWriter A_0)
      {
         Save (A_0);
      }

      /// <summary>
      /// The manager saves its own data first, then each field is written only when ShouldSerialize
      /// agrees for its slot. The key strings must match those Load reads, or the value is lost on
      /// the round trip.
      /// </summary>
      [CLSCompliant (false)]
      protected virtual void Save (IPersistWriter writer)
      {
        properties.Save (writer);

        if (properties.ShouldSerialize (writer, PropertySlots.VisibleSlot))
            writer.Write("Visible", visible);

        if (properties.ShouldSerialize (writer, PropertySlots.InvertedSlot))
            writer.Write("Inverted", inverted);

        if (properties.ShouldSerialize (writer, PropertySlots.OrderIndexSlot))
            writer.Write("OrderIndex", orderIndex);

        if (properties.ShouldSerialize (writer, PropertySlots.TextColorSlot))
            writer.Write("TextColor", textColor);

        // FontStyle is written through WriteEnum as a ulong together with its enum type, which is
        // the form Load reads back with ReadEnum.
        if (properties.ShouldSerialize (writer, PropertySlots.FontStyleSlot))
            writer.WriteEnum ("FontStyle", (ulong) fontStyle, typeof (System.Drawing.FontStyle));

        if (properties.ShouldSerialize (writer, PropertySlots.ExpandedSlot))
            writer.Write("Expanded", expanded);

        if (properties.ShouldSerialize (writer, PropertySlots.HasChildrenSlot))
            writer.Write("HasChildren", hasChildren);
      }
      void IPersistable.Load (IPersistReader A_0)
      {
         Load (A_0);
      }

      [CLSCompliant (false)]
      protected virtual void Load (IPersistReader reader)
      {
        properties.Load (reader);
        // resetMissing is true when bit 0 of the reader's Style is clear. For example, Style 2
        // gives 2 & 1 = 0, so every property after Visible that is not read is passed to its Reset
        // method. Style 1 or 3 gives 1, so unread values keep their current state.
        bool resetMissing = ((int) ((IPersistBase) reader).Style & 1) == 0;
        bool isRead;

        // Visible has no reset-on-missing step, so when it is skipped or absent it keeps whatever
        // value it already had.
        if (properties.ShouldSerialize (reader, PropertySlots.VisibleSlot))
        {
            bool readVisible = false;
            if (reader.Read ("Visible", ref readVisible))
                visible = properties.Set (readVisible, PropertySlots.VisibleSlot);
        }

        // isRead is cleared before each block so that a failed ShouldSerialize check counts as not
        // read instead of carrying over the previous property's result.
        isRead = false;
        if (properties.ShouldSerialize (reader, PropertySlots.InvertedSlot))
        {
            bool readInverted = false;
            isRead = reader.Read ("Inverted", ref readInverted);
            if (isRead)
                inverted = properties.Set (readInverted, PropertySlots.InvertedSlot);
        }
        if (resetMissing && !isRead)
            ResetInverted();

        isRead = false;
        if (properties.ShouldSerialize (reader, PropertySlots.OrderIndexSlot))
        {
            int readOrderIndex = 0;
            isRead = reader.Read ("OrderIndex", ref readOrderIndex);
            if (isRead)
                orderIndex = properties.Set (readOrderIndex, PropertySlots.OrderIndexSlot);
        }
        if (resetMissing && !isRead)
            ResetOrderIndex();

        isRead = false;
        if (properties.ShouldSerialize (reader, PropertySlots.TextColorSlot))
        {
            Color readTextColor = Color.Empty;
            isRead = reader.Read ("TextColor", ref readTextColor);
            if (isRead)
                textColor = properties.Set (readTextColor, PropertySlots.TextColorSlot);
        }
        if (resetMissing && !isRead)
            ResetTextColor();

        isRead = false;
        if (properties.ShouldSerialize (reader, PropertySlots.FontStyleSlot))
        {
            // ReadEnum reports presence through isRead and returns a wide value, which is narrowed
            // through int back to FontStyle.
            FontStyle readFontStyle = (FontStyle) (int) reader.ReadEnum ("FontStyle", typeof (FontStyle), out isRead);
            if (isRead)
                fontStyle = properties.Set (readFontStyle, PropertySlots.FontStyleSlot);
        }
        if (resetMissing && !isRead)
            ResetFontStyle();

        isRead = false;
        if (properties.ShouldSerialize (reader, PropertySlots.ExpandedSlot))
        {
            bool readExpanded = false;
            isRead = reader.Read ("Expanded", ref readExpanded);
            if (isRead)
                expanded = properties.Set (readExpanded, PropertySlots.ExpandedSlot);
        }
        if (resetMissing && !isRead)
            ResetExpanded();

        isRead = false;
        if (properties.ShouldSerialize (reader, PropertySlots.HasChildrenSlot))
        {
            bool readHasChildren = false;
            isRead = reader.Read ("HasChildren", ref readHasChildren);
            if (isRead)
                hasChildren = properties.Set (readHasChildren, PropertySlots.HasChildrenSlot);
        }
        if (resetMissing && !isRead)
            ResetHasChildren();
      }

      #region "Reset methods"

      /// <summary>
      /// The ShouldSerializeX and ResetX pairs follow the component-model naming convention that
      /// designers and property descriptors find by reflection. Renaming a property therefore means
      /// renaming its pair. Each property counts as worth serializing only while its slot is set.
      /// </summary>
      private bool ShouldSerializeVisible()
        {
            return properties.IsSet(PropertySlots.VisibleSlot);
        }

        [EditorBrowsable (EditorBrowsableState.Never)]
        public void ResetVisible()
      {
         // Each Reset method passes the slot's default to the manager, stores whatever the manager
         // returns, and then requests a repaint with no extra flags. Load calls these for values
         // it did not read.
         visible = properties.Reset (PropertySlots.VisibleSlot, true);
         RepaintVisibility();
      }

      private bool ShouldSerializeInverted()
        {
            return properties.IsSet(PropertySlots.InvertedSlot);
        }

        [EditorBrowsable (EditorBrowsableState.Never)]
        public void ResetInverted()
      {
         inverted = properties.Reset (PropertySlots.InvertedSlot, false);
         RepaintVisibility();
      }

      private bool ShouldSerializeOrderIndex()
        {
            return properties.IsSet(PropertySlots.OrderIndexSlot);
        }

        [EditorBrowsable (EditorBrowsableState.Never)]
        public void ResetOrderIndex()
      {
         orderIndex = properties.Reset (PropertySlots.OrderIndexSlot, -1);
         RepaintVisibility();
      }

      private bool ShouldSerializeTextColor()
        {
            return properties.IsSet(PropertySlots.TextColorSlot);
        }

        [EditorBrowsable (EditorBrowsableState.Never)]
        public void ResetTextColor()
      {
         textColor = properties.Reset (PropertySlots.TextColorSlot, Color.Empty);
         RepaintVisibility();
      }

      private bool ShouldSerializeFontStyle()
        {
            return properties.IsSet(PropertySlots.FontStyleSlot);
        }

        [EditorBrowsable (EditorBrowsableState.Never)]
        public void ResetFontStyle()
      {
         fontStyle = properties.Reset (PropertySlots.FontStyleSlot, FontStyle.Regular);
         RepaintVisibility();
      }

      private bool ShouldSerializeExpanded()
        {
            return properties.IsSet(PropertySlots.ExpandedSlot);
        }

        [EditorBrowsable (EditorBrowsableState.Never)]
        public void ResetExpanded()
      {
         expanded = properties.Reset (PropertySlots.ExpandedSlot, false);
         RepaintVisibility();
      }

      private bool ShouldSerializeHasChildren()
        {
            return properties.IsSet(PropertySlots.HasChildrenSlot);
        }

        [EditorBrowsable (EditorBrowsableState.Never)]
        public void ResetHasChildren()
      {
         hasChildren = properties.Reset (PropertySlots.HasChildrenSlot, false);
         RepaintVisibility();
      }

      #endregion

      #region Constructor(s), destructor, etc.

      private static readonly string[] propertyNames;

      static LegendItemAttributes()
      {
         // The position of each name must equal the matching PropertySlots constant, from Visible
         // at 0 to HasChildren at 6. Adding a property means appending to both in the same order.
         propertyNames = new string[] {"Visible", "Inverted", "OrderIndex", "TextColor", "FontStyle", "Expanded", "HasChildren"};
      }
      /// <summary>
      /// Field initializers run after the static constructor, so propertyNames is already filled
      /// when each instance creates its manager.
      /// </summary>
      private PropertyManager properties = new PropertyManager (propertyNames, new int[0]);
      private bool visible;
      private Color textColor;
      private FontStyle fontStyle;
      private int orderIndex;
      private bool inverted;
      private bool expanded;
      private bool hasChildren;

      /// <summary>
      /// orderIndex -1 and visible true are the same defaults ResetOrderIndex and ResetVisible
      /// pass. textColor, inverted, expanded and hasChildren keep their default values, which match
      /// their reset defaults.
      /// </summary>
      public LegendItemAttributes ()
      {
         orderIndex = -1;
         fontStyle = (FontStyle) (-1);
         visible = true;
      }

      private static class PropertySlots
      {
         public const int VisibleSlot = 0;
         public const int InvertedSlot = 1;
         public const int OrderIndexSlot = 2;
         public const int TextColorSlot = 3;
         public const int FontStyleSlot = 4;
         public const int ExpandedSlot = 5;
         public const int HasChildrenSlot = 6;
      }

      #endregion

      #region IRequiresAmbient implementation

      /// <summary>
      /// Until this is called, ambient stays null and every repaint request is silently skipped.
      /// </summary>
      void IRequiresAmbient.SetAmbient (IAmbient ambient)
      {
         this.ambient = ambient;
      }

      #endregion

      /// <summary>
      /// Overrides the caller's color and font only for slots that are set, so unset slots leave
      /// the caller's defaults in place. For example, with only FontStyleSlot set, textColor is
      /// untouched and textFont becomes a new Font from the old one with this item's style. The
      /// previous Font object is not disposed here.
      /// </summary>
      internal void ApplyAppearance (ref Color textColor, ref Font textFont)
      {
         if (properties.IsSet (PropertySlots.TextColorSlot))
            textColor = TextColor;
         if (properties.IsSet (PropertySlots.FontStyleSlot))
            textFont = new Font (textFont, FontStyle);
      }

      private IAmbient ambient;

      /// <summary>
      /// LegendBox is always OR-ed in, so a call with RepaintFlags.None still repaints the legend
      /// box.
      /// </summary>
      private void RepaintVisibility (RepaintFlags repaintFlags)
      {
         if (ambient != null)
            ambient.Repaint (RepaintFlags.LegendBox | repaintFlags);
      }

      private void RepaintVisibility()
      {
         RepaintVisibility(RepaintFlags.None);
      }

      public bool Visible
      {
         get
         {
            return visible;
         }
         set
         {
            // Visible, OrderIndex and Expanded also request SizeChanged and Invalidate. TextColor,
            // FontStyle and Inverted request only the plain legend-box repaint.
            visible = properties.Set (value, PropertySlots.VisibleSlot);
            RepaintVisibility (RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
         }
      }

      public Color TextColor
      {
         get
         {
            return textColor;
         }
         set
         {
            textColor = properties.Set (value, PropertySlots.TextColorSlot);
            RepaintVisibility();
         }
      }

      public FontStyle FontStyle
      {
         get
         {
            return fontStyle;
         }
         set
         {
            fontStyle = properties.Set (value, PropertySlots.FontStyleSlot);
            RepaintVisibility();
         }
      }

      public int OrderIndex
      {
         get
         {
            return orderIndex;
         }
         set
         {
            orderIndex = properties.Set (value, PropertySlots.OrderIndexSlot);
            RepaintVisibility (RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
         }
      }

      public bool Inverted
      {
         get
         {
            return inverted;
         }
         set
         {
            inverted = properties.Set (value, PropertySlots.InvertedSlot);
            RepaintVisibility();
         }
      }

      public bool Expanded
      {
         get
         {
            return expanded;
         }
         set
         {
            expanded = properties.Set (value, PropertySlots.ExpandedSlot);
            RepaintVisibility (RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
         }
      }

      internal bool HasChildren
      {
         get
         {
            return hasChildren;
         }
         // Unlike the public setters, this one requests no repaint, although ResetHasChildren
         // does.
         set
         {
            hasChildren = properties.Set (value, PropertySlots.HasChildrenSlot);
         }
      }
   #pragma warning restore 169, 414, 219

      #endregion
   }
}
