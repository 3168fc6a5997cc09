/*
 * Wraps an AxisLabelsEditor as a sub-control of a menu container, created in CreateSubControls,
 * and Reset does nothing here.
 */
using SysaVo.WinForms;
using DravoTec.WinForms.Collections;

namespace DravoTec.WinForms.Internal.UI
{
    internal class AxisLabelsCtrl : MenuContainer
    {
        public override void CreateSubControls()
        {
            AxisLabelsEditor s = new AxisLabelsEditor();
            SubControls.Add(s);
        }
        
        public override void Reset()
        {
        }
    }
}
