/*
 * Each CreateSubControls call creates one T and adds it to SubControls, applying the standard
 * control styles first unless ApplyStandardControlStyles was set false. The base Initialize clears
 * the list before calling it, so a container holds exactly one form.
 */
using SysaVo.WinForms.Internal.UI;

namespace DravoTec.WinForms.Internal.UI
{
	// A container that hosts a single option form of type T.
	internal class MenuContainer<T> : MenuContainer where T : DropDownMenuForm, new()
	{
		private bool applyStandardControlStyles = true;

		public MenuContainer()
		{
		}

		public bool ApplyStandardControlStyles
		{
			get { return this.applyStandardControlStyles; }
			set { this.applyStandardControlStyles = value; }
		}

		public override void CreateSubControls()
		{
			T form = new T();
			if (this.applyStandardControlStyles)
				ControlStyleUtils.ApplyStandardControlStyles(form);
			this.SubControls.Add(form);
		}
	}
}
