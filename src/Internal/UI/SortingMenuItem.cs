/*
 * Context menu entry that toggles whether its source data field is in the chart's sort list, while
 * the menu stays open after clicks. A click on the right icon of a sorted item removes its sorted
 * descendants and then the field itself. A click on an unsorted item adds qualifying fields from
 * its ancestor path and then the field. Menu items are refreshed after every click.
 */
using DravoTec.WinForms.Internal.UI;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DravoTec.WinForms.Internal.UI
{
	/// <exclude />
	internal sealed partial class SortingMenuItem : ContextMenuItemBase
	{
		/// <exclude />
		private DataFieldCollection Sorting
		{
			get
			{
				return this.GetChart().DataSourceSettings.DataAnalysisTransformer.Sorting;
			}
		}

		/// <exclude />
		private DataFieldCollection DataFields
		{
			get
			{
				return this.GetChart().DataSourceSettings.DataFields;
			}
		}

		/// <exclude />
		private int SortIndex
		{
			get
			{
				// Yields -1 when the source field is not sorted, which sends OnClick to the adding
				// branch.
				return this.Sorting.IndexOf(this.GetSourceField());
			}
		}

		/// <exclude />
		public override string GetContainerTypeName
		{
			get
			{
				return typeof(SortingContainer).AssemblyQualifiedName;
			}
		}

		/// <exclude />
		public override bool IsNotSorted
		{
			get
			{
				return !this.Sorting.Contains(this.GetSourceField());
			}
		}

		/// <exclude />
		public SortingMenuItem(DataField dataField, int nLevel, ContextMenuItemBase.ChartPaintHolder paintHolder)
			: base(dataField, nLevel, paintHolder)
		{
			this.SetCloseOnClick(false);
		}

		/// <exclude />
		public override void OnClick(MouseEventArgs e)
		{
			DataFieldCollection dataFieldCollections = this.DataFields;
			if (this.SortIndex >= 0)
			{
				// On a sorted item, a click outside the right icon changes nothing in the sort
				// list.
				if (this.GetPaintHandler().InsideRightIcon(this, e.Location))
				{
					foreach (DataField dataField in ContextMenuItemBase.GetDescendantFields(this.GetSourceField(), dataFieldCollections))
					{
						if (!this.Sorting.Contains(dataField))
						{
							continue;
						}
						int num = dataFieldCollections.IndexOf(dataField);
						this.GetContainer().GetItem(num);
						this.Sorting.Remove(dataField);
						// Once the sort list is empty there is nothing left to remove, so the loop
						// stops early.
						if (this.Sorting.Count == 0)
						{
							break;
						}
					}
					// The source field is removed after its descendants.
					this.Sorting.Remove(this.GetSourceField());
				}
			}
			else
			{
				foreach (DataField dataField3 in ContextMenuItemBase.GetAncestorPath(this.GetSourceField(), this.Sorting))
				{
					if (!dataField3.Visible)
					{
						continue;
					}
					int num1 = dataFieldCollections.IndexOf(dataField3);
					IContextMenuItem item = this.GetContainer().GetItem(num1);
					// Visible fields with no matching item in the container are skipped rather
					// than added.
					if (item == null)
					{
						continue;
					}
					this.Sorting.Add(dataField3);
				}
				// Appended after its ancestors, so they come before it in the sort order.
				this.Sorting.Add(this.GetSourceField());
			}
			// Runs for every click, including those that left the sort list unchanged.
			this.RefreshMenuItems();
		}
	}
}
