/*
 * Wraps an AxisScaleEditor as a sub-control of a menu container, created in CreateSubControls, and
 * Reset does nothing here.
 */
using SysaVo.WinForms;
using DravoTec.WinForms.Collections;

namespace DravoTec.WinForms.Internal.UI
{
    internal class AxisScaleCtrl : MenuContainer
    {
        public override void CreateSubControls()
        {
            AxisScaleEditor s = new AxisScaleEditor();
            SubControls.Add(s);
        }
        
        public override void Reset()
        {
        }
    }
}
