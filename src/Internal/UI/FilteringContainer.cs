using System.ComponentModel;
using System.Windows.Forms;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Internal;
using Timer = System.Windows.Forms.Timer;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Data.Internal;
using SysaVo.WinForms.Internal.UI;
using WinHost = System.Windows.Forms;

namespace DravoTec.WinForms.Internal.UI
{
	#region class: FilteringContainer

	/// <summary>
	/// Implements a conditions editing container.
	/// </summary>
	internal class FilteringContainer : MenuContainer<FilteringForm>
	{
		#region constructors

		/// <summary>
		/// Creates and instance of <see cref="FilteringContainer"/>.
		/// </summary>
		public FilteringContainer() :
			base()
		{
			// The hosted FilteringForm sets its own paint styles in InitializeForm, so the
			// container's standard styles stay off.
			ApplyStandardControlStyles = false;
		}

		#endregion
	}

	#endregion

	#region class: EditableListEventArgs

	/// <summary>
	/// Container class for <see cref="EditableListControl"/> events.
	/// </summary>
	public sealed class EditableListEventArgs
	{
        /// <summary>
        /// Set only by the constructor, and the private setter keeps handlers from swapping the
        /// item. A null item is stored unchanged.
        /// </summary>
        private Control m_item;
		/// <summary>
		/// Gets the item having the event.
		/// </summary>
		public Control Item
		{
			get { return m_item; }
			private set { m_item = value; }
		}
		/// <summary>
		/// Creates a new class instance.
		/// </summary>
		/// <param name="item"></param>
        public EditableListEventArgs(Control item)
            : base()
		{
            Item = item;
		}
	}

	#endregion
}
