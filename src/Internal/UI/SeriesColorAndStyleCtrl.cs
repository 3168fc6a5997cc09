/*
 * Hosts a SeriesColorAndStyleOption in the generic MenuContainer and adds no behaviour.
 */
namespace DravoTec.WinForms.Internal.UI
{
    internal class SeriesColorAndStyleCtrl : MenuContainer<SeriesColorAndStyleOption>
    {
        #region Constructors and Destructors

        public SeriesColorAndStyleCtrl()
        {
        }

        #endregion
    }
}
