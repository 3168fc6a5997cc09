/*
 * Context-menu entry that toggles filtering of one data field. Its FieldFiltering record is looked
 * up by source field in the FilterConditionCollection held by the item's FilterConditionHolder.
 * Construction switches FilterOn on when the field already has conditions and filtering is
 * enabled. A click after the separator switches it on, a click on the right icon switches it off,
 * and every click refreshes the menu.
 */
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Data.Internal;
using System.Windows.Forms;

namespace DravoTec.WinForms.Internal.UI
{
  internal sealed partial class FilterItem : ContextMenuItemBase
  {
    public FilterItem(DataField field, int index, FilterItem.FilterConditionHolder holder) : base(field, index, holder)
    {
      // Both tests must pass, so enabled filtering with zero conditions leaves FilterOn untouched.
      if (FieldFiltering.Conditions.Count != 0 && FieldFiltering.Enabled)
      {
        FieldFiltering.FilterOn = true;
      }
    }

    private bool IsFilterActive
    {
      get
      {
        if (!FieldFiltering.FilterOn)
        {
          return false;
        }
        // A filter counts as active only when it is switched on and holds at least one condition.
        return FieldFiltering.Conditions.Count > 0;
      }
    }

    internal FieldFiltering FieldFiltering
    {
      get
      {
        return FilterContext.FilterConditions[GetSourceField()];
      }
    }

    internal FilterItem.FilterConditionHolder FilterContext
    {
      get
      {
        return (FilterItem.FilterConditionHolder) GetPaintHolder();
      }
    }

    public override string ContainerTypeName
    {
      get
      {
        return typeof(FilteringContainer).AssemblyQualifiedName;
      }
    }

    public override bool IsUnfiltered
    {
      get
      {
        return !IsFilterActive;
      }
    }

    public override void OnClick(MouseEventArgs ev)
    {
      if (AfterSeparator)
      {
        FieldFiltering.FilterOn = true;
      }
      else if (GetPaintHandler().InsideRightIcon(this, ev.Location))
      {
        FieldFiltering.FilterOn = false;
        // Clearing Enabled as well stops a later construction from switching FilterOn back on,
        // since the constructor requires Enabled.
        FieldFiltering.Enabled = false;
      }
      RefreshMenuItems();
    }

    internal sealed class FilterConditionHolder : ContextMenuItemBase.ChartPaintHolder
    {
      private FilterConditionCollection conditions;
      private readonly bool flag;

      public FilterConditionHolder(Chart chart, FilterConditionCollection filterConditions, bool flag) : base(chart)
      {
        FilterConditions = filterConditions;
        this.flag = flag;
      }

      public FilterConditionCollection FilterConditions
      {
        get
        {
          return conditions;
        }
        set
        {
          conditions = value;
        }
      }
    }
  }
}
