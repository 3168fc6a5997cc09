/*
 * Context-menu entry that moves one data field into or out of the chart's pivoting or grouping
 * list, chosen by the flag fixed at construction. A click on a listed field removes it only when
 * the click lands on the right icon. A click on an unlisted field adds it. The menu stays open and
 * its items are refreshed after every click.
 */
using SysaVo.WinForms.Data;
using System.Windows.Forms;

namespace DravoTec.WinForms.Internal.UI
{
  internal sealed partial class PivotFieldItem : ContextMenuItemBase
  {
    private readonly bool isPivoting;

    public PivotFieldItem(DataField field, int index, ContextMenuItemBase.ChartPaintHolder holder, bool pivoting) : base(field, index, holder)
    {
      isPivoting = pivoting;
      SetCloseOnClick(false);
    }

    internal DataFieldCollection ActiveFields
    {
      get
      {
        if (isPivoting)
        {
          return GetChart().DataSourceSettings.DataAnalysisTransformer.Pivoting;
        }
        return GetChart().DataSourceSettings.DataAnalysisTransformer.Grouping;
      }
    }

    private int FieldIndex
    {
      get
      {
        // IndexOf gives a negative value when the field is not in the active list, which OnClick
        // treats as unlisted.
        return ActiveFields.IndexOf(GetSourceField());
      }
    }

    public override string ContainerTypeName
    {
      get
      {
        return typeof(PivotingContainer).AssemblyQualifiedName;
      }
    }

    public override bool IsUnlisted
    {
      get
      {
        return !ActiveFields.Contains(GetSourceField());
      }
    }

    public override void OnClick(MouseEventArgs ev)
    {
      if (FieldIndex >= 0)
      {
        // Clicks elsewhere on a listed field change nothing but still refresh the menu.
        if (GetPaintHandler().InsideRightIcon(this, ev.Location))
        {
          if (isPivoting)
          {
            PivotGroupMembershipForm.RemoveFromPivoting(GetChart(), GetSourceField());
          }
          else
          {
            PivotGroupMembershipForm.RemoveGroupingField(GetChart(), GetSourceField());
          }
        }
      }
      else if (isPivoting)
      {
        PivotGroupMembershipForm.MoveToPivoting(GetChart(), GetSourceField());
      }
      else
      {
        PivotGroupMembershipForm.MoveToGrouping(GetChart(), GetSourceField());
      }
      RefreshMenuItems();
    }
  }
}
