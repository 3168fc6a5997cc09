/*
 * Adds a whole-number step to one named attribute when the effect is applied. The Property setter
 * and Load both turn the property name into an AttributeCode. Apply looks up that code in an
 * attributes collection, adds Increment, and stores the result back as the attribute's original
 * type. A PropertyManager records whether Increment (flag 0) or Property (flag 1) has been set or
 * changed. Its Save, Load, Reset and ShouldSerialize results depend on those records.
 */
using System;
using System.ComponentModel;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms {
  /// <summary>
  /// Increments a specified property by a certain value depending on the series on which the effect is applied
  /// </summary>
public class IncrementNumericEffect : AttributeEffect, IPropertyManagerContainer {
    PropertyManager propertyManager = new PropertyManager(ClassPropertyNames, ClassPropertyIndices );public IncrementNumericEffect() {
      increment = 1;
    }

    /// <summary>
    /// Property goes through its setter, so it is marked set and its code is resolved. The
    /// increment is stored directly and is not marked set.
    /// </summary>
    public IncrementNumericEffect(string property, int increment) {
      this.Property = property;
      this.increment = increment;
    }

    [CLSCompliant(false)]
    override protected void ResolveNestedProperties(System.IO.BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, 
out bool isAnyPropertySet, out bool isAnyPropertyDirty) {
      // This manager's state is saved at the current level and index, then base continues at level
      // + 1, index 0. The manager's flags are ORed in after base has assigned the out values.
      propertyManager.SaveState(savedPropertyManagers, level, index);
      base.ResolveNestedProperties(savedPropertyManagers, level + 1, 0, reverseOperations,
out isAnyPropertySet, out isAnyPropertyDirty);
    isAnyPropertySet |= propertyManager.IsAnySet;
    isAnyPropertyDirty |= propertyManager.IsAnyDirty;
    }

    [CLSCompliant(false)]
    override protected void RestorePropertyManagers(System.IO.BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations) {
      // Reads in the same order that ResolveNestedProperties wrote, so each manager gets back its
      // own state.
      propertyManager.RestoreFromState(savedPropertyManagers, level, index);
      base.RestorePropertyManagers(savedPropertyManagers, level + 1, 0, reverseOperations);
    }

    override protected void ResetDirty() {
      base.ResetDirty();
    propertyManager.ResetDirty();
    }

    override protected void MakeSetDirty() {
      base.MakeSetDirty();
    propertyManager.MakeSetDirty();
    }

    PropertyManager.ContainerCollection AllPropertyManagers() {
      return null;
    }

private static string[] ClassPropertyNames = new string[] { "Increment", "Property" };
private static int[] ClassPropertyIndices = new int[] {  };

    /// <summary>
    /// Each flag is a position in ClassPropertyNames: 0 is "Increment" and 1 is "Property".
    /// </summary>
    private const int
    flag1280= 0,
    flag1281= 1;

    string property;
    int increment;
    AttributeCode code;

    private bool ShouldSerializeIncrement() {
      return propertyManager.IsSet(flag1280);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void ResetIncrement() {
      increment = propertyManager.Reset<int>(flag1280, 1);
    }

    private bool ShouldSerializeProperty() {
      return propertyManager.IsSet(flag1281);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void ResetProperty() {
      property = propertyManager.Reset<string>(flag1281, null);
    }

    void UpdateAttributeCode() {
      // A null name leaves the previously resolved code unchanged.
      if (property == null)
        return;
      // Dots become underscores to match the enum member names, so "A.B" is parsed as A_B.
      // Enum.Parse throws if no member matches.
      string s = property.Replace('.', '_');
      code = (AttributeCode)Enum.Parse(typeof(AttributeCode), s);
    }

    void OnLoadCompleted(IPersistReader reader) {
      UpdateAttributeCode();
    }

    /// <summary>
    /// Specifies the name of the property to increment. If the property
    /// is represented by an enumeration you can also specify an
    /// integral value rather than the string that represents the enumeration.
    /// </summary>
    [DefaultValue(null)]public string Property {
      get {
        return property;
      }
      set {
        property = propertyManager.Set<string>(value, flag1281);
UpdateAttributeCode();
      }
    }

    [DefaultValue(1)]public int Increment {
      get {
        return increment;
      }
      set {
        increment = propertyManager.Set<int>(value, flag1280);
      }
    }

    [CLSCompliant(false)]
    override protected void Save(IPersistWriter writer) {
      base.Save(writer);
      propertyManager.Save(writer);

      if (propertyManager.ShouldSerialize(writer, flag1280))
        writer.Write("Increment", increment);
      if (propertyManager.ShouldSerialize(writer, flag1281))
        writer.Write("Property", property);
    }

    [CLSCompliant(false)]
    override protected void Load(IPersistReader reader) {
      base.Load(reader);
      propertyManager.Load(reader);

      // When bit 0 of Style is clear, a value missing from the reader is reset to its default.
      // When the bit is set, the current value is kept.
      bool resetMissing = ((int)reader.Style & 1) == 0;
      bool found = false;

      if (propertyManager.ShouldSerialize(reader, flag1280)) {
        int loadedIncrement = 0;
        found = reader.Read("Increment", ref loadedIncrement);
        if (found)
          increment = propertyManager.Set<int>(loadedIncrement, flag1280);
      }
      if (resetMissing && !found)
        ResetIncrement();

      // Cleared here so the Increment lookup's result does not count for Property.
      found = false;
      if (propertyManager.ShouldSerialize(reader, flag1281)) {
        string loadedProperty = null;
        found = reader.Read("Property", ref loadedProperty);
        if (found)
          property = propertyManager.Set<string>(loadedProperty, flag1281);
      }
      if (resetMissing && !found)
        ResetProperty();

      // Load writes the property field directly, bypassing the setter, so the code is resolved
      // here.
      OnLoadCompleted(reader);
    }

    protected internal override void Apply(DravoTec.WinForms.Internal.AttributesBase attributes) {
      object attr = attributes.GetAttribute(code);
      // If the attribute is absent, nothing changes.
      if (attr == null)
        return;

      // The value is converted to int before adding, then converted back. For example, a stored 3
      // with an increment of 2 becomes 5 of the original type.
      attributes.SetAttribute(code, Convert.ChangeType(Convert.ToInt32(attr) + Increment, attr.GetType()));
      // ORs in this code's multi flag, so bits already set in multiMask stay set.
      attributes.multiMask |= DravoTec.WinForms.Internal.AttributesBase.AttributeCodeToMultiFlag(code);
    }

private static class PropertyIndices {
public const int IncrementIndex = 0;
public const int PropertyIndex = 1;
    }
}
}
