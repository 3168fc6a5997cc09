/*
 * Keeps each vertical axis attached to the one Pane given at construction. The pane is written
 * into axes already present after the base constructor runs, again after a new ambient is set, and
 * into each item before it is added.
 */
namespace DravoTec.WinForms
{
    internal sealed class AxisYCollection: AxisCollection<AxisY>,Internal.IRequiresAmbient {
        #region Fields
        Pane m_pane;
        #endregion

        #region Constructors
        internal AxisYCollection(DravoTec.WinForms.Internal.IAmbient ambient,Pane pane): base(ambient) {
            m_pane=pane;
            foreach(AxisY axis in this) {
                axis.Pane=m_pane;
            }
        }
        #endregion

        #region Internal interface

		/// <summary>
		/// The base ambient is set first, then the stored pane is reassigned to every axis held.
		/// </summary>
		void DravoTec.WinForms.Internal.IRequiresAmbient.SetAmbient(DravoTec.WinForms.Internal.IAmbient ambient) {
            base.SetAmbient(ambient);
			foreach(AxisY axis in this) {
				axis.Pane=m_pane;
			}
		}

		#endregion

        #region Overrides.ItemsCollection

        /// <summary>
        /// The pane is set before the base preparation runs, so that step already sees the item
        /// attached to this pane.
        /// </summary>
        protected override void PrepareItemBeforeAdding(AxisY item, int index) {
            item.Pane=m_pane;
            base.PrepareItemBeforeAdding(item, index);
        }

        protected override AxisY NewItem(bool mainAxis) {
            return new AxisY(mainAxis);
        }

        #endregion Events.OverrideForCollection.
    }
}
