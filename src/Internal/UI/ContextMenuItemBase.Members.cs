using System.Drawing;
using SysaVo.WinForms.Internal;
using ContextMenu = SysaVo.WinForms.Internal.ContextMenu;

namespace DravoTec.WinForms.Internal.UI;

internal abstract partial class ContextMenuItemBase
{
    // The type of the editor container that opens for the item (by subclass).
    public virtual string ContainerTypeName => null;

    public virtual string GetContainerTypeName => null;

    // Whether the field is outside the list the item edits: not pivoted/grouped, not filtered,
    // not bound to a series, not sorted. Such items come after the menu's separator.
    public virtual bool IsUnlisted => false;

    /// <summary>
    /// These default to false like IsUnlisted; subclasses override the ones that apply to them.
    /// </summary>
    public virtual bool IsUnfiltered => false;

    public virtual bool IsUnbound => false;

    public virtual bool IsNotSorted => false;

    public int Width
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

    internal ContextMenu GetContainer()
    {
        return menu;
    }

    internal int GetId()
    {
        return id;
    }

    internal DrawItemCmdState GetState()
    {
        return state;
    }

    internal bool IsBeforeSeparator()
    {
        // The inverse of AfterSeparator: true for items listed before the separator.
        return !AfterSeparator;
    }

    internal Point GetLocation()
    {
        return location;
    }

    internal int GetHeight()
    {
        return height;
    }

    internal void SetVisible(bool value)
    {
        // Only stores the flag; nothing here lays out or repaints the menu.
        visible = value;
    }

    internal void SetHeight(int value)
    {
        // Only stores the height, like the Width setter; no layout follows.
        height = value;
    }
}
