/*
 * Holds the settings of one chart pane: its height share, its spacing, its back colour, its
 * background adornment, its Y axis collection, its title and whether it is visible. A property
 * manager records which of these were set explicitly, and that record decides what Save writes,
 * what Load restores or resets, and what the nested save, restore and dirty passes cover. Layout
 * data passes through shared fields. MeasureSize caches the title band size in m_legendWidth.
 * UpdateOffsets turns that size and the pane's proportion into two offsets, which GetPlotBounds,
 * TitleRectangle and Resize then read. So offsets should be updated after measuring and before
 * painting or hit testing. Painting, hit testing and context menu commands are delegated to the
 * axis collection, the title and the owning chart reached through the ambient.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Security.Permissions;
using System.ComponentModel.Design;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.UI;

namespace DravoTec.WinForms
{
  /// <summary>
  /// Represents a pane in the chart.
  /// </summary>
  [
  TypeConverter(typeof(InstanceDescriptorConverter))
  ]
  public class Pane : MarshalByRefObject, IPropertyManagerContainer, IRequiresAmbient, IRequiresIndex,
    IPersistable, IVisualHitTestElement, IHitTestElement, IHotSpot, ICommandContext, IDisposable
  {
    /// <summary>
    /// Band size reserved by MeasureSize when there is no title, Separation is negative and empty
    /// space is not being omitted.
    /// </summary>
    const int        s_widthLegendIND = 15;
    /// <summary>
    /// Gap added after a non-empty title when Separation is negative, that is, when no explicit
    /// spacing was set.
    /// </summary>
    const int        s_borderWidth = 4;

    // for use with the PropertyManager
    static readonly string[] s_propertyNames = new string[] {
      "Index", "Proportion", "Separation", "BackColor", "Background", "Axes", "Title", "Visible"
    };
    /// <summary>
    /// Records, for each of the eight names in s_propertyNames, whether that property was set or is
    /// dirty. Its slots are addressed by the PropertyIds constants, so the two lists must stay in
    /// the same order.
    /// </summary>
    SysaVo.WinForms.Internal.PropertyManager   m_propertyManager = new SysaVo.WinForms.Internal.PropertyManager(s_propertyNames, new int[1]);
    // indices of the properties in the PropertyManager
    private static class PropertyIds
    {
      /// <summary>
      /// Each constant is the position of its name in s_propertyNames. If one list changes without
      /// the other, Set, IsSet and ShouldSerialize will act on the wrong property.
      /// </summary>
      public const int Index7 = 0;
      public const int Proportion2 = 1;
      public const int Separation2 = 2;
      public const int BackColor2 = 3;
      public const int Background2 = 4;
      public const int Axes2 = 5;
      public const int Title2 = 6;
      public const int Visible2 = 7;
    }

    /// <summary>
    /// Null until the internal constructor or IRequiresAmbient.SetAmbient supplies it. The Repaint
    /// helpers and GetDefaultBackColor tolerate null, but BoundingRectangle and the command
    /// handlers dereference it directly.
    /// </summary>
    IAmbient              m_ambient;
    Color                 m_backColor;
    Title                 m_title;
    /// <summary>
    /// Pixel offsets of the pane inside the plot area, written by UpdateOffsets and read by
    /// GetPlotBounds, TitleRectangle and Resize. m_regionRightSignal starts at -1 until offsets are
    /// computed.
    /// </summary>
    int                   m_regionPerspective, m_regionRightSignal;
    double                m_proportion;
    int                   m_separation;
    /// <summary>
    /// Title band size cached by the last MeasureSize call. UpdateOffsets and TitleRectangle read
    /// it, so it is stale until MeasureSize has run.
    /// </summary>
    int                   m_legendWidth;
    IAdornment            m_background;
    /// <summary>
    /// Stays -1 after the internal constructor until SetIndex, the int constructor or Load assigns
    /// it. ToString shows it one-based.
    /// </summary>
    int                   m_index;
    bool                  m_visible;
    /// <summary>
    /// The setter is private, so only Load replaces the collection. Everything else mutates the
    /// existing instance.
    /// </summary>
    internal AxisYCollection   AxisCollection
    {
      get
      {
        return m_axisCollection;
      }
      private set
      {
        m_axisCollection = value;
      }
    }
    AxisYCollection       m_axisCollection;

    /// <summary>
    /// Builds a fresh container list on each access. It pairs each nested container with its
    /// property slot, so nested passes visit the background, the axes and the title in that order.
    /// Background is passed through an 'as' cast, so an adornment without property manager support
    /// arrives as null. Title is also null until it is created.
    /// </summary>
    SysaVo.WinForms.Internal.PropertyManager.ContainerCollection   GenericPropertyManagerContainers
    {
      get
      {
        SysaVo.WinForms.Internal.PropertyManager.ContainerCollection pm = new SysaVo.WinForms.Internal.PropertyManager.ContainerCollection(3);
        pm.Add(m_background as IPropertyManagerContainer, PropertyIds.Background2);
        pm.Add(AxisCollection, PropertyIds.Axes2);
        pm.Add(m_title, PropertyIds.Title2);
        return pm;
      }
    }

    /// <summary>
    /// Writes this pane's manager state at the given level and index first. The children are then
    /// written one level deeper, starting at index 0. RestorePropertyManagers must read in exactly
    /// this order.
    /// </summary>
    [CLSCompliant(false)]
    protected virtual void ResolveNestedProperties (BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
    {
      m_propertyManager.SaveState (savedPropertyManagers, level, index);

      // Both outputs start false; the nested pass may only raise them through the ref parameters.
      isAnyPropertyDirty = isAnyPropertySet = false;
      GenericPropertyManagerContainers.ResolveNestedProperties (
          ref m_propertyManager, savedPropertyManagers, level + 1, 0, reverseOperations,
          ref isAnyPropertySet, ref isAnyPropertyDirty);
    }
    void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
    {
      ResolveNestedProperties(savedPropertyManagers, level, index, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
    }

    /// <summary>
    /// Mirrors ResolveNestedProperties: own state at level and index, then the children at level +
    /// 1 starting from 0. Changing either side alone makes the restore read the wrong records.
    /// </summary>
    [CLSCompliant(false)]
    protected virtual void RestorePropertyManagers (BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
    {
      m_propertyManager.RestoreFromState (savedPropertyManagers, level, index);
      GenericPropertyManagerContainers.RestorePropertyManagers (
          ref m_propertyManager, savedPropertyManagers, level + 1, 0,
          reverseOperations);
    }
    void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
    {
      RestorePropertyManagers(savedPropertyManagers, level, index, reverseOperations);
    }

    /// <summary>
    /// Clears dirty flags by handing this pane's manager, by reference, to each nested container in
    /// turn.
    /// </summary>
    protected virtual void ResetDirty ()
    {
      GenericPropertyManagerContainers.ResetDirty (ref m_propertyManager);
    }
    void IPropertyManagerContainer.ResetDirty()
    {
      ResetDirty();
    }

    /// <summary>
    /// Marks set properties dirty through the same nested container walk as ResetDirty.
    /// </summary>
    protected virtual void MakeSetDirty ()
    {
      GenericPropertyManagerContainers.MakeSetDirty (ref m_propertyManager);
    }
    void IPropertyManagerContainer.MakeSetDirty()
    {
      MakeSetDirty();
    }

    void IPersistable.Save(SysaVo.WinForms.Internal.IPersistWriter writer)
    {
      Save(writer);
    }
    /// <summary>
    /// Persists the manager's own state first, then each property only when ShouldSerialize
    /// approves it. Colours and the background are written only if FileContents includes
    /// ColorsAndStyles, and the title only if it includes Titles. The write order mirrors Load.
    /// </summary>
    [CLSCompliant(false)]
    protected virtual void Save (SysaVo.WinForms.Internal.IPersistWriter writer)
    {
      m_propertyManager.Save (writer);

      // Header-only styles skip Index, which is written unconditionally in every other style.
      bool headerOnlyAttributes = ((writer.Style & PersistStyles.HeaderOnlyAttributes) != 0);
      FileContents fileContents = (FileContents)writer.FileContents;

      if (!headerOnlyAttributes)
        writer.Write ("Index", m_index);
      if (m_propertyManager.ShouldSerialize (writer, PropertyIds.Proportion2))
        writer.Write ("Proportion", m_proportion);
      if (m_propertyManager.ShouldSerialize (writer, PropertyIds.Separation2))
        writer.Write ("Separation", m_separation);
      if ((fileContents & FileContents.ColorsAndStyles) != 0)
      {
        if (m_propertyManager.ShouldSerialize (writer, PropertyIds.BackColor2))
          writer.Write ("BackColor", m_backColor);
        if (m_propertyManager.ShouldSerialize (writer, PropertyIds.Background2))
          writer.WriteObject ("Background", m_background, null);
      }
      if (m_propertyManager.ShouldSerialize (writer, PropertyIds.Axes2))
        writer.WriteCollection ("Axes", AxisCollection, typeof (AxisYCollection), typeof (AxisY));
      if ((fileContents & FileContents.Titles) != 0)
      {
        if (m_propertyManager.ShouldSerialize (writer, PropertyIds.Title2))
          writer.WriteObject ("Title", m_title, typeof (Title));
      }
      if (m_propertyManager.ShouldSerialize (writer, PropertyIds.Visible2))
        writer.Write ("Visible", m_visible);
    }
    void IPersistable.Load(SysaVo.WinForms.Internal.IPersistReader reader)
    {
      Load(reader);
    }
    /// <summary>
    /// For each property, a value is read only when the manager says it should be, and a successful
    /// read is stored through Set so it counts as explicitly set. When nothing was read and the
    /// style lacks FullAttributes, the property goes back to its default. That makes a partial load
    /// a full replacement, while a FullAttributes load leaves unread properties untouched.
    /// </summary>
    [CLSCompliant(false)]
    protected virtual void Load (SysaVo.WinForms.Internal.IPersistReader reader)
    {
      m_propertyManager.Load (reader);

      bool headerOnlyAttributes = ((reader.Style & PersistStyles.HeaderOnlyAttributes) != 0);
      bool fullAttributes = ((reader.Style & PersistStyles.FullAttributes) != 0);

      FileContents fileContents = (FileContents)reader.FileContents;

      bool readOk;
      if (!headerOnlyAttributes)
      {
        readOk = false;
        if (m_propertyManager.ShouldSerialize (reader, PropertyIds.Index7))
        {
          int index = 0;
          readOk = reader.Read("Index", ref index);
          if (readOk)
            m_index = index;
        }
        // A missing Index falls back to 0 here, not the -1 given by the internal constructor.
        // Index is assigned directly and never passed through Set.
        if (!fullAttributes && !readOk)
          m_index = 0;
      }

      readOk = false;
      if (m_propertyManager.ShouldSerialize (reader, PropertyIds.Proportion2))
      {
        double proportion = 0;
        readOk = reader.Read("Proportion", ref proportion);
        if (readOk)
          m_proportion = m_propertyManager.Set(proportion, PropertyIds.Proportion2);
      }
      // ResetProportion also requests a repaint through the ambient when one is attached.
      if (!fullAttributes && !readOk)
        ResetProportion ();

      readOk = false;
      if (m_propertyManager.ShouldSerialize (reader, PropertyIds.Separation2))
      {
        int separation = 0;
        readOk = reader.Read("Separation", ref separation);
        if (readOk)
          m_separation = m_propertyManager.Set(separation, PropertyIds.Separation2);
      }
      if (!fullAttributes && !readOk)
        ResetSeparation ();

      // Back colour and background take part only when the file carries colours and styles.
      // Otherwise both keep their current values whatever the style.
      if ((fileContents & FileContents.ColorsAndStyles) != 0)
      {
        readOk = false;
        if (m_propertyManager.ShouldSerialize (reader, PropertyIds.BackColor2))
        {
          Color backColor = new Color();
          readOk = reader.Read("BackColor", ref backColor);
          if (readOk)
            m_backColor = m_propertyManager.Set(backColor, PropertyIds.BackColor2);
        }
        if (!fullAttributes && !readOk)
          ResetBackColor ();

        readOk = false;
        if (m_propertyManager.ShouldSerialize (reader, PropertyIds.Background2))
        {
          // The current background is passed in, so the reader has an existing object to work
          // with.
          IAdornment background = (IAdornment)reader.ReadObject ("Background", m_background, null, out readOk);
          if (readOk)
            m_background = m_propertyManager.Set(background, PropertyIds.Background2);
        }
        // With nothing read, the background is reset to null, so rendering falls back to the
        // adornment passed to PaintBackground, if any.
        if (!fullAttributes && !readOk)
          m_background = m_propertyManager.Reset<IAdornment>(PropertyIds.Background2, null);
      }

      readOk = false;
      if (m_propertyManager.ShouldSerialize (reader, PropertyIds.Axes2))
      {
        // The current collection is handed to the reader alongside the collection and element
        // types.
        AxisYCollection axes = (AxisYCollection)reader.ReadCollection("Axes", AxisCollection, typeof (AxisYCollection), typeof(AxisY), out readOk);
        if (readOk)
          AxisCollection = m_propertyManager.Set(axes, PropertyIds.Axes2);
      }
      // A fresh collection replaces the axes. It is bound to the current ambient and to this pane,
      // so the axes still resolve their owner.
      if (!fullAttributes && !readOk)
        AxisCollection = m_propertyManager.Reset<AxisYCollection>(PropertyIds.Axes2, new AxisYCollection (m_ambient, this));

      if ((fileContents & FileContents.Titles) != 0)
      {
        readOk = false;
        if (m_propertyManager.ShouldSerialize (reader, PropertyIds.Title2))
        {
          Title title = (Title)reader.ReadObject("Title", m_title, typeof (Title), out readOk);
          if (readOk)
            m_title = m_propertyManager.Set(title, PropertyIds.Title2);
        }
        // The title is reset to null rather than to a blank Title. The Title getter recreates it
        // lazily with layout defaults.
        if (!fullAttributes && !readOk)
          m_title = m_propertyManager.Reset<Title>(PropertyIds.Title2, null);
      }

      readOk = false;
      if (m_propertyManager.ShouldSerialize (reader, PropertyIds.Visible2))
      {
        bool visible = false;
        readOk = reader.Read("Visible", ref visible);
        if (readOk)
          m_visible = m_propertyManager.Set(visible, PropertyIds.Visible2);
      }
      if (!fullAttributes && !readOk)
        ResetVisible ();

      // Runs last, so a title loaded above gets its pane layout defaults after all properties are
      // in place.
      OnLoad (reader);
    }

    /// <summary>
    /// Returns a value indicating whether the Proportion property value should be serialized.
    /// </summary>
    /// <remarks>This method is meant to be used by the PropertyGrid and Code DOM serializers and
    /// is not intended to be used directly from your code.</remarks>
    /// <returns>True if the Proportion property value should be serialized.</returns>
    bool ShouldSerializeProportion ()
    {
      // True only after Proportion was assigned or loaded, not after a reset.
      return m_propertyManager.IsSet(PropertyIds.Proportion2);
    }
    /// <summary>
    /// Resets the Proportion property to its default value.
    /// </summary>
    [
    EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void ResetProportion ()
    {
      // Reset stores 1.0 as the default value, matching the constructor and the DefaultValue
      // attribute on Proportion.
      m_proportion = m_propertyManager.Reset(PropertyIds.Proportion2, 1.0);
      Repaint ();
    }
    /// <summary>
    /// Returns a value indicating whether the Separation property value should be serialized.
    /// </summary>
    /// <remarks>This method is meant to be used by the PropertyGrid and Code DOM serializers and
    /// is not intended to be used directly from your code.</remarks>
    /// <returns>True if the Separation property value should be serialized.</returns>
    bool ShouldSerializeSeparation ()
    {
      return m_propertyManager.IsSet(PropertyIds.Separation2);
    }
    /// <summary>
    /// Resets the Separation property to its default value.
    /// </summary>
    [
    EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void ResetSeparation ()
    {
      // The default -1 makes MeasureSize use its built-in spacing (s_borderWidth or
      // s_widthLegendIND) instead of an explicit gap.
      m_separation = m_propertyManager.Reset(PropertyIds.Separation2, -1);
      Repaint ();
    }
    /// <summary>
    /// Returns a value indicating whether the BackColor property value should be serialized.
    /// </summary>
    /// <remarks>This method is meant to be used by the PropertyGrid and Code DOM serializers and
    /// is not intended to be used directly from your code.</remarks>
    /// <returns>True if the BackColor property value should be serialized.</returns>
    bool ShouldSerializeBackColor()
    {
      return m_propertyManager.IsSet(PropertyIds.BackColor2);
    }
    /// <summary>
    /// Resets the BackColor property to its default value.
    /// </summary>
    [
    EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void ResetBackColor ()
    {
      // Color.Empty is the default marker. The BackColor getter passes GetDefaultBackColor to the
      // manager alongside this field.
      m_backColor = m_propertyManager.Reset(PropertyIds.BackColor2, Color.Empty);
      Repaint ();
    }
    /// <summary>
    /// Returns a value indicating whether the Visible property value should be serialized.
    /// </summary>
    /// <remarks>This method is meant to be used by the PropertyGrid and Code DOM serializers and
    /// is not intended to be used directly from your code.</remarks>
    /// <returns>True if the Visible property value should be serialized.</returns>
    bool ShouldSerializeVisible ()
    {
      return m_propertyManager.IsSet(PropertyIds.Visible2);
    }
    /// <summary>
    /// Resets the Visible property to its default value.
    /// </summary>
    [
    EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void ResetVisible ()
    {
      // Panes are visible by default, matching the constructor.
      m_visible = m_propertyManager.Reset(PropertyIds.Visible2, true);
      Repaint ();
    }

    /// <summary>
    /// Gets or sets a value indicating whether the pane is visible.
    /// </summary>
    [
    NotifyParentProperty(true),
    LocalizedDescription("Pane.Visible"),
    DefaultValue(true)
    ]
    public bool Visible
    {
      get
      {
        return m_visible;
      }
      set
      {
        // Hiding or showing a pane changes how space is shared, so all four margins and the layout
        // are recalculated, not only repainted.
        m_visible = m_propertyManager.Set(value, PropertyIds.Visible2);
        Repaint (RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin | RepaintFlags.BottomMargin |
          RepaintFlags.Invalidate | RepaintFlags.RecalcLayout | RepaintFlags.ApplyToAll);
      }
    }

    /// <summary>
    /// Gets the axes in the pane.
    /// </summary>
    /// <value>The axes in the pane.</value>
    [
    Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
    ]
    public Collection<AxisY> Axes
    {
      get
      {
        return AxisCollection;
      }
    }

    /// <summary>
    /// Returns a reference to the first axis.
    /// </summary>
    /// <value>A reference to the first axis.</value>
    [
    DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
    LocalizedDescription("Pane.AxisY")
    ]
    public AxisY AxisY
    {
      get
      {
        // Returns the first entry of the collection, so it relies on the collection holding at
        // least one axis.
        return AxisCollection[0];
      }
    }

    /// <summary>Gets or sets the height of the pane, in logical units.</summary>
    [
    NotifyParentProperty(true),
    DefaultValue(1.0),
    LocalizedDescription("Pane.Proportion")
    ]
    public double Proportion
    {
      get
      {
        return m_proportion;
      }
      set
      {
        // Proportion feeds UpdateOffsets, so a change needs a size recalculation, not just an
        // invalidate.
        m_proportion = m_propertyManager.Set(value, PropertyIds.Proportion2);
        Repaint (RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
      }
    }
    /// <summary>
    /// Gets or sets the spacing between the panes, in logical units.
    /// </summary>
    [
    NotifyParentProperty(true),
    LocalizedDescription("Pane.Separation"),
    DefaultValue(-1)
    ]
    public int Separation
    {
      get
      {
        return m_separation;
      }
      set
      {
        m_separation = m_propertyManager.Set(value, PropertyIds.Separation2);
        Repaint (RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
      }
    }
    /// <summary>
    /// Gets or sets the title of the pane.
    /// </summary>
    /// <value>The title of the pane.</value>
    [
    LocalizedDescription("Pane.Title"),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
    NotifyParentProperty(true),
    TypeConverterAttribute(typeof(ExpandableObjectConverter))
    ]
    public Title Title
    {
      // Reading Title creates a title on first use, applies the pane layout defaults and attaches
      // the ambient. This lazy creation is not recorded in the property manager, so it does not by
      // itself make the title serializable.
      get
      {
        if (m_title == null)
        {
          m_title = new Title();
          SetTitleLayoutDefaults ();
          AmbientUtils.SetAmbient(m_title, m_ambient);
        }
        return m_title;
      }
      set
      {
        // The assigned title is stored and marked as set. A size change is requested because the
        // title band's size comes from MeasureSize.
        m_title = m_propertyManager.Set(value, PropertyIds.Title2);
        Repaint (RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
      }
    }
    /// <summary>
    /// Gets or sets the background adornment of the pane.
    /// </summary>
    [
    Browsable(false),
    DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)
    ]
    public IBackgroundAdornment Background
    {
      get
      {
        return m_background as IBackgroundAdornment;
      }
      set
      {
        // A value that is not an IAdornment becomes null. A non-null adornment gets the ambient as
        // its host, if the ambient implements IAdornmentHost.
        m_background = m_propertyManager.Set(value as IAdornment, PropertyIds.Background2);
        if (m_background != null)
          m_background.Host = Ambient as IAdornmentHost;
        Repaint ();
      }
    }

    /// <summary>
    /// Gets or sets the background color of the pane.
    /// </summary>
    /// <value>The background color of the pane.</value>
    [
    LocalizedDescription("Pane.BackColor")
    ]
    public Color                 BackColor
    {
      get
      {
        // The stored field and GetDefaultBackColor are both passed to the property manager, which
        // picks the value returned.
        return m_propertyManager.Get(m_backColor, PropertyIds.BackColor2, new SysaVo.WinForms.Internal.PropertyManager.GetValueDelegate<Color>(GetDefaultBackColor));
      }
      set
      {
        m_backColor = m_propertyManager.Set(value, PropertyIds.BackColor2);
        Repaint ();
      }
    }

    /// <summary>
    /// Without an ambient the default is Color.Empty. With one, 3D charts use the ambient's
    /// BaseArea element colour and flat charts its Background colour.
    /// </summary>
    private Color GetDefaultBackColor ()
    {
      if (m_ambient == null)
        return Color.Empty;
      return ((IDisplayAmbient)m_ambient).GetElementColor (((m_ambient.GlobalAttributes.IsFlag (AttributesFlags.Show3D)) ? ElementColor.BaseArea : ElementColor.Background));
    }

    [
    Browsable(false),
    DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)
    ]
    public Rectangle             BoundingRectangle
    {
      // Scale info is refreshed first so the bounds reflect the current layout. Needs a non-null
      // ambient.
      get
      {
        m_ambient.UpdateScaleInfo (null, false, Rectangle.Empty);
        return GetPlotBounds (m_ambient.ScaleInfo);
      }
    }

    /// <summary>
    /// Initializes an instance of the Pane class.
    /// </summary>
    public Pane () : this ((IAmbient)null)
    {
    }
    /// <summary>
    /// Initializes a new instance of the Pane class with the specify index.
    /// </summary>
    /// <param name="index">The index of the pane.</param>
    public Pane (int index): this ((IAmbient)null)
    {
      // Stores the caller's index over the -1 set by the chained internal constructor.
      m_index = index;
    }
    /// <summary>
    /// Sets the defaults that the Reset methods also restore: proportion 1, separation -1,
    /// Color.Empty back colour, visible. The axis collection exists from the start, while the title
    /// and background start null.
    /// </summary>
    internal Pane (IAmbient ambient)
    {
      m_ambient = ambient;
      m_index = -1;
      m_separation = -1;
      m_proportion = 1;
      m_regionRightSignal = -1;

      m_axisCollection = new AxisYCollection (ambient, this);
      m_backColor = Color.Empty;
      m_visible = true;
    }

    /// <summary>
    /// Pushes the new ambient to the axes, the title and the background host. The title's
    /// AlignmentDefault becomes Near here, while SetTitleLayoutDefaults uses Center, so whichever
    /// runs last wins.
    /// </summary>
    void IRequiresAmbient.SetAmbient(IAmbient ambient)
    {
      m_ambient = ambient;
      AmbientUtils.SetAmbient(m_axisCollection, ambient);
      AmbientUtils.SetAmbient(m_title, ambient);
      if (m_title != null)
        m_title.AlignmentDefault = System.Drawing.StringAlignment.Near;
      if (m_background != null)
        m_background.Host = ambient as IAdornmentHost;
    }

    void IRequiresIndex.SetIndex (int index)
    {
      m_index = index;
    }

    /// <summary>
    /// Disposes the axes and, if it was created, the title. The background adornment is not
    /// disposed here.
    /// </summary>
    void IDisposable.Dispose()
    {
      ((IDisposable)m_axisCollection).Dispose ();
      if (m_title != null)
      {
        ((IDisposable)m_title).Dispose();
      }
    }

    /// <summary>
    /// Reapplies layout defaults to a loaded title. A title that was never created is left null.
    /// </summary>
    private void OnLoad(IPersistReader reader)
    {
      if (m_title != null)
      {
        this.SetTitleLayoutDefaults();
      }
    }

    /// <summary>
    /// Assigns the pane's title defaults, then resets alignment and separation only when they were
    /// not explicitly set, so those properties take the new defaults. Explicit values are kept.
    /// </summary>
    private void SetTitleLayoutDefaults()
    {
      m_title.AlignmentDefault = StringAlignment.Center;
      m_title.AdditionalFontSize = 2;
      m_title.DefaultSeparation = 5;
      if (!m_title.ShouldSerializeAlignment())
      {
        m_title.ResetAlignment();
      }
      if (!m_title.ShouldSerializeSeparation())
      {
        m_title.ResetSeparation();
      }
    }


    /// <summary>
    /// Does nothing without an ambient, so panes can be configured before they are attached to a
    /// chart.
    /// </summary>
    void Repaint ()
    {
      if (m_ambient != null)
      {
        m_ambient.Repaint (RepaintFlags.Invalidate);
      }
    }

    void Repaint (RepaintFlags flags)
    {
      if (m_ambient != null)
      {
        m_ambient.Repaint (flags);
      }
    }

    /// <summary>
    /// Title height plus spacing, cached in m_legendWidth. For example, a title of 20 with
    /// Separation -1 gives 20 + 4 = 24, and with Separation 10 it gives 30. With no title and
    /// Separation -1 the result is 15, or 0 when omitEmptySpace is true. With no title and
    /// Separation 10 it is 10.
    /// </summary>
    internal int MeasureSize(SysaVo.WinForms.Internal.IGraphicsEx g, bool omitEmptySpace)
    {
      int size = 0;
      if (m_title != null)
      {
        size = m_title.Measure (g);
      }
      if (size > 0)
      {
        if (m_separation >= 0)
          size += m_separation;
        else
          size += s_borderWidth;
      }
      else
      {
        if (m_separation >= 0)
          size += m_separation;
        else
          size += omitEmptySpace ? 0 : s_widthLegendIND;
      }
      m_legendWidth = size;
      return m_legendWidth;
    }

    /// <summary>
    /// Hidden panes leave the margins unchanged.
    /// </summary>
    internal void AdjustMargins(ScaleInfoBase scaleInfo, SysaVo.WinForms.Internal.IGraphicsEx g, RepaintFlags flags, ref Rectangle margins)
    {
      if (m_visible)
      {
        AxisCollection.AdjustMargins (scaleInfo, g, flags, ref margins);
      }
    }

    /// <summary>
    /// Passes the offsets from the last UpdateOffsets call to the axes. A hidden pane does nothing.
    /// </summary>
    internal void Resize(ScaleInfoBase scaleInfo, SysaVo.WinForms.Internal.IGraphicsEx g, int position, int size, bool force)
    {
      if (m_visible)
      {
        AxisCollection.Resize (scaleInfo, g, position, size, m_regionPerspective, m_regionRightSignal, force);
      }
    }

    /// <summary>
    /// A hidden pane returns AxisPartFlags.a without painting. The title is painted only in the
    /// FirstPass pass, so repeated passes draw it once.
    /// </summary>
    internal AxisPartFlags Paint(ChartPainter painter, System.Drawing.Rectangle[] clipRects, AxisPartFlags flags)
    {
      if (!m_visible)
      {
        return AxisPartFlags.a;
      }
      if ((flags & AxisPartFlags.FirstPass) != 0)
      {
        this.PaintTitle (painter);
      }
      return AxisCollection.Paint (painter, clipRects, flags);
    }

    /// <summary>
    /// In 3D the walls and floor replace the flat background. Axis backgrounds are painted
    /// afterwards only when paintAxes is true.
    /// </summary>
    internal void PaintPane(ChartPainter painter, IAdornment background, bool paintAxes)
    {
      if (!m_visible)
      {
        return;
      }
      if (painter.IsFlag(AttributesFlags.Show3D))
      {
        this.Paint3D (painter);
      }
      else
      {
        this.PaintBackground (painter, background);
      }
      if (paintAxes)
      {
        AxisCollection.PaintBackground (painter);
      }
    }

    /// <summary>
    /// The pane's own Background overrides the adornment passed in. Monochrome forces a transparent
    /// colour. A fill happens only when there is a visible colour or an adornment and bit 2 of
    /// m_paintBarFlags is set. Axis lines are then drawn according to the axes style. ReleaseObject
    /// at the end is paired with that fill only.
    /// </summary>
    void PaintBackground(PaintMarkBase painter, IAdornment background)
    {
      Color color = painter.IsStyle(ChartStyles.Monochrome) ? Color.Transparent : BackColor;
      if (Background != null)
        background = m_background;
      bool paintBackground = (color.A != 0) || (background != null);
      Rectangle plotAreaRect = GetPlotBounds(painter.m_scaleInfo);
      bool paintImage = paintBackground && (((int) painter.m_paintBarFlags & 2) != 0);
      if (paintImage)
      {
        painter.m_gx.CurrentObject = this;
        AdornmentUtils.PaintBackground(painter.m_gx, ref plotAreaRect, background, color);
        painter.m_gx.CurrentObject = null;
      }

      bool drawAxes;
      switch (painter.m_axesStyle)
      {
        case AxesStyle.Frame3D:
          // Frame3D draws the plain axis lines only in monochrome. Otherwise it draws a border
          // edge around the plot area, enlarged by one pixel in each direction.
          drawAxes = painter.IsStyle(ChartStyles.Monochrome);
          if (!drawAxes)
          {
            plotAreaRect.Width += 1;
            plotAreaRect.Height += 1;
            // If the pane's back colour is fully transparent, the edge uses the ambient's
            // Background element colour.
            Color edgeColor = BackColor;
            if (edgeColor.A != 0)
              edgeColor = BackColor;
            else
              edgeColor = ((IDisplayAmbient)Ambient).GetElementColor(ElementColor.Background);
            SimpleBorderCore.DrawEdge(painter.m_gx, ref plotAreaRect, BorderCoreType.Normal, BorderCoreFlag.Bottom | BorderCoreFlag.Left | BorderCoreFlag.Right | BorderCoreFlag.Top, edgeColor, false);
          }
          break;
        case AxesStyle.Math:
        case AxesStyle.FlatFrame:
        case AxesStyle.XAxisOnly:
        case AxesStyle.YAxisOnly:
          drawAxes = true;
          break;
        default:
          drawAxes = false;
          break;
      }

      if (drawAxes)
      {
        bool left, right, top, bottom;
        // FlatFrame outlines all four sides whatever margins are in use.
        if (painter.m_axesStyle == AxesStyle.FlatFrame)
        {
          left = right = top = bottom = true;
        }
        else
        {
          UsedMargins usedMarginLeft, usedMarginRight, usedMarginBottom, usedMarginTop;
          // In a horizontal chart the axes swap sides, so the plot's left edge is tied to the
          // bottom margin, its top edge to the right margin, and so on.
          if (painter.m_scaleInfo.m_horizontalChart)
          {
            usedMarginLeft = UsedMargins.Bottom;
            usedMarginRight = UsedMargins.Top;
            usedMarginBottom = UsedMargins.Left;
            usedMarginTop = UsedMargins.Right;
          }
          else
          {
            usedMarginLeft = UsedMargins.Left;
            usedMarginRight = UsedMargins.Right;
            usedMarginBottom = UsedMargins.Bottom;
            usedMarginTop = UsedMargins.Top;
          }
          // A side is drawn only if scale info marks its margin as used.
          left = (painter.m_scaleInfo.m_usedMargins & usedMarginLeft) != 0;
          right = (painter.m_scaleInfo.m_usedMargins & usedMarginRight) != 0;
          bottom = (painter.m_scaleInfo.m_usedMargins & usedMarginBottom) != 0;
          top = (painter.m_scaleInfo.m_usedMargins & usedMarginTop) != 0;

          // XAxisOnly keeps only the sides along the X axis: top and bottom in a vertical chart,
          // left and right in a horizontal one. YAxisOnly does the opposite.
          if (painter.m_axesStyle == AxesStyle.XAxisOnly)
          {
            if (!painter.m_scaleInfo.m_horizontalChart)
              left = right = false;
            else
              top = bottom = false;
          }
          else if (painter.m_axesStyle == AxesStyle.YAxisOnly)
          {
            if (!painter.m_scaleInfo.m_horizontalChart)
              top = bottom = false;
            else
              left = right = false;
          }
        }

        // Monochrome forces black lines. Otherwise Color.Empty is passed to CreatePen.
        Color lineColor = painter.IsStyle(ChartStyles.Monochrome) ? Color.Black : Color.Empty;
        Axis axis = painter.m_attributesGlobal.axisY;
        // Tags the lines drawn until the reset below with the AxisLine class.
        painter.m_gx.ExtraClass = "AxisLine";
        // Vertical edges use the global Y axis line. Normally they are drawn bottom to top, and
        // top to bottom when that axis is inverted.
        using (Pen penAxisY = axis.Line.CreatePen(lineColor))
        {
          if (left)
          {
            if (axis.Inverted)
              painter.m_gx.DrawLine(penAxisY, plotAreaRect.Left, plotAreaRect.Top, plotAreaRect.Left, plotAreaRect.Bottom);
            else
              painter.m_gx.DrawLine(penAxisY, plotAreaRect.Left, plotAreaRect.Bottom, plotAreaRect.Left, plotAreaRect.Top);
          }
          if (right)
          {
            if (axis.Inverted)
              painter.m_gx.DrawLine(penAxisY, plotAreaRect.Right, plotAreaRect.Top, plotAreaRect.Right, plotAreaRect.Bottom);
            else
              painter.m_gx.DrawLine(penAxisY, plotAreaRect.Right, plotAreaRect.Bottom, plotAreaRect.Right, plotAreaRect.Top);
          }
        }
        // Horizontal edges use the global X axis line. Normally they are drawn left to right, and
        // right to left when it is inverted.
        axis = painter.m_attributesGlobal.axisX;
        using (Pen penAxisX = axis.Line.CreatePen(lineColor))
        {
          if (top)
          {
            if (axis.Inverted)
              painter.m_gx.DrawLine(penAxisX, plotAreaRect.Right, plotAreaRect.Top, plotAreaRect.Left, plotAreaRect.Top);
            else
              painter.m_gx.DrawLine(penAxisX, plotAreaRect.Left, plotAreaRect.Top, plotAreaRect.Right, plotAreaRect.Top);
          }
          if (bottom)
          {
            if (axis.Inverted)
              painter.m_gx.DrawLine(penAxisX, plotAreaRect.Right, plotAreaRect.Bottom, plotAreaRect.Left, plotAreaRect.Bottom);
            else
              painter.m_gx.DrawLine(penAxisX, plotAreaRect.Left, plotAreaRect.Bottom, plotAreaRect.Right, plotAreaRect.Bottom);
          }
        }
        painter.m_gx.ExtraClass = null;
      }

      if (paintImage)
      {
        painter.m_gx.ReleaseObject();
      }
    }

    /// <summary>
    /// Math style draws three axis lines in 3D space and returns without walls. The frame styles
    /// draw cuboid walls and, if scale info has one, a floor. Any other style draws nothing. Pens
    /// and brushes are disposed here.
    /// </summary>
    void Paint3D (PaintMarkBase painter)
    {
      Color backColor;
      int defaultDepth;
      Rectangle plotArea;
      SolidBrush brush;
      Pen pen;
      bool hasFloor;

      ScaleInfoBase scaleInfo = painter.m_scaleInfo;

      if (painter.IsStyle(ChartStyles.Monochrome))
      {
        backColor = Color.Transparent;
      }
      else
      {
        backColor = BackColor;
      }
      // Wall thickness comes from the logical wall width, converted to physical units.
      defaultDepth = painter.m_scaleInfo.LogicalToPhysical(scaleInfo.m_wallWidth);
      plotArea = GetPlotBounds (scaleInfo);
      painter.m_gx.CurrentObject = null;

      switch (painter.m_axesStyle)
      {
        case AxesStyle.Frame3D:
        case AxesStyle.FlatFrame:
        case AxesStyle.XAxisOnly:
        case AxesStyle.YAxisOnly:
          break;
        case AxesStyle.Math:
          {
            Color lineColor = painter.IsStyle(ChartStyles.Monochrome) ? Color.Black : Color.Empty;
            Axis axis = painter.m_attributesGlobal.axisX;
            Pen penAxisX = axis.Line.CreatePen(lineColor);
            painter.m_engine3D.DrawLine(painter.m_gx, penAxisX, scaleInfo.m_xWall, plotArea.Y - 1, 0, scaleInfo.m_xWall, plotArea.Bottom, 0);
            penAxisX.Dispose ();
            axis = painter.m_attributesGlobal.axisY;
            Pen penAxisY = axis.Line.CreatePen(lineColor);
            painter.m_engine3D.DrawLine (painter.m_gx, penAxisY, plotArea.Left, plotArea.Bottom, 0, plotArea.Right + 1, plotArea.Bottom, 0);
            painter.m_engine3D.DrawLine (painter.m_gx, penAxisY, scaleInfo.m_xWall, plotArea.Bottom, 0, scaleInfo.m_xWall, plotArea.Bottom, scaleInfo.m_zMax);
            penAxisY.Dispose ();
            return;
          }
        default:
          return;
      }

      // A transparent back colour outside monochrome falls back to the ambient Background colour,
      // so the walls stay visible.
      if (!painter.IsStyle(ChartStyles.Monochrome) && (backColor.A == 0))
      {
        backColor = ((IDisplayAmbient)Ambient).GetElementColor(ElementColor.Background);
      }

      pen = new Pen(ChartPainter.GetBorderColor(BorderEffect.Opposite, backColor));
      brush = new SolidBrush(backColor);
      hasFloor = scaleInfo.HasFloor;
      painter.m_engine3D.SelectColor(painter.m_gx, brush, backColor, BorderEffect.None);

      // When scrolling, a wall thickness of at least 8 is used on an auto-scrolling axis. For
      // example, a depth of 5 becomes 8 and a depth of 12 stays 12.
      bool scrolling = scaleInfo.IsStyle(ChartStyles.ScrollBars) && scaleInfo.IsStyle(ChartStyles.AllowScroll);
      int dX;
      if (scrolling && painter.m_attributesGlobal.axisY.AutoScroll)
      {
        dX = System.Math.Max (defaultDepth, 8);
      }
      else
      {
        dX = defaultDepth;
      }
      int dY;
      if (scrolling && painter.m_attributesGlobal.axisX.AutoScroll)
      {
        dY = System.Math.Max (defaultDepth, 8);
      }
      else
      {
        dY = defaultDepth;
      }

      Point3D from = new Point3D(), to = new Point3D();
      painter.m_gx.CurrentObject = this;
      from.x = scaleInfo.m_xWall;
      // The side wall starts at m_xWall and extends dX in the direction of m_x3DSig. Its height
      // covers the plot plus the floor thickness when there is a floor.
      to.x = scaleInfo.m_xWall + dX * scaleInfo.m_x3DSig;
      from.y = plotArea.Y;
      to.y = plotArea.Bottom + (hasFloor ? dY : 0);
      // The z span depends on the sign of m_zSig: 0 to m_zMax + depth when it is positive,
      // otherwise -depth to m_zMax.
      from.z = (scaleInfo.m_zSig > 0) ? 0 : -defaultDepth;
      to.z = (scaleInfo.m_zSig > 0) ? scaleInfo.m_zMax + defaultDepth : scaleInfo.m_zMax;
      painter.m_engine3D.Cuboid (painter.m_gx, from, to, brush, pen, null, DravoTec.WinForms.Internal.Face.All, DravoTec.WinForms.Internal.Flag3D.None);
      // The back wall spans the plot width at m_zWall, with its thickness along m_zSig.
      from.x = plotArea.Left;
      to.x = plotArea.Right;
      from.z = scaleInfo.m_zWall;
      to.z = scaleInfo.m_zWall + defaultDepth * scaleInfo.m_zSig;
      painter.m_engine3D.Cuboid (painter.m_gx, from, to, brush, pen, null, DravoTec.WinForms.Internal.Face.All, DravoTec.WinForms.Internal.Flag3D.None);
      if (hasFloor)
      {
        // The floor lies under the plot bottom, dY thick, and spans z from 0 to m_zMax.
        from.x = plotArea.Left;
        to.x = plotArea.Right;
        from.y = plotArea.Bottom;
        to.y = plotArea.Bottom + dY;
        from.z = 0;
        to.z = scaleInfo.m_zMax;
        painter.m_engine3D.Cuboid (painter.m_gx, from, to, brush, pen, null, DravoTec.WinForms.Internal.Face.All, DravoTec.WinForms.Internal.Flag3D.None);
      }
      brush.Dispose ();
      pen.Dispose ();
      painter.m_gx.CurrentObject = null;
      painter.m_gx.ReleaseObject ();
    }

    /// <summary>
    /// Skipped when there is no title or the view is rotated. The highlight state is queried only
    /// when a highlight mode is active; otherwise it stays Never.
    /// </summary>
    void PaintTitle(ChartPainter painter)
    {
      ScaleInfoBase scaleInfo = painter.m_scaleInfo;
      if (!CheckPaneRotation(painter))
      {
        return;
      }
      Rectangle rectangle = TitleRectangle(scaleInfo);
      HighlightState highlightState = HighlightState.Never;
      if (((int) painter.m_modeHighlight) != 0)
      {
        highlightState = painter.m_highlightManager.Resolver.GetState(DravoTec.WinForms.Internal.Highlight.HighlightType.Pane, this);
      }
      m_title.PaintComplete(painter, null, ref rectangle, true, highlightState);
    }

    /// <summary>
    /// Shared by PaintTitle and HitTest, so the title can only be hit where it is actually painted.
    /// </summary>
    private bool CheckPaneRotation(PaintMarkBase painter)
    {
      if (m_title == null)
      {
        return false;
      }
      return !painter.m_scaleInfo.m_rotatedView;
    }

    /// <summary>
    /// Checks the axes first, then the plot area unless skipArea is set, and finally the title
    /// band. Returns null on a miss.
    /// </summary>
    internal IHitTestElement HitTest(ChartPainter painter, Rectangle[] clipRects, int x, int y, bool skipArea)
    {
      IHitTestElement element1 = AxisCollection.HitTest(painter, clipRects, x, y, skipArea);
      if (element1 != null)
      {
        return element1;
      }
      if (!skipArea)
      {
        Rectangle rectangle = this.GetPlotBounds(painter.m_scaleInfo);
        if (rectangle.Contains(x, y))
        {
          return this;
        }
      }
      if (this.CheckPaneRotation (painter))
      {
        Rectangle rectangle2 = this.TitleRectangle(painter.m_scaleInfo);
        if (rectangle2.Contains(x, y))
        {
          return m_title;
        }
      }
      return null;
    }

    /// <summary>
    /// A hidden pane has empty bounds. Otherwise the plot area is trimmed by the two offsets along
    /// the chart's value direction. For example, Y=10 and Height=300 with m_regionRightSignal 100
    /// and m_regionPerspective 100 give Y=110 and Height=100.
    /// </summary>
    internal System.Drawing.Rectangle GetPlotBounds(DravoTec.WinForms.Internal.ScaleInfoBase scaleInfo)
    {
      if (!m_visible)
      {
       return Rectangle.Empty;
      }
      System.Drawing.Rectangle rectangle = scaleInfo.m_plotAreaBounds;
      if (!scaleInfo.m_horizontalChart)
      {
        rectangle.Y += this.m_regionRightSignal;
        rectangle.Height -= m_regionPerspective + m_regionRightSignal;
      }
      else
      {
        rectangle.X += m_regionPerspective;
        rectangle.Width -= m_regionPerspective + m_regionRightSignal;
      }
      return rectangle;
    }

    /// <summary>
    /// Starts from the plot area, shifted by the 3D projection waste, and then places a band
    /// m_legendWidth thick next to the pane. For a vertical chart with Y=10, no waste,
    /// m_regionRightSignal 50 and a width of 24, Y becomes 37 and the height 24.
    /// </summary>
    private System.Drawing.Rectangle TitleRectangle(DravoTec.WinForms.Internal.ScaleInfoBase scaleInfo)
    {
      Rectangle rectangle = scaleInfo.m_plotAreaBounds;
      rectangle.Y -= scaleInfo.m_3DProyectionWaste;
      rectangle.X += scaleInfo.m_3DProyectionWaste;

      int width = m_legendWidth;
      if (!scaleInfo.m_horizontalChart)
      {
        rectangle.Y += m_regionRightSignal - width + 1;
        rectangle.Height = width;
      }
      else
      {
        rectangle.X = (rectangle.Right - m_regionRightSignal) - 1;
        rectangle.Width = width;
      }

      return rectangle;
    }

    /// <summary>
    /// The title docks on the right for vertical charts and at the bottom for horizontal ones.
    /// </summary>
    internal void UpdateTitleDock(DravoTec.WinForms.Internal.ScaleInfoBase scaleInfo)
    {
      if (m_title != null)
      {
        m_title.Dock = scaleInfo.m_horizontalChart ? DockArea.Bottom : DockArea.Right;
      }
    }

    /// <summary>
    /// up and down are running totals shared by the caller across panes, and this pane's title band
    /// is counted into them first. For example, with perspective 300, min 2, max 3, proportion 1
    /// and both totals 0 and no band, each offset becomes 100, which leaves the pane the middle
    /// third of the plot.
    /// </summary>
    internal void UpdateOffsets (int perspective, double min, double max, ref int up, ref int down)
    {
      up += m_legendWidth;
      down -= m_legendWidth;
      m_regionPerspective = (int) (((min - m_proportion) * perspective) / max + down);
      m_regionRightSignal = (int) (((max - min) * perspective) / max + up);
    }

    /// <summary>
    /// Exposes the offset GetPlotBounds trims from the minimum side.
    /// </summary>
    internal int        OffsetFromMin
    {
        get { return m_regionPerspective; }
    }

    /// <summary>
    /// Exposes the offset GetPlotBounds shifts by on the maximum side.
    /// </summary>
    internal int        OffsetFromMax
    {
        get { return m_regionRightSignal; }
    }

    /// <summary>
    /// Zeroes both offsets, so GetPlotBounds returns the whole plot area until UpdateOffsets runs
    /// again.
    /// </summary>
    internal void ResetOffsets ()
    {
      m_regionRightSignal = m_regionPerspective = 0;
    }

    internal int                                Index
    {
        get { return m_index; }
    }

    internal IAmbient                           Ambient
    {
        get { return m_ambient; }
    }

    /// <summary>
    /// A hit on the pane always reports an area hit, not a specific part.
    /// </summary>
    HitType IHitTestElement.HitType
    {
      get
      {
        return HitType.InsideArea;
      }
    }
    object IHitTestElement.Context
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// Enables EditTitle only when the chart allows title changes and the title is absent or not
    /// rich text. The gallery command is shown only when a gallery container type exists and
    /// gallery changes are allowed. The ambient must be a Chart.
    /// </summary>
    int ICommandContext.GetCommandMenu(out string title)
    {
      m_ambient.GetCommand(CommandId.EditTitle).Enabled = ((Chart)m_ambient).CanChange(AllowChanges.Titles) && (m_title == null || !m_title.RichText);
      Type controlType = GalleryMenuContainer.GetContainerType(m_ambient.GlobalAttributes);
      if (controlType != null)
      {
        Ambient.GetCommand(CommandId.AllSeriesGallery).ControlTypeName = controlType.AssemblyQualifiedName;
      }
      Ambient.GetCommand(CommandId.AllSeriesGallery).Visible = (controlType != null) && ((Chart)m_ambient).CanChange(AllowChanges.GlobalGallery);
      title = Chart.GetStringResource("MenuTitleAllSeries");
      return 0x7322;
    }

    /// <summary>
    /// Recognised commands are handled here. Any other command sets bContinue so processing carries
    /// on elsewhere.
    /// </summary>
    void ICommandContext.OnCommandEvent(object sender, CommandsEventArgs args, ref bool handled)
    {
      CommandId iD = (CommandId)args.nID;
      switch (iD)
      {
        case CommandId.EditTitle:
        {
          handled = false;
          // The Title getter creates the title first if the pane has none.
          Title.Edit();
          return;
        }
        case CommandId.Color:
        {
          Color backColor = BackColor;
          Color color = m_ambient.GetPaletteColor(args.nID2);
          // A transparent pane colour means the chart background shows through, so the palette
          // colour goes to the chart's BackColor instead.
          if (backColor.A == 0)
          {
            ((Chart)m_ambient).BackColor = color;
            return;
          }
          // The new RGB goes to the pane when its colour was set explicitly, and to the chart's
          // plot area colour otherwise. Either way the existing alpha is kept: an alpha of 128
          // with a red palette entry gives ARGB(128, red).
          if (m_propertyManager.IsSet(PropertyIds.BackColor2))
          {
            BackColor = Color.FromArgb(m_backColor.A, color);
          }
          else
          {
            Chart chart = (Chart)m_ambient;
            chart.PlotAreaColor = Color.FromArgb(chart.PlotAreaColor.A, color);
          }
          return;
        }
        case CommandId.AddTitle:
        {
          ((Chart)m_ambient).Titles.Add(new TitleDockable(Chart.GetStringResource("NewTitle")));
          return;
        }
        default:
        {
          args.bContinue = true;
          return;
        }
      }
    }

    /// <summary>
    /// Built from 'B' and the raw index, so index 2 gives "B,2".
    /// </summary>
    string IHotSpot.ID
    {
        get { return String.Format (CultureInfo.InvariantCulture, "{0},{1}", 'B', m_index); }
    }

    /// <summary>
    /// Reads the field rather than the Title property, so it never creates a title.
    /// </summary>
    string IHotSpot.Title
    {
        get { return m_title == null ? null : m_title.Text; }
    }

    ILink IHotSpot.Link
    {
        get { return (ILink) null; }
    }

    Color IVisualHitTestElement.ForeColor
    {
        get { return Color.Empty; }
    }
    Color IVisualHitTestElement.BackColor
    {
        get { return BackColor; }
    }
    Font IVisualHitTestElement.Font
    {
        get { return null; }
    }


    /// <summary>
    /// Shows the index one-based: index 0 gives "Pane #1", and an unset index of -1 gives "Pane
    /// #0".
    /// </summary>
    public override string ToString()
    {
      return "Pane #" + (m_index+1).ToString (CultureInfo.InvariantCulture);
    }
  }
}
