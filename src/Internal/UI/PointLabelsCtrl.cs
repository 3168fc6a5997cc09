/*
 * Hosts a PointLabelsForm in the generic MenuContainer, adding nothing else.
 */
namespace DravoTec.WinForms.Internal.UI
{
    internal class PointLabelsCtrl : MenuContainer<PointLabelsForm>
    {
        #region Constructors and Destructors

        public PointLabelsCtrl()
        {
        }

        #endregion
    }
}
