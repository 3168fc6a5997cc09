/*
 * Wraps an AxisGridlinesForm as a sub-control of a menu container, created in CreateSubControls,
 * and Reset does nothing here.
 */
using SysaVo.WinForms;
using DravoTec.WinForms.Collections;

namespace DravoTec.WinForms.Internal.UI
{
    internal class AxisGridlinesCtrl : MenuContainer
    {
        public override void CreateSubControls()
        {
            AxisGridlinesForm s = new AxisGridlinesForm();
            SubControls.Add(s);
        }
        
        public override void Reset()
        {
        }
    }
}
