/*
 * Context-menu entry that binds a data field to the chart as a Y-value series, or removes the
 * series bound to it. Clicking an item after the menu separator binds its field. Clicking the
 * right icon of an item before the separator removes that field's series. Either branch first
 * moves the item across the separator with SetItemsState, and the chart is then repainted once
 * with the collected flags.
 */
using SysaVo.WinForms;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;
using System;
using System.Windows.Forms;

namespace DravoTec.WinForms.Internal.UI
{
  internal sealed partial class SeriesFieldItem : ContextMenuItemBase
  {
    public SeriesFieldItem(DataField field, int index, ContextMenuItemBase.ChartPaintHolder holder) : base(field, index, holder)
    {
      SetCloseOnClick(false);
    }

    public override void OnClick(MouseEventArgs ev)
    {
      RepaintFlags rf = RepaintFlags.RecalcLayout;
      if (!AfterSeparator)
      {
        if (GetPaintHandler().InsideRightIcon(this, ev.Location))
        {
          SetItemsState(false);
          SeriesAttributes sa = GetChart().FindSeriesByBinding(GetSourceField().ID);
          if (sa != null)
          {
            int startIndex = GetChart().SeriesAttributes.IndexOf(sa);
            int lastIndex = GetChart().SeriesAttributes.GetTopLevelCount();
            if (lastIndex > 0)
            {
              // Each removal shifts later series down one, so stepping by top-level count minus
              // one removes every lastIndex-th original series. For example, with 3 top-level
              // series, 9 in all and a start of 1, it removes originals 1, 4 and 7.
              while (startIndex < GetChart().SeriesAttributes.Count)
              {
                GetChart().Data.RemoveSeries(startIndex);
                startIndex = startIndex + (lastIndex - 1);
              }
            }
            else
            {
              GetChart().Data.RemoveSeries(startIndex);
            }
          }
          rf |= RepaintFlags.RecalcScale;
        }
      }
      else
      {
        DataFieldChartExtensions.GetChartExtendedSettings(GetSourceField()).Usage = DataFieldUsage.YValue;
        SetItemsState(true);
        int topLevelCount = GetChart().SeriesAttributes.GetTopLevelCount();
        if (topLevelCount > 0)
        {
          for (int i = 0; i < GetChart().SeriesAttributes.Count; i++)
          {
            SeriesAttributes.SeriesBindings bindings = GetChart().SeriesAttributes[i].Bindings;
            if (bindings == null || (bindings.X == null && bindings.Y == null && bindings.YFrom == null))
            {
              // Decrementing i makes the loop re-examine the index that the following series moves
              // into.
              GetChart().Data.RemoveSeries(i--);
            }
          }
        }
        DataFieldChartExtensions.BindDataFieldToChart(GetSourceField(), GetChart());
        rf |= RepaintFlags.DataBind;
      }
      GetChart().ApplyRepaint(rf);
    }

    private void SetItemsState(bool value)
    {
      for (int index = 0; index < GetContainer().MenuItems.Count; index++)
      {
        ContextMenuItemBase item = (ContextMenuItemBase) GetContainer().MenuItems[index];
        if (item.AfterSeparator)
        {
          // With the first after-separator item at index 3, binding moves this item to 3 and
          // unbinding moves it to 2. If no such item is found, it goes to the end.
          MoveToIndex(value ? index : Math.Max(0, index - 1));
          return;
        }
      }
      MoveToIndex(GetContainer().MenuItems.Count - 1);
    }

    public override string ContainerTypeName
    {
      get
      {
        return typeof(YAxisContainer).AssemblyQualifiedName;
      }
    }

    public override bool IsUnbound
    {
      get
      {
        return (GetChart().FindSeriesByBinding(GetSourceField().ID) == null);
      }
    }
  }
}
