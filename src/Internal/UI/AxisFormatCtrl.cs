/*
 * Declares a menu container bound to the axis format form.
 */
namespace DravoTec.WinForms.Internal.UI
{
    internal class AxisFormatCtrl : MenuContainer<AxisFormatForm>
    {
        public AxisFormatCtrl()
            : base()
        { }

    }
}
