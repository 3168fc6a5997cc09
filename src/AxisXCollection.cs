/*
 * Specializes the generic axis collection for horizontal axes: the base collection calls NewItem
 * to create each AxisX, and ClearBindings resets every held axis's bindings.
 */
namespace DravoTec.WinForms
{
    internal sealed class AxisXCollection: AxisCollection<AxisX> {
        #region Constructors
        internal AxisXCollection(DravoTec.WinForms.Internal.IAmbient ambient) : base(ambient) {
        }
        #endregion

        #region Overrides.ItemsCollection

        protected override AxisX NewItem(bool mainAxis) {
            return new AxisX(mainAxis);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Calls ResetBindings on each axis in Items; an empty collection does nothing.
        /// </summary>
        internal void ClearBindings() {
            foreach (AxisX axis in Items) {
                axis.ResetBindings();
            }
        }

        #endregion Binding.
    }
}
