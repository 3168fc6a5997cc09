/*
 * Menu container whose only sub-control is a SeriesGalleryOptionForm, created in
 * CreateSubControls; Reset is overridden to do nothing.
 */
namespace DravoTec.WinForms.Internal.UI
{
    internal class SeriesGalleryCtrl : MenuContainer
    {
        #region Constructors and Destructors

        public SeriesGalleryCtrl()
        {
        }

        #endregion

        #region Methods

        public override void CreateSubControls()
        {
            this.SubControls.Add(new SeriesGalleryOptionForm());
        }

        public override void Reset()
        {
        }

        #endregion
    }
}
