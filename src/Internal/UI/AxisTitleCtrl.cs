/*
 * Hosts a TitleEditForm in a menu container and loads it with the Title reached from an Axis, an
 * AxisScale or a Title passed in as context.
 */
using SysaVo.WinForms;
using DravoTec.WinForms.Collections;

namespace DravoTec.WinForms.Internal.UI
{
    internal class AxisTitleCtrl : MenuContainer
    {
        public override void CreateSubControls()
        {
            TitleEditForm s = new TitleEditForm();
            SubControls.Add(s);
        }
        
        public override void LoadContext(object context)
        {
            Title t = null;

            // check for different types
            if (context is Axis)
                t = ((Axis)context).Title;
            else if (context is AxisScale)
                t = ((AxisScale)context).Axis.Title;
            else if (context is Title)
                t = context as Title;
            
            // Needs CreateSubControls to have run first, so that index 0 holds the TitleEditForm;
            // a null context or one of any other type passes null to it.
            SubControls[0].LoadState(t);
        }
        
        public override void Reset()
        {
        }
    }
}
