/*
 * Abstract base for context-menu items that each stand for one DataField of a chart. It keeps the
 * item's layout, selection and draw state behind explicit IContextMenuItem members, measures
 * itself when built, and paints through the IMenuItemPaint held by a ChartPaintHolder. Static
 * helpers walk ParentField chains to find descendants and ancestor paths. Derived classes supply
 * the click handling, type name and separator placement. RefreshMenuItems rebuilds the container's
 * items through the command's fill delegate and reselects the entry for the same field.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.Collections.Generic;
using DravoTec.WinForms.Adornments;
using System.Drawing;
using System.ComponentModel;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Data;
using DravoTec.WinForms.Properties;
using ContextMenu = SysaVo.WinForms.Internal.ContextMenu;

#endregion

namespace DravoTec.WinForms.Internal.UI;

internal abstract partial class ContextMenuItemBase : IContextMenuItem
{
    private const int ImageWidth = 16;

    private const int ImageHeight = 16;

    /// <summary>
    /// Gives access to the chart and the paint handler; it is set once in the constructor and is
    /// needed before any measuring or painting.
    /// </summary>
    private ChartPaintHolder paintHolder;

    private bool closeOnClick;

    /// <summary>
    /// The field this item represents; it supplies the menu text and the image index, and it is the
    /// key for reselection in RefreshMenuItems.
    /// </summary>
    private DataField sourceField;

    private int id;

    private Point location;

    private bool selected;

    private bool visible;

    private int imageIndex;

    private ContextMenu menu;

    private bool forceList;

    private int width;

    private int height;

    private DrawItemCmdState state;

    public abstract string ControlTypeName { get; }

    public abstract bool AfterSeparator { get; }

    public abstract void OnClick(MouseEventArgs e);

    /// <summary>
    /// Order matters: the holder must be set before UpdateSize, because MeasureItem calls
    /// GetPaintHandler, and the field must be set before SetImageIndex reads its type code.
    /// MeasureItem is virtual and runs here, so an override runs before the derived constructor's
    /// body.
    /// </summary>
    protected ContextMenuItemBase(DataField field, int itemId, ChartPaintHolder holder)
    {
        SetPaintHolder(holder);
        SetSourceField(field);
        SetId(itemId);
        // The field's type code becomes the item's image index.
        SetImageIndex(DataFieldChartExtensions.GetDataFieldTypeCode(GetSourceField()));
        SetCloseOnClick(true);
        SetVisible(true);
        UpdateSize();
    }

    internal ChartPaintHolder GetPaintHolder()
    {
        return paintHolder;
    }

    private void SetPaintHolder(ChartPaintHolder holder)
    {
        paintHolder = holder;
    }

    public Chart GetChart()
    {
        return GetPaintHolder().GetChart();
    }

    /// <summary>
    /// Defaults to true from the constructor; derived items can turn it off with SetCloseOnClick.
    /// </summary>
    bool IContextMenuItem.CloseOnClick => closeOnClick;

    public void SetCloseOnClick(bool value)
    {
        closeOnClick = value;
    }

    public DataField GetSourceField()
    {
        return sourceField;
    }

    private void SetSourceField(DataField field)
    {
        sourceField = field;
    }

    int IContextMenuItem.ID => id;

    private void SetId(int value)
    {
        id = value;
    }

    Point IContextMenuItem.Location
    {
        get
        {
            return location;
        }
        set
        {
            location = value;
        }
    }

    bool IContextMenuItem.Selected
    {
        get
        {
            return selected;
        }
        set
        {
            selected = value;
        }
    }

    bool IContextMenuItem.Visible
    {
        get
        {
            return visible;
        }
        set
        {
            visible = value;
        }
    }

    string IContextMenuItem.Text
    {
        get
        {

            // With no source field the item has no text, and null is returned.
            if (GetSourceField() != null)
            {
                return GetSourceField().DisplayName;
            }
            return null;
        }
    }

    string IContextMenuItem.AlternateText => null;

    int IContextMenuItem.ImageIndex => imageIndex;

    private void SetImageIndex(int value)
    {
        imageIndex = value;
    }

    ContextMenu IContextMenuItem.Menu
    {
        get
        {
            return menu;
        }
        set
        {
            menu = value;
        }
    }

    MenuItemRightImageMode IContextMenuItem.RightImageMode
    {
        get
        {
            // Items that are not after a separator use the strip mode; items after one use a
            // single image.
            if (!AfterSeparator)
            {
                return MenuItemRightImageMode.Strip;
            }
            return MenuItemRightImageMode.Image;
        }
    }

    Size IContextMenuItem.RightImageSize => new Size(16, 16);

    bool IContextMenuItem.Checked => false;

    bool IContextMenuItem.ForceList
    {
        get
        {
            return forceList;
        }
        set
        {
            forceList = value;
        }
    }

    /// <summary>
    /// Returns every field in the collection, other than the field itself, whose parent chain
    /// includes the field, in collection order. Example: with A &gt; B &gt; C and fields {A, B, C},
    /// the call for A yields [B, C].
    /// </summary>
    public static List<DataField> GetDescendantFields(DataField field, DataFieldCollection fields)
    {
        List<DataField> list = new List<DataField>();

        DataField current = default;

        foreach (DataField item in fields)
        {
            current = item;
            if (current == field)
            {
                continue;
            }
            if (!IsAncestorField(field, current))
            {
                continue;
            }

            list.Add(current);
        }

        return list;
    }

    /// <summary>
    /// Starts at the field's own parent, so a field is never its own ancestor; a null field throws
    /// on the ParentField access.
    /// </summary>
    public static bool IsAncestorField(DataField ancestor, DataField field)
    {
        for (DataField parentField = field.ParentField; parentField != null; parentField = parentField.ParentField)
        {
            if (ancestor == parentField)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Climbs from the nearest parent and stops at the first ancestor already in the collection.
    /// Inserting at index 0 orders the list from outermost to nearest. Example: A &gt; B &gt; C
    /// &gt; D with A in fields gives [B, C] for D; a top-level field gives an empty list.
    /// </summary>
    public static List<DataField> GetAncestorPath(DataField field, DataFieldCollection fields)
    {
        List<DataField> list = new List<DataField>();

        DataField parentField = field.ParentField;

        while (parentField != null)
        {

            if (fields.Contains(parentField))
            {
                break;
            }

            list.Insert(0, parentField);
            parentField = parentField.ParentField;
        }
        return list;
    }

    protected IMenuItemPaint GetPaintHandler()
    {
        return GetPaintHolder().GetPaintHandler();
    }

    /// <summary>
    /// Default paint options; derived items may override them to change how measuring and drawing
    /// behave.
    /// </summary>
    protected virtual CommandPaintFlags GetPaintFlags()
    {
        return CommandPaintFlags.ColorStrip | CommandPaintFlags.Icons | CommandPaintFlags.SelectionRect | CommandPaintFlags.RedXForDisabledCheckedIndeterminate | CommandPaintFlags.CheckIfNoImageList;
    }

    /// <summary>
    /// No highlight flags unless a derived item overrides this.
    /// </summary>
    protected virtual HiliteFlags GetHiliteFlags()
    {
        return default(HiliteFlags);
    }

    int IContextMenuItem.Width
    {
        get
        {
            return width;
        }
        set
        {
            width = value;
        }
    }

    int IContextMenuItem.Height
    {
        get
        {
            return height;
        }
        set
        {
            height = value;
        }
    }

    DrawItemCmdState IContextMenuItem.State
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
        }
    }

    Image IContextMenuItem.RightImageStrip => Resources.redXButton;

    private void UpdateSize()
    {
        MeasureItem();
    }

    /// <summary>
    /// The index counts positions after this item has been removed. Example: [X, Y, Z] with X moved
    /// to 2 becomes [Y, Z, X].
    /// </summary>
    protected void MoveToIndex(int index)
    {

        MoveMenuItem(this, index);
    }

    internal void RefreshMenuItems()
    {
        // The container's items are cleared and refilled by the command's delegate. The loop below
        // then selects the first new item that has the same source field as this one, and layout
        // is prepared last so it sees the final items and selection.
        GetContainer().MenuItems.Clear();
        ((SysaVo.WinForms.Command)GetContainer().Command).FillMenuSubItemsDelegate.Invoke(new FillCommandMenuSubItemsArgs(GetContainer().MenuItems, GetContainer().MenuContext));
        foreach (IContextMenuItem item in GetContainer().MenuItems)
        {
            ContextMenuItemBase menuItem = item as ContextMenuItemBase;

            if (menuItem == null)
            {
                continue;
            }

            if (menuItem.GetSourceField() != GetSourceField())
            {
                continue;
            }

            // Only the first match is selected; break stops the search.
            GetContainer().Select(item);

            break;
        }
        GetContainer().PrepareLayout();
    }

    internal static void MoveMenuItem(IContextMenuItem item, int index)
    {
        item.Menu.MenuItems.Remove(item);
        item.Menu.MenuItems.Insert(index, item);
    }

    /// <summary>
    /// A 1x1 bitmap gives a Graphics for text measurement without needing a control. The paint
    /// handler fills ItemWidth and ItemHeight, which become the item's size.
    /// </summary>
    protected virtual void MeasureItem()
    {

        Image image = new Bitmap(1, 1);
        Graphics graphics = Graphics.FromImage(image);
        MeasureItemEventArgs measureEventArgs = new MeasureItemEventArgs(graphics, GetId());
        SysaVo.WinForms.Internal.MeasureItemCmdEventArgs measureArgs = new SysaVo.WinForms.Internal.MeasureItemCmdEventArgs(measureEventArgs.Graphics, null, GetId(), GetId());
        GetPaintHandler().OnMeasureItem(measureArgs, GetPaintFlags(), this);
        Width = measureArgs.ItemWidth;
        SetHeight(measureArgs.ItemHeight);
    }

    /// <summary>
    /// Draw state starts from the stored state, then gets ItemChecked when IsBeforeSeparator is
    /// true. It gets ItemSelected when the mouse lies inside the item's bounds, so hover is worked
    /// out again on each paint.
    /// </summary>
    public virtual void OnPaint(PaintEventArgs paintArgs)
    {
        DrawItemCmdEventArgs drawItemCmdEventArgs = new DrawItemCmdEventArgs(paintArgs.Graphics, null, paintArgs.ClipRectangle, GetId(), GetState(), GetId(), 0);

        if (IsBeforeSeparator())
        {
            drawItemCmdEventArgs.State |= DrawItemCmdState.ItemChecked;
        }

        Point itemLocation = GetLocation();
        Rectangle bounds = new Rectangle(itemLocation.X, itemLocation.Y, Width, GetHeight());

        // Control.MousePosition is in screen coordinates; PointToClient converts it into the
        // container's coordinates to match the item bounds.
        if (bounds.Contains(GetContainer().PointToClient(Control.MousePosition)))
        {
            drawItemCmdEventArgs.State |= DrawItemCmdState.ItemSelected;
        }

        GetPaintHandler().OnDrawItem(drawItemCmdEventArgs, GetPaintFlags(), GetHiliteFlags(), this);
    }
    /// <summary>
    /// Pairs a chart with the paint handler that its menu items use.
    /// </summary>
    internal class ChartPaintHolder
    {
        private Chart chart;

        private IMenuItemPaint paintHandler;

        public Chart GetChart()
        {
            return chart;
        }

        public void SetChart(Chart value)
        {
            chart = value;
        }
        public ChartPaintHolder(Chart owner)
        {

            SetChart(owner);
            // The handler is created first, and then the field-type image is loaded into it at 16
            // by 16.
            SetPaintHandler(new PaintXP());
            GetPaintHandler().SetImage(Resources.DataFieldType, 16, 16);
        }

        public IMenuItemPaint GetPaintHandler()
        {
            return paintHandler;
        }

        public void SetPaintHandler(IMenuItemPaint value)
        {
            paintHandler = value;
        }
    }

}
