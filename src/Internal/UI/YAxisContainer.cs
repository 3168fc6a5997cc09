/*
 * A menu container typed on YAxisFieldsForm through the generic base; the constructor adds nothing
 * beyond the base constructor.
 */
using DravoTec.WinForms;
using DravoTec.WinForms.Internal.UI;
using DravoTec.WinForms.Compatibility;

namespace DravoTec.WinForms.Internal.UI
{
    internal class YAxisContainer : MenuContainer<YAxisFieldsForm>
    {
        public YAxisContainer() : base()
        {
            
        }
    }
}
