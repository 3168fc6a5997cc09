/*
 * Exposes how the grid's content is placed along its docked side, stored through the property
 * manager.
 */
namespace DravoTec.WinForms
{
    public sealed partial class DataGrid
    {
        [SysaVo.WinForms.Internal.LocalizedDescription("DataGrid.ContentLayout")]
        [System.ComponentModel.NotifyParentProperty(true)]
        [System.ComponentModel.DefaultValue(DravoTec.WinForms.ContentLayout.Spread)]
        public ContentLayout ContentLayout
        {
            get
            {
                return this.contentLayout;
            }
            set
            {
                // The field keeps what Set returns, not the raw value, and every change requests a
                // repaint.
                this.contentLayout = propertyManager.Set<ContentLayout>(value, PropertyIndex.ContentLayoutIndex);
                this.RequestRepaint();
            }
        }
    }
}
