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

    // The menu the item is in.
    internal ContextMenu t()
    {
        return menu;
    }

    internal ContextMenu GetContainer()
    {
        return menu;
    }

    internal int ab()
    {
        return id;
    }

    internal DrawItemCmdState ac()
    {
        return state;
    }

    internal bool v()
    {
        return !AfterSeparator;
    }

    internal Point x()
    {
        return location;
    }

    internal int f()
    {
        return height;
    }

    internal void c(bool value)
    {
        closeOnClick = value;
    }

    internal void e(bool value)
    {
        visible = value;
    }

    internal void e(int value)
    {
        height = value;
    }
}
